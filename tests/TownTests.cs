/*
 * xUnit tests for a town simulation. They cover outside staff searching the town, the publicity,
 * appraisal and order plans, and timed search events, along with their terms, scripts and
 * recurrence limits, plus the town's achievement ratio. Most tests start a new game, then set a
 * gauge or count just short of a threshold. Next they advance the clock by an hour or to midnight,
 * and finally check save fields, found flags, the form stack and screen text. The helpers share
 * the game state held by Ap, so NewGame or HireOutsideWorker must come first in each test.
 */
using System;
using kairo.unity.ui;
using data;
using game;
using main;
using form;
using Xunit;

namespace tests
{
	public class TownTests : GameTest
	{
		// Runs the clock to the next hour (the town's hourly step).
		void NextHour()
		{
			// Hour slot 4 of the save is compared before and after, so the assertion fails if Play
			// reports the hour never changed.
			int h = Ap.save_.ints[4];
			Assert.True(Play(() => Ap.save_.ints[4] != h));
		}

		bool Popup(string text)
		{
			// Each popup entry is an object array whose element 1 holds the message text.
			for (int i = 0; i < Ap.popupMessages_.Size(); i++)
				if (text.Equals(((object[])Ap.popupMessages_.ElementAt(i))[1])) return true;
			return false;
		}

		// Only search event ev may still come.
		void OnlyEvent(int ev)
		{
			// Setting every other event's count to its recurrence marks it as used up, while event
			// ev is reset to 0 uses.
			for (int i = 0; i < Ap.searchEventsCount_.Length; i++)
				Ap.searchEventsCount_[i] = i == ev ? 0 : Ap.searchEvents_[i].recurrence_;
		}

		// A new game with 小李 (characters_[2]) as outside staff, in the town view.
		Human HireOutsideWorker()
		{
			NewGame();
			// The worker goes into slot 0 of staff group 1 and is read back from the same place
			// after the soft2 key.
			Ap.EmployWorker(1, 0, Ap.characters_[2]);
			Key("soft2");
			return Ap.workers_[1][0];
		}

		[Fact]
		public void OutsideWorkerSearchFindsCellsAndMapInfoRises()
		{
			Human h = HireOutsideWorker();
			TMap map = Town;
			map.famous_ = 33;
			int before = map.GetAchievementRatio();
			// an hour of 开拓 adds searchPower_ x 100 % to the gauge
			map.searchPoint_ = map.GetSearchPointMax() - h.searchPower_;
			NextHour();
			int[] cell = map.cellsOrder_[9];
			Assert.Equal(9, map.searchCount_);
			Assert.True(map.cells_[cell[1]][cell[0]].found_);
			Assert.Equal(0, map.searchPoint_);
			Assert.Contains("开拓 9/48", Screen);
			Key("3");
			Assert.True(map.GetAchievementRatio() > before);
			// After key 3, some screen line ends in ") " followed by the new ratio.
			Assert.Contains(Screen.Split('\n'), l => l.EndsWith(") " + map.GetAchievementRatio()));
		}

		[Fact]
		public void PublicityPlanPaysItsCostsAndRaisesFame()
		{
			Human h = HireOutsideWorker();
			long money = Ap.save_.lngs[0];
			int smile = Ap.save_.ints[11], fame = Town.GetFamous();
			// This menu path picks the publicity plan, whose confirm screen lists a cost of 10
			// satisfaction. The next fire accepts it and also charges 5000 money.
			Key("fire", "down", "down", "fire");
			Assert.Contains("使用 10 满意度", Screen);
			Key("fire");
			Assert.True(Top is GameForm);
			Assert.Equal(2, h.plan_);
			Assert.Equal(money - 5000, Ap.save_.lngs[0]);
			Assert.Equal(smile - 10, Ap.save_.ints[11]);
			// One hour adds the worker's charm_ to the publicity gauge, so this leaves it exactly
			// one hour short of a fame point.
			Town.publicityPoint_ = Town.GetPublicityPointMax() - h.charm_;
			NextHour();
			Assert.Equal(fame + 1, Town.GetFamous());
			Assert.Contains("知名度 " + (fame + 1), Screen);
		}

