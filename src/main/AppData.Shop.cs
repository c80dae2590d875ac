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
		/// Cell steps by direction (Human.DIR_UP, RIGHT, DOWN, LEFT): xi grows to the lower right,
		/// yi to the lower left.
		/// </summary>
		public static readonly int[][] DIR_STEP = {
			new int[] { 0, -1 }, new int[] { 1, 0 }, new int[] { 0, 1 }, new int[] { -1, 0 } };

		/// <summary>
		/// Pixel centre {x, y} of a shop cell (a new array). The map header gives the top corner of
		/// cell (0, 0); each xi step adds (STEP_X, STEP_Y), each yi step (-STEP_X, STEP_Y).
		/// </summary>
		public int[] GetShopCellCenter(int xi, int yi)
		{
			return new int[] { shopMap_.screenX_ + (xi - yi) * SMap.STEP_X, shopMap_.screenY_ + (xi + yi + 1) * SMap.STEP_Y };
		}

		/// <summary>
		/// The cell {xi, yi} that holds pixel (x, y); may lie outside the map.
		/// </summary>
		public int[] GetShopCellLocation(int x, int y)
		{
			int dx = x - shopMap_.screenX_;
			int dy = y - shopMap_.screenY_ - SMap.STEP_Y;
			// At a cell centre dx*STEP_Y + dy*STEP_X is xi*unit and dy*STEP_X - dx*STEP_Y is yi*unit.
			double unit = 2 * SMap.STEP_X * SMap.STEP_Y;
			return new int[] {
				(int)Math.Floor((dx * SMap.STEP_Y + dy * SMap.STEP_X) / unit + 0.5),
				(int)Math.Floor((dy * SMap.STEP_X - dx * SMap.STEP_Y) / unit + 0.5) };
		}

		/// <summary>
		/// A cell can be walked when the chip of every layer allows it (SChipModel.FLAG_MOVE).
		/// </summary>
		private bool IsShopCellWalkable(int xi, int yi)
		{
			for (int z = 0; z < shopMap_.cells_.Length; z++)
			{
				SChipModel model = shopMap_.cells_[z][yi][xi].GetModel();
				if (model != null && (model.flag_ & SChipModel.FLAG_MOVE) == 0)
					return false;
			}
			return true;
		}

		/// <summary>
		/// Route costs from a cell: [h][w] nodes {cost, xi, yi, parentXi, parentYi}; cost
		/// int.MaxValue = unreachable, the start's parent is -1. The cost is the number of steps
		/// over walkable cells, four directions.
		/// </summary>
		public int[][][] GetRouteMap(int fromXi, int fromYi, int w, int h)
		{
			int[][][] route = new int[h][][];
			for (int yi = 0; yi < h; yi++)
			{
				route[yi] = new int[w][];
				for (int xi = 0; xi < w; xi++)
					route[yi][xi] = new int[] { int.MaxValue, xi, yi, -1, -1 };
			}
			// 幅優先
			int[] queue = new int[w * h];
			int head = 0, tail = 0;
			route[fromYi][fromXi][0] = 0;
			queue[tail++] = fromYi * w + fromXi;
			while (head < tail)
			{
				int xi = queue[head] % w;
				int yi = queue[head++] / w;
				for (int d = 0; d < DIR_STEP.Length; d++)
				{
					int nx = xi + DIR_STEP[d][0];
					int ny = yi + DIR_STEP[d][1];
					if (nx < 0 || ny < 0 || w <= nx || h <= ny || route[ny][nx][0] != int.MaxValue || !IsShopCellWalkable(nx, ny))
						continue;
					route[ny][nx][0] = route[yi][xi][0] + 1;
					route[ny][nx][3] = xi;
					route[ny][nx][4] = yi;
					queue[tail++] = ny * w + nx;
				}
			}
			return route;
		}

		/// <summary>
		/// The reachable neighbour of (xi, yi) with the lowest cost, or null.
		/// </summary>
		public int[] GetNearNeighborNode(int[][][] route, int xi, int yi)
		{
			int[] near = null;
			for (int d = 0; d < DIR_STEP.Length; d++)
			{
				int nx = xi + DIR_STEP[d][0];
				int ny = yi + DIR_STEP[d][1];
				if (ny < 0 || route.Length <= ny || nx < 0 || route[ny].Length <= nx)
					continue;
				int[] node = route[ny][nx];
				if (node[0] != int.MaxValue && (near == null || node[0] < near[0]))
					near = node;
			}
			return near;
		}

		/// <summary>
		/// The bend {x, y} of a two-leg iso path from (x1, y1) to (x2, y2); side true walks the xi
		/// leg (slope +1/2) first, false the yi leg (slope -1/2).
		/// </summary>
		public int[] GetCrossPoint(int x1, int y1, int x2, int y2, bool side)
		{
			int dx = x2 - x1;
			int dy = y2 - y1;
			if (side)
			{
				int a = (dx + 2 * dy) / 4;
				return new int[] { x1 + 2 * a, y1 + a };
			}
			int b = (2 * dy - dx) / 4;
			return new int[] { x1 - 2 * b, y1 + b };
		}

		/// <summary>
		/// Bounding rectangle {x, y, w, h} of a seb frame drawn at (x, y); the placeholder art has
		/// no size, so it is empty.
		/// </summary>
		public int[] GetBRectSeb(Seb seb, int x, int y, int frame)
		{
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
			Human h = new Human(Human.TYPE_WORKER, c);
			h.staffType_ = group;
			h.plan_ = 0;
			workers_[group][slot] = h;
			if (group == Human.STAFFTYPE_INSIDE)
			{
				h.serviceCounter_ = slot;
				SetStaffPosition(h);
			}
		}

		/// <summary>
		/// Stands an inside worker at its service counter (the first carpet of the counter),
		/// facing the queue; a worker whose counter the shop lacks gets none.
		/// </summary>
		public void SetStaffPosition(Human h)
		{
			SMapChip counter = GetServiceCounterChip(h.serviceCounter_);
			if (counter == null)
			{
				h.serviceCounter_ = -1;
				return;
			}
			SMapChip carpet = counter.aroundItemCarpets_[1];
			int[] pos = GetShopCellCenter(carpet.xi_, carpet.yi_);
			h.x_ = pos[0];
			h.y_ = pos[1];
			h.dir_ = Human.DIR_LEFT;
			h.ClearScript();
			h.ChangeState(Human.STATE_SERVICE_IDLE);
		}

		/// <summary>
		/// Service counter chips: models 9, then 12. Each has two carpets (model 7) beside it:
		/// aroundItemCarpets_[1] for the worker and [2], on its left (xi - 1), for the head of the
		/// queue, which goes on to the left.
		/// </summary>
		private SMapChip GetServiceCounterChip(int counter)
		{
			Vector first = shopMap_.modelTable_[9];
			Vector second = shopMap_.modelTable_[12];
			if (counter < 0 || first.Size() + second.Size() <= counter)
				return null;
			if (counter < first.Size())
				return (SMapChip)first.ElementAt(counter);
			return (SMapChip)second.ElementAt(counter - first.Size());
		}

		/// <summary>
		/// Experience a worker needs to leave level (always above 0).
		/// </summary>
		public int GetNextLevelExp(int level)
		{
			return (ClampMin(level, 0) + 1) * 100;
		}

		/// <summary>
		/// The inside worker on duty at a counter, or null.
		/// </summary>
		public Human SearchStaffFromServiceCounter(int counter)
		{
			for (int i = 0; i < workers_[0].Length; i++)
			{
				Human h = workers_[0][i];
				if (h != null && h.serviceCounter_ == counter && h.CheckShopInside())
					return h;
			}
			return null;
		}

		public Human SearchCustomerFromServiceCounter(int counter, int order)
		{
			for (int i = 0; i < customers_.Size(); i++)
			{
				Human c = (Human)customers_.ElementAt(i);
				if (c.serviceCounter_ == counter && c.serviceOrderIndex_ == order)
					return c;
			}
			return null;
		}

		/// <summary>
		/// The last queue place taken at a counter, or -1.
		/// </summary>
		public int GetLastServiceOrderIndex(int counter)
		{
			int last = -1;
			for (int i = 0; i < customers_.Size(); i++)
			{
				Human c = (Human)customers_.ElementAt(i);
				if (c.serviceCounter_ == counter && last < c.serviceOrderIndex_)
					last = c.serviceOrderIndex_;
			}
			return last;
		}

		/// <summary>
		/// Pixel {x, y} of queue place order at a service counter: place 0 on the queue carpet,
		/// each further place a third of a cell to the left (xi - 1), as at the register.
		/// </summary>
		public int[] GetServiceCounterOrderPos(int counter, int order)
		{
			SMapChip carpet = GetServiceCounterChip(counter).aroundItemCarpets_[2];
			int[] pos = GetShopCellCenter(carpet.xi_, carpet.yi_);
			pos[0] -= 10 * order;
			pos[1] -= 5 * order;
			return pos;
		}

		/// <summary>
		/// The staffed counter with the fewest customers bound for it, below the queue limit
		/// (fixedValues_[16]); -1 when there is none.
		/// </summary>
		public int GetFreeServiceCounter()
		{
			int free = -1;
			int freeNum = fixedValues_[16];
			for (int k = 0; GetServiceCounterChip(k) != null; k++)
			{
				if (SearchStaffFromServiceCounter(k) == null)
					continue;
				int num = 0;
				for (int i = 0; i < customers_.Size(); i++)
				{
					if (((Human)customers_.ElementAt(i)).serviceCounter_ == k)
						num++;
				}
				if (num < freeNum)
				{
					free = k;
					freeNum = num;
				}
			}
			return free;
		}

		/// <summary>
		/// The best packing skill among the inside workers on duty (0 with none).
		/// </summary>
		public int GetPackingPower()
		{
			int power = 0;
			for (int k = 0; GetServiceCounterChip(k) != null; k++)
			{
				Human h = SearchStaffFromServiceCounter(k);
				if (h != null && power < h.packing_)
					power = h.packing_;
			}
			return power;
		}

		/// <summary>
		/// Purchase multiplier x100 of the outside staff (100 = 1.00): 100 plus the purchase skill
		/// of every outside worker.
		/// </summary>
		public int GetPurchasePower()
		{
			int power = 100;
			for (int i = 0; i < workers_[1].Length; i++)
			{
				if (workers_[1][i] != null)
					power += workers_[1][i].purchase_;
			}
			return power;
		}

		/// <summary>
		/// Puts c at the tail of the register queue of its shop. The register is the chip of model
		/// 8; the queue runs from the cell on its left further left (DIR_LEFT).
		/// </summary>
		public void SetShopOrder(Human c)
		{
			SMapChip regi = (SMapChip)shopMap_.modelTable_[8].FirstElement();
			c.shopXi_ = regi.xi_;
			c.shopYi_ = regi.yi_;
			c.shopOrderDir_ = Human.DIR_LEFT;
			int last = -1;
			for (int i = 0; i < customers_.Size(); i++)
			{
				Human h = (Human)customers_.ElementAt(i);
				if (h != c && h.shopId_ == c.shopId_ && last < h.shopOrderIndex_)
					last = h.shopOrderIndex_;
			}
			c.shopOrderIndex_ = last + 1;
		}

		/// <summary>
		/// Town-map pixel {x, y} of a treasure of the current map (the centre of its cell; the
		/// town map is drawn like the shop, with TMap's steps).
		/// </summary>
		public int[] GetTreasurePosition(int idx)
		{
			TMap map = maps_[save_.ints[5]];
			return GetTownCellCenter(map, map.treasurePositions_[idx][0], map.treasurePositions_[idx][1]);
		}

		/// <summary>
		/// Pixel centre {x, y} of a town cell; the map's left corner is at x 0, its top at y 0.
		/// </summary>
		public int[] GetTownCellCenter(TMap map, int xi, int yi)
		{
			return new int[] { (map.cells_.Length + xi - yi) * TMap.STEP_X, (xi + yi + 1) * TMap.STEP_Y };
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
			Array.Clear(rackStock_[rack], 0, rackStock_[rack].Length);
		}

		/// <summary>
		/// Sets the layer-1 chip of every spot: the model of its rack, or model 1 for an empty
		/// spot (a changed chip starts at frame 0).
		/// </summary>
		public void UpdateMapChipRack()
		{
			for (int i = 0; i < racks_.Length; i++)
			{
				SMapChip chip = shopMap_.cells_[1][racks_[i][1]][racks_[i][0]];
				int model = racks_[i][2] == -1 ? 1 : rackData_[racks_[i][2]].model_;
				if (chip.GetModelId() != model)
				{
					chip.SetModelId(model);
					chip.frame_ = 0;
				}
			}
		}

		/// <summary>
		/// Lays the stock of the handled goods out on the commodity racks: each rack, in order,
		/// takes up to rack_ of every item (slots_ order) while stock is left. Rack goods are part
		/// of stocks_, not taken from it. Each rack's frame shows its main category.
		/// </summary>
		public void AssignCommodityToRack()
		{
			for (int r = 0; r < racks_.Length; r++)
				Array.Clear(rackStock_[r], 0, rackStock_[r].Length);
			for (int s = 0; s < slots_.Size(); s++)
			{
				int item = ((int[])slots_.ElementAt(s))[0];
				int left = stocks_[item];
				for (int r = 0; r < racks_.Length && 0 < left; r++)
				{
					if (racks_[r][2] == -1 || rackData_[racks_[r][2]].type_ != RackData.TYPE_COMMODITY)
						continue;
					rackStock_[r][item] = ClampMax(left, itemData_[item].rack_);
					left -= rackStock_[r][item];
				}
			}
			for (int r = 0; r < racks_.Length; r++)
			{
				// As when a customer takes goods: the category with the most goods, 0 when empty.
				int[] countInType = GetRackInTypeTotal(r);
				int hitIndex = 0;
				for (int i = 0; i < countInType.Length; i++)
				{
					if (countInType[hitIndex] < countInType[i])
						hitIndex = i;
				}
				shopMap_.cells_[1][racks_[r][1]][racks_[r][0]].frame_ = hitIndex;
			}
		}

		/// <summary>
		/// Goods on a rack by category: [category + 1], so index 0 (the empty frame) stays 0.
		/// </summary>
		public int[] GetRackInTypeTotal(int rack)
		{
			int[] total = new int[categories_.Length + 1];
			for (int i = 0; i < rackStock_[rack].Length; i++)
				total[itemData_[i].category_ + 1] += rackStock_[rack][i];
			return total;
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

		/// <summary>
		/// Stock capacity: the base (fixedValues_[15]) plus what each placed commodity rack holds
		/// (its passive script, SCR_COMMODITY_MAX).
		/// </summary>
		public int GetStoreMax()
		{
			int max = fixedValues_[15];
			for (int i = 0; i < racks_.Length; i++)
			{
				if (racks_[i][2] != -1 && rackData_[racks_[i][2]].type_ == RackData.TYPE_COMMODITY)
					max += rackData_[racks_[i][2]].passiveScript_[0][1];
			}
			return max;
		}

		/// <summary>
		/// All goods in stock (the goods on the racks are part of it).
		/// </summary>
		public int GetStockTotal()
		{
			int total = 0;
			for (int i = 0; i < stocks_.Length; i++)
				total += stocks_[i];
			return total;
		}

		/// <summary>
		/// Marks an item found, and its category.
		/// </summary>
		public void SetFindItem(int itemNo)
		{
			findItems_[itemNo] = true;
			findCategory_[itemData_[itemNo].category_] = true;
		}

		/// <summary>
		/// Unit sale price: the item's price, raised from category level 2 on by the category's
		/// rankupPrice_[level - 2] percent, then by the item's revision (reviseItemPrice_).
		/// </summary>
		public int GetSaleItemPrice(int itemNo)
		{
			Item item = itemData_[itemNo];
			int[] rankup = categories_[item.category_].rankupPrice_;
			int level = categoryLevel_[item.category_];
			int up = level < 2 ? 0 : rankup[ClampMax(level - 2, rankup.Length - 1)];
			return item.price_ * (100 + up) / 100 * (100 + reviseItemPrice_[itemNo]) / 100;
		}

		public int GetBuyItemPrice(int itemNo)
		{
			return itemData_[itemNo].purchasePrice_;
		}

		/// <summary>
		/// Most goods of an item one purchase brings: (category purchase skill + 160) / item
		/// difficulty, times the outside staff's purchase power, the town's affinity rate and the
		/// category's revise percentage (as the commodity screen's debug view spells out).
		/// </summary>
		public int GetPurchaseMax(int itemNo)
		{
			Item item = itemData_[itemNo];
			int c = item.category_;
			int[] rates = { 75, 100, 150 };
			int n = (categoryPurchase_[c] + 160) / item.purchase_;
			n = n * GetPurchasePower() / 100;
			return n * rates[maps_[save_.ints[5]].purchaseAffinity_[c]] * (100 + revisePurchase_[c]) / 100 / 100;
		}

		/// <summary>
		/// Exp for the next category level (the category's levelExp_[level - 1]); 0 = max level.
		/// </summary>
		public int GetNextCategoryLevelExp(int category)
		{
			int[] exp = categories_[category].levelExp_;
			int i = ClampMin(categoryLevel_[category] - 1, 0);
			return i < exp.Length ? exp[i] : 0;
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
		/// Satisfaction (save_.ints[11]) never goes below 0. What is won counts in the report
		/// (income row 7, beside the visitors).
		/// </summary>
		public void AddSmile(int v)
		{
			save_.ints[11] = ClampMin(save_.ints[11] + v, 0);
			AddReport(0, 7, v);
		}

		public void SubSmile(int v)
		{
			save_.ints[11] = ClampMin(save_.ints[11] - v, 0);
		}

		//========================================================================
		//							演出
		//========================================================================

		public const int EFFECT_SURPLUS = 0;
		public const int EFFECT_SMILE = 1;

		/// <summary>
		/// Floating numbers over the shop: {EFFECT_*, x, y, value, frames left}; the game screen
		/// moves and draws them.
		/// </summary>
		public Vector effects_ = new Vector();

		/// <summary>
		/// A floating satisfaction change at shop pixel (x, y).
		/// </summary>
		public void AddEffectSmile(int x, int y, int v)
		{
			effects_.AddElement(new int[] { EFFECT_SMILE, x, y, v, fixedValues_[18] });
		}

		/// <summary>
		/// A floating "+money" at shop pixel (x, y).
		/// </summary>
		public void AddEffectSurplus(int x, int y, int amount)
		{
			effects_.AddElement(new int[] { EFFECT_SURPLUS, x, y, amount, fixedValues_[18] });
		}

		/// <summary>
		/// On-screen notices in arrival order: {kind, text, x, y, frames left}. The game screen
		/// shows the first one at screen (x, y) for its fixedValues_[19] frames, then the next.
		/// </summary>
		public Vector popupMessages_ = new Vector();

		/// <summary>
		/// Queues an on-screen notice shown at screen (x, y).
		/// </summary>
		public void AddPopupMessage(int kind, string text, int x, int y)
		{
			popupMessages_.AddElement(new object[] { kind, text, x, y, fixedValues_[19] });
		}

		/// <summary>
		/// Removes the notices of a kind; -1 removes all.
		/// </summary>
		public void RemovePopupMessages(int kind)
		{
			for (int i = popupMessages_.Size() - 1; i >= 0; i--)
			{
				if (kind == -1 || (int)((object[])popupMessages_.ElementAt(i))[0] == kind)
					popupMessages_.RemoveElementAt(i);
			}
		}
	}
}
