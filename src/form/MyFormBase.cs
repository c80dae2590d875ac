/*
 * Provides the base screen other forms derive from. Init caches the shared app, data, canvas,
 * form-manager, view and pad instances that every later method reads, so it must run before any
 * drawing or touch handling. Update and Draw advance frame counters, and the arrow animation in
 * DrawWindow uses them. DrawWindow draws a centred window and returns its layout in an array
 * shared between calls. Touch controls read and write saved settings through GetTouchValue and
 * SetTouchValue, keyed by a type built with PackValue. Static helpers format numbers with
 * thousands separators, and format money by the saved currency setting and the current language.
 */
using kairo.unity.form;
using kairo.unity.util;
using kairo.unity.ui;
using kairo.unity.surface;
using main;
using surface;
using java.lang;

namespace form
{
	public class MyFormBase : FormBase
	{
		internal IApplication app_;
		internal AppData apdat_;
		internal Canvas canvas_;
		internal FormManager formMan_;
		internal GameView view_;
		internal GamePad pad_;
		/// <summary>
		/// Count of Update calls, wrapped to stay non-negative; draw_ does the same for Draw and
		/// times the edge-placed page arrows in DrawWindow.
		/// </summary>
		internal int update_;
		internal int draw_;
		/// <summary>
		/// Set only by the Push overloads that take commands; Push(text) leaves it unchanged.
		/// </summary>
		internal SubForm dialog_;
		/// <summary>
		/// -1 after Init means no result yet; Pop stores the caller's result here.
		/// </summary>
		internal int result_;
		/// <summary>
		/// Animation counter for the bar-relative page arrows; it advances only while this form is
		/// on top.
		/// </summary>
		internal int arwFrame_;

		internal MyFormBase(int id) : base(id)
		{
		}

		/// <summary>
		/// Height of the title band; DrawWindow adds it to the window top and subtracts it from the
		/// bottom.
		/// </summary>
		internal static readonly int TITLE_HEIGHT = 16;
		/// <summary>
		/// Flag bits, combined with | and tested with Check.
		/// </summary>
		internal static readonly int WNDFLAG_LEFT_ARW = 1;
		internal static readonly int WNDFLAG_RIGHT_ARW = 2;
		internal static readonly int WNDFLAG_BOX = 4;
		/// <summary>
		/// Indices into the array DrawWindow returns; WNDRET_BOX_END is its length.
		/// </summary>
		internal static readonly int WNDRET_TOP = 0;
		internal static readonly int WNDRET_RIGHT = 1;
		internal static readonly int WNDRET_BOTTOM = 2;
		internal static readonly int WNDRET_LEFT = 3;
		internal static readonly int WNDRET_WIDTH = 4;
		internal static readonly int WNDRET_HEIGHT = 5;
		internal static readonly int WNDRET_BOX_TOP = 6;
		internal static readonly int WNDRET_BOX_RIGHT = 7;
		internal static readonly int WNDRET_BOX_BOTTOM = 8;
		internal static readonly int WNDRET_BOX_LEFT = 9;
		internal static readonly int WNDRET_BOX_WIDTH = 10;
		internal static readonly int WNDRET_BOX_HEIGHT = 11;
		internal static readonly int WNDRET_BOX_END = 12;

		public override bool Init()
		{
			app_ = IApplication.GetCurrentApp();
			apdat_ = AppData.GetInstance();
			canvas_ = Canvas.GetInstance();
			formMan_ = FormManager.GetInstance();
			view_ = SurfaceManager.view_;
			pad_ = SurfaceManager.gpad_;
			// -1 marks that no dialog has returned a value yet.
			result_ = -1;
			// ボタン状態初期化
			canvas_.DecideKeyState();
			// タッチエフェクト初期化
			TouchEffectManager.GetInstance().AddSurface(view_);
			return (true);
		}

		public override bool Update()
		{
			// The modulo wraps the counter from int.MaxValue to 0, so it never overflows into
			// negatives.
			update_ = (update_ + 1) % int.MaxValue;
			return (true);
		}

		public override void Draw(Graphics g)
		{
			draw_ = (draw_ + 1) % int.MaxValue;
		}

