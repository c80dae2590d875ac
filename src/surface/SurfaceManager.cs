/*
 * The game's surface manager. Building one makes the game view and the pad that every form picks
 * up in MyFormBase.Init, and registers it with the canvas; the host's frame start and taps are
 * passed on to the view.
 */
using kairo.unity.surface;

namespace surface
{
	public class SurfaceManager : SurfaceManagerBase
	{
		public static GameView view_;
		public static GamePad gpad_;

		public SurfaceManager() : base()
		{
			view_ = new GameView();
			gpad_ = new GamePad();
		}

		public override void BeginFrame()
		{
			view_.BeginFrame();
		}

		public override bool Touch(int x, int y)
		{
			return view_.Touch(x, y);
		}
	}
}
