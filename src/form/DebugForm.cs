
/*
 * Hidden debug screen for editing save data and opening event and discovery popups. Init caches
 * the AppData, Canvas and FormManager singletons that Update and Draw rely on, so it must run
 * first. state_ picks the mode. In mode 0, a 14-row menu, UP and DOWN move select_, and LEFT,
 * RIGHT or FIRE act on the chosen row. In mode 1, a scrolling stock list, the same keys pick an
 * item and edit its stock and found flag. Draw renders the state_, select_, itemSelect_ and
 * itemScroll_ that Update changes, and both take the current map from the index in save_.ints[5].
 */
using game;
using kairo.unity.ui;
using kairo.unity.form;

using java.io;
using java.lang;

using main;
using cfg;
using data;

namespace form {
/**
 * 非表示コマンド画面.
 */
public class DebugForm : MyFormBase {



    private AppData apdat_;


    private Canvas canvas_;


    private FormManager formMan_;


    /// <summary>
    /// Row in the state 0 menu, 0 to 13. Its value must match the order of rows that Draw builds in
    /// ms, because both use the same index.
    /// </summary>
    private int  select_;

    private string[] eventName_ = new string[]{
        "喜悦", "悲伤", "夏", "冬",
        "称号获得", "更新", "队伍", "迁移" };

    private string[] findName_ = new string[]{
        "卖场发现",  "地图发现", "种类发现", "发现商品"
    };

    /// <summary>
    /// Index into stocks_, itemData_ and findItems_ for the row chosen in state 1.
    /// </summary>
    private int  itemSelect_;

    /// <summary>
    /// First stock row drawn in state 1. Update keeps itemSelect_ within the 16 rows that start
    /// here.
    /// </summary>
    private int  itemScroll_;
    
    /// <summary>
    /// 0 shows the main menu and 1 shows the stock list. Only Update changes it, and Init resets it
    /// to 0.
    /// </summary>
    private int  state_;

    /// <summary>
    /// Passed to SubForm.MakeEvent2 and used directly as an index into eventName_, so
    /// SubForm.EVENT_HAPPY to EVENT_END-1 must fall within its eight entries.
    /// </summary>
    private int eventNum;

    /// <summary>
    /// Kept between 0 and 3 to match the four findName_ entries, and added to
    /// SubForm.TYPE_FIND_RACK to pick the popup type.
    /// </summary>
    private int findNum;


    public DebugForm() : base(5)
    {
    }


    public override bool  Init()
    {
        apdat_      = AppData.GetInstance();
        canvas_     = Canvas.GetInstance();
        formMan_    = FormManager.GetInstance();
        canvas_.DecideKeyState();
        // Soft label slot 3 is the one Update checks to close this form.
        SetSoftLabel(AppData.softLabels_[0], AppData.softLabels_[3]);
        state_ = 0;
        return true;
    }


