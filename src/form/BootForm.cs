/*
 * Runs the startup screen: Init loads or creates the system save data, fills in missing autosave
 * summaries, loads the loading-screen graphics, sets STATE_BOOT and starts a worker thread that
 * executes Run. Run moves state_ from BOOT through an optional REGIST stage to LOAD, where Load
 * parses the data archive and builds the shared resource managers in apdat_, then waits briefly
 * and sets STATE_FINISH; any stage failure records error_ and e_ and sets STATE_ERROR instead.
 * Update and Draw run on the form side and only read what the worker writes: state_, loadCnt_ and
 * loadMax_ drive the progress box, STATE_ERROR leads to an error dialog and removal of all forms,
 * and STATE_FINISH switches to the title form held in apdat_. Init must finish its state and field
 * setup before the thread starts, because Run reads state_ first.
 */
using System;
using java.lang;
using kairo.unity.form;
using kairo.unity.ui;
using kairo.unity.util;
using kairo.unity.io;
using kairo.common.cfg;
using data;
using main;
using game;
using java.io;

namespace form
{
    /// <summary>
    /// 起動Formです。
    /// </summary>
    public class BootForm : MyFormBase, JRunnable
    {

        /// <summary>
        /// ウエイトです。
        /// </summary>
        private const int WAIT = 4;

        /// <summary>
        /// 画像データ-
        /// </summary>
        private const int RESLOAD_SEB_LOAD = 0;

        /// <summary>
        /// 画像データ-
        /// </summary>
        private const int RESLOAD_SEB_LOAD_BG = 1;

        /// <summary>
        /// 画像データ-
        /// </summary>
        private const int RESLOAD_SEB_LOAD_BIRDS = 2;

        // 各ステートIDです。
        private const int STATE_BOOT = 0, STATE_LOAD = 1, STATE_REGIST = 2, STATE_ERROR = 3, STATE_FINISH = 4;

        // フレームです。
        private int frame_ = 0;

        // 待つフレームです。
        private int bowWait_ = 0;

        // ロードのカウントです。
        private int loadMax_ = 0, loadCnt_ = 0;

        // 登録情報です。
        private byte[] regist_ = null;

        // エラーです。
        private string error_ = null;

        // ロードスレッドです。
        private JThread th_ = null;

        // エラーです。
        private Exception e_ = null;

        // ロード画像です。
        private ResourceManager resLoad_ =null;

        // ステートです。
        private int state_ = 0;

        /// <summary>
        /// コンストラクタです。
        /// </summary>
        public BootForm()
            : base(0)
        {
        }

        /// <summary>
        /// One row per state id, STATE_BOOT (0) through STATE_FINISH (4), each pair indexing
        /// AppData.softLabels_; ChangeState indexes it directly by state, so a new state id needs a
        /// new row here. Every row is currently {0, 0}, so every state shows the same pair of
        /// labels.
        /// </summary>
        static private readonly int[][] softLabels_ = new int[][] {
				new int[] {0, 0},
				new int[] {0, 0},
				new int[] {0, 0},
				new int[] {0, 0},
				new int[] {0, 0},
			};

        public override string ToString()
        {
            // The state is shown as its raw number, e.g. "BootForm:1" while loading.
            return "BootForm:" + state_;
        }