		[Fact]
		public void TreasureIsFoundThenAppraisedIntoANewItem()
		{
			Human h = HireOutsideWorker();
			TMap map = Town;
			OnlyEvent(0);
			// 发现旧花瓶: search at least 30 %, puts item 8 in the town
			map.searchCount_ = 15;
			// 15 of the 48 cells is 31.25 %, which meets the event's 30 % term. The treasure gauge
			// is set 30 % of searchPower_ short, which one hour fills.
			map.treasurePoint_ = map.GetTreasurePointMax() - h.searchPower_ * 30 / 100;
			NextHour();
			Assert.Equal(8, map.treasureItems_[0]);
			Assert.Equal(20, map.treasureJudgSmile_[0]);
			Assert.Equal(0, map.treasureEvent_[0]);
			Assert.Equal(2, Ap.searchEventsState_[0]);
			Assert.Contains("在小巷里发现了一个旧花瓶。", Screen);
			Key("fire");
			Assert.True(AppData.newFlg);
			Assert.Contains("发现了宝物！", Screen);

			// the appraisal row of the plan screen: 旧花瓶の鉴定
			Key("fire", "down", "down", "down");
			Assert.Contains("旧花瓶の鉴定", Screen);
			int smile = Ap.save_.ints[11];
			Key("fire", "fire");
			// the appraiser tells of it (event 11 with the item's unjudged name), the ride used up
			Assert.Equal("开始鉴定旧花瓶了。", Sub.textAry_[0]);
			// The talk shows character 2, who is the hired worker, and the ride index is cleared
			// to -1.
			Assert.Equal(new[] { 2, -1 }, new[] { Sub.humanCharaIndex_, Ap.talkRideCharaIndex_ });
			Dismiss();
			Assert.Equal(3, h.plan_);
			Assert.Equal(0, h.judgmentIndex_);
			Assert.Equal(smile - 20, Ap.save_.ints[11]);
			// Appraisal time is kept in seconds, so a judgTime_ of 1 day gives 86400.
			Assert.Equal(Ap.itemData_[8].judgTime_ * 24 * 3600, h.planMaxTime_);
			Assert.Equal(Ap.GetTreasurePosition(0), new int[] { h.mapX_, h.mapY_ });
			Assert.Contains("小李 旧花瓶の鉴定中", Screen);

			// Cutting the remaining time to 60 lets Play reach the end of the appraisal quickly.
			// At that point the item is marked found, the treasure slot empties to -1 and the
			// worker returns to plan 0.
			h.planRestTime_ = 60;
			Assert.True(Play(() => Top is SubForm));
			Assert.Equal(SubForm.TYPE_FIND_ITEM, Sub.type_);
			Assert.Equal(8, Sub.arg1_);
			Assert.True(Ap.findItems_[8]);
			Assert.Equal(-1, map.treasureItems_[0]);
			Assert.Equal(new int[] { 0, -1 }, new int[] { h.plan_, h.judgmentIndex_ });
			Assert.Contains(Ap.itemData_[8].name_, Screen);
		}

		[Fact]
		public void SearchEventRunsOnceWithItsNoticeAcrossSaveAndLoad()
		{
			NewGame();
			OnlyEvent(4);
			// 河边的传闻: search at least 60 %; finds map 1 and gives 5 satisfaction
			Town.searchCount_ = 29;
			int smile = Ap.save_.ints[11];
			Midnight();
			Assert.Contains("听说河边有一片住宅区。", Screen);
			Key("fire");
			Assert.Equal(SubForm.TYPE_FIND_MAP, Sub.type_);
			Assert.Equal(1, Sub.arg1_);
			Dismiss();
			Assert.True(Ap.findMaps_[1]);
			Assert.Equal(smile + 5, Ap.save_.ints[11]);
			// State 2 means the event has run, and its count of 1 now equals the recurrence.
			Assert.Equal(new int[] { 2, 1 }, new int[] { Ap.searchEventsState_[4], Ap.searchEventsCount_[4] });

			Ap.SaveGame(false);
			// After saving and loading, two more midnights bring no event and leave satisfaction
			// unchanged, which shows that the count and state survived the reload.
			Ap.LoadGame(1);
			Midnight();
			Midnight();
			Assert.True(Top is GameForm);
			Assert.Equal(1, Ap.searchEventsCount_[4]);
			Assert.Equal(smile + 5, Ap.save_.ints[11]);
		}