    public override bool  Update()
    {
        // This check comes before the state dispatch, so soft label 3 pops the form from either
        // state.
        if (apdat_.IsPushSoftLabel(3))
        {
            return formMan_.Pop();
        }
        // The map shown by the fame and exploration rows is the one at save_.ints[5]. Draw uses
        // the same lookup.
        TMap m = apdat_.maps_[apdat_.save_.ints[5]];
        // state_ == 0
        if (state_ == 0)
        {
            // Must equal the number of rows Draw builds in ms, or the cursor could land past the
            // last row.
            int rowCount = 14;
            if (canvas_.CheckKeyRepeat(Canvas.K_UP))
            {
                // Adding rowCount before the modulo keeps the index non-negative when wrapping up from
                // row 0.
                select_ = (select_ - 1 + rowCount) % rowCount;
            }
            if (canvas_.CheckKeyRepeat(Canvas.K_DOWN))
            {
                select_ = (select_ + 1 + rowCount) % rowCount;
            }
        
            if (select_ == 0)
            {
                if (canvas_.CheckKeyRepeat(Canvas.K_LEFT))
                {
                    // Funds move in steps of 100000, with a floor of 0 and no upper cap.
                    apdat_.save_.lngs[0] = AppData.ClampMin(apdat_.save_.lngs[0] - 100000L, 0L);
                }
                if (canvas_.CheckKeyRepeat(Canvas.K_RIGHT))
                {
                    apdat_.save_.lngs[0] = apdat_.save_.lngs[0] + 100000;
                }
            }
            if (select_ == 1)
            {
                if (canvas_.CheckKeyRepeat(Canvas.K_LEFT))
                {
                    // The satisfaction value that Draw labels in pts moves in steps of 10, with a
                    // floor of 0.
                    apdat_.save_.ints[11] = AppData.ClampMin(apdat_.save_.ints[11] - 10, 0);
                }
                if (canvas_.CheckKeyRepeat(Canvas.K_RIGHT))
                {
                    apdat_.save_.ints[11] = apdat_.save_.ints[11] + 10;
                }
            }
            if (select_ == 2)
            {
                if (canvas_.CheckKeyRepeat(Canvas.K_FIRE))
                {
                    for (int i = 0; i < apdat_.findItems_.Length; i++)
                    {
                        // Only TYPE_COMMODITY items are marked found. The loop bound comes from
                        // findItems_, so itemData_ must be at least that long.
                        if (apdat_.itemData_[i].type_ != Item.TYPE_COMMODITY)
                            continue;
                        apdat_.SetFindItem(i);
                    }
                }
            }
            if (select_ == 3)
            {
                if (canvas_.CheckKeyRepeat(Canvas.K_FIRE))
                {
                    // Only maps whose preview_ is set are marked as found. The others are left
                    // unchanged.
                    for (int i = 0; i < apdat_.findMaps_.Length; i++)
                    {
                        if (apdat_.maps_[i].preview_ == null)
                            continue;
                        apdat_.findMaps_[i] = true;
                    }
                }
            }
            if (select_ == 4)
            {
                if (canvas_.CheckKeyRepeat(Canvas.K_FIRE))
                {
                    // Marks every rack as found, with no filter.
                    for (int i = 0; i < apdat_.findRacks_.Length; i++)
                    {
                        apdat_.findRacks_[i] = true;
                    }
                }
            }
            if (select_ == 5)
            {
                if (canvas_.CheckKeyRepeat(Canvas.K_FIRE))
                {
                    // This is a global setting, so the change holds outside this form as well.
                    MyConfig.SHOW_MAP_INFO = !MyConfig.SHOW_MAP_INFO;
                }
            }
            if (select_ == 6)
            {
                if (canvas_.CheckKeyRepeat(Canvas.K_FIRE))
                {
                    // Raises each negative title level to 0. Levels at 0 or above are left as they
                    // are.
                    for (int i = 0; i < apdat_.titleLevel_.Length; i++)
                    {
                        if (apdat_.titleLevel_[i] < 0)
                            apdat_.titleLevel_[i] = 0;
                    }
                }
            }
            if (select_ == 7)
            {
                if (canvas_.CheckKeyRepeat(Canvas.K_LEFT))
                {
                    // Fame moves in steps of 10 within 0 to 100. For example, 95 plus 10 gives
                    // 100.
                    m.famous_ = AppData.ClampMin(m.famous_ - 10, 0);
                }
                if (canvas_.CheckKeyRepeat(Canvas.K_RIGHT))
                {
                    m.famous_ = AppData.ClampMax(m.famous_ + 10, 100);
                }
            }
            if (select_ == 8)
            {
                if (canvas_.CheckKeyRepeat(Canvas.K_LEFT))
                {
                    // Exploration count stays between 1 and the map's searchTotal_.
                    m.searchCount_ = AppData.ClampMin(m.searchCount_ - 1, 1);
                }
                if (canvas_.CheckKeyRepeat(Canvas.K_RIGHT))
                {
                    m.searchCount_ = AppData.ClampMax(m.searchCount_ + 1, m.searchTotal_);
                }
            }
            if (select_ == 9)
            {
                // This row uses CheckKeyPulse where most rows use CheckKeyRepeat. itemSelect_ and
                // itemScroll_ are not reset, so the list reopens where it was left.
                if (canvas_.CheckKeyPulse(Canvas.K_FIRE))
                {
                    state_ = 1;
                }
            }
            if (select_ == 10)
            {
                if (canvas_.CheckKeyRepeat(Canvas.K_LEFT))
                {
                    // Year index, drawn as value plus 1. It has a floor of 0 and no cap.
                    apdat_.save_.ints[1] = AppData.ClampMin(apdat_.save_.ints[1] - 1, 0);
                }
                if (canvas_.CheckKeyRepeat(Canvas.K_RIGHT))
                {
                    apdat_.save_.ints[1] = apdat_.save_.ints[1] + 1;
                }
            }
            if (select_ == 11)
            {
                if (canvas_.CheckKeyRepeat(Canvas.K_LEFT))
                {
                    apdat_.save_.ints[2] = AppData.ClampMin(apdat_.save_.ints[2] - 1, 0);
                }
                if (canvas_.CheckKeyRepeat(Canvas.K_RIGHT))
                {
                    // Month index kept within 0 to 11, which Draw shows as 1 to 12.
                    apdat_.save_.ints[2] = AppData.ClampMax(apdat_.save_.ints[2] + 1, 11);
                }
            }
            if (select_ == 12) {
                if (canvas_.CheckKeyRepeat(Canvas.K_LEFT))
                {
                    eventNum = AppData.ClampMin(eventNum-1, SubForm.EVENT_HAPPY);
                }
                if (canvas_.CheckKeyRepeat(Canvas.K_RIGHT))
                {
                    eventNum = AppData.ClampMax(eventNum+1, SubForm.EVENT_END-1);
                }
                if (canvas_.CheckKeyPulse(Canvas.K_FIRE))
                {
                    formMan_.Push(SubForm.MakeEvent2(eventNum));
                }
            }
            if (select_ == 13) {
                if (canvas_.CheckKeyRepeat(Canvas.K_LEFT))
                {
                    findNum = AppData.ClampMin(findNum-1, 0);
                }
                if (canvas_.CheckKeyRepeat(Canvas.K_RIGHT))
                {
                    findNum = AppData.ClampMax(findNum+1, 3);
                }
                if (canvas_.CheckKeyPulse(Canvas.K_FIRE))
                {
                    // Goes through the base Push rather than formMan_.Push as row 12 does. arg1_
                    // is set to 0 before the popup is shown.
                    SubForm f = new SubForm(SubForm.TYPE_FIND_RACK + findNum);
                    f.arg1_ = 0;
                    Push(f);
                }
            }
        }
        // state_ == 1
        else if (state_ == 1)
        {
            if (canvas_.CheckKeyRepeat(Canvas.K_UP))
            {
                // Wraps across the whole stocks_ array in both directions, using the same trick as
                // the menu cursor.
                itemSelect_ = (itemSelect_ - 1 + apdat_.stocks_.Length) % apdat_.stocks_.Length;
            }
            if (canvas_.CheckKeyRepeat(Canvas.K_DOWN))
            {
                itemSelect_ = (itemSelect_ + 1 + apdat_.stocks_.Length) % apdat_.stocks_.Length;
            }
            // Scrolls so the selection stays in a 16-row window. For example, itemSelect_ 20 with
            // itemScroll_ 0 gives itemScroll_ 5, showing rows 5 to 20.
            if (itemSelect_ >= itemScroll_ + 16)
            {
                itemScroll_ = itemSelect_ - 15;
            }
            if (itemSelect_ < itemScroll_)
            {
                itemScroll_ = itemSelect_;
            }
            if (canvas_.CheckKeyRepeat(Canvas.K_FIRE))
            {
                // This only sets the found flag. Nothing on this screen clears it.
                apdat_.findItems_[itemSelect_] = true;
            }
            if (canvas_.CheckKeyRepeat(Canvas.K_RIGHT))
            {
                // Stock changes in steps of 10 and is clamped to 0 to 999.
                apdat_.stocks_[itemSelect_] = AppData.Clamp(apdat_.stocks_[itemSelect_] + 10, 0, 999);
            }
            if (canvas_.CheckKeyRepeat(Canvas.K_LEFT))
            {
                apdat_.stocks_[itemSelect_] = AppData.Clamp(apdat_.stocks_[itemSelect_] - 10, 0, 999);
            }
            if (apdat_.IsPushSoftLabel(3))
            {
                state_ = 0;
            }
        }
        
        return true;
    }


