/*
 * The game's screen surface: its size, and the touch areas the forms register while they draw
 * (AddTouch). Areas are relative to the Graphics origin of the moment and live until the next
 * frame's drawing starts (BeginFrame, which comes just before the top form draws, so only the top
 * form's areas take taps). A tap goes to the last registered area that contains it;
 * areas without a rectangle cover the whole screen, and the key-only areas (AddTouch(id, key, o))
 * take a tap only when no other area does.
 * What a tap does: kinds 1 and 4 and values of type 0x10000 click a key (bit 1 << code); a
 * whole-screen area clicks the fire key; a drag option turns the tap's x into a value; any other
 * value goes to the top form's SetTouchValue(value, value & 0xffff), and a confirm or button area
 * (kinds 2 and 3: dialog buttons, rows, "设置"...) then clicks the fire key too. An extended value
 * (TouchOption.ExtendValues) is handled the same way after the main one.
 */
using System.Collections.Generic;
using kairo.unity.form;
using kairo.unity.surface;
using kairo.unity.ui;
using form;

namespace surface
{
	/// <summary>
	/// ゲーム画面.
	/// </summary>
	public class GameView
	{
		// 画面サイズ
		public const int GAME_WIDTH = 240;
		public const int GAME_HEIGHT = 240;

		// 種類: 矢印 (キー), 決定, ボタン, キー
		private const int KIND_ARROW = 1;
		private const int KIND_CONFIRM = 2;
		private const int KIND_BUTTON = 3;
		private const int KIND_KEY = 4;

		// キークリックの値の種類
		private const int VALUE_KEY = 0x10000;

		// 決定キー
		private const int KEY_FIRE = 20;

		// セブの当たり (左上からの広がり; 絵の大きさが無いので固定)
		private const int SEB_TOUCH_LEFT = 4, SEB_TOUCH_TOP = 8, SEB_TOUCH_W = 14, SEB_TOUCH_H = 16;

		/// <summary>
		/// A registered touch area (absolute coordinates).
		/// </summary>
		private class Area
		{
			internal int id_, x_, y_, w_, h_, value_;
			internal bool whole_;
			internal bool keyOnly_;
			internal TouchOption opt_;

			internal bool Contains(int x, int y)
			{
				return whole_ || (x_ <= x && x < x_ + w_ && y_ <= y && y < y_ + h_);
			}
		}

		// 今のフレームのタッチ領域
		private static List<Area> areas_ = new List<Area>();

		// 最後にタッチされた領域の種類とその時のフレーム
		private static int touchId_ = -1;
		private static int touchFrame_ = 0;

		public int GetGameWidth()
		{
			return GAME_WIDTH;
		}

		public int GetGameHeight()
		{
			return GAME_HEIGHT;
		}

		/// <summary>
		/// True while the area with this id is touched: on the frame after the tap.
		/// </summary>
		public bool CheckTouch(int id)
		{
			if (touchId_ == -1 || touchId_ != id)
				return false;
			int d = FormManager.GetInstance().loopCounter_ - touchFrame_;
			return 0 <= d && d <= 1;
		}

		//========================================================================
		//							登録
		//========================================================================

		/// <summary>
		/// The whole screen (AddTouch(2): a tap confirms).
		/// </summary>
		public static void AddTouch(int id)
		{
			AddTouch(id, null);
		}

		public static void AddTouch(int id, TouchOption o)
		{
			Area a = new Area();
			a.id_ = id;
			a.whole_ = true;
			a.opt_ = o;
			areas_.Add(a);
		}

		/// <summary>
		/// A tap that no other area takes clicks key.
		/// </summary>
		public static void AddTouch(int id, int key, TouchOption o)
		{
			Area a = new Area();
			a.id_ = id;
			a.value_ = key;
			a.whole_ = true;
			a.keyOnly_ = true;
			a.opt_ = o;
			areas_.Add(a);
		}

		public static void AddTouch(Graphics g, int id, int x, int y, int w, int h, int value)
		{
			AddTouch(g, id, x, y, w, h, value, null);
		}