		public override bool Resume()
		{
			return (true);
		}

		public override bool Finish()
		{
			// タッチエフェクト破棄
			TouchEffectManager.GetInstance().RemoveSurface(view_);
			return (true);
		}

		public static string Unit(long value, bool cs)
		{
			// The sign is kept apart so that separators are inserted into the digits of the
			// absolute value only.
			bool minus = (value < 0);
			string str = JString.ValueOf(JMath.Abs(value));
			if (cs)
			{
				string body = str;
				str = string.Empty;
				int cnt = 0;
				// Walks the digits from right to left, adding a comma before every third digit.
				// For example, 1234567 gives "1,234,567"; with a minus sign, -1234567 gives
				// "-1,234,567".
				for (int i = StringEx.Length(body) - 1; i >= 0; --i)
				{
					if (cnt > 0 && (cnt % 3) == 0)
						str = ',' + str;
					str = StringEx.CharAt(body, i) + str;
					++cnt;
				}
			}
			if (minus)
				str = "-" + str;
			return (str);
		}

		internal static string Comma(long value)
		{
			return (Unit(value, true));
		}

		internal string Format(string str, int len)
		{
			return (StringUtil.FormatString(str, len));
		}

		internal string Format(string str, int len, char padding)
		{
			return (StringUtil.FormatString(str, len, padding));
		}

		internal string Format(int v, int len)
		{
			return (StringUtil.FormatString(JString.ValueOf(v), len));
		}

		internal string Format(int v, int len, char padding)
		{
			return (StringUtil.FormatString(JString.ValueOf(v), len, padding));
		}

		internal string Format(long v, int len)
		{
			return (StringUtil.FormatString(JString.ValueOf(v), len));
		}

		internal string Format(long v, int len, char padding)
		{
			return (StringUtil.FormatString(JString.ValueOf(v), len, padding));
		}

		public static string Replace(string text, string arg)
		{
			return (StringUtil.Replace(text, arg));
		}

		public string Replace(string text, string oldStr, string newStr)
		{
			return (StringUtil.Replace(text, oldStr, newStr));
		}

		internal bool Active()
		{
			FormManager formMan = FormManager.GetInstance();
			// True only when this form is the top form and the application has focus.
			return (this == formMan.GetTopForm() && app_.Focus());
		}

		internal bool Push(string text)
		{
			// This overload does not keep the dialog in dialog_.
			return (base.Push(SubForm.MakeDialog(text)));
		}

		internal bool Push(string text, string cmds)
		{
			dialog_ = SubForm.MakeDialog(text, cmds);
			return (base.Push(dialog_));
		}

		internal bool Push(string text, string cmds, int defaultSelect)
		{
			dialog_ = SubForm.MakeDialog(text, cmds, defaultSelect);
			return (base.Push(dialog_));
		}

		internal bool Pop(int result)
		{
			// Stores the result before popping, so it can be read after the form is removed.
			result_ = result;
			return (base.Pop());
		}

		internal bool Check(int flag, int bit)
		{
			return ((flag & bit) != 0);
		}

		internal static bool IsJapanese()
		{
			return (Language.Japanese());
		}

		internal static bool IsEnglish()
		{
			return (Language.English());
		}

		public override int GetTouchValue(int type, int index)
		{
			// Only the upper 16 bits select the setting; PackValue puts a value in the lower 16
			// bits, and the mask drops it.
			type &= unchecked((int)0xffff0000);
			switch (type)
			{
				case 0x10000:
					return (0);
				case 0x060000:
					return apdat_.save_.ints[37];
				case 0x070000:
					return apdat_.save_.ints[38];
				case 0x080000:
					return (apdat_.sysSave_.ints[3]);
				case 0x090000:
					return (apdat_.sysSave_.ints[4]);
					
				case 0x0a0000:
					return (apdat_.sysSave_.ints[22]);
				default:
					// An unknown type throws only when Config.PRINT is set; otherwise it reads as
					// 0.
					if (kairo.common.cfg.Config.PRINT)
						throw new System.ArgumentException("getTouchValue() : not found value type (" + type + ")");
					return (0);
			}
		}

