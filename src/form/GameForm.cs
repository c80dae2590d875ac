/*
 * Game screen (form id 2). AppData creates it at start, before any game is loaded, because every
 * SubForm calls ResetDrag on it. This part holds the members other classes call; the screen, the
 * shop day, the town and the terms are added in GameForm.*.cs.
 */
namespace form
{
	/// <summary>
	/// ゲーム画面.
	/// </summary>
	public partial class GameForm : MyFormBase
	{
		/// <summary>
		/// workers_[1] slots that can take a plan; the worker-plan screen pages through it.
		/// </summary>
		public static int[] staffPlanSlot_ = new int[0];

		/// <summary>
		/// Last drawn HUD values; -1 forces a redraw.
		/// </summary>
		public int offYear_ = -1, offMonth_ = -1, offHour_ = -1, offMoney_ = -1, offSeason_ = -1;

		public GameForm() : base(2)
		{
		}

		// ドラッグ中止 (while a SubForm is on top)
		public void ResetDrag()
		{
			// completed under the issue for the game screen
		}

		// オフスクリーン再生成 (after the quality setting changes)
		public void ResetOffscreen()
		{
			// completed under the issue for the game screen
		}

		// スクリプト実行 (SearchEvent format); ev is null for a rack's script.
		public void ExecSearchEventScript(int[][] script, game.Human who, data.SearchEvent ev)
		{
			// completed under the issue for the town and search events
		}

		// 店舗表示切替 (0 = shop)
		public void ChangeShopMode(int mode)
		{
			// completed under the issue for the game screen
		}

		// 在庫が売れた演出
		public void StartStockSellEffect(int itemNo, int num)
		{
			// completed under the issue for the shop day
		}
	}
}
