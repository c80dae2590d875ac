/*
 * A single shared manager paces the game loop. Each Updated call waits until 1000 / tagFps_ ms
 * have passed since the previous frame, then counts frames into a once-per-second fps figure
 * before the base update runs. PreUpdate compares the top form with the previous frame's, so a
 * SubForm can be held, or can stamp touchInvalidTime_, when its character or predecessor changes.
 */
using System;
using java;
using java.util;
using java.lang;

using kairo.common.cfg;
using kairo.unity.form;
using kairo.unity.io;
using kairo.unity.ui;
using kairo.unity.surface;
using kairo.unity.util;

using main;

namespace form
{
	public class FormManager : FormManagerBase
	{
		private static FormManager		instance_;
		private long					oldTime_;
		private long					fpsTime_;
		private bool					fpsUnlimited_;
		private int						tagFps_;
		private int						fps_;
		private int						frameCount_;
		
		internal FormManager() : base()
		{
			// Seeds the frame timer so the first Updated waits a full frame.
			oldTime_ = JSystem.CurrentTimeMillis();
			this.SetTargetFps(20);
			this.fps_ = 1;
			lastTopFormId_ = -1;
			lastTopFormType_ = -1;
		}
		
		public static FormManager GetInstance()
		{
			if (instance_ == null)
			{
				instance_ = new FormManager();
			}
			return instance_;
		}
		
		public override void Resume()
		{
			base.Resume();
		}
		
		private int vibeTime_;
		private int vibeFlag_;
		private int lastTopFormId_;
		private int lastTopFormType_;
		private int lastTopFormChara_;

		protected override void PreUpdate()
		{
			base.PreUpdate();
			FormBase form = GetTopForm();
			// A form with id 4 is cast to SubForm. A type 0 SubForm that stays on top but switches
			// humanCharaIndex_ gets wait_ set to 5, and one that follows a form with id 2 stamps
			// touchInvalidTime_.
			if (form.GetId() == 4)
			{
				SubForm subForm = (SubForm)form;
				if (form.GetId() == lastTopFormId_
					&& subForm.type_ == 0
					&& subForm.type_ == lastTopFormType_
					&& subForm.humanCharaIndex_ != lastTopFormChara_)
				{
					subForm.wait_ = 5;
				}
				if (lastTopFormId_ == 2 && subForm.type_ == 0)
				{
					subForm.touchInvalidTime_ = JSystem.CurrentTimeMillis();
				}
				lastTopFormType_ = subForm.type_;
				lastTopFormChara_ = subForm.humanCharaIndex_;
			}
			// lastTopFormId_ is updated for every form, but type and character only for SubForms;
			// it starts at -1, so the first frame matches nothing.
			lastTopFormId_ = form.GetId();
		}
		
		public int loopCounter_;
		
		protected override void Updated()
		{
			AppData apdat = AppData.GetInstance();
			int fps = tagFps_;
			// * デバッグ
			if (Config.DEBUG_SLOW && Canvas.GetInstance().CheckKeyState(1024))
			{
				fps = 1;
			}
			// tagFps_ is the target plus 1, so a target of 20 gives 1000 / 21 = 47 ms per frame,
			// and the debug rate of 1 gives 1000 ms.
			int delta = 1000 / fps;
			if (!fpsUnlimited_)
			{
				try
				{
					Canvas canvas = Canvas.GetInstance();
					SurfaceManagerBase man = canvas.GetSurfaceManager();
					// Spins until delta has elapsed and keeps handling screen rotation while
					// waiting; it leaves early if the clock goes backwards, and any exception from
					// the wait is ignored.
					while ((0 <= JSystem.CurrentTimeMillis() - oldTime_) && (JSystem.CurrentTimeMillis() - oldTime_ < delta))
					{
						JThread.Sleep(0);
						man.CheckScreenRotation();
					}
				} catch (Exception)
				{
				}
			}
			this.oldTime_ = JSystem.CurrentTimeMillis();
			// fps_ holds the frames counted over the last second and is never below 1.
			if (JSystem.CurrentTimeMillis() - this.fpsTime_ >= 1000)
			{
				fps_ = frameCount_;
				if (fps_ <= 0)
				{
					fps_ = 1;
				}
				frameCount_ = 0;
				this.fpsTime_ = JSystem.CurrentTimeMillis();
			} else
			{
				frameCount_++;
			}
			// The modulo wraps to 0 before int.MaxValue: from int.MaxValue - 1 the result is 0, so
			// the counter never overflows.
			loopCounter_ = ((loopCounter_ + 1) % int.MaxValue);
			base.Updated();
		}
		protected override void PreDraw()
		{
			base.PreDraw();
		}
		protected override void Drawn()
		{
			base.Drawn();
		}
		
		public int GetFps()
		{
			return fps_;
		}
		
		public void StartVibrator(int ms)
		{
			Canvas.Vibrator(ms);
		}
		public void StopVibrator()
		{
			vibeFlag_ = 0;
		}
		
		/// <summary>
		/// Stores one above the requested rate; GetTargetFps subtracts it back.
		/// </summary>
		public void SetTargetFps(int fps)
		{
			this.tagFps_ = fps + 1;
		}

		public int GetTargetFps()
		{
			return this.tagFps_ - 1;
		}
		
		private int selectKeyWait_;
		
		protected override bool DoTerminationDialog()
		{
			Dialog dialog = new Dialog(3, "确认");
			dialog.SetText("结束游戏");
			// Returns true only when Show returns 4.
			if (dialog.Show() == 4)
			{
				return true;
			}
			return false;
		}
		
	}
}
