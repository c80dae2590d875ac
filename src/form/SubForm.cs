/*
 * Prepares a secondary dialog when it opens. After base setup it caches the app data, canvas and
 * form manager singletons and resets the jingle and frame counters. It then sets the two soft-key
 * labels from the row for type_. Next it branches on type_ to fill the fields the dialog draws
 * from: menu entries through AddMenu, a laid-out manual page, score lines, event resources,
 * filtered lists of discovered branches, plans, categories and titles, or market popularity.
 * Several branches read page_, select_, rackX_, rackY_, arg1_ and human_, so those must be set
 * before Init is called, and it always returns true.
 */
using System;
using java.lang;
using java.util;
using kairo.unity;
using kairo.unity.ui;
using kairo.unity.util;
using game;
using data;
using main;
namespace form {

	public partial class SubForm : MyFormBase {

		// 子フォームタイプ (type_); types 0-16 are written as literals.
		public const int TYPE_STAFFS				= 17;
		public const int TYPE_STATUS				= 18;
		public const int TYPE_EMPLOY				= 19;
		public const int TYPE_ITEM_SELECT			= 21;
		public const int TYPE_RACK_SETUP			= 22;
		public const int TYPE_RACK_INFO				= 23;
		public const int TYPE_COMMODITY_ADD			= 24;
		public const int TYPE_COMMODITY_INFO		= 25;
		public const int TYPE_WORKER_PLAN			= 26;
		public const int TYPE_MARKET_RESEARCH		= 27;
		public const int TYPE_CATEGORY_INFO			= 28;
		public const int TYPE_MAP_INFO				= 29;
		public const int TYPE_FIND_RACK				= 30;
		public const int TYPE_FIND_MAP				= 31;
		public const int TYPE_FIND_CATEGORY			= 32;
		public const int TYPE_FIND_ITEM				= 33;
		public const int TYPE_FIND_PLAN				= 34;
		public const int TYPE_CATEGORY_LEVELUP		= 35;
		public const int TYPE_WORKER_LEVELUP		= 36;
		public const int TYPE_REMOVAL				= 37;
		public const int TYPE_TITLE_BOOK			= 38;
		public const int TYPE_SAVE_MENU				= 39;
		public const int TYPE_REPORT				= 40;
		public const int TYPE_EXTENSION				= 41;

		// メニューID (menus_[i][0], index into MENU_STR). 0-12 and 14 are literal ids.
		public const int MENU_TITLE		= 13;
		public const int MENU_DELETE	= 15;
		public const int MENU_REPORT	= 16;
		public const int MENU_CONTINUE	= 18;

		// イベントシーンID (eventIds_); EVENT_END is the count.
		public const int EVENT_HAPPY	= 0;
		public const int EVENT_UNHAPPY	= 1;
		public const int EVENT_SUMMER	= 2;
		public const int EVENT_WINTER	= 3;
		public const int EVENT_HONOR	= 4;
		public const int EVENT_RENEWAL	= 5;
		public const int EVENT_QUEUE	= 6;
		public const int EVENT_REMOVAL	= 7;
		public const int EVENT_END		= 8;

		// 環境設定の行 (type 7)
		public const int CONFIG_QUALITY	= 0;
		public const int CONFIG_BGM		= 1;
		public const int CONFIG_SE		= 2;

		public const string BUTTONSTR_HAI_IIE = "是\t否";

