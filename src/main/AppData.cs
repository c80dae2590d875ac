/*
 * The game's shared state, one instance for the whole program (GetInstance). This part holds the
 * core: the singleton, the static tables and constants, the data tables that BootForm fills, the
 * resources, the system save (store 0, record 0), the small static helpers, the form and soft-key
 * helpers and the sounds. The constructor touches no table and loads nothing, because the first
 * GetInstance comes from BootForm's Init before any data exists; it only creates the game and
 * title forms, which every SubForm and the end of booting need.
 * The other topics are in AppData.Save.cs, .Shop.cs, .Event.cs, .Term.cs, .Town.cs, .Draw.cs and
 * .Net.cs.
 */
using System;
using java.lang;
using java.util;
using kairo.common.cfg;
using kairo.unity.form;
using kairo.unity.io;
using kairo.unity.ui;
using kairo.unity.util;
using data;
using game;
using form;

namespace main
{
	/// <summary>
	/// アプリケーションデータ.
	/// </summary>
	public partial class AppData
	{
		//========================================================================
		//							定数・テーブル
		//========================================================================

		/// <summary>
		/// Soft-key label texts. Forms keep label ids and pass softLabels_[id] to SetSoftLabel;
		/// IsPushSoftLabel(id) compares the current labels with softLabels_[id], so the non-blank
		/// labels must differ from each other. 0 blank, 1 menu, 2 to the town, 3 back, 4 to the
		/// shop, 7 save, 19 site, 29 market research, 31 become the manager.
		/// </summary>
		public static readonly string[] softLabels_ = {
			"", "菜单", "城镇", "返回", "店铺", "", "", "保存", "", "",	// 0..9
			"", "", "", "", "", "", "", "", "", "网站",			// 10..19
			"", "", "", "", "", "", "", "", "", "市场调查",		// 20..29
			"", "当店长", "", "", "", "", "", "", "", "",			// 30..39
			"", "",												// 40..41
		};

		/// <summary>
		/// Indices of resSound_.sound: BGM loops, SE are effects. The jingles are 3, 4, 8 and 9.
		/// </summary>
		public static readonly int[] BGM = { 0, 1 };
		public static readonly int[] SE = { 5, 10, 11, 12, 13 };

		/// <summary>
		/// Resource names by [record store][record]. Only [1][7], the sound archive read with
		/// Storage (res/sound.dat), is loaded by name.
		/// </summary>
		public static readonly string[][] RSFILENAMESS = {
			new string[] { "system", "save1", "save2", "auto1", "auto2" },
			new string[] { "data", "jar", null, null, "rec4", "rec5", "rec6", "sound.dat", "rec8", "rec9", "rec10", "rec11", "rec12" },
		};

		/// <summary>
		/// Report rows 0..5 (row 6, the total, is drawn by the report screen). REPORTFLAGS per row:
		/// bit 1 shows the income column, bit 2 the expense column; [6] is the total row.
		/// </summary>
		public static readonly string[] REPORTTEXT = { "销售", "卖场", "进货", "雇用", "工资", "其他" };
		public static readonly int[] REPORTFLAGS = { 1, 2, 2, 2, 2, 3, 3 };

		/// <summary>
		/// Frames of resCom_.seb[69] for the main-menu icons (staff, shop, info, system).
		/// </summary>
		public const int ICON_STAFF = 28;
		public const int ICON_SHOP = 29;
		public const int ICON_INFO = 30;
		public const int ICON_SYSTEM = 31;

		/// <summary>
		/// Extra pixels around a selected button's highlight.
		/// </summary>
		public const int FILL_MARGIN_W = 2;
		public const int FILL_MARGIN_H = 1;

		/// <summary>
		/// The site opened by the site soft key and the error dialogs (Config.URL_SITE).
		/// </summary>
		public static string SITE_URL
		{
			get { return Config.URL_SITE; }
		}

		/// <summary>
		/// talk.txt split on "|" (set by BootForm).
		/// </summary>
		public static string[] TALK_MESSAGE = null;

		/// <summary>
		/// First itemData_ row of type 0 and the number of such rows (set by BootForm).
		/// </summary>
		public static int COMMODITY_START = -1;
		public static int COMMODITY_LENGTH = 0;

		/// <summary>
		/// sysSave_ indices of the interrupt-save summaries (records 3 and 4); each AUTO2 is AUTO1+1.
		/// </summary>
		public const int SYSSAVEI_AUTO1_DATE = 23;
		public const int SYSSAVEI_AUTO2_DATE = 24;
		public const int SYSSAVES_AUTO1_NAME = 7;
		public const int SYSSAVES_AUTO2_NAME = 8;
		public const int SYSSAVES_AUTO1_MONEY = 9;
		public const int SYSSAVES_AUTO2_MONEY = 10;

