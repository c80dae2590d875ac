/*
 * AppData: the shop. Its map and geometry (iso cells of SMap), the routes of the walkers, the
 * customers and staff with their service counters and register queues, the racks and the goods on
 * them, the warehouse stock, prices, money and satisfaction, the floating effects and the popup
 * notices.
 */
using System;
using java.util;
using kairo.unity.ui;
using data;
using game;

namespace main
{
	public partial class AppData
	{
		//========================================================================
		//							店舗マップ
		//========================================================================

		/// <summary>
		/// The current shop layout.
		/// </summary>
		public SMap shopMap_;

		/// <summary>
		/// Pixel centre {x, y} of a shop cell (a new array).
		/// </summary>
		public int[] GetShopCellCenter(int xi, int yi)
		{
			// completed under the issue for the shop day and customers
			return new int[2];
		}

		/// <summary>
		/// The cell {xi, yi} that holds pixel (x, y); may lie outside the map.
		/// </summary>
		public int[] GetShopCellLocation(int x, int y)
		{
			// completed under the issue for the shop day and customers
			return new int[2];
		}

		/// <summary>
		/// Route costs from a cell: [h][w] nodes {cost, xi, yi, parentXi, parentYi}; cost
		/// int.MaxValue = unreachable, the start's parent is -1.
		/// </summary>
		public int[][][] GetRouteMap(int fromXi, int fromYi, int w, int h)
		{
			// completed under the issue for the shop day and customers
			int[][][] route = new int[h][][];
			for (int yi = 0; yi < h; yi++)
			{
				route[yi] = new int[w][];
				for (int xi = 0; xi < w; xi++)
					route[yi][xi] = new int[] { int.MaxValue, xi, yi, -1, -1 };
			}
			return route;
		}

		/// <summary>
		/// The reachable neighbour of (xi, yi) with the lowest cost, or null.
		/// </summary>
		public int[] GetNearNeighborNode(int[][][] route, int xi, int yi)
		{
			// completed under the issue for the shop day and customers
			return null;
		}

		/// <summary>
		/// The bend {x, y} of a two-leg iso path from (x1, y1) to (x2, y2); side picks the first leg.
		/// </summary>
		public int[] GetCrossPoint(int x1, int y1, int x2, int y2, bool side)
		{
			// completed under the issue for the shop day and customers
			return new int[] { x1, y1 };
		}

		/// <summary>
		/// Bounding rectangle of a seb frame drawn at (x, y).
		/// </summary>
		public int[] GetBRectSeb(Seb seb, int x, int y, int frame)
		{
			// completed under the issue for the shop day and customers
			return new int[] { x, y, 0, 0 };
		}

		/// <summary>
		/// Name of a shop size (level 1..3).
		/// </summary>
		public string GetShopLevelName(int level)
		{
			string[] names = { "小型店", "中型店", "大型店" };
			return names[Clamp(level - 1, 0, names.Length - 1)];
		}

		//========================================================================
		//							人物
		//========================================================================

		/// <summary>
		/// Every walker in the shop (Human).
		/// </summary>
		public Vector customers_ = new Vector();
		public Human player_;
		public Human[] shopkeepers_;

		/// <summary>
		/// Staff by [group][slot]: group 0 inside, 1 outside; null = empty slot.
		/// </summary>
		public Human[][] workers_ = { new Human[2], new Human[2] };

		/// <summary>
		/// Characters offered for hire, one per characters_ row.
		/// </summary>
		public bool[] employWorkers_;

		/// <summary>
		/// Speaker override (character index) for the next talk event, -1 = none.
		/// </summary>
		public int talkRideCharaIndex_ = -1;

		/// <summary>
		/// Hires character c into workers_[group][slot] (the caller pays).
		/// </summary>
		public void EmployWorker(int group, int slot, data.Character c)
		{
			// completed under the issue for the management screens
		}

		/// <summary>
		/// Experience a worker needs to leave level (always above 0).
		/// </summary>
		public int GetNextLevelExp(int level)
		{
			return (ClampMin(level, 0) + 1) * 100;
		}

		public Human SearchStaffFromServiceCounter(int counter)
		{
			// completed under the issue for the shop day and customers
			return null;
		}

		public Human SearchCustomerFromServiceCounter(int counter, int order)
		{
			// completed under the issue for the shop day and customers
			return null;
		}

		public int GetLastServiceOrderIndex(int counter)
		{
			// completed under the issue for the shop day and customers
			return -1;
		}

		/// <summary>
		/// Pixel {x, y} of queue place order at a service counter.
		/// </summary>
		public int[] GetServiceCounterOrderPos(int counter, int order)
		{
			// completed under the issue for the shop day and customers
			return new int[2];
		}

		public int GetFreeServiceCounter()
		{
			// completed under the issue for the shop day and customers
			return -1;
		}

		public int GetPackingPower()
		{
			// completed under the issue for the shop day and customers
			return 0;
		}

		/// <summary>
		/// Purchase multiplier x100 of the outside staff (100 = 1.00).
		/// </summary>
		public int GetPurchasePower()
		{
			// completed under the issue for the management screens
			return 100;
		}

		/// <summary>
		/// Puts c in the register queue of its shop.
		/// </summary>
		public void SetShopOrder(Human c)
		{
			// completed under the issue for the shop day and customers
		}