		public override void SetTouchValue(int type, int value)
		{
			SoundPlayer soundPlayer = SoundPlayer.GetInstance();
			type &= unchecked((int)0xffff0000);
			switch (type)
			{
				case 0x10000:
					// The value is a key index, turned into a one-bit mask; for example, 2 clicks
					// mask 4.
					canvas_.KeyClick(1 << value);
					break;
				case 0x060000:
					apdat_.save_.ints[37] = value;
					// Filtering is on only for 1. The offscreen is reset and every form is redrawn
					// so the change shows at once.
					canvas_.SetLinearFilterEnable(value == 1);
					apdat_.frmGame_.ResetOffscreen();
					formMan_.DrawAllForms();
					break;
				case 0x070000:
					apdat_.save_.ints[38] = value;
					break;
				case 0x080000:
				// An unchanged value returns early, so volume and mute are not reapplied.
				if (apdat_.sysSave_.ints[3] == value)
					break;
				apdat_.sysSave_.ints[3] = value;
				// The value is scaled by 51, so 5 gives volume 255 and 0 mutes the channel.
				soundPlayer.SetVolume(0, apdat_.sysSave_.ints[3] * 51);
				soundPlayer.SetMute(0, apdat_.sysSave_.ints[3] == 0);
				soundPlayer.ReflectVolumeAndMute();
				break;
				case 0x090000:
					if (apdat_.sysSave_.ints[4] == value)
					break;
				apdat_.sysSave_.ints[4] = value;
				soundPlayer.SetVolume(1, apdat_.sysSave_.ints[4] * 51);
				soundPlayer.SetMute(1, apdat_.sysSave_.ints[4] == 0);
				soundPlayer.ReflectVolumeAndMute();
				// Same as the channel-0 case, on channel 1, and it also plays a sound so the new
				// level can be heard.
				soundPlayer.Play(apdat_.resSound_.sound[5]);
				break;

				case 0x0a0000:
					// 通貨単位 (円, $)
					apdat_.sysSave_.ints[22] = value;
					// Setting these cached values to -1 makes the game form rebuild its year,
					// month, hour, money and season displays in the new currency unit.
					apdat_.frmGame_.offYear_ = -1;
					apdat_.frmGame_.offMonth_ = -1;
					apdat_.frmGame_.offHour_ = -1;
					apdat_.frmGame_.offMoney_ = -1;
					apdat_.frmGame_.offSeason_ = -1;
					formMan_.DrawAllForms();
					break;
				default:
					if (kairo.common.cfg.Config.PRINT)
						throw new System.ArgumentException("setTouchValue() : not found value type (" + type + ")");
					break;
			}
		}

		public virtual bool OnTouchEvent(TouchEvent e)
		{
			return (true);
		}

		public int PackValue(int type, int value)
		{
			// The value is cut to 16 bits and masked, so -1 becomes 0xffff; PackValue(0x060000, 1)
			// gives 0x060001.
			return type | ((short)value & unchecked((int)0xffff));
		}

		internal int[] DrawWindow(Graphics g, int width, int height, string title, int sideSpace, int topSpace, int bottomSpace, int flag)
		{
			// Passing barArwSpace -1 places the arrows by the window edges; page 0 with pageMax -1
			// adds no page suffix.
			return (DrawWindow(g, width, height, title, sideSpace, topSpace, bottomSpace, -1, flag, 0, -1));
		}

		internal int[] DrawWindow(Graphics g, int width, int height, string title, int sideSpace, int topSpace, int bottomSpace, int flag, int page, int pageMax)
		{
			return (DrawWindow(g, width, height, title, sideSpace, topSpace, bottomSpace, -1, flag, page, pageMax));
		}

		internal int[] DrawWindow(Graphics g, int width, int height, string title, int sideSpace, int topSpace, int bottomSpace, int barArwSpace, int flag)
		{
			return (DrawWindow(g, width, height, title, sideSpace, topSpace, bottomSpace, barArwSpace, flag, 0, -1));
		}

