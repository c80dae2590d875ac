/*
 * Drives the shop management screens with keys and taps and checks their effect on AppData: hiring
 * and firing workers, placing and removing racks, adding and giving up goods, the target stock
 * buttons, extension and relocation bookings, volume, menus and the ranking. Screens are reached
 * through the hot keys 1 and 2, the SOFT1 menus and FIRE on the game screen. Costs are checked
 * against money in save_.lngs[0] and against recordReports_. Type reads the type of the SubForm on
 * top, or -1 when something else is on top.
 */
using data;
using form;
using game;
using main;
using Xunit;

namespace tests
{
	public class ManageTests : GameTest
	{
		int Type { get { return Sub == null ? -1 : Sub.type_; } }

		// A found good that is not handled yet.
		int NewGood()
		{
			// Returns the lowest-index item not yet found, marking it found.
			int item = 0;
			while (Ap.findItems_[item])
				item++;
			Ap.SetFindItem(item);
			return item;
		}

		[Fact]
		public void HireAnOutsideWorkerPaysTheContractAndTheWorkerStartsOnAPlan()
		{
			NewGame();
			long money = Ap.save_.lngs[0];
			// The first menu row opens the staff screen; right moves to the outside-worker place,
			// and FIRE lists its candidates.
			Key("soft1", "fire");
			Assert.Equal(SubForm.TYPE_STAFFS, Type);
			Key("right", "fire");
			Assert.Equal(SubForm.TYPE_EMPLOY, Type);
			// Sub.characters_ holds indices into Ap.characters_, and the first candidate is the
			// one hired.
			Character c = Ap.characters_[Sub.characters_[0]];
			Key("fire");
			Assert.Contains(c.name_ + "雇佣", Screen);
			Key("fire");
			Assert.Contains("对话窗口", Screen);
			// The contract price leaves money and is recorded at recordReports_[0][1][3], the same
			// row that takes rack setup costs in column 1.
			Assert.Equal(money - c.price_, Ap.save_.lngs[0]);
			Assert.Equal(c.price_, Ap.recordReports_[0][1][3]);
			Human h = Ap.workers_[1][0];
			Assert.Equal(c.name_, h.name_);
			CloseTalks();
			Key("soft2", "soft2");
			// The hired worker's plan name (planData_[h.plan_].name2_) shows beside the name.
			Assert.Contains(c.name_ + " " + Ap.planData_[h.plan_].name2_, Screen);
		}

		[Fact]
		public void HireIsRefusedWhenMoneyIsShortAndPastTheLimitOfASmallShop()
		{
			NewGame();
			// 1000 is too little for the candidate: the hire is refused, no money is taken and
			// place 0 stays empty.
			Ap.save_.lngs[0] = 1000;
			Key("soft1", "fire", "fire", "fire");
			Assert.Contains("钱不够", Screen);
			Key("fire");
			Assert.Equal(SubForm.TYPE_EMPLOY, Type);
			Assert.Null(Ap.workers_[0][0]);
			Assert.Equal(1000, Ap.save_.lngs[0]);
			// a small shop takes one worker a place: the help talk instead of the candidates
			Ap.EmployWorker(0, 0, Ap.characters_[1]);
			Key("soft2", "down", "fire");
			Assert.Contains("每个岗位只能雇一个人", Sub.textAry_[0]);
			CloseTalks();
			Assert.Equal(SubForm.TYPE_STAFFS, Type);
		}

		[Fact]
		public void FireAsksTalksAndEmptiesTheSlot()
		{
			NewGame();
			// an outside worker, with the town drawn beneath the menus
			Ap.EmployWorker(1, 0, Ap.characters_[1]);
			Key("soft2", "soft1", "fire", "right", "fire");
			Assert.Equal(SubForm.TYPE_STATUS, Type);
			Key("fire");
			Assert.Contains("解雇", Screen);
			// no (the default) keeps the worker
			Key("fire");
			Assert.NotNull(Ap.workers_[1][0]);
			// FIRE asks again, left moves to yes and FIRE confirms; once the farewell talk is
			// read, the place is empty and the staff screen is back.
			Key("fire", "left", "fire");
			Assert.Contains("再见", string.Join("", Sub.textAry_));
			CloseTalks();
			Assert.Null(Ap.workers_[1][0]);
			Assert.Equal(SubForm.TYPE_STAFFS, Type);
		}