		[Fact]
		public void OrderTakesTwoDaysCannotBeChangedAndRaisesPurchaseSkill()
		{
			Human h = HireOutsideWorker();
			Ap.findPlans_[4] = true;
			long money = Ap.save_.lngs[0];
			// This path picks plan 4, which costs 20000 and runs for two days of seconds.
			Key("fire", "up", "fire", "fire");
			Assert.Equal(4, h.plan_);
			Assert.Equal(money - 20000, Ap.save_.lngs[0]);
			Assert.Equal(2 * 24 * 3600, h.planMaxTime_);
			Key("fire", "fire");
			Assert.Contains("进货洽谈中", Screen);
			Key("fire", "soft2");
			Assert.True(Top is GameForm);
			int[] purchase = (int[])Ap.categoryPurchase_.Clone();
			h.planRestTime_ = 60;
			Assert.True(Play(() => h.plan_ == 0));
			// Integer arithmetic is used here: for example, purchase_ 30 with orderEffectRatio_ 50
			// gives 30 * 100 / 100 * 50 / 100 = 15. Only categories 0 and 1 receive the gain.
			int gain = h.purchase_ * 100 / 100 * Town.orderEffectRatio_ / 100;
			Assert.Equal(new int[] { purchase[0] + gain, purchase[1] + gain, purchase[2] }, Ap.categoryPurchase_);
			Assert.True(Popup("小李 进货洽谈完成了"));
		}

		[Fact]
		public void EventsComeAtTheTurnOfTheDayTimeLagOnesADayLaterUnlessDelayed()
		{
			NewGame();
			// a month without a newsletter at its turn
			Ap.save_.ints[2] = 2;
			OnlyEvent(3);
			// 进货洽谈 (TYPE_HOUR): shop level 1 and 10 cells; finds plan 4, event message 2
			Town.searchCount_ = 10;
			Midnight();
			// After the first midnight the event is pending in state 1 with no screen shown. It
			// runs one midnight later, reaching state 2.
			Assert.Equal(1, Ap.searchEventsState_[3]);
			Assert.True(Top is GameForm);
			Midnight();
			Assert.Equal(2, Ap.searchEventsState_[3]);
			Assert.Contains("批发商邀请去谈生意。", Screen);
			Dismiss();
			Assert.True(Ap.findPlans_[4]);

			// SCR_DELAY: no event for that many days
			OnlyEvent(4);
			Town.searchCount_ = 29;
			// Running script kind 16 with argument 2 directly holds off events for two days, so
			// event 4 comes only on the third midnight.
			Ap.frmGame_.ExecSearchEventScript(SearchEvent.ReadScript("16,2"), null, null);
			Midnight();
			Midnight();
			Assert.Equal(0, Ap.searchEventsCount_[4]);
			Midnight();
			Assert.Equal(1, Ap.searchEventsCount_[4]);
		}

		[Fact]
		public void RecurrenceAndInfinityDecideWhetherAnEventComesAgain()
		{
			NewGame();
			SearchEvent ev = Ap.searchEvents_[4];
			Ap.searchEventsCount_[4] = 1;
			// A count of 1 blocks the event at its default recurrence. Raising the recurrence to
			// 2, or setting FLAG_INFINITY, lets it come again.
			Assert.False(Ap.CanSearchEventCome(4));
			ev.recurrence_ = 2;
			Assert.True(Ap.CanSearchEventCome(4));
			ev.recurrence_ = 1;
			ev.flag_ |= SearchEvent.FLAG_INFINITY;
			Assert.True(Ap.CanSearchEventCome(4));
		}

		[Fact]
		public void TermsTheDataUsesHoldAtTheirValues()
		{
			NewGame();
			TMap map = Town;
			map.searchCount_ = 24;
			int[] ints = Ap.save_.ints;
			// Most pairs straddle a threshold: with 24 of 48 cells, "0,50" holds and "0,51" fails.
			// Term 16 is different, holding at 3 but failing at 2 when save int 2 is 2.
			Func<string, bool> term = s => Ap.CheckTerm(SearchEvent.ReadScript(s)[0], map);
			Assert.True(term("0,50") && !term("0,51"));
			Assert.True(term("1,30") && !term("1,31"));
			Ap.save_.lngs[0] = 100;
			Assert.True(term("2,100") && !term("2,101"));
			ints[11] = 7;
			Assert.True(term("3,7") && !term("3,8"));
			Assert.True(term("8,0") && !term("8,8"));
			ints[2] = 2;
			Assert.True(term("16,3") && !term("16,2"));
			map.famous_ = 20;
			Assert.True(term("19,20") && !term("19,21"));
			Assert.True(term("33,1") && !term("33,2"));
			Assert.True(term("35,24") && !term("35,25"));
			// an event's terms all hold, read in its own town
			Assert.False(Ap.CheckSearchEventTerms(Ap.searchEvents_[4]));
			Ap.maps_[0].searchCount_ = 29;
			Assert.True(Ap.CheckSearchEventTerms(Ap.searchEvents_[4]));
		}