		internal int[] DrawWindow2(Graphics g, int width, int height, string title, int sideSpace, int topSpace, int bottomSpace, int barArwSpace, int flag, int page, int pageMax)
		{
			// One array is created per form and reused on every call, so a caller must read the
			// results before the next DrawWindow call overwrites them.
			if (drawWindow_tmp == null)
				drawWindow_tmp = new int[WNDRET_BOX_END];

			// The page is 0-based, so page 1 of 3 is shown as "2/3".
			if (pageMax >= 1)
			{
				title = title + " " + (page + 1) + "/" + pageMax;
				// 半角文字なので位置調整
				if (!IsJapanese() && barArwSpace != -1)
					barArwSpace += 10;
			}

			// ２ページ以上なら前ページ・次ページへのカーソルを表示する
			if (pageMax > 1)
				flag |= WNDFLAG_LEFT_ARW | WNDFLAG_RIGHT_ARW;

			// Layout assumes 240 units centred on 120; offY moves the window down by half the
			// extra height, so a game height of 320 gives offY 40.
			int offH = view_.GetGameHeight() - 240;
			int offY = 0 + offH / 2;
			// This sets a render mode before drawing; otherwise it works the same as DrawWindow.
			g.SetRenderMode(1, 59, 196);
			apdat_.DrawWindow(g, width, height, offY, title);

			// ページ移動カーソルクリックでページ切り替え（左クリックで前のページ）
			if (apdat_.IsTopForm(this))
			{
				// Wrapped like update_; the value is used below.
				arwFrame_ = (arwFrame_ + 1) % int.MaxValue;
				// arwFrame_ % 20 / 5 steps 0 to 3 every five frames, so the arrows move outward
				// and snap back once every 20 frames.
				int cursorLeftX = 120 - barArwSpace - 6 - (arwFrame_ % 20 / 5);
				int cursorRightX = 120 + barArwSpace + 3 + (arwFrame_ % 20 / 5);
				// -1 places the arrows 15 units inside the window's sides and times them with
				// draw_.
				if (barArwSpace == -1)
				{
					cursorLeftX = 120 - width / 2 + 15 - (draw_ % 20 / 5);
					cursorRightX = 120 + width / 2 - 15 + (draw_ % 20 / 5) - 5;
				}
				// The touch areas are added only while this form is on top, so covered forms don't
				// react to arrow taps.
				if (Check(flag, WNDFLAG_LEFT_ARW))
					GameView.AddTouch(g, 1, cursorLeftX, 7 + (240 - height) / 2 + offY, apdat_.resCom_.seb[9], 3, 16); // 左／前
				if (Check(flag, WNDFLAG_RIGHT_ARW))
					GameView.AddTouch(g, 1, cursorRightX, 7 + (240 - height) / 2 + offY, apdat_.resCom_.seb[9], 1, 18); // 右／次	
			}

			// Example with offY 40, width 200, height 100: top is 120-50+16+40=126, left is 20,
			// right is 220 and bottom is 210.
			drawWindow_tmp[WNDRET_TOP] = 120 - height / 2 + TITLE_HEIGHT + offY;
			drawWindow_tmp[WNDRET_LEFT] = 120 - width / 2;
			drawWindow_tmp[WNDRET_RIGHT] = drawWindow_tmp[WNDRET_LEFT] + width;
			drawWindow_tmp[WNDRET_BOTTOM] = drawWindow_tmp[WNDRET_TOP] + height - TITLE_HEIGHT;
			// Width and height count both edges: 220-20+1=201 and 210-126+1=85.
			drawWindow_tmp[WNDRET_WIDTH] = drawWindow_tmp[WNDRET_RIGHT] - drawWindow_tmp[WNDRET_LEFT] + 1;
			drawWindow_tmp[WNDRET_HEIGHT] = drawWindow_tmp[WNDRET_BOTTOM] - drawWindow_tmp[WNDRET_TOP] + 1;
			// The inner box is inset by the given spaces: with 4 on each side it runs from 24 to
			// 216 across and 130 to 206 down.
			drawWindow_tmp[WNDRET_BOX_LEFT] = drawWindow_tmp[WNDRET_LEFT] + sideSpace;
			drawWindow_tmp[WNDRET_BOX_RIGHT] = drawWindow_tmp[WNDRET_RIGHT] - sideSpace;
			drawWindow_tmp[WNDRET_BOX_TOP] = drawWindow_tmp[WNDRET_TOP] + topSpace;
			drawWindow_tmp[WNDRET_BOX_BOTTOM] = drawWindow_tmp[WNDRET_BOTTOM] - bottomSpace;
			drawWindow_tmp[WNDRET_BOX_WIDTH] = drawWindow_tmp[WNDRET_BOX_RIGHT] - drawWindow_tmp[WNDRET_BOX_LEFT] + 1;
			drawWindow_tmp[WNDRET_BOX_HEIGHT] = drawWindow_tmp[WNDRET_BOX_BOTTOM] - drawWindow_tmp[WNDRET_BOX_TOP] + 1;

			if (Check(flag, WNDFLAG_BOX))
				apdat_.DrawBox(g, drawWindow_tmp[WNDRET_BOX_LEFT], drawWindow_tmp[WNDRET_BOX_TOP], drawWindow_tmp[WNDRET_BOX_RIGHT], drawWindow_tmp[WNDRET_BOX_BOTTOM]);

			return (drawWindow_tmp);
		}