		[Fact]
		public void PlaceARackPaysItsCostAndShowsItsNotice()
		{
			NewGame();
			// a notice half shown: the rack's notice replaces it and gets its own full time
			Ap.AddPopupMessage(1, "开店了", 8, 32);
			Key("wait 30");
			long money = Ap.save_.lngs[0];
			Key("fire");
			// FIRE on the game screen opens the rack list; rackList_ holds indices into rackData_,
			// and the first one is placed.
			int r = Sub.rackList_[0];
			RackData rd = Ap.rackData_[r];
			Key("fire");
			Assert.True(Top is GameForm);
			Assert.Equal(money - rd.setupCost_, Ap.save_.lngs[0]);
			Assert.Equal(rd.setupCost_, Ap.recordReports_[0][1][1]);
			// racks_[0] holds x, y and the rack index; layer 1 of the shop map at [y][x] takes the
			// rack's model.
			Assert.Equal(r, Ap.racks_[0][2]);
			Assert.Equal(rd.model_, Ap.shopMap_.cells_[1][Ap.racks_[0][1]][Ap.racks_[0][0]].GetModelId());
			Assert.Contains(rd.name_ + "设置完毕", Screen);
			// 50 frames later the rack notice still shows.
			Key("wait 50");
			Assert.Contains(rd.name_ + "设置完毕", Screen);
		}

		[Fact]
		public void RemoveARackGivesUpTheStockOverTheLimitAndSendsItsCustomersHome()
		{
			NewGame();
			Key("fire", "fire");
			int item = ((int[])Ap.slots_.ElementAt(0))[0];
			// Brings the total stock to 10 under the store maximum before the rack takes its
			// share. On removal the rack's stock returns to storage, but the total is held at
			// GetStoreMax and the rest is given up.
			Ap.stocks_[item] += Ap.GetStoreMax() - 10 - Ap.GetStockTotal();
			Ap.AssignCommodityToRack();
			// A customer bound for rack 0 must be given a script when the rack is removed.
			Human c = new Human(Human.TYPE_CUSTOMER);
			c.rackIndex_ = 0;
			Ap.customers_.AddElement(c);
			Key("fire");
			Assert.Contains("今年使用人数", Screen);
			Key("fire");
			Assert.Contains("库存的一部分将被放弃", Screen);
			Key("left", "fire");
			Assert.True(Top is GameForm);
			Assert.Equal(-1, Ap.racks_[0][2]);
			// After removal the cell shows model 1 in place of the rack.
			Assert.Equal(1, Ap.shopMap_.cells_[1][Ap.racks_[0][1]][Ap.racks_[0][0]].GetModelId());
			Assert.Equal(Ap.GetStoreMax(), Ap.GetStockTotal());
			Assert.Equal(0, Ap.rackStock_[0][item]);
			Assert.True(c.script_.Size() > 0);
		}

		[Fact]
		public void AddAGoodStartsItsTrade()
		{
			NewGame();
			int item = NewGood();
			int n = Ap.slots_.Size();
			// Key 1 opens the add screen; the new slot is [item, 10], a target stock of 10.
			Key("1");
			Assert.Equal(SubForm.TYPE_COMMODITY_ADD, Type);
			Assert.Contains("追加商品", Screen);
			Key("fire");
			CloseTalks();
			Assert.Contains(Ap.itemData_[item].name_ + "的", Screen);
			Assert.Contains("交易开始", Screen);
			Assert.Equal(n + 1, Ap.slots_.Size());
			Assert.Equal(new int[] { item, 10 }, (int[])Ap.slots_.ElementAt(n));
		}