		// ソフトラベル: per type, the AppData.softLabels_ indices of SOFT1 and SOFT2.
		// Types 30-36 start without labels; Update sets them when the effect ends.
		public static readonly int[][] softLabels_ = {
			new int[]{0, 0},	// 0
			new int[]{0, 3},	// 1
			new int[]{7, 3},	// 2
			new int[]{19, 3},	// 3
			new int[]{19, 3},	// 4
			new int[]{19, 3},	// 5
			new int[]{0, 0},	// 6
			new int[]{0, 3},	// 7
			new int[]{0, 3},	// 8
			new int[]{0, 3},	// 9
			new int[]{0, 3},	// 10
			new int[]{0, 0},	// 11
			new int[]{0, 0},	// 12
			new int[]{0, 0},	// 13
			new int[]{0, 3},	// 14
			new int[]{0, 0},	// 15
			new int[]{0, 0},	// 16
			new int[]{0, 3},	// 17
			new int[]{0, 3},	// 18
			new int[]{0, 3},	// 19
			new int[]{0, 3},	// 20
			new int[]{0, 3},	// 21
			new int[]{0, 3},	// 22
			new int[]{0, 3},	// 23
			new int[]{0, 3},	// 24
			new int[]{0, 3},	// 25
			new int[]{0, 3},	// 26
			new int[]{0, 3},	// 27
			new int[]{0, 3},	// 28
			new int[]{29, 3},	// 29
			new int[]{0, 0},	// 30
			new int[]{0, 0},	// 31
			new int[]{0, 0},	// 32
			new int[]{0, 0},	// 33
			new int[]{0, 0},	// 34
			new int[]{0, 0},	// 35
			new int[]{0, 0},	// 36
			new int[]{29, 3},	// 37
			new int[]{0, 3},	// 38
			new int[]{0, 3},	// 39
			new int[]{0, 3},	// 40
			new int[]{0, 3}	// 41
		};

		// Types that vanish while a form other than a menu is above them (the menus).
		public static readonly bool[] NOACTIVE_HIDE = {
			false, false, true, true, true, true, false, false, false, false,	// 0-9
			false, false, false, false, false, false, false, false, false, false,	// 10-19
			false, false, false, false, false, false, false, false, false, false,	// 20-29
			false, false, false, false, false, false, false, false, false, false,	// 30-39
			false, false	// 40-41
		};

		// 環境設定: row names, touch value types (MyFormBase.Get/SetTouchValue), option names and
		// whether option 0 stores 1.
		public static readonly string[] CONFIG_NAMES = {"画质", "音乐", "音效"};
		public static readonly int[] CONFIG_VALUES = {0x060000, 0x080000, 0x090000};
		public static readonly string[][] CONFIG_VALUE_NAMES = {
			new string[]{"画质优先", "速度优先"},
			new string[0],
			new string[0]
		};
		public static readonly bool[] CONFIG_VALUE_REVERSE = {true, false, false};

		// メニュー項目名 (by menu id)
		public static readonly string[] MENU_STR = {
			"系统", "保存游戏", "系统设定", "操作说明", "排行榜", "结束游戏", "工作人员", "全部情报",
			"迁移", "店铺", "增建", "称号辞典", "市场调查", "返回标题", "覆盖存档", "删除", "报告书", "", "继续"
		};

		// 最終結果 (type 12), 11 rows: money, smile, customers, packings, subtotal | category
		// levels, map fame, title levels, finished search events, items sold, total.
		// Page p ends before POINT_PAGE[p]; its last row is the footer.
		public static readonly int[] POINT_PAGE = {5, 11};
		// Points per unit (rows 0, 4 and 10 are computed).
		public static readonly long[] POINT_MUL = {1, 1, 1, 1, 1, 100, 10, 1, 1, 1, 1};
		public static readonly string[] POINT_STR = {
			"资金 <0>元", "满意度 <0>", "来店人数 <0>人", "包装次数 <0>次", "小计 <0>P",
			"类别等级 <0>", "地区知名度 <0>", "称号等级 <0>", "完成事件 <0>个", "商品售出 <0>个", "通关分数 <0>P"
		};
		// Count-up step per frame (>= 1).
		public static readonly long[] POINT_ADD = {100, 10, 10, 10, 1000000, 100, 10, 1, 1, 10, 1000000};
		// 2 = label and points on separate lines.
		public static readonly int[] POINT_LINES = {2, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1};

