/*
 * Plays shop days frame by frame and checks their effects on money, stock, records and staff.
 * Arrivals are steered through the static Town.customersMax_ and Town.customersRatio_. A
 * customer's departure is detected by its absence from Ap.customers_. Other tests cover the clock
 * rollover, controls, routing around racks, the shop map loader and the register queue, each by
 * setting fields directly and then running Play or Midnight.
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
	public class ShopDayTests : GameTest
	{
		/// <summary>
		/// Compares references, so a customer counts as gone only once that very object has left
		/// the list.
		/// </summary>
		bool Gone(Human h)
		{
			for (int i = 0; i < Ap.customers_.Size(); i++)
				if (Ap.customers_.ElementAt(i) == h) return false;
			return true;
		}

		// A new game with a goods rack set up on the first spot as a player does, at most one
		// customer at a time who always comes.
		void NewGameWithRack()
		{
			NewGame();
			// FIRE on a new game opens rack setup for spot 0; the second FIRE accepts it.
			Key("fire");
			Assert.Equal(SubForm.TYPE_RACK_SETUP, Sub.type_);
			Key("fire");
			Assert.True(Top is GameForm);
			Assert.Equal(RackData.TYPE_COMMODITY, Ap.rackData_[Ap.racks_[0][2]].type_);
			Town.customersMax_ = 1;
			Town.customersRatio_ = 100;
		}

		Human NextCustomer()
		{
			// Plays until a customer exists, then returns the first one.
			Assert.True(Play(() => Ap.customers_.Size() > 0));
			return (Human)Ap.customers_.ElementAt(0);
		}

		[Fact]
		public void CustomerVisitEndsInSaleWithMoneyStockAndRecords()
		{
			NewGameWithRack();
			Human c = NextCustomer();
			int item = c.buyItem_, stock = Ap.stocks_[item], rackStock = Ap.rackStock_[0][item];
			long money = Ap.save_.lngs[0];
			bool notice = false;
			// The sale notice may show for a few frames only, so it is looked for on every frame
			// until the customer leaves.
			Assert.True(Play(() => { notice |= Screen.Contains(Ap.itemData_[item].name_ + " ×"); return Gone(c); }));
			int sold = stock - Ap.stocks_[item];
			Assert.True(sold > 0 && notice);
			Assert.Equal(rackStock - sold, Ap.rackStock_[0][item]);
			// Money grows by price times count: a price of 120 with 2 sold adds 240.
			Assert.Equal(money + Ap.GetSaleItemPrice(item) * sold, Ap.save_.lngs[0]);
			Assert.Equal(sold, Ap.saleItemNum_[item]);
			// Row [0][0] collects this week's sales, so it holds exactly the money gained.
			Assert.Equal(Ap.save_.lngs[0] - money, Ap.recordReports_[0][0][0]);
			Assert.Equal(1, Ap.recordReports_[0][0][6]);
			// Spot 0 counts one visit.
			Assert.Equal(1, Ap.racks_[0][4]);
		}

		[Fact]
		public void ServiceCounterVisitRaisesSatisfactionAndGivesTheWorkerExp()
		{
			NewGameWithRack();
			Ap.EmployWorker(0, 0, Ap.characters_[1]);
			Human staff = Ap.workers_[0][0];
			// a paper bag for every customer (the forced packing of save ints 20-22)
			Ap.save_.ints[20] = 1;
			Ap.save_.ints[21] = 99;
			Ap.save_.ints[22] = 1;
			Human c = NextCustomer();
			Assert.True(Play(() => c.serviceSmile_ > 0));
			int smile = Ap.save_.ints[11];
			Assert.True(Play(() => staff.exp_ > 0));
			// Satisfaction, save int 11, grew by at least the customer's service smile.
			Assert.True(Ap.save_.ints[11] >= smile + c.serviceSmile_);
			Assert.Equal(1, Ap.recordPackingCount_[1]);
			Assert.Equal(Ap.fixedValues_[17], staff.exp_);
			// the worker is dismissed and another hired while the next customer waits at the
			// counter: the new worker serves it
			Dismiss();
			Assert.True(Play(() => Gone(c)));
			c = NextCustomer();
			Assert.True(Play(() => c.state_ == Human.STATE_SERVICE_BUY));
			// The seat is cleared before hiring, so the new worker takes the same counter.
			Ap.workers_[0][0] = null;
			Ap.EmployWorker(0, 0, Ap.characters_[1]);
			Assert.True(Play(() => Gone(c)));
			Assert.True(c.serviceSmile_ > 0);
		}

		[Fact]
		public void ClockRollsTheWeekAtMidnightThenTheMonthAndTheYear()
		{
			NewGame();
			int[] ints = Ap.save_.ints;
			int year = ints[1];
			// Week 2 of month 11: one midnight moves to week 3, and the next rolls over both month
			// and year.
			ints[3] = 2;
			ints[2] = 11;
			Midnight();
			Assert.Equal(new[] { year, 11, 3 }, new[] { ints[1], ints[2], ints[3] });
			Midnight();
			Assert.Equal(new[] { year + 1, 0, 0 }, new[] { ints[1], ints[2], ints[3] });
			// Shown one-based, so the year after the rollover appears as year + 2.
			Assert.Contains((year + 2) + "年1月1周", Screen);
			Assert.Contains("00:00", Screen);
		}

		[Fact]
		public void ControlsOpenTheMenuTheTownAndTheMapInfo()
		{
			NewGame();
			Key("soft1");
			Assert.Equal(2, Sub.type_);
			Key("soft2");
			Key("soft2");
			Assert.Contains(Town.name_, Screen);
			Key("3");
			SubForm f = Sub;
			Assert.Equal(SubForm.TYPE_MAP_INFO, f.type_);
			// The map info lists only the current town, save int 5.
			Assert.Equal(new[] { Ap.save_.ints[5] }, f.removalTowns_);
		}

		[Fact]
		public void RouteGoesAroundBlockedCellsAndStopsBesideAnUnreachableOne()
		{
			NewGame();
			// shop_map1: racks on (3..5, 1); the register on (6, 0)
			int[][][] route = Ap.GetRouteMap(2, 1, Ap.shopMap_.GetWidth(), Ap.shopMap_.GetHeight());
			// Racks block (3..5, 1), so reaching (6, 1) costs 6: one row off, four steps along,
			// then back.
			Assert.Equal(6, route[1][6][0]);
			// Follows the previous-cell links back to the start; no step may stand on a rack.
			for (int[] n = route[1][6]; n[4] != -1; n = route[n[4]][n[3]])
				Assert.True(Ap.GetRackFromPoint(n[1], n[2]) == -1);
			// The register cell cannot be reached.
			Assert.Equal(int.MaxValue, route[0][6][0]);
			// The nearest reachable neighbour is (5, 0) at cost 4, via (2,0), (3,0) and (4,0).
			Assert.Equal(new[] { 4, 5, 0 }, Ap.GetNearNeighborNode(route, 6, 0)[0..3]);
		}

		[Fact]
		public void ShopMapLoadsAServiceCounterInItsLastColumnWithItsCarpet()
		{
			SMap m = new SMap();
			m.Load("0,0,0,0\n0-0,0-0\n7-0,9-0");
			// The counter in column 1, the last column, lists itself and then column 0 as its
			// carpets.
			Assert.Equal(new[] { m.cells_[1][0][1], m.cells_[1][0][0] }, m.cells_[1][0][1].aroundItemCarpets_);
		}

		[Fact]
		public void RegisterQueueMovesUpAndCategoryLevelsUpAtItsExp()
		{
			NewGame();
			Town.customersMax_ = 0;
			int item = ((int[])Ap.slots_.ElementAt(0))[0], cat = Ap.itemData_[item].category_;
			int level = Ap.categoryLevel_[cat];
			// Two short of the next level: the first sale leaves the level as it is, and the
			// second raises it.
			Ap.categoryExp_[cat] = Ap.GetNextCategoryLevelExp(cat) - 2;
			Ap.stocks_[item] = 2;
			Human[] q = new Human[2];
			for (int i = 0; i < 2; i++)
			{
				q[i] = new Human(Human.TYPE_CUSTOMER);
				q[i].shopId_ = 0;
				q[i].buyItem_ = item;
				q[i].buyItemNum_ = 1;
				// The customers stand at (3,0) and (2,0), the first nearer the register.
				int[] p = Ap.GetShopCellCenter(3 - i, 0);
				q[i].x_ = p[0];
				q[i].y_ = p[1];
				q[i].AddScriptCommandShopOrder();
				Ap.customers_.AddElement(q[i]);
			}
			Assert.True(Play(() => Ap.stocks_[item] == 1));
			Assert.Equal(level, Ap.categoryLevel_[cat]);
			Assert.True(Play(() => Top is SubForm));
			// The second customer has moved to the head of the queue.
			Assert.Equal(0, q[1].shopOrderIndex_);
			Assert.Equal(0, Ap.stocks_[item]);
			Assert.Equal(level + 1, Ap.categoryLevel_[cat]);
			Assert.Equal(SubForm.TYPE_CATEGORY_LEVELUP, Sub.type_);
		}

		[Fact]
		public void CustomerLeavesWithoutBuyingWhenTheRackIsEmpty()
		{
			NewGameWithRack();
			Human c = NextCustomer();
			// Emptied after the customer has chosen an item, so the visit ends without a sale.
			Array.Clear(Ap.rackStock_[0], 0, Ap.rackStock_[0].Length);
			long money = Ap.save_.lngs[0];
			int stock = Ap.stocks_[c.buyItem_];
			int item = c.buyItem_;
			Assert.True(Play(() => Gone(c)));
			Assert.Equal(money, Ap.save_.lngs[0]);
			Assert.Equal(stock, Ap.stocks_[item]);
			Assert.Equal(0, Ap.saleItemNum_[item]);
		}
	}
}
