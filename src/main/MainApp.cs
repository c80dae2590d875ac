/*
 * The program's start class. Main hands it to the host, which calls Start: a fresh AppData, the
 * surface manager with its view, and BootForm as the first form.
 */
using kairo.unity.ui;
using form;
using surface;

namespace main
{
	/// <summary>
	/// アプリケーション.
	/// </summary>
	public class MainApp : IApplication
	{
		public static void Main(string[] args)
		{
			Host.Run(new MainApp());
		}

		public override void Start()
		{
			// 起動ごとに新しいデータ
			AppData.instance_ = new AppData();
			new SurfaceManager();
			FormManager.GetInstance().Push(new BootForm());
		}
	}
}
