/*
 * Game screen: the town. The outside workers (workers_[1]) work in the shop's town by their plans.
 * Each game hour a worker (but an appraiser) adds to the town's gauges: his search power times the
 * plan's search and treasure rates, his charm times its publicity rate (an order's by the town's
 * orderEffectRatio_, each by its speed revision), and gains fixedValues_[40] exp. A full search
 * gauge (GetSearchPointMax) finds the next cell of cellsOrder_, a full publicity gauge raises the
 * fame by one (up to 100), a full treasure gauge digs up the treasure of an excavation event whose
 * terms hold. Orders and appraisals count planRestTime_ down by the game seconds; a finished order
 * raises the purchase skill of the found categories, a finished appraisal finds its item; the
 * worker then goes back to plan 0. Workers walk from found cell to found cell every
 * fixedValues_[41] frames, an appraiser stays at his treasure.
 * At each turn of the day (midnight) the town's other search events are checked: the waiting ones
 * (state 1) run, then the first that may come and whose terms hold (FLAG_PRIORITY ones first): a
 * time-lag event (TYPE_HOUR) waits for the next day, any other runs; SCR_DELAY holds them all for
 * some days. A search event shows its explanation as its notice.
 * The scripts in the SearchEvent format run here: search events, a rack's active script (a
 * customer at a rack), a title's reward, an item's script (when the item is found).
 */
using System;
using kairo.unity.util;
using main;
using game;
using data;

namespace form
{
	public partial class GameForm
	{
		// お知らせの種類: 街
		private const int POPUP_TOWN = 2;

		// 知名度の上限
		private const int FAMOUS_MAX = 100;

		// 街の進行 (毎フレーム): sec game seconds have passed on the clock
		private void UpdateTown(int sec)
		{
			int[] ints = apdat_.save_.ints;
			// a new hour: the seconds into it are fewer than those that passed
			bool hour = ints[6] < sec;
			TMap map = apdat_.maps_[ints[5]];
			Human[] workers = apdat_.workers_[1];
			for (int i = 0; i < workers.Length; i++)
			{
				Human h = workers[i];
				if (h == null)
					continue;
				PlanData plan = apdat_.planData_[h.plan_];
				if (hour && plan.type_ != PlanData.TYPE_JUDGMENT)
				{
					int ratio = plan.type_ == PlanData.TYPE_ORDER ? map.orderEffectRatio_ : 100;
					map.searchPoint_ += Gain(h.searchPower_, plan.search_, ratio, SearchEvent.SCR_REVISE_SEARCH_SPEED);
					map.treasurePoint_ += Gain(h.searchPower_, plan.treasure_, ratio, SearchEvent.SCR_REVISE_TREASURE_SPEED);
					map.publicityPoint_ += Gain(h.charm_, plan.publicity_, ratio, SearchEvent.SCR_REVISE_PUBLICITY_SPEED);
				}
				if (plan.type_ == PlanData.TYPE_ORDER || plan.type_ == PlanData.TYPE_JUDGMENT)
				{
					int speed = plan.type_ == PlanData.TYPE_JUDGMENT ? 100 + apdat_.GetRevise(SearchEvent.SCR_REVISE_JUDGMENT_SPEED) : 100;
					h.planRestTime_ -= sec * speed / 100;
					if (h.planRestTime_ <= 0)
						FinishPlan(h, plan, map);
				}
				// 歩く: to another found cell
				if (h.judgmentIndex_ == -1 && --h.mapResetWait_ <= 0)
				{
					h.mapResetWait_ = apdat_.fixedValues_[41];
					int[] cell = GetFoundCell(map);
					int[] pos = apdat_.GetTownCellCenter(map, cell[0], cell[1]);
					h.mapXi_ = cell[0];
					h.mapYi_ = cell[1];
					h.mapX_ = pos[0];
					h.mapY_ = pos[1];
				}
				if (hour)
					h.AddExp(apdat_.fixedValues_[40]);
			}
			if (!hour)
				return;

			// ゲージ: cells, fame, a treasure
			int max = map.GetSearchPointMax();
			while (map.searchPoint_ >= max && map.searchCount_ + 1 < map.cellsOrder_.Length)
			{
				map.searchPoint_ -= max;
				int[] cell = map.cellsOrder_[++map.searchCount_];
				map.FindMapChip(cell[0], cell[1]);
			}
			map.searchPoint_ = AppData.ClampMax(map.searchPoint_, max);
			max = map.GetPublicityPointMax();
			while (map.publicityPoint_ >= max && map.famous_ < FAMOUS_MAX)
			{
				map.publicityPoint_ -= max;
				map.famous_++;
			}
			map.publicityPoint_ = AppData.ClampMax(map.publicityPoint_, max);
			max = map.GetTreasurePointMax();
			if (map.treasurePoint_ >= max && Array.IndexOf(map.treasureItems_, -1) != -1)
			{
				int ev = FindSearchEvent(map, true);
				if (ev != -1)
				{
					map.treasurePoint_ -= max;
					ExecSearchEvent(ev);
				}
			}
			map.treasurePoint_ = AppData.ClampMax(map.treasurePoint_, max);
			if (ints[4] == 0)
				CheckSearchEvents(map);
		}

