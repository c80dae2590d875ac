/*
 * Saves and reloads game slots through the title and game menus, then checks the state that comes
 * back. A new game is compared field by field with the data tables. A menu save is reloaded after
 * Boot and written again to prove the record round-trips byte for byte. Overwrite, delete,
 * quit-to-interrupt and a failed write are each checked through system int 14, which holds -1
 * while slot 1 is empty.
 */
using System;
using System.IO;
using data;
using form;
using game;
using kairo.unity.io;
using kairo.unity.ui;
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
			Assert.Equal(Ap.fixedValues_[2], Ap.save_.ints[18]);
			// Save ints 14, 16 and 20 start at 1, -1 and -1.
			Assert.Equal(new int[] { 1, -1, -1 }, new int[] { Ap.save_.ints[14], Ap.save_.ints[16], Ap.save_.ints[20] });
			Assert.Equal(AppData.DEFAULT_SHOP_NAME, Ap.save_.strs[0]);
			for (int i = 0; i < Ap.itemData_.Length; i++)
			{
				int n = Ap.itemData_[i].initNum_;
				Assert.Equal(n, Ap.stocks_[i]);
				Assert.Equal(n > 0, Ap.findItems_[i]);
			}
			// The one handled goods slot is item 0 with a target of 20.
			Assert.Equal(new int[] { 0, 20 }, (int[])Ap.slots_.ElementAt(0));
			// categories: flagged, or holding a starting good (categories.txt: 0 and 1 flagged)
			Assert.Equal(new bool[] { true, true, false }, Ap.findCategory_);
			for (int i = 0; i < Ap.titles_.Length; i++)
				Assert.Equal((Ap.titles_[i][0].flag_ & TitleData.FLAG_INIT_FIND) != 0 ? 0 : -1, Ap.titleLevel_[i]);
			for (int i = 0; i < Ap.rackData_.Length; i++)
				Assert.Equal((Ap.rackData_[i].flag_ & RackData.FLAG_LIMITED) == 0, Ap.findRacks_[i]);
			for (int i = 0; i < Ap.planData_.Length; i++)
				Assert.Equal((Ap.planData_[i].flag_ & PlanData.FLAG_INIT_FIND) != 0, Ap.findPlans_[i]);
			// Workers 1 to 3 are employable from the start; 0 and 4 are not.
			Assert.Equal(new bool[] { false, true, true, true, false }, Ap.employWorkers_);
			Assert.True(Ap.findMaps_[0] && !Ap.findMaps_[1]);
			// nine empty rack spots (model 1), row by row; the player right of the register
			Assert.Equal(9, Ap.racks_.Length);
			// A spot is x, y, rack type (-1 for none) and two zero values; spots 0 and 2 sit at x
			// 3 and 5 on row 1.
			Assert.Equal(new int[] { 3, 1, -1, 0, 0 }, Ap.racks_[0]);
			Assert.Equal(new int[] { 5, 1, -1, 0, 0 }, Ap.racks_[2]);
			Assert.Equal(Human.DIR_LEFT, Ap.player_.dir_);
			Assert.Equal(Ap.GetShopCellCenter(7, 0), new int[] { Ap.player_.x_, Ap.player_.y_ });
			Assert.Null(Ap.workers_[0][0]);
			Assert.NotNull(Ap.resClerk_);
		}

		[Fact]
		public void SaveFromTheMenuThenContinueRestoresTheWholeState()
		{
			NewGame();
			Ap.save_.ints[1] = 1;
			Ap.save_.ints[2] = 4;
			Ap.save_.ints[3] = 2;
			Ap.save_.lngs[0] = 123456;
			Ap.stocks_[1] = 7;
			Ap.SetRack(2, 0);
			Ap.rackStock_[2][0] = 5;
			Ap.workers_[1][0] = new Human(Human.TYPE_WORKER, Ap.characters_[2]);
			Human c = new Human(Human.TYPE_CUSTOMER);
			c.x_ = 33;
			c.script_.AddElement(new int[] { Human.SCR_WAIT, 9, 1 });
			Ap.customers_.AddElement(c);
			Ap.eventFlags_[3] = true;
			// A value past 32 bits checks that reports keep their full long.
			Ap.recordReports_[2][0][0] = 1L << 33;
			Ap.maps_[1].FindMapChip(0, 0);
			// A static, so it must be set before saving to be written.
			AppData.newFlg = true;
			Key("soft1", "soft1");
			Assert.Contains("游戏保存完毕", Screen);
			byte[] saved = RecordStore.ReadRecord(0, 1);

			Boot();
			// a static: a new program starts without the treasure mark
			AppData.newFlg = false;
			// Date ints are zero-based and shown one-based: year 1, month 4, week 2 display as
			// 2年5月3周.
			Assert.Contains("2年5月3周", Screen);
			Assert.Contains("我的小店", Screen);
			Assert.Contains("123,456元", Screen);
			// the save menu, then continue: the game screen comes on the next frame
			Key("fire");
			Host.Press(1 << 20);
			Host.Frame();
			Assert.True(Top is GameForm);
			Assert.Equal(123456, Ap.save_.lngs[0]);
			Assert.Equal(7, Ap.stocks_[1]);
			// Spot 2 now carries rack type 0, as set by SetRack(2, 0).
			Assert.Equal(new int[] { 5, 1, 0, 0, 0 }, Ap.racks_[2]);
			Assert.Equal(5, Ap.rackStock_[2][0]);
			Assert.Equal(Ap.characters_[2].name_, Ap.workers_[1][0].name_);
			Assert.Equal(Ap.characters_[2].gender_, Ap.workers_[1][0].gender_);
			Human c2 = (Human)Ap.customers_.ElementAt(0);
			Assert.Equal(33, c2.x_);
			Assert.Equal(new int[] { Human.SCR_WAIT, 9, 1 }, (int[])c2.script_.ElementAt(0));
			Assert.True(Ap.eventFlags_[3] && Ap.maps_[1].cells_[0][0].found_ && AppData.newFlg);
			Assert.Equal(1L << 33, Ap.recordReports_[2][0][0]);
			// what is written again is what was read
			Ap.SaveGame(false);
			Assert.Equal(saved, RecordStore.ReadRecord(0, 1));
		}

		[Fact]
		public void OverwriteStartsANewGameInTheSlotAfterYes()
		{
			NewGame();
			Ap.save_.lngs[0] = 5;
			Ap.SaveGame(false);
			Boot();
			// FIRE opens slot 1's menu, and DOWN reaches overwrite.
			Key("fire", "down", "fire");
			Assert.Contains("覆盖现在的存档", Screen);
			// no (the default) keeps the menu
			Key("fire");
			Assert.True(Top is SubForm);
			// LEFT moves the answer to yes.
			Key("fire", "left", "fire");
			Assert.True(RunUntil(() => Top is GameForm));
			// Money is back at the starting value, so the slot holds a fresh game.
			Assert.Equal(Ap.fixedValues_[0], Ap.save_.lngs[0]);
			Assert.Equal(0, Ap.slot_);
		}

		[Fact]
		public void DeleteEmptiesTheSlotRecordAndSummary()
		{
			NewGame();
			Ap.SaveGame(false);
			Boot();
			// Delete is two rows below continue.
			Key("fire", "down", "down", "fire");
			Assert.Contains("将会消失", Screen);
			Key("left", "fire");
			Assert.True(Top is TitleForm);
			Assert.Equal(-1, Ap.sysSave_.ints[14]);
			// still empty on the next start; FIRE now starts a new game
			Boot();
			Assert.Equal(-1, Ap.sysSave_.ints[14]);
			Key("fire");
			Assert.True(RunUntil(() => Top is GameForm));
		}

		[Fact]
		public void QuitFromTheGameMenuMakesTheInterruptSaveThatContinues()
		{
			NewGame();
			Ap.save_.lngs[0] = 4321;
			Menu(3, 4);
			Assert.Contains("结束游戏", Screen);
			// The first FIRE only opens the confirmation; quitting needs a yes.
			Key("fire");
			Assert.False(Host.Ended);
			Key("fire", "left", "fire");
			Assert.True(Host.Ended);

			Boot();
			// Quitting leaves slot 1 empty; the money shown comes from the interrupt save.
			Assert.Equal(-1, Ap.sysSave_.ints[14]);
			Assert.Contains("4,321元", Screen);
			Key("down", "down", "fire");
			Assert.True(RunUntil(() => Top is GameForm));
			Assert.Equal(4321, Ap.save_.lngs[0]);
		}

		[Fact]
		public void SaveThatCannotBeWrittenShowsFailure()
		{
			NewGame();
			// Without this file the menu save cannot write slot 1, so its summary stays empty.
			File.Delete(Path.Combine(dir_, "rs0_1.bin"));
			Key("soft1", "soft1");
			Assert.Contains("保存失败", Screen);
			Assert.Equal(-1, Ap.sysSave_.ints[14]);
		}
	}
}
