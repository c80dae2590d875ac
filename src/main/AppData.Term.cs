/*
 * AppData: the business over weeks, months and years. The game screen's turn of the week
 * (GameForm.Term.cs) calls these: the records of each period restart, wages and rack maintenance
 * are paid each month, the handled goods are bought in, a category boom runs its course, a booked
 * extension or relocation is carried out. Titles are earned here too, from the season counters.
 */
using System;
using java.util;
using data;
using game;
using form;

namespace main
{
	public partial class AppData
	{
		//========================================================================
		//							期間
		//========================================================================

		/// <summary>
		/// A new week (period 0), month (1) or year (2) begins: the report of that period and of
		/// the shorter ones restarts, with the monthly records from a month on and the yearly ones
		/// (racks_[i][4]) at a year; a new season restarts the title counters.
		/// </summary>
		public void StartPeriod(int period, bool season)
		{
			for (int p = 0; p <= period; p++)
			{
				Array.Clear(recordReports_[p][0], 0, recordReports_[p][0].Length);
				Array.Clear(recordReports_[p][1], 0, recordReports_[p][1].Length);
			}
			if (period >= 1)
			{
				Array.Clear(recordMonthlyItemProfit_, 0, recordMonthlyItemProfit_.Length);
				recordMonthlyComeJob_ = recordMonthlyPackingCount_ = 0;
			}
			if (period >= 2)
			{
				Array.Clear(recordYearlyComeRackCount_, 0, recordYearlyComeRackCount_.Length);
				for (int i = 0; i < racks_.Length; i++)
					racks_[i][4] = 0;
			}
			if (season)
			{
				Array.Clear(seasonSaleItem_, 0, seasonSaleItem_.Length);
				seasonComeService_ = seasonComeShop_ = 0;
			}
		}

		/// <summary>
		/// The month's costs: every worker's wage (report row 4) and the maintenance of every
		/// placed rack (row 1, the sales floor).
		/// </summary>
		public void PayMonthly()
		{
			long wages = 0;
			for (int g = 0; g < workers_.Length; g++)
			{
				for (int s = 0; s < workers_[g].Length; s++)
				{
					if (workers_[g][s] != null)
						wages += workers_[g][s].cost_;
				}
			}
			long maintenance = 0;
			for (int i = 0; i < racks_.Length; i++)
			{
				if (racks_[i][2] != -1)
					maintenance += rackData_[racks_[i][2]].maintenance_;
			}
			SubMoney(wages + maintenance);
			AddReport(1, 4, wages);
			AddReport(1, 1, maintenance);
		}

		/// <summary>
		/// Buys every handled good up to its target stock at its purchase price: at most
		/// GetPurchaseMax at a time, within the room GetStoreMax leaves and the money there is. The
		/// cost is report row 2.
		/// </summary>
		public void Restock()
		{
			for (int s = 0; s < slots_.Size(); s++)
			{
				int[] slot = (int[])slots_.ElementAt(s);
				int price = GetBuyItemPrice(slot[0]);
				int n = Math.Min(slot[1] - stocks_[slot[0]], GetPurchaseMax(slot[0]));
				n = Math.Min(n, GetStoreMax() - GetStockTotal());
				if (price > 0)
					n = (int)Math.Min(n, save_.lngs[0] / price);
				if (n <= 0)
					continue;
				stocks_[slot[0]] += n;
				SubMoney((long)n * price);
				AddReport(1, 2, (long)n * price);
			}
		}

		/// <summary>
		/// A category boom (save_.ints[17] > 0) grows a week older (ints[19]);
		/// at its length (ints[25]) it ends and no category is in vogue.
		/// </summary>
		public void UpdateBoom()
		{
			int[] ints = save_.ints;
			if (ints[17] <= 0 || ++ints[19] < ints[25])
				return;
			ints[17] = 0;
			ints[19] = 0;
			ints[16] = -1;
		}

		//========================================================================
		//							増築・移転
		//========================================================================

		/// <summary>
		/// The booked extension: the shop goes up a level and takes that level's map, the placed
		/// racks stay at their spots, the inside staff stand at their counters, and the renewal
		/// scene tells of it.
		/// </summary>
		public void ExtendShop()
		{
			save_.ints[24] = 0;
			save_.ints[14]++;
			LoadShop();
			for (int s = 0; s < workers_[0].Length; s++)
			{
				if (workers_[0][s] == null)
					continue;
				workers_[0][s].serviceCounter_ = s;
				SetStaffPosition(workers_[0][s]);
			}
			PushEvent(SubForm.EVENT_RENEWAL, GetShopLevelName(save_.ints[14]) + "完工了！<br>可以放货架的地方变成" + racks_.Length + "个了。");
		}