		// 1時間の仕事: power x rate % x ratio % x (100 + revision) %
		private int Gain(int power, int rate, int ratio, int scr)
		{
			return power * rate / 100 * ratio / 100 * (100 + apdat_.GetRevise(scr)) / 100;
		}

		// 開拓済みのマス: one of the found cells but the shop's, or the shop's when none is found
		private int[] GetFoundCell(TMap map)
		{
			return map.cellsOrder_[map.searchCount_ > 0 ? 1 + AppData.Random(map.searchCount_) : 0];
		}

		// 納入・鑑定の終了
		private void FinishPlan(Human h, PlanData plan, TMap map)
		{
			if (plan.type_ == PlanData.TYPE_JUDGMENT)
			{
				int item = map.treasureItems_[h.judgmentIndex_];
				map.treasureItems_[h.judgmentIndex_] = map.treasureEvent_[h.judgmentIndex_] = -1;
				map.treasureJudgSmile_[h.judgmentIndex_] = 0;
				FindItem(item);
			}
			else
			{
				for (int c = 0; c < apdat_.categoryPurchase_.Length; c++)
				{
					if (apdat_.findCategory_[c])
						apdat_.categoryPurchase_[c] += h.purchase_ * plan.purchase_ / 100 * map.orderEffectRatio_ / 100;
				}
			}
			apdat_.AddPopupMessage(POPUP_TOWN, h.name_ + " " + plan.name_ + "完成了", 8, 32);
			h.plan_ = 0;
			h.judgmentIndex_ = -1;
		}

		/// <summary>
		/// The first search event of the town that may come, is not waiting and whose terms hold:
		/// an excavation or one of the other kinds, FLAG_PRIORITY ones first; -1 when none.
		/// </summary>
		private int FindSearchEvent(TMap map, bool excavation)
		{
			SearchEvent[] events = apdat_.searchEvents_;
			for (int pass = 0; pass < 2; pass++)
			{
				for (int i = 0; i < events.Length; i++)
				{
					SearchEvent ev = events[i];
					if (ev.map_ == map.no_ && (ev.type_ == SearchEvent.TYPE_EXCAVATION) == excavation
						&& BitUtil.Check(ev.flag_, SearchEvent.FLAG_PRIORITY) == (pass == 0)
						&& apdat_.searchEventsState_[i] != 1 && apdat_.CanSearchEventCome(i) && apdat_.CheckSearchEventTerms(ev))
						return i;
				}
			}
			return -1;
		}

		// 捜索イベントの判定 (毎日)
		private void CheckSearchEvents(TMap map)
		{
			int[] ints = apdat_.save_.ints;
			if (ints[AppData.SAVEI_SEARCH_DELAY] > 0)
			{
				ints[AppData.SAVEI_SEARCH_DELAY]--;
				return;
			}
			// 待っているもの
			for (int i = 0; i < apdat_.searchEvents_.Length; i++)
			{
				if (apdat_.searchEventsState_[i] == 1 && apdat_.searchEvents_[i].map_ == map.no_)
					ExecSearchEvent(i);
			}
			int ev = FindSearchEvent(map, false);
			if (ev == -1)
				return;
			if (apdat_.searchEvents_[ev].type_ == SearchEvent.TYPE_HOUR)
				apdat_.searchEventsState_[ev] = 1;
			else
				ExecSearchEvent(ev);
		}

		// 捜索イベントの実行: done (2), counted, its script, its notice on top
		private void ExecSearchEvent(int i)
		{
			SearchEvent ev = apdat_.searchEvents_[i];
			apdat_.searchEventsState_[i] = 2;
			apdat_.searchEventsCount_[i]++;
			ExecSearchEventScript(ev.events_, null, ev);
			SubForm f = SubForm.MakeDialog(ev.explain_);
			f.tresureFlg = ev.type_ == SearchEvent.TYPE_EXCAVATION;
			Push(f);
		}