        /// <summary>
        /// 初期化して下さい。
        /// </summary>
        public override bool Init() {
            // The base form is initialised before anything here uses canvas_, apdat_ or view_.
            base.Init();

            // Set before any resources are loaded below or on the worker thread, so those loads
            // see this format.
            Image.DEFAULT_FORMAT = Image.Format.FORMAT_PNG;

            // システム情報
            if(!apdat_.LoadSystem()) {
                // 新規データ
                InitApp();
            }

            // * セーブデータの概要
            // * オートセーブデータの概要
            bool updated = false;
            // Each row is {date index, name index, money index, record id}: indices into
            // sysSave_.ints and sysSave_.strs and a record of store 0. The first row's indices 14,
            // 2, 4 with record 1 are the same ones InitApp fills for its debug save.
            int[][] autoSaves = new int[][] {
                new int[]{14, 2, 4, 1},
                new int[]{15, 3, 5, 2},
                new int[]{AppData.SYSSAVEI_AUTO1_DATE, AppData.SYSSAVES_AUTO1_NAME, AppData.SYSSAVES_AUTO1_MONEY, 3},
                new int[]{AppData.SYSSAVEI_AUTO2_DATE, AppData.SYSSAVES_AUTO2_NAME, AppData.SYSSAVES_AUTO2_MONEY, 4},
            };
            // Only slots whose date is still -1 are rebuilt, so summaries already present are not
            // reread on later starts.
            for(int j=0; j<autoSaves.Length; j++) {
                int dateIndex = autoSaves[j][0];
                int nameIndex = autoSaves[j][1];
                int moneyIndex = autoSaves[j][2];
                int recordId = autoSaves[j][3];
                if(apdat_.sysSave_.ints[dateIndex] == -1) {
                    try {
                        // The whole save record is parsed with the default save layout just to
                        // extract its date, money and name fields.
                        var record = RecordStore.ReadRecord(0, recordId);
                        var real = new kairo.unity.util.Property(AppData.defSaveP_, AppData.defSaveI_,
                            AppData.defSaveL_, AppData.defSaveS_, AppData.defSaveB_);
                        real.Load(record);
                        // Three ints are packed into one decimal number, e.g. 3, 4 and 5 give
                        // 3*10000 + 4*100 + 5 = 30405.
                        apdat_.sysSave_.ints[dateIndex] = real.ints[1] * 100 * 100 + real.ints[2] * 100 + real.ints[3];
                        apdat_.sysSave_.strs[moneyIndex] = JString.ValueOf(real.lngs[0]);
                        apdat_.sysSave_.strs[nameIndex] = real.strs[0];
                        // Any failure in reading or parsing is swallowed by the empty catch,
                        // leaving that slot at -1 so the next start tries again.
                        updated = true;
                    } catch(Exception) {
                    }
                }
            }
            // The system data is written at most once, and only if at least one slot was filled.
            if(updated) {
                apdat_.SaveSystem();
            }

            // キーリピート
            canvas_.SetKeyRepeatInterval(10);
            canvas_.SetKeyDoubleInterval(4);

            // ロード画像のロード 
            resLoad_ = new ResourceManager(null, null, null, null, null, null, null);
            // load.dat supplies the seb entries 0 to 2 that Update animates and LoadBox draws, so
            // it must be loaded before the first Update or Draw.
            resLoad_.Load(Storage.Read(3, false, "load.dat"), 3);

            // ブートします。
            bowWait_ = 0;
            // Set before the thread starts so Run enters its STATE_BOOT stage; it also resets
            // frame_ and the soft labels.
            ChangeState(STATE_BOOT);

            // * エラーなし
            // * 登録情報なし
            error_ = null;
            regist_ = null;

            // Run continues on this thread while Init returns at once, so Update and Draw keep the
            // screen moving during the load.
            th_ = new JThread(this);
            th_.Start();

            return true;
        }

        /// <summary>
        /// 更新して下さい。
        /// </summary>
        public override bool Update() {
            base.Update();
            
            // * 画像のフレーム
            if(resLoad_ != null) {
                // Advances the loading animation one step per Update, in every state, until Finish
                // disposes resLoad_.
                resLoad_.seb[RESLOAD_SEB_LOAD].Frame();
            }

            // リアルタイムデバッグ表示
            if(canvas_.CheckKeyPulse(2)) {
                // Key pulse 2 flips the global debug display flag on each press.
                Config.SHOW_DEBUG = !Config.SHOW_DEBUG;
            }

            // 画面カウントを増やします。
            frame_ = (frame_ + 1) % 16;

            // STATE_ERROR is handled over two calls: the first builds a dialog from error_, the
            // next removes all forms once dialog_ is set. state_ stays STATE_ERROR throughout.
            if(state_ == STATE_ERROR) {
                if(dialog_ != null) {
                    // When keypad bit 2048 is held while leaving, the exception text in e_ is sent
                    // along with the save data.
                    if((canvas_.GetKeypadState() & 2048) != 0) {
                        apdat_.SendSaveData("ERR[" + e_ + "]", true);
                    }
                    return formMan_.RemoveAllForms();
                }

                // A non-null resCom_ means Load created the main resources, so the game's own
                // SubForm dialogs are used; otherwise the platform Dialog is used.
                if(apdat_.resCom_ != null) {
                    // An HTTP error code of -1 selects the dialog variant without the menu.
                    if(Http.GetErrorCode() == -1) {
                        dialog_ = SubForm.MakeNoMymenu(error_);
                    } else {
                        dialog_ = SubForm.MakeDialog(error_);
                    }
                    // Pushing sets the dialog above this form; the next Update then sees dialog_
                    // non-null and removes all forms.
                    return formMan_.Push(dialog_);

                } else {
                    // This path shows the Dialog and removes all forms in the same call, without
                    // pushing anything.
                    if(Http.GetErrorCode() == -1) {
                        Dialog d = new Dialog(3, "错误");
                        d.SetText(error_);
                        // A result of 4 from this dialog type opens the AppData site URL in the
                        // browser.
                        if(d.Show() == 4) {
                            Canvas.OpenBrowser(AppData.SITE_URL);
                        }
                    } else {
                        Dialog d = new Dialog(0, "错误");
                        d.SetText(error_);
                        d.Show();
                        // Same error report as above, checked right after the dialog's Show call.
                        if((canvas_.GetKeypadState() & 2048) != 0) {
                            apdat_.SendSaveData("ERR[" + e_ + "]", true);
                        }
                    }
                    return formMan_.RemoveAllForms();
                }
            } else if(state_ == STATE_FINISH) {
                // Change form.
                formMan_.ChangeCurrentForm(apdat_.frmTitle_);
                // After ChangeCurrentForm, Finish is the place where this form's load graphics are
                // released.
                return true;
            }
            return true;
        }