		/// <summary>
		/// The overload the other DrawWindow methods call; it does the same layout as DrawWindow2
		/// without setting the render mode.
		/// </summary>
		internal int[] DrawWindow(Graphics g, int width, int height, string title, int sideSpace, int topSpace, int bottomSpace, int barArwSpace, int flag, int page, int pageMax)
		{
			if (drawWindow_tmp == null)
				drawWindow_tmp = new int[WNDRET_BOX_END];

			// A pageMax of 0 or less adds no "page/max" suffix; a pageMax above 1 also turns on
			// both arrows.
			if (pageMax >= 1)
			{
				title = title + " " + (page + 1) + "/" + pageMax;
				// 半角文字なので位置調整
				if (!IsJapanese() && barArwSpace != -1)
					barArwSpace += 10;
			}

			// ２ページ以上なら前ページ・次ページへのカーソルを表示する
			if (pageMax > 1)
				flag |= WNDFLAG_LEFT_ARW | WNDFLAG_RIGHT_ARW;

			// offY centres the 240-unit layout on taller screens: (gameHeight - 240) / 2.
			int offH = view_.GetGameHeight() - 240;
			int offY = 0 + offH / 2;
			apdat_.DrawWindow(g, width, height, offY, title);

			// ページ移動カーソルクリックでページ切り替え（左クリックで前のページ）
			if (apdat_.IsTopForm(this))
			{
				// Arrow offsets cycle 0 to 3 every 20 frames and move the arrows outward from the
				// title bar.
				arwFrame_ = (arwFrame_ + 1) % int.MaxValue;
				int cursorLeftX = 120 - barArwSpace - 6 - (arwFrame_ % 20 / 5);
				int cursorRightX = 120 + barArwSpace + 3 + (arwFrame_ % 20 / 5);
				// Without a bar spacing, the arrows sit near the window edges and animate on
				// draw_.
				if (barArwSpace == -1)
				{
					cursorLeftX = 120 - width / 2 + 15 - (draw_ % 20 / 5);
					cursorRightX = 120 + width / 2 - 15 + (draw_ % 20 / 5) - 5;
				}
				if (Check(flag, WNDFLAG_LEFT_ARW))
					GameView.AddTouch(g, 1, cursorLeftX, 7 + (240 - height) / 2 + offY, apdat_.resCom_.seb[9], 3, 16); // 左／前
				if (Check(flag, WNDFLAG_RIGHT_ARW))
					GameView.AddTouch(g, 1, cursorRightX, 7 + (240 - height) / 2 + offY, apdat_.resCom_.seb[9], 1, 18); // 右／次	
			}

			// Same layout as DrawWindow2: the top is below the title band, and offY centres the
			// window vertically.
			drawWindow_tmp[WNDRET_TOP] = 120 - height / 2 + TITLE_HEIGHT + offY;
			drawWindow_tmp[WNDRET_LEFT] = 120 - width / 2;
			drawWindow_tmp[WNDRET_RIGHT] = drawWindow_tmp[WNDRET_LEFT] + width;
			drawWindow_tmp[WNDRET_BOTTOM] = drawWindow_tmp[WNDRET_TOP] + height - TITLE_HEIGHT;
			drawWindow_tmp[WNDRET_WIDTH] = drawWindow_tmp[WNDRET_RIGHT] - drawWindow_tmp[WNDRET_LEFT] + 1;
			drawWindow_tmp[WNDRET_HEIGHT] = drawWindow_tmp[WNDRET_BOTTOM] - drawWindow_tmp[WNDRET_TOP] + 1;
			drawWindow_tmp[WNDRET_BOX_LEFT] = drawWindow_tmp[WNDRET_LEFT] + sideSpace;
			drawWindow_tmp[WNDRET_BOX_RIGHT] = drawWindow_tmp[WNDRET_RIGHT] - sideSpace;
			drawWindow_tmp[WNDRET_BOX_TOP] = drawWindow_tmp[WNDRET_TOP] + topSpace;
			drawWindow_tmp[WNDRET_BOX_BOTTOM] = drawWindow_tmp[WNDRET_BOTTOM] - bottomSpace;
			drawWindow_tmp[WNDRET_BOX_WIDTH] = drawWindow_tmp[WNDRET_BOX_RIGHT] - drawWindow_tmp[WNDRET_BOX_LEFT] + 1;
			drawWindow_tmp[WNDRET_BOX_HEIGHT] = drawWindow_tmp[WNDRET_BOX_BOTTOM] - drawWindow_tmp[WNDRET_BOX_TOP] + 1;

			// The box is drawn only when WNDFLAG_BOX is set, but its coordinates are always filled
			// in.
			if (Check(flag, WNDFLAG_BOX))
				apdat_.DrawBox(g, drawWindow_tmp[WNDRET_BOX_LEFT], drawWindow_tmp[WNDRET_BOX_TOP], drawWindow_tmp[WNDRET_BOX_RIGHT], drawWindow_tmp[WNDRET_BOX_BOTTOM]);

			// This array is the shared field, not a new one.
			return (drawWindow_tmp);
		}
		
		
		/// <summary>
		/// Created on the first DrawWindow call and reused after that.
		/// </summary>
		private int[] drawWindow_tmp = null;

