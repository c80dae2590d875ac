/*
 * AppData: the town. How often each search event has come, the terms of a search event (every
 * TERM_* of SearchEvent, read against the game's state; the plain ones compare "at least"), and the
 * revisions the event scripts make. A term is {kind, args...}; the terms of an event are read in
 * the town of the event, the *_MAP ones in the town they name.
 */
using kairo.unity.util;
using data;
using game;

namespace main
{
	public partial class AppData
	{
		/// <summary>
		/// save_.ints: days the search events still wait (SCR_DELAY), and from SAVEI_REVISE on the
		/// revisions by SCR kind - SCR_REVISE_TREASURE_SPEED: the treasure, search, publicity and
		/// judgment speeds (%), -, the mood (come ratio +%), the most customers (+n), the goods a
		/// customer buys (+n).
		/// </summary>
		public const int SAVEI_SEARCH_DELAY = 39;
		public const int SAVEI_REVISE = 40;

		/// <summary>
		/// Per search event: how often it has come (recurrence_ times, FLAG_INFINITY without end).
		/// </summary>
		public int[] searchEventsCount_;

		/// <summary>
		/// Sale price revision per item, in percent (SCR_REVISE_ITEM_PRICE).
		/// </summary>
		public int[] reviseItemPrice_;

		/// <summary>
		/// A revision of the speeds, the mood, the most customers or the goods bought (SCR kind).
		/// </summary>
		public int GetRevise(int scr)
		{
			return save_.ints[SAVEI_REVISE + scr - SearchEvent.SCR_REVISE_TREASURE_SPEED];
		}

		/// <summary>
		/// True when search event i may come (again): it has come fewer than recurrence_ times, or
		/// it has FLAG_INFINITY.
		/// </summary>
		public bool CanSearchEventCome(int i)
		{
			SearchEvent ev = searchEvents_[i];
			return BitUtil.Check(ev.flag_, SearchEvent.FLAG_INFINITY) || searchEventsCount_[i] < ev.recurrence_;
		}

		/// <summary>
		/// True when every term of a search event holds.
		/// </summary>
		public bool CheckSearchEventTerms(SearchEvent ev)
		{
			for (int i = 0; i < ev.terms_.Length; i++)
			{
				if (!CheckTerm(ev.terms_[i], maps_[ev.map_]))
					return false;
			}
			return true;
		}

