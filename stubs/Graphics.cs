// Stand-in for the missing engine: kairo.unity.ui drawing. Graphics records only the text drawn in
// a frame, at origin-translated positions; images, rectangles, lines and clips draw nothing.
// Font: 6 px per half-width character, 12 px per full-width one, height 12.
using System.Collections.Generic;
using System.Text.RegularExpressions;

namespace kairo.unity.ui
{
	public class Graphics
	{
		private int originX_, originY_;
		// "(x,y) text" per string drawn since the frame started, in drawing order.
		internal List<string> texts_ = new List<string>();

		internal Graphics()
		{
		}

		// Restarts the frame record.
		internal void Reset()
		{
			texts_.Clear();
			originX_ = 0;
			originY_ = 0;
		}

		public static int GetColorOfRGB(int r, int g, int b)
		{
			return ((r & 0xff) << 16) | ((g & 0xff) << 8) | (b & 0xff);
		}

		public void SetColor(int color)
		{
		}

		public void SetColor(int r, int g, int b)
		{
		}

		public void FillRect(int x, int y, int w, int h)
		{
		}

		public void DrawRect(int x, int y, int w, int h)
		{
		}

		public void DrawLine(int x1, int y1, int x2, int y2, float width)
		{
		}

		public void DrawString(string s, int x, int y)
		{
			DrawString(s, x, y, 0);
		}

		/// <summary>
		/// Anchor bits: 2 = centred on x, 4 = right edge at x, otherwise left edge at x; y is the top.
		/// </summary>
		public void DrawString(string s, int x, int y, int anchor)
		{
			// An empty string shows nothing and is not recorded.
			if (s.Length == 0)
				return;
			int w = Font.Width(s);
			if ((anchor & 2) != 0)
				x -= w / 2;
			else if ((anchor & 4) != 0)
				x -= w;
			texts_.Add("(" + (originX_ + x) + "," + (originY_ + y) + ") " + s);
		}

		public void DrawString(int value, int x, int y, int anchor)
		{
			DrawString(value.ToString(), x, y, anchor);
		}

		public void DrawString(TextFormat fmt, string s, int x, int y)
		{
			DrawString(s, x, y, 0);
		}

		/// <summary>
		/// Text in the current colour with an outline colour.
		/// </summary>
		public void DrawStringBold(string s, int x, int y, int outlineColor, int anchor)
		{
			DrawString(s, x, y, anchor);
		}

		public void DrawImage(Image img, int x, int y)
		{
		}

		public void SetClip(int x, int y, int w, int h)
		{
		}

		public void ClearClip()
		{
		}

		public int GetOriginX()
		{
			return originX_;
		}

		public int GetOriginY()
		{
			return originY_;
		}

		public void SetOrigin(int x, int y)
		{
			originX_ = x;
			originY_ = y;
		}

		public Font GetFont(TextFormat fmt)
		{
			return Font.default_;
		}

		public void SetRenderMode(int mode, int a, int b)
		{
		}

		public void SetSharpnessEnable(bool on, int a, int b, int c)
		{
		}

		public void SetSharpnessEnable(bool on)
		{
		}
	}

	public class Font
	{
		internal static readonly Font default_ = new Font();
		internal const int HEIGHT = 12;

		private Font()
		{
		}

		internal static int Width(char c)
		{
			return c < 0x100 || (c >= 0xff61 && c <= 0xff9f) ? 6 : 12;
		}

		internal static int Width(string s)
		{
			int w = 0;
			foreach (char c in s)
				w += Width(c);
			return w;
		}

		public int StringWidth(string s)
		{
			return Width(s);
		}

		public int StringWidth(TextFormat fmt, string s)
		{
			return Width(s);
		}

		public int StringWidthF(string s)
		{
			return Width(s);
		}

		public int GetHeight()
		{
			return HEIGHT;
		}
	}

	/// <summary>
	/// A text format "size,style,+offset", e.g. "14,s,+0".
	/// </summary>
	public class TextFormat
	{
		private int font_ = -1;

		private TextFormat()
		{
		}