		// 共通
		public int type_;
		public int originX, originY;
		public int page_;
		public int select_;
		public int scrollValue_;
		public int frame_, frame2_;
		public int effFrame_;
		public int jingle_ = -1;
		public int wait_;
		public bool untilActiveHide_;
		public int loopCounter_;
		public long touchInvalidTime_;
		// ダイアログ (types 1, 9, 14)
		public string text_;
		public string[] selectButtons_;
		public bool tresureFlg;
		public int dialogId_;
		// 作成側が設定する値
		public int arg1_ = -1;
		public int value1_;
		public Human human_;
		public int humanIndex_ = -1;
		public int humanCharaIndex_;
		public int[][] levelUp_;
		public int[] characters_;
		public int staffType_, staffIndex_;
		public int[] removalTowns_;
		public int rackX_, rackY_;
		public int rackIndex_ = -1;
		public int[] rackList_;
		public int[] items_;
		public bool inputMode_;
		public int inputFig_;
		public int pushTime;
		// Init で作るリスト
		public int[][] plans_;
		public int[][] marketResearch_;
		public int[][] categoryInfo_;
		public int[] titles_;
		public int[][] menus_;
		public SubForm submenuParent_;
		public int submenuIndex_;
		// テキスト (types 0, 8, 10)
		public TextLayout textLay_;
		public string[] textAry_;
		public int textIdx_;
		public int pagesNum_ = 1;
		// イベント (type 6)
		public int[] eventIds_;
		public string[] eventTexts_;
		public int[] eventAnim_ = new int[3];
		public ResourceManager[] resEvents_;
		public ResourceManager resEsObj_, resEsView_, resEsCom_;
		// セーブ (type 9)
		public int saveState_;
		// 最終結果 (type 12)
		public string[] edItems_;
		public long[] edPoints_;
		public long[] edEffectPoints_;

		public SubForm () : this (1)
		{
		}

		public SubForm (int type) : base (4)
		{
			type_ = type;
		}

		public SubForm (int type, int x, int y) : this (type)
		{
			originX = x;
			originY = y;
		}

		// メッセージ (one "确定" button)
		public static SubForm MakeDialog (string text)
		{
			return MakeDialog (text, "确定", 0);
		}

		// cmds: button labels separated by TAB
		public static SubForm MakeDialog (string text, string cmds)
		{
			return MakeDialog (text, cmds, 0);
		}

		public static SubForm MakeDialog (string text, string cmds, int defaultSelect)
		{
			SubForm f = new SubForm (1);
			f.InitDialog (text, cmds);
			f.select_ = defaultSelect;
			return f;
		}

		// Yes opens AppData.SITE_URL after the pop (type 14).
		public static SubForm MakeNoMymenu (string text)
		{
			SubForm f = new SubForm (14);
			f.InitDialog (text, BUTTONSTR_HAI_IIE);
			return f;
		}

		// One-page event scene (debug).
		public static SubForm MakeEvent2 (int eventId)
		{
			return MakeEvent2 (eventId, string.Empty, null);
		}

		// イベント: scene eventId on every page of text (MakePages).
		public static SubForm MakeEvent2 (int eventId, string text, string arg)
		{
			SubForm f = new SubForm (6);
			f.eventTexts_ = MakePages (text, arg);
			f.eventIds_ = new int[f.eventTexts_.Length];
			for (int i = 0; i < f.eventIds_.Length; i++)
				f.eventIds_[i] = eventId;
			return f;
		}

		// 会話: character charaIndex speaks the pages of text (MakePages).
		public static SubForm MakeTalkForm (int charaIndex, string text, string arg)
		{
			SubForm f = new SubForm (0);
			f.humanCharaIndex_ = charaIndex;
			f.textAry_ = MakePages (text, arg);
			f.textIdx_ = 0;
			// The talk box text area starts at (36, 90): 4 lines of 12 px with 6 px spacing.
			f.textLay_ = new TextLayout ();
			f.textLay_.SetSize (165, 66);
			f.textLay_.SetLineSpace (6);
			f.textLay_.SetText (f.textAry_[0]);
			return f;
		}

		// Pages of text separated by TAB; arg (TAB-separated) fills <0>, <1>, ... on each.
		private static string[] MakePages (string text, string arg)
		{
			string[] pages = StringUtil.Split (text, "\t");
			if (arg != null) {
				for (int i = 0; i < pages.Length; i++)
					pages[i] = StringUtil.Replace (pages[i], arg);
			}
			return pages;
		}

		public void InitDialog (string text, string cmds)
		{
			text_ = text;
			selectButtons_ = (cmds == null || cmds.Length == 0) ? new string[0] : StringUtil.Split (cmds, "\t");
		}