		/// <summary>
		/// Town-map pixel {x, y} of a treasure of the current map.
		/// </summary>
		public int[] GetTreasurePosition(int idx)
		{
			// completed under the issue for the town and outside staff
			return new int[2];
		}

		//========================================================================
		//							売場
		//========================================================================

		/// <summary>
		/// Rack spots: {xi, yi, rackData_ index or -1, unused, visitors this year}.
		/// </summary>
		public int[][] racks_;

		/// <summary>
		/// Goods on each rack by [rack][itemNo].
		/// </summary>
		public int[][] rackStock_;

		/// <summary>
		/// The rack spot at cell (xi, yi), or -1.
		/// </summary>
		public int GetRackFromPoint(int xi, int yi)
		{
			for (int i = 0; i < racks_.Length; i++)
			{
				if (racks_[i][0] == xi && racks_[i][1] == yi)
					return i;
			}
			return -1;
		}

		/// <summary>
		/// Places rack data rackDataIdx at a spot (-1 removes it); the spot starts empty with no
		/// visitors. The chips are refreshed by UpdateMapChipRack.
		/// </summary>
		public void SetRack(int rack, int rackDataIdx)
		{
			racks_[rack][2] = rackDataIdx;
			racks_[rack][4] = 0;
			if (rackStock_ != null && rackStock_[rack] != null)
				Array.Clear(rackStock_[rack], 0, rackStock_[rack].Length);
		}

		public void UpdateMapChipRack()
		{
			// completed under the issue for the management screens
		}

		public void AssignCommodityToRack()
		{
			// completed under the issue for the shop day and customers
		}

		/// <summary>
		/// Per-type totals of the goods on a rack.
		/// </summary>
		public int[] GetRackInTypeTotal(int rack)
		{
			// completed under the issue for the shop day and customers
			return new int[1];
		}

		//========================================================================
		//							在庫・価格
		//========================================================================

		/// <summary>
		/// Warehouse stock per item.
		/// </summary>
		public int[] stocks_;

		/// <summary>
		/// Handled goods: int[2] {itemNo, target stock}.
		/// </summary>
		public Vector slots_ = new Vector();

		public bool[] findItems_;
		public bool[] findMaps_;
		public bool[] findRacks_;
		public bool[] findPlans_;
		public bool[] findCategory_;

		public int[] categoryExp_;
		public int[] categoryLevel_;
		public int[] categoryPurchase_;

		/// <summary>
		/// Percent modifiers: by packing id (weight, smile) and by category (purchase).
		/// </summary>
		public int[] revisePackingRatio_;
		public int[] revisePackingSkill_;
		public int[] revisePurchase_;

		/// <summary>
		/// Items sold per item (capped at 100000), and the last register sale.
		/// </summary>
		public int[] saleItemNum_;
		public int saleCommodityNo_;
		public int saleCommodityNum_;
		public int saleCommodityPrice_;
		public int saleCommodityWait_;

		public int GetStoreMax()
		{
			// completed under the issue for the management screens
			return 0;
		}

		public int GetStockTotal()
		{
			// completed under the issue for the management screens
			return 0;
		}

		/// <summary>
		/// Marks an item found, and its category.
		/// </summary>
		public void SetFindItem(int itemNo)
		{
			findItems_[itemNo] = true;
			if (findCategory_ != null)
				findCategory_[itemData_[itemNo].category_] = true;
		}

		public int GetSaleItemPrice(int itemNo)
		{
			// completed under the issue for the shop day and customers
			return 0;
		}

		public int GetBuyItemPrice(int itemNo)
		{
			// completed under the issue for the management screens
			return 0;
		}

		public int GetPurchaseMax(int itemNo)
		{
			// completed under the issue for the management screens
			return 0;
		}

		/// <summary>
		/// Exp for the next category level; 0 = max level.
		/// </summary>
		public int GetNextCategoryLevelExp(int category)
		{
			// completed under the issue for the shop day and customers
			return 0;
		}

		//========================================================================
		//							お金・満足度
		//========================================================================

		public void AddMoney(long v)
		{
			save_.lngs[0] += v;
		}

		public void SubMoney(long v)
		{
			save_.lngs[0] -= v;
		}

		/// <summary>
		/// Satisfaction (save_.ints[11]) never goes below 0.
		/// </summary>
		public void AddSmile(int v)
		{
			save_.ints[11] = ClampMin(save_.ints[11] + v, 0);
		}

		public void SubSmile(int v)
		{
			save_.ints[11] = ClampMin(save_.ints[11] - v, 0);
		}

		//========================================================================
		//							演出
		//========================================================================

		/// <summary>
		/// A floating satisfaction change at shop pixel (x, y).
		/// </summary>
		public void AddEffectSmile(int x, int y, int v)
		{
			// completed under the issue for the shop day and customers
		}

		/// <summary>
		/// A floating "+money" at shop pixel (x, y).
		/// </summary>
		public void AddEffectSurplus(int x, int y, int amount)
		{
			// completed under the issue for the shop day and customers
		}

		/// <summary>
		/// Queues an on-screen notice.
		/// </summary>
		public void AddPopupMessage(int kind, string text, int a, int b)
		{
			// completed under the issue for the game screen
		}

		/// <summary>
		/// Removes the notices of a kind; -1 removes all.
		/// </summary>
		public void RemovePopupMessages(int kind)
		{
			// completed under the issue for the game screen
		}
	}
}