		public static TextFormat Create(string format)
		{
			TextFormat f = new TextFormat();
			string size = format.Split(',')[0];
			if (Regex.IsMatch(size, "^[0-9]+$"))
				f.font_ = int.Parse(size);
			return f;
		}

		/// <summary>
		/// The size given in the format, -1 when absent.
		/// </summary>
		public int GetFont()
		{
			return font_;
		}
	}

	/// <summary>
	/// Wrapped text in a w×h box (no wrap when the width is 0). &lt;co=RRGGBB&gt; and &lt;/co&gt; are
	/// dropped; &lt;br&gt; and \n break lines. Lines are 12 px plus the line space apart; a line
	/// past the box height is not drawn (the first always is). An instance reveals its text like a
	/// typewriter, 2 characters per Frame(). Colours draw nothing.
	/// </summary>
	public class TextLayout
	{
		private const int STEP = 2;
		private int w_, h_, lineSpace_;
		private string text_ = "";
		private int shown_;

		public TextLayout()
		{
		}

		public void SetSize(int w, int h)
		{
			w_ = w;
			h_ = h;
		}

		public void SetLineSpace(int px)
		{
			lineSpace_ = px;
		}

		public void SetText(string s)
		{
			text_ = Plain(s);
			shown_ = 0;
		}

		public void Frame()
		{
			shown_ = System.Math.Min(shown_ + STEP, text_.Length);
		}

		public bool IsEnd()
		{
			return shown_ >= text_.Length;
		}

		public void Flush()
		{
			shown_ = text_.Length;
		}

		public void Draw(Graphics g, int x, int y)
		{
			Draw(g, x, y, 0);
		}

		/// <summary>
		/// Draws the revealed lines from line offset / (12 + line space) on.
		/// </summary>
		public void Draw(Graphics g, int x, int y, int offset)
		{
			DrawLines(g, Wrap(text_.Substring(0, shown_), w_), offset / (Font.HEIGHT + lineSpace_), x, y, h_, lineSpace_, 0);
		}

		/// <summary>
		/// Unwrapped lines, anchored at x as in Graphics.DrawString.
		/// </summary>
		public static void Draw(Graphics g, string text, int x, int y, int color, int anchor)
		{
			Draw(g, text, x, y, 0, int.MaxValue, color, 0, anchor);
		}

		/// <summary>
		/// Wraps inside w×h; align 2 centres each line in the box, 4 puts it at the right edge.
		/// </summary>
		public static void Draw(Graphics g, string text, int x, int y, int w, int h, int color, int lineSpace, int align)
		{
			int ax = (align & 2) != 0 ? x + w / 2 : (align & 4) != 0 ? x + w : x;
			DrawLines(g, Wrap(Plain(text), w), 0, ax, y, h, lineSpace, align);
		}

		// lines from first on, the first at y; a line past the height h is not drawn.
		private static void DrawLines(Graphics g, List<string> lines, int first, int x, int y, int h, int lineSpace, int anchor)
		{
			for (int i = first; i < lines.Count; i++)
			{
				int ly = (i - first) * (Font.HEIGHT + lineSpace);
				if (i > first && ly + Font.HEIGHT > h)
					break;
				g.DrawString(lines[i], x, y + ly, anchor);
			}
		}

		// Markup dropped, line breaks as '\n'.
		private static string Plain(string s)
		{
			s = Regex.Replace(s ?? "", "<co=[0-9A-Fa-f]{6}>|</co>", "");
			return s.Replace("<br>", "\n").Replace("\r", "");
		}

		private static List<string> Wrap(string s, int w)
		{
			List<string> lines = new List<string>();
			string line = "";
			int lw = 0;
			foreach (char c in s)
			{
				if (c == '\n')
				{
					lines.Add(line);
					line = "";
					lw = 0;
					continue;
				}
				int cw = Font.Width(c);
				if (w > 0 && lw + cw > w && line.Length > 0)
				{
					lines.Add(line);
					line = "";
					lw = 0;
				}
				line += c;
				lw += cw;
			}
			lines.Add(line);
			return lines;
		}
	}
}