		public override bool Init ()
		{
			base.Init ();

			apdat_  = AppData.GetInstance ();
			canvas_ = Canvas.GetInstance ();
			formMan_ = FormManager.GetInstance ();
			canvas_.DecideKeyState ();

			// Stays -1 unless one of the find or level-up types below sets it to 3.
			jingle_     = -1;
			frame_      = 0;
		
		// ソフトラベルの決定
			int[] labels = softLabels_[type_];
			// The row for type_ holds two indices into AppData.softLabels_, one for each soft key.
			SetSoftLabel (AppData.softLabels_[labels[0]],
						  AppData.softLabels_[labels[1]]);

		// 子フォームタイプに応じた項目などの生成
			if (type_ == 2) {
				// menus_ is cleared first, and select_ is then reset to 0 if it lies outside the
				// four entries; for example, 4 becomes 0.
				menus_ = null;
				AddMenu (6, 1);
				AddMenu (9, 1);
				AddMenu (7, 1);
				AddMenu (0, 1);
				if (select_ < 0 || select_ >= menus_.Length) select_ = 0;

			} else if (type_ == 3) {
				AddMenu (8, 1);
				// The second argument is 1 only while save int 14 is below 3.
				if (apdat_.save_.ints [14] < 3) {
					AddMenu (10, 1);
				} else {
					AddMenu (10, 0);
				}
			
			} else if (type_ == 4) {
				AddMenu (11, 1);
				AddMenu (12, 1);
				AddMenu (MENU_REPORT, 1);
			} else if (type_ == 5) {
				AddMenu (1, 1);
				AddMenu (2, 1);
				AddMenu (3, 1);
				AddMenu (4, 1);
				AddMenu (5, 1);
			
			} else if (type_ == 8) {
				textLay_ = new TextLayout ();
				// Text for manual page page_ is wrapped to a 176 by 124 area with 6 of line
				// spacing.
				textLay_.SetSize (176, 124);
				textLay_.SetLineSpace (6);
				textLay_.SetText (apdat_.manualTexts_[page_]);
				textLay_.Flush ();
			} else if (type_ == 9) { 
				InitDialog ("游戏保存中", string.Empty);

			} else if (type_ == 10) {

			} else if (type_ == 12) {
			// Raw value per score line; slots 4 and 10 stay 0 here and are filled later as
			// subtotals.
			long[] rawValues = new long[11];
			edItems_ = new string[11];
			edPoints_ = new long[11];
			edEffectPoints_ = new long[11];
			
			rawValues[0] = apdat_.save_.lngs [0];
			
			rawValues[1] =  apdat_.save_.ints [11];
			
			for (int i = 0; i < apdat_.recordTotalComeShopJobCount_.Length; i++) rawValues[2] += apdat_.recordTotalComeShopJobCount_[i];
			
			for (int i = 0; i < apdat_.recordPackingCount_.Length; i++) rawValues[3] += apdat_.recordPackingCount_[i];
			
			for (int i = 0; i < apdat_.categoryLevel_.Length; i++) rawValues[5] += apdat_.categoryLevel_[i];
			
			for (int i = 0; i < apdat_.maps_.Length; i++) 
				rawValues[6] += apdat_.maps_[i].GetFamous ();
			
			for (int i = 0; i < apdat_.titleLevel_.Length; i++) 
				rawValues[7] += AppData.ClampMin (apdat_.titleLevel_[i], 0);
			
			for (int i = 0; i < apdat_.searchEventsState_.Length; i++) 
				if (apdat_.searchEventsState_[i] == 2) rawValues[8]++;
			
			rawValues[9] = apdat_.recordTotalItemProfit_;
			
			for (int i = 0; i < rawValues.Length; i++) 
				edPoints_[i] = rawValues[i]*POINT_MUL[i];
			
			long[][] moneyLevels = new long[][] {
				new long[]{ 5000, 10000 },
				new long[]{ 10000, 10000 },
				new long[]{ 50000, 10000 },
				new long[]{ 100000, 10000 },
				new long[]{ 500000, 10000 },
				new long[]{ 1000000, 10000 },
				new long[]{ 1000000, 10000 },
				new long[]{ 50000000, 10000 }
			};
			
			// Money is scored by tiers. Each tier takes how many of its units fit in the
			// remainder, capped at 10000, subtracts them and adds the count. For 60,000,000 the
			// first tier gives 12000, capped to 10000, leaving 10,000,000, and the next tier gives
			// 1000, for 11000 points in total.
			edPoints_[0] = 0;
			long remainder = rawValues[0];
			for (int i = 0; i < moneyLevels.Length; i++) {
				long count = AppData.ClampMax (remainder / moneyLevels[i][0], moneyLevels[i][1]);
				remainder -= moneyLevels[i][0] * count;
				edPoints_[0] += count;
			}
			
			// The subtotal is stored in both arrays so its text line shows the subtotal.
			rawValues[4] = edPoints_[4] = edPoints_[0] + edPoints_[1] + edPoints_[2] + edPoints_[3];
			
			// The grand total adds the scaled points of slots 4 to 9.
			rawValues[10] = edPoints_[10] = edPoints_[4] + edPoints_[5] + edPoints_[6] + edPoints_[7] + edPoints_[8] + edPoints_[9];
			
			// Each line shows rawValues, not edPoints_, so the money line prints the money itself
			// rather than its tier points.
			for (int i = 0; i < edPoints_.Length; i++)
				edItems_[i] = StringUtil.Replace (POINT_STR[i], "<0>", AppData.CommaSeparate (rawValues[i]));
			
			// イベント
			} else if (type_ == 6) {
				resEvents_ = new ResourceManager[EVENT_END];
				SetEvent (0);

			// 支店一覧
			} else if (type_ == TYPE_RACK_SETUP) {
				Vector buff;
				
				// 発見済みの支店をリストに
				buff = new Vector ();
				for (int i = 0; i < apdat_.findRacks_.Length; i++)
					if (apdat_.findRacks_[i])
						buff.AddElement (new JInteger (i));
				// Holds the indices of discovered branches in ascending order.
				rackList_ = apdat_.IntegerVectorToIntAry (buff);
				
				// 支店インデックス
				rackIndex_ = apdat_.GetRackFromPoint (rackX_, rackY_);

			// 支店情報
			} else if (type_ == TYPE_RACK_INFO) {
				rackIndex_ = apdat_.GetRackFromPoint (rackX_, rackY_);
				// The list holds only column 2 of the selected branch's row.
				rackList_ = new int[]{apdat_.racks_[rackIndex_][2]};

			// 品物計画内訳
			} else if (type_ == TYPE_WORKER_PLAN) {
				TMap map = apdat_.maps_ [apdat_.save_.ints [5]];
				Vector buff = new Vector ();
				
				// リスト作成
				for (int i = 0; i < apdat_.findPlans_.Length; i++) {
					if (!apdat_.findPlans_ [i])
						continue;
					
					PlanData plan = apdat_.planData_ [i];
					// Any other plan gives one entry with -1 for both slot and worker.
					if (plan.type_ != PlanData.TYPE_JUDGMENT)
						buff.AddElement (new int[]{i, -1, -1});
					// A type 2 plan gives one entry per non-empty treasure slot of the current
					// map. It is paired with the last worker in workers_[1] whose plan and slot
					// match, or -1 if none does.
					if (plan.type_ == PlanData.TYPE_JUDGMENT) {
						for (int j = 0; j < map.treasureItems_.Length; j++) {
							if (map.treasureItems_ [j] == -1)
								continue;
							
							int id = -1;
							for (int k = 0; k < apdat_.workers_[1].Length; k++) {
								Human human = apdat_.workers_ [1] [k];
								if (human == null)
									continue;
								if (human.plan_ == i && human.judgmentIndex_ == j)
									id = k;
							}
							
							buff.AddElement (new int[]{i, j, id});
						}
					}
				}
				
				// 一時リスト転写
				plans_ = new int[buff.Size ()][];
				for (int i = 0; i < buff.Size (); i++)
					plans_ [i] = (int[])buff.ElementAt (i);
				
				// Matches by reference; humanIndex_ keeps its previous value if human_ is not in
				// the list.
				for (int i = 0; i < apdat_.workers_[1].Length; i++) {
					if (human_ == apdat_.workers_[1][i]) {
						humanIndex_ = i;
					}
				}
				
			// 市場調査
			} else if (type_ == TYPE_MARKET_RESEARCH) {
				int[] pops = new int[apdat_.categories_.Length];
				TMap map = apdat_.maps_ [arg1_];
				
				// 計算
				for (int i = 0; i < map.popularity_.Length; i++) pops [i] = map.popularity_[i];
				// The reported category gains 4*(a-b)/a in integer division. For example, a=10 and
				// b=4 give 4*6/10 = 2.
				if (apdat_.save_.ints[17] > 0 && apdat_.save_.ints[16] != -1) {
					int index = apdat_.save_.ints[16];
					pops[index] += 4 * (apdat_.save_.ints[25]-
										apdat_.save_.ints[19])/apdat_.save_.ints[25];
				}
				// Limits every popularity to the range 0 to 4.
				for (int i = 0; i < pops.Length; i++) pops[i] = AppData.Clamp (pops[i], 0, 4);

				Vector buff = new Vector ();
				for (int i = 0; i < pops.Length; i++)
					if (apdat_.findCategory_[i])
						buff.AddElement (new int[]{i, pops[i]});
				
				marketResearch_ = new int[buff.Size ()][];
				for (int i = 0; i < marketResearch_.Length; i++)
					marketResearch_ [i] = (int[])buff.ElementAt (i);

			// カテゴリ詳細
			} else if (type_ == TYPE_CATEGORY_INFO) {
				// One row of five per category: index, experience, experience for the next level
				// and purchases.
				categoryInfo_ = JTool.MakeArray<int[][]> (new int[]{ apdat_.categories_.Length, 5 });
				for (int i = 0; i < categoryInfo_.Length; i++) {
					categoryInfo_[i][0] = i;
					categoryInfo_[i][1] = apdat_.categoryExp_ [i];
					categoryInfo_[i][2] = apdat_.GetNextCategoryLevelExp (i);
					categoryInfo_[i][3] = apdat_.categoryPurchase_ [i];
				}
				
				Vector buff = new Vector ();
				for (int i = 0; i < apdat_.findCategory_.Length; i++)
					if (apdat_.findCategory_[i])
						buff.AddElement (categoryInfo_ [i]);

				// Only discovered categories remain, and column 0 keeps each row's original
				// category index.
				categoryInfo_ = new int[buff.Size ()][];
				for (int i = 0; i < categoryInfo_.Length; i++)
					categoryInfo_ [i] = (int[])buff.ElementAt (i);

			// 品物追加
			} else if (type_ == TYPE_COMMODITY_ADD) {
				value1_ = 10;

			// なにか入手
			} else if (type_ == TYPE_FIND_MAP || type_ == TYPE_FIND_RACK || type_ == TYPE_FIND_CATEGORY || type_ == TYPE_FIND_ITEM || type_ == TYPE_FIND_PLAN || type_ == TYPE_CATEGORY_LEVELUP || type_ == TYPE_WORKER_LEVELUP) {
				jingle_ = 3;

			// 称号リスト
			} else if (type_ == TYPE_TITLE_BOOK) {
				Vector buff = new Vector ();
				
				// 称号レベルが設定されている称号を発見済みとして列挙
				for (int i = 0; i < apdat_.titleLevel_.Length; i++)
					if (apdat_.titleLevel_[i] != -1)
						buff.AddElement (new JInteger (i));
				titles_ = apdat_.IntegerVectorToIntAry (buff);
				
				// カーソル位置を現在の称号にセット
				page_ = 0;
				// The cursor starts on the current title, or at 0 if that title is not in the
				// list.
				for (int i = 0; i < titles_.Length; i++)
					if (titles_[i] == apdat_.save_.ints[26])
						{ page_ = i; break; }

			// セーブメニュー
			} else if (type_ == TYPE_SAVE_MENU) {
				AddMenu (MENU_CONTINUE, 1);
				AddMenu (14, 1);
				AddMenu (MENU_DELETE, 1);
			}

			return true;
		}
	}
}
