/*
 * Builds a list of menu rows as {menu id, state} pairs. Each frame, FrameMenu advances a
 * three-step opening animation, moves the selection on key repeats, and either returns the chosen
 * pair or cancels by popping the form. DrawMenu renders the same list with icons, labels, touch
 * areas and a pointer beside the selected row. Touch areas carry codes in their upper 16 bits,
 * which GetTouchValue and SetTouchValue map onto select_, scrollValue_, page_ and stock quantities
 * in apdat_.slots_. SetEvent keeps a single event resource loaded by disposing the rest before
 * loading a new one, and picks its jingle.
 */
using java;
using java.io;
using java.lang;

using kairo.unity.form;
using kairo.unity.io;
using kairo.unity.ui;
using kairo.unity.util;

using main;

using surface;

namespace form
{
	public partial class SubForm : MyFormBase
	{
		/// <summary>
		/// Appends one row by copying into an array one element longer, so rows are shown in call
		/// order and duplicates are kept; a state of 0 is later drawn as a grey label.
		/// </summary>
		private void AddMenu(int menuId, int state)
		{
			if (menus_ == null)
			{
				menus_ = new int[0][];
			}
			int[][] newMenus = new int[menus_.Length + 1][];
			if (menus_.Length >0) {
				JSystem.Arraycopy(menus_, 0, newMenus, 0, menus_.Length);
			}
			newMenus[newMenus.Length - 1] = new int[]{menuId, state};
			
			menus_ = newMenus;
		}
		
		private void DrawMenu(Graphics g, int type)
		{
			int max = 3;
			int cy = 25;
			// Each row is cy pixels tall, plus 3 pixels of border; widths below is indexed by
			// type, so type must be 0 or 1.
			int height = cy * menus_.Length + 3;
			int[] widths = {82, 75};
			int width = widths[type];
			int x = originX;
			int y = originY + 30;
			int dy = (view_.GetGameHeight() - 240);
			
			if (type == 1 && type_ != TYPE_SAVE_MENU)
			{
				x += 20;
			}
			if (type_ == TYPE_SAVE_MENU)
			{
				y += dy / 2;
			}
			// Pulls the box back inside the game area when it would overflow to the right or
			// bottom, allowing for the Graphics origin.
			if (x + width > view_.GetGameWidth())
			{
				x = view_.GetGameWidth() - width - g.GetOriginX();
			}
			if (y + height > view_.GetGameHeight())
			{
				y = view_.GetGameHeight() - height - g.GetOriginY();
			}
			g.SetColor(Graphics.GetColorOfRGB(27, 89, 49));
			// The three outlines grow with frame_: for width 82 they span 27, 54 and then 82
			// pixels as FrameMenu steps frame_ from 1 to 3.
			g.DrawRect(x, y, width * frame_ / max, height * frame_ / max);
			g.SetColor(Graphics.GetColorOfRGB(60, 134 + 8, 87 + 5));
			g.DrawRect(x, y, (width - 1) * frame_ / max, (height - 1) * frame_ / max);
			g.SetColor(Graphics.GetColorOfRGB(132, 224 + 9, 81 + 1));
			g.DrawRect(x + 1, y + 1, (width - 2) * frame_ / max, (height - 2) * frame_ / max);
			for (int i = 0; i < menus_.Length; i++)
			{
				int[] menu = menus_[i];
				int frame = 1000 * frame_ / max;
				int img = type * 2;
				// The next image index is the highlighted variant of the row background.
				if (i == select_)
				{
					img++;
				}
				apdat_.DrawSeb(g, x + 1, y + 1 + cy * i, apdat_.resCom_.seb[27], apdat_.resCom_.img, img, frame, frame);
				int charX = x + 10;
				if (type == 0)
				{
					charX += 10;
				}
				int charY = y + 5 + 25 * i;
				int strX = 0;
				int strY = charY + 3 + 1;
				// Type 2 menus get an icon per menu id, with ids other than 6, 9, 7 and 0 keeping
				// item 0, and a label placed from the box centre; strX holds the label's x
				// position, not a y offset.
				if (type_ == 2)
				{
					int item = 0;
					int id = menu[0];
					if (id == 6)
					{
						item = AppData.ICON_STAFF;
					}
					if (id == 9)
					{
						item = AppData.ICON_SHOP;
					}
					if (id == 7)
					{
						item = AppData.ICON_INFO;
					}
					if (id == 0)
					{
						item = AppData.ICON_SYSTEM;
					}
					apdat_.DrawSebScale(g, charX - 16 - 2, charY - (i != select_ ? 0 : 1) - 2, apdat_.resCom_.seb[69], item, 23, 22);
					strX = x + width / 2 + 9;
					// 128 * 1024 + i puts the code that GetTouchValue and SetTouchValue map to
					// select_ in the upper 16 bits and the row index in the lower bits, which
					// those methods mask away.
					GameView.AddTouch(g, 8, x, y + cy * i, width, cy, 128 * 1024 + i);
				} else
				{
					if (type_ == TYPE_SAVE_MENU)
					{
						strX = charX - 4;
					} else
					{
						strX = charX;
					}
					GameView.AddTouch(g, 9, x, y + cy * i, width, cy, 128 * 1024 + i);
				}
				if (i == select_)
				{
					strY--;
				}
				if (menu[1] == 0)
				{
					g.SetColor(Graphics.GetColorOfRGB(64, 64, 64));
				} else
				{
					g.SetColor(Graphics.GetColorOfRGB(0, 53, 21));
				}
				if (type_ == 2)
				{
					g.DrawString(MENU_STR[menu[0]], strX, strY, 2);
				} else
				{
					g.DrawString(MENU_STR[menu[0]], strX, strY);
				}
				// The pointer is drawn only while this form is on top; a box whose originX is
				// under 120 gets it past its right edge, otherwise just left of it.
				if (i == select_ && apdat_.IsTopForm(this))
				{
					if (originX < 120)
					{
						apdat_.resCom_.seb[0].Draw(g, x + 1 + width + 1, y + 5 + cy * i + 8, apdat_.resCom_.img, -1);
					} else
					{
						apdat_.resCom_.seb[1].Draw(g, x - 2, y + 5 + cy * i + 8, apdat_.resCom_.img, -1);
					}
				}
			}
		}
		
