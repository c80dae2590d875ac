/*
 * Title screen (form id 1), shown when booting ends. This first version only shows the game's
 * title text; the save-slot menu and the new game are added under their own issue.
 */
using kairo.unity.ui;
using main;

namespace form
{
	/// <summary>
	/// タイトル画面.
	/// </summary>
	public class TitleForm : MyFormBase
	{
		public TitleForm() : base(1)
		{
		}

		public override bool Init()
		{
			base.Init();
			SetSoftLabel(AppData.softLabels_[0], AppData.softLabels_[0]);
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
			g.DrawString(apdat_.title_, 120, 100 + h / 2, 2);
		}
	}
}