		[Fact]
		public void ScriptKindsTheDataUsesChangeTheirState()
		{
			NewGame();
			TMap map = Town;
			map.searchCount_ = 3;
			Ap.findRacks_[1] = false;
			long money = Ap.save_.lngs[0];
			int[] ints = Ap.save_.ints;
			int smile = ints[11], fame = map.famous_, limit = ints[18], stock = Ap.stocks_[6];
			Ap.frmGame_.ExecSearchEventScript(SearchEvent.ReadScript(
				"0,6,10&0,8,1&1,1&2,1&3,4&4,300&5,-5&6,4&8,10&11,2&12,4,2&13,1&14,0&15,2"), null, null);
			Assert.True(Ap.findItems_[6] && Ap.findCategory_[2]);
			Assert.Equal(stock + 10, Ap.stocks_[6]);
			Assert.Equal(8, map.treasureItems_[0]);
			int[] pos = map.treasurePositions_[0];
			// The treasure lands on one of the cells in positions 1 to 3 of the search order,
			// which lie inside the 3 searched cells. The item itself stays unfound.
			Assert.Contains(Array.FindIndex(map.cellsOrder_, c => c[0] == pos[0] && c[1] == pos[1]), new[] { 1, 2, 3 });
			Assert.False(Ap.findItems_[8]);
			Assert.True(Ap.findMaps_[1] && Ap.findRacks_[1] && Ap.findPlans_[4] && Ap.employWorkers_[4]);
			Assert.Equal(money + 300, Ap.save_.lngs[0]);
			Assert.Equal(300, Ap.recordReports_[0][0][5]);
			Assert.Equal(smile - 5, ints[11]);
			Assert.Equal(fame + 10, map.famous_);
			Assert.Equal(new int[] { 2, 1, 4, 0 }, new int[] { ints[16], ints[17], ints[25], ints[19] });
			Assert.Equal(limit + 2, ints[18]);
			Assert.True(Popup(Ap.eventMsgs_[0]));
			// the notices and screens, last on top: news, talk, plan, rack, map, category, item
			int[] types = { 10, 0, SubForm.TYPE_FIND_PLAN, SubForm.TYPE_FIND_RACK, SubForm.TYPE_FIND_MAP, SubForm.TYPE_FIND_CATEGORY, SubForm.TYPE_FIND_ITEM };
			// The form on top of the stack sits at index n - 1, so the loop walks down the stack
			// from there.
			int n = FormManager.GetInstance().GetFormNum();
			for (int i = 0; i < types.Length; i++)
				Assert.Equal(types[i], ((SubForm)FormManager.GetInstance().GetForm(n - 1 - i)).type_);
			// The talk screen, second from the top, shows character 4, the same index the script
			// made employable.
			Assert.Equal(4, ((SubForm)FormManager.GetInstance().GetForm(n - 2)).humanCharaIndex_);
		}

		[Fact]
		public void AchievementRatioWeighsSearchAndDoneEvents()
		{
			NewGame();
			TMap map = Ap.maps_[0];
			map.searchCount_ = 24;
			// 50 % searched: 30 of 60; two of five events of weight 10 done: 16 of 40
			Ap.searchEventsState_[0] = Ap.searchEventsState_[2] = 2;
			Ap.searchEventsState_[1] = 1;
			Assert.Equal(46, map.GetAchievementRatio());
			// a town without events: the search part alone, out of 100
			TMap bare = new TMap(7, "0\t无\t0\t无\t0,1\t0\t0\t1\t1\t1\t100\t100\t100\t48\t0\t0\t100\t100\t100\t1,1,1\t2,2,1");
			bare.searchCount_ = 24;
			Assert.Equal(50, bare.GetAchievementRatio());
		}
	}
}