        /// <summary>
        /// 描画して下さい。
        /// </summary>
        public override void Draw(Graphics g) {
            base.Draw(g);
            // Nothing is drawn in STATE_BOOT beyond the base form.
            if(state_ == STATE_BOOT) {
                
            } else if(state_ == STATE_LOAD) {
                String s = LocalizeText("游戏启动中");
                // frame_ cycles 0 to 15 and is reset by ChangeState; with WAIT 4 this gives 0 dots
                // for frame_ 0 to 4, 1 for 5 to 8, 2 for 9 to 12 and 3 for 13 to 15.
                for(int i = WAIT; i < frame_; i += WAIT) {
                    s += ".";
                }
                // loadCnt_ and loadMax_ are written by Load on the worker thread, so the bar moves
                // as each loading step completes.
                LoadBox(g, s, loadCnt_, loadMax_);
            } else if(state_ == STATE_REGIST) {
                String s = LocalizeText("验证中");
                for(int i = WAIT; i < frame_; i += WAIT) {
                    s += ".";
                }
                // Passing num 0 skips the progress bar in LoadBox; only the text is shown while
                // registering.
                LoadBox(g, s, 0, 0);
            }
            // Resets the origin so later drawing starts from the top-left corner.
            g.SetOrigin(0, 0);
        }

        /// <summary>
        /// 内部フォームから戻って来たら呼ばれます。
        /// </summary>
        public override bool Resume() {
            base.Resume();
            return true;
        }

        /// <summary>
        /// 終了時に呼ばれます。
        /// </summary>
        public override bool Finish() {
            base.Finish();

            // ロード画像を開放します。
            if(resLoad_ != null) {
                resLoad_.Dispose();
            }
            resLoad_ = null;

            return true;
        }

        /// <summary>
        /// ロードボックスを描画します。
        /// </summary>
        public void LoadBox(Graphics g, String str, int cnt, int num) {
            // While the form is not active nothing is drawn, and the sharpness setting is not
            // touched.
            if(!Active()) {
                return;
            }

            // Sharpness is enabled only around this box and turned off again at the end.
            g.SetSharpnessEnable(true, 1, 48, 48);
            // All vertical positions depend on h, e.g. a game height of 480 gives h 240, text at y
            // 229 and bar at y 247.
            int h = view_.GetGameHeight() - 240;

            // 雲と太陽
            resLoad_.DrawSeb(g, 0, h - 120, RESLOAD_SEB_LOAD_BG);

            // 鳥
            resLoad_.DrawSeb(g, view_.GetGameWidth() - 50, 50, RESLOAD_SEB_LOAD_BIRDS);

            // Drawn after the background and birds so it appears on top of them.
            resLoad_.DrawSeb(g, 0, h / 2, RESLOAD_SEB_LOAD);

            // プログレスバー
            if(num > 0) {
                int x = 53;
                int y = 127 + h / 2;
                // The bar scales to at most 72 pixels less 5, e.g. cnt 12 of 25 gives 864 / 25 =
                // 34, minus 5 = 29 pixels, and cnt equal to num gives 67.
                int w = (cnt * 72) / num - 5;
                g.SetColor(Graphics.GetColorOfRGB(255, 57, 73));
                g.FillRect(x, y, w, 8);
            }

            // メッセージ
            g.SetColor(Graphics.GetColorOfRGB(255, 255, 255));
            // The message goes 18 pixels above the bar at the same x of 53.
            g.DrawString(str, 53, 109 + h / 2);

            // Sharpness is turned back off so drawing by other forms is not affected.
            g.SetSharpnessEnable(false);
        }

        // =========================================================================
        // Internal method.

        /// <summary>
        /// ステートを変更します。
        /// </summary>
        private void ChangeState(int state) {
            // state must be 0 to 4, otherwise indexing softLabels_ throws.
            int[] p = softLabels_[state];
            SetSoftLabel(AppData.softLabels_[p[0]], AppData.softLabels_[p[1]]);

            // Run on the worker thread calls this too, so Update and Draw see the new state on
            // their next pass.
            state_ = state;
            // frame_ is reset so the dot animation starts empty in each new state.
            frame_ = 0;
        }

