/*
 * Checks talk scenes and the monthly newsletter: the limit talk when a good would exceed the slot
 * limit, the title book's help talk on first use only, and newsletters at week turns. Talk is true
 * while a SubForm of type 0 is on top. Midnight sets the month and week before running the clock
 * past midnight, so each call turns one week, and week 3 rolls into the next month.
 */
using form;
using kairo.unity.form;
using Xunit;

namespace tests
{
	public class EventTests : GameTest
	{
		private bool Talk { get { return Sub != null && Sub.type_ == 0; } }

		[Fact]
		public void SlotLimitTalkFillsTheLimitTypesOutAndTurnsPagesWithFire()
		{
			NewGame();
			// Setting the limit ints[18] to the current slot count makes the shop full, so adding
			// the newly found item 2 brings the limit talk instead of a trade.
			int n = Ap.save_.ints[18] = Ap.slots_.Size();
			Ap.SetFindItem(2);
			Key("1");
			FormBase add = Top;
			Key("fire");
			// typed out: part of the first page, then FIRE completes it
			Assert.True(Talk);
			Assert.DoesNotContain("种商品。", Screen);
			// FIRE while a page is still typing completes that page instead of turning it.
			Key("fire");
			Assert.Contains("(36,90) 现在最多只能经营" + n + "种商品。", Screen);
			Assert.Contains("店长助理", Screen);
			Key("fire", "fire");
			Assert.Contains("请先取消别的商品的交易。", Screen);
			Key("fire");
			// After the last page the same add screen returns, and no slot was added.
			Assert.Same(add, Top);
			Assert.Equal(n, Ap.slots_.Size());
		}

		[Fact]
		public void TitleBookTalkComesOnlyTheFirstTime()
		{
			NewGame();
			// The first opening of the title book shows its help talk first; the second opens the
			// book directly.
			Menu(2, 0);
			Assert.True(Talk);
			Assert.Contains("这是称号辞典。", Sub.textAry_[0]);
			CloseTalks();
			Assert.Equal(SubForm.TYPE_TITLE_BOOK, Sub.type_);
			Key("soft2");
			Menu(2, 0);
			Assert.Equal(SubForm.TYPE_TITLE_BOOK, Sub.type_);
		}

		// Runs the clock from 23:00 of week w of month m (0-based) past midnight.
		private void Midnight(int m, int w)
		{
			Ap.save_.ints[2] = m;
			Ap.save_.ints[3] = w;
			Midnight();
		}

		[Fact]
		public void NewsletterOfTheMonthComesAtItsFirstWeekPagedByEntry()
		{
			NewGame();
			// Week 3 of month 0 rolls to the first week of month 1, shown 1-based as 2月 1周; that
			// month's two entries take one page each.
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
			Assert.True(Top is GameForm);
			Midnight(1, 3);
			Assert.True(Top is GameForm);
			Assert.Equal(new int[] { 2, 0 }, new int[] { Ap.save_.ints[2], Ap.save_.ints[3] });
		}
	}
}
