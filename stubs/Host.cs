// Stand-in for the missing engine: the console host that runs the game's frames, and the same
// driver in-process for tests.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;
using kairo.unity.form;
using kairo.unity.io;

namespace kairo.unity.ui
{
	public static class Host
	{
		/// <summary>
		/// Answers for Dialog.Show; the console host reads standard input when it is empty.
		/// </summary>
		public static Queue<string> Input = new Queue<string>();
		public static TextWriter Out = Console.Out;
		public static bool Ended;

		private static bool console_;

		/// <summary>
		/// Starts app, then runs one typed command a line from standard input until its end or
		/// until the program ends.
		/// </summary>
		public static void Run(IApplication app)
		{
			console_ = true;
			Start(app);
			string line;
			while (!Ended && (line = Console.In.ReadLine()) != null)
				Command(line);
		}

		/// <summary>
		/// Resets the engine state (keys, form stack, last frame, Http errors, input) and starts app.
		/// Numbers turn into text and back as in Java, whatever the user's locale (a minus sign
		/// other than '-' would fail JInteger.ParseInt).
		/// </summary>
		public static void Start(IApplication app)
		{
			CultureInfo.DefaultThreadCurrentCulture = CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
			Canvas.GetInstance().Reset();
			if (FormManagerBase.current_ != null)
				FormManagerBase.current_.Clear();
			Http.Reset();
			Input.Clear();
			Ended = false;
			IApplication.current_ = app;
			app.Start();
		}

		/// <summary>
		/// Runs one frame; false when no form is left (the program has ended).
		/// </summary>
		public static bool Frame()
		{
			if (Ended)
				return false;
			Canvas.GetInstance().BeginFrame();
			if (!FormManagerBase.current_.Frame())
				Ended = true;
			return !Ended;
		}

		public static bool Frames(int n)
		{
			for (int i = 0; i < n && Frame(); i++)
			{
			}
			return !Ended;
		}

		/// <summary>
		/// One frame with the keys of keyMask pressed.
		/// </summary>
		public static bool Press(int keyMask)
		{
			Canvas.GetInstance().KeyClick(keyMask);
			return Frame();
		}

		/// <summary>
		/// One typed command: a key name (fire up down left right soft1 soft2 0-9 * #) = Press and 3
		/// frames (* also stays held until the next *, so a player can keep it down); "touch X Y" = a
		/// tap and 3 frames; "wait N"; "screen"; "quit" (asks the termination dialog). False when the
		/// program has ended.
		/// </summary>
		public static bool Command(string line)
		{
			string[] a = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
			int x, y;
			if (a.Length == 0)
				return !Ended;
			int key = KeyCode(a[0]);
			if (a[0] == "touch" && a.Length == 3 && int.TryParse(a[1], out x) && int.TryParse(a[2], out y))
			{
				Canvas.GetInstance().GetSurfaceManager().Touch(x, y);
				Frames(3);
			}
			else if (a[0] == "wait" && a.Length == 2 && int.TryParse(a[1], out x))
				Frames(x);
			else if (a[0] == "screen")
				Out.Write(Screen());
			else if (a[0] == "quit")
			{
				if (FormManagerBase.current_.DoTerminationDialog())
				{
					FormManagerBase.current_.RemoveAllForms();
					Ended = true;
				}
			}
			else if (key >= 0)
			{
				if (a[0] == "*" || a[0] == "#")
					Canvas.GetInstance().held_ ^= 1 << key;
				Press(1 << key);
				Frames(3);
			}
			else
				Out.WriteLine("unknown command: " + line);
			return !Ended;
		}

		/// <summary>
		/// "[soft1] [soft2]" of the top form, then "(x,y) text" for every string the last frame
		/// drew, in drawing order; one a line.
		/// </summary>
		public static string Screen()
		{
			FormBase top = FormManagerBase.current_.GetTopForm();
			StringBuilder sb = new StringBuilder();
			sb.Append("[" + (top != null ? top.GetSoftLabel(0) : "") + "] [" + (top != null ? top.GetSoftLabel(1) : "") + "]\n");
			foreach (string t in Canvas.GetInstance().graphics_.texts_)
				sb.Append(t).Append('\n');
			return sb.ToString();
		}

		internal static string NextAnswer()
		{
			if (Input.Count > 0)
				return Input.Dequeue();
			return console_ ? Console.In.ReadLine() : null;
		}

		private static int KeyCode(string name)
		{
			switch (name)
			{
				case "*": return 10;
				case "#": return 11;
				case "left": return 16;
				case "up": return 17;
				case "right": return 18;
				case "down": return 19;
				case "fire": return 20;
				case "soft1": return 21;
				case "soft2": return 22;
			}
			return name.Length == 1 && name[0] >= '0' && name[0] <= '9' ? name[0] - '0' : -1;
		}
	}
}