        /// <summary>
        /// アプリケーションが起動されたときのデータを初期化します。
        /// </summary>
        private void InitApp() {
            // レコードストアーを生成します。
            RecordStore.CreateRecordStore();

            // Called by Init only when LoadSystem fails, which it treats as a first start.
            RecordStore record = null;
            try {
                // Store 0 receives five records: one created with 2048 and four with 100352.
                record = RecordStore.OpenRecordStore(0);
                record.AddRecord(2048);
                record.AddRecord(100352);
                record.AddRecord(100352);
                record.AddRecord(100352);
                record.AddRecord(100352);
            } finally {
                // The store is closed even if adding a record throws; the exception still
                // propagates out of InitApp and Init.
                if(record != null) {
                    record.CloseRecordStore();
                }
                record = null;
            }

            // システム情報をロードします。
            apdat_.InitSystemSaveData();
            // Fresh system data is saved before the debug import, so the import only adds to an
            // already saved default.
            apdat_.SaveSystem();

            // デバッグ用ロード
            if(Config.DEBUG) {
                // Only in debug builds, bundled save.bin is copied into record 1 of store 0 and
                // its summary is filled the same way as the first autosave row in Init. Failures
                // are logged and ignored.
                try {
                    var read = Storage.Read(3, false, "save.bin");
                    RecordStore.WriteRecord(0, 1, read);
                    var buffer = new kairo.unity.util.Property(AppData.defSaveP_, AppData.defSaveI_,
                        AppData.defSaveL_, AppData.defSaveS_, AppData.defSaveB_);
                    buffer.Load(read);
                    // Same date packing as in Init: ints[1] * 10000 + ints[2] * 100 + ints[3].
                    apdat_.sysSave_.ints[14] = buffer.ints[1] * 100 * 100 + buffer.ints[2] * 100 + buffer.ints[3];
                    apdat_.sysSave_.strs[4] = JString.ValueOf(buffer.lngs[0]);
                    apdat_.sysSave_.strs[2] = buffer.strs[0];
                    apdat_.SaveSystem();
                } catch(Exception e) {
                    Log.Info(e);
                }
            }
        }

        /// <summary>
        /// Entry point of the worker thread. The stages check state_ in order inside one call, so a
        /// stage that sets the next state falls straight into that next stage.
        /// </summary>
        public void Run() {
            // ローディングマックスナンバー
            this.loadMax_ = 0;
            // Counters are reset before any stage so Draw never shows stale progress.
            this.loadCnt_ = 0;
            try {
                // ステート：起動
                if(state_ == STATE_BOOT) {
                    SubForm subForm = new SubForm();
                    try {
                        // システムバージョンを更新します。
                        if(apdat_.sysSave_.ints[0] < 102) {
                            // Raises the stored system version to 102 if it is lower and saves
                            // right away; higher values are left unchanged.
                            apdat_.sysSave_.ints[0] = 102;
                            apdat_.SaveSystem();
                        }

                        // 待ちカウントを減らします。
                        apdat_.sysSave_.ints[5]--;
                        // ints[5] counts down once per start and is saved at once, e.g. 1 becomes
                        // 0, which triggers registration when REGIST_ENABLE is set.
                        apdat_.SaveSystem();

                        // With registration disabled, a count at or below zero still goes to
                        // STATE_LOAD and keeps decreasing on each start.
                        if((apdat_.sysSave_.ints[5] <= 0)
                            && Config.REGIST_ENABLE) {
                            // レジストステートへ
                            ChangeState(STATE_REGIST);
                        } else {
                            // ロードステートへ
                            ChangeState(STATE_LOAD);
                        }

                    } catch(Exception e) {
                        if(Config.PRINT) {
                            Log.Info(e);
                        }

                        // e_ and error_ are set before the state change, so Update never sees
                        // STATE_ERROR without a message.
                        e_ = e;
                        error_ = "读取失败。";
                        ChangeState(STATE_ERROR);
                        return;
                    }
                }

                // ステート：登録
                if(state_ == STATE_REGIST) {
                    try {
                        Object[] args = new String[] { "" + (-1), "" + (0) };
                        // The response bytes are kept in regist_, where the wait stage reads the
                        // server's second line.
                        this.regist_ = apdat_.CgiRegist((String)args[0], (String)args[1]);
                        // A successful registration resets the countdown to 30 starts.
                        apdat_.sysSave_.ints[5] = 30;
                        apdat_.SaveSystem();
                        // ロードステートへ
                        ChangeState(STATE_LOAD);
                    } catch(Exception e) {
                        if(Config.PRINT) {
                            Log.Info(e);
                        }

                        e_ = e;
                        // The error text comes from apdat_'s HTTP error handling, not from the
                        // exception itself.
                        error_ = apdat_.GetHttpErrorText();
                        ChangeState(STATE_ERROR);
                        return;
                    }
                }

                // ステート：読み込み
                if(state_ == STATE_LOAD) {
                    try {
                        // System data is saved only after the whole load succeeds.
                        Load();
                        apdat_.SaveSystem();
                    } catch(Exception e) {
                        if(Config.PRINT) {
                            Log.Info(e);
                        }

                        e_ = e;
                        error_ = "读取失败。\n错误情报:" + e.ToString();

                        try {
                            // On a failed load, bit 1 of ints[1] is cleared, ints[2] is set to 0
                            // and every record of store 1 is removed, and these changes are saved.
                            apdat_.sysSave_.ints[1] =
                                BitUtil.Off(apdat_.sysSave_.ints[1], 1);
                            apdat_.sysSave_.ints[2] = 0;

                            // A failure in this cleanup is only logged; the form still reaches
                            // STATE_ERROR with the original load error.
                            RecordStore record = RecordStore.OpenRecordStore(1);
                            record.RemoveAllRecord();
                            record.CloseRecordStore();
                            apdat_.SaveSystem();
                        } catch(Exception ex) {
                            if(Config.PRINT) {
                                Log.Info(ex);
                            }
                        }

                        ChangeState(STATE_ERROR);
                        return;
                    }
                }

                // ボウウェイト
                try {
                    // The default wait is 5 ticks of 50 ms, about 250 ms, before the title form.
                    bowWait_ = 5;
                    if(regist_ != null) {
                        var split = StringUtil.Split(JString.New(regist_), "\n");
                        // If the second line of the registration response is a number above 102,
                        // the wait is skipped. A missing line or a non-numeric value also gives 0
                        // through the catch.
                        if(JInteger.ParseInt(split[1]) > 102) {
                            bowWait_ = 0;
                        }
                    }
                } catch(Exception) {
                    bowWait_ = 0;
                }
                // Each tick sleeps 50 ms; key pulse 1048576 ends the wait early.
                while(bowWait_ > 0) {
                    try {
                        JThread.Sleep(50);
                    } catch(System.Threading.ThreadAbortException) {
                    }
                    bowWait_--;
                    if(canvas_.CheckKeyPulse(1048576)) {
                        bowWait_ = 0;
                    }
                }
                // Update picks this up and changes to the title form.
                ChangeState(STATE_FINISH);
            } finally {
                // th_ is cleared on every exit from Run, including the early returns after errors.
                th_ = null;
            }
        }

