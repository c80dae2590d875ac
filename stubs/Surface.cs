// Stand-in for the missing engine: kairo.unity.surface (touch option holders and the surface
// manager hooks the host calls, the touch effect manager's surfaces).
using System.Collections.Generic;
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

	/// <summary>
	/// Counts the registrations of each surface that shows touch effects: a form adds the view in
	/// Init and removes it in Finish, so it stays registered while any form holds it. Effects draw
	/// nothing here.
	/// </summary>
	public class TouchEffectManager
	{
		private static TouchEffectManager instance_;

		private readonly Dictionary<object, int> surfaces_ = new Dictionary<object, int>();

		public static TouchEffectManager GetInstance()
		{
			if (instance_ == null)
				instance_ = new TouchEffectManager();
			return instance_;
		}

		public void AddSurface(object surface)
		{
			surfaces_[surface] = HasSurface(surface) ? surfaces_[surface] + 1 : 1;
		}

		public void RemoveSurface(object surface)
		{
			if (HasSurface(surface) && --surfaces_[surface] == 0)
				surfaces_.Remove(surface);
		}

		public bool HasSurface(object surface)
		{
			return surfaces_.ContainsKey(surface);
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
