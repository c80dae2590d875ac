/*
 * Base screen that places text by measured string width and, on close, disposes its image
 * resources and clears their references.
 */
namespace form
{
	using System;
	using kairo.unity.ui;
	
	/// <summary>
	/// サブフォーム定義スーパークラス.
	/// </summary>
	public partial class SubForm : MyFormBase {

		private void DrawStringR(Graphics g, String str, int right, int top) {
			Font font = g.GetFont(null);
			// Text starts its own width left of the right edge, so right 200 and width 50 draw
			// from x 150.
			g.DrawString(str, right - font.StringWidth(str), top);
		}
		private void DrawStringC(Graphics g, String str, int center, int top) {
			Font font = g.GetFont(null);
			// Integer halving truncates, so width 51 shifts the text 25 left of centre.
			g.DrawString(str, center - font.StringWidth(str) / 2, top);
		}


		// 解放
		public override bool Finish() {
			if (resEvents_ != null) {
				// Null slots are skipped, but every slot is still cleared.
				for (int i=resEvents_.Length-1; i>=0; --i) {
					if (resEvents_[i] != null) resEvents_[i].Dispose();
					resEvents_[i] = null;
				}
				resEvents_ = null;
			}
			if (resEsObj_ != null) resEsObj_.Dispose();
			resEsObj_ = null;
			if (resEsView_ != null) resEsView_.Dispose();
			resEsView_ = null;
			if (resEsCom_ != null) resEsCom_.Dispose();
			resEsCom_ = null;
			return true;
		}
		// 一時停止復旧
		public override bool Resume() {
			return true;
		}
	}
}