		public static int GetBoxHeaderY(int boxTop)
		{
			// Gives the y for a header above a box that starts at boxTop, one title height up.
			return (boxTop - TITLE_HEIGHT);
		}

		public static int GetBoxFooterY(int boxBottom)
		{
			// Gives the y just below a box's bottom edge, 4 units down.
			return (boxBottom + 4);
		}

		public static string LocalizeText(string text)
		{
			return Language.TranslateText(text, true);
		}

		public static string LocalizeText(string text, string arg)
		{
			// Translates first, then puts arg into the translated text.
			return Replace(Language.TranslateText(text, true), arg);
		}

		public static string LocalizeText(string text, long arg)
		{
			return Replace(Language.TranslateText(text, true), JString.ValueOf(arg));
		}

		public TextFormat LayoutFormat(string format)
		{
			return TextFormat.Create(format);
		}

		public TextFormat LayoutFormat(string format, Graphics g, string text, int width)
		{
			// Japanese text is never resized; the caller gets null.
			if (Language.Japanese()) return (null);

			Font font = g.GetFont(null);
			int height = font.GetHeight();
			string name = string.Empty;
			TextFormat fmt;
			int index;
			int to;
			// A given format is tried first and returned as is if the text fits the width.
			if (format != null)
			{
				// 書式を生成
				fmt = LayoutFormat(format);
				// 幅に入れば書式を返す
				if (font.StringWidth(fmt, text) <= width) return (fmt);

				// フォントサイズをデフォルト値から改めてセットする
				if (fmt.GetFont() != -1)
					height = fmt.GetFont() - 1;

				// 相対でスタイルが指定されていたら(書式にスタイルが指定されているなら)
				// そのスタイルをスケールダウンもとの大きさ(フォントサイズ以下に調整する)
				index = format.IndexOf(',');
				// Takes the second comma-separated field as the style name: "14,s,+0" gives "s".
				if (index != -1)
				{
					index += 1;
					to = format.IndexOf(',', index);
					if (to == -1) to = format.Length;
					if (index < to)
						name = StringEx.SubstringJ(format, index, to);
				}
			}

			// If the starting height is 1 or less, the loop doesn't run and null is returned.
			TextFormat subFmt = null;
			// フォントサイズを書き換えながらチェックしていく
			// ・フォントの高さ以下で調整
			// ・文字表示幅が指定した幅に収まるようにする
			for (;height > 1;height--)
			{
				// スタイルを設定
				subFmt = LayoutFormat(height + "," + name + ",+" + ((12 - height + 1) / 2));
				// Each smaller height gets the offset (12 - height + 1) / 2; for example, height
				// 10 gives "10,name,+1". The first size that fits is returned; if none fits, the
				// last one tried, height 2, is returned.
				if (font.StringWidth(subFmt, text) <= width) break;
			}
			return subFmt;
		}
		
