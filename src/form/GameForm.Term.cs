/*
 * Game screen: the turn of the week (a week is one shop day), the month (four weeks) and the year
 * (twelve months): save_.ints[3], [2] and [1], all 0-based. Each new week restarts its records,
 * buys in the handled goods and ages a category boom; each new month first pays the wages and
 * rack maintenance and carries out a booked extension; a booked relocation comes in its week.
 * When the last year (fixedValues_[3]) is over, the score screen opens.
 */
namespace form
{
	public partial class GameForm
	{
		// 週替わり
		private void NextWeek()
		{
			int[] ints = apdat_.save_.ints;
			int season = apdat_.GetSeason(ints[2]);
			// 0 週, 1 月, 2 年
			int period = 0;
			ints[3]++;
			if (ints[3] >= 4)
			{
				ints[3] = 0;
				ints[2]++;
				period = 1;
			}
			if (ints[2] >= 12)
			{
				ints[2] = 0;
				ints[1]++;
				period = 2;
			}
			apdat_.StartPeriod(period, season != apdat_.GetSeason(ints[2]));
			if (period > 0)
				apdat_.PayMonthly();
			apdat_.Restock();
			apdat_.UpdateBoom();
			if (period > 0 && ints[24] == 1)
				apdat_.ExtendShop();
			if (ints[23] == 1 && ints[3] == ints[32])
				apdat_.Relocate();
			// 最終結果
			if (period == 2 && ints[1] == apdat_.fixedValues_[3])
				base.Push(new SubForm(12));
		}
	}
}
