// Stand-in for the missing engine: kairo.unity.ui.Canvas (key state, the frame's Graphics, the
// surface manager), the console Dialog and the application base.
using System;
using kairo.unity.surface;

namespace kairo.unity.ui
{
	/// <summary>
	/// Key bits are 1 &lt;&lt; code: digits 0-9, * 10, # 11, LEFT 16, UP 17, RIGHT 18, DOWN 19,
	/// FIRE 20, SOFT1 21, SOFT2 22. A key pressed by the host (or KeyClick) is held for the next
	/// frame only: held, pulse and repeat (the same as pulse) on that frame. Keys in held_ stay held
	/// every frame.
	/// </summary>
	public class Canvas
	{
		public const int K_LEFT = 1 << 16, K_UP = 1 << 17, K_RIGHT = 1 << 18, K_DOWN = 1 << 19, K_FIRE = 1 << 20;

		private static Canvas instance_;
		// Keys pressed for the next frame.
		private int next_;
		// Keys the host keeps held down (the * key between two presses).
		internal int held_;
		private int state_, pulse_;
		private SurfaceManagerBase surface_;
		internal Graphics graphics_ = new Graphics();

		public static Canvas GetInstance()
		{
			if (instance_ == null)
				instance_ = new Canvas();
			return instance_;
		}

		// Host: starts a frame with the keys pressed since the last one.
		internal void BeginFrame()
		{
			state_ = next_ | held_;
			pulse_ = next_;
			next_ = 0;
		}

		internal void Reset()
		{
			next_ = held_ = state_ = pulse_ = 0;
			graphics_.Reset();
		}

		public bool CheckKeyState(int mask)
		{
			return (state_ & mask) != 0;
		}

		public bool CheckKeyPulse(int mask)
		{
			return (pulse_ & mask) != 0;
		}

		public bool CheckKeyRepeat(int mask)
		{
			return (pulse_ & mask) != 0;
		}

		/// <summary>
		/// Keys held now stop counting (no pulse, repeat or held) for the rest of this frame.
		/// </summary>
		public void DecideKeyState()
		{
			state_ = pulse_ = 0;
		}

		public int GetKeypadState()
		{
			return state_;
		}

		// No auto-repeat here: repeat is the press itself.
		public void SetKeyRepeatInterval(int frames)
		{
		}

		public void SetKeyDoubleInterval(int frames)
		{
		}

		/// <summary>
		/// A press of mask on the next frame.
		/// </summary>
		public void KeyClick(int mask)
		{
			next_ |= mask;
		}

		public void SetLinearFilterEnable(bool on)
		{
		}

		/// <summary>
		/// Shows the text (to Host.Out).
		/// </summary>
		public void ImeOnBlock(string text, int a, int b)
		{
			Host.Out.WriteLine(text);
		}

		public SurfaceManagerBase GetSurfaceManager()
		{
			return surface_;
		}

		internal void SetSurfaceManager(SurfaceManagerBase man)
		{
			surface_ = man;
		}

		public static void OpenBrowser(string url)
		{
			Host.Out.WriteLine("[browser] " + url);
		}

		public static void Vibrator(int ms)
		{
		}
	}

	/// <summary>
	/// Prints "[title] text" to Host.Out. Type 3 (yes/no) takes the next answer line: "no" gives 5,
	/// any other line or none gives 4 (the first button, yes). Other types read nothing and give 4.
	/// </summary>
	public class Dialog
	{
		private int type_;
		private string title_;
		private string text_ = "";

		public Dialog(int type, string title)
		{
			type_ = type;
			title_ = title;
		}

		public void SetText(string text)
		{
			text_ = text;
		}

		public int Show()
		{
			Host.Out.WriteLine("[" + title_ + "] " + text_);
			if (type_ != 3)
				return 4;
			string line = Host.NextAnswer();
			return line != null && line.Trim() == "no" ? 5 : 4;
		}
	}

	/// <summary>
	/// Nothing here throws it; SpForm's error report asks a caught one for its status.
	/// </summary>
	public class UIException : Exception
	{
		public int GetStatus()
		{
			return 0;
		}
	}

	public abstract class IApplication
	{
		// Host.Start makes the app it starts current.
		internal static IApplication current_;

		public static IApplication GetCurrentApp()
		{
			return current_;
		}

		public virtual bool Focus()
		{
			return true;
		}

		/// <summary>
		/// Builds the game's objects and pushes the first form (called by Host.Start).
		/// </summary>
		public abstract void Start();
	}
}
