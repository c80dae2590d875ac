/*
 * Ranking screen (form id 6), opened from the game menu: shows the high score and the name of the
 * shop that made it. The back soft key closes it.
 */
using kairo.unity.ui;
using main;

namespace form
{
	/// <summary>
	/// ランキング画面.
	/// </summary>
	public class RankForm : MyFormBase
	{
		public RankForm() : base(6)
		{
		}

		public override bool Init()
		{
			base.Init();
			SetSoftLabel(AppData.softLabels_[0], AppData.softLabels_[3]);
			return true;
		}

		public override bool Update()
		{
			base.Update();
			if (apdat_.IsPushSoftLabel(3))
			{
				return base.Pop();
			}
			return true;
		}

		public override void Draw(Graphics g)
		{
			base.Draw(g);
			int[] ret = DrawWindow(g, 180, 110, "排行榜", 4, 4, 4, WNDFLAG_BOX);
			int y = ret[WNDRET_BOX_TOP] + 10;
			// No record yet: score 0 and no shop name.
			string name = apdat_.sysSave_.strs[0];
			if (name == null || name.Length == 0)
			{
				name = "-";
			}
			g.SetColor(Graphics.GetColorOfRGB(30, 30, 30));
			g.DrawString("最高分数", 120, y, 2);
			g.DrawString(Comma(apdat_.GetHighScore()) + "P", 120, y + 20, 2);
			g.DrawString(name, 120, y + 40, 2);
		}
	}
}