		/// <summary>
		/// Called once per frame; it returns the selected {menu id, state} pair on confirm and null
		/// otherwise, and on cancel it also sets result_ to -1 and pops this form.
		/// </summary>
		private int[] FrameMenu()
		{
			int max = 3;
			frame_++;
			if (frame_ > max)
			{
				frame_ = max;
			}
			formMan_.DrawAllForms();
			if (canvas_.CheckKeyRepeat(Canvas.K_UP))
			{
				// Adding menus_.Length before subtracting keeps the index non-negative: with 3
				// rows, moving up from 0 gives (0 + 3 - 1) % 3 = 2.
				select_ = (select_ + menus_.Length - 1) % menus_.Length;
			}
			if (canvas_.CheckKeyRepeat(Canvas.K_DOWN))
			{
				select_ = (select_ + 1) % menus_.Length;
			}
			// Types 2 and 5 accept a second key code as confirm, and types 2 to 5 accept another
			// as cancel.
			if (canvas_.CheckKeyPulse(Canvas.K_FIRE) || ((type_ == 2 || type_ == 5) && canvas_.CheckKeyPulse(Canvas.K_RIGHT)))
			{
				return menus_[select_];
			} else if (apdat_.IsPushSoftLabel(3) || ((type_ == 2 || type_ == 3 || type_ == 4 || type_ == 5) && canvas_.CheckKeyPulse(Canvas.K_LEFT)))
			{
				result_ = -1;
				formMan_.Pop();
			}
			return null;
		}
		
		/// <summary>
		/// Does nothing when the event's resources are already loaded; otherwise it frees every
		/// other event's resources first, loads this one, and resets frame_ and eventAnim_ so its
		/// animation starts over.
		/// </summary>
		private void SetEvent(int index)
		{
			int id = eventIds_[index];
			if (resEvents_[id] == null)
			{
				for (int i = 0; i < resEvents_.Length; i++)
				{
					if (resEvents_[i] != null)
					{
						resEvents_[i].Dispose();
						resEvents_[i] = null;
					}
				}
				resEvents_[id] = new ResourceManager("img" + id + ".inf", "seb" + id + ".inf");
				resEvents_[id].Load(RecordStore.ReadRecord(1, 11), 3);
				frame_ = 0;
				for (int i = 0; i < eventAnim_.Length; i++)
				{
					eventAnim_[i] = 0;
				}
				// EVENT_UNHAPPY selects jingle 4, the other listed events select jingle 3, and any
				// other id leaves jingle_ unchanged.
				if (id == EVENT_HAPPY)
				{
					jingle_ = 3;
				}
				if (id == EVENT_SUMMER)
				{
					jingle_ = 3;
				}
				if (id == EVENT_WINTER)
				{
					jingle_ = 3;
				}
				if (id == EVENT_HONOR)
				{
					jingle_ = 3;
				}
				if (id == EVENT_RENEWAL)
				{
					jingle_ = 3;
				}
				if (id == EVENT_QUEUE)
				{
					jingle_ = 3;
				}
				if (id == EVENT_REMOVAL)
				{
					jingle_ = 3;
				}
				if (id == EVENT_UNHAPPY)
				{
					jingle_ = 4;
				}
			}
		}
		
