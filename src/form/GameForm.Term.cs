/*
 * Game screen: the turn of the week (a week is one shop day), the month (four weeks) and the year
 * (twelve months): save_.ints[3], [2] and [1], all 0-based.
 */
namespace form
{
	public partial class GameForm
	{
		// 週替わり
		private void NextWeek()
		{
			int[] ints = apdat_.save_.ints;
			ints[3]++;
			if (ints[3] < 4)
				return;
			ints[3] = 0;
			ints[2]++;
			if (ints[2] < 12)
				return;
			ints[2] = 0;
			ints[1]++;
		}
	}
}
