using System;
using form;
using game;
using kairo.unity.form;
using kairo.unity.ui;
using main;
using Xunit;

namespace tests
{
	public class EventTests : GameTest
	{
		private bool Talk { get { return Top is SubForm && ((SubForm)Top).type_ == 0; } }

		[Fact]
		public void SlotLimitTalkFillsTheLimitTypesOutAndTurnsPagesWithFire()
		{
			NewGame();
			int n = Ap.save_.ints[SubForm.MENU_CONTINUE] = Ap.slots_.Size();
			Ap.SetFindItem(2);
			Key("1");
			FormBase add = Top;
			Key("fire");
			// typed out: part of the first page, then FIRE completes it
			Assert.True(Talk);
			Assert.DoesNotContain("种商品。", Screen);
			Key("fire");
			Assert.Contains("(36,90) 现在最多只能经营" + n + "种商品。", Screen);
			Assert.Contains("店长助理", Screen);
			Key("fire", "fire");
			Assert.Contains("请先取消别的商品的交易。", Screen);
			Key("fire");
			Assert.Same(add, Top);
			Assert.Equal(n, Ap.slots_.Size());
		}

		[Fact]
		public void ExtensionSceneRevealsItsPagesAndFireTurnsThem()
		{
			NewGame();
			Ap.save_.lngs[0] = 2000000;
			Key("soft1");
			Key("down", "fire", "down", "fire", "fire", "fire");
			SubForm scene = (SubForm)Top;
			Assert.Equal(6, scene.type_);
			Assert.Equal(new int[] { SubForm.EVENT_RENEWAL, SubForm.EVENT_RENEWAL }, scene.eventIds_);
			Assert.Contains("增建工事开始了！", Screen);
			Assert.True(Ap.CheckAlreadyEvent(SubForm.TYPE_EMPLOY));
			// FIRE counts only after the reveal (17 frames)
			Key("fire");
			Assert.Equal(0, scene.page_);
			Key("wait 12", "fire");
			Assert.Contains("工事完成后，", Screen);
			Assert.Contains("店面就会变大。", Screen);
			Key("fire");
			Assert.True(Top is GameForm);
		}

		[Fact]
		public void TitleBookTalkComesOnceAndNotAgainAfterSaveAndContinue()
		{
			NewGame();
			Key("soft1");
			Key("down", "down", "fire", "fire", "fire");
			Assert.True(Talk);
			Assert.Contains("这是称号辞典。", Screen);
			Key("fire", "fire", "fire", "soft2");
			Assert.True(Top is GameForm);
			Key("soft1");
			Key("soft1");
			Assert.Contains("游戏保存完毕", Screen);

			Boot();
			Key("fire");
			Host.Press(1 << 20);
			Host.Frame();
			Assert.True(Top is GameForm);
			Key("soft1");
			Key("down", "down", "fire", "fire");
			Assert.Equal(SubForm.TYPE_TITLE_BOOK, ((SubForm)Top).type_);
		}

		// Runs the clock from 23:00 of week w of month m (0-based) past midnight.
		private void Midnight(int m, int w)
		{
			Ap.save_.ints[2] = m;
			Ap.save_.ints[3] = w;
			Ap.save_.ints[4] = 23;
			RunUntil(() => Ap.save_.ints[4] == 0 || !(Top is GameForm), 20);
			Key("wait 1");
		}

		[Fact]
		public void NewsletterOfTheMonthComesAtItsFirstWeekPagedByEntry()
		{
			NewGame();
			Midnight(0, 3);
			Assert.Contains("回收通信 1/2", Screen);
			Assert.Contains("2月 1周", Screen);
			Assert.Contains("(41,80) 新春消息", Screen);
			Key("fire");
			Assert.Contains("回收通信 2/2", Screen);
			Assert.Contains("(41,80) 店铺心得", Screen);
			Assert.Contains("(41,134) 客人会更容易找到。", Screen);
			Key("fire");
			Assert.True(Top is GameForm);
			// the next week, and a month without entries, bring none
			Midnight(1, 0);
			Midnight(1, 3);
			Assert.True(Top is GameForm);
			Assert.Equal(new int[] { 2, 0 }, new int[] { Ap.save_.ints[2], Ap.save_.ints[3] });
		}

		[Fact]
		public void AppraisalTalkIsSpokenByTheWorkerWithTheItemName()
		{
			NewGame();
			Ap.EmployWorker(1, 0, Ap.characters_[2]);
			Ap.maps_[0].treasureItems_[0] = 8;
			Key("soft2", "fire", "up", "fire", "fire", "fire");
			Assert.True(Talk);
			Assert.Contains("开始鉴定旧花瓶了。", Screen);
			Assert.Contains(Ap.characters_[2].name_, Screen);
			Assert.Equal(-1, Ap.talkRideCharaIndex_);
			// the ride is used up: the hire-limit help (a second outside worker) is the assistant's
			Key("fire", "fire", "fire", "soft2", "soft1", "fire", "right", "down", "fire", "fire");
			Assert.Contains("(36,90) 店面还小", Screen);
			Assert.Contains("(80,166) " + Ap.characters_[0].name_, Screen);
		}
	}
}