		/// <summary>
		/// The system data version; BootForm raises an older one to it.
		/// </summary>
		public const int SYSTEM_VERSION = 102;

		/// <summary>
		/// Boots left before the registration check (BootForm resets it to the same value).
		/// </summary>
		public const int REGIST_COUNTDOWN = 30;

		/// <summary>
		/// Shape of the game save (save_ and the slot records): version, 64 ints, 8 longs, 4
		/// strings, no bytes.
		/// </summary>
		public static int defSaveP_ = SYSTEM_VERSION;
		public static int[] defSaveI_ = new int[64];
		public static long[] defSaveL_ = new long[8];
		public static string[] defSaveS_ = { "", "", "", "" };
		public static byte[] defSaveB_ = new byte[0];

		/// <summary>
		/// Shape of the system data (sysSave_): version, 32 ints, 4 longs, 16 strings, no bytes.
		/// </summary>
		public static int defSysP_ = SYSTEM_VERSION;
		public static int[] defSysI_ = new int[32];
		public static long[] defSysL_ = new long[4];
		public static string[] defSysS_ = {
			"", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "",
		};
		public static byte[] defSysB_ = new byte[0];

		/// <summary>
		/// Set when a dialog with tresureFlg closes; the plan screen clears it. NewGame, SaveGame
		/// and LoadGame keep it with the game.
		/// </summary>
		public static bool newFlg = false;

		// ソフトキーのキービット
		private const int KEY_SOFT1 = 1 << 21;
		private const int KEY_SOFT2 = 1 << 22;

		//========================================================================
		//							インスタンス
		//========================================================================

		internal static AppData instance_ = null;

		private static System.Random random_ = new System.Random();

		/// <summary>
		/// The one instance, made on first use.
		/// </summary>
		public static AppData GetInstance()
		{
			if (instance_ == null)
			{
				instance_ = new AppData();
			}
			return instance_;
		}

		/// <summary>
		/// Touches no table and loads nothing (resCom_ stays null until BootForm loads it).
		/// </summary>
		public AppData()
		{
			// A form built here may ask for the instance; it gets this one.
			instance_ = this;
			frmGame_ = new GameForm();
			frmTitle_ = new TitleForm();
		}

		//========================================================================
		//							データ (BootForm が読み込む)
		//========================================================================

		public Category[] categories_;
		public Item[] itemData_;
		public string[] manualTexts_;
		public int[] newsTypes_;
		public string[] newsTitles_;
		public string[] newsTexts_;
		public EventData[] eventData_;
		public string[] eventMsgs_;
		public data.Character[] characters_;
		public TChipModel[] townChipModels_;
		public SChipModel[] shopChipModels_;
		public TMap[] maps_;
		public Job[] jobs_;
		public RackData[] rackData_;
		public PlanData[] planData_;
		public PackingData[] packings_;
		public SearchEvent[] searchEvents_;
		public TitleData[] titleAllList_;
		public TitleData[][] titles_;
		public int[] fixedValues_;
		public string[] shopMapSource_;
		public string title_;

		//========================================================================
		//							リソース
		//========================================================================

		public ResourceManager resCom_ = null;
		public ResourceManager resHuman_ = null;
		public ResourceManager resWorker_ = null;
		public ResourceManager resClerk_ = null;
		public ResourceManager resMap_ = null;
		public ResourceManager resShop_ = null;
		public ResourceManager resTChip_ = null;
		public ResourceManager resSChip_ = null;
		public ResourceManager resSChipLevel_ = null;
		public int loadedSChipResourceLevel_ = -1;
		public ResourceManager resSound_ = null;

		//========================================================================
		//							フォーム
		//========================================================================

		public GameForm frmGame_;
		public TitleForm frmTitle_;

		//========================================================================
		//							システムデータ
		//========================================================================

		/// <summary>
		/// The game save (Table A) and the system data (Table B).
		/// </summary>
		public Property save_ = new Property(defSaveP_, defSaveI_, defSaveL_, defSaveS_, defSaveB_);
		public Property sysSave_ = new Property(defSysP_, defSysI_, defSysL_, defSysS_, defSysB_);

		/// <summary>
		/// Reads the system data from store 0, record 0. False when the record is missing or is no
		/// valid image; sysSave_ then holds the defaults.
		/// </summary>
		public bool LoadSystem()
		{
			sysSave_ = new Property(defSysP_, defSysI_, defSysL_, defSysS_, defSysB_);
			try
			{
				byte[] data = RecordStore.ReadRecord(0, 0);
				if (data == null)
					return false;
				sysSave_.Load(data);
				return true;
			}
			catch (Exception e)
			{
				if (Config.PRINT)
					Log.Info(e);
				return false;
			}
		}

