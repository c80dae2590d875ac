/*
 * Title screen (form id 1), shown when booting ends: the game's title and a list of the two save
 * slots and the two interrupt saves with their summaries from sysSave_, and "send save data".
 * FIRE on an empty slot starts a new game in it, on a filled slot opens the save menu (continue,
 * overwrite, delete), on an interrupt save continues it. The game screen then replaces this form.
 */
using java.lang;
using kairo.unity.ui;
using main;
using surface;

namespace form
{
	/// <summary>
	/// タイトル画面.
	/// </summary>
	public class TitleForm : MyFormBase
	{
		// 項目: records 1-4, then send save data
		private static readonly string[] ROWS = { "存档1", "存档2", "中断存档1", "中断存档2", "发送存档" };

		private int select_;

		public TitleForm() : base(1)
		{
		}

		public override bool Init()
		{
			base.Init();
			SetSoftLabel(AppData.softLabels_[0], AppData.softLabels_[0]);
			return true;
		}

		public override bool Update()
		{
			base.Update();
			// The save menu has closed: 0 continue, 1 overwrite, 2 delete, -1 cancelled.
			if (dialog_ != null)
			{
				int result = dialog_.result_;
				dialog_ = null;
				if (result == 0)
					return StartGame(select_ + 1);
				if (result == 1)
					return StartGame(-1);
				if (result == 2)
					apdat_.DeleteGame(select_);
				return true;
			}
			if (canvas_.CheckKeyRepeat(Canvas.K_UP))
				select_ = (select_ - 1 + ROWS.Length) % ROWS.Length;
			else if (canvas_.CheckKeyRepeat(Canvas.K_DOWN))
				select_ = (select_ + 1) % ROWS.Length;
			else if (canvas_.CheckKeyPulse(Canvas.K_FIRE))
			{
				if (select_ == 4)
					return Push(new SpForm());
				bool empty = apdat_.sysSave_.ints[AppData.SUMMARIES[select_][0]] == -1;
				if (select_ >= 2)
					return empty || StartGame(select_ + 1);
				if (empty)
					return StartGame(-1);
				dialog_ = new SubForm(SubForm.TYPE_SAVE_MENU, 130, 20 + select_ * 36);
				return Push(dialog_);
			}
			return true;
		}

		// record: the save to continue, -1 a new game in the selected slot.
		private bool StartGame(int record)
		{
			if (record == -1)
				apdat_.NewGame(select_);
			else
				apdat_.LoadGame(record);
			formMan_.ChangeCurrentForm(apdat_.frmGame_);
			return true;
		}

		public override void Draw(Graphics g)
		{
			base.Draw(g);
			// The 240-high layout is centred on taller screens.
			int h = view_.GetGameHeight() - 240;
			g.SetColor(Graphics.GetColorOfRGB(255, 255, 255));
			g.FillRect(0, 0, view_.GetGameWidth(), view_.GetGameHeight());
			g.SetColor(Graphics.GetColorOfRGB(0, 0, 0));
			g.DrawString(apdat_.title_, 120, 20 + h / 2, 2);
			int y = 48 + h / 2;
			for (int i = 0; i < ROWS.Length; i++)
			{
				int rowH = i < 4 ? 34 : 18;
				if (i == select_)
				{
					g.SetColor(200, 200, 255);
					g.FillRect(20, y - 2, 200, rowH);
				}
				GameView.AddTouch(g, 3, 20, y - 2, 200, rowH, 131072 | i);
				g.SetColor(30, 30, 30);
				g.DrawString(ROWS[i], 28, y);
				if (i < 4)
				{
					int[] sum = AppData.SUMMARIES[i];
					int date = apdat_.sysSave_.ints[sum[0]];
					if (date == -1)
						g.DrawString("空", 212, y, 4);
					else
					{
						// date = year * 10000 + month * 100 + week, all from 0.
						g.DrawString(apdat_.sysSave_.strs[sum[1]], 212, y, 4);
						g.DrawString(LocalizeText("<0>年<1>月<2>周", (date / 10000 + 1) + "\t" + (date % 10000 / 100 + 1) + "\t" + (date % 100 + 1)), 40, y + 16);
						g.DrawString(FormatYen(JLong.ParseLong(apdat_.sysSave_.strs[sum[2]])), 212, y + 16, 4);
					}
				}
				y += rowH + 2;
			}
		}

		public override void SetTouchValue(int type, int value)
		{
			if ((type & unchecked((int)0xffff0000)) == 131072)
				select_ = value & 0xffff;
			else
				base.SetTouchValue(type, value);
		}
	}
}
