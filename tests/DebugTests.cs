/*
 * Exercises the hidden command screen (DebugForm) and the frame pacing. Key 9 opens the screen
 * only while Config.DEBUG_CMD is set, and its rows change money, fame, search count, month, found
 * flags, stock and preview scenes within their bounds. OpenRow starts a new game and moves the
 * cursor n rows down, so these tests depend on the screen's row order. The pacing test times real
 * frames, and the quit test answers the termination dialog through Host.Input.
 */
using System.Diagnostics;
using kairo.common.cfg;
using kairo.unity.ui;
using form;
using game;
using Xunit;

namespace tests
{
	public class DebugTests : GameTest
	{
		// A new game, then the hidden command screen (key 9) on row n.
		void OpenRow(int n)
		{
			NewGame();
			// Set after NewGame because the GameTest constructor clears it; without the flag, key
			// 9 leaves the game screen on top.
			Config.DEBUG_CMD = true;
			Key("9");
			Assert.True(Top is DebugForm);
			for (int i = 0; i < n; i++)
				Key("down");
		}

		[Fact]
		public void Key9OpensTheScreenOnlyWithDebugCmdAndMoneyShowsOnTheHud()
		{
			NewGame();
			Key("9");
			Assert.True(Top is GameForm);
			Config.DEBUG_CMD = true;
			// The first row adjusts money: one right shows 400,000元 on the HUD, and five lefts end
			// at 0.
			Key("9", "right", "soft2");
			Assert.True(Top is GameForm);
			Assert.Contains("400,000元", Screen);
			Key("9", "left", "left", "left", "left", "left");
			Assert.Equal(0, Ap.save_.lngs[0]);
		}

		[Fact]
		public void ValueRowsKeepFameSearchCountAndMonthInTheirBounds()
		{
			// Each value is put at its upper bound before right is pressed: fame 95 rises but is
			// capped at 100, a search count already at searchTotal_ stays there, and month 11, the
			// last 0-based month, stays 11.
			OpenRow(7);
			TMap m = Ap.maps_[Ap.save_.ints[5]];
			m.famous_ = 95;
			Key("right", "down", "left");
			m.searchCount_ = m.searchTotal_;
			Key("right", "down", "down", "right", "down");
			Ap.save_.ints[2] = 11;
			Key("right", "soft2", "3");
			Assert.Equal(new[] { 100, m.searchTotal_, 1, 11 }, new[] { m.famous_, m.searchCount_, Ap.save_.ints[1], Ap.save_.ints[2] });
			Assert.Contains(" 100", Screen);
		}

		[Fact]
		public void AllOnRowsFindCommoditiesPreviewedTownsRacksAndUnknownTitles()
		{
			// Fire acts on rows 2, 3, 4 and 6; the double down skips row 5.
			OpenRow(2);
			bool[] items = (bool[])Ap.findItems_.Clone();
			Ap.findMaps_[1] = false;
			for (int i = 0; i < Ap.findRacks_.Length; i++)
				Ap.findRacks_[i] = false;
			Ap.titleLevel_[0] = 2;
			Ap.titleLevel_[1] = -1;
			Key("fire", "down", "fire", "down", "fire", "down", "down", "fire");
			for (int i = 0; i < items.Length; i++)
				Assert.Equal(items[i] || Ap.itemData_[i].type_ == 0, Ap.findItems_[i]);
			for (int i = 0; i < Ap.maps_.Length; i++)
				Assert.Equal(i == Ap.save_.ints[5] || Ap.maps_[i].preview_ != null, Ap.findMaps_[i]);
			Assert.DoesNotContain(false, Ap.findRacks_);
			// The known level 2 is kept, and the unknown -1 becomes 0.
			Assert.Equal(new[] { 2, 0 }, Ap.titleLevel_);
		}

		[Fact]
		public void StockScreenMarksAnItemFoundAndMovesItsStockWithin0To999()
		{
			// Row 9 opens the stock list, where item 2 is drawn at (20,38). Selecting it marks it
			// found, and right brings its stock to 10.
			OpenRow(9);
			Key("fire");
			Assert.Contains("(20,38) 2.饼干", Screen);
			Key("down", "down", "fire", "right");
			Assert.True(Ap.findItems_[2]);
			Assert.Equal(10, Ap.stocks_[2]);
			Key("left", "left");
			// Two lefts from 10 end at 0, and 995 plus one step is held at 999.
			Assert.Equal(0, Ap.stocks_[2]);
			Ap.stocks_[2] = 995;
			Key("right");
			Assert.Equal(999, Ap.stocks_[2]);
			Key("soft2");
			Assert.True(Top is GameForm);
		}

		[Fact]
		public void PreviewsOpenTheEventSceneAndTheDiscoveryNotice()
		{
			OpenRow(12);
			Key("right", "fire");
			SubForm f = Sub;
			Assert.Equal(new[] { 6, SubForm.EVENT_UNHAPPY }, new[] { f.type_, f.eventIds_[0] });
			// Up to 30 fires page through the scene; afterwards the debug screen must be back on
			// top.
			for (int i = 0; i < 30 && Top is SubForm; i++)
				Key("fire");
			Assert.True(Top is DebugForm);
			Key("down", "right", "fire");
			f = Sub;
			Assert.Equal(new[] { SubForm.TYPE_FIND_MAP, 0 }, new[] { f.type_, f.arg1_ });
			// 30 frames give the discovery notice time to show map 0's name.
			Key("wait 30");
			Assert.Contains(Ap.maps_[0].name_, Screen);
		}

		[Fact]
		public void FormManagerPacesTwentyFramesASecondAndSlowsToOneWhileStarIsHeld()
		{
			Boot();
			FormManager fm = FormManager.GetInstance();
			Stopwatch w = Stopwatch.StartNew();
			// Boot leaves the normal pace in force (Key and Play alone speed it up), so 45 frames
			// at 50 ms each need about 2.2 s; 1900 ms leaves slack.
			Host.Frames(45);
			// no faster than 20 a second; a busy machine may make frames slower, never faster
			Assert.True(w.ElapsedMilliseconds >= 1900);
			Assert.Equal(20, fm.GetTargetFps());
			Assert.True(fm.GetFps() <= 21);
			Config.DEBUG_SLOW = true;
			w.Restart();
			// With DEBUG_SLOW set, a press of the key bit 1 << 10 takes about a second, one frame
			// at that pace; 950 ms allows for timer slack.
			Host.Press(1 << 10);
			Assert.True(w.ElapsedMilliseconds >= 950);
		}

		[Fact]
		public void QuitAsksTheTerminationDialogAndOnlyYesEndsTheProgram()
		{
			Boot();
			// Host.Input supplies the dialog's answer. Command returns true while the program
			// keeps running, so "no" keeps the title and "yes" makes quit return false.
			Host.Input.Enqueue("no");
			Assert.True(Host.Command("quit"));
			Assert.True(Top is TitleForm);
			Host.Input.Enqueue("yes");
			Assert.False(Host.Command("quit"));
			Assert.Contains("[确认] 结束游戏", out_.ToString());
		}
	}
}