		/// <summary>
		/// The system data of a first boot: no slot summaries (dates -1), the current version, the
		/// registration countdown, middle volumes, yen, no error text.
		/// </summary>
		public void InitSystemSaveData()
		{
			sysSave_ = new Property(defSysP_, defSysI_, defSysL_, defSysS_, defSysB_);
			sysSave_.ints[0] = SYSTEM_VERSION;
			sysSave_.ints[3] = 3;
			sysSave_.ints[4] = 3;
			sysSave_.ints[5] = REGIST_COUNTDOWN;
			sysSave_.ints[14] = -1;
			sysSave_.ints[15] = -1;
			sysSave_.ints[SYSSAVEI_AUTO1_DATE] = -1;
			sysSave_.ints[SYSSAVEI_AUTO2_DATE] = -1;
			sysSave_.ints[22] = 0;
			sysSave_.strs[6] = "";
		}

		/// <summary>
		/// Writes the system data to store 0, record 0. Throws when the store cannot be written.
		/// </summary>
		public void SaveSystem()
		{
			RecordStore.WriteRecord(0, 0, sysSave_.Save());
		}

		//========================================================================
		//							ユーティリティ
		//========================================================================

		public static int Clamp(int v, int min, int max)
		{
			return System.Math.Min(System.Math.Max(v, min), max);
		}

		public static int ClampMax(int v, int max)
		{
			return (v > max) ? max : v;
		}

		public static long ClampMax(long v, long max)
		{
			return (v > max) ? max : v;
		}

		public static int ClampMin(int v, int min)
		{
			return (v < min) ? min : v;
		}

		public static long ClampMin(long v, long min)
		{
			return (v < min) ? min : v;
		}

		/// <summary>
		/// Thousands separators: 1234 gives "1,234", -1234567 gives "-1,234,567".
		/// </summary>
		public static string CommaSeparate(long v)
		{
			return MyFormBase.Comma(v);
		}

		/// <summary>
		/// A uniform value in 0..n-1 (0 when n is below 1).
		/// </summary>
		public static int Random(int n)
		{
			if (n <= 1)
				return 0;
			lock (random_)
			{
				return random_.Next(n);
			}
		}

		/// <summary>
		/// v times 10 to the n: Pow(1, 2) gives 100.
		/// </summary>
		public int Pow(int v, int n)
		{
			for (int i = 0; i < n; i++)
				v *= 10;
			return v;
		}

		/// <summary>
		/// A Vector of JInteger as an int[] in the same order.
		/// </summary>
		public int[] IntegerVectorToIntAry(Vector v)
		{
			int[] ary = new int[v.Size()];
			for (int i = 0; i < ary.Length; i++)
				ary[i] = ((JInteger)v.ElementAt(i)).IntValue();
			return ary;
		}

		//========================================================================
		//							フォーム・ソフトキー
		//========================================================================

		public bool IsTopForm(FormBase f)
		{
			return FormManager.GetInstance().GetTopForm() == f;
		}

		/// <summary>
		/// True on the frame a soft key whose current label (on the top form) is softLabels_[id]
		/// is pressed. A blank label never counts.
		/// </summary>
		public bool IsPushSoftLabel(int id)
		{
			string label = softLabels_[id];
			if (label == null || label.Length == 0)
				return false;
			FormBase top = FormManager.GetInstance().GetTopForm();
			if (top == null)
				return false;
			Canvas canvas = Canvas.GetInstance();
			if (label.Equals(top.GetSoftLabel(0)) && canvas.CheckKeyPulse(KEY_SOFT1))
				return true;
			if (label.Equals(top.GetSoftLabel(1)) && canvas.CheckKeyPulse(KEY_SOFT2))
				return true;
			return false;
		}

		/// <summary>
		/// Also true on a pulse of key (e.g. the fire key).
		/// </summary>
		public bool IsPushSoftLabel(int id, int key)
		{
			return IsPushSoftLabel(id) || Canvas.GetInstance().CheckKeyPulse(key);
		}

		/// <summary>
		/// Takes every menu SubForm (IsMenu) off the stack. The callers push the next screen just
		/// before; it is never a menu, so it stays. Returns true (the caller's Update result).
		/// </summary>
		public bool RemoveAllMenuForms()
		{
			FormManager man = FormManager.GetInstance();
			for (int i = man.GetFormNum() - 1; i >= 0; i--)
			{
				FormBase f = man.GetForm(i);
				if (f is SubForm && ((SubForm)f).IsMenu())
					man.RemoveForm(f);
			}
			return true;
		}

		//========================================================================
		//							サウンド
		//========================================================================

		public void PlaySe(int id)
		{
			PlaySound(id);
		}

		public void PlayJingle(int id)
		{
			PlaySound(id);
		}

		private void PlaySound(int id)
		{
			if (resSound_ == null || resSound_.sound == null || id < 0 || id >= resSound_.sound.Length)
				return;
			SoundPlayer.GetInstance().Play(resSound_.sound[id]);
		}
	}
}
