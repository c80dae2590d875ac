/*
 * AppData: story and help events, titles and their counting seasons, the search-event states,
 * the weekly/monthly/yearly report and the other records, and the high score.
 */
using kairo.common.cfg;
using kairo.unity.ui;
using kairo.unity.util;
using data;
using form;

namespace main
{
	public partial class AppData
	{
		//========================================================================
		//							イベント
		//========================================================================

		/// <summary>
		/// Runs event eventData_[id] (arg fills &lt;0&gt;, &lt;1&gt;, ... TAB-separated, else the shop
		/// name) and marks it done: a talk by its character, or by talkRideCharaIndex_ when that is
		/// set (it is used up here), or its event scene. True when a form was pushed.
		/// </summary>
		public bool ExecEvent(int id, string arg)
		{
			EventData ev = eventData_[id];
			eventFlags_[id] = true;
			if (arg == null)
				arg = save_.strs[0];
			int chara = talkRideCharaIndex_ != -1 ? talkRideCharaIndex_ : ev.chara_;
			talkRideCharaIndex_ = -1;
			SubForm f;
			if (ev.kind_ == 1)
				f = SubForm.MakeEvent2(ev.scene_, ev.text_, arg);
			else
				f = SubForm.MakeTalkForm(chara, ev.text_, arg);
			return FormManager.GetInstance().Push(f);
		}

		/// <summary>
		/// True when event id has already run.
		/// </summary>
		public bool CheckAlreadyEvent(int id)
		{
			return eventFlags_[id];
		}

		/// <summary>
		/// 回収通信: a news entry's type is the month (0-based, save_.ints[2]) at whose first week it
		/// arrives. Called after the week changes; in the first week of a month it opens that
		/// month's entries as one newsletter, one page each (the title, then the text, whose lines
		/// split by &lt;br&gt; must fit the page: at most 5 of 13 full-width characters). True when
		/// a form was pushed.
		/// </summary>
		public bool ExecNews()
		{
			if (save_.ints[3] != 0)
				return false;
			string text = "";
			int pages = 0;
			for (int i = 0; i < newsTypes_.Length; i++)
			{
				if (newsTypes_[i] != save_.ints[2])
					continue;
				// A page is 6 lines: the next entry starts after the 6th line break.
				string page = newsTitles_[i] + "<br>" + newsTexts_[i];
				for (int n = StringUtil.Split(page, "<br>").Length; n <= 6; n++)
					page += "<br>";
				text += page;
				pages++;
			}
			if (pages == 0)
				return false;
			return PushNews(text, pages);
		}

		/// <summary>
		/// Opens the newsletter screen (type 10) on text of that many pages. True when it was
		/// pushed.
		/// </summary>
		public bool PushNews(string text, int pages)
		{
			SubForm f = new SubForm(10);
			f.pagesNum_ = pages;
			// The newsletter box draws its text from (41, 80): 6 lines of 12 px with 6 px spacing.
			f.textLay_ = new TextLayout();
			f.textLay_.SetSize(158, 102);
			f.textLay_.SetLineSpace(6);
			f.textLay_.SetText(text);
			f.textLay_.Flush();
			return FormManager.GetInstance().Push(f);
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
		/// The best final score (sysSave_.lngs[0]); SetHighScore stores it at once, with the shop
		/// name of the game that made it (sysSave_.strs[0]).
		/// </summary>
		public long GetHighScore()
		{
			return sysSave_.lngs[0];
		}

		public void SetHighScore(long v)
		{
			sysSave_.lngs[0] = v;
			sysSave_.strs[0] = save_.strs[0];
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