		/// <summary>
		/// The shop map of the current level with its rack spots (layer-1 chips of model 1, row by
		/// row): a spot that racks_ holds keeps its row and goods, a new one starts empty. The
		/// player stands right of the register, facing it.
		/// </summary>
		private void LoadShop()
		{
			shopMap_ = new SMap();
			shopMap_.Load(shopMapSource_[save_.ints[14] - 1]);
			Vector spots = new Vector();
			Vector stocks = new Vector();
			for (int yi = 0; yi < shopMap_.cells_[1].Length; yi++)
			{
				for (int xi = 0; xi < shopMap_.cells_[1][yi].Length; xi++)
				{
					if (shopMap_.cells_[1][yi][xi].GetModelId() != 1)
						continue;
					int old = GetRackFromPoint(xi, yi);
					spots.AddElement(old != -1 ? racks_[old] : new int[] { xi, yi, -1, 0, 0 });
					stocks.AddElement(old != -1 ? rackStock_[old] : new int[itemData_.Length]);
				}
			}
			racks_ = new int[spots.Size()][];
			rackStock_ = new int[racks_.Length][];
			for (int i = 0; i < racks_.Length; i++)
			{
				racks_[i] = (int[])spots.ElementAt(i);
				rackStock_[i] = (int[])stocks.ElementAt(i);
			}
			UpdateMapChipRack();
			SMapChip regi = (SMapChip)shopMap_.modelTable_[8].FirstElement();
			int[] pos = GetShopCellCenter(regi.xi_ + 1, regi.yi_);
			player_.x_ = pos[0];
			player_.y_ = pos[1];
			player_.dir_ = Human.DIR_LEFT;
		}

		/// <summary>
		/// The booked relocation: the shop moves to the town ints[33], the outside
		/// workers judging treasures (a TYPE_JUDGMENT plan) stop and go back to the first plan,
		/// and the relocation scene tells of it.
		/// </summary>
		public void Relocate()
		{
			save_.ints[23] = 0;
			save_.ints[5] = save_.ints[33];
			for (int s = 0; s < workers_[1].Length; s++)
			{
				Human h = workers_[1][s];
				if (h != null && planData_[h.plan_].type_ == PlanData.TYPE_JUDGMENT)
				{
					h.plan_ = 0;
					h.judgmentIndex_ = -1;
				}
			}
			PushEvent(SubForm.EVENT_REMOVAL, "搬到" + maps_[save_.ints[5]].name_ + "了！<br>在新的地区也要加油。");
		}

		// 一枚のイベント画面
		private void PushEvent(int scene, string text)
		{
			FormManager.GetInstance().Push(SubForm.MakeEvent2(scene, text, null));
		}

		//========================================================================
		//							称号
		//========================================================================

		/// <summary>
		/// Tests the terms of the next tier of every known title against the season counters, as
		/// the title book shows them. A title whose terms are all met goes up a tier: its script
		/// runs, the date is stamped (the last stamp is the day of mastering) and a scene tells of
		/// it.
		/// </summary>
		public void CheckTitleEvent()
		{
			for (int id = 0; id < titles_.Length; id++)
			{
				int level = titleLevel_[id];
				if (level < 0 || titles_[id].Length <= level || !IsTitleTermsMet(titles_[id][level]))
					continue;
				TitleData title = titles_[id][level];
				titleLevel_[id]++;
				titleMasterDay_[id] = save_.ints[1] * 1000 + save_.ints[2] * 10 + save_.ints[3];
				frmGame_.ExecSearchEventScript(title.script_, null, null);
				PushEvent(SubForm.EVENT_HONOR, "获得了称号「" + title.name_ + "」！<br>" + title.explain_);
			}
		}

		// 称号の条件: items or a category sold, services, visitors this season, or the stock now
		private bool IsTitleTermsMet(TitleData title)
		{
			for (int j = 0; j < title.terms_.Length; j++)
			{
				int[] term = title.terms_[j];
				int value = 0;
				if (term[0] == TitleData.TERM_ITEM)
					value = seasonSaleItem_[term[1]];
				if (term[0] == TitleData.TERM_CATEGORY)
				{
					for (int k = 0; k < seasonSaleItem_.Length; k++)
					{
						if (itemData_[k].category_ == term[1])
							value += seasonSaleItem_[k];
					}
				}
				if (term[0] == TitleData.TERM_SERVICE)
					value = seasonComeService_;
				if (term[0] == TitleData.TERM_SHOP)
					value = seasonComeShop_;
				if (term[0] == TitleData.TERM_STOCK)
					value = GetStockTotal();
				if (value < (term[0] <= TitleData.TERM_CATEGORY ? term[2] : term[1]))
					return false;
			}
			return true;
		}
	}
}
