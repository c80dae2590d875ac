/*
 * Draws one pop-up window per frame, picking its layout from type_, and registers its touch areas
 * through GameView.AddTouch while drawing, so each hit box matches what is on screen. Nearly every
 * branch adds half of (game height − 240) to its y values, which keeps a 240-high layout centred
 * on taller screens. Data comes from apdat_ (characters, workers, save values, resources) and from
 * per-form fields such as page_, select_, scrollValue_ and frame_. Draw is not read-only: some
 * branches advance frame_, eventAnim_ and pushTime, and the commodity branch changes slot
 * quantities in apdat_.slots_, so it is meant to run exactly once per frame.
 */
using System;
using kairo.common.cfg;
namespace form
{
    using Graphics = kairo.unity.ui.Graphics;
    using Font = kairo.unity.ui.Font;
    using BitUtil = kairo.unity.util.BitUtil;
    using StringUtil = kairo.unity.util.StringUtil;
    using GameView = surface.GameView;
    using TouchOption = kairo.unity.surface.TouchOption;
    using FormBase = kairo.unity.form.FormBase;
    using TextLayout = kairo.unity.ui.TextLayout;
    /// <summary>
    /// One form class serves every pop-up kind. type_ picks the Draw branch, and fields such as
    /// page_, select_ and scrollValue_ hold the current page, the highlighted row and the first
    /// visible row for whichever kind is open.
    /// </summary>
    public partial class SubForm : MyFormBase
    {
        /// <summary>
        /// Renders the window for the current type_ and adds this frame's touch areas as a side
        /// effect. Every early return below also skips touch registration, so the form adds no
        /// touch areas in that frame.
        /// </summary>
        public override void  Draw(Graphics g)
        {
            
            // untilActiveHide_, or a positive wait_, suppresses the whole window, including all of
            // its touch areas.
            if (untilActiveHide_ || this.wait_ > 0)
            {
                return ;
            }
            
            
            // Kinds flagged in NOACTIVE_HIDE vanish while another form is on top. The one
            // exception is a top form with id 4 whose IsMenu() is true, so these windows stay
            // visible behind that menu. The cast assumes a form with id 4 is always a SubForm; any
            // other class with that id would throw InvalidCastException here.
            if (NOACTIVE_HIDE[type_] && apdat_.IsTopForm(this) == false)
            {
                FormBase topForm = formMan_.GetTopForm();
                if (!(topForm.GetId() == 4 && ((SubForm)topForm).IsMenu()))
                {
                    return ;
                }
            }
            
            
            // The font is fetched once and used only for width measurement: button labels here,
            // and category and item names in the discovery notices.
            Font font = g.GetFont(null);
            // Types 1, 9 and 14 share one message box with a row of centred buttons taken from
            // selectButtons_.
            if (type_ == 1 || type_ == 9 || type_ == 14)
            {
                // Vertical offset that centres the 240-high layout. For example, a game height of
                // 320 gives (320 − 240) / 2 = 40 px added to every y.
                int plusHeight = (view_.GetGameHeight() - 240) / 2;
                apdat_.DrawWindow(g, 210, 110, 0 + plusHeight, "信息");
                apdat_.DrawBox(g, 26, 90 + plusHeight, 213, 148 + plusHeight);
                TextLayout.Draw(g, text_, 26, 105 + plusHeight, 187, 32, Graphics.GetColorOfRGB(37, 35, 54), 6, 34);
                // The widest label sets one shared width for all highlights and hit boxes, so
                // every button is the same size whatever its own text length.
                int maxStrWidth = 0;
                int i, len;
                for (i = 0; i < selectButtons_.Length; i++)
                {
                    len = font.StringWidth(selectButtons_[i]);
                    if (maxStrWidth < len)
                    {
                        maxStrWidth = len;
                    }
                }
                // Adds 2 px of padding to the measured width before it is used for the highlight
                // and the touch rectangle.
                maxStrWidth += 2;
                int sep = 65;
                for (int j = 0; j < selectButtons_.Length; j++)
                {
                    // Centres the buttons on x = 120 with a 65 px step, using integer division.
                    // Two buttons: start = 120 − 65/2 = 88, so the centres are 88 and 153. Three
                    // buttons: start = 120 − 130/2 = 55, so the centres are 55, 120 and 185.
                    int x = (120 - (selectButtons_.Length - 1) * sep / 2) + j * sep;
                    if (j == select_)
                    {
                        g.SetColor(Graphics.GetColorOfRGB(175, 175, 255));
                        // The highlight grows by FILL_MARGIN_W and FILL_MARGIN_H on every side, so
                        // it is larger than the touch rectangle registered below.
                        g.FillRect(x - maxStrWidth / 2 - 5 - main.AppData.FILL_MARGIN_W, 154 - main.AppData.FILL_MARGIN_H + plusHeight, maxStrWidth + 10 + main.AppData.FILL_MARGIN_W * 2, 14 + main.AppData.FILL_MARGIN_H * 2);
                    }
                    g.SetColor(Graphics.GetColorOfRGB(37, 35, 54));
                    g.DrawString(selectButtons_[j], x, 155 + plusHeight, 2);
                    // A single button registers AddTouch(2) with no rectangle and no value. With
                    // several buttons, each gets its own rectangle and the value 131072 | j, which
                    // differs for each button index j.
                    if (selectButtons_.Length == 1)
                    {
                        GameView.AddTouch(2);
                    }
                    else
                    {
                        GameView.AddTouch(g, 2, x - maxStrWidth / 2 - 5, 154 + plusHeight, maxStrWidth + 10, 14, 131072 | j);
                    }
                }
            }
            else if (type_ == 2)
            {
                // Menu kinds hand their layout to DrawMenu. Variant 0 is used only for type 2;
                // types 3, 4, 5 and TYPE_SAVE_MENU use variant 1. Each menu kind also adds the
                // same extra touch built with TouchOption.Create(2).
                DrawMenu(g, 0);
                GameView.AddTouch(4, 22, TouchOption.Create(2));
            }
            else if (type_ == 3 || type_ == 4 || type_ == 5)
            {
                DrawMenu(g, 1);
                GameView.AddTouch(4, 22, TouchOption.Create(2));
            }
            else if (type_ == TYPE_SAVE_MENU)
            {
                DrawMenu(g, 1);
                GameView.AddTouch(4, 22, TouchOption.Create(2));
            }
            else if (type_ == 0)
            {
                // humanCharaIndex_ must be a valid index into apdat_.characters_. The same index
                // is then looked up among hired workers to choose how the speaker is dressed and
                // posed.
                data.Character human = apdat_.characters_[humanCharaIndex_];
                int wheight = view_.GetGameHeight() - 240;
                apdat_.DrawWindow(g, 204, 132, 0 + wheight / 2, "对话窗口");
                apdat_.DrawBox(g, 26, 81 + wheight / 2, 213, 158 + wheight / 2);
                apdat_.resCom_.seb[7].Draw(g, 170, 155 + wheight / 2, apdat_.resCom_.img);
                // textLay_ is a prepared layout owned by the form. Its progress decides whether
                // the advance marker below is shown.
                textLay_.Draw(g, 36, 90 + wheight / 2);
                // The advance marker appears only once textLay_ reports that the whole text has
                // been revealed.
                if (textLay_.IsEnd())
                {
                    apdat_.resCom_.seb[8].Draw(g, 201, 151 + wheight / 2, apdat_.resCom_.img);
                }
                g.SetColor(Graphics.GetColorOfRGB(28, 61, 25));
                g.DrawString(human.name_, 104, 166 + wheight / 2, 2);
                // The defaults are clothes 0, pose 2 and location 0. A character with a positive
                // cost, or one found among the hired workers, switches to clothes 2. A match in
                // workers_[1] also switches the pose to 8, and currLoc becomes the index of the
                // agency where the match was found.
                int clothesId = 0;
                int posId = 2;
                int currLoc = 0;
                if (apdat_.characters_[humanCharaIndex_].cost_ > 0)
                {
                    clothesId = 2;
                }
                // break leaves only the inner loop, so the scan carries on through the later
                // agencies. If the same character index appeared in more than one agency, the last
                // match would set currLoc and posId.
                for (int agencyId = 0; agencyId < apdat_.workers_.Length; agencyId++)
                {
                    for (int idx = 0; idx < apdat_.workers_[agencyId].Length; idx++)
                    {
                        if (apdat_.workers_[agencyId][idx] != null && apdat_.workers_[agencyId][idx].characterIndex_ == humanCharaIndex_)
                        {
                            clothesId = 2;
                            currLoc = agencyId;
                            if (agencyId == 1)
                            {
                                posId = 8;
                            }
                            break;
                        }
                    }
                }
                // A resourceId_ of −1 draws a fixed placeholder sprite instead of a rendered human
                // figure.
                if (human.resourceId_ == - 1)
                {
                    apdat_.resCom_.seb[6].Draw(g, 186, 171 + wheight / 2, apdat_.resCom_.img);
                }
                else
                {
                    apdat_.DrawHuman(g, 186, 179 + wheight / 2, human.resourceId_, posId, 0, clothesId, human.gender_, null, currLoc);
                }
                GameView.AddTouch(2);
            }
            else if (type_ == 6)
            {
                // Stricter than the NOACTIVE_HIDE rule above: the event window hides whenever it
                // is not the top form, even behind the menu.
                if (apdat_.IsTopForm(this) == false)
                {
                    return ;
                }
                // The extra 5 px lifts the window slightly above centre. At height 240, wheight is
                // −5 and −5 / 2 is −2, because C# truncates toward zero.
                int wheight = view_.GetGameHeight() - 240 - 5;
                apdat_.DrawWindow(g, 200, 170, wheight / 2, "事件");
                apdat_.DrawBox(g, 26, 54 + wheight / 2, 212, 199 + wheight / 2);
                // eventIds_ and eventTexts_ are parallel arrays, both indexed by page_. resEvents_
                // is indexed by the event id, not by the page.
                int eventId = eventIds_[page_];
                int y = 56 + wheight / 2;
                resEvents_[eventId].seb[0].Draw(g, 29, y + 2, resEvents_[eventId].img);
                // frame_ advances once per drawn frame and drives the text reveal: the clip height
                // is frame_ × 3, capped at 49. It reaches 48 on frame 16 and the full 49 on frame
                // 17 (17 × 3 = 51).
                frame_++;
                int maxHeight = frame_ * 3;
                if (maxHeight >= 49)
                {
                    maxHeight = 49;
                }
                // The clip grows downward each frame, so the message text is revealed from the top
                // line down.
                g.SetClip(28, y + 94, 182, maxHeight);
                TextLayout.Draw(g, eventTexts_[page_], 28, y + 94, 182, 49, Graphics.GetColorOfRGB(37, 35, 54), 4, 2);
                // A second clip keeps the animated sprites inside the picture area above the text.
                g.SetClip(30, y + 3, 178, 80);
                int spac = 46;
                // Four event ids animate a row of bouncing sprites. The happy, summer and winter
                // events share a drop-and-bounce table; the unhappy event uses a slow sinking
                // table.
                if (eventId == EVENT_HAPPY || eventId == EVENT_UNHAPPY || eventId == EVENT_SUMMER || eventId == EVENT_WINTER)
                {
                    int[] ys;
                    if (eventId == EVENT_HAPPY || eventId == EVENT_SUMMER || eventId == EVENT_WINTER)
                    {
                        ys = new int[]{10, 9, 8, 7, 6, 5, 4, 3, 2, 1, 0, 0, 0, 0, 0, 0, 1, 2, 3, 4, 4, 3, 2, 1, 0};
                    }
                    else
                    {
                        ys = new int[]{0, 0, 1, 1, 2, 2, 3, 4, 4, 5, 5, 6, 6, 7, 7, 6, 5, 4, 3, 2, 1, 1, 1, 2, 3};
                    }
                    // Each eventAnim_ entry is a separate counter for one sprite. The offset index
                    // is counter / 2, so the table plays at half speed, and the last value is held
                    // once the counter passes the table's 25 entries (counter ≥ 50). A negative
                    // counter keeps the sprite at ys[0], so a negative starting value delays that
                    // sprite.
                    for (int i = 0; i < eventAnim_.Length; i++)
                    {
                        int yOffset = ys[0];
                        if (eventAnim_[i] >= 0)
                        {
                            if (ys.Length > (eventAnim_[i] / 2))
                            {
                                yOffset = ys[(eventAnim_[i] / 2)];
                            }
                            else
                            {
                                yOffset = ys[ys.Length - 1];
                            }
                        }
                        // Sprites sit 46 px apart starting at 120 − 46 = 74, so indices 0, 1 and 2
                        // land at 74, 120 and 166. Frame i of seb[1] gives each position its own
                        // image.
                        resEvents_[eventId].seb[1].DrawFrame(g, (120 - spac) + i * spac, y + 82 + yOffset, resEvents_[eventId].img, i);
                        eventAnim_[i]++;
                    }
                }
                // The renewal event loops its animation endlessly by taking frame_ modulo the
                // sprite's frame count.
                if (eventId == EVENT_RENEWAL)
                {
                    resEvents_[eventId].seb[1].DrawFrame(g, 29, y + 2, resEvents_[eventId].img, frame_ % resEvents_[eventId].seb[1].GetMaxFrame());
                }
                g.ClearClip();
                // The advance marker appears only once frame_ reaches 17, even though the
                // touch below is registered from the first frame.
                if (frame_ >= 17)
                {
                    apdat_.resCom_.seb[8].Draw(g, 203, y + 145, apdat_.resCom_.img);
                }
                GameView.AddTouch(2);
            }
            else if (type_ == 7)
            {
                // DrawWindow returns the box edges, which are read through the WNDRET_BOX_*
                // indices. Every row position below is derived from those edges.
                int[] ret = DrawWindow(g, 210, 150, "设定", 4, 4, 39, 80, MyFormBase.WNDFLAG_BOX);
                int x = ret[MyFormBase.WNDRET_BOX_LEFT] + 10;
                int y = ret[MyFormBase.WNDRET_BOX_TOP] + 10;
                int itemHeight = 24;
                int valX = x + 65;
                int right = ret[MyFormBase.WNDRET_BOX_RIGHT] - 15;
                // Each settings row has a label and a value area. The BGM and SE rows are sliders;
                // every other row is a set of selectable option labels.
                for (int i = 0; i < CONFIG_NAMES.Length; i++)
                {
                    int highlightWidth = 36;
                    // The row highlight is narrower for ordinary rows (36) than
                    // for the two volume rows (54), but only when IsJapanese() is true. Otherwise
                    // a fixed width of 56 is used.
                    if (i == CONFIG_BGM || i == CONFIG_SE)
                    {
                        highlightWidth = 54;
                    }
                    if (select_ == i)
                    {
                        g.SetColor(159, 189, 255);
                        if (MyFormBase.IsJapanese())
                        {
                            g.FillRect(x - 1, y - 1, highlightWidth + 2, 14);
                        }
                        else
                        {
                            g.FillRect(x - 1, y - 1, (56), 14);
                        }
                    }
                    int labelX = x + 30;
                    // The row-select touch starts at x = −120, so everything from the left edge up
                    // to labelX selects row i. The option and slider touches added later in the
                    // row cover the value area.
                    GameView.AddTouch(g, 6, - 120, y - 6, 120 + labelX, itemHeight, 131072 | i);
                    g.SetColor(30, 30, 30);
                    g.DrawString(CONFIG_NAMES[i], x, y);
                    // The current setting is read back through GetTouchValue. For reversed rows,
                    // (val + 1) % 2 swaps 0 and 1, so the stored value and the highlighted option
                    // index point opposite ways.
                    int val = GetTouchValue(CONFIG_VALUES[i], 0);
                    if (CONFIG_VALUE_REVERSE[i])
                    {
                        val = (val + 1) % 2;
                    }
                    if (i == CONFIG_BGM || i == CONFIG_SE)
                    {
                        g.SetColor(Graphics.GetColorOfRGB(30, 30, 30));
                        g.DrawString(val, valX - 12, y, 4);
                        // Slider rows get three touch areas: a tap zone left of the value, a tap
                        // zone from right − 20 to the edge, and a drag area between them. The two
                        // tap zones differ only in their extended value.
                        GameView.AddTouch(g, 21, labelX, y - 6, valX + 20 - labelX, itemHeight, 131072 | i, TouchOption.Create().ExtendValues(65552));
                        GameView.AddTouch(g, 20, right - 20, y - 6, 240, itemHeight, 131072 | i, TouchOption.Create().ExtendValues(65554));
                        // The drag range adds g's origin to valX + 25, so it is
                        // given in absolute coordinates while the other touches use g-relative
                        // ones. Its width is the span from that start to right − 50.
                        GameView.AddTouch(g, 19, valX + 25, y - 6, right - valX - 50, itemHeight, CONFIG_VALUES[i], TouchOption.Drag(g.GetOriginX() + valX + 25, g.GetOriginY(), right - valX - 50, 0, 6, 0).Flag(4).ExtendValues(131072 | i));
                    }
                    else
                    {
                        for (int j = 0; j < CONFIG_VALUE_NAMES[i].Length; j++)
                        {
                            // Splits valX..right into equal cells, one per option. ClampMin forces
                            // at least two cells, so a one-option row still takes only half the
                            // width.
                            int[] pos = apdat_.GetEvenlyDivisionArea(valX, right, 2, j, main.AppData.ClampMin(CONFIG_VALUE_NAMES[i].Length, 2));
                            bool selected = false;
                            if (val == j)
                            {
                                selected = true;
                            }
                            if (selected)
                            {
                                // The option highlight is 48 px wide, or 24 for
                                // rows with three options, plus 6 px of padding, centred on the
                                // cell's midpoint.
                                int w = 48;
                                if (CONFIG_VALUE_NAMES[i].Length == 3)
                                {
                                    w = 24;
                                }
                                g.SetColor(159, 189, 255);
                                g.FillRect(pos[0] + (pos[1] - pos[0]) / 2 - (w + 4) / 2 - 1, y - 1, w + 4 + 2, 14);
                            }
                            g.SetColor(30, 30, 30);
                            g.DrawString(CONFIG_VALUE_NAMES[i][j], pos[0] + (pos[1] - pos[0]) / 2, y, 2);
                            // The packed touch value maps option j back to the stored value. For
                            // reversed rows it flips the same way as the read above, so option 0
                            // of such a row stores 1.
                            int optionValue = j;
                            if (CONFIG_VALUE_REVERSE[i])
                            {
                                optionValue = (optionValue + 1) % 2;
                            }
                            // The first option's touch reaches back to the label, so tapping the
                            // label picks option 0. The last option's touch extends 240 px to the
                            // right. Middle options cover only their own cell plus 2 px on each
                            // side.
                            if (j == 0)
                            {
                                GameView.AddTouch(g, 6, labelX, y - 6, pos[1] + 2 - labelX, itemHeight, PackValue(CONFIG_VALUES[i], optionValue), TouchOption.Create().ExtendValues(131072 | i));
                            }
                            else if (j == CONFIG_VALUE_NAMES[i].Length - 1)
                            {
                                GameView.AddTouch(g, 6, pos[0] - 2, y - 6, 240, itemHeight, PackValue(CONFIG_VALUES[i], optionValue), TouchOption.Create().ExtendValues(131072 | i));
                            }
                            else
                            {
                                GameView.AddTouch(g, 6, pos[0] - 2, y - 6, pos[1] - pos[0] + 4, itemHeight, PackValue(CONFIG_VALUES[i], optionValue), TouchOption.Create().ExtendValues(131072 | i));
                            }
                        }
                    }
                    y += itemHeight;
                }
                // The footer help text follows the highlighted row: the quality row gets its own
                // two lines, and every other row shows the volume text.
                y = MyFormBase.GetBoxFooterY(ret[MyFormBase.WNDRET_BOX_BOTTOM]);
                if (select_ == CONFIG_QUALITY)
                {
                    g.SetColor(Graphics.GetColorOfRGB(30, 30, 30));
                    g.DrawString("速度优先的话部分动画或", ret[MyFormBase.WNDRET_BOX_LEFT] + 15, y, 17);
                    g.DrawString("显示将会被删除", ret[MyFormBase.WNDRET_BOX_LEFT] + 15, y + 18, 17);
                }
                else
                {
                    g.SetColor(Graphics.GetColorOfRGB(30, 30, 30));
                    g.DrawString("设定游戏中的", ret[MyFormBase.WNDRET_BOX_LEFT] + 15, y, 17);
                    g.DrawString("音量", ret[MyFormBase.WNDRET_BOX_LEFT] + 15, y + 18, 17);
                }
            }
            else if (type_ == 8)
            {
                int wheight = view_.GetGameHeight() - 240 - 12;
                int extW = 30;
                // The page counter in the title is 1-based over apdat_.manualTexts_.Length. The
                // last page index is used as a credits page, not as a text page.
                apdat_.DrawWindow(g, 180 + extW, 180, 0 + wheight / 2, "玩法 " + (page_ + 1) + "/" + apdat_.manualTexts_.Length);
                // The page arrows bob outward. frame_ % 20 / 5 steps through 0 to 3, moving each
                // arrow 0–3 px away from the window every five frames.
                GameView.AddTouch(g, 1, 44 - frame_ % 20 / 5 - extW / 2, originY + 7 + 30 + wheight / 2, apdat_.resCom_.seb[9], 3, 16);
                GameView.AddTouch(g, 1, 193 + frame_ % 20 / 5 + extW / 2, originY + 7 + 30 + wheight / 2, apdat_.resCom_.seb[9], 1, 18);
                apdat_.DrawBox(g, 24, 55 + wheight / 2, 215, 202 + wheight / 2);
                // The last manual page draws the game title with looping animated figures. Every
                // earlier page draws the paged text through textLay_.
                if (page_ == apdat_.manualTexts_.Length - 1)
                {
                    g.SetColor(Graphics.GetColorOfRGB(0, 0, 0));
                    g.DrawString("关于这个游戏", 120, 70 + wheight / 2, 2);
                    // frame2_ modulo each sprite's frame count loops the walking animations
                    // without ever going out of range.
                    apdat_.DrawMapWorker(g, 70, 140 + wheight / 2, 6, 22, frame2_ % apdat_.resMap_.seb[22].GetMaxFrame());
                    apdat_.DrawMapWorker(g, 90, 130 + wheight / 2, 1, 22, frame2_ % apdat_.resMap_.seb[22].GetMaxFrame());
                    apdat_.DrawMapWorker(g, 150, 130 + wheight / 2, 4, 22, frame2_ % apdat_.resMap_.seb[22].GetMaxFrame());
                    apdat_.DrawMapWorker(g, 170, 140 + wheight / 2, 3, 22, frame2_ % apdat_.resMap_.seb[22].GetMaxFrame());
                    apdat_.DrawHuman(g, 110, 140 + wheight / 2, 0, 12, frame_ % apdat_.resClerk_.seb[12].GetMaxFrame(), 1, 0, apdat_.player_, apdat_.player_.staffType_);
                    apdat_.resCom_.seb[48].DrawFrame(g, 130, 140 + wheight / 2, apdat_.resCom_.img, frame_ % apdat_.resCom_.seb[48].GetMaxFrame());
                    g.DrawString(apdat_.title_, 120, 160 + wheight / 2, 2);
                    g.DrawString("(C)示例工作室", 120, 178 + wheight / 2, 2);
                }
                else
                {
                    textLay_.Draw(g, 35, 70 + wheight / 2);
                }
                GameView.AddTouch(2, TouchOption.Create(2));
            }
            else if (type_ == 10)
            {
                // This branch halves before subtracting, so wheight already holds the whole
                // offset. The other branches add wheight / 2 instead.
                int wheight = (view_.GetGameHeight() - 240) / 2 - 5;
                apdat_.DrawWindow(g, 210, 180, wheight, "回收通信 " + (page_ + 1) + "/" + pagesNum_ + "");
                // Page arrows are added only when there is more than one page. With a single page,
                // only the plain close touch at the end is registered.
                if (pagesNum_ > 1)
                {
                    GameView.AddTouch(g, 1, 34 - frame_ % 20 / 5, originY + wheight + 37, apdat_.resCom_.seb[9], 3, 16);
                    GameView.AddTouch(g, 1, 203 + frame_ % 20 / 5, originY + wheight + 37, apdat_.resCom_.seb[9], 1, 18);
                }
                int x = 27;
                int y = 73 + wheight;
                int x2 = 213;
                int y2 = 202 + wheight;
                apdat_.DrawBox(g, x, y, x2, y2);
                apdat_.resCom_.seb[17].DrawFrame(g, x, y, apdat_.resCom_.img, 0);
                apdat_.resCom_.seb[17].DrawFrame(g, x + 160, y, apdat_.resCom_.img, 1);
                // save_.ints[2] and save_.ints[3] are 0-based and shown 1-based, so stored values
                // 0 and 0 display as month 1, week 1.
                string dateText = (apdat_.save_.ints[2] + 1) + "月 " + (apdat_.save_.ints[3] + 1) + "周";
                g.SetColor(Graphics.GetColorOfRGB(30, 30, 30));
                g.DrawString(dateText, x + 145, y - 16, 4);
                // All pages share one textLay_. The third argument advances the starting offset by
                // 18 × 6 for each page, so page 2 starts twice as far in as page 1.
                textLay_.Draw(g, x + 14, y + 12, page_ * 18 * 6);
                GameView.AddTouch(2, TouchOption.Create(2));
            }
            else if (type_ == 11)
            {
            }
            else if (type_ == 12)
            {
                int wheight = view_.GetGameHeight() - 240;
                apdat_.DrawWindow(g, 228, 166, 11 + wheight / 2, "通关分数");
                int top = 12 + wheight / 2;
                apdat_.DrawBox(g, 18, top + 73, 223, top + 183);
                g.SetColor(Graphics.GetColorOfRGB(30, 30, 30));
                // Page letters count from 'A', so page_ 0 shows A and page_ 2 shows C.
                DrawStringC(g, "计算通关分数 " + ((char)('A' + page_)), 120, top + 58);
                int line = 0;
                int idx = 0;
                // POINT_PAGE holds the end index of each page, counting from the start of the
                // list. Page p covers items from POINT_PAGE[p − 1] (or 0 for the first page) up to
                // POINT_PAGE[p] − 1.
                if (page_ > 0)
                {
                    idx = POINT_PAGE[page_ - 1];
                }
                // Items are revealed one at a time: only indices up to select_ are drawn, so
                // select_ works as a reveal counter. The last item of a page is drawn as a centred
                // footer line at top + 186 and ends the loop.
                for (; idx <= select_ && idx < POINT_PAGE[page_]; idx++)
                {
                    if (idx == POINT_PAGE[page_] - 1)
                    {
                        g.SetColor(Graphics.GetColorOfRGB(0, 0, 0));
                        DrawStringC(g, edItems_[idx], 120, top + 186);
                        break;
                    }
                    g.SetColor(Graphics.GetColorOfRGB(60, 100, 200));
                    g.DrawString(edItems_[idx], 26, top + 76 + 6 + 16 * line);
                    // An item with POINT_LINES equal to 2 puts its label on one line and its
                    // points on the next, so line advances twice for that item.
                    if (POINT_LINES[idx] == 2)
                    {
                        line++;
                    }
                    g.SetColor(Graphics.GetColorOfRGB(0, 0, 60));
                    DrawStringR(g, "= + " + main.AppData.CommaSeparate(edEffectPoints_[idx]) + "P", 214, top + 76 + 6 + 16 * line);
                    line++;
                }
                // The continue prompt appears once select_ equals POINT_PAGE[page_], one step past
                // the page's last item.
                if (select_ == POINT_PAGE[page_])
                {
                    g.SetColor(Graphics.GetColorOfRGB(175, 175, 255));
                    g.FillRect(193, top + 198 - 12 - 1, 34, 14);
                    g.SetColor(Graphics.GetColorOfRGB(0, 0, 60));
                    g.DrawString("继续", 198, top + 186);
                }
                GameView.AddTouch(2);
            }
            else if (type_ == TYPE_STAFFS)
            {
                int wheight = view_.GetGameHeight() - 240 - 10;
                apdat_.DrawWindow(g, 220, 163, originY + wheight / 2, "工作人员一览");
                int y = originY + 57 + wheight / 2;
                int posX = 50;
                // page_ picks the tab (0 or 1) and also which worker list is shown. The same index
                // selects the tab image frame and the place name.
                apdat_.resCom_.seb[41].DrawFrame(g, posX, y, apdat_.resCom_.img, page_);
                g.SetColor(Graphics.GetColorOfRGB(83, 82, 1));
                g.DrawString(game.Human.PLACE[0], posX + 26, y + 5);
                g.DrawString(game.Human.PLACE[1], posX + 104, y + 5);
                // The two tab labels register the consecutive values 851968 and 851969, one for
                // each tab.
                GameView.AddTouch(g, 29, posX + 18, y + 5, 26, 10, 851968);
                GameView.AddTouch(g, 29, posX + 96, y + 5, 28, 10, 851969);
                for (int i = 0; i < apdat_.workers_[page_].Length; i++)
                {
                    // Rows are 60 px apart, each inside a 58 px box, starting 23 below
                    // the tab strip.
                    int iy = y + 60 * i + 23;
                    int x = 12;
                    apdat_.DrawBox(g, x, iy, x + 214, iy + 58);
                    apdat_.resCom_.seb[40].DrawFrame(g, x + 11, iy + 7, apdat_.resCom_.img, page_);
                    game.Human human = apdat_.workers_[page_][i];
                    // A filled slot shows the worker with stats. An empty slot shows a hire prompt
                    // for that place, and both register the same touch value 131072 | i.
                    if (human != null)
                    {
                        int posId = 2;
                        if (page_ == 1)
                        {
                            posId = 8;
                        }
                        apdat_.DrawHuman(g, x + 41, iy + 48, human.resourceId_, posId, 0, 2, human.gender_, human);
                        if (select_ == i)
                        {
                            g.SetColor(Graphics.GetColorOfRGB(200, 200, 255));
                            g.FillRect(x + 80, iy + 6, 132, 14);
                        }
                        GameView.AddTouch(g, 2, x + 30, iy + 21, 152, 14, 131072 | i);
                        g.SetColor(Graphics.GetColorOfRGB(30, 30, 30));
                        g.DrawString(human.name_, x + 81, iy + 7);
                        int[][] paras;
                        // Each paras entry is {icon frame, value}. The first tab has an empty
                        // middle entry, which the loop skips, so that column stays blank.
                        if (page_ == 0)
                        {
                            paras = new int[][]{new int[]{1, human.packing_}, new int[]{}, new int[]{2, human.charm_}};
                        }
                        else
                        {
                            paras = new int[][]{new int[]{0, human.searchPower_}, new int[]{3, human.purchase_}, new int[]{2, human.charm_}};
                        }
                        for (int j = 0; j < paras.Length; j++)
                        {
                            if (paras[j].Length == 0)
                            {
                                continue;
                            }
                            apdat_.resCom_.seb[66].DrawFrame(g, x + 78 + j * 46, iy + 24, apdat_.resCom_.img, paras[j][0]);
                            g.SetColor(Graphics.GetColorOfRGB(30, 30, 30));
                            g.DrawString(java.lang.JString.ValueOf(paras[j][1]), x + 78 + j * 46 + 39, iy + 24, 4);
                        }
                        // The cost icon and the monthly cost are drawn at fixed column offsets,
                        // separate from the stat loop.
                        apdat_.resCom_.seb[66].DrawFrame(g, x + 78 + 46, iy + 40, apdat_.resCom_.img, 4);
                        g.SetColor(Graphics.GetColorOfRGB(30, 30, 30));
                        g.DrawString((main.AppData.CommaSeparate(human.cost_) + "元"), x + 78 + 92 + 39, iy + 39, 4);
                        if (select_ == i)
                        {
                            apdat_.resCom_.seb[0].Draw(g, x + 214, iy + 15, apdat_.resCom_.img);
                        }
                    }
                    else
                    {
                        if (select_ == i)
                        {
                            g.SetColor(Graphics.GetColorOfRGB(200, 200, 255));
                            g.FillRect(x + 80, iy + 22, 132, 14);
                        }
                        GameView.AddTouch(g, 2, x + 30, iy + 22, 152, 14, 131072 | i);
                        g.SetColor(Graphics.GetColorOfRGB(30, 30, 30));
                        g.DrawString(game.Human.PLACE[page_] + "雇佣工作人员", x + 81, iy + 23);
                        if (select_ == i)
                        {
                            apdat_.resCom_.seb[0].Draw(g, x + 214, iy + 31, apdat_.resCom_.img);
                        }
                    }
                }
            }
            else if (type_ == TYPE_STATUS || type_ == TYPE_EMPLOY)
            {
                // Shared layout for worker status and hiring. The two modes differ in where the
                // data comes from, in the bottom line (fire button vs contract price and hire
                // button) and in the title.
                int wheight = view_.GetGameHeight() - 240 - 30;
                String title = "";
                if (type_ == TYPE_STATUS)
                {
                    title = game.Human.PLACE[staffType_] + "工作人员情报";
                }
                else if (type_ == TYPE_EMPLOY)
                {
                    title = game.Human.PLACE[staffType_] + "雇佣工作人员";
                }
                game.Human human = null;
                data.Character character = null;
                String name;
                int type;
                int resourceId;
                int gender;
                int cost;
                int searchPower;
                int purchase;
                int packing;
                int charm;
                int level;
                int exp;
                // Hire mode reads a candidate from apdat_.characters_ through characters_[page_].
                // A candidate has no experience yet and is always drawn with type 2.
                if (type_ == TYPE_EMPLOY)
                {
                    character = apdat_.characters_[characters_[page_]];
                    name = character.name_;
                    type = 2;
                    resourceId = character.resourceId_;
                    gender = character.gender_;
                    cost = character.cost_;
                    searchPower = character.searchPower_;
                    purchase = character.purchase_;
                    packing = character.packing_;
                    charm = character.charm_;
                    level = character.level_;
                    exp = 0;
                }
                else
                {
                    // Status mode stores packed worker positions in characters_: charaIndex / 10
                    // is the agency and charaIndex % 10 is the slot. For example, 13 means
                    // workers_[1][3], so slot indices must stay below 10.
                    int charaIndex = characters_[page_];
                    human = apdat_.workers_[(charaIndex / 10)][(charaIndex % 10)];
                    name = human.name_;
                    type = human.type_;
                    resourceId = human.resourceId_;
                    gender = human.gender_;
                    cost = human.cost_;
                    searchPower = human.searchPower_;
                    purchase = human.purchase_;
                    packing = human.packing_;
                    charm = human.charm_;
                    level = human.level_;
                    exp = human.exp_;
                }
                apdat_.DrawWindow(g, 210, 170, originY + 11 + wheight / 2, title + " " + (page_ + 1) + "/" + characters_.Length + "");
                apdat_.DrawBox(g, 23, originY + 101 + wheight / 2, 215, 194 + wheight / 2);
                // Page arrows appear only when characters_ holds more than one entry. They move
                // page_, and with it the shown worker or candidate.
                if (characters_.Length > 1)
                {
                    GameView.AddTouch(g, 1, 24 - frame_ % 20 / 5, originY + 11 + 7 + 35 + wheight / 2, apdat_.resCom_.seb[9], 3, 16);
                    GameView.AddTouch(g, 1, 213 + frame_ % 20 / 5, originY + 11 + 7 + 35 + wheight / 2, apdat_.resCom_.seb[9], 1, 18);
                }
                int y = originY - 3 + 8 + wheight / 2;
                int posId = 2;
                if (staffType_ == 1)
                {
                    posId = 8;
                }
                // frame2_ modulo the clerk sprite's frame count loops the idle animation for the
                // pose chosen by staffType_.
                apdat_.DrawHuman(g, 50, y + 95, resourceId, posId, frame2_ % apdat_.resClerk_.seb[posId].GetMaxFrame(), type, gender, human, staffType_);
                g.SetColor(Graphics.GetColorOfRGB(37, 35, 54));
                g.DrawString(name, 140, y + 67, 2);
                g.SetColor(Graphics.GetColorOfRGB(60, 100, 200));
                g.DrawString("月薪", 90, y + 83);
                String costText = "------";
                // A cost of zero or less shows dashes instead of an amount.
                if (cost > 0)
                {
                    costText = main.AppData.CommaSeparate(cost) + "元";
                }
                g.SetColor(Graphics.GetColorOfRGB(37, 35, 54));
                g.DrawString(costText, 180, y + 83, 4);
                String[] paramNames = new String[]{"开拓", "回收", "包装", "魅力"};
                // Bars are scaled to 1000: values[i] × 1000 / maxs[i]. For example, a stat of 45
                // out of 100 fills 450 of 1000.
                int[] values = new int[]{searchPower, purchase, packing, charm, exp};
                int[] maxs = new int[]{100, 100, 100, 100, apdat_.GetNextLevelExp(level)};
                int i, yi, x;
                for (i = 0; i < paramNames.Length; i++)
                {
                    yi = y + 110 + i * 16 - 4;
                    x = 35;
                    g.SetColor(Graphics.GetColorOfRGB(60, 100, 200));
                    g.DrawString(paramNames[i], x, yi);
                    g.SetColor(Graphics.GetColorOfRGB(0, 0, 200));
                    g.DrawString(java.lang.JString.ValueOf(values[i]), x + 54, yi, 4);
                    int barFrame = 0;
                    apdat_.resCom_.seb[44].DrawFrame(g, x + 60, yi + 1, apdat_.resCom_.img, barFrame);
                    apdat_.DrawSeb(g, x + 61, yi + 2, apdat_.resCom_.seb[45], apdat_.resCom_.img, barFrame, values[i] * 1000 / maxs[i], 1000);
                }
                y += 171;
                String orderText = null;
                if (type_ == TYPE_EMPLOY)
                {
                    TextLayout.Draw(g, character.introduction_, 120, y, Graphics.GetColorOfRGB(60, 100, 200), 2);
                }
                else if (type_ == TYPE_STATUS)
                {
                    g.SetColor(Graphics.GetColorOfRGB(60, 100, 200));
                    g.DrawString("指令", 35, y);
                    orderText = null;
                    // Only workers with staffType_ 1 show their current order, and only when the
                    // order's plan type is non-zero.
                    if (human.staffType_ == game.Human.STAFFTYPE_OUTSIDE)
                    {
                        int itemNo = - 1;
                        // A judgmentIndex_ of −1 means no item, so GetName2 gets −1. Otherwise the
                        // index is mapped to an item number through the current map's
                        // treasureItems_.
                        if (human.judgmentIndex_ != - 1)
                        {
                            itemNo = apdat_.maps_[apdat_.save_.ints[5]].treasureItems_[human.judgmentIndex_];
                        }
                        if (apdat_.planData_[human.plan_].type_ != data.PlanData.TYPE_BASE)
                        {
                            orderText = apdat_.planData_[human.plan_].GetName2(itemNo) + "";
                        }
                    }
                    g.SetColor(Graphics.GetColorOfRGB(0, 0, 0));
                    if (orderText != null)
                    {
                        g.DrawString(orderText, 70, y);
                    }
                }
                y += 22;
                if (type_ == TYPE_STATUS)
                {
                    g.SetColor(Graphics.GetColorOfRGB(200, 200, 255));
                    g.FillRect(87, y - 1, 66, 14);
                    g.SetColor(Graphics.GetColorOfRGB(255, 0, 0));
                    g.DrawString("解雇", 120, y, 2);
                    GameView.AddTouch(g, 2, 95, y - 1, 50, 14, 131072);
                }
                else if (type_ == TYPE_EMPLOY)
                {
                    g.SetColor(Graphics.GetColorOfRGB(60, 100, 200));
                    g.DrawString("契约金", 25, y);
                    g.SetColor(Graphics.GetColorOfRGB(0, 0, 0));
                    // The contract price turns red when the money in save_.lngs[0] is below it.
                    // The hire button is still drawn and touchable either way.
                    if (apdat_.save_.lngs[0] < character.price_)
                    {
                        g.SetColor(Graphics.GetColorOfRGB(255, 0, 0));
                    }
                    g.DrawString((main.AppData.CommaSeparate(character.price_) + "元"), 130, y, 4);
                    g.SetColor(Graphics.GetColorOfRGB(200, 200, 255));
                    g.FillRect(147, y - 1, 66, 14);
                    g.SetColor(Graphics.GetColorOfRGB(0, 0, 0));
                    g.DrawString("雇佣", 180, y, 2);
                    GameView.AddTouch(g, 2, 155, y - 1, 50, 14, 131072);
                }
            }
            else if (type_ == TYPE_RACK_SETUP || type_ == TYPE_RACK_INFO)
            {
                int wheight = view_.GetGameHeight() - 240;
                // rackList_[page_] indexes apdat_.rackData_. In info mode, rackIndex_ separately
                // indexes apdat_.racks_ to read this year's usage count.
                data.RackData rackData = apdat_.rackData_[rackList_[page_]];
                int explainHeight = 48;
                String title = "设置卖场" + (page_ + 1) + "/" + rackList_.Length + "";
                if (type_ == TYPE_RACK_INFO)
                {
                    title = "卖场情报";
                }
                apdat_.DrawWindow(g, 220, 107 + explainHeight, originY + wheight / 2, title);
                if (rackList_.Length > 1)
                {
                    // The arrow y is derived from the window height: (240 − (107 + 48)) / 2 = 42,
                    // plus 7 and the centring offset.
                    GameView.AddTouch(g, 1, 24 - frame_ % 20 / 5, originY + 7 + (240 - (107 + explainHeight)) / 2 + wheight / 2, apdat_.resCom_.seb[9], 3, 16);
                    GameView.AddTouch(g, 1, 213 + frame_ % 20 / 5, originY + 7 + (240 - (107 + explainHeight)) / 2 + wheight / 2, apdat_.resCom_.seb[9], 1, 18);
                }
                int x = originX + 17;
                int y = originY + 154 - explainHeight / 2 + wheight / 2;
                int width = 204;
                int iconY = y - 36;
                apdat_.DrawBox(g, x, iconY - 25, x + 63, iconY + 32);
                // Clips the rack chip to a 53 × 53 area so large sprites stay inside their icon
                // box.
                g.SetClip(x + 5, iconY - 25 + 2, 53, 53);
                apdat_.resSChip_.seb[apdat_.shopChipModels_[rackData.model_].seb_].DrawFrame(g, x + 12, iconY + 6, apdat_.resSChip_.img, rackData.frame_);
                g.ClearClip();
                iconY = iconY + 7 - 26;
                g.SetColor(Graphics.GetColorOfRGB(37, 35, 54));
                // The name is centred in the space between x + 72 and x + width − 10.
                g.DrawString(rackData.name_, x + 72 + (x + width - 10 - (x + 72)) / 2, iconY, 2);
                iconY += 16;
                if (type_ == TYPE_RACK_SETUP)
                {
                    g.SetColor(Graphics.GetColorOfRGB(60, 100, 200));
                    g.DrawString("设置费", x + 72, iconY);
                    g.SetColor(Graphics.GetColorOfRGB(37, 35, 54));
                    // The setup cost turns red when the money in save_.lngs[0] is below it.
                    if (apdat_.save_.lngs[0] < rackData.setupCost_)
                    {
                        g.SetColor(Graphics.GetColorOfRGB(255, 0, 0));
                    }
                    g.DrawString(main.AppData.CommaSeparate(rackData.setupCost_) + "元   ", x + width - 10, iconY, 4);
                    iconY += 16;
                }
                else
                {
                    g.SetColor(Graphics.GetColorOfRGB(60, 100, 200));
                    g.DrawString("今年使用人数", x + 72, iconY);
                    g.SetColor(Graphics.GetColorOfRGB(37, 35, 54));
                    g.DrawString(apdat_.racks_[rackIndex_][4] + "人   ", x + width - 10, iconY, 4);
                    iconY += 16;
                }
                g.SetColor(Graphics.GetColorOfRGB(60, 100, 200));
                g.DrawString("维护费", x + 72, iconY);
                g.SetColor(Graphics.GetColorOfRGB(37, 35, 54));
                // TextLayout markup switches colour partway through, so the amount and the
                // per-month suffix get different colours.
                TextLayout.Draw(g, main.AppData.CommaSeparate(rackData.maintenance_) + "元<co=3c64c8>/月", x + width - 10, iconY, Graphics.GetColorOfRGB(37, 35, 54), 4);
                int ypos = y + explainHeight;
                if (explainHeight > 0)
                {
                    apdat_.DrawBox(g, x, y, x + width, y + explainHeight);
                    TextLayout.Draw(g, rackData.explain_, x + 10, y + 10, width - 20, explainHeight - 20, Graphics.GetColorOfRGB(0, 0, 0), 4, 0);
                }
                y = ypos + 3;
                if (type_ == TYPE_RACK_SETUP)
                {
                    g.SetColor(Graphics.GetColorOfRGB(175, 175, 255));
                    g.FillRect(originX + 120 - 24 - 1 - 8, y - 1, 66, 14);
                    g.SetColor(Graphics.GetColorOfRGB(37, 35, 54));
                    g.DrawString("设置", originX + 120, y, 2);
                    // Setup and removal register the same touch value 131073. What the touch does
                    // depends only on type_.
                    GameView.AddTouch(g, 3, originX + 120 - 24 - 1, y - 1, 50, 14, 131073);
                }
                else
                {
                    g.SetColor(Graphics.GetColorOfRGB(175, 175, 255));
                    g.FillRect(originX + 120 - 24 - 1 - 8, y - 1, 66, 14);
                    g.SetColor(Graphics.GetColorOfRGB(37, 35, 54));
                    g.DrawString("撤除", originX + 120, y, 2);
                    GameView.AddTouch(g, 3, originX + 120 - 24 - 1, y - 1, 50, 14, 131073);
                }
            }
            else if (type_ == TYPE_COMMODITY_ADD || type_ == TYPE_COMMODITY_INFO)
            {
                int wheight = view_.GetGameHeight() - 240;
                data.Item itemData = apdat_.itemData_[items_[page_]];
                int i = 0;
                // In add mode buy is −1, so the discard button is hidden and only the trade button
                // shows. In info mode sell is −1, so only the discard button shows. The highlight
                // check select_ == buy therefore never matches a real row in add mode unless
                // select_ is −1.
                int sell = 1;
                int buy = 1;
                if (type_ == TYPE_COMMODITY_ADD)
                {
                    buy = - 1;
                }
                else
                {
                    sell = - 1;
                }
                String title = "";
                if (type_ == TYPE_COMMODITY_ADD)
                {
                    title = "追加商品";
                }
                else
                {
                    title = "商品详情";
                }
                title += ((" ") + (page_ + 1) + "/" + items_.Length + "");
                apdat_.DrawWindow(g, 209, 166, originY + wheight / 2, title);
                // The arrows show only when there is another page.
                if (items_.Length > 1)
                {
                    GameView.AddTouch(g, 1, 24 - frame_ % 20 / 5, originY + 7 + 37 + wheight / 2, apdat_.resCom_.seb[9], 3, 16);
                    GameView.AddTouch(g, 1, 213 + frame_ % 20 / 5, originY + 7 + 37 + wheight / 2, apdat_.resCom_.seb[9], 1, 18);
                }
                int x = 24;
                int y = originY + 78 + wheight / 2;
                int width = 192;
                int height = 105;
                apdat_.DrawIcon(g, x + 6, y - 16, itemData.icon_);
                g.SetColor(Graphics.GetColorOfRGB(0, 0, 0));
                g.DrawString(apdat_.categories_[itemData.category_].name_, x + 25, y - 16);
                g.DrawString(itemData.name_, x + 99, y - 16, 2);
                apdat_.DrawBox(g, x, y, x + width, y + height);
                y += 7;
                g.SetColor(Graphics.GetColorOfRGB(60, 100, 200));
                g.DrawString("贩卖", x + 8, y);
                g.SetColor(Graphics.GetColorOfRGB(0, 0, 0));
                g.DrawString((main.AppData.CommaSeparate(apdat_.GetSaleItemPrice(itemData.no_)) + "元"), x + 88, y, 4);
                g.SetColor(Graphics.GetColorOfRGB(60, 100, 200));
                g.DrawString("人气", x + 101, y);
                game.TMap map = apdat_.maps_[apdat_.save_.ints[5]];
                // Popularity = reviseRatio_ × 3 × map popularity for the category × 100 / 4 / 100,
                // using integer steps. For example, ratio 2 and popularity 10 give 6000 / 4 =
                // 1500, then 1500 / 100 = 15.
                int famous = (itemData.reviseRatio_ * 3 * map.popularity_[itemData.category_] * 100 / 4 / 100);
                // A positive save_.ints[17], together with save_.ints[16]
                // matching this category, forces popularity to 100. The market research footer
                // reads the same two save values.
                if (apdat_.save_.ints[16] == itemData.category_ && apdat_.save_.ints[17] > 0)
                {
                    famous = 100;
                }
                int famousType = 0;
                // Values below 30 count as low, values below 70 as normal, and
                // everything else as high.
                if (famous < 30)
                {
                    famousType = 0;
                }
                else if (famous < 70)
                {
                    famousType = 1;
                }
                else
                {
                    famousType = 2;
                }
                String[] famousText = new String[]{"低", "普通", "高"};
                // With Config.DEBUG_CMD set, the raw number is appended to the label. The title
                // variable is reused here as a scratch string.
                if (Config.DEBUG_CMD)
                {
                    title = famousText[famousType] + "(" + famous + ")";
                }
                else
                {
                    title = famousText[famousType];
                }
                g.SetColor(Graphics.GetColorOfRGB(0, 0, 0));
                g.DrawString(title, x + 183, y, 4);
                y += 19;
                g.SetColor(Graphics.GetColorOfRGB(60, 100, 200));
                g.DrawString("购买", x + 8, y);
                TextLayout.Draw(g, main.AppData.CommaSeparate(apdat_.GetBuyItemPrice(itemData.no_)) + "<co=000000>元", x + 88, y, Graphics.GetColorOfRGB(255, 0, 0), 4);
                g.SetColor(Graphics.GetColorOfRGB(60, 100, 200));
                g.DrawString("包装率", x + 101, y);
                int packing_sum = 0;
                int packing_get = 0;
                // Each packings_ entry is {season, amount}. Season 5 entries count only while
                // save_.ints[2] is 7 or 8. Entries with a non-zero season are scaled by
                // revisePackingRatio_ percent and count toward packing_get; every counted entry
                // adds to packing_sum.
                for (int j = 0; j < itemData.packings_.Length; j++)
                {
                    int season = itemData.packings_[j][0];
                    if (season == 5 && (apdat_.save_.ints[2] < 7 || 8 < apdat_.save_.ints[2]))
                    {
                        continue;
                    }
                    int packing = itemData.packings_[j][1];
                    if (season != 0)
                    {
                        packing = packing * (100 + apdat_.revisePackingRatio_[itemData.packings_[j][0]]) / 100;
                    }
                    if (season != 0)
                    {
                        packing_get += packing;
                    }
                    packing_sum += packing;
                }
                int packing_total = 0;
                // rate = get × 100 / sum, capped at 100 and rounded down to tens once it reaches
                // 10. For example, {0, 50} and {1, 50} with +20 % give 60 / 110, so 6000 / 110 =
                // 54, shown as 50 %. A sum of 0 shows 0 %.
                if (packing_sum > 0)
                {
                    packing_total = main.AppData.ClampMax((packing_get * 100) / packing_sum, 100);
                }
                if (packing_total >= 10)
                {
                    packing_total = packing_total / 10 * 10;
                }
                g.SetColor(Graphics.GetColorOfRGB(0, 0, 0));
                g.DrawString(packing_total + "%", x + 183, y, 4);
                y += 16;
                g.SetColor(Graphics.GetColorOfRGB(175, 175, 255));
                g.DrawLine(x + 2, y, x + width - 3, y, 1);
                y += 6;
                g.SetColor(Graphics.GetColorOfRGB(60, 100, 200));
                g.DrawString("一次最大进货量", x + 14, y);
                g.SetColor(Graphics.GetColorOfRGB(0, 0, 0));
                g.DrawString(apdat_.GetPurchaseMax(itemData.no_) + "个", x + 173, y, 4);
                y += 16;
                g.SetColor(Graphics.GetColorOfRGB(175, 175, 255));
                g.DrawLine(x + 2, y, x + width - 3, y, 1);
                y += 6;
                int valueColor = Graphics.GetColorOfRGB(30, 30, 30);
                g.SetColor(valueColor);
                if (type_ != TYPE_COMMODITY_ADD)
                {
                    g.DrawString("到库存数", 31, y);
                    g.DrawString("个为止", 140, y);
                    DrawInputValue(g, 118, y, value1_, false, select_ == i, valueColor, 3);
                    GameView.AddTouch(g, 30, 72, y + 2 - 8 - 4, 35, 35, 983041, TouchOption.Create().Margin(50, 0, 30, 0));
                    GameView.AddTouch(g, 31, 110, y + 2 - 8 - 4, 35, 35, 1048577, TouchOption.Create().Margin(0, 50, 30, 0));
                    // Holding either button raises pushTime every frame. Only after more than 10
                    // frames does each frame change every slot whose item matches by ±5, clamped
                    // to 1..999. The int[] taken from slots_ is changed in place, so the quantity
                    // changes while Draw runs.
                    if (view_.CheckTouch(30))
                    {
                        pushTime++;
                        for (int j = 0; j < apdat_.slots_.Size(); j++)
                        {
                            int[] slot = (int[]) apdat_.slots_.ElementAt(j);
                            if (slot[0] == items_[page_])
                            {
                                if (pushTime > 10)
                                {
                                    slot[1] += 5;
                                }
                                if (999 < slot[1])
                                {
                                    slot[1] = 999;
                                }
                            }
                        }
                    }
                    else if (view_.CheckTouch(31))
                    {
                        pushTime++;
                        for (int j = 0; j < apdat_.slots_.Size(); j++)
                        {
                            int[] slot = (int[]) apdat_.slots_.ElementAt(j);
                            if (slot[0] == items_[page_])
                            {
                                if (pushTime > 10)
                                {
                                    slot[1] -= 5;
                                }
                                if (1 > slot[1])
                                {
                                    slot[1] = 1;
                                }
                            }
                        }
                    }
                    else
                    {
                        // Releasing both buttons resets pushTime, so the next hold waits another
                        // 10 frames before quantities change.
                        pushTime = 0;
                    }
                    y += 16;
                    g.DrawString("可以一直进货", 31, y);
                }
                else
                {
                    g.DrawString(("到库存数" + value1_ + "个为止"), 45, y);
                    y += 16;
                    g.DrawString("可以一直进货", 45, y);
                }
                y += 22;
                if (type_ == TYPE_COMMODITY_INFO)
                {
                    g.DrawString("库存", x + 10, y);
                    // The stock count is padded to four characters by FormatString before the unit
                    // is appended.
                    g.DrawString(kairo.unity.util.StringUtil.FormatString(java.lang.JString.ValueOf(apdat_.stocks_[itemData.no_]), 4) + "个", x + 68, y, 4);
                }
                if (sell != - 1)
                {
                    g.SetColor(Graphics.GetColorOfRGB(200, 200, 255));
                    g.FillRect(88, y - 1, 64, 14);
                    g.SetColor(Graphics.GetColorOfRGB(0, 0, 0));
                    g.DrawString("交易", 120, y, 2);
                    GameView.AddTouch(g, 3, 91, y - 1, 58, 14, 131073);
                }
                if (select_ == buy)
                {
                    g.SetColor(Graphics.GetColorOfRGB(200, 200, 255));
                    g.FillRect(x + 122 - 5 - 4, y - 1, 80, 14);
                }
                if (buy != - 1)
                {
                    apdat_.resCom_.seb[65].DrawFrame(g, x + 122, y, apdat_.resCom_.img, 0);
                    g.SetColor(Graphics.GetColorOfRGB(255, 0, 0));
                    g.DrawString("库存放弃", x + 137, y);
                    GameView.AddTouch(g, 3, x + 122 - 5, y - 1, 72, 14, 131073, TouchOption.Create(256));
                }
                // Debug overlay for the purchase count: a = (category skill + 160) / item
                // difficulty, b = a × GetPurchasePower() / 100, then count = b × affinity rate ×
                // (100 + revisePurchase_) / 100 / 100.
                if (cfg.MyConfig.SHOW_MAP_INFO)
                {
                    int ypos = 196;
                    g.SetColor(Graphics.GetColorOfRGB(0, 0, 0));
                    g.FillRect(0, ypos - 1, 240, 44);
                    TextLayout.Draw(g, apdat_.GetPurchaseMax(itemData.no_) + "个", 10, ypos, Graphics.GetColorOfRGB(255, 255, 255), 0);
                    int count = (apdat_.categoryPurchase_[itemData.category_] + 160) / itemData.purchase_;
                    TextLayout.Draw(g, "a=<co=00ffff>" + count + "</co>:160+技能(<co=ff0000>" + apdat_.categoryPurchase_[itemData.category_] + "</co>)÷难度(<co=ff0000>" + itemData.purchase_ + "</co>)", 50, ypos, Graphics.GetColorOfRGB(255, 255, 255), 0);
                    int prevValue = count;
                    count = count * apdat_.GetPurchasePower() / 100;
                    TextLayout.Draw(g, ("b=<co=00ffff>" + count + "</co>:a(<co=ff0000>" + prevValue + ("</co>)×回收力(<co=ff0000>" + apdat_.GetPurchasePower() / 100 + "." + (apdat_.GetPurchasePower() % 100)) + "</co>)"), 10, (ypos + 14), Graphics.GetColorOfRGB(255, 255, 255), 0);
                    int[] rates = new int[]{75, 100, 150};
                    prevValue = count;
                    // Worked example: skill 40 and difficulty 20 give a = 10. Power 150 gives b =
                    // 15. Affinity index 2 (rate 150) with revise 0 gives 15 × 150 × 100 / 100 /
                    // 100 = 22.
                    count = count * rates[map.purchaseAffinity_[itemData.category_]] * (100 + apdat_.revisePurchase_[itemData.category_]) / 100 / 100;
                    // Percentages are printed as whole part and remainder, so rate 150 shows 1.50
                    // and rate 75 shows 0.75.
                    TextLayout.Draw(g, ("个数=<co=00ffff>" + count + "</co>:b(<co=ff0000>" + prevValue + "</co>)×相性(<co=ff0000>" + (rates[map.purchaseAffinity_[itemData.category_]] / 100) + ".") + ((rates[map.purchaseAffinity_[itemData.category_]] % 100)) + ("</co>)×称号(<co=ff0000>" + ((100 + apdat_.revisePurchase_[itemData.category_]) / 100) + ".") + (((100 + apdat_.revisePurchase_[itemData.category_]) % 100)) + "</co>)", 10, (ypos + 28), Graphics.GetColorOfRGB(255, 255, 255), 0);
                }
            }
            else if (type_ == TYPE_WORKER_PLAN)
            {
                int wheight = view_.GetGameHeight() - 240;
                // DrawWindow returns layout data that DrawScroll uses below to place the scroll
                // bar for the plans_ list.
                int[] wnd = DrawWindow(g, 236, 170, "给予指令", 14, 46, 25, 8, 0);
                if (GameForm.staffPlanSlot_.Length > 1)
                {
                    GameView.AddTouch(g, 1, 24 - frame_ % 20 / 5, originY + 7 + 37 + wheight / 2, apdat_.resCom_.seb[9], 3, 16);
                    GameView.AddTouch(g, 1, 213 + frame_ % 20 / 5, originY + 7 + 37 + wheight / 2, apdat_.resCom_.seb[9], 1, 18);
                }
                game.TMap map = apdat_.maps_[apdat_.save_.ints[5]];
                // The worker comes from workers_[1] at GameForm.staffPlanSlot_[page_]. humanIndex_
                // is then found by comparing references over that list and is used to mark the
                // worker's own running plan.
                human_ = apdat_.workers_[1][GameForm.staffPlanSlot_[page_]];
                for (int i = 0; i < apdat_.workers_[1].Length; i++)
                {
                    if (human_ == apdat_.workers_[1][i])
                    {
                        humanIndex_ = i;
                    }
                }
                int width = 207;
                int height = 87;
                int x = originX + (240 - width) / 2;
                int y = originY + (240 - height) / 2 + 20 + wheight / 2;
                data.PlanData curPlanData = apdat_.planData_[human_.plan_];
                apdat_.DrawBox(g, x, y, x + width, y + height);
                // The plan list shows five rows starting at scrollValue_. Row touches carry 131072
                // | i, and the same base value goes to DrawScroll.
                DrawScroll(g, wnd, plans_.Length, 5, 0, 131072);
                apdat_.DrawHuman(g, x + 18, y - 4, human_.resourceId_, 8, 0, 2, human_.gender_, human_);
                g.SetColor(Graphics.GetColorOfRGB(30, 30, 30));
                g.DrawString(human_.name_, 75, y - 32);
                int itemNo = - 1;
                if (human_.judgmentIndex_ != - 1)
                {
                    itemNo = apdat_.maps_[apdat_.save_.ints[5]].treasureItems_[human_.judgmentIndex_];
                }
                if (apdat_.planData_[human_.plan_].type_ != data.PlanData.TYPE_BASE)
                {
                    g.DrawString((apdat_.planData_[human_.plan_].GetName2(itemNo) + ""), 75, y - 32 + 16);
                }
                if (curPlanData.type_ == data.PlanData.TYPE_JUDGMENT || curPlanData.type_ == data.PlanData.TYPE_ORDER)
                {
                    // Progress = elapsed / max × 100. For example, planMaxTime_ 200 with
                    // planRestTime_ 50 gives 75 %. For plan types 1 and 2, planMaxTime_ must be
                    // non-zero or the division throws.
                    int leftPercent = ((human_.planMaxTime_ - human_.planRestTime_) * 100 / human_.planMaxTime_);
                    apdat_.resCom_.seb[53].DrawFrame(g, x + width - 30, y - 6 - 16, apdat_.resCom_.img, 0);
                    // The bar fill is given in thousandths, so 75 % becomes 750 of 1000.
                    apdat_.DrawSeb(g, x + width - 28, y - 20, apdat_.resCom_.seb[53], apdat_.resCom_.img, 1, leftPercent * 10, 1000);
                    g.SetColor(Graphics.GetColorOfRGB(30, 30, 30));
                    g.DrawString((leftPercent + "%"), x + width - 6, y - 19 - 16, 4);
                }
                int texty = y + height;
                y += 7;
                // Rows past the end of plans_ are skipped with continue, and y does not advance
                // for them, so a short list leaves the remaining rows empty.
                for (int i = scrollValue_; i < scrollValue_ + 5; i++)
                {
                    if (i >= plans_.Length)
                    {
                        continue;
                    }
                    data.PlanData plan = apdat_.planData_[plans_[i][0]];
                    // A row counts as running when its plan is the worker's current plan. For type
                    // 2 plans it must also target this worker: plans_[i][2] must equal
                    // humanIndex_.
                    bool selecting = plan == curPlanData && (plan.type_ != data.PlanData.TYPE_JUDGMENT || plans_[i][2] == humanIndex_);
                    if (select_ == i)
                    {
                        g.SetColor(Graphics.GetColorOfRGB(200, 200, 255));
                        g.FillRect(x + 5, y - 1, width - 10, 14);
                    }
                    GameView.AddTouch(g, 3, 20, y + 3, view_.GetGameWidth() - 45, 5, 131072 | i, TouchOption.Create(19));
                    if (plan.type_ == data.PlanData.TYPE_JUDGMENT)
                    {
                        g.DrawImage(apdat_.resCom_.img[70], x + 14, y + 1);
                    }
                    // plans_[i][1] is an index into the map's treasureItems_, or −1. It is turned
                    // into an item number here for the label and the shown name.
                    int itemKey = plans_[i][1];
                    if (itemKey != - 1)
                    {
                        itemKey = apdat_.maps_[apdat_.save_.ints[5]].treasureItems_[itemKey];
                    }
                    g.SetColor(Graphics.GetColorOfRGB(30, 30, 30));
                    g.DrawString(plan.GetName(itemKey), x + 10 + 20, y);
                    // Smile cost: starts at the plan's base cost; type 1 plans are scaled by
                    // map.orderSmileRatio_ percent; item rows are overridden by treasureJudgSmile_
                    // looked up with the raw index plans_[i][1].
                    int smile = plan.smile_;
                    if (plan.type_ == data.PlanData.TYPE_ORDER)
                    {
                        smile = smile * map.orderSmileRatio_ / 100;
                    }
                    if (itemKey != - 1)
                    {
                        smile = apdat_.maps_[apdat_.save_.ints[5]].treasureJudgSmile_[plans_[i][1]];
                    }
                    // A row that is not running turns red when its price exceeds the money in
                    // save_.lngs[0] or its smile cost exceeds save_.ints[11].
                    if ((!selecting && ((0 < plan.price_ && apdat_.save_.lngs[0] < plan.price_) || (0 < smile && apdat_.save_.ints[11] < smile))))
                    {
                        g.SetColor(Graphics.GetColorOfRGB(255, 2, 2));
                    }
                    else
                    {
                        g.SetColor(Graphics.GetColorOfRGB(30, 30, 30));
                    }
                    // The right-hand column follows a fixed priority: a running marker, then the
                    // type 3 icon, then free, then the price in money, then the smile cost. Only
                    // the first case that matches is drawn.
                    if (selecting)
                    {
                        g.SetColor(Graphics.GetColorOfRGB(255, 2, 2));
                        g.DrawString("执行中", x + width - 5, y, 4);
                    }
                    else if (plan.type_ == data.PlanData.TYPE_SYSTEM)
                    {
                        apdat_.resCom_.seb[32].DrawFrame(g, x + width - 26, y - 1, apdat_.resCom_.img, 0);
                    }
                    else if (plan.price_ == 0 && smile == 0)
                    {
                        g.SetColor(Graphics.GetColorOfRGB(255, 2, 2));
                        g.DrawString("免费", x + width - 5, y, 4);
                    }
                    else if (plan.price_ > 0)
                    {
                        if (apdat_.save_.lngs[0] < plan.price_)
                        {
                            g.SetColor(Graphics.GetColorOfRGB(255, 2, 2));
                        }
                        else
                        {
                            g.SetColor(Graphics.GetColorOfRGB(0, 72, 255));
                        }
                        g.DrawString((main.AppData.CommaSeparate(plan.price_) + "元"), x + width - 5, y, 4);
                    }
                    else if (smile > 0)
                    {
                        // A smile-cost row that already has an assigned worker (plans_[i][2] not
                        // −1) shows that worker instead of the number.
                        if (plans_[i][2] != - 1)
                        {
                            game.Human worker = apdat_.workers_[1][plans_[i][2]];
                            apdat_.DrawHuman(g, x + width - 30, y - 2, worker.resourceId_, 9, 2, 2, worker.gender_, worker, worker.staffType_);
                        }
                        else
                        {
                            apdat_.resCom_.seb[32].DrawFrame(g, x + width - 75 + 30, y - 1, apdat_.resCom_.img, 0);
                            // The smile number is drawn in a different number style when the
                            // player cannot afford it.
                            if (apdat_.save_.ints[11] < smile)
                            {
                                apdat_.DrawNumImage(g, 77, java.lang.JString.ValueOf(smile), x + width - 40 + 30, y + 1, 0, 4);
                            }
                            else
                            {
                                apdat_.DrawNumImage(g, 34, java.lang.JString.ValueOf(smile), x + width - 40 + 30, y + 1, 0, 4);
                            }
                        }
                    }
                    if (select_ == i)
                    {
                        apdat_.resCom_.seb[1].Draw(g, x, y + 6, apdat_.resCom_.img);
                    }
                    y += 16;
                }
                y = texty + 4;
                // The explanation below the box follows the highlighted plan, and it is drawn only
                // while select_ points at a real row.
                if (select_ < plans_.Length)
                {
                    data.PlanData plan = apdat_.planData_[plans_[select_][0]];
                    TextLayout.Draw(g, plan.explain_, 120, y, Graphics.GetColorOfRGB(64, 90, 61), 2);
                }
            }
            else if (type_ == TYPE_MARKET_RESEARCH || type_ == TYPE_CATEGORY_INFO)
            {
                game.TMap map = apdat_.maps_[type_ == TYPE_MARKET_RESEARCH ? arg1_ : apdat_.save_.ints[5]];
                int wheight = view_.GetGameHeight() - 240;
                // DrawWindow returns layout data that DrawScroll uses for the market research
                // list, which shows five categories at a time.
                int[] wnd = DrawWindow(g, 218, 153, map.name_, 10, 32, 18, 8, 0);
                int x = originX + 22;
                int y = originY + 90 + wheight / 2;
                int width = 196;
                int height = 90;
                apdat_.DrawBox(g, x, y, x + width, y + height);
                DrawScroll(g, wnd, marketResearch_.Length, 5, 0, 131072);
                apdat_.resCom_.seb[63].Draw(g, x + 46, y - 24, apdat_.resCom_.img);
                int rowX = x + 20;
                int rowY = y + 7;
                for (int i = scrollValue_; i < scrollValue_ + 5; i++)
                {
                    if (i >= marketResearch_.Length)
                    {
                        continue;
                    }
                    // Each marketResearch_ entry is {category number, level}, and the level is
                    // drawn as five pips.
                    int categoryNo = marketResearch_[i][0];
                    if (select_ == i)
                    {
                        g.SetColor(Graphics.GetColorOfRGB(175, 175, 255));
                        g.FillRect(rowX + 30 - 1 - 4, rowY - 1, 34, 14);
                    }
                    GameView.AddTouch(g, 2, rowX - 1, rowY - 1 + 3, width - 50, 8, 131072 | i, TouchOption.Create(2));
                    apdat_.DrawIcon(g, rowX + 10, rowY, apdat_.categories_[categoryNo].icon_);
                    g.SetColor(Graphics.GetColorOfRGB(0, 0, 0));
                    g.DrawString(apdat_.categories_[categoryNo].name_, rowX + 30, rowY);
                    // Pips with index ≤ level are lit, and an extra marker sits on the pip equal
                    // to the level. For example, level 2 lights pips 0, 1 and 2 and puts the
                    // marker on pip 2.
                    for (int k = 0; k < 5; k++)
                    {
                        int frm = 0;
                        if (marketResearch_[i][1] >= k)
                        {
                            frm = 1;
                        }
                        apdat_.resCom_.seb[61].DrawFrame(g, rowX + 63 + k * 20, rowY + 1, apdat_.resCom_.img, frm);
                        if (marketResearch_[i][1] == k)
                        {
                            apdat_.resCom_.seb[62].DrawFrame(g, rowX + 63 + k * 20 + 6, rowY + 1 + 1, apdat_.resCom_.img, marketResearch_[i][1]);
                        }
                    }
                    if (select_ == i)
                    {
                        apdat_.resCom_.seb[1].Draw(g, rowX - 5, rowY + 6, apdat_.resCom_.img);
                    }
                    rowY += 16;
                }
                String text = "数值越高越有人气";
                // The footer names the popular category when save_.ints[17] is positive.
                // A category value of −1 shows the text for every category.
                if (apdat_.save_.ints[17] > 0)
                {
                    int category = apdat_.save_.ints[16];
                    if (category == - 1)
                    {
                        text = "所有的人气都很高";
                    }
                    else
                    {
                        text = apdat_.categories_[category].name_ + "的人气很高";
                    }
                }
                g.SetColor(Graphics.GetColorOfRGB(30, 30, 30));
                g.DrawString(text, 120, y + height + 2, 2);
            }
            else if (type_ == TYPE_MAP_INFO || type_ == TYPE_REMOVAL)
            {
                int wheight = view_.GetGameHeight() - 240;
                String title = "周边地区的情报";
                if (type_ == TYPE_REMOVAL)
                {
                    title = "选择迁移的位置" + (page_ + 1) + "/" + removalTowns_.Length + "";
                }
                apdat_.DrawWindow(g, 218, 161, originY + wheight / 2, title);
                game.TMap map = apdat_.maps_[apdat_.save_.ints[5]];
                // Removal mode describes the candidate town removalTowns_[page_]. Info mode
                // describes the current town in save_.ints[5].
                if (type_ == TYPE_REMOVAL)
                {
                    map = apdat_.maps_[removalTowns_[page_]];
                }
                if (type_ == TYPE_REMOVAL && removalTowns_.Length > 1)
                {
                    GameView.AddTouch(g, 1, 24 - frame_ % 20 / 5, originY + 7 + 39 + wheight / 2, apdat_.resCom_.seb[9], 3, 16);
                    GameView.AddTouch(g, 1, 213 + frame_ % 20 / 5, originY + 7 + 39 + wheight / 2, apdat_.resCom_.seb[9], 1, 18);
                }
                int x = 19;
                int y = 63 + wheight / 2;
                int width = 200;
                int height = 115;
                apdat_.DrawBox(g, x, y, x + width, y + height);
                int ypos = y + 11;
                apdat_.DrawTownMapChip(g, map.preview_, x + 45 - 20, ypos - 10 + 40, false);
                g.SetColor(Graphics.GetColorOfRGB(0, 0, 0));
                g.DrawString(map.name_, x + 132, ypos, 2);
                apdat_.resCom_.seb[50].DrawFrame(g, x + 89, y + 40, apdat_.resCom_.img, 0);
                apdat_.resCom_.seb[51].DrawFrame(g, x + 122, y + 42, apdat_.resCom_.img, 0);
                // Bars take 0..100 ratios and scale them by 10 onto the 1000 range used by
                // DrawSeb.
                apdat_.DrawSeb(g, x + 122 + 1, y + 42 + 1, apdat_.resCom_.seb[51], apdat_.resCom_.img, 1, map.GetAchievementRatio() * 10, 1000);
                apdat_.DrawNumImage(g, 34, java.lang.JString.ValueOf(map.GetAchievementRatio()), x + 196, y + 42, 0, 4);
                apdat_.resCom_.seb[50].DrawFrame(g, x + 89, y + 53, apdat_.resCom_.img, 1);
                apdat_.resCom_.seb[51].DrawFrame(g, x + 122, y + 55, apdat_.resCom_.img, 2);
                apdat_.DrawSeb(g, x + 122 + 1, y + 55 + 1, apdat_.resCom_.seb[51], apdat_.resCom_.img, 3, map.GetFamous() * 10, 1000);
                apdat_.DrawNumImage(g, 34, java.lang.JString.ValueOf(map.GetFamous()), x + 196, y + 55, 0, 4);
                ypos = ypos + 71;
                TextLayout.Draw(g, map.explain_, x + 10, ypos, width - 8, 30, Graphics.GetColorOfRGB(0, 0, 0), 4, 0);
                ypos = ypos + 38;
                // removalTowns_[page_] is read in both modes, so removalTowns_ must hold at least
                // page_ + 1 entries even for the info window.
                bool moveReserved = apdat_.save_.ints[23] == 1;
                // When a move to this town is already booked, the booking notice replaces the cost
                // and button, so no move touch is registered.
                if (moveReserved && apdat_.save_.ints[33] == removalTowns_[page_])
                {
                    g.SetColor(Graphics.GetColorOfRGB(27, 81, 255));
                    g.DrawString("计划搬到这个地区", 120, ypos, 2);
                }
                else
                {
                    // The current town shows a notice instead of costs. Any other town shows its
                    // smile and money costs, each turning red when not affordable, plus the move
                    // button.
                    if (removalTowns_[page_] != apdat_.save_.ints[5])
                    {
                        g.SetColor(Graphics.GetColorOfRGB(60, 100, 200));
                        g.DrawString("费用", x + 2, ypos);
                        g.SetColor(Graphics.GetColorOfRGB(0, 0, 0));
                        if (apdat_.save_.ints[11] < map.removalSmile_)
                        {
                            g.SetColor(Graphics.GetColorOfRGB(200, 0, 0));
                        }
                        g.DrawString(java.lang.JString.ValueOf(map.removalSmile_), x + 50, ypos, 4);
                        apdat_.resCom_.seb[32].Draw(g, x + 54, ypos - 1, apdat_.resCom_.img);
                        g.SetColor(Graphics.GetColorOfRGB(0, 0, 0));
                        if (apdat_.save_.lngs[0] < map.removalPrice_)
                        {
                            g.SetColor(Graphics.GetColorOfRGB(200, 0, 0));
                        }
                        g.DrawString((main.AppData.CommaSeparate(map.removalPrice_) + "元"), x + 140, ypos, 4);
                        g.SetColor(Graphics.GetColorOfRGB(175, 175, 255));
                        g.FillRect(162, ypos - 1, (56), 14);
                        g.SetColor(Graphics.GetColorOfRGB(37, 35, 54));
                        g.DrawString("迁移", 190, ypos, 2);
                        GameView.AddTouch(g, 2, 165, ypos - 1, 50, 14, 131073);
                    }
                    else
                    {
                        g.SetColor(Graphics.GetColorOfRGB(27, 81, 255));
                        g.DrawString("现在正在该地区开店", 120, ypos, 2);
                    }
                }
            }
            else if (type_ == TYPE_FIND_MAP || type_ == TYPE_FIND_RACK || type_ == TYPE_FIND_CATEGORY || type_ == TYPE_FIND_ITEM || type_ == TYPE_FIND_PLAN || type_ == TYPE_CATEGORY_LEVELUP || type_ == TYPE_WORKER_LEVELUP)
            {
                int wheight = view_.GetGameHeight() - 240;
                int x = 19;
                int y = originY + 68 + wheight / 2;
                int width = 200;
                int height = 110;
                String title = "";
                if (type_ == TYPE_FIND_MAP)
                {
                    title = "发现新地图";
                }
                if (type_ == TYPE_FIND_RACK)
                {
                    title = "新卖场";
                }
                if (type_ == TYPE_FIND_CATEGORY)
                {
                    title = "新种类";
                }
                if (type_ == TYPE_FIND_ITEM)
                {
                    title = "新商品";
                }
                if (type_ == TYPE_FIND_PLAN)
                {
                    title = "新方针";
                }
                if (type_ == TYPE_CATEGORY_LEVELUP)
                {
                    title = "商品种类的级别提升";
                }
                if (type_ == TYPE_WORKER_LEVELUP)
                {
                    title = human_.name_;
                }
                // All discovery notices share one window and box. Each case sets a clip whose
                // height is effFrame_, so its content grows into view as effFrame_ rises.
                apdat_.DrawWindow(g, 218, 153, originY + wheight / 2, title);
                apdat_.DrawBox(g, x, y, x + width, y + height);
                int ypos = 0;
                String message = null;
                int[] celebratePos = null;
                int buttonFrame = 0;
                // Each case fills in four values: the text to reveal, the clip start, buttonFrame (the
                // effFrame_ value at which the button appears) and, optionally, celebratePos (where
                // the celebration sprite and the player figure are drawn).
                if (type_ == TYPE_FIND_MAP)
                {
                    game.TMap findMap = apdat_.maps_[arg1_];
                    apdat_.DrawTownMapChip(g, findMap.preview_, 100, originY + 100 - 10 + wheight / 2, false);
                    buttonFrame = 48;
                    g.SetClip(x, y + 70 - 10, width, effFrame_);
                    message = "新的" + findMap.name_ + "\n的地图发现！";
                    ypos = y + 70;
                }
                else if (type_ == TYPE_FIND_RACK)
                {
                    data.RackData rackData = apdat_.rackData_[arg1_];
                    data.SChipModel model = apdat_.shopChipModels_[rackData.model_];
                    apdat_.resCom_.seb[76].Draw(g, x + 20, y + 24, apdat_.resCom_.img, 0);
                    apdat_.resSChip_.seb[model.seb_].DrawFrame(g, 100, y + 50, apdat_.resSChip_.img, 0);
                    g.SetColor(Graphics.GetColorOfRGB(30, 30, 30));
                    g.DrawString("恭喜！", 120, y + 10, 2);
                    buttonFrame = 48;
                    g.SetClip(x, y + 76 - 10, width, effFrame_);
                    celebratePos = new int[]{65, y + 68, 175, y + 68};
                    message = "新的" + rackData.name_ + "\n可以设置了！";
                    ypos = y + 76;
                }
                else if (type_ == TYPE_FIND_CATEGORY)
                {
                    data.Category category = apdat_.categories_[arg1_];
                    // The icon and the name are centred as one unit: the name width plus 18 px for
                    // the icon slot, centred on x = 120.
                    int categoryNameWidth = font.StringWidth(category.name_) + 12 + 6;
                    apdat_.resCom_.seb[76].Draw(g, x + 20, y + 24, apdat_.resCom_.img, 0);
                    apdat_.DrawIcon(g, 120 - categoryNameWidth / 2, y + 45, category.icon_);
                    g.SetColor(Graphics.GetColorOfRGB(30, 30, 30));
                    g.DrawString(category.name_, 120 - categoryNameWidth / 2 + 12 + 6, y + 45);
                    g.SetColor(Graphics.GetColorOfRGB(30, 30, 30));
                    g.DrawString("恭喜！", 120, y + 10, 2);
                    buttonFrame = 48;
                    g.SetClip(x, y + 76 - 10, width, effFrame_);
                    celebratePos = new int[]{65, y + 68, 175, y + 68};
                    message = "新的" + category.name_ + "的商品\n可以交易了！";
                    ypos = y + 76;
                }
                else if (type_ == TYPE_FIND_ITEM)
                {
                    data.Item item = apdat_.itemData_[arg1_];
                    int itemNameWidth = font.StringWidth(item.name_) + 12 + 6;
                    apdat_.resCom_.seb[76].Draw(g, x + 20, y + 24, apdat_.resCom_.img, 0);
                    g.SetColor(Graphics.GetColorOfRGB(30, 30, 30));
                    g.DrawString("恭喜！", 120, y + 10, 2);
                    buttonFrame = 79;
                    // In the item case the clip is set before the icon and the name, so they are
                    // revealed along with the message. In the rack and category cases the picture
                    // is drawn before the clip and stays fully visible.
                    g.SetClip(x, y + 45 - 10, width, effFrame_);
                    apdat_.DrawIcon(g, 120 - itemNameWidth / 2, y + 45, item.icon_);
                    g.SetColor(Graphics.GetColorOfRGB(30, 30, 30));
                    g.DrawString(item.name_, 120 - itemNameWidth / 2 + 12 + 6, y + 45);
                    message = "新的" + item.name_ + "\n可以交易了！";
                    ypos = y + 76;
                    celebratePos = new int[]{55, y + 68, 185, y + 68};
                }
                else if (type_ == TYPE_CATEGORY_LEVELUP)
                {
                    // A category level-up has two pages. Page 0 shows the new star count. Page 1
                    // shows the price bonus from rankupPrice_[level − 2], so it needs
                    // categoryLevel_ of at least 2.
                    if (page_ == 0)
                    {
                        buttonFrame = 84;
                        g.SetClip(x, y + 14 - 10, width, effFrame_);
                        g.SetColor(Graphics.GetColorOfRGB(30, 30, 30));
                        g.DrawString(apdat_.categories_[arg1_].name_ + "的级别提升一级", 120, y + 14, 2);
                        int nameWidth = font.StringWidth(apdat_.categories_[arg1_].name_);
                        // Total row width = icon slot + name + 7 px + 14 px per star, centred on
                        // 120. For example, a 40 px name at level 3 with a 22 px icon slot gives
                        // 22 + 40 + 7 + 42 = 111, so it starts at 65.
                        int extW = 22 + nameWidth + 7 + apdat_.categoryLevel_[arg1_] * 14;
                        int px = 120 - extW / 2;
                        apdat_.DrawIcon(g, px, y + 33, apdat_.categories_[arg1_].icon_);
                        px += 22;
                        g.DrawString(apdat_.categories_[arg1_].name_, px, y + 33);
                        px += nameWidth + 7;
                        for (int i = 0; i < apdat_.categoryLevel_[arg1_]; i++)
                        {
                            apdat_.resCom_.seb[36].DrawFrame(g, px, y + 33, apdat_.resCom_.img, 0);
                            px += 14;
                        }
                        g.SetColor(Graphics.GetColorOfRGB(30, 30, 30));
                        g.DrawString("", x + 113, y + 52);
                    }
                    else
                    {
                        buttonFrame = 80;
                        g.SetClip(x, y + 14 - 10, width, effFrame_);
                        apdat_.DrawIcon(g, x + 55, y + 14, apdat_.categories_[arg1_].icon_);
                        g.SetColor(Graphics.GetColorOfRGB(30, 30, 30));
                        g.DrawString(apdat_.categories_[arg1_].name_ + " 的全商品", x + 73, y + 14);
                        g.SetColor(Graphics.GetColorOfRGB(67, 107, 209));
                        g.DrawString("贩卖价格 " + apdat_.categories_[arg1_].rankupPrice_[apdat_.categoryLevel_[arg1_] - 2] + "%提升!!", x + 40, y + 32);
                        g.DrawString(("一次最大进货量增加!!"), x + 34, y + 48);
                    }
                    celebratePos = new int[]{x + 87, y + 102, x + 114, y + 102};
                }
                if ((message != null))
                {
                    TextLayout.Draw(g, message, x, ypos, width, 30, Graphics.GetColorOfRGB(30, 30, 30), 4, 2);
                }
                // The clip is cleared before the celebration sprites are drawn, so they always
                // show in full.
                g.ClearClip();
                if ((celebratePos != null))
                {
                    int frmMax = apdat_.resCom_.seb[48].GetMaxFrame();
                    // Both sprites run at half speed, and the frame count of seb[48] is used for
                    // both the sprite and the player figure.
                    apdat_.resCom_.seb[48].DrawFrame(g, celebratePos[0], celebratePos[1], apdat_.resCom_.img, (frame_ / 2) % frmMax);
                    apdat_.DrawHuman(g, celebratePos[2], celebratePos[3], apdat_.player_.resourceId_, 12, (frame_ / 2) % frmMax, 1, apdat_.player_.gender_, apdat_.player_);
                }
                // The confirm button and its touch appear only once effFrame_ reaches this
                // notice's buttonFrame. Until then the window takes no touch at all.
                if ((effFrame_ >= buttonFrame))
                {
                    g.SetColor(Graphics.GetColorOfRGB(175, 175, 255));
                    g.FillRect(102, y + height + 3 - 1, 37, 14);
                    g.SetColor(Graphics.GetColorOfRGB(37, 35, 54));
                    if ((type_ == TYPE_CATEGORY_LEVELUP && page_ == 0))
                    {
                        g.DrawString("继续", 120, y + height + 3, 2);
                    }
                    else
                    {
                        g.DrawString("明白", 120, y + height + 3, 2);
                    }
                    GameView.AddTouch(2);
                }
            }
            else if (type_ == TYPE_TITLE_BOOK)
            {
                int wheight = view_.GetGameHeight() - 240;
                apdat_.DrawWindow(g, 218, 157, originY + wheight / 2, "称号辞典 " + (page_ + 1) + "/" + titles_.Length + "");
                if (titles_.Length > 1)
                {
                    GameView.AddTouch(g, 1, 24 - frame_ % 20 / 5, originY + 7 + 41 + wheight / 2, apdat_.resCom_.seb[9], 3, 16);
                    GameView.AddTouch(g, 1, 213 + frame_ % 20 / 5, originY + 7 + 41 + wheight / 2, apdat_.resCom_.seb[9], 1, 18);
                }
                int x = 19;
                int y = 102 + wheight / 2;
                int width = 200;
                int height = 78;
                int titleId = titles_[page_];
                int level = apdat_.titleLevel_[titleId];
                // titleLevel_ is clamped into the tier array before indexing, so out-of-range
                // levels use the first or last tier. The title counts as held when the stored
                // level equals that tier's level_.
                data.TitleData titleData = apdat_.titles_[titleId][main.AppData.Clamp(level, 0, apdat_.titles_[titleId].Length - 1)];
                bool achieved = level == titleData.level_;
                // The counting period shown for unheld titles is the season of the current month,
                // from save_.ints[2]. months[0] and months[1] are its first and last months.
                int[] months = apdat_.GetSeasonMonth(apdat_.GetSeason(apdat_.save_.ints[2]));
                g.SetColor(255, 255, 255);
                g.DrawStringBold(titleData.name_, 120, y - 32 - 2, Graphics.GetColorOfRGB(0, 0, 0), 2);
                g.SetColor(Graphics.GetColorOfRGB(200, 0, 0));
                if (achieved)
                {
                    g.DrawString("这个称号已经有了", 120, y - 16, 2);
                    apdat_.resCom_.seb[56].DrawFrame(g, x + width - 34, y - 37, apdat_.resCom_.img, 1);
                }
                else
                {
                    g.SetColor(0, 0, 0);
                    g.DrawString("统计期间", x + 3, y - 32 + 15);
                    g.SetColor(Graphics.GetColorOfRGB(200, 0, 0));
                    g.DrawString(StringUtil.Replace("<0>月1周", months[0].ToString()), x + 120, y - 32 + 15, 4);
                    g.DrawString("～", x + 130, y - 32 + 15);
                    g.DrawString(StringUtil.Replace("<0>月1周", months[1].ToString()), x + 153, y - 32 + 15, 1);
                    // Level 0 or below shows a badge for a title not yet earned; any other level
                    // shows Lv (level_ − 1).
                    if (level <= 0)
                    {
                        g.SetColor(Graphics.GetColorOfRGB(255, 181, 0));
                        g.FillRect(x + 3 - 1, y - 32 - 4 - 1, 42, 18);
                        g.SetColor(Graphics.GetColorOfRGB(255, 243, 60));
                        g.FillRect(x + 3, y - 32 - 4, 40, 16);
                        g.SetColor(Graphics.GetColorOfRGB(200, 0, 0));
                        g.DrawString("未习得", x + 5, y - 32 - 2);
                    }
                    else
                    {
                        g.SetColor(Graphics.GetColorOfRGB(30, 30, 30));
                        g.DrawString(("Lv" + (titleData.level_ - 1) + ""), x + 5, y - 32 - 2);
                    }
                }
                apdat_.DrawBox(g, x, y, x + width, y + height);
                int ypos = y + 8;
                if (achieved)
                {
                    ypos = y - 3;
                    apdat_.resCom_.seb[57].DrawFrame(g, x + 31, ypos + 40, apdat_.resCom_.img, frame2_ % apdat_.resCom_.seb[57].GetMaxFrame());
                    g.SetColor(Graphics.GetColorOfRGB(30, 30, 30));
                    g.DrawString("恭喜", x + 133, ypos + 19, 2);
                    apdat_.resCom_.seb[56].DrawFrame(g, x + 133 - 40 - 12, ypos + 19, apdat_.resCom_.img, 0);
                    apdat_.resCom_.seb[56].DrawFrame(g, x + 133 + 40, ypos + 19, apdat_.resCom_.img, 0);
                    // titleMasterDay_ packs a 0-based date as year × 1000 + month × 10 + week. For
                    // example, 1023 displays as year 2, month 3, week 4.
                    int days = apdat_.titleMasterDay_[titleId];
                    int year = days / 1000 + 1;
                    int month = days / 10 % 100 + 1;
                    int week = days % 10 + 1;
                    g.SetColor(Graphics.GetColorOfRGB(60, 100, 200));
                    g.DrawString("大师日", x + 149, ypos + 35, 4);
                    g.DrawString((year + "年 " + month + "月 " + week + "周"), x + 166, ypos + 51, 4);
                }
                else
                {
                    g.SetColor(Graphics.GetColorOfRGB(60, 100, 200));
                    g.DrawString("条件", x + 30, ypos);
                    g.DrawString("还有", x + 182, ypos, 4);
                    ypos += 16;
                    // Each term is {kind, ...}. Kinds 0 and 1 use term[1] as an item or category
                    // and term[2] as the target; kinds 2 to 4 use term[1] as the target. The
                    // remaining amount is the target minus progress, floored at 0, and 0 shows as
                    // achieved.
                    for (int j = 0; j < titleData.terms_.Length; j++)
                    {
                        int[] term = titleData.terms_[j];
                        String nameText = "";
                        int target = 0;
                        int remain = 0;
                        String unit = "";
                        int icon = - 1;
                        if (term[0] == data.TitleData.TERM_ITEM)
                        {
                            nameText = apdat_.itemData_[term[1]].name_;
                            icon = apdat_.itemData_[term[1]].icon_;
                            target = term[2];
                            // Example: a target of 50 with 30 of the item sold this season leaves
                            // 20, drawn in red.
                            remain = main.AppData.ClampMin(target - apdat_.seasonSaleItem_[term[1]], 0);
                            unit = "个";
                        }
                        if (term[0] == data.TitleData.TERM_CATEGORY)
                        {
                            nameText = apdat_.categories_[term[1]].name_ + "种类";
                            icon = apdat_.categories_[term[1]].icon_;
                            target = term[2];
                            remain = target;
                            // The category total sums seasonSaleItem_ over items of that category,
                            // so itemData_ needs at least as many entries as seasonSaleItem_.
                            for (int k = 0; k < apdat_.seasonSaleItem_.Length; k++)
                            {
                                if (apdat_.itemData_[k].category_ == term[1])
                                {
                                    remain -= apdat_.seasonSaleItem_[k];
                                }
                            }
                            remain = main.AppData.ClampMin(remain, 0);
                            unit = "个";
                        }
                        if (term[0] == data.TitleData.TERM_SERVICE)
                        {
                            nameText = "服务柜台";
                            target = term[1];
                            remain = main.AppData.ClampMin(target - apdat_.seasonComeService_, 0);
                            unit = "人";
                        }
                        if (term[0] == data.TitleData.TERM_SHOP)
                        {
                            nameText = "客流量";
                            target = term[1];
                            remain = main.AppData.ClampMin(target - apdat_.seasonComeShop_, 0);
                            unit = "人";
                        }
                        if (term[0] == data.TitleData.TERM_STOCK)
                        {
                            nameText = "库存数";
                            target = term[1];
                            remain = main.AppData.ClampMin(target - apdat_.GetStockTotal(), 0);
                            unit = "个";
                        }
                        if (icon != - 1)
                        {
                            apdat_.DrawIcon(g, x + 30 - 18, ypos, icon);
                        }
                        g.SetColor(Graphics.GetColorOfRGB(30, 30, 30));
                        g.DrawString(nameText, x + 30, ypos);
                        g.DrawString((target + "" + unit), x + 142, ypos, 4);
                        if (remain > 0)
                        {
                            g.SetColor(Graphics.GetColorOfRGB(200, 0, 0));
                            g.DrawString((remain + "" + unit), x + 184, ypos, 4);
                        }
                        else
                        {
                            g.SetColor(Graphics.GetColorOfRGB(0, 0, 200));
                            g.DrawString("达成", x + 184, ypos, 4);
                        }
                        ypos += 16;
                    }
                }
                ypos = y + height + 3;
                // An unearned title shows the reward of tier 0. Otherwise the current effect comes
                // from tier level − 1, clamped into the array.
                if (level <= 0)
                {
                    g.SetColor(Graphics.GetColorOfRGB(60, 100, 200));
                    g.DrawString("奖励", x - 4, ypos);
                    titleData = apdat_.titles_[titleId][0];
                    TextLayout.Draw(g, titleData.explain_, x + 24 + 36, ypos, Graphics.GetColorOfRGB(30, 30, 30), 0);
                }
                else
                {
                    g.SetColor(Graphics.GetColorOfRGB(60, 100, 200));
                    g.DrawString("现状的效果", x - 4, ypos);
                    titleData = apdat_.titles_[titleId][main.AppData.Clamp(level - 1, 0, apdat_.titles_[titleId].Length - 1)];
                    TextLayout.Draw(g, titleData.explain_, x + 24 + 36, ypos, Graphics.GetColorOfRGB(30, 30, 30), 0);
                }
            }
            else if (type_ == TYPE_REPORT)
            {
                int wheight = view_.GetGameHeight() - 240 - 12;
                apdat_.DrawWindow(g, 224, 183, originY + wheight / 2, "经营报告书 " + (page_ + 1) + "/3");
                GameView.AddTouch(g, 1, 24 - frame_ % 20 / 5, 54 + wheight / 2 - 17, apdat_.resCom_.seb[9], 3, 16);
                GameView.AddTouch(g, 1, 213 + frame_ % 20 / 5, 54 + wheight / 2 - 17, apdat_.resCom_.seb[9], 1, 18);
                int x = 17;
                int y = 67 + wheight / 2;
                int width = 207;
                int height = 120;
                g.SetColor(Graphics.GetColorOfRGB(60, 100, 200));
                String[] texts = new String[]{"周间", "月间", "年间"};
                g.DrawString(texts[page_], x + 22, y - 14);
                g.DrawString("收入", x + 78, y - 14);
                g.DrawString("支出", x + 156, y - 14);
                apdat_.DrawBox(g, x, y, x + width, y + height);
                long incomeSum = 0;
                long expenseSum = 0;
                // recordReports_[page_] picks the week, month or year table. Row [0] holds income
                // and row [1] holds expenses for six categories. Index 6 is the total row, and
                // [0][6] and [0][7] hold the visitor counts.
                long[][] recordReports = apdat_.recordReports_[page_];
                for (int i = 0; i <= 6; i++)
                {
                    int ypos = y + 9 + i * 16;
                    String text = null;
                    long income = 0;
                    long expense = 0;
                    if (i == 6)
                    {
                        text = "合计";
                        income = incomeSum;
                        expense = expenseSum;
                    }
                    else
                    {
                        text = main.AppData.REPORTTEXT[i];
                        income = recordReports[0][i];
                        expense = recordReports[1][i];
                        // The totals add every category, even ones whose column is hidden by
                        // REPORTFLAGS, so the total row can include amounts that are not drawn.
                        incomeSum += income;
                        expenseSum += expense;
                    }
                    g.SetColor(Graphics.GetColorOfRGB(60, 100, 200));
                    g.DrawString(text, x + 43, ypos, 4);
                    // Bit 1 of REPORTFLAGS[i] shows the income amount and bit 2 shows the expense
                    // amount. The total row uses REPORTFLAGS[6], so that array needs seven
                    // entries.
                    if (kairo.unity.util.BitUtil.Check(main.AppData.REPORTFLAGS[i], 1))
                    {
                        g.SetColor(Graphics.GetColorOfRGB(30, 30, 230));
                        g.DrawString(("\\" + main.AppData.CommaSeparate(income)), x + 114, ypos, 4);
                    }
                    if (kairo.unity.util.BitUtil.Check(main.AppData.REPORTFLAGS[i], 2))
                    {
                        g.SetColor(Graphics.GetColorOfRGB(230, 30, 30));
                        g.DrawString(("\\" + main.AppData.CommaSeparate(expense)), x + 197, ypos, 4);
                    }
                    g.SetColor(Graphics.GetColorOfRGB(240, 240, 255));
                    g.DrawLine(x + 24, ypos + 12, x + width - 6, ypos + 12, 1);
                }
                apdat_.resCom_.seb[32].Draw(g, x + 19, y + 123, apdat_.resCom_.img);
                g.SetColor(Graphics.GetColorOfRGB(30, 30, 230));
                g.DrawString(java.lang.JString.ValueOf(recordReports[0][7]), x + 84, y + 126, 4);
                g.DrawString(java.lang.JString.ValueOf(recordReports[0][6]), x + 184, y + 126, 4);
                g.SetColor(Graphics.GetColorOfRGB(30, 30, 30));
                g.DrawString("客人", x + 109, y + 126);
                g.DrawString("人", x + 187, y + 126);
            }
            else if (type_ == TYPE_EXTENSION)
            {
                String title = "扩建";
                int wheight = view_.GetGameHeight() - 240;
                apdat_.DrawWindow(g, 210, 121, originY + wheight / 2, title);
                int x = 22;
                int y = 84 + wheight / 2;
                int width = 194;
                int height = 79;
                apdat_.DrawBox(g, x, y, x + width, y + height);
                // save_.ints[14] is the current shop level. It picks sprite frame level − 1 and
                // indexes the three-entry areas array, so it must be between 1 and 2 here.
                apdat_.resCom_.seb[67].DrawFrame(g, x + 6, y + 9, apdat_.resCom_.img, apdat_.save_.ints[14] - 1);
                g.SetColor(Graphics.GetColorOfRGB(30, 30, 30));
                g.DrawString(apdat_.GetShopLevelName(apdat_.save_.ints[14] + 1) + "的增建", x + 93, y + 10);
                int ypos = y + 42;
                int[] areas = new int[]{9, 14, 23};
                g.SetColor(Graphics.GetColorOfRGB(60, 100, 200));
                g.DrawString("设置空间", x + 84, ypos);
                g.SetColor(Graphics.GetColorOfRGB(30, 30, 30));
                g.DrawString(areas[apdat_.save_.ints[14]] + "个地方", x + 184, ypos, 4);
                ypos += 16;
                // The extension costs 1,200,000, or 3,000,000 when the shop level is 2, and turns
                // red when the money in save_.lngs[0] is below it.
                int price = 1200000;
                if (apdat_.save_.ints[14] == 2)
                {
                    price = 3000000;
                }
                g.SetColor(Graphics.GetColorOfRGB(60, 100, 200));
                g.DrawString("费用", x + 84, ypos);
                g.SetColor(Graphics.GetColorOfRGB(30, 30, 30));
                if (apdat_.save_.lngs[0] < price)
                {
                    g.SetColor(Graphics.GetColorOfRGB(200, 0, 0));
                }
                g.DrawString((main.AppData.CommaSeparate(price) + "元"), x + 184, ypos, 4);
                ypos = y + height + 2;
                // When this save flag is 1, a notice replaces the extension button, so no touch
                // area is registered.
                if (apdat_.save_.ints[24] == 1)
                {
                    g.SetColor(Graphics.GetColorOfRGB(30, 30, 30));
                    g.DrawString("已向同业者订购", 120, ypos, 2);
                }
                else
                {
                    g.SetColor(Graphics.GetColorOfRGB(175, 175, 255));
                    g.FillRect(91, ypos - 1, 58, 14);
                    g.SetColor(Graphics.GetColorOfRGB(30, 30, 30));
                    g.DrawString("增建", 120, ypos, 2);
                    GameView.AddTouch(g, 2, 91, ypos - 1, 58, 14, 131073);
                    apdat_.resCom_.seb[0].Draw(g, 158, ypos + 4, apdat_.resCom_.img);
                }
            }
        }
    }
}