		/// <summary>
		/// One term in the town map. Dates are 1-based and equal (year, month, week); counts and
		/// levels are at least the value.
		/// </summary>
		public bool CheckTerm(int[] t, TMap map)
		{
			int[] ints = save_.ints;
			switch (t[0])
			{
				case SearchEvent.TERM_SEARCH_RATIO:			return map.GetSearchRatio() >= t[1];
				case SearchEvent.TERM_ACHIEVEMENT_RATIO:	return map.GetAchievementRatio() >= t[1];
				case SearchEvent.TERM_MONEY:				return save_.lngs[0] >= t[1];
				case SearchEvent.TERM_SMILE:				return ints[11] >= t[1];
				case SearchEvent.TERM_FINDMAP:				return findMaps_[t[1]];
				case SearchEvent.TERM_FINDCHARA:			return employWorkers_[t[1]];
				case SearchEvent.TERM_FINDRACK:				return findRacks_[t[1]];
				case SearchEvent.TERM_FINDPLAN:				return findPlans_[t[1]];
				case SearchEvent.TERM_FINDITEM:				return findItems_[t[1]];
				case SearchEvent.TERM_EMPLOY:				return CountWorkers(0) + CountWorkers(1) >= t[1];
				case SearchEvent.TERM_SETUP_RACK:
					for (int i = 0; i < racks_.Length; i++)
					{
						if (racks_[i][2] == t[1])
							return true;
					}
					return false;
				// イベントアイテム: the item of search event t[1] is found (judged)
				case SearchEvent.TERM_EVENT:
					int bargain = searchEvents_[t[1]].bargainItem_;
					return bargain != -1 && findItems_[bargain];
				case SearchEvent.TERM_STOCK_CATEGORY:
				case SearchEvent.TERM_STOCK_ITEM:
				case SearchEvent.TERM_STOCK_TOTAL:
					return CountGoods(stocks_, t[0] - SearchEvent.TERM_STOCK_CATEGORY) >= t[1];
				case SearchEvent.TERM_YEAR:					return ints[1] + 1 == t[1];
				case SearchEvent.TERM_MONTH:				return ints[2] + 1 == t[1];
				case SearchEvent.TERM_WEEK:					return ints[3] + 1 == t[1];
				case SearchEvent.TERM_CATEGORY_RANK:		return categoryLevel_[t[1]] >= t[2];
				case SearchEvent.TERM_FAMOUS:				return map.GetFamous() >= t[1];
				case SearchEvent.TERM_SALE_CATEGORY:
				case SearchEvent.TERM_SALE_ITEM:
				case SearchEvent.TERM_SALE_TOTAL:
					return CountGoods(saleItemNum_, t[0] - SearchEvent.TERM_SALE_CATEGORY) >= t[1];
				case SearchEvent.TERM_SEARCH_RATIO_MAP:		return maps_[t[1]].GetSearchRatio() >= t[2];
				case SearchEvent.TERM_ACHIEVEMENT_RATIO_MAP: return maps_[t[1]].GetAchievementRatio() >= t[2];
				case SearchEvent.TERM_FAMOUS_MAP:			return maps_[t[1]].GetFamous() >= t[2];
				case SearchEvent.TERM_TITLE:				return titleLevel_[t[1]] >= t[2];
				case SearchEvent.TERM_PACKING:				return recordPackingCount_[t[1]] >= t[2];
				case SearchEvent.TERM_TOTAL_COME_COUNT:
					int come = 0;
					for (int i = 0; i < recordTotalComeShopJobCount_.Length; i++)
						come += recordTotalComeShopJobCount_[i];
					return come >= t[1];
				case SearchEvent.TERM_TOTAL_JOB_COUNT:		return recordTotalComeShopJobCount_[t[1]] >= t[2];
				case SearchEvent.TERM_TOTAL_RACK_COUNT:		return recordTotalComeRackCount_[t[1]] >= t[2];
				case SearchEvent.TERM_INSIDE_STAFFS:		return CountWorkers(0) >= t[1];
				case SearchEvent.TERM_OUTSIDE_STAFFS:		return CountWorkers(1) >= t[1];
				case SearchEvent.TERM_SHOP_LEVEL:			return ints[14] >= t[1];
				case SearchEvent.TERM_FIND_MAPS:
					int maps = 0;
					for (int i = 0; i < findMaps_.Length; i++)
						maps += findMaps_[i] ? 1 : 0;
					return maps >= t[1];
				case SearchEvent.TERM_SEARCH_NUM:			return map.searchCount_ >= t[1];
				case SearchEvent.TERM_NOTFIND_ITEM:			return !findItems_[t[1]];
				case SearchEvent.TERM_UNJUDG_ITEMS:
					int unjudged = 0;
					for (int i = 0; i < map.treasureItems_.Length; i++)
						unjudged += map.treasureItems_[i] != -1 ? 1 : 0;
					return unjudged >= t[1];
				// 撤去週: the weeks while a relocation is booked
				case SearchEvent.TERM_REMOVAL_WEEK:			return ints[23] == 1;
			}
			// TERM_SPECIAL: no state names it
			return false;
		}

		// 雇用人数 (group 0 inside, 1 outside)
		private int CountWorkers(int group)
		{
			int n = 0;
			for (int i = 0; i < workers_[group].Length; i++)
				n += workers_[group][i] != null ? 1 : 0;
			return n;
		}

		/// <summary>
		/// Goods by item (stock or sold): kind 0 the categories that have some, 1 the items that
		/// have some, 2 the total.
		/// </summary>
		private int CountGoods(int[] goods, int kind)
		{
			bool[] categories = new bool[categories_.Length];
			int n = 0;
			for (int i = 0; i < goods.Length; i++)
			{
				if (goods[i] <= 0)
					continue;
				if (kind == 0 && !categories[itemData_[i].category_])
					n++;
				categories[itemData_[i].category_] = true;
				n += kind == 1 ? 1 : kind == 2 ? goods[i] : 0;
			}
			return n;
		}
	}
}
