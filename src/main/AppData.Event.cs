/*
 * AppData: story and help events, titles and their counting seasons, the search-event states,
 * the weekly/monthly/yearly report and the other records, and the high score.
 */
using kairo.common.cfg;
using kairo.unity.util;

namespace main
{
	public partial class AppData
	{
		//========================================================================
		//							イベント
		//========================================================================

		/// <summary>
		/// Runs event eventData_[id] (arg fills &lt;0&gt;, &lt;1&gt;, ... TAB-separated) and marks
		/// it done. True when a form was pushed.
		/// </summary>
		public bool ExecEvent(int id, string arg)
		{
			// completed under the issue for events and titles
			return false;
		}

		/// <summary>
		/// True when event id has already run.
		/// </summary>
		public bool CheckAlreadyEvent(int id)
		{
			// completed under the issue for events and titles
			return false;
		}

		/// <summary>
		/// Per eventData_ row: true once the event has run (kept in the save).
		/// </summary>
		public bool[] eventFlags_;

		/// <summary>
		/// Search-event state per search event (2 = completed).
		/// </summary>
		public int[] searchEventsState_;

		//========================================================================
		//							称号
		//========================================================================

		/// <summary>
		/// Per title group: -1 hidden, 0 known, k = tiers earned. titleMasterDay_ is the date of
		/// mastering, y*1000 + m*10 + w (0-based).
		/// </summary>
		public int[] titleLevel_;
		public int[] titleMasterDay_;

		/// <summary>
		/// Counters of the current title season.
		/// </summary>
		public int[] seasonSaleItem_;
		public int seasonComeService_;
		public int seasonComeShop_;

		/// <summary>
		/// Season of a 0-based month: three months each, January to March is season 0.
		/// </summary>
		public int GetSeason(int month)
		{
			return Clamp(month, 0, 11) / 3;
		}

		/// <summary>
		/// {first month, first month of the next season}, 1-based: the counting period runs from
		/// week 1 of the first to week 1 of the second.
		/// </summary>
		public int[] GetSeasonMonth(int season)
		{
			int first = season * 3;
			return new int[] { first + 1, (first + 3) % 12 + 1 };
		}

		//========================================================================
		//							記録
		//========================================================================

		/// <summary>
		/// [period: week, month, year][0 income / 1 expense][row]; [p][0][6] visitors.
		/// </summary>
		public long[][][] recordReports_;

		public int[] recordTotalComeShopJobCount_;
		public int[] recordPackingCount_;
		public long recordTotalItemProfit_;
		public int[] recordMonthlyItemProfit_;
		public int recordMonthlyComeJob_;
		public int recordMonthlyPackingCount_;
		public int[] recordTotalComeRackCount_;
		public int[] recordYearlyComeRackCount_;

		/// <summary>
		/// Adds amount to row of income (io 0) or expense (io 1) in the week, month and year.
		/// </summary>
		public void AddReport(int io, int row, long amount)
		{
			for (int p = 0; p < recordReports_.Length; p++)
				recordReports_[p][io][row] += amount;
		}

		/// <summary>
		/// The best final score (sysSave_.lngs[0]); SetHighScore stores it at once.
		/// </summary>
		public long GetHighScore()
		{
			return sysSave_.lngs[0];
		}

		public void SetHighScore(long v)
		{
			sysSave_.lngs[0] = v;
			try
			{
				SaveSystem();
			}
			catch (System.Exception e)
			{
				if (Config.PRINT)
					Log.Info(e);
			}
		}
	}
}
