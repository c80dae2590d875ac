// Stand-in for the missing engine: kairo.unity.surface (touch option holders and the surface
// manager hooks the host calls).
using kairo.unity.ui;

namespace kairo.unity.surface
{
	/// <summary>
	/// Plain holder of a touch area's options, read by the game's GameView (margin, drag range,
	/// extended value); the values given to Create and the flag are not read.
	/// </summary>
	public class TouchOption
	{
		public int[] drag_;
		public int[] margin_;
		public int extendValues_;

		public static TouchOption Create(params int[] v)
		{
			return new TouchOption();
		}

		/// <summary>
		/// A drag range (x, y, w, h, a, b) in absolute coordinates.
		/// </summary>
		public static TouchOption Drag(int x, int y, int w, int h, int a, int b)
		{
			TouchOption o = new TouchOption();
			o.drag_ = new int[] { x, y, w, h, a, b };
			return o;
		}

		public TouchOption Margin(int a, int b, int c, int d)
		{
			margin_ = new int[] { a, b, c, d };
			return this;
		}

		public TouchOption ExtendValues(int v)
		{
			extendValues_ = v;
			return this;
		}

		public TouchOption Flag(int f)
		{
			return this;
		}
	}

	public class TouchEvent
	{
	}

	public class TouchEffectManager
	{
		private static TouchEffectManager instance_;

		public static TouchEffectManager GetInstance()
		{
			if (instance_ == null)
				instance_ = new TouchEffectManager();
			return instance_;
		}

		public void RemoveSurface(object surface)
		{
		}
	}

	/// <summary>
	/// Constructing one registers it as Canvas.GetInstance().GetSurfaceManager(). The host calls
	/// BeginFrame() before each frame's drawing and Touch(x, y) for a tap.
	/// </summary>
	public class SurfaceManagerBase
	{
		public SurfaceManagerBase()
		{
			Canvas.GetInstance().SetSurfaceManager(this);
		}

		public void CheckScreenRotation()
		{
		}

		public virtual void BeginFrame()
		{
		}

		/// <summary>
		/// A tap at (x, y); true when something took it.
		/// </summary>
		public virtual bool Touch(int x, int y)
		{
			return false;
		}
	}
}
