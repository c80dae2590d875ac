/*
 * Drives the program in-process through the host, as the start command does, on a fresh save
 * folder for each test. Tests run one at a time: the program keeps its state in singletons.
 */
using System;
using System.IO;
using kairo.common.cfg;
using kairo.unity.form;
using kairo.unity.ui;
using main;
using form;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace tests
{
	public abstract class GameTest : IDisposable
	{
		protected readonly string dir_;
		protected StringWriter out_ = new StringWriter();

		protected GameTest()
		{
			dir_ = Path.Combine(Path.GetTempPath(), "shoptest_" + Guid.NewGuid().ToString("N"));
			Environment.SetEnvironmentVariable("GAME_SAVE_DIR", dir_);
			Host.Out = out_;
			Config.DEBUG = Config.DEBUG_CMD = Config.DEBUG_SLOW = false;
			Config.REGIST_ENABLE = true;
			Config.APPLI_TYPE = 2;
		}

		public void Dispose()
		{
			try { Directory.Delete(dir_, true); } catch (Exception) { }
		}

		protected AppData Ap { get { return AppData.GetInstance(); } }

		protected FormBase Top { get { return FormManager.GetInstance().GetTopForm(); } }

		protected string Screen { get { return Host.Screen(); } }

		/// <summary>
		/// Starts the program and runs frames until done() holds, the program ends or maxFrames pass.
		/// </summary>
		protected bool Start(Func<bool> done, int maxFrames = 400)
		{
			Host.Start(new MainApp());
			return RunUntil(done, maxFrames);
		}

		protected bool RunUntil(Func<bool> done, int maxFrames = 400)
		{
			for (int i = 0; i < maxFrames && !done(); i++)
			{
				if (!Host.Frame())
					break;
			}
			return done();
		}

		/// <summary>
		/// Starts the program and waits for the title screen.
		/// </summary>
		protected void Boot()
		{
			Assert.True(Start(() => Top is TitleForm), "boot did not reach the title screen");
		}

		/// <summary>
		/// Boots and, as a player, starts a new game in slot 1 (the first row of a fresh title
		/// screen), waiting for the game screen.
		/// </summary>
		protected void NewGame()
		{
			Boot();
			Key("fire");
			Assert.True(RunUntil(() => Top is GameForm), "no game screen after a new game");
		}

		protected SubForm Sub { get { return Top as SubForm; } }

		protected game.TMap Town { get { return Ap.maps_[Ap.save_.ints[5]]; } }

		/// <summary>
		/// Typed commands, run without the 20 fps wait.
		/// </summary>
		protected void Key(params string[] names)
		{
			Fast(() =>
			{
				foreach (string n in names)
					Host.Command(n);
			});
		}

		/// <summary>
		/// RunUntil without the 20 fps wait.
		/// </summary>
		protected bool Play(Func<bool> done, int maxFrames = 3000)
		{
			bool r = false;
			Fast(() => r = RunUntil(done, maxFrames));
			return r;
		}

		// Runs frames as fast as they come: the game counts frames, not time.
		private void Fast(Action a)
		{
			FormManager fm = FormManager.GetInstance();
			int fps = fm.GetTargetFps();
			fm.SetTargetFps(1000);
			try { a(); }
			finally { fm.SetTargetFps(fps); }
		}

		/// <summary>
		/// The main menu (SOFT1), then row n of it and row m of its sub-menu.
		/// </summary>
		protected void Menu(int n, int m)
		{
			Key("soft1");
			for (int i = 0; i < n; i++)
				Key("down");
			Key("fire");
			for (int i = 0; i < m; i++)
				Key("down");
			Key("fire");
		}

		/// <summary>
		/// Reads every talk and event scene on top to its end.
		/// </summary>
		protected void CloseTalks()
		{
			for (int i = 0; i < 20 && Sub != null && (Sub.type_ == 0 || Sub.type_ == 6); i++)
				Key("fire");
		}

		/// <summary>
		/// Confirms the screens on top (scenes, talks, notices, newsletters) until the game screen
		/// is back.
		/// </summary>
		protected void Dismiss()
		{
			for (int i = 0; i < 40 && !(Top is GameForm); i++)
				Key("fire");
			Assert.True(Top is GameForm);
		}

		/// <summary>
		/// Dismisses the screens on top, then runs the clock from 23:00 (the shop closed) to
		/// midnight, the turn of the day and the week.
		/// </summary>
		protected void Midnight()
		{
			Dismiss();
			Ap.save_.ints[4] = 23;
			Ap.save_.ints[6] = 0;
			Assert.True(Play(() => Ap.save_.ints[4] == 0));
		}
	}
}