        public void Load() {
            // リソースロードのマックスナンバーをセットする
            loadMax_ = 25;
            loadCnt_ = 0;

            // 古いリソースが有ればここで破棄する
            if(apdat_.resCom_ != null) {
                // Any resources from an earlier load are released before the archives are read
                // again.
                apdat_.resCom_.Dispose();
            }

            // レコードストアを開く
            RecordStore record = RecordStore.OpenRecordStore(1);

            // データファイルの読みこみ
            byte[] resData;
            byte[] jarData;
            try {
                // Store 1 holds the main resource archive in record 1 and the data archive in
                // record 0; the store is closed even if a read throws.
                resData = record.ReadRecord(1);
                jarData = record.ReadRecord(0);
            } finally {
                record.CloseRecordStore();
            }
            loadCnt_++;

            JarInflater jia = null;
            try {
                // The data archive is a JAR of text tables; for most tables each line becomes one
                // object, with its line index used as its id.
                jia = new JarInflater(jarData);

                // カテゴリロード
                var categoryLines = StringUtil.LoadStringArray(jia, "categories.txt");
                // The categories table is read first; its array length equals the number of lines
                // in categories.txt.
                apdat_.categories_ = new Category[categoryLines.Length];
                for(int i=0; i<apdat_.categories_.Length; i++) {
                    apdat_.categories_[i] = new Category(i, categoryLines[i]);
                }
                loadCnt_++;

                // アイテムロード
                var itemLines = StringUtil.LoadStringArray(jia, "items.txt");
                apdat_.itemData_ = new Item[itemLines.Length];
                for(int i=0; i<apdat_.itemData_.Length; i++) {
                    apdat_.itemData_[i] = new Item(i, itemLines[i]);
                }

                // 取り扱いのスタートとレングス
                AppData.COMMODITY_START = -1;
                AppData.COMMODITY_LENGTH = 0;
                // Finds the first commodity index and the number of commodities among all items,
                // e.g. types [other, C, C, other, C] give START 1 and LENGTH 3; the count includes
                // commodities that are not adjacent.
                for(int i=0; i<apdat_.itemData_.Length; i++) {
                    // アイテムのみです
                    if(apdat_.itemData_[i].type_ != Item.TYPE_COMMODITY) {
                        continue;
                    }
                    // When no item is a TYPE_COMMODITY, START stays at -1 and LENGTH stays at 0.
                    if(AppData.COMMODITY_START == -1) {
                        AppData.COMMODITY_START = i;
                    }
                    AppData.COMMODITY_LENGTH++;
                }
                loadCnt_++;

                // 操作説明
                InputStream stream = null;
                try {
                    stream = jia.GetInputStream("manual.txt");
                    byte[] manualBytes = StreamUtil.Read(stream);
                    // manual.txt is split on '|' into separate pages of text.
                    apdat_.manualTexts_ = StringUtil.Split(JString.New(manualBytes), "|");
                } finally {
                    if(stream != null) {
                        stream.Close();
                    }
                    stream = null;
                }
                byte[] talkBytes;
                try {
                    stream = jia.GetInputStream("talk.txt");
                    talkBytes = StreamUtil.Read(stream);
                    AppData.TALK_MESSAGE = StringUtil.Split(JString.New(talkBytes), "|");
                } finally {
                    if(stream != null) {
                        stream.Close();
                    }
                    stream = null;
                }
                loadCnt_++;

                // ニュース
                byte[] newsBytes;
                string[] newsLines;
                int newsIndex;
                string[] newsFields;
                // Each '|' entry of news.txt must hold type, title and text separated by tabs; a
                // missing field or a non-numeric type throws and aborts the whole load.
                try {
                    stream = jia.GetInputStream("news.txt");
                    newsBytes = StreamUtil.Read(stream);
                    newsLines = StringUtil.Split(JString.New(newsBytes), "|");
                    apdat_.newsTypes_ = new int[newsLines.Length];
                    apdat_.newsTitles_ = new String[newsLines.Length];
                    apdat_.newsTexts_ = new String[newsLines.Length];
                    for(newsIndex = 0; newsIndex < newsLines.Length; newsIndex++) {
                        // newsFields[0] is parsed as the integer type; fields 1 and 2 are stored
                        // as the title and text strings.
                        newsFields = StringUtil.Split(newsLines[newsIndex], "\t");
                        apdat_.newsTypes_[newsIndex] = JInteger.ParseInt(newsFields[0]);
                        apdat_.newsTitles_[newsIndex] = newsFields[1];
                        apdat_.newsTexts_[newsIndex] = newsFields[2];
                    }
                } finally {
                    if(stream != null) {
                        stream.Close();
                    }
                    stream = null;
                }
                loadCnt_++;

                // イベントロード
                var eventLines = StringUtil.LoadStringArray(jia, "events.txt");
                // Event objects are built in file order, so an event's id is its line number in
                // events.txt.
                apdat_.eventData_ = new EventData[eventLines.Length];
                for(int i=0; i<apdat_.eventData_.Length; i++) {
                    apdat_.eventData_[i] = new EventData(i, eventLines[i]);
                }
                loadCnt_++;

                // イベントメッセージロード
                byte[] eventMsgBytes;
                try {
                    stream = jia.GetInputStream("evtmsgs.txt");
                    eventMsgBytes = StreamUtil.Read(stream);
                    // evtmsgs.txt is kept as a flat '|'-separated array of strings rather than
                    // being parsed per line.
                    apdat_.eventMsgs_ = StringUtil.Split(JString.New(eventMsgBytes), "|");
                } finally {
                    if(stream != null) {
                        stream.Close();
                    }
                    stream = null;
                }
                loadCnt_++;

                // キャラクター
                var charaLines = StringUtil.LoadStringArray(jia, "charas.txt");
                apdat_.characters_ = new Character[charaLines.Length];
                for(int i=0; i<apdat_.characters_.Length; i++) {
                    apdat_.characters_[i] = new Character(i, charaLines[i]);
                }
                loadCnt_++;

                // 商店街チップモデルデータ
                string[] chipLines = StringUtil.LoadStringArray(jia, "town_chips.txt");
                // The town chip models take no index, unlike most tables, so their order is the
                // only link to their line.
                apdat_.townChipModels_ = new TChipModel[chipLines.Length];
                for(int i=0; i<apdat_.townChipModels_.Length; i++) {
                    apdat_.townChipModels_[i] = new TChipModel(chipLines[i]);
                }
                loadCnt_++;

                // 店舗チップモデルのデータ
                chipLines = StringUtil.LoadStringArray(jia, "shop_chips.txt");
                apdat_.shopChipModels_ = new SChipModel[chipLines.Length];
                for(int i=0; i<apdat_.shopChipModels_.Length; i++) {
                    apdat_.shopChipModels_[i] = new SChipModel(chipLines[i]);
                }
                loadCnt_++;

                // 地図データです
                var mapLines = StringUtil.LoadStringArray(jia, "map.txt");
                // These maps receive their chip data later from mapchart.txt in the main archive,
                // so this table must be loaded first.
                apdat_.maps_ = new TMap[mapLines.Length];
                for(int i=0; i<apdat_.maps_.Length; i++) {
                    apdat_.maps_[i] = new TMap(i, mapLines[i]);
                }
                loadCnt_++;

                // ジョブデータです。
                var jobLines = StringUtil.LoadStringArray(jia, "jobs.txt");
                apdat_.jobs_ = new Job[jobLines.Length];
                for(int i=0; i<apdat_.jobs_.Length; i++) {
                    apdat_.jobs_[i] = new Job(i, jobLines[i]);
                }
                loadCnt_++;

                // ラックデータです
                var rackLines = StringUtil.LoadStringArray(jia, "racks.txt");
                apdat_.rackData_ = new RackData[rackLines.Length];
                for(int i=0; i<apdat_.rackData_.Length; i++) {
                    apdat_.rackData_[i] = new RackData();
                    // Each rack is constructed empty and then filled by Load from its line.
                    apdat_.rackData_[i].Load(rackLines[i]);
                }
                loadCnt_++;

                // プランデータロード
                var planLines = StringUtil.LoadStringArray(jia, "plans.txt");
                apdat_.planData_ = new PlanData[planLines.Length];
                for(int i=0; i<apdat_.planData_.Length; i++) {
                    apdat_.planData_[i] = new PlanData(i, planLines[i]);
                }
                loadCnt_++;

                // パッキングのデータです
                var packingLines = StringUtil.LoadStringArray(jia, "packings.txt");
                apdat_.packings_ = new PackingData[packingLines.Length];
                for(int i=0; i<apdat_.packings_.Length; i++) {
                    apdat_.packings_[i] = new PackingData(i, packingLines[i]);
                }
                loadCnt_++;

                // 探索イベントデータです。
                var searchLines = StringUtil.LoadStringArray(jia, "searchEvents.txt");
                apdat_.searchEvents_ = new SearchEvent[searchLines.Length];
                for(int i=0; i<apdat_.searchEvents_.Length; i++) {
                    apdat_.searchEvents_[i] = new SearchEvent(i, searchLines[i]);
                }
                loadCnt_++;

                // 称号データです
                var titleLines = StringUtil.LoadStringArray(jia, "titles.txt");
                // Titles are kept both as one flat list and as groups: each level-1 entry starts a
                // group that runs up to the next level-1 entry.
                apdat_.titleAllList_ = new TitleData[titleLines.Length];
                int count = 0;
                for(int i=0; i<apdat_.titleAllList_.Length; i++) {
                    apdat_.titleAllList_[i] = new TitleData(i, titleLines[i]);
                    if(apdat_.titleAllList_[i].level_ == 1) {
                        count++;
                    }
                }
                // index walks through the flat list, so groups are filled in file order; this
                // expects the list to begin with a level-1 entry.
                int index = 0;
                apdat_.titles_ = new TitleData[count][];
                for(int i=0; i<apdat_.titles_.Length; i++) {
                    count = 1;
                    // Counts the entries after the group's head until the next level-1 entry, e.g.
                    // levels [1, 2, 3, 1, 2] give groups of 3 and 2.
                    for(int j=index+1; j<apdat_.titleAllList_.Length; j++) {
                        if(apdat_.titleAllList_[j].level_ == 1) {
                            break;
                        }
                        count++;
                    }
                    apdat_.titles_[i] = new TitleData[count];
                    for(int k=0; k<apdat_.titles_[i].Length; k++) {
                        apdat_.titles_[i][k] = apdat_.titleAllList_[index];
                        index++;
                    }
                }
                loadCnt_++;

                // 固定値データです。
                byte[] valueBytes = jia.GetData("values.txt");
                // values.txt is one tab-separated line of integers; a non-numeric field throws and
                // aborts the load.
                var valueFields = StringUtil.Split(JString.New(valueBytes), "\t");
                apdat_.fixedValues_ = new int[valueFields.Length];
                for(int i=0; i<valueFields.Length; i++) {
                    apdat_.fixedValues_[i] = JInteger.ParseInt(valueFields[i]);
                }
            } catch(Exception e) {
                // Logs how many steps finished before the failure, then rethrows so Run reports
                // the error.
                if(Config.PRINT) {
                    Log.Info("读取=" + loadCnt_);
                }
                throw e;
            } finally {
                // The archive is closed whether parsing succeeded or not.
                if(jia != null) {
                    jia.Close();
                }
                jia = null;
            }

            // メインリソース
            try {
                // The main resource archive both feeds resCom_ and supplies the map chart, shop
                // map sources and title text.
                jia = new JarInflater(resData);
                if(apdat_.resCom_ != null) {
                    apdat_.resCom_.Dispose();
                }
                // The seven null arguments build a manager with default settings, unlike
                // resSChipLevel_ below.
                apdat_.resCom_ = new ResourceManager(null, null, null, null, null, null, null);
                apdat_.resCom_.Load(jia, 3);
                loadCnt_++;

                // 地図チップです。
                string[] chartLines = StringUtil.LoadStringArray(jia, "mapchart.txt");
                // The first line of mapchart.txt holds tab-separated entries of the form
                // "id,width,height,shopX,shopY;chips", e.g. "3,10,8,2,4;..." loads the chips into
                // map 3 with size 10 by 8 and shop at 2, 4.
                foreach(String s in StringUtil.Split(chartLines[0], "\t")) {
                    string[] parts = StringUtil.Split(s, ";");
                    String[] values = StringUtil.Split(parts[0], ",");
                    int mapId = JInteger.ParseInt(values[0]);
                    int width = JInteger.ParseInt(values[1]);
                    int height = JInteger.ParseInt(values[2]);
                    int shopX = JInteger.ParseInt(values[3]);
                    int shopY = JInteger.ParseInt(values[4]);
                    // Every map with a matching id is loaded; ids without a matching map are
                    // ignored.
                    for(int i=0; i<apdat_.maps_.Length; i++) {
                        TMap map = apdat_.maps_[i];
                        if(map.id_ == mapId) {
                            map.Load(parts[1], width, height, shopX, shopY);
                        }
                    }
                }
                // Each map's preview is the map whose id is 100 higher, e.g. map 5 gets map 105,
                // or null if there is none.
                for(int i=0; i<apdat_.maps_.Length; i++) {
                    TMap map = apdat_.maps_[i];
                    map.preview_ = null;
                    for(int j=0; j<apdat_.maps_.Length; j++) {
                        if(map.id_ + 100 == apdat_.maps_[j].id_) {
                            map.preview_ = apdat_.maps_[j];
                            break;
                        }
                    }
                }
                loadCnt_++;

                // 商店マップのソース
                apdat_.shopMapSource_ = new string[3];
                for(int i=0; i<apdat_.shopMapSource_.Length; i++) {
                    apdat_.shopMapSource_[i] = JString.New(jia.GetData("shop_map" + (i + 1) + ".txt"));
                }

                // タイトルロード
                apdat_.title_ = JString.New(jia.GetData("title.txt"));
            } catch(Exception e) {
                if(Config.PRINT) {
                    Log.Info("读取=" + loadCnt_);
                }
                throw e;
            } finally {
                if(jia != null) {
                    jia.Close();
                }
                jia = null;
            }

            // 人物画像
            if(apdat_.resHuman_ != null) {
                apdat_.resHuman_.Dispose();
            }
            apdat_.resHuman_ = new ResourceManager(null, null, null, null, null, null, null);
            // The image sets come from further records of store 1, and each old manager is
            // disposed before it is replaced.
            apdat_.resHuman_.Load(RecordStore.ReadRecord(1, 10), 3);
            loadCnt_++;

            // 従業員画像
            if(apdat_.resWorker_ != null) {
                apdat_.resWorker_.Dispose();
            }
            apdat_.resWorker_ = new ResourceManager(null, null, null, null, null, null, null);
            apdat_.resWorker_.Load(RecordStore.ReadRecord(1, 4), 3);
            loadCnt_++;

            // マップ画像
            if(apdat_.resMap_ != null) {
                apdat_.resMap_.Dispose();
            }
            apdat_.resMap_ = new ResourceManager(null, null, null, null, null, null, null);
            apdat_.resMap_.Load(RecordStore.ReadRecord(1, 8), 3);
            loadCnt_++;

            // 商品画像
            if(apdat_.resShop_ != null) {
                apdat_.resShop_.Dispose();
            }
            apdat_.resShop_ = new ResourceManager(null, null, null, null, null, null, null);
            apdat_.resShop_.Load(RecordStore.ReadRecord(1, 5), 3);
            loadCnt_++;

            // マップの店舗チップ原画像
            if(apdat_.resTChip_ != null) {
                apdat_.resTChip_.Dispose();
            }
            apdat_.resTChip_ = new ResourceManager(null, null, null, null, null, null, null);
            apdat_.resTChip_.Load(RecordStore.ReadRecord(1, 12), 3);
            loadCnt_++;

            // 背景の画像
            if(apdat_.resSChip_ != null) {
                apdat_.resSChip_.Dispose();
            }
            apdat_.resSChip_ = new ResourceManager(null, null, null, null, null, null, null);
            apdat_.resSChip_.Load(RecordStore.ReadRecord(1, 6), 3);
            loadCnt_++;
            // The level is set to 0 before it is used to build the file names for the level chips.
            apdat_.loadedSChipResourceLevel_ = 0;

            // レベル別チップ
            if(apdat_.resSChipLevel_ != null) {
                apdat_.resSChipLevel_.Dispose();
            }
            // With level 0 the manager uses img0.inf and seb0.inf.
            apdat_.resSChipLevel_ = new ResourceManager("img" + apdat_.loadedSChipResourceLevel_ + ".inf",
                "seb" + apdat_.loadedSChipResourceLevel_ + ".inf", null, null, null, null, null);
            apdat_.resSChipLevel_.Load(RecordStore.ReadRecord(1, 9), 3);
            loadCnt_++;

            // サウンド
            if(apdat_.resSound_ != null) {
                apdat_.resSound_.Dispose();
            }
            apdat_.resSound_ = null;
            apdat_.resSound_ = new ResourceManager(null, null, null, null, null, null, null);
            // Sound is loaded by file name from the AppData table rather than from the record
            // store.
            apdat_.resSound_.Load(AppData.RSFILENAMESS[1][7], 3);

            // ループ
            for(int i=0; i<AppData.BGM.Length; i++) {
                // Every index in AppData.BGM must exist in the sound array; BGM is set to loop
                // with -1 and type 0.
                apdat_.resSound_.sound[AppData.BGM[i]].SetLoop(-1);
                apdat_.resSound_.sound[AppData.BGM[i]].SetSoundType(0);
            }
            for(int i=0; i<AppData.SE.Length; i++) {
                // Sound effects get type 1 and keep their default loop setting.
                apdat_.resSound_.sound[AppData.SE[i]].SetSoundType(1);
            }
            loadCnt_++;

            // 少し待ちます。
            JThread.Sleep(100);
            // Logs the final step count after the short pause.
            if(Config.PRINT) {
                Log.Info("读取=" + loadCnt_);
            }
        }

        // =========================================================================

        /// <summary>
        /// hashCode.
        /// </summary>
        public override int GetHashCode() {
            // Uses the base class hash code without change.
            return base.GetHashCode();
        }
    }

}