    public override void  Draw(Graphics g)
    {
        // Clears a 240 by 240 area to black before drawing either mode.
        g.SetColor( Graphics.GetColorOfRGB(0, 0, 0) );
        g.FillRect(0, 0, 240, 240);
        TMap m = apdat_.maps_[apdat_.save_.ints[5]];
    
        if (state_ == 0)
        {
            // Each entry holds a label and a value, in select_ order. The event and find values
            // index eventName_ and findName_ with the counters that Update keeps in range.
            string[][] ms = new string[][]{
                new string[]{"资金",          AppData.CommaSeparate(apdat_.save_.lngs[0]) + " 元"},
                new string[]{"满意度",          AppData.CommaSeparate(apdat_.save_.ints[11]) + " pts" },
                new string[]{"商品 AllOn",    "执行"},
                new string[]{"镇 AllOn",        "执行"},
                new string[]{"卖场 AllOn",        "执行"},
                new string[]{"地图情报",    (!MyConfig.SHOW_MAP_INFO ? "×" : "○")},
                new string[]{"称号 AllOn",    "执行"},
                new string[]{"知名度", string.Empty + m.famous_},
                new string[]{"开拓度", string.Empty + m.searchCount_}, 
                new string[]{"库存", "打开"},
                new string[]{"年", string.Empty + (apdat_.save_.ints[1] + 1) + " 年"},
                new string[]{"月", string.Empty + (apdat_.save_.ints[2] + 1) + " 月"},
                new string[]{"事件", string.Empty+eventName_[eventNum]},
                new string[]{"发现", string.Empty+findName_[findNum]},
            };
            g.SetColor( Graphics.GetColorOfRGB(255, 255, 255) );
            for (int i = 0; i < ms.Length; i++)
            {
                // Labels go at x 20, values at x 120, and the selection mark at x 5, with 14
                // pixels per row starting at y 10.
                g.DrawString(ms[i][0], 20, 10 + i*14);
                g.DrawString(ms[i][1], 120, 10 + i*14);
                if (select_ == i)
                {
                    g.DrawString("○", 5, 10 + i*14);
                }
            }
        }
        else if (state_ == 1)
        {
            g.SetColor( Graphics.GetColorOfRGB(255, 255, 255) );
            int y = 10;
            // Starts at the scroll offset so the list lines up with itemScroll_ in Update.
            for (int i = itemScroll_; i < apdat_.stocks_.Length; i++)
            {
                if (i >= apdat_.stocks_.Length)
                    continue;
                g.DrawString(i + "." + apdat_.itemData_[i].name_, 20, y);
                // Shows whether the item has been found, as a cross or a circle.
                g.DrawString((!apdat_.findItems_[i] ? "×" : "○"), 120, y);
                g.DrawString(string.Empty + apdat_.stocks_[i] + "个", 160, y);
                if (itemSelect_ == i)
                {
                    g.DrawString("○", 5, y);
                }
                y += 14;
                // Stops once the next row would start below 240.
                if (y > 240)
                    break;
            }
        }
    }


    /// <summary>
    /// Nothing is reloaded on resume, so state_ and the selections stay as they were.
    /// </summary>
    public override bool  Resume()
    {
        return true;
    }


    public override bool  Finish()
    {
        return true;
    }
}
}