		[Fact]
		public void GiveUpAGoodEmptiesItsStockAndSlot()
		{
			NewGame();
			int[] slot = (int[])Ap.slots_.ElementAt(0);
			int n = Ap.slots_.Size();
			// Key 2 opens the info screen of the first slot once any talks are read.
			Key("2");
			CloseTalks();
			Assert.Equal(SubForm.TYPE_COMMODITY_INFO, Type);
			Key("fire");
			Assert.Contains("取消交易", Screen);
			Key("left", "fire");
			Assert.True(Top is GameForm);
			Assert.Equal(0, Ap.stocks_[slot[0]]);
			Assert.Equal(n - 1, Ap.slots_.Size());
		}

		[Fact]
		public void PlusAndMinusChangeTheTargetStock()
		{
			NewGame();
			int[] slot = (int[])Ap.slots_.ElementAt(0);
			int target = slot[1];
			Key("2");
			CloseTalks();
			// Each tap at (80,150) raises the target by one and each tap at (150,150) lowers it;
			// the value is drawn at (106,148). At 1, the minus tap leaves it at 1.
			Key("touch 80 150", "touch 80 150");
			Assert.Equal(target + 2, slot[1]);
			Key("touch 150 150");
			Assert.Equal(target + 1, slot[1]);
			Assert.Contains("(106,148) " + (target + 1), Screen);
			slot[1] = 1;
			Key("touch 150 150");
			Assert.Equal(1, slot[1]);
		}

		[Fact]
		public void TappingAButtonPressesIt()
		{
			NewGame();
			Key("soft1", "fire", "fire");
			Assert.Equal(SubForm.TYPE_EMPLOY, Type);
			// The tap hits the window's hire button and opens the yes/no dialog, whose 是 is drawn
			// at (82,155); (90,158) then lands on 是.
			Key("touch 175 186");
			Assert.Contains("(82,155) 是", Screen);
			// the covered window's 雇佣 no longer answers the dialog
			Key("touch 175 186");
			Assert.Null(Ap.workers_[0][0]);
			Key("touch 90 158");
			Assert.NotNull(Ap.workers_[0][0]);
		}

		[Fact]
		public void BookAnExtensionPaysShowsItsSceneAndThenItOrdered()
		{
			NewGame();
			// 2,000,000 covers the 1,200,000 extension, leaving 800,000.
			Ap.save_.lngs[0] = 2000000;
			Menu(1, 1);
			Assert.Equal(SubForm.TYPE_EXTENSION, Type);
			Assert.Contains("中型店的增建", Screen);
			Key("fire");
			Assert.Contains("120万元支付后", Screen);
			Key("fire");
			SubForm scene = Sub;
			// Both event ids are EVENT_RENEWAL, and event 19 is already marked as soon as the
			// scene opens.
			Assert.Equal(new int[] { SubForm.EVENT_RENEWAL, SubForm.EVENT_RENEWAL }, scene.eventIds_);
			Assert.Contains("增建工事开始了！", Screen);
			Assert.True(Ap.CheckAlreadyEvent(19));
			// FIRE counts only after the reveal (17 frames)
			Key("fire");
			// page_ stays 0 because the early FIRE was ignored.
			Assert.Equal(0, scene.page_);
			Key("wait 12", "fire");
			Assert.Contains("工事完成后，", Screen);
			Assert.Contains("店面就会变大。", Screen);
			Key("fire");
			Assert.True(Top is GameForm);
			Assert.Equal(800000, Ap.save_.lngs[0]);
			// ints[24] = 1 keeps the booking, so reopening the row reports it as ordered and FIRE
			// returns to the same screen without charging again.
			Assert.Equal(1, Ap.save_.ints[24]);
			Menu(1, 1);
			Assert.Contains("已向同业者订购", Screen);
			Key("fire");
			Assert.Equal(SubForm.TYPE_EXTENSION, Type);
			Assert.Equal(800000, Ap.save_.lngs[0]);
		}