		// 発見のお知らせ
		private void PushNotice(int type, int arg)
		{
			SubForm f = new SubForm(type);
			f.arg1_ = arg;
			Push(f);
		}

		/// <summary>
		/// An item is found: its flag (SetFindItem), its notice, its category's when that is new,
		/// and its script.
		/// </summary>
		private void FindItem(int itemNo)
		{
			if (apdat_.findItems_[itemNo])
				return;
			Item item = apdat_.itemData_[itemNo];
			bool category = apdat_.findCategory_[item.category_];
			apdat_.SetFindItem(itemNo);
			PushNotice(SubForm.TYPE_FIND_ITEM, itemNo);
			if (!category)
				PushNotice(SubForm.TYPE_FIND_CATEGORY, item.category_);
			if (item.script_ != null)
				ExecSearchEventScript(item.script_, null, null);
		}

		// 発見の印 (findMaps_, findRacks_, findPlans_) とお知らせ
		private void Find(bool[] found, int index, int type)
		{
			if (found[index])
				return;
			found[index] = true;
			PushNotice(type, index);
		}

		// ブーム開始 (Table A): category (-1 = all), weeks
		private void StartBoom(int category, int weeks)
		{
			int[] ints = apdat_.save_.ints;
			ints[16] = category;
			ints[17] = 1;
			ints[25] = weeks;
			ints[19] = 0;
		}

