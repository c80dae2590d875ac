/*
 * Runs the week, month, season and year ends through Midnight after setting the save's date ints
 * by hand. ints[1] is the year, ints[2] the month from 0 to 11 and ints[3] the week from 0 to 3.
 * Week 3 therefore makes a midnight close the month, and month 11 makes it close the year. Each
 * test then checks money, stock, reports, titles, events or the score against values worked out
 * from the game's tables.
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
	public class TermTests : GameTest
	{
		int[] Ints { get { return Ap.save_.ints; } }

		[Fact]
		public void RestockBuysTheHandledGoodsUpToTheirTargetWithinTheStoreAndCostsMoney()
		{
			NewGame();
			int[] slot = (int[])Ap.slots_.ElementAt(0);
			int item = slot[0], price = Ap.GetBuyItemPrice(item);
			Ap.stocks_[item] = 1;
			// The amount bought is the target minus what is held, capped by the purchase maximum:
			// a target of 20 with 1 held and a maximum of 15 buys 15.
			int n = Math.Min(slot[1] - 1, Ap.GetPurchaseMax(item));
			long money = Ap.save_.lngs[0];
			Midnight();
			Assert.Equal(1 + n, Ap.stocks_[item]);
			Assert.Equal(money - n * price, Ap.save_.lngs[0]);
			// Row [0][1] is this week's spending; entry 2 is what restocking cost.
			Assert.Equal(n * price, Ap.recordReports_[0][1][2]);
			// a target far off: only the room left in the store is bought
			slot[1] = 999;
			// Leaves exactly 3 units of room in the store.
			Ap.stocks_[item] += Ap.GetStoreMax() - Ap.GetStockTotal() - 3;
			int stock = Ap.stocks_[item];
			Midnight();
			Assert.Equal(stock + 3, Ap.stocks_[item]);
		}

		[Fact]
		public void WagesAndMaintenanceLeaveAtMonthEndAndTheReportAddsUp()
		{
			NewGame();
			Ap.EmployWorker(0, 0, Ap.characters_[1]);
			Ap.SetRack(0, 0);
			long wage = Ap.workers_[0][0].cost_, upkeep = Ap.rackData_[0].maintenance_;
			long money = Ap.save_.lngs[0];
			Midnight();
			// An ordinary midnight charges no wages or upkeep.
			Assert.Equal(money, Ap.save_.lngs[0]);
			// Week 3 makes the next midnight close the month.
			Ints[3] = 3;
			Ap.AddReport(0, 0, 500);
			Midnight();
			Assert.Equal(money - wage - upkeep, Ap.save_.lngs[0]);
			Ap.AddReport(0, 0, 700);
			Ap.AddSmile(12);
			Dismiss();
			// the report: info menu, third row; the week, then the month and the year
			Menu(2, 2);
			Assert.Contains("周间", Screen);
			Assert.Contains("\\" + AppData.CommaSeparate(wage), Screen);
			Assert.Contains("\\" + AppData.CommaSeparate(upkeep), Screen);
			Assert.Contains("\\" + AppData.CommaSeparate(wage + upkeep), Screen);
			// The report's satisfaction line reads 12 after AddSmile(12).
			Assert.Contains(") 12\n", Screen);
			Key("right");
			Assert.Contains("月间", Screen);
			// The month report holds only 700, since the 500 went with the closed month; the year
			// report sums both, 1,200.
			Assert.Contains("\\700", Screen);
			Key("right");
			Assert.Contains("年间", Screen);
			Assert.Contains("\\1,200", Screen);
		}

		[Fact]
		public void ReportsAndRecordsRestartAtTheirPeriodAndTheSeasonCountersAtTheSeason()
		{
			NewGame();
			Action fill = () =>
			{
				for (int p = 0; p < 3; p++)
					Ap.recordReports_[p][0][0] = 7;
				// The chained assignment puts 9 in all four counters.
				Ap.recordMonthlyComeJob_ = Ap.recordYearlyComeRackCount_[0] = Ap.racks_[0][4] = Ap.seasonComeShop_ = 9;
			};
			Func<long[]> state = () => new long[] { Ap.recordReports_[0][0][0], Ap.recordReports_[1][0][0], Ap.recordReports_[2][0][0],
				Ap.recordMonthlyComeJob_, Ap.recordYearlyComeRackCount_[0], Ap.racks_[0][4], Ap.seasonComeShop_ };
			fill();
			Midnight();
			// An ordinary week end clears only the weekly report.
			Assert.Equal(new long[] { 0, 7, 7, 9, 9, 9, 9 }, state());
			Ints[3] = 3;
			Midnight();
			// A month end also clears the monthly report and the job count.
			Assert.Equal(new long[] { 0, 0, 7, 0, 9, 9, 9 }, state());
			fill();
			Ints[2] = 2;
			Ints[3] = 3;
			Midnight();
			// Month 2, week 3 ends a season, which clears the season count.
			Assert.Equal(new long[] { 0, 0, 7, 0, 9, 9, 0 }, state());
			fill();
			Ints[2] = 11;
			Ints[3] = 3;
			Midnight();
			// Month 11, week 3 ends the year and clears everything.
			Assert.Equal(new long[] { 0, 0, 0, 0, 0, 0, 0 }, state());
		}

		[Fact]
		public void TitleIsEarnedWhenItsTermsAreMetAndTheTitleBookShowsIt()
		{
			NewGame();
			Ap.seasonComeShop_ = 49;
			Ap.CheckTitleEvent();
			Assert.Equal(0, Ap.titleLevel_[0]);
			long money = Ap.save_.lngs[0];
			Ap.seasonComeShop_ = 50;
			Ap.CheckTitleEvent();
			// 50 visits this season earn level 1 and a 10000 bonus; 49 did not.
			Assert.Equal(1, Ap.titleLevel_[0]);
			Assert.Equal(money + 10000, Ap.save_.lngs[0]);
			Assert.Equal(SubForm.EVENT_HONOR, Sub.eventIds_[0]);
			Assert.Contains(Ap.titles_[0][0].name_, Sub.eventTexts_[0]);
			Dismiss();
			Menu(2, 0);
			Assert.Contains(Ap.titles_[0][1].name_, Screen);
			Assert.Contains("Lv1", Screen);
			// The book then shows the next tier's target.
			Assert.Contains("150人", Screen);
		}

		[Fact]
		public void TitleTermsMustAllBeMetAndTheLastTierMastersIt()
		{
			NewGame();
			// 食品达人: 100 goods of category 0 sold this season and 50 in stock
			Ap.titleLevel_[1] = 1;
			Ap.seasonSaleItem_[0] = 60;
			// 60 + 40 = 100 sold, but stock is one short of 50.
			Ap.seasonSaleItem_[1] = 40;
			Ap.stocks_[0] += 49 - Ap.GetStockTotal();
			Ap.CheckTitleEvent();
			Assert.Equal(1, Ap.titleLevel_[1]);
			Ap.stocks_[0]++;
			// Stock now reaches 50 but sales fall to 99, so there is still no title.
			Ap.seasonSaleItem_[1] = 39;
			Ap.CheckTitleEvent();
			Assert.Equal(1, Ap.titleLevel_[1]);
			Ints[1] = 1;
			Ints[2] = 2;
			Ints[3] = 3;
			Ap.seasonSaleItem_[1] = 40;
			Ap.CheckTitleEvent();
			Assert.Equal(2, Ap.titleLevel_[1]);
			// Earned at year 1, month 2, week 3, kept as 1023 and shown one-based as 2年 3月 4周.
			Assert.Equal(1023, Ap.titleMasterDay_[1]);
			Dismiss();
			// the title book opens on the current title
			Ints[26] = 1;
			Menu(2, 0);
			Assert.Contains("这个称号已经有了", Screen);
			Assert.Contains("2年 3月 4周", Screen);
		}

		[Fact]
		public void CategoryBoomAgesEachWeekThenEndsAndMarketResearchFollows()
		{
			NewGame();
			Ints[16] = 0;
			Ints[17] = 1;
			Ints[25] = 2;
			Midnight();
			Assert.Equal(1, Ints[19]);
			Menu(2, 1);
			Assert.Contains(Ap.categories_[0].name_ + "的人气很高", Screen);
			int pop = Ap.maps_[Ints[5]].popularity_[0];
			// During the boom the research value is the town's popularity plus 2, clamped to 0..4.
			Assert.Equal(AppData.Clamp(pop + 2, 0, 4), Sub.marketResearch_[0][1]);
			Key("soft2");
			Midnight();
			Assert.Equal(new[] { 0, -1 }, new[] { Ints[17], Ints[16] });
			Menu(2, 1);
			Assert.Contains("数值越高越有人气", Screen);
			// After the boom it falls back to the plain popularity, clamped the same way.
			Assert.Equal(AppData.Clamp(pop, 0, 4), Sub.marketResearch_[0][1]);
		}

		[Fact]
		public void PaidExtensionHappensAtTheNextMonthKeepingRacksAndSeatingStaff()
		{
			NewGame();
			Ap.SetRack(2, 0);
			Ap.UpdateMapChipRack();
			Ap.rackStock_[2][0] = 5;
			Ap.EmployWorker(0, 1, Ap.characters_[1]);
			Human staff = Ap.workers_[0][1];
			Assert.Equal(-1, staff.serviceCounter_);
			// booked (ManageTests), in a month without a newsletter
			Ints[24] = 1;
			Ints[2] = 2;
			Ints[3] = 2;
			// Week 2 becomes week 3; the extension waits for the month end.
			Midnight();
			Assert.Equal(1, Ints[14]);
			Midnight();
			Assert.Equal(new[] { 2, 0 }, new[] { Ints[14], Ints[24] });
			// The extension raises the shop from 9 rack spots to 14, and the rack at (5,1) keeps
			// its type and stock.
			Assert.Equal(14, Ap.racks_.Length);
			int rack = Ap.GetRackFromPoint(5, 1);
			Assert.Equal(0, Ap.racks_[rack][2]);
			Assert.Equal(5, Ap.rackStock_[rack][0]);
			Assert.Equal(Ap.rackData_[0].model_, Ap.shopMap_.cells_[1][1][5].GetModelId());
			// The staff member who had no counter is now seated at counter 1.
			Assert.Equal(1, staff.serviceCounter_);
			Assert.Equal(SubForm.EVENT_RENEWAL, Sub.eventIds_[0]);
			// The player is back on cell (7, 0), where a new game places them.
			Assert.Equal(Ap.GetShopCellCenter(7, 0), new[] { Ap.player_.x_, Ap.player_.y_ });
		}

		[Fact]
		public void BookedRelocationHappensInItsWeekAndStopsJudgements()
		{
			NewGame();
			Ap.save_.lngs[0] = 2000000;
			Ints[11] = 100;
			Ap.findMaps_[1] = true;
			Ap.EmployWorker(1, 0, Ap.characters_[2]);
			Human judge = Ap.workers_[1][0];
			judge.plan_ = Array.FindIndex(Ap.planData_, p => p.type_ == PlanData.TYPE_JUDGMENT);
			judge.judgmentIndex_ = 0;
			judge.planRestTime_ = 9 * 24 * 3600;
			// relocation, the next town, yes, yes to stopping the judgement
			Menu(1, 0);
			Key("right", "fire", "fire", "fire");
			Assert.Equal(new[] { 1, 1, 2 }, new[] { Ints[23], Ints[33], Ints[32] });
			// The first midnight does not move the shop yet; the second does and clears the
			// booking.
			Midnight();
			Assert.Equal(0, Ints[5]);
			Midnight();
			Assert.Equal(new[] { 1, 0 }, new[] { Ints[5], Ints[23] });
			// The judgement has stopped: plan 0 and no judgement index.
			Assert.Equal(new[] { 0, -1 }, new[] { judge.plan_, judge.judgmentIndex_ });
			Assert.Equal(SubForm.EVENT_REMOVAL, Sub.eventIds_[0]);
			Assert.Contains(Ap.maps_[1].name_, Sub.eventTexts_[0]);
		}

		[Fact]
		public void LastYearEndsInTheScoreScreenAndANewHighScoreIsKeptAcrossStarts()
		{
			NewGame();
			// The final week of the last year, so one midnight ends the game.
			Ints[1] = Ap.fixedValues_[3] - 1;
			Ints[2] = 11;
			Ints[3] = 3;
			Midnight();
			SubForm score = Sub;
			// Type 12 is the score screen.
			Assert.Equal(12, score.type_);
			Dismiss();
			Assert.True(score.edPoints_[10] > 0);
			// The total, edPoints_[10], becomes the high score.
			Assert.Equal(score.edPoints_[10], Ap.GetHighScore());
			// start again: the ranking keeps the score and the shop
			Boot();
			Assert.Equal(score.edPoints_[10], Ap.GetHighScore());
			Assert.Equal(AppData.DEFAULT_SHOP_NAME, Ap.sysSave_.strs[0]);
		}

		[Fact]
		public void ScoreCountsMoneyByTiers()
		{
			NewGame();
			// Money to points: 4999 gives 0, 15000 gives 3, 60000000 gives 11000 and 60012345
			// gives 11001.
			foreach (long[] c in new[] { new long[] { 4999, 0 }, new long[] { 15000, 3 }, new long[] { 60000000, 11000 }, new long[] { 60012345, 11001 } })
			{
				Ap.save_.lngs[0] = c[0];
				SubForm f = new SubForm(12);
				FormManager.GetInstance().Push(f);
				Assert.Equal(c[1], f.edPoints_[0]);
				FormManager.GetInstance().Pop();
			}
		}

		[Fact]
		public void PurchaseMaxFollowsSkillStaffTownAndTitle()
		{
			NewGame();
			// 面包: (40 + 160) / 10 = 20, staff 150 % = 30, town 150 % and title +20 %: 54
			Ap.categoryPurchase_[0] = 40;
			Ap.EmployWorker(1, 0, Ap.characters_[2]);
			Ap.workers_[1][0].purchase_ = 50;
			Ap.maps_[Ints[5]].purchaseAffinity_[0] = 2;
			Ap.revisePurchase_[0] = 20;
			Key("2");
			Assert.Contains("54个", Screen);
		}
	}
}
