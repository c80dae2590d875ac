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
using game;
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
		}

		public void Dispose()
		{
			try { Directory.Delete(dir_, true); } catch (Exception) { }
		}

		protected AppData Ap { get { return AppData.GetInstance(); } }

		protected FormBase Top { get { return FormManager.GetInstance().GetTopForm(); } }

		protected string Screen { get { return Host.Screen(); } }

		protected SubForm Sub { get { return Top as SubForm; } }

		/// <summary>
		/// The town of the shop.
		/// </summary>
		protected TMap Town { get { return Ap.maps_[Ap.save_.ints[5]]; } }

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
		/// RunUntil without the 20 fps wait (the clock and the visits of the game screen).
		/// </summary>
		protected bool Play(Func<bool> done, int maxFrames = 3000)
		{
			FormManager fm = FormManager.GetInstance();
			fm.SetTargetFps(1000);
			try { return RunUntil(done, maxFrames); }
			finally { fm.SetTargetFps(20); }
		}

		/// <summary>
		/// Confirms the screens on top (talks, event scenes, newsletters, notices, the score) until
		/// the game screen is back.
		/// </summary>
		protected void CloseAll()
		{
			Assert.True(Play(() => { if (Top is GameForm) return true; Host.Press(1 << 20); return false; }));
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

		protected void Key(params string[] names)
		{
			foreach (string n in names)
				Host.Command(n);
		}
	}
}