		/// <summary>
		/// Runs a script in the SearchEvent format; who is the customer of a rack's script, ev the
		/// search event (its town; else the shop's town). Entries {kind, args...}:
		/// 0 item,n (a treasure item lies in the town, any other is found and n come into stock);
		/// 1 map; 2 rack; 3 plan (found, with their notices); 4 money; 5 satisfaction; 6 chara (can be
		/// hired); 7 event (runs the next day); 8 fame of the town; 9 boom of all goods; 10
		/// category,n (purchase skill); 11 category (boom); 12 chara,talk (talk.txt); 13 news; 14
		/// evtmsg (a popup); 15 n (more handled goods); 16 days (the search events wait); 17
		/// item,% (price); 18 packing,% (skill); 19-22 % (treasure, search, publicity, judgment
		/// speed); 23 category,% (purchase); 24 % (mood); 25 n (most customers); 26 n (goods a
		/// customer buys); 27 packing,% (packing ratio); 28 n (handled goods limit); 29
		/// packing,times (packing boom); 30 map,n (fame of a town); 31 gauge,n (0 search, 1
		/// treasure, 2 publicity); 32 weeks (boom of all goods); 33 category,weeks (boom); 34
		/// nothing.
		/// </summary>
		public void ExecSearchEventScript(int[][] script, Human who, SearchEvent ev)
		{
			int[] ints = apdat_.save_.ints;
			TMap map = apdat_.maps_[ev != null ? ev.map_ : ints[5]];
			for (int i = 0; i < script.Length; i++)
			{
				int[] s = script[i];
				switch (s[0])
				{
					case SearchEvent.SCR_ITEM:
						int slot = Array.IndexOf(map.treasureItems_, -1);
						if (apdat_.itemData_[s[1]].type_ != Item.TYPE_ITEM)
						{
							FindItem(s[1]);
							apdat_.stocks_[s[1]] += s[2];
						}
						else if (slot != -1)
						{
							int[] cell = GetFoundCell(map);
							map.treasureItems_[slot] = s[1];
							map.treasurePositions_[slot][0] = cell[0];
							map.treasurePositions_[slot][1] = cell[1];
							map.treasureJudgSmile_[slot] = apdat_.itemData_[s[1]].judgeCost_;
							map.treasureEvent_[slot] = ev != null ? ev.no_ : -1;
						}
						break;
					case SearchEvent.SCR_MAP:
						Find(apdat_.findMaps_, s[1], SubForm.TYPE_FIND_MAP);
						break;
					case SearchEvent.SCR_RACK:
						Find(apdat_.findRacks_, s[1], SubForm.TYPE_FIND_RACK);
						break;
					case SearchEvent.SCR_PLAN:
						Find(apdat_.findPlans_, s[1], SubForm.TYPE_FIND_PLAN);
						break;
					case SearchEvent.SCR_MONEY:
						if (s[1] >= 0)
							apdat_.AddMoney(s[1]);
						else
							apdat_.SubMoney(-s[1]);
						apdat_.AddReport(s[1] >= 0 ? 0 : 1, 5, Math.Abs(s[1]));
						break;
					case SearchEvent.SCR_SMILE:
						if (s[1] >= 0)
							apdat_.AddSmile(s[1]);
						else
							apdat_.SubSmile(-s[1]);
						if (who != null)
							apdat_.AddEffectSmile(who.x_, who.y_ - 40, s[1]);
						break;
					case SearchEvent.SCR_CHARA:
						apdat_.employWorkers_[s[1]] = true;
						break;
					case SearchEvent.SCR_EVENT:
						apdat_.searchEventsState_[s[1]] = 1;
						break;
					case SearchEvent.SCR_FAMOUS:
						map.famous_ = AppData.Clamp(map.famous_ + s[1], 0, FAMOUS_MAX);
						break;
					case SearchEvent.SCR_BOOM_SHOP:
						StartBoom(-1, apdat_.fixedValues_[42]);
						break;
					case SearchEvent.SCR_PURCHASE:
						apdat_.categoryPurchase_[s[1]] += s[2];
						break;
					case SearchEvent.SCR_BOOM_CATEGORY:
						StartBoom(s[1], apdat_.fixedValues_[42]);
						break;
					case SearchEvent.SCR_TALK:
						Push(SubForm.MakeTalkForm(s[1], AppData.TALK_MESSAGE[s[2]], apdat_.save_.strs[0]));
						break;
					case SearchEvent.SCR_NEWS:
						apdat_.PushNews(apdat_.newsTitles_[s[1]] + "<br>" + apdat_.newsTexts_[s[1]], 1);
						break;
					case SearchEvent.SCR_EVTMSG:
						apdat_.AddPopupMessage(POPUP_TOWN, apdat_.eventMsgs_[s[1]], 8, 32);
						break;
					case SearchEvent.SCR_COMMODITY_MAX:
						ints[18] += s[1];
						break;
					case SearchEvent.SCR_DELAY:
						ints[AppData.SAVEI_SEARCH_DELAY] = s[1];
						break;
					case SearchEvent.SCR_REVISE_ITEM_PRICE:
						apdat_.reviseItemPrice_[s[1]] += s[2];
						break;
					case SearchEvent.SCR_REVISE_PACKING_SKILL:
						apdat_.revisePackingSkill_[s[1]] += s[2];
						break;
					case SearchEvent.SCR_REVISE_TREASURE_SPEED:
					case SearchEvent.SCR_REVISE_SEARCH_SPEED:
					case SearchEvent.SCR_REVISE_PUBLICITY_SPEED:
					case SearchEvent.SCR_REVISE_JUDGMENT_SPEED:
					case SearchEvent.SCR_REVISE_ATMOSPHERE:
					case SearchEvent.SCR_REVISE_MAX_CUSTOMERS:
					case SearchEvent.SCR_REVISE_BUY_ITEM_NUM:
						ints[AppData.SAVEI_REVISE + s[0] - SearchEvent.SCR_REVISE_TREASURE_SPEED] += s[1];
						break;
					case SearchEvent.SCR_REVISE_PURCHASE:
						apdat_.revisePurchase_[s[1]] += s[2];
						break;
					case SearchEvent.SCR_REVISE_PACKING_RATIO:
						apdat_.revisePackingRatio_[s[1]] += s[2];
						break;
					case SearchEvent.SCR_SLOT_NUM:
						ints[18] = s[1];
						break;
					case SearchEvent.SCR_PACKING_BOOM:
						ints[20] = s[1];
						ints[21] = s[2];
						break;
					case SearchEvent.SCR_POPULARITY:
						apdat_.maps_[s[1]].famous_ = AppData.Clamp(apdat_.maps_[s[1]].famous_ + s[2], 0, FAMOUS_MAX);
						break;
					case SearchEvent.SCR_STATUS:
						if (s[1] == 0)
							map.searchPoint_ += s[2];
						else if (s[1] == 1)
							map.treasurePoint_ += s[2];
						else
							map.publicityPoint_ += s[2];
						break;
					case SearchEvent.SCR_SETTERM_BOOM_SHOP:
						StartBoom(-1, s[1]);
						break;
					case SearchEvent.SCR_SETTERM_BOOM_CATEGORY:
						StartBoom(s[1], s[2]);
						break;
				}
			}
		}
	}
}
