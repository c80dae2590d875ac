using System;
using data;
using game;
using main;
using Xunit;

namespace tests
{
	public class SaveTests : GameTest
	{
		[Fact]
		public void NewGameInAnEmptySlotSetsUpTheStartFromTheData()
		{
			NewGame();
			Assert.Equal(0, Ap.slot_);
			Assert.Equal(Ap.fixedValues_[0], Ap.save_.lngs[0]);
			Assert.Equal(Ap.fixedValues_[1], Ap.save_.ints[11]);
			Assert.Equal(Ap.fixedValues_[2], Ap.save_.ints[form.SubForm.MENU_CONTINUE]);
			Assert.Equal(new int[] { 1, -1, -1 }, new int[] { Ap.save_.ints[14], Ap.save_.ints[16], Ap.save_.ints[20] });
			Assert.Equal(AppData.DEFAULT_SHOP_NAME, Ap.save_.strs[0]);
			for (int i = 0; i < Ap.itemData_.Length; i++)
			{
				int n = Ap.itemData_[i].initNum_;
				Assert.Equal(n, Ap.stocks_[i]);
				Assert.Equal(n > 0, Ap.findItems_[i]);
			}
			Assert.Equal(new int[] { 0, 20 }, (int[])Ap.slots_.ElementAt(0));
			// categories: flagged, or holding a starting good (categories.txt: 0 and 1 flagged)
			Assert.Equal(new bool[] { true, true, false }, Ap.findCategory_);
			for (int i = 0; i < Ap.titles_.Length; i++)
				Assert.Equal((Ap.titles_[i][0].flag_ & TitleData.FLAG_INIT_FIND) != 0 ? 0 : -1, Ap.titleLevel_[i]);
			for (int i = 0; i < Ap.rackData_.Length; i++)
				Assert.Equal((Ap.rackData_[i].flag_ & RackData.FLAG_LIMITED) == 0, Ap.findRacks_[i]);
			for (int i = 0; i < Ap.planData_.Length; i++)
				Assert.Equal((Ap.planData_[i].flag_ & PlanData.FLAG_INIT_FIND) != 0, Ap.findPlans_[i]);
			Assert.Equal(new bool[] { false, true, true, true, false }, Ap.employWorkers_);
			Assert.True(Ap.findMaps_[0] && !Ap.findMaps_[1]);
			// nine empty rack spots (model 1), row by row; the player right of the register
			Assert.Equal(9, Ap.racks_.Length);
			Assert.Equal(new int[] { 3, 1, -1, 0, 0 }, Ap.racks_[0]);
			Assert.Equal(new int[] { 5, 1, -1, 0, 0 }, Ap.racks_[2]);
			Assert.Equal(Human.DIR_LEFT, Ap.player_.dir_);
			Assert.Equal(Ap.GetShopCellCenter(7, 0), new int[] { Ap.player_.x_, Ap.player_.y_ });
			Assert.Null(Ap.workers_[0][0]);
			Assert.NotNull(Ap.resClerk_);
		}
	}
}
