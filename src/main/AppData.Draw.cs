/*
 * AppData: drawing helpers shared by the forms. Windows and boxes are filled rectangles with the
 * window title drawn as text. Images and sprites go through the resources' Seb; a sprite index or
 * resource that is absent draws nothing. Number images are drawn as text (there is no bitmap
 * font).
 */
using kairo.unity.ui;
using data;
using game;
using form;

namespace main
{
	public partial class AppData
	{
		// 数字画像のうち「お金が足りない」色のもの
		private const int NUMIMAGE_SHORT = 77;

		// アイコンのセブ
		private const int SEB_ICON = 69;

		/// <summary>
		/// A window w x h centred on x = 120, its top at (240 - h) / 2 + offY, with the title in a
		/// band of MyFormBase.TITLE_HEIGHT at the top; the content starts below the band.
		/// </summary>
		public void DrawWindow(Graphics g, int w, int h, int offY, string title)
		{
			int left = 120 - w / 2;
			int top = 120 - h / 2 + offY;
			int band = MyFormBase.TITLE_HEIGHT;
			// 枠
			g.SetColor(Graphics.GetColorOfRGB(27, 89, 49));
			g.FillRect(left, top, w, h);
			g.SetColor(Graphics.GetColorOfRGB(132, 233, 82));
			g.DrawRect(left + 1, top + 1, w - 3, h - 3);
			// 本体
			g.SetColor(Graphics.GetColorOfRGB(236, 246, 228));
			g.FillRect(left + 3, top + band, w - 6, h - band - 3);
			// タイトル
			if (title != null)
			{
				g.SetColor(Graphics.GetColorOfRGB(255, 255, 255));
				g.DrawString(title, 120, top + 2, 2);
			}
		}

		/// <summary>
		/// An inner panel; all four edges are inclusive.
		/// </summary>
		public void DrawBox(Graphics g, int l, int t, int r, int b)
		{
			g.SetColor(Graphics.GetColorOfRGB(255, 255, 255));
			g.FillRect(l, t, r - l + 1, b - t + 1);
			g.SetColor(Graphics.GetColorOfRGB(60, 142, 92));
			g.DrawRect(l, t, r - l, b - t);
		}

		/// <summary>
		/// A seb frame of which only xPermil/1000 of the width and yPermil/1000 of the height
		/// shows (gauges, opening menus). Nothing shows at 0.
		/// </summary>
		public void DrawSeb(Graphics g, int x, int y, Seb seb, Image[] img, int frame, int xPermil, int yPermil)
		{
			if (seb == null || xPermil <= 0 || yPermil <= 0)
				return;
			seb.DrawFrame(g, x, y, img, frame);
		}

		/// <summary>
		/// A menu icon (a frame of a resCom_ seb) fitted to w x h.
		/// </summary>
		public void DrawSebScale(Graphics g, int x, int y, Seb seb, int frame, int w, int h)
		{
			if (seb == null || resCom_ == null)
				return;
			seb.DrawFrame(g, x, y, resCom_.img, frame);
		}

		/// <summary>
		/// A person: humanType picks the sheet (0 customers, 1 the player, 2 staff), seb the pose.
		/// h may be null; its place (inside/outside) is taken from it.
		/// </summary>
		public void DrawHuman(Graphics g, int x, int y, int resourceId, int seb, int frame, int humanType, int gender, Human h)
		{
			DrawHuman(g, x, y, resourceId, seb, frame, humanType, gender, h, h != null ? h.staffType_ : 0);
		}

		public void DrawHuman(Graphics g, int x, int y, int resourceId, int seb, int frame, int humanType, int gender, Human h, int place)
		{
			ResourceManager res = null;
			if (humanType == 0)
				res = resHuman_;
			else if (humanType == 1)
				res = resClerk_;
			else if (humanType == 2)
				res = resWorker_;
			DrawSebFrame(g, res, seb, x, y, frame);
		}

		/// <summary>
		/// A worker figure on the town map.
		/// </summary>
		public void DrawMapWorker(Graphics g, int x, int y, int id, int seb, int frame)
		{
			DrawSebFrame(g, resMap_, seb, x, y, frame);
		}

		/// <summary>
		/// A town map in miniature (half the map's steps) from its chips; all = also the chips not
		/// found yet.
		/// </summary>
		public void DrawTownMapChip(Graphics g, TMap map, int x, int y, bool all)
		{
			if (map == null || map.cells_ == null)
				return;
			for (int yi = 0; yi < map.cells_.Length; yi++)
			{
				for (int xi = 0; xi < map.cells_[yi].Length; xi++)
				{
					TMapChip chip = map.cells_[yi][xi];
					if (chip.modelId_ == -1 || (!all && !chip.found_))
						continue;
					TChipModel model = townChipModels_[chip.modelId_];
					int px = x + (xi - yi) * TMap.STEP_X / 2;
					int py = y + (xi + yi) * TMap.STEP_Y / 2;
					DrawSebFrame(g, resTChip_, model.seb_, px, py, chip.frame_);
				}
			}
		}

		/// <summary>
		/// An item or category icon (about 12 px).
		/// </summary>
		public void DrawIcon(Graphics g, int x, int y, int icon)
		{
			DrawSebFrame(g, resCom_, SEB_ICON, x, y, icon);
		}

		/// <summary>
		/// Digits in a number image, drawn as text; seb 77 is the "not enough" colour. anchor as in
		/// Graphics.DrawString.
		/// </summary>
		public void DrawNumImage(Graphics g, int seb, string digits, int x, int y, int space, int anchor)
		{
			if (seb == NUMIMAGE_SHORT)
				g.SetColor(Graphics.GetColorOfRGB(200, 0, 0));
			else
				g.SetColor(Graphics.GetColorOfRGB(30, 30, 30));
			g.DrawString(digits, x, y, anchor);
		}

		/// <summary>
		/// {left, right} of cell index when l..r is split into count equal cells, margin inside
		/// each side.
		/// </summary>
		public int[] GetEvenlyDivisionArea(int l, int r, int margin, int index, int count)
		{
			if (count < 1)
				count = 1;
			int w = r - l;
			int cl = l + w * index / count;
			int cr = l + w * (index + 1) / count;
			return new int[] { cl + margin, cr - margin };
		}

		/// <summary>
		/// A frame of res.seb[seb], looped over its frames; a seb out of range or a missing
		/// resource draws nothing.
		/// </summary>
		public void DrawSebFrame(Graphics g, ResourceManager res, int seb, int x, int y, int frame)
		{
			if (res == null || res.seb == null || seb < 0 || seb >= res.seb.Length || res.seb[seb] == null)
				return;
			Seb s = res.seb[seb];
			int max = s.GetMaxFrame();
			if (max > 0)
				frame = ((frame % max) + max) % max;
			s.DrawFrame(g, x, y, res.img, frame);
		}
	}
}