		/// <summary>
		/// A rectangle relative to g's origin; a margin option (left, right, top, bottom) widens it.
		/// </summary>
		public static void AddTouch(Graphics g, int id, int x, int y, int w, int h, int value, TouchOption o)
		{
			Area a = new Area();
			a.id_ = id;
			a.x_ = g.GetOriginX() + x;
			a.y_ = g.GetOriginY() + y;
			a.w_ = w;
			a.h_ = h;
			a.value_ = value;
			a.opt_ = o;
			if (o != null && o.margin_ != null)
			{
				a.x_ -= o.margin_[0];
				a.w_ += o.margin_[0] + o.margin_[1];
				a.y_ -= o.margin_[2];
				a.h_ += o.margin_[2] + o.margin_[3];
			}
			areas_.Add(a);
		}

		/// <summary>
		/// A sprite button: draws the seb frame (common images) and registers its box.
		/// </summary>
		public static void AddTouch(Graphics g, int id, int x, int y, Seb seb, int frame, int value)
		{
			main.AppData apdat = main.AppData.GetInstance();
			if (seb != null && apdat.resCom_ != null)
				seb.DrawFrame(g, x, y, apdat.resCom_.img, frame);
			AddTouch(g, id, x - SEB_TOUCH_LEFT, y - SEB_TOUCH_TOP, SEB_TOUCH_W, SEB_TOUCH_H, value, null);
		}

		//========================================================================
		//							ホスト
		//========================================================================

		/// <summary>
		/// A new frame's drawing starts: the areas are registered again.
		/// </summary>
		internal void BeginFrame()
		{
			areas_.Clear();
		}

		/// <summary>
		/// A tap at (x, y); false when no area took it.
		/// </summary>
		internal bool Touch(int x, int y)
		{
			Area hit = null;
			for (int i = areas_.Count - 1; i >= 0 && hit == null; i--)
			{
				if (!areas_[i].keyOnly_ && areas_[i].Contains(x, y))
					hit = areas_[i];
			}
			for (int i = areas_.Count - 1; i >= 0 && hit == null; i--)
			{
				if (areas_[i].keyOnly_)
					hit = areas_[i];
			}
			if (hit == null)
				return false;
			touchId_ = hit.id_;
			touchFrame_ = FormManager.GetInstance().loopCounter_;

			if (hit.whole_ && !hit.keyOnly_)
			{
				Canvas.GetInstance().KeyClick(1 << KEY_FIRE);
			}
			else if (hit.id_ == KIND_ARROW || hit.id_ == KIND_KEY)
			{
				Canvas.GetInstance().KeyClick(1 << hit.value_);
			}
			else if (hit.opt_ != null && hit.opt_.drag_ != null)
			{
				// 範囲 {x, y, w, h, 段階数, -}: x の位置を 0..段階数-1 の値にする
				int[] d = hit.opt_.drag_;
				int steps = d[4];
				int v = (d[2] <= 0 || steps <= 1) ? 0 : ((x - d[0]) * (steps - 1) + d[2] / 2) / d[2];
				SetValue(hit.value_, main.AppData.Clamp(v, 0, steps - 1));
			}
			else
			{
				SendValue(hit.value_);
				if (hit.id_ == KIND_CONFIRM || hit.id_ == KIND_BUTTON)
					Canvas.GetInstance().KeyClick(1 << KEY_FIRE);
			}
			if (hit.opt_ != null && hit.opt_.extendValues_ != 0)
				SendValue(hit.opt_.extendValues_);
			return true;
		}

		// 値の種類 0x10000 はキー、それ以外はトップフォームへ
		private static void SendValue(int value)
		{
			if ((value & unchecked((int)0xffff0000)) == VALUE_KEY)
				Canvas.GetInstance().KeyClick(1 << (value & 0xffff));
			else
				SetValue(value, value & 0xffff);
		}

		private static void SetValue(int type, int value)
		{
			FormBase top = FormManager.GetInstance().GetTopForm();
			if (top != null)
				top.SetTouchValue(type, value);
		}
	}
}