		public void DrawInputValue
			(Graphics g, int right, int top, int value, bool inputMode, bool active, int color, int fig)
		{
			g.SetColor(Graphics.GetColorOfRGB(200, 200, 255));
			// The field is 6 pixels per digit plus 2, so fig 3 gives 20.
			int charWidth = 6 * fig + 2;
			if (active)
			{
				if (!inputMode)
				{
					g.FillRect(right - charWidth - 1, top - 1, charWidth + 2, 14);
				} else
				{
					g.SetColor(Graphics.GetColorOfRGB(175, 175, 255));
					// Highlights the digit being edited, counted from the right at 6 pixels each:
					// inputFig_ 0 covers right - 7 to right - 2. Frames 0 and 1 sit left and right
					// of the field, and frames 2 and 3 sit above and below that digit.
					g.FillRect(right - 6 - inputFig_ * 6 - 1, top, 6, 12);
					apdat_.resCom_.seb[22].DrawFrame(g, right - (charWidth + 10) + 5, top + 4 - 1, apdat_.resCom_.img, 0, -1);
					apdat_.resCom_.seb[22].DrawFrame(g, right + 1, top + 4 - 1, apdat_.resCom_.img, 1, -1);
					apdat_.resCom_.seb[22].DrawFrame(g, right - 7 - inputFig_ * 6, top - 4 - 1, apdat_.resCom_.img, 2, -1);
					apdat_.resCom_.seb[22].DrawFrame(g, right - 7 - inputFig_ * 6, top + 12 + 3 - 1, apdat_.resCom_.img, 3, -1);
				}
			}
			g.SetColor(color);
			DrawStringR(g, JString.ValueOf(value), right, top);
		}
		
		public bool IsMenu()
		{
			return type_ == 2 || type_ == 3 || type_ == 4 || type_ == 5 || type_ == TYPE_SAVE_MENU;
		}
		
		public object[] GetNotes()
		{
			object[] notes = null;
			if (IsJapanese())
			{
				return notes;
			}
			return notes;
		}
		
		public override int GetHashCode()
		{
			return base.GetHashCode();
		}
		
		public override int GetTouchValue(int type, int index)
		{
			// Only the upper 16 bits select a value, so lower bits such as a row index are
			// dropped; both 983040 and 1048576 read value1_.
			type = (int)(type & 0xFFFF0000L);
			switch(type)
			{
				case 851968:
					return page_;
				
				case 131072:
					return select_;
				
				case 262144:
					return scrollValue_;
				
				case 983040:
					return value1_;
				
				case 1048576:
					return value1_;
				
				default:
					return base.GetTouchValue(type, index);
					
			}
		}

		public override void SetTouchValue(int type, int value)
		{
			type = (int)(type & 0xFFFF0000L);
			switch(type)
			{
				case 851968:
					page_ = value;
					break;
				
				case 128 * 1024:
					select_ = value;
					break;
				
				case 256 * 1024:
					scrollValue_ = value;
					break;
				
				// Raises the quantity of every slot whose id matches the item on the current page,
				// capped at 999, and ignores value; slots are int arrays holding id, then
				// quantity.
				case 983040:
				{
					for (int i = 0; i < apdat_.slots_.Size(); i++)
					{
						int[] slot = (int[])apdat_.slots_.ElementAt(i);
						if (slot[0] == items_[page_])
						{
							slot[1]++;
							if (slot[1] > 999)
							{
								slot[1] = 999;
							}
						}
					}
				}
				break;
				
				// Lowers matching quantities with a floor of 1, so a quantity of 1 stays 1.
				case 1048576:
				{
					for (int i = 0; i < apdat_.slots_.Size(); i++)
					{
						int[] slot = (int[])apdat_.slots_.ElementAt(i);
						if (slot[0] == items_[page_])
						{
							slot[1]--;
							if (slot[1] < 1)
							{
								slot[1] = 1;
							}
						}
					}
				}
				break;
				
				default:
					base.SetTouchValue(type, value);
					break;
				
			}
		}
		
		/// <summary>
		/// The child only records its parent and the row it came from; nothing here puts it on the
		/// form stack.
		/// </summary>
		public SubForm MakeSubMenu(int type, int x, int y, int menuIndex)
		{
			SubForm subform = new SubForm(type, x, y);
			subform.submenuParent_ = this;
			subform.submenuIndex_ = menuIndex;
			return subform;
		}

		private void DrawScroll(Graphics g, int[] wnd, int num, int showMax, int expand, int selectValueType)
		{
			// Registers a 3-pixel strip just right of the box, whose height is the box's inner
			// height plus expand; 256 * 1024 is the code SetTouchValue maps to scrollValue_, and
			// the option passes num, showMax and selectValueType.
			GameView.AddTouch(g, 12, wnd[WNDRET_BOX_RIGHT] + 2, wnd[WNDRET_BOX_TOP] + 1, 3, wnd[WNDRET_BOX_BOTTOM] - wnd[WNDRET_BOX_TOP] - 2 + expand, 256 * 1024, kairo.unity.surface.TouchOption.Create(new int[]{num, showMax, selectValueType}));
		}
	}
}