		[Fact]
		public void BookARelocationPaysSatisfactionAndMoney()
		{
			NewGame();
			// Map 1 must be found before it is listed; right moves from the current town to it.
			Ap.findMaps_[1] = true;
			Ap.save_.lngs[0] = 1000000;
			TMap to = Ap.maps_[1];
			Menu(1, 0);
			Assert.Equal(SubForm.TYPE_REMOVAL, Type);
			Assert.Contains("现在正在该地区开店", Screen);
			Key("right");
			Assert.Contains(to.name_, Screen);
			// the market research of the town shown bears its name
			Key("soft1");
			Assert.Equal(SubForm.TYPE_MARKET_RESEARCH, Type);
			Assert.DoesNotContain(Ap.maps_[0].name_, Screen);
			Key("soft2");
			Key("fire");
			Assert.Contains("支付后进行迁移", Screen);
			Key("fire");
			CloseTalks();
			Assert.True(Top is GameForm);
			// The move costs removalPrice_ and lowers ints[11] from fixedValues_[1] by
			// removalSmile_, while ints[23], [33] and [32] become 1, 1 and 2.
			Assert.Equal(1000000 - to.removalPrice_, Ap.save_.lngs[0]);
			Assert.Equal(Ap.fixedValues_[1] - to.removalSmile_, Ap.save_.ints[11]);
			Assert.Equal(new int[] { 1, 1, 2 }, new int[] { Ap.save_.ints[23], Ap.save_.ints[33], Ap.save_.ints[32] });
			Menu(1, 0);
			Key("right");
			Assert.Contains("计划搬到这个地区", Screen);
		}

		[Fact]
		public void BookingsAreRefusedAtTheLargestSizeAndWhileAnotherIsBooked()
		{
			NewGame();
			Ap.findMaps_[1] = true;
			Ap.save_.lngs[0] = 9000000;
			// A relocation booking in ints[23] and ints[33] refuses the extension, and an
			// extension booking in ints[24] refuses the relocation. Size ints[14] = 3 gives the
			// largest-shop refusal even while the extension is booked, and money never moves.
			Ap.save_.ints[23] = 1;
			Ap.save_.ints[33] = 1;
			Menu(1, 1);
			Key("fire");
			Assert.Contains("正在准备迁移", Screen);
			Ap.save_.ints[23] = 0;
			Ap.save_.ints[24] = 1;
			Key("fire", "soft2");
			Menu(1, 0);
			Key("right", "fire");
			Assert.Contains("增建的计划已经有了", Screen);
			Key("fire", "soft2");
			Ap.save_.ints[14] = 3;
			Menu(1, 1);
			Assert.Contains("店铺已经到最大了", Screen);
			Assert.Equal(9000000, Ap.save_.lngs[0]);
		}

		[Fact]
		public void VolumeChangeIsKeptInTheSystemDataAcrossARestart()
		{
			NewGame();
			int bgm = Ap.sysSave_.ints[3];
			Menu(3, 1);
			Assert.Equal(7, Type);
			// Down picks the second row and left lowers sysSave_.ints[3] by one. The later Boot
			// starts a new program, so the lowered value must come from the saved system data.
			Key("down", "left");
			Assert.Equal(bgm - 1, Ap.sysSave_.ints[3]);
			Key("fire");
			Assert.True(Top is GameForm);
			Boot();
			Assert.Equal(bgm - 1, Ap.sysSave_.ints[3]);
		}

		[Fact]
		public void MenusCloseWithBackOrATapOutsideAndRankingShowsTheRecord()
		{
			NewGame();
			// The ranking screen shows these system values, with 12345 grouped as 12,345P.
			Ap.sysSave_.lngs[0] = 12345;
			Ap.sysSave_.strs[0] = "冠军店";
			Key("soft1", "down", "fire");
			Assert.Equal(3, Type);
			// A tap at (230,230) outside the type-3 menu goes back to type 2, and soft2 closes
			// that one too.
			Key("touch 230 230");
			Assert.Equal(2, Type);
			Key("soft2");
			Assert.True(Top is GameForm);
			Menu(3, 3);
			Assert.True(Top is RankForm);
			Assert.Contains("12,345P", Screen);
			Assert.Contains("冠军店", Screen);
			Key("soft2");
			Assert.True(Top is GameForm);
		}
	}
}
