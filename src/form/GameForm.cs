/*
 * Game screen (form id 2). AppData creates it at start, before any game is loaded, because every
 * SubForm calls ResetDrag on it. This part holds the members other classes call, the controls, the
 * HUD and the two views (the shop and the town); the clock, the shop day and the customers are in
 * GameForm.Day.cs, the town in GameForm.Town.cs, the turn of the week in GameForm.Term.cs.
 * Controls: SOFT1 the main menu, SOFT2 shop/town view; in the shop the arrows move a cursor over
 * the rack spots and FIRE opens rack setup (empty spot) or rack info; in the town the arrows pick
 * an outside worker and FIRE opens the worker's plan; 1 adds goods, 2 the handled goods, 3 the map
 * info, 9 the debug screen (Config.DEBUG_CMD).
 */
using System;
using java.util;
using kairo.common.cfg;
using kairo.unity.ui;
using kairo.unity.util;
using main;
using game;
using data;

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

		// ソフトラベル (AppData.softLabels_): メニュー, 街へ, 店へ
		private const int LABEL_MENU = 1;
		private const int LABEL_TOWN = 2;
		private const int LABEL_SHOP = 4;

		// HUD の高さ
		private const int HUD_HEIGHT = 30;

		// 表示: 0 店内, 1 街
		private int shopMode_;

		// カーソル: racks_ の位置と staffPlanSlot_ の番号
		private int cursor_;
		private int staffCursor_;

		// カメラ (店内のピクセル) とその行き先
		private int camX_, camY_, camToX_, camToY_;

		// HUD の文字列 (off*_ が変わったら作り直す)
		private string hudDate_, hudHour_, hudMoney_;

		// 在庫が減った演出: 品物, 数, 残りフレーム
		private int stockSellItem_, stockSellNum_, stockSellWait_;

		public GameForm() : base(2)
		{
		}

		public override bool Init()
		{
			base.Init();
			cursor_ = 0;
			staffCursor_ = 0;
			comeWait_ = 0;
			ChangeShopMode(0);
			ResetDrag();
			return true;
		}

		/// <summary>
		/// The screens opened from here may have changed the outside staff: list them again.
		/// </summary>
		public override bool Resume()
		{
			base.Resume();
			ChangeShopMode(shopMode_);
			return true;
		}

		/// <summary>
		/// The game screen is only left by ending the program: the interrupt save.
		/// </summary>
		public override bool Finish()
		{
			base.Finish();
			try
			{
				apdat_.SaveGame(true);
			}
			catch (Exception e)
			{
				if (Config.PRINT)
					Log.Info(e);
			}
			return true;
		}

		// ドラッグ中止 (while a SubForm is on top): the camera stops sliding and stands at its goal.
		public void ResetDrag()
		{
			camX_ = camToX_;
			camY_ = camToY_;
		}

		// オフスクリーン再生成 (after the quality setting changes): the HUD texts are made again.
		public void ResetOffscreen()
		{
			offYear_ = offMonth_ = offHour_ = offMoney_ = offSeason_ = -1;
		}

		// 店舗表示切替 (0 = shop, 1 = town)
		public void ChangeShopMode(int mode)
		{
			shopMode_ = mode;
			SetSoftLabel(AppData.softLabels_[LABEL_MENU], AppData.softLabels_[mode == 0 ? LABEL_TOWN : LABEL_SHOP]);
			// 外勤スタッフの一覧
			Vector slots = new Vector();
			for (int i = 0; i < apdat_.workers_[1].Length; i++)
			{
				if (apdat_.workers_[1][i] != null)
					slots.AddElement(new java.lang.JInteger(i));
			}
			staffPlanSlot_ = apdat_.IntegerVectorToIntAry(slots);
			staffCursor_ = AppData.Clamp(staffCursor_, 0, AppData.ClampMin(staffPlanSlot_.Length - 1, 0));
		}

		// 在庫が売れた演出
		public void StartStockSellEffect(int itemNo, int num)
		{
			stockSellItem_ = itemNo;
			stockSellNum_ = num;
			stockSellWait_ = apdat_.saleCommodityWait_;
		}

		//========================================================================
		//							操作
		//========================================================================

		public override bool Update()
		{
			base.Update();
			if (apdat_.IsPushSoftLabel(LABEL_MENU))
				return base.Push(new SubForm(2, 4, 0));
			if (apdat_.IsPushSoftLabel(LABEL_TOWN) || apdat_.IsPushSoftLabel(LABEL_SHOP))
				ChangeShopMode(1 - shopMode_);
			for (int k = 0; k < 4; k++)
			{
				if (canvas_.CheckKeyRepeat(Canvas.K_LEFT << k))
					MoveCursor((k + 3) % 4);
			}
			if (canvas_.CheckKeyPulse(Canvas.K_FIRE))
			{
				SubForm f = shopMode_ == 0 ? MakeRackForm() : MakePlanForm();
				if (f != null)
					return base.Push(f);
			}
			if (canvas_.CheckKeyPulse(1 << 1) || canvas_.CheckKeyPulse(1 << 2))
			{
				SubForm f = MakeCommodityForm(canvas_.CheckKeyPulse(1 << 1));
				if (f != null)
					return base.Push(f);
			}
			if (canvas_.CheckKeyPulse(1 << 3))
			{
				SubForm f = new SubForm(SubForm.TYPE_MAP_INFO);
				f.removalTowns_ = new int[] { apdat_.save_.ints[5] };
				return base.Push(f);
			}
			if (Config.DEBUG_CMD && canvas_.CheckKeyPulse(1 << 9))
				return base.Push(new DebugForm());

			UpdateTown(UpdateDay());
			UpdateEffects();
			return true;
		}

		/// <summary>
		/// An arrow (Human.DIR_*): in the shop the nearest rack spot that way along the cell axes,
		/// in the town the previous (up, left) or next outside worker.
		/// </summary>
		private void MoveCursor(int dir)
		{
			if (shopMode_ != 0)
			{
				if (staffPlanSlot_.Length > 0)
				{
					int d = (dir == Human.DIR_UP || dir == Human.DIR_LEFT) ? -1 : 1;
					staffCursor_ = (staffCursor_ + d + staffPlanSlot_.Length) % staffPlanSlot_.Length;
				}
				return;
			}
			int[][] racks = apdat_.racks_;
			int[] step = AppData.DIR_STEP[dir];
			int best = -1;
			int bestDist = int.MaxValue;
			for (int i = 0; i < racks.Length; i++)
			{
				int dx = racks[i][0] - racks[cursor_][0];
				int dy = racks[i][1] - racks[cursor_][1];
				int along = dx * step[0] + dy * step[1];
				int dist = along + 2 * Math.Abs(dx * step[1] + dy * step[0]);
				if (0 < along && dist < bestDist)
				{
					best = i;
					bestDist = dist;
				}
			}
			if (best != -1)
				cursor_ = best;
		}

		// 棚の設置 (空き) か棚の情報
		private SubForm MakeRackForm()
		{
			int[] rack = apdat_.racks_[cursor_];
			SubForm f = new SubForm(rack[2] == -1 ? SubForm.TYPE_RACK_SETUP : SubForm.TYPE_RACK_INFO);
			f.rackX_ = rack[0];
			f.rackY_ = rack[1];
			return f;
		}

		// 外勤スタッフの計画 (no form without outside staff)
		private SubForm MakePlanForm()
		{
			if (staffPlanSlot_.Length == 0)
				return null;
			SubForm f = new SubForm(SubForm.TYPE_WORKER_PLAN);
			f.page_ = staffCursor_;
			f.human_ = apdat_.workers_[1][staffPlanSlot_[staffCursor_]];
			return f;
		}

		/// <summary>
		/// Goods to add (found commodities not yet handled) or the handled goods (slots_); no form
		/// when there are none.
		/// </summary>
		private SubForm MakeCommodityForm(bool add)
		{
			Vector items = new Vector();
			if (add)
			{
				for (int i = 0; i < apdat_.itemData_.Length; i++)
				{
					if (apdat_.findItems_[i] && apdat_.itemData_[i].type_ == Item.TYPE_COMMODITY && !IsHandled(i))
						items.AddElement(new java.lang.JInteger(i));
				}
			}
			else
			{
				for (int i = 0; i < apdat_.slots_.Size(); i++)
					items.AddElement(new java.lang.JInteger(((int[])apdat_.slots_.ElementAt(i))[0]));
			}
			if (items.Size() == 0)
				return null;
			SubForm f = new SubForm(add ? SubForm.TYPE_COMMODITY_ADD : SubForm.TYPE_COMMODITY_INFO);
			f.items_ = apdat_.IntegerVectorToIntAry(items);
			return f;
		}

		private bool IsHandled(int itemNo)
		{
			for (int i = 0; i < apdat_.slots_.Size(); i++)
			{
				if (((int[])apdat_.slots_.ElementAt(i))[0] == itemNo)
					return true;
			}
			return false;
		}

		/// <summary>
		/// The floating numbers rise and fade, the sale and stock notices count down, the first
		/// popup notice shows its time, and the camera slides to the cursor.
		/// </summary>
		private void UpdateEffects()
		{
			Vector effects = apdat_.effects_;
			for (int i = effects.Size() - 1; i >= 0; i--)
			{
				int[] e = (int[])effects.ElementAt(i);
				e[2]--;
				if (--e[4] <= 0)
					effects.RemoveElementAt(i);
			}
			apdat_.saleCommodityWait_ = AppData.ClampMin(apdat_.saleCommodityWait_ - 1, 0);
			stockSellWait_ = AppData.ClampMin(stockSellWait_ - 1, 0);
			if (apdat_.popupMessages_.Size() > 0)
			{
				object[] p = (object[])apdat_.popupMessages_.ElementAt(0);
				p[4] = (int)p[4] - 1;
				if ((int)p[4] <= 0)
					apdat_.popupMessages_.RemoveElementAt(0);
			}
			// カメラ: the cursor's spot in the middle of the view under the HUD
			int[] center = apdat_.GetShopCellCenter(apdat_.racks_[cursor_][0], apdat_.racks_[cursor_][1]);
			camToX_ = AppData.Clamp(center[0] - view_.GetGameWidth() / 2, 0, AppData.ClampMin(apdat_.shopMap_.boardX_ - view_.GetGameWidth(), 0));
			camToY_ = AppData.Clamp(center[1] - (view_.GetGameHeight() + HUD_HEIGHT) / 2, -HUD_HEIGHT, AppData.ClampMin(apdat_.shopMap_.boardY_ - view_.GetGameHeight(), -HUD_HEIGHT));
			camX_ = camToX_ - (camToX_ - camX_) * 3 / 4;
			camY_ = camToY_ - (camToY_ - camY_) * 3 / 4;
		}

		//========================================================================
		//							描画
		//========================================================================

		public override void Draw(Graphics g)
		{
			base.Draw(g);
			g.SetColor(Graphics.GetColorOfRGB(40, 40, 40));
			g.FillRect(0, 0, view_.GetGameWidth(), view_.GetGameHeight());
			if (shopMode_ == 0)
				DrawShop(g);
			else
				DrawTown(g);
			// お知らせ
			if (apdat_.popupMessages_.Size() > 0)
			{
				object[] p = (object[])apdat_.popupMessages_.ElementAt(0);
				g.SetColor(Graphics.GetColorOfRGB(255, 255, 255));
				g.DrawString((string)p[1], (int)p[2], (int)p[3]);
			}
			DrawHud(g);
		}

		/// <summary>
		/// Year, month and week, the hour, the money (in the currency setting) and the
		/// satisfaction.
		/// </summary>
		private void DrawHud(Graphics g)
		{
			int[] ints = apdat_.save_.ints;
			if (offYear_ != ints[1] || offMonth_ != ints[2] * 4 + ints[3] || offSeason_ != apdat_.GetSeason(ints[2]))
			{
				offYear_ = ints[1];
				offMonth_ = ints[2] * 4 + ints[3];
				offSeason_ = apdat_.GetSeason(ints[2]);
				hudDate_ = LocalizeText("<0>年<1>月<2>周", (ints[1] + 1) + "\t" + (ints[2] + 1) + "\t" + (ints[3] + 1));
			}
			if (offHour_ != ints[4])
			{
				offHour_ = ints[4];
				hudHour_ = ints[4].ToString("D2") + ":00";
			}
			if (offMoney_ != (int)apdat_.save_.lngs[0])
			{
				offMoney_ = (int)apdat_.save_.lngs[0];
				hudMoney_ = FormatYen(apdat_.save_.lngs[0]);
			}
			g.SetColor(Graphics.GetColorOfRGB(27, 89, 49));
			g.FillRect(0, 0, view_.GetGameWidth(), HUD_HEIGHT);
			g.SetColor(Graphics.GetColorOfRGB(255, 255, 255));
			g.DrawString(hudDate_, 4, 2);
			g.DrawString(hudHour_, 236, 2, 4);
			g.DrawString(hudMoney_, 4, 16);
			g.DrawString("满意度 " + ints[11], 236, 16, 4);
		}

		/// <summary>
		/// The shop: the chips of both layers, the shutter (its frame in save_.ints[10]), the
		/// people, the floating numbers, the cursor's spot with its goods, the last sale and the
		/// stock that went.
		/// </summary>
		private void DrawShop(Graphics g)
		{
			SMap map = apdat_.shopMap_;
			ResourceManager res = apdat_.resSChip_;
			for (int z = 0; z < map.cells_.Length; z++)
			{
				for (int yi = 0; yi < map.cells_[z].Length; yi++)
				{
					for (int xi = 0; xi < map.cells_[z][yi].Length; xi++)
					{
						SMapChip chip = map.cells_[z][yi][xi];
						SChipModel model = chip.GetModel();
						if (model == null)
							continue;
						int[] c = apdat_.GetShopCellCenter(xi, yi);
						apdat_.DrawSebFrame(g, res, model.seb_, c[0] - camX_, c[1] - camY_, chip.frame_);
					}
				}
			}
			Seb shutter = res.seb[apdat_.shopChipModels_[25].seb_];
			SMapChip door = (SMapChip)map.modelTable_[26].FirstElement();
			int[] pos = apdat_.GetShopCellCenter(door.xi_, door.yi_);
			shutter.DrawFrame(g, pos[0] - camX_, pos[1] - camY_, res.img, apdat_.save_.ints[10]);
			DrawHuman(g, apdat_.player_, 1);
			for (int i = 0; i < apdat_.workers_[0].Length; i++)
			{
				if (apdat_.workers_[0][i] != null)
					DrawHuman(g, apdat_.workers_[0][i], 2);
			}
			for (int i = 0; i < apdat_.customers_.Size(); i++)
				DrawHuman(g, (Human)apdat_.customers_.ElementAt(i), 0);

			// 浮かぶ数字
			for (int i = 0; i < apdat_.effects_.Size(); i++)
			{
				int[] e = (int[])apdat_.effects_.ElementAt(i);
				string s = e[0] == AppData.EFFECT_SURPLUS ? "+" + FormatYen(e[3]) : (e[3] < 0 ? "" : "+") + e[3];
				g.SetColor(e[0] == AppData.EFFECT_SURPLUS ? Graphics.GetColorOfRGB(255, 230, 0) : Graphics.GetColorOfRGB(255, 120, 160));
				g.DrawString(s, e[1] - camX_, e[2] - camY_, 2);
			}

			// カーソルの棚: 名前と品物
			int[] rack = apdat_.racks_[cursor_];
			string text = "空位";
			if (rack[2] != -1)
			{
				text = apdat_.rackData_[rack[2]].name_;
				for (int i = 0; i < apdat_.rackStock_[cursor_].Length; i++)
				{
					if (apdat_.rackStock_[cursor_][i] > 0)
						text += " " + apdat_.itemData_[i].name_ + apdat_.rackStock_[cursor_][i];
				}
			}
			g.SetColor(Graphics.GetColorOfRGB(255, 255, 255));
			g.DrawString(text, 4, 224);

			// 最後の売上と減った在庫
			if (apdat_.saleCommodityWait_ > 0)
			{
				g.DrawString(apdat_.itemData_[apdat_.saleCommodityNo_].name_ + " ×" + apdat_.saleCommodityNum_ + " " + FormatYen(apdat_.saleCommodityPrice_), 120, 192, 2);
			}
			if (stockSellWait_ > 0)
			{
				g.DrawString("库存 " + apdat_.itemData_[stockSellItem_].name_ + " -" + stockSellNum_ + " (" + apdat_.stocks_[stockSellItem_] + ")", 120, 206, 2);
			}
		}

		// 人: humanType 0 customers, 1 the player, 2 staff (AppData.DrawHuman)
		private void DrawHuman(Graphics g, Human h, int humanType)
		{
			apdat_.DrawHuman(g, h.x_ - camX_, h.y_ - camY_, h.resourceId_, h.GetSeb(), h.frame_, humanType, h.gender_, h);
		}

		/// <summary>
		/// The town: its found cells with the outside workers on them (half the map's steps, as
		/// AppData.GetTownCellCenter halved), its name, the cells found and its fame, a mark while a
		/// new treasure waits, and the outside workers with their plans and the progress of an
		/// order or appraisal (the cursor on the picked one).
		/// </summary>
		private void DrawTown(Graphics g)
		{
			TMap map = apdat_.maps_[apdat_.save_.ints[5]];
			int top = HUD_HEIGHT + 40;
			apdat_.DrawTownMapChip(g, map, map.cells_.Length * TMap.STEP_X / 2, top, false);
			for (int i = 0; i < staffPlanSlot_.Length; i++)
			{
				Human h = apdat_.workers_[1][staffPlanSlot_[i]];
				// a worker dismissed in the menus above is gone until this form resumes
				if (h == null)
					continue;
				apdat_.DrawMapWorker(g, h.mapX_ / 2, top + h.mapY_ / 2, h.resourceId_, 20, 0);
			}
			g.SetColor(Graphics.GetColorOfRGB(255, 255, 255));
			g.DrawString(map.name_, 120, HUD_HEIGHT + 4, 2);
			g.DrawString("开拓 " + map.searchCount_ + "/" + map.searchTotal_ + "  知名度 " + map.GetFamous(), 120, HUD_HEIGHT + 18, 2);
			if (AppData.newFlg)
				g.DrawString("发现了宝物！", 120, 206, 2);
			if (staffPlanSlot_.Length == 0)
				g.DrawString("没有店外工作人员", 120, 120, 2);
			for (int i = 0; i < staffPlanSlot_.Length; i++)
			{
				Human h = apdat_.workers_[1][staffPlanSlot_[i]];
				if (h == null)
					continue;
				PlanData plan = apdat_.planData_[h.plan_];
				string text = h.name_ + " " + plan.GetName2(h.judgmentIndex_ == -1 ? -1 : map.treasureItems_[h.judgmentIndex_]) + "中";
				if (plan.type_ == PlanData.TYPE_ORDER || plan.type_ == PlanData.TYPE_JUDGMENT)
					text += " " + (h.planMaxTime_ - h.planRestTime_) * 100 / h.planMaxTime_ + "%";
				g.DrawString((i == staffCursor_ ? "> " : "  ") + text, 16, top + 100 + i * 16);
			}
		}
	}
}