		public static string FormatYen(string text, long value)
		{
			return FormatYen(text, value, true);
		}

		public static string FormatYen(long value, string text)
		{
			return FormatYen(text, value, true);
		}

		public static string FormatYen(long value)
		{
			return FormatYen("元", value, true);
		}

		public static string FormatYen(long value, bool comma)
		{
			return FormatYen("元", value, comma);
		}

		public static string FormatYen(long value, string text, bool comma)
		{
			return FormatYen(text, value, comma);
		}

		public static string FormatYen(string text, long value, bool comma)
		{
			// 1 in the saved currency setting means dollars; anything else uses yen, or the plain
			// unit in Japanese.
			bool enUnit = AppData.GetInstance().sysSave_.ints[22] == 1;

			// "万" amounts: 1234 in dollars gives "$123.4k", and 1234 in yen outside Japanese gives
			// "¥12,340k". In Japanese it falls through to "1,234万".
			if (text.Equals("万元") || text.Equals("万"))
			{
				if (enUnit)
					return ("$" + (comma == false ? "" + (value / 10) : Comma(value / 10)) + "." + (value % 10) + "k");
				else if (!IsJapanese())
					return ("¥" + (comma == false ? "" + (value * 10) : Comma(value * 10)) + "k");
			}
			else if (text.Equals("元"))
			{
				// Dollar amounts are divided by 100: 12345 gives "$123". In Japanese with yen it
				// falls through to "12,345元".
				if (enUnit)
					return ("$" + (comma == false ? "" + (value / 100) : Comma(value / 100)));
				else if (!IsJapanese()) return ("¥" + (comma == false ? "" + value : Comma(value)));
			}
			else if (text.Equals("\\"))
			{
				// Like "元", except that Japanese gives the amount with a backslash in front.
				if (enUnit)
					return ("$" + (comma == false ? "" + (value / 100) : Comma(value / 100)));
				else if (!IsJapanese()) return ("¥" + (comma == false ? "" + value : Comma(value)));
				else return ("\\" + (comma == false ? "" + value : Comma(value)));
			}
			// Any other unit is appended to the number; dollars are still divided by 100.
			if (enUnit)
				return ((comma == false ? "" + (value / 100) : Comma(value / 100)) + text);
			else return ((comma == false ? "" + value : Comma(value)) + text);
		}

		// 特定の単位を表記統一するときに使用する
		// ・例えば英語では日本語の「万」を「k」と表記する
		public static string FormatMoneyUnit(string text, long value)
		{
			return FormatMoneyUnit(text, value, true);
		}

		public static string FormatMoneyUnit(string text, long value, bool comma)
		{
			// Japanese keeps the given unit. Otherwise "万" becomes value*10 with "k", so 5 gives
			// "50k". Any other unit is dropped.
			if (IsJapanese())
				return (JString.ValueOf(comma == false ? "" + value : Comma(value)) + text);
			else if (text.Contains("万"))
				return ((comma == false ? "" + value * 10 : Comma(value * 10)) + "k");
			else return (JString.ValueOf(comma == false ? "" + value : Comma(value)));
		}
	}
}
