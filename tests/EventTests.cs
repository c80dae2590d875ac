using System;
using form;
using game;
using kairo.unity.ui;
using main;
using Xunit;

namespace tests
{
	public class EventTests : GameTest
	{
		// The main menu, as the game screen's first soft key opens it.
		private void Menu()
		{
			FormManager.GetInstance().Push(new SubForm(2));
			Key("wait 1");
		}

		private bool Talk { get { return Top is SubForm && ((SubForm)Top).type_ == 0; } }

		[Fact]
		public void SlotLimitTalkFillsTheLimitTypesOutAndTurnsPagesWithFire()
		{
			NewGame();
			int n = Ap.save_.ints[SubForm.MENU_CONTINUE] = Ap.slots_.Size();
			SubForm add = new SubForm(SubForm.TYPE_COMMODITY_ADD);
			add.items_ = new int[] { 1 };
			FormManager.GetInstance().Push(add);
			Key("wait 1", "fire");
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
			Menu();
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
			Menu();
			Key("down", "down", "fire", "fire", "fire");
			Assert.True(Talk);
			Assert.Contains("这是称号辞典。", Screen);
			Key("fire", "fire", "fire", "soft2");
			Assert.True(Top is GameForm);
			Menu();
			Key("soft1");
			Assert.Contains("游戏保存完毕", Screen);

			Boot();
			Key("fire");
			Host.Press(1 << 20);
			Host.Frame();
			Assert.True(Top is GameForm);
			Menu();
			Key("down", "down", "fire", "fire");
			Assert.Equal(SubForm.TYPE_TITLE_BOOK, ((SubForm)Top).type_);
		}

		[Fact]
		public void NewsletterOfTheMonthPagesByEntryAndClosesAfterTheLast()
		{
			NewGame();
			Ap.save_.ints[2] = 1;
			Assert.True(Ap.ExecNews());
			Key("wait 1");
			Assert.Contains("回收通信 1/2", Screen);
			Assert.Contains("(41,80) 新春消息", Screen);
			Key("fire");
			Assert.Contains("回收通信 2/2", Screen);
			Assert.Contains("(41,80) 店铺心得", Screen);
			Assert.Contains("(41,134) 客人会更容易找到。", Screen);
			Key("fire");
			Assert.True(Top is GameForm);
			// other weeks and months without entries bring none
			Ap.save_.ints[3] = 1;
			Assert.False(Ap.ExecNews());
			Ap.save_.ints[3] = 0;
			Ap.save_.ints[2] = 2;
			Assert.False(Ap.ExecNews());
		}

		[Fact]
		public void RideCharacterSpeaksTheNextTalkOnly()
		{
			NewGame();
			Ap.talkRideCharaIndex_ = 2;
			Ap.ExecEvent(11, "旧花瓶");
			Key("fire");
			Assert.Contains("开始鉴定旧花瓶了。", Screen);
			Assert.Contains(Ap.characters_[2].name_, Screen);
			Assert.Equal(-1, Ap.talkRideCharaIndex_);
			Key("fire", "fire", "fire");
			Ap.ExecEvent(16, null);
			Key("fire");
			Assert.Contains(Ap.characters_[0].name_, Screen);
		}
	}
}
