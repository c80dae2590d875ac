/*
 * Models one person on the shop map (customer, player, worker or shopkeeper) as a per-frame actor
 * driven by a queue of int-array script commands held in script_. Update advances frame_ and the
 * balloon timers, calls Script to run commands from the head of that queue, and then performs
 * timed actions for the current state, such as ringing up a sale at the register or finishing a
 * service at a counter. ChangeState resets frame_ and, for the buying states, puts the matching
 * register operator or counter staff into its working state. ReturnFromShop throws away the script
 * and queues a walk to a random exit followed by removal. Shared game data lives in the static
 * AppData instance, including the customers_ list that the register and counter queue positions
 * are compared against.
 */
namespace game {
	
	using System;
	using java.io;
	using java.util;
	
	using kairo.common;
	using kairo.common.cfg;
	using kairo.unity.ui;
	using kairo.unity.util;
	using kairo.unity.form;

	using main;

	using form;

	using data;
	

	
	public class Human {
		/// <summary>
		/// Static, yet every constructor call reassigns it from the singletons through _init, so
		/// Deserialize only works after some Human has been constructed.
		/// </summary>
		private static AppData apdat_;
		private static Canvas canvas_;
		
		// 移動速度
		public const int STAFF_RAPID = 2;
		/// <summary>
		/// Speeds are multipliers in Move: a speed of r steps 2*r pixels on x and r on y per call,
		/// so customers step 2 by 1 and staff 4 by 2; a speed of -1 makes Move jump straight to the
		/// target.
		/// </summary>
		public const int CUSTOMER_RAPID = 1;
		
		// 人気の最大
		public const int GOOD_POPULARITY = 1000;
		
		// 種類
		public const int TYPE_CUSTOMER = 0;
		/// <summary>
		/// GetResource draws TYPE_CUSTOMER and TYPE_SHOPKEEPER from resHuman_, TYPE_PLAYER from
		/// resClerk_ and TYPE_WORKER from resWorker_; any other value gives null.
		/// </summary>
		public const int TYPE_PLAYER = 1;
		public const int TYPE_WORKER = 2;
		public const int TYPE_SHOPKEEPER = 3;
		
		// スタッフ配置
		public const int STAFFTYPE_INSIDE = 0;
		public const int STAFFTYPE_OUTSIDE = 1;
		
		// 状態
		public const int STATE_NORMAL = 0;
		/// <summary>
		/// Of these, ChangeState does extra work only for STATE_BUY, STATE_SERVICE_BUY and
		/// STATE_GET; every other state just sets state_ and resets frame_ to 0.
		/// </summary>
		public const int STATE_ORDER_REGI = 1;
		public const int STATE_REGI_IDLE = 2;
		public const int STATE_REGI_EXEC = 3;
		public const int STATE_BUY = 4;
		public const int STATE_SLEEP = 5;
		public const int STATE_GET = 6;
		public const int STATE_SERVICE_IDLE = 7;
		public const int STATE_SERVICE_EXEC = 8;
		public const int STATE_SERVICE_BUY = 9;
		/// <summary>
		/// Indexed by a script command code. When Script runs with enforceAll, a head command whose
		/// flag is true (move, shop order, wait, rotate, animation, balloon) is dropped instead of
		/// run.
		/// </summary>
		public static readonly bool[] SCRSKIP = {
				true, false, false, true, true, true, true, true,
				false, false, false, false, false, false, false,
				false, false, false, false, false, false, false
		};
		
		// 命令リスト
		public const int SCR_MOVE = 0;
		/// <summary>
		/// A script command is an int array whose element 0 is one of these codes; the later
		/// elements are its arguments, in the order the matching AddScriptCommand method writes
		/// them.
		/// </summary>
		public const int SCR_STATE = 1;
		public const int SCR_REMOVE = 2;
		public const int SCR_SHOP_ORDER = 3;
		public const int SCR_WAIT = 4;
		public const int SCR_ROTATE = 5;
		public const int SCR_ANIMATION = 6;
		public const int SCR_FUKIDASHI = 7;
		public const int SCR_MOVE2 = 8;
		public const int SCR_AUTO_DOOR = 9;
		public const int SCR_SHUTTER = 10;
		public const int SCR_AUTO_DOOR_FRAME = 11;
		public const int SCR_CUSTOMER_FLAG = 12;
		public const int SCR_ADD_MONEY = 13;
		public const int SCR_ADD_SMILE = 14;
		public const int SCR_RETURN_FROM_SHOP = 15;
		public const int SCR_RACK_EVENT = 16;
		public const int SCR_LEAVE_RACK = 17;
		public const int SCR_OPEN_SHOP = 18;
		public const int SCR_SERVICE_ORDER = 19;
		public const int SCR_INSIDE_SHOP_FLAG = 20;
		
		// 向き
		public const int DIR_UP = 0;
		/// <summary>
		/// The directions run clockwise from up, so (dir + 2) % 4 is the opposite facing, and
		/// GetSeb uses dir_ directly as the walking sprite number.
		/// </summary>
		public const int DIR_RIGHT = 1;
		public const int DIR_DOWN = 2;
		public const int DIR_LEFT = 3;
		
		/// <summary>
		/// Listed in the same order as STAFFTYPE_INSIDE and STAFFTYPE_OUTSIDE.
		/// </summary>
		public static readonly string[] PLACE = { "店内", "店外" };
		
		// 人名
		public int characterIndex_;
		public string name_;
		
		// 種類
		public int type_;

		// 見栄え
		public int resourceId_;
		public int gender_;
		/// <summary>
		/// job_ indexes apdat_.jobs_ for packing weights and indexes the per-job visit records;
		/// neither constructor sets it, so it starts at 0.
		/// </summary>
		public int job_;

		// 座標
		public int x_;
		public int y_;
		public int dir_;

		// フレーム
		public int frame_;
		
		// 店内購入フラグ
		public int shopId_;
		/// <summary>
		/// Position in the register queue for shopId_: 0 is the customer being served and -1 means
		/// not queued.
		/// </summary>
		public int shopOrderIndex_;
		public int shopXi_;
		public int shopYi_;
		/// <summary>
		/// Picks the row of the offset table in SCR_SHOP_ORDER and the axis along which the queue
		/// stretches away from the register.
		/// </summary>
		public int shopOrderDir_;
		
		// サービス
		public int rackIndex_;
		/// <summary>
		/// serviceCounter_ is -1 when no counter is assigned; serviceOrderIndex_ is the place in
		/// that counter's queue, with 0 being served.
		/// </summary>
		public int serviceCounter_;
		public int servicePacking_;
		public int serviceSmile_;
		public int serviceOrderIndex_;
		
		// 購入状況
		public int buyItem_;
		/// <summary>
		/// buydItem_ keeps the item actually sold at the register after buyItem_ is cleared;
		/// ChangeState(STATE_SERVICE_BUY) passes it to the counter staff, and the service log
		/// prints its name.
		/// </summary>
		public int buydItem_;
		public int buyItemNum_;
		
		// お客ならtrue
		public bool isCustomer_;
		
		// 心算達成状況
		public int plan_;
		/// <summary>
		/// Here these are only initialised and carried through Serialize and Deserialize.
		/// </summary>
		public int planMaxTime_;
		public int planRestTime_;
		
		// 鑑定向け
		public int judgmentIndex_;
		
		// ドア順位
		public int doorOrderIndex_;
		public bool isInsideShop_;
		
		// スタッフ
		public int mapResetWait_;
		public int mapAnimation_;
		public int mapX_;
		public int mapY_;
		public int mapXi_;
		public int mapYi_;
		public int mapDir_;
		
		// 店内か店外か
		public int staffType_;
		
		/// <summary>
		/// While mapGetIndex_ is set, Update counts mapGetFrame_ down by one per frame, never below
		/// 0, and clears the index once it reaches 0.
		/// </summary>
		public int mapGetIndex_;
		public int mapGetFrame_;
		
		// レベル
		public int level_;
		
		// 能力
		public int searchPower_;
		public int searchPowerMax_;
		public int charm_;
		public int charmMax_;
		public int packing_;
		public int packingMax_;
		public int purchase_;
		public int purchaseMax_;

		// 給料
		public int cost_;
		public int exp_;
		
		// 状態
		public int state_;
		
		// スクリプトリスト
		public Vector script_;
		
		// 吹出番号
		public int fukidashiTime_;
		/// <summary>
		/// fukidashiNo_ -1 means no balloon is shown; fukidashiTime_ is the number of Update calls
		/// left before it is cleared.
		/// </summary>
		public int fukidashiNo_;
		
		// 吹出遅延
		public int delayFukidashi_;
		/// <summary>
		/// A pending balloon: after delayFukidashiWait_ Update calls, delayFukidashi_ and
		/// delayFukidashiTime_ are copied into the live balloon fields and the pending number
		/// returns to -1.
		/// </summary>
		public int delayFukidashiTime_;
		public int delayFukidashiWait_;
		
		/// <summary>
		/// Sprite override set by SCR_ANIMATION. Update resets it to -1 before calling Script, so
		/// it lasts only for the frames in which an animation command is running.
		/// </summary>
		private int overwriteSeb_ = -1;

		public Human(int type) {
			_init(type);
		}

		/// <summary>
		/// _init runs first, so the character record's values replace the defaults, including the
		/// player gender read from the save data; job_ and the position keep their defaults.
		/// </summary>
		public Human(int type, data.Character chara) {
			_init(type);

			characterIndex_ = chara.no_;
			name_ = chara.name_;
			resourceId_ = chara.resourceId_;
			gender_ = chara.gender_;
			level_ = chara.level_;
			cost_ = chara.cost_;
			searchPower_ = chara.searchPower_;
			searchPowerMax_ = chara.searchPowerMax_;
			packing_ = chara.packing_;
			packingMax_ = chara.packingMax_;
			charm_ = chara.charm_;
			charmMax_ = chara.charmMax_;
			purchase_ = chara.purchase_;
			purchaseMax_ = chara.purchaseMax_;
		}
	
		/// <summary>
		/// -1 is the "none" marker for every index field, and the other code tests against it.
		/// ChangeState(STATE_NORMAL) here only sets state_ and frame_.
		/// </summary>
		private void _init(int type) {
			apdat_ = AppData.GetInstance();
			canvas_ = Canvas.GetInstance();
			
			characterIndex_ = -1;
			fukidashiNo_ = -1;
			delayFukidashi_ = -1;
			shopId_ = -1;
			shopOrderIndex_ = -1;
			buyItem_ = -1;
			buydItem_ = -1;
			
			name_ = string.Empty;
			type_ = type;
			rackIndex_ = -1;
			serviceCounter_ = -1;
			servicePacking_ = -1;
			serviceSmile_ = 0;
			serviceOrderIndex_ = -1;
			
			isCustomer_ = false;
			plan_ = -1;
			judgmentIndex_ = -1;
			doorOrderIndex_ = -1;
			mapGetIndex_ = -1;
			mapGetFrame_ = 0;
			isInsideShop_ = false;
			
			script_ = new Vector();
			
			ChangeState(STATE_NORMAL);
			
			if (type == TYPE_PLAYER) {
				gender_ = apdat_.save_.ints[0];
			}
		}
		
		public void Script () {
			Script(false);
		}
		
		/// <summary>
		/// Runs commands from the head of script_. Branches that end in continue or return finish
		/// their own command; continue lets the next command run within the same call. Every other
		/// branch falls through to the break at the end of the loop. A move step, a state change, a
		/// queue step, a wait tick that has not run out, or a command dropped through enforceAll
		/// therefore ends the call, and the remaining commands wait for the next frame.
		/// </summary>
		public void Script (bool enforceAll) {
			while (script_.Size() > 0) {
				int[] command = GetFirstScript();
				int type = command[0];
				
				// お客さんのみ途中経路は止めによい
				if (enforceAll && SCRSKIP[type]) {
					// Only this one head command is dropped; the break that follows the chain of
					// branches then ends the call.
					script_.RemoveElementAt(0);
				} else if (type == SCR_MOVE) {
					
					// 次の設置物に向き補正
					bool hasNextMove = false;
					int nextX = 0;
					int nextY = 0;
					// Finds the next SCR_MOVE further down the script, skipping other commands in
					// between. Move uses it to decide whether to carry on past the current target
					// instead of snapping onto it.
					for (int i = 1; i < script_.Size(); i ++) {
						int[] next = (int[])script_.ElementAt(i);
						if (next[0] != SCR_MOVE) {
							continue;
						}
						hasNextMove = true;
						nextX = next[1];
						nextY = next[2];
						break;
					}
					
					// Move advances a single step; the command is removed only once Move reports
					// that the target has been reached or passed.
					bool isEnd = Move(command[1], command[2], command[3], nextX, nextY, hasNextMove);
					if (isEnd) {
						script_.RemoveElementAt(0);
					}
				} else if (type == SCR_STATE) {
					ChangeState(command[1]);
					// ReturnFromShop in ChangeState replaces the script; its first command stays.
					if (script_.Size() > 0 && GetFirstScript() == command) {
						script_.RemoveElementAt(0);
					}
				} else if (type == SCR_REMOVE) {
					apdat_.customers_.RemoveElement(this);
					return;
				} else if (type == SCR_SHOP_ORDER) {
					// A customer with no register assigned skips queueing entirely and goes
					// straight on to the next command.
					if (shopId_ == -1) {
						script_.RemoveElementAt(0);
						continue;
					}
					// SetShopOrder is called only while no queue index is held; on later frames
					// the stored index and shop cell are reused.
					if (shopOrderIndex_ == -1) {
						apdat_.SetShopOrder(this);
					}
					// Rows give the grid offset to the cell beside the register for each
					// direction: up (0,-1), right (1,0), down (0,1), left (-1,0).
					int[][] shopOrderOffsetTable = {
							new int[] { 0, -1 }, new int[] { 1, 0 }, new int[] { 0, 1 }, new int[] { -1, 0 } };
					int[] orderOffset = shopOrderOffsetTable[shopOrderDir_];
					int[] shopCell = apdat_.GetShopCellCenter(shopXi_ + orderOffset[0], shopYi_
							+ orderOffset[1]);
					int[] shopOrderOffset = shopOrderOffset_tmp;
					shopOrderOffset[0] = 0;
					// The slot's distance along the queue is 5 - 5*index, so index 0 sits at +5,
					// index 1 at 0 and index 2 at -5.
					shopOrderOffset[1] = 5 - 5 * shopOrderIndex_;
					int x, y;
					// Rotates the slot offset (0, s) for the queue direction: up keeps (0, s),
					// right gives (-s, 0), down (0, -s) and left (s, 0).
					if (shopOrderDir_ == DIR_UP) {
						x = shopOrderOffset[0];
						y = shopOrderOffset[1];
					} else if (shopOrderDir_ == DIR_RIGHT) {
						x = -shopOrderOffset[1];
						y = shopOrderOffset[0];
					} else if (shopOrderDir_ == DIR_DOWN) {
						x = -shopOrderOffset[0];
						y = -shopOrderOffset[1];
					} else {
						x = shopOrderOffset[1];
						y = -shopOrderOffset[0];
					}
					// Converts the grid offset to screen pixels on the isometric layout: x becomes
					// 2*(x - y) and y becomes x + y. For example, DIR_UP at index 0 gives (0,5),
					// which puts the slot 10 pixels left of and 5 pixels below the cell centre.
					int orderX = shopCell[0] + x * 2 - y * 2;
					int orderY = shopCell[1] + x * 1 + y * 1;
					bool isEnd = Move(orderX, orderY, CUSTOMER_RAPID);
					if (isEnd) {
						frame_ = 0;
						// Turns to face the opposite way to shopOrderDir_; for example DIR_LEFT
						// (3) becomes DIR_RIGHT (1).
						dir_ = (shopOrderDir_ + 2) % 4;
						x_ = orderX;
						y_ = orderY;
						
						// At the head of the queue the customer drops this command and appends a
						// SCR_STATE for STATE_BUY. That state change is appended at the end of the
						// script, so it runs after anything already queued, and entering STATE_BUY
						// starts the register.
						if (shopOrderIndex_ == 0) {
							ChangeState(STATE_ORDER_REGI);
							if (script_.Size() > 0) {
								script_.RemoveElementAt(0);
							}
							// If the slot ahead is still taken, the index stays the same and this
							// command stays at the head; on the next frame the customer is already
							// at the slot, so the ahead check runs again.
							AddScriptCommandState(STATE_BUY);
						} else {
							// isAheadFree is true when nobody holds the slot just ahead, so every
							// queuer behind this one, and this one, moves up by one index.
							bool isAheadFree = true;
							for (int i = 0; i < apdat_.customers_.Size(); i ++) {
								Human c = (Human)apdat_.customers_.ElementAt(i);
								if (c.shopId_ == shopId_ &&
									c.shopOrderIndex_ == shopOrderIndex_ - 1) {
									isAheadFree = false;
								}
							}
							if (isAheadFree) {
								// 繰り上げ
								for (int i = 0; i < apdat_.customers_.Size(); i ++) {
									Human c = (Human)apdat_.customers_.ElementAt(i);
									if (c.shopId_ == shopId_ &&
										c.shopOrderIndex_ > shopOrderIndex_) {
										c.shopOrderIndex_ --;
									}
								}
								shopOrderIndex_ --;
							}
						}
					}
				} else if (type == SCR_SERVICE_ORDER) {
					// If the staff member at the assigned counter has gone, the customer leaves at
					// once, and the rest of this frame's script is skipped.
					if (serviceCounter_ != -1) {
						Human staff = apdat_.SearchStaffFromServiceCounter(serviceCounter_);
						if (staff == null) {
							ReturnFromShop();
							return;
						}
					}
					if (serviceCounter_ == -1) {
						script_.RemoveElementAt(0);
						continue;
					}
					if (serviceOrderIndex_ == -1) {
						// A newcomer joins the end of the counter's queue, one place after the
						// last index in use.
						serviceOrderIndex_ = apdat_.GetLastServiceOrderIndex(serviceCounter_) + 1;
					}
					int[] serviceOrderPos = apdat_.GetServiceCounterOrderPos(serviceCounter_, serviceOrderIndex_);
					int orderX = serviceOrderPos[0];
					int orderY = serviceOrderPos[1];
					bool isEnd = Move(orderX, orderY, CUSTOMER_RAPID);
					if (isEnd) {
						frame_ = 0;
						x_ = orderX;
						y_ = orderY;
						
						// At the head of the counter queue the customer faces right, drops this
						// command and queues the switch to STATE_SERVICE_BUY.
						if (serviceOrderIndex_ == 0) {
							dir_ = DIR_RIGHT;
							if (script_.Size() > 0) {
								script_.RemoveElementAt(0);
							}
							AddScriptCommandState(STATE_SERVICE_BUY);
						} else {
							bool isAheadFree = true;
							for (int i = 0; i < apdat_.customers_.Size(); i ++) {
								Human c = (Human)apdat_.customers_.ElementAt(i);
								if (c.serviceCounter_ == serviceCounter_ &&
									c.serviceOrderIndex_ == serviceOrderIndex_ - 1) {
									isAheadFree = false;
								}
							}
							if (isAheadFree) {
								// 繰り上げ
								for (int i = 0; i < apdat_.customers_.Size(); i ++) {
									Human c = (Human)apdat_.customers_.ElementAt(i);
									if (c.serviceCounter_ == serviceCounter_ &&
										c.serviceOrderIndex_ > serviceOrderIndex_) {
										c.serviceOrderIndex_ --;
									}
								}
								serviceOrderIndex_ --;
							}
						}
					}
				} else if (type == SCR_WAIT) {
					// The countdown is kept in the command array itself, so it survives between
					// frames. For a wait of 3, the first two calls leave 2 and then 1; the third
					// call reaches 0, removes the command and lets the next command run in that
					// same call.
					frame_ = 0;
					command[1] --;
					if (command[1] <= 0) {
						script_.RemoveElementAt(0);
						continue;
					}
				} else if (type == SCR_ROTATE) {
					dir_ = command[1];
					script_.RemoveElementAt(0);
					continue;
				} else if (type == SCR_ANIMATION) {
					// command[2] holds the current animation frame and command[3] the frames
					// remaining. The override is set before GetSeb is called so that the frame
					// count comes from the animation's own sprite.
					overwriteSeb_ = command[1];
					ResourceManager res = GetResource();
					command[2] = frame_ = (command[2] + 1) % res.seb[GetSeb()].GetMaxFrame();
					
					command[3] --;
					if (command[3] <= 0) {
						script_.RemoveElementAt(0);
						continue;
					}
					// While frames remain, the return stops all later commands for this frame.
					return;
				} else if (type == SCR_FUKIDASHI) {
					fukidashiNo_ = command[1];
					fukidashiTime_ = command[2];
					script_.RemoveElementAt(0);
					continue;
				} else if (type == SCR_MOVE2) {
					// Expands into one or two SCR_MOVE legs from the position held when this
					// command runs, not when it was queued. The legs are appended at the end, then
					// moved into slots 1, 2 and so on so that they run next, and finally this
					// command is removed. For example, [M2, A, B] with new legs M1 and M2' becomes
					// [M2, M1, M2', A, B] and then [M1, M2', A, B].
					int movesStart = script_.Size();
					AddMoveCommand(x_, y_, command[1], command[2], command[3], (command[4] == 1));
					
					// 入替
					for (int i = movesStart, j = 1; i < script_.Size(); j++) {
						object o = script_.ElementAt(i);
						script_.RemoveElementAt(i);
						script_.InsertElementAt(o, j);
						++i;
					}
					script_.RemoveElementAt(0);
					continue;
				} else if (type == SCR_AUTO_DOOR) {
					// Writes the argument to save int 8 and caps the door chip's frame at 5.
					apdat_.save_.ints[8] = command[1];
					SMapChip door = (SMapChip)apdat_.shopMap_.modelTable_[26].FirstElement();
					if (door.frame_ > 5) door.frame_ = 5;
					script_.RemoveElementAt(0);
					continue;
				} else if (type == SCR_SHUTTER) {
					// An argument of 0 stores the last frame index of model 25's sprite in save
					// int 10 and plays sound 13; an argument of 1 stores 0 and plays sound 12.
					// Save int 9 always receives the argument.
					apdat_.save_.ints[9] = command[1];
					if (command[1] == 0) {
						apdat_.save_.ints[10] = apdat_.resSChip_.seb[apdat_.shopChipModels_[25].seb_].GetMaxFrame() - 1;
					} else {
						apdat_.save_.ints[10] = 0;
					}
					if (command[1] == 0) {
						apdat_.PlaySe(13);
					} else {
						apdat_.PlaySe(12);
					}
					script_.RemoveElementAt(0);
					continue;
				} else if (type == SCR_AUTO_DOOR_FRAME) {
					SMapChip door = (SMapChip)apdat_.shopMap_.modelTable_[26].FirstElement();
					door.frame_ = command[1];
					script_.RemoveElementAt(0);
					continue;
				} else if (type == SCR_CUSTOMER_FLAG) {
					isCustomer_ = (command[1] == 1);
					script_.RemoveElementAt(0);
					continue;
				} else if (type == SCR_ADD_MONEY) {
					// A positive value goes to AddMoney and a negative one to SubMoney with its
					// sign flipped; zero changes nothing.
					if (command[1] > 0) {
						apdat_.AddMoney(command[1]);
					}
					if (command[1] < 0) {
						apdat_.SubMoney(-command[1]);
					}
					script_.RemoveElementAt(0);
					continue;
				} else if (type == SCR_ADD_SMILE) {
					if (command[1] > 0) {
						apdat_.AddSmile(command[1]);
					}
					if (command[1] < 0) {
						apdat_.SubSmile(-command[1]);
					}
					// The smile effect is spawned 40 pixels above the person even when the value
					// is zero.
					apdat_.AddEffectSmile(x_, y_ - 40, command[1]);
					script_.RemoveElementAt(0);
					continue;
				} else if (type == SCR_RETURN_FROM_SHOP) {
					// ReturnFromShop replaces the whole script, so continue goes straight on to
					// the head of the new exit route.
					ReturnFromShop();
					continue;
				} else if (type == SCR_RACK_EVENT) {
					// rackIndex_ must be set before this command runs. rack[0] and rack[1] are the
					// rack's cell and rack[2] indexes rackData_, with -1 meaning no data. The
					// value of save long 0 is taken before the rack's script runs so that any
					// increase can be shown as an effect at the rack.
					long before = apdat_.save_.lngs[0];
					
					int[] rack = apdat_.racks_[rackIndex_];
					if (rack[2] != -1) {
						apdat_.recordTotalComeRackCount_[rack[2]] ++;
						apdat_.recordYearlyComeRackCount_[rack[2]] ++;
						rack[4] ++;
						apdat_.frmGame_.ExecSearchEventScript(apdat_.rackData_[rack[2]].activeScript_, this, null);
					}
					
					if (apdat_.save_.lngs[0] > before) {
						int[] center = apdat_.GetShopCellCenter(rack[0], rack[1]);
						apdat_.AddEffectSurplus(center[0], center[1] - 40, (int)(apdat_.save_.lngs[0] - before));
					}
					
					script_.RemoveElementAt(0);
					continue;
				} else if (type == SCR_LEAVE_RACK) {
					rackIndex_ = -1;
					script_.RemoveElementAt(0);
					continue;
				} else if (type == SCR_OPEN_SHOP) {
					apdat_.frmGame_.ChangeShopMode(0);
					script_.RemoveElementAt(0);
					continue;
				} else if (type == SCR_INSIDE_SHOP_FLAG) {
					// The visit counters and the report only change when the flag is set to
					// inside; clearing it only updates the field.
					isInsideShop_ = command[1] == 1;
					
					if (isInsideShop_) {
						apdat_.seasonComeShop_ ++;
						apdat_.recordMonthlyComeJob_ ++;
						apdat_.recordTotalComeShopJobCount_[job_] ++;
						apdat_.AddReport(0, 6, 1);
						apdat_.CheckTitleEvent();
					}
					script_.RemoveElementAt(0);
					continue;
				}
				break;
			}
		}
		
		/// <summary>
		/// The order of steps matters: the override is reset, frame_ and the timers advance,
		/// STATE_GET may hold the person still, Script runs, and only then do the state-specific
		/// timed actions read the updated frame_.
		/// </summary>
		public void Update () {
			overwriteSeb_ = -1;
			
			// フレーム更新
			frame_++;
			if (int.MaxValue <= frame_) {
				frame_ = 0;
			}
			
			if (mapGetIndex_ != -1) {
				mapGetFrame_ = AppData.ClampMin(mapGetFrame_ - 1, 0);
				if (mapGetFrame_ == 0) {
					mapGetIndex_ = -1;
				}
			}
			
			// 吹出更新
			if (fukidashiNo_ != -1) {
				fukidashiTime_--;
				if (fukidashiTime_ <= 0) {
					fukidashiNo_ = -1;
				}
			}
			
			// 吹出遅延
			if (delayFukidashi_ != -1) {
				delayFukidashiWait_--;
				if (delayFukidashiWait_ <= 0) {
					fukidashiNo_ = delayFukidashi_;
					fukidashiTime_ = delayFukidashiTime_;
					delayFukidashi_ = -1;
				}
			}
			
			// 棚アニメ終了待機
			if (state_ == STATE_GET) {
				if (frame_ == 10 && rackIndex_ != -1) {
					int[] rack = apdat_.racks_[rackIndex_];
					// At frame 10 the quantity is taken from this rack's stock for buyItem_. For
					// example, wanting 5 with 3 in stock takes 3; with 0 in stock the customer
					// leaves instead.
					int stockNum = apdat_.rackStock_[rackIndex_][buyItem_];
					if (stockNum == 0) {
						ReturnFromShop();
					} else {
						buyItemNum_ = AppData.ClampMax(buyItemNum_, stockNum);
						apdat_.rackStock_[rackIndex_][buyItem_] -= buyItemNum_;
						int[] countInType = apdat_.GetRackInTypeTotal(rackIndex_);
						int hitIndex = -1;
						int hitTotal = 0;
						// Finds the type with the largest count, keeping the earliest one on a
						// tie; for example {0,3,3} gives 1. When every count is 0, hitIndex stays
						// -1 and the chip shows frame 0.
						for (int i = 0; i < countInType.Length; i++) {
							if (countInType[i] <= hitTotal) {
								continue;
							}
							hitTotal = countInType[i];
							hitIndex = i;
						}
						SMapChip chip = apdat_.shopMap_.cells_[1][rack[1]][rack[0]];
						if (hitIndex == -1) {
							chip.frame_ = 0;
						} else {
							chip.frame_ = hitIndex;
						}
					}
					// Clearing the rack index makes the frame-10 step run only once.
					rackIndex_ = -1;
				}
				if (frame_ >= 15) {
					ChangeState(STATE_NORMAL);
				} else {
					return;
				}
			}
			
			Script();
			
			// This block runs for the register operator, not for the customer. Frame 25 sells to
			// the head customer with the same shopId_, frame 28 sends that customer on, and frame
			// 34 returns the operator to idle.
			if (state_ == STATE_REGI_EXEC) {
				int[][] frames = {
						new int[] { 25, 28, 34 } };
				int[] frame = frames[0];
				if (frame_ == frame[0]) {
					// フレームにお客さんを聞分ける
					for (int i = 0; i < apdat_.customers_.Size(); i ++) {
						Human c = (Human)apdat_.customers_.ElementAt(i);
						if (c.shopId_ != shopId_ || c.shopOrderIndex_ != 0) {
							continue;
						}
						// The sale itself runs only for shopId_ 0; customers of other registers
						// are matched but nothing is sold to them here.
						if (c.shopId_ == 0) {
							// The quantity is capped by warehouse stock. If nothing is left, the
							// customer's purchase and counter are cleared, so the frame-28 step
							// will send them home.
							c.buyItemNum_ = AppData.ClampMax(c.buyItemNum_, apdat_.stocks_[c.buyItem_]);
							if (c.buyItemNum_ == 0) {
								c.serviceCounter_ = -1;
								c.buyItemNum_ = 0;
								c.buyItem_ = -1;
								c.buydItem_ = -1;
							} else {
								int price = apdat_.GetSaleItemPrice(c.buyItem_) * c.buyItemNum_;
								
								// 購入した品物を記録する
								c.buydItem_ = c.buyItem_;
								
								apdat_.saleCommodityNo_ = c.buyItem_;
								apdat_.saleCommodityNum_ = c.buyItemNum_;
								apdat_.saleCommodityPrice_ = price;
								apdat_.saleCommodityWait_ = 28;
								
								// 一定以上同時に買うと同伴請求
								if (c.buyItemNum_ >= 6 && AppData.Random(100) < 70) {
									c.delayFukidashi_ = 114;
									c.delayFukidashiTime_ = 20;
									c.delayFukidashiWait_ = 10;
								}
								
								apdat_.frmGame_.StartStockSellEffect(c.buyItem_, c.buyItemNum_);
								
								apdat_.AddMoney(price);
								apdat_.AddEffectSurplus(x_, y_ - 40, price);
								apdat_.stocks_[c.buyItem_] -= c.buyItemNum_;
								// The sales tally for an item is capped at 100000.
								apdat_.saleItemNum_[c.buyItem_] = AppData.ClampMax(apdat_.saleItemNum_[c.buyItem_] + c.buyItemNum_, 100000);
								if (Config.PRINT)
									Log.Info("[購入] " + apdat_.jobs_[c.job_].name_ + " " + apdat_.itemData_[c.buyItem_].name_ + " " + c.buyItemNum_ + "个 " + AppData.CommaSeparate(price) + "元");

								apdat_.seasonSaleItem_[c.buyItem_] += c.buyItemNum_;
								apdat_.recordMonthlyItemProfit_[c.buyItem_] += c.buyItemNum_;
								apdat_.recordTotalItemProfit_ += c.buyItemNum_;
								apdat_.AddReport(0, 0, price);
								
								apdat_.CheckTitleEvent();
								
								// カテゴリーのレベル
								int category = apdat_.itemData_[c.buyItem_].category_;
								apdat_.categoryExp_[category] += c.buyItemNum_;
								int exp = apdat_.GetNextCategoryLevelExp(category);
								if (exp > 0 && apdat_.categoryExp_[category] >= exp) {
									apdat_.categoryLevel_[category]++;
									apdat_.categoryExp_[category] -= exp;
									SubForm f = new SubForm(SubForm.TYPE_CATEGORY_LEVELUP);
									f.arg1_ = category;
									FormManager.GetInstance().Push(f);
								}
								
								exp = apdat_.GetNextCategoryLevelExp(category);
								if (exp == 0) {
									apdat_.categoryExp_[category] = 0;
								}
							}
						}
						break;
					}
				}
				// At frame 28 the head customer either leaves or is sent to a counter queue. The
				// counter is dropped if its staff member has gone. The register queue fields are
				// cleared only after the new route has been built.
				if (frame_ == frame[1]) {
					for (int i = 0; i < apdat_.customers_.Size(); i ++) {
						Human c = (Human)apdat_.customers_.ElementAt(i);
						if (c.shopId_ != shopId_ || c.shopOrderIndex_ != 0) {
							continue;
						}
						int[] serviceOrderPos;
						if (c.serviceCounter_ != -1 && apdat_.SearchStaffFromServiceCounter(c.serviceCounter_) == null) {
							c.serviceCounter_ = -1;
						}
						if (c.serviceCounter_ != -1) {
							c.ClearScript();
							c.ChangeState(STATE_NORMAL);
							c.serviceOrderIndex_ = apdat_.GetLastServiceOrderIndex(c.serviceCounter_) + 1;

							// Counter 0 goes straight to its slot. Other counters first step 10
							// left and 5 down, and a customer heading for index 0 passes through
							// slot 1 when counter 0 already has someone at its head.
							if (c.serviceCounter_ == 0) {
							} else {
								c.AddScriptCommandMove2(c.x_ - 10, c.y_ + 5, CUSTOMER_RAPID, false);
								Human headHuman = apdat_.SearchCustomerFromServiceCounter(0, 0);
								if (headHuman != null && c.serviceOrderIndex_ == 0) {
									serviceOrderPos = apdat_.GetServiceCounterOrderPos(c.serviceCounter_, 1);
									c.AddScriptCommandMove2(serviceOrderPos[0], serviceOrderPos[1], CUSTOMER_RAPID, true);
								}
							}
							serviceOrderPos = apdat_.GetServiceCounterOrderPos(c.serviceCounter_, c.serviceOrderIndex_);
							c.AddScriptCommandMove2(serviceOrderPos[0], serviceOrderPos[1], CUSTOMER_RAPID, true);
							c.AddScriptCommandServiceOrder();
							c.shopId_ = -1;
							c.shopOrderIndex_ = -1;
						} else {
							c.ReturnFromShop();
						}
						// Runs on both paths, so the register no longer sees a pending purchase
						// from this customer.
						c.buyItem_ = -1;
						c.buyItemNum_ = 0;
						break;
					}
				}
				if (frame_ == frame[2]) {
					ChangeState(STATE_REGI_IDLE);
				}
			} else if (state_ == STATE_BUY) {
			} else if (state_ == STATE_SERVICE_EXEC) {
				int[][] frames = {
						new int[] { 30, 34, 38 } };
				int[] frame = frames[0];
				
				// Counter staff timeline: frame 1 shows the customer's packing balloon, numbered
				// servicePacking_ - 1 and shown for 16 frames; frame 30 grants the smile; frame 34
				// sends the customer home; frame 38 runs event 28 if it has not already happened
				// and returns to idle. The customer is always the head of this counter's queue.
				if (frame_ == 1) {
					Human c = apdat_.SearchCustomerFromServiceCounter(serviceCounter_, 0);
					c.fukidashiNo_ = c.servicePacking_ - 1;
					c.fukidashiTime_ = 16;
					apdat_.seasonComeService_ ++;
					apdat_.recordMonthlyPackingCount_ ++;
					apdat_.CheckTitleEvent();
				}
				
				if (frame_ == frame[0]) {
					// フレームにお客さんを聞分ける
					Human c = apdat_.SearchCustomerFromServiceCounter(serviceCounter_, 0);
					
					apdat_.AddEffectSmile(x_, y_ - 40, c.serviceSmile_);
					apdat_.AddSmile(c.serviceSmile_);
					
					if (Config.PRINT) {
						string buyName = string.Empty;
						if (c.buydItem_ != -1) {
							buyName = apdat_.itemData_[c.buydItem_].name_;
						}
						if (c.servicePacking_ != -1)
							Log.Info("[满意度] " + buyName + " " + apdat_.packings_[c.servicePacking_].name_ + " " + c.serviceSmile_ + "pts");
					}
					
					if (c.servicePacking_ != -1) {
						apdat_.recordPackingCount_[c.servicePacking_] ++;
					}
				}
				if (frame_ == frame[1]) {
					Human c = apdat_.SearchCustomerFromServiceCounter(serviceCounter_, 0);
					c.ReturnFromShop();
				}
				if (frame_ == frame[2]) {
					if (!apdat_.CheckAlreadyEvent(28)) {
						apdat_.ExecEvent(28, null);
					}
					ChangeState(STATE_SERVICE_IDLE);
				}
			} else if (state_ == STATE_SERVICE_BUY) {
				// This block runs on the customer. It leaves if the counter has no staff, and
				// otherwise calls ChangeState again whenever the staff member is not serving,
				// which restarts the staff member's service animation.
				Human staff = apdat_.SearchStaffFromServiceCounter(serviceCounter_);
				if (staff == null) {
					ReturnFromShop();
				} else if (staff.state_ != STATE_SERVICE_EXEC) {
					// A worker newly stood at the counter (hired in the slot, the shop extended)
					// serves the waiting customer.
					ChangeState(STATE_SERVICE_BUY);
				}
			} else {
				// With no script and no special state, the frame is held at 0 so the idle pose
				// does not animate.
				if (script_.Size() == 0) {
					frame_ = 0;
				}
			}
		}
		
		public void ReturnFromShop () {
			ReturnFromShop(0);
		}
		
		/// <summary>
		/// Builds the exit route from scratch. The checks of shopOrderIndex_ and serviceOrderIndex_
		/// below read the old values, because the queue fields are cleared only at the end. An
		/// optional wait delays the walk by that many frames.
		/// </summary>
		public void ReturnFromShop (int wait) {
			ClearScript();
			ChangeState(STATE_NORMAL);
			
			if (0 < wait) {
				AddScriptCommandWait(wait);
			}
			
			// The exit candidates are the chips of model tables 11 and 10 together; at least one
			// must exist for the random pick.
			SMap map = apdat_.shopMap_;
			Vector shutters = map.modelTable_[11];
			Vector rollers = map.modelTable_[10];
			
			SMapChip dstChip = null;
			Vector dsts = new Vector();
			for (int i = 0;i < shutters.Size(); i ++) {
				dsts.AddElement(shutters.ElementAt(i));
			}
			for (int i = 0;i < rollers.Size(); i ++) {
				dsts.AddElement(rollers.ElementAt(i));
			}
			
			// The first chip of model table 26 is the door. Its cell, one step to the right, is
			// the point every inside route passes through.
			SMapChip from = (SMapChip)apdat_.shopMap_.modelTable_[26].FirstElement();
			int[] shopCell = apdat_.GetShopCellLocation(x_, y_);
			// A cell column greater than the door's column counts as inside the shop; in that case
			// the route goes out through the door and the door opens on the way.
			bool hasEntrance = shopCell[0] > from.xi_;
			
			dstChip = (SMapChip)dsts.ElementAt(AppData.Random(dsts.Size()));
			
			if (hasEntrance) {
				bool existRack = false;
				for (int i = 0; i < apdat_.racks_.Length; i++) {
					if (apdat_.racks_[i][0] == shopCell[0] &&
						apdat_.racks_[i][1] == shopCell[1]) {
						existRack = true;
					}
				}
				
				// From a rack cell the customer steps 10 right and 5 down before heading to the
				// cell beside the door. From the register head and the counter head, fixed pixel
				// detours are used. Anyone else is pathfound to that cell.
				if (existRack) {
					int[] pos = apdat_.GetShopCellCenter(shopCell[0], shopCell[1]);
					AddScriptCommandMove2(pos[0] + 10, pos[1] + 5, CUSTOMER_RAPID, true);
					pos = apdat_.GetShopCellCenter(from.xi_ + 1, from.yi_);
					AddScriptCommandMove2(pos[0], pos[1], CUSTOMER_RAPID, false);
				} else if (shopOrderIndex_ == 0) {
					shopCell = apdat_.GetShopCellCenter(from.xi_ + 1, from.yi_);
					AddScriptCommandMove2(shopCell[0] + 10, shopCell[1] - 5, CUSTOMER_RAPID, false);
				} else if (serviceOrderIndex_ == 0) {
					AddScriptCommandMove2(x_ - 10 - 20, y_ + 5 - 10, CUSTOMER_RAPID, false);
					shopCell = apdat_.GetShopCellCenter(from.xi_ + 1, from.yi_);
					AddScriptCommandMove2(shopCell[0] - 10, shopCell[1] + 5, CUSTOMER_RAPID, false);
				} else {
					MoveStart(from.xi_ + 1, from.yi_, CUSTOMER_RAPID);
				}

				// These commands run on arrival at the door cell: open the door, then clear the
				// customer and inside flags.
				AddScriptCommandAutoDoor(true);
				AddScriptCommandCustomerFlag(false);
				AddScriptCommandInsideShopFlag(false);

				// Routes from the door-side cell to the exit without a jump, so the walk continues
				// from wherever the earlier commands leave the person.
				MoveStart(from.xi_ + 1, from.yi_, dstChip.xi_, dstChip.yi_, CUSTOMER_RAPID, false, false);
			} else {
				// Outside the shop the customer flag is cleared at once rather than through a
				// script command.
				MoveStart(dstChip.xi_, dstChip.yi_, CUSTOMER_RAPID);
				isCustomer_ = false;
			}
			
			// The removal command comes last, so the person stays in customers_ until the whole
			// walk has finished.
			AddScriptCommandRemove();
			
			serviceCounter_ = -1;
			buyItem_ = -1;
			buyItemNum_ = 0;
			rackIndex_ = -1;
			shopId_ = -1;
			shopOrderIndex_ = -1;
		}
		
		/// <summary>
		/// The frame is wrapped by the sprite's frame count, so any frame_ value maps to a valid
		/// frame.
		/// </summary>
		public int[] GetBoundingRect (int camX, int camY) {
			ResourceManager res = GetResource();
			int seb = GetSeb();
			return apdat_.GetBRectSeb(res.seb[seb], x_ - camX, y_ - camY, frame_ % res.seb[seb].GetMaxFrame());
		}

		public int GetSeb () {
			if (overwriteSeb_ != -1) {
				return overwriteSeb_;
			}
			
			// facingVariant is 1 facing up or right (dir 0..1) and 0 facing down or left (dir
			// 2..3), so only two facing variants exist for action sprites.
			int facingVariant = ((3 - dir_) / 2);
			// STATE_REGI_EXEC picks sprite 6 or 7 only for the player and the shopkeeper; other
			// types fall through to the walking sprite.
			if (state_ == STATE_REGI_EXEC) {
				if (type_ == TYPE_PLAYER) {
					return 6 + facingVariant;
				} else if (type_ == TYPE_SHOPKEEPER) {
					return 6 + facingVariant;
				}
			} else if (state_ == STATE_BUY) {
				return 10 + facingVariant;
			} else if (state_ == STATE_GET) {
				return 14;
			} else if (state_ == STATE_SERVICE_EXEC) {
				return 7;
			} else if (state_ == STATE_SERVICE_BUY) {
				return 15;
			}
			
			// Walking sprites 0 to 3 line up with DIR_UP to DIR_LEFT.
			int[] huku = {
					0, 1, 2, 3 };
			
			return huku[dir_];
		}
		
		public ResourceManager GetResource () {
			if (type_ == TYPE_CUSTOMER) {
				return apdat_.resHuman_;
			} else if (type_ == TYPE_PLAYER) {
				return apdat_.resClerk_;
			} else if (type_ == TYPE_SHOPKEEPER) {
				return apdat_.resHuman_;
			} else if (type_ == TYPE_WORKER) {
				return apdat_.resWorker_;
			} else {
				return null;
			}
		}
		
		/// <summary>
		/// frame_ is reset on every call, including when the state does not change, which restarts
		/// any timed sequence that depends on it.
		/// </summary>
		public void ChangeState (int state) {
			this.state_ = state;
			frame_ = 0;
			// STATE_BUY needs a valid buyItem_. If warehouse stock leaves nothing to buy, the
			// customer leaves; otherwise shopId_ 0 or below uses the player as the operator, and
			// any other value uses shopkeepers_[shopId_ - 1]. The operator is put into
			// STATE_REGI_EXEC and given the item.
			if (state == STATE_BUY) {
				int itemNum = AppData.ClampMax(buyItemNum_, apdat_.stocks_[buyItem_]);
				if (itemNum == 0) {
					ReturnFromShop();
				} else {
					Human akeichan = apdat_.player_;
					if (shopId_ > 0) {
						akeichan = apdat_.shopkeepers_[shopId_ - 1];
					}
					akeichan.ChangeState(STATE_REGI_EXEC);
					akeichan.buyItem_ = buyItem_;
				}
			} else if (state == STATE_SERVICE_BUY) {
				Human staff = apdat_.SearchStaffFromServiceCounter(serviceCounter_);
				if (staff != null) {
					staff.buyItem_ = buydItem_;
					staff.servicePacking_ = servicePacking_;
					staff.ChangeState(STATE_SERVICE_EXEC);
				}
			} else if (state_ == STATE_GET && rackIndex_ != -1) {
				int rackCount = apdat_.rackStock_[rackIndex_][buyItem_];
				if (rackCount == 0) {
					ReturnFromShop();
					return;
				}
				
				int buyRackCount = AppData.ClampMax(buyItemNum_, rackCount);
				data.Item item = apdat_.itemData_[buyItem_];
				int packPow = apdat_.GetPackingPower();
				// Without a free counter, packing stays -1 and the smile stays 0, so no service is
				// assigned.
				int counterNo = apdat_.GetFreeServiceCounter();
				
				int packing = -1;
				int smile = 0;
				if (counterNo != -1) {
					// The season value is save int 2 plus 1; packing 5 counts only when that value
					// is 7 or 8.
					int season = apdat_.save_.ints[2] + 1;
					packing = -1;
					int total = 0;
					for (int p = 0; p < item.packings_.Length; p++) {
						int packingId = item.packings_[p][0];
						if (packingId == 5 && (season < 7 || 8 < season)) {
							continue;
						}
						// The weight is the item's weight multiplied by the job's weight, and for
						// any id other than 0 it is then scaled by (100 + revise)/100. For
						// example, 10 * 20 = 200, and with a revise of 50 this becomes 300.
						int ratio = item.packings_[p][1] * apdat_.jobs_[job_].packings_[packingId];
						if (packingId != 0) {
							ratio = (ratio * (100 + apdat_.revisePackingRatio_[packingId])) / 100;
						}
						total += ratio;
					}
					
					// While save int 20 holds a packing id and save int 21 is positive, that
					// packing is forced if the item lists it, or whenever save int 22 is 1. Each
					// use lowers save int 21, and save int 20 returns to -1 when the count runs
					// out.
					if (apdat_.save_.ints[20] != -1 && 0 < apdat_.save_.ints[21]) {
						bool hasPacking = false;
						for (int p = 0; p < item.packings_.Length; p++) {
							int packingId = item.packings_[p][0];
							if (packingId == apdat_.save_.ints[20]) {
								hasPacking = true;
								break;
							}
						}
						if (apdat_.save_.ints[22] == 1) {
							hasPacking = true;
						}
						
						if (hasPacking) {
							packing = apdat_.save_.ints[20];
							
							apdat_.save_.ints[21]--;
							if (apdat_.save_.ints[21] <= 0) {
								apdat_.save_.ints[20] = -1;
							}
						}
					}
					
					// Any job weight of 10000 or more forces that packing, overriding the choice
					// above; when there are several, the highest index wins.
					for (int p = 0; p < apdat_.jobs_[job_].packings_.Length; p++) {
						if (10000 <= apdat_.jobs_[job_].packings_[p]) {
							packing = p;
						}
					}
					
					// Weighted draw over the same weights in the same order. For example, with
					// weights 200 (id 0) and 100 (id 2), a hit of 250 passes the running total of
					// 200 and stops at 300, giving id 2. A hit of 150 gives id 0, which means no
					// packing.
					if (packing == -1 && 0 < total) {
						int hit = AppData.Random(total);
						total = 0;
						for (int p = 0; p < item.packings_.Length; p++) {
							int packingId = item.packings_[p][0];
							if (packingId == 5 && (season < 7 || 8 < season)) {
								continue;
							}
							
							int ratio = item.packings_[p][1] * apdat_.jobs_[job_].packings_[packingId];
							if (packingId != 0) {
								ratio = (ratio * (100 + apdat_.revisePackingRatio_[packingId])) / 100;
							}
							total += ratio;
							if (hit >= total)
								continue;
							packing = packingId;
							if (packing == 0) {
								packing = -1;
							}
							break;
						}
					}
					
					if (packing != -1) {
						// The smile is a roll from the packing's range, plus a bonus of (packPow -
						// 20)/15 that is never below 0, then scaled by the packing skill revise.
						// For example, a roll of 3 with packPow 50 gives 3 + 2 = 5, and a revise
						// of 20 makes that 6.
						smile = AppData.Random(apdat_.packings_[packing].maxSmile_ - apdat_.packings_[packing].minSmile_ + 1) + apdat_.packings_[packing].minSmile_;
						smile += AppData.ClampMin((packPow - 20) / 15, 0);
						smile = (smile * (100 + apdat_.revisePackingSkill_[packing])) / 100;
					}
				}
				
				// The service is recorded only when a counter, a packing and a non-zero smile all
				// exist.
				if (counterNo != -1 && packing != -1 && smile != 0) {
					serviceCounter_ = counterNo;
					servicePacking_ = packing;
					serviceSmile_ = smile;
				}
				
				int price = apdat_.GetSaleItemPrice(item.no_) * buyRackCount;
				
				// Only the first matching branch shows a balloon, and each roll is drawn only if
				// the branches before it failed. The packing checks read servicePacking_ as it
				// stands after the assignment above.
				if (item.purchase_ >= 3 && AppData.Random(100) < 5) {
					fukidashiNo_ = 103;
					int greedMin = 3;
					int greedMax = 6;
					int greedGain = AppData.Random(greedMax - greedMin) + greedMin;
					apdat_.AddSmile(greedGain);
					apdat_.AddEffectSmile(x_, y_ - 50, greedGain);
				} else if (
						(servicePacking_ == 2 ||
						servicePacking_ == 3) &&
						AppData.Random(100) < 80) {
					fukidashiNo_ = 102;
				} else if (
						(servicePacking_ == 2 ||
						servicePacking_ == 3 ||
						servicePacking_ == 6) &&
						AppData.Random(100) < 80) {
					fukidashiNo_ = 113;
				} else if (serviceCounter_ != -1 && AppData.Random(100) < 15) {
					fukidashiNo_ = 107;
				} else if (serviceCounter_ != -1 && AppData.Random(100) < 15) {
					fukidashiNo_ = 112;
				} else if (item.reviseRatio_ >= 50 && AppData.Random(100) < 10) {
					fukidashiNo_ = 100;
					int smartMin = 1;
					int smartMax = 3;
					int smartGain = AppData.Random(smartMax - smartMin) + smartMin;
					apdat_.AddSmile(smartGain);
					apdat_.AddEffectSmile(x_, y_ - 50, smartGain);
				} else if (price >= 50000 && AppData.Random(100) < 70) {
					fukidashiNo_ = 104;
				} else if (AppData.Random(100) < 10) {
					fukidashiNo_ = 106;
				} else if (AppData.Random(100) < 10) {
					fukidashiNo_ = 105;
				} else if (AppData.Random(100) < 10) {
					fukidashiNo_ = 101;
				}
				
				// A reaction balloon numbered 100 or above gets a 20-frame display time.
				if (fukidashiNo_ >= 100) {
					fukidashiTime_ = 20;
				}
			}
		}
		
		public void ClearScript () {
			script_.RemoveAllElements();
		}
		
		/// <summary>
		/// A speed of -1 makes Move jump directly to (x, y).
		/// </summary>
		public void AddScriptCommandMove (int x, int y, int rapid) {
			script_.AddElement(new int[] { SCR_MOVE, x, y, rapid });
		}
		
		public void AddScriptCommandShopOrder () {
			script_.AddElement(new int[] { SCR_SHOP_ORDER });
		}
		
		public void AddScriptCommandState (int state) {
			script_.AddElement(new int[] { SCR_STATE, state });
		}
		
		public void AddScriptCommandRemove () {
			script_.AddElement(new int[] { SCR_REMOVE });
		}
		
		public void AddScriptCommandWait (int wait) {
			script_.AddElement(new int[] { SCR_WAIT, wait });
		}
		
		public void AddScriptCommandRotate (int dir) {
			script_.AddElement(new int[] { SCR_ROTATE, dir });
		}
		
		public void AddScriptCommandAnimation (int seb, int frame, int count) {
			script_.AddElement(new int[] { SCR_ANIMATION, seb, frame, count });
		}
		
		public void AddScriptCommandFukidashi (int fukidashiNo, int time) {
			script_.AddElement(new int[] { SCR_FUKIDASHI, fukidashiNo, time });
		}
		
		/// <summary>
		/// Stored as is; SCR_MOVE2 splits it into legs when it runs, passing side on to
		/// GetCrossPoint.
		/// </summary>
		public void AddScriptCommandMove2 (int x, int y, int rapid, bool side) {
			script_.AddElement(new int[] { SCR_MOVE2, x, y, rapid, !side ? 0 : 1 });
		}
		
		public void AddScriptCommandAutoDoor (bool open) {
			script_.AddElement(new int[] { SCR_AUTO_DOOR, !open ? 0 : 1 });
		}
		
		public void AddScriptCommandShutter (bool open) {
			script_.AddElement(new int[] { SCR_SHUTTER, !open ? 0 : 1 });
		}

		public void AddScriptCommandAutoDoorFrame (int frame) {
			script_.AddElement(new int[] { SCR_AUTO_DOOR_FRAME, frame });
		}
		
		public void AddScriptCommandCustomerFlag (bool isCustomer) {
			script_.AddElement(new int[] { SCR_CUSTOMER_FLAG, !isCustomer ? 0 : 1 });
		}
		
		public void AddScriptCommandAddMoney (int money) {
			script_.AddElement(new int[] { SCR_ADD_MONEY, money });
		}
		
		public void AddScriptCommandAddSmile (int smile) {
			script_.AddElement(new int[] { SCR_ADD_SMILE, smile });
		}
		
		public void AddScriptCommandReturnFromShop () {
			script_.AddElement(new int[] { SCR_RETURN_FROM_SHOP });
		}
		
		public void AddScriptCommandRackEvent () {
			script_.AddElement(new int[] { SCR_RACK_EVENT });
		}
		
		public void AddScriptCommandLeaveRack () {
			script_.AddElement(new int[] { SCR_LEAVE_RACK });
		}
		
		public void AddScriptCommandOpenShop () {
			script_.AddElement(new int[] { SCR_OPEN_SHOP });
		}
		
		public void AddScriptCommandServiceOrder () {
			script_.AddElement(new int[] { SCR_SERVICE_ORDER });
		}
		
		public void AddScriptCommandInsideShopFlag (bool inside) {
			script_.AddElement(new int[] { SCR_INSIDE_SHOP_FLAG, !inside ? 0 : 1 });
		}
		
		public bool Move (int x, int y, int rapid) {
			return Move(x, y, rapid, 0, 0, false);
		}
		
		/// <summary>
		/// Performs one step per call and returns true once the target is reached or passed. On an
		/// axis where the target is already met, the step still moves in the positive direction,
		/// and the overshoot test then reports the target as reached at once.
		/// </summary>
		public bool Move (int x, int y, int rapid, int nextX, int nextY, bool continueMove) {
			if (rapid == -1) {
				x_ = x;
				y_ = y;
				return true;
			}
			int mx = x - x_;
			int my = y - y_;
			int dx = 2 * rapid;
			int dy = 1 * rapid;
			if (mx < 0) {
				dx *= -1;
			}
			if (my < 0) {
				dy *= -1;
			}
			x_ += dx;
			y_ += dy;
			bool isTargetOver = false;
			// The product is 0 or negative once either axis has reached or crossed its target.
			// Because every step moves both axes, reaching one axis ends the leg.
			if (mx * (x - x_) <= 0 || my * (y - y_) <= 0) {
				isTargetOver = true;
			}
			if (isTargetOver) {
				// The person keeps the overshot position only if the next move target still lies
				// ahead on both axes of this leg; otherwise they snap onto the target.
				if (continueMove) {
					int crossX = nextX - x_;
					int crossY = nextY - y_;
					if (mx * crossX <= 0 || my * crossY <= 0) {
						continueMove = false;
					}
				}
			}
			// Turns the step into screen-facing axes. A step of (2,1) gives (4,0), which is right;
			// (-2,-1) gives left; (2,-1) gives (0,-2), which is up; (-2,1) gives down. Equal
			// magnitudes leave dir_ unchanged.
			mx = dx + dy * 30 / 15;
			my = dy - dx * 15 / 30;
			int absMx = mx < 0 ? -mx : mx;
			int absMy = my < 0 ? -my : my;
			if (absMx > absMy) {
				if (mx < 0) {
					dir_ = DIR_LEFT;
				} else {
					dir_ = DIR_RIGHT;
				}
			} else if (absMx < absMy) {
				if (my < 0) {
					dir_ = DIR_UP;
				} else {
					dir_ = DIR_DOWN;
				}
			}
			if (isTargetOver) {
				if (!continueMove) {
					x_ = x;
					y_ = y;
				}
				return true;
			}
			return false;
		}
		
		/// <summary>
		/// x is checked before y, and equal points return DIR_UP.
		/// </summary>
		public int GetDirect (int x1, int y1, int x2, int y2) {
			if (x2 < x1) {
				return DIR_LEFT;
			} else if (x2 > x1) {
				return DIR_RIGHT;
			} else if (y2 < y1) {
				return DIR_UP;
			} else if (y2 > y1) {
				return DIR_DOWN;
			}
			return DIR_UP;
		}
		
		/// <summary>
		/// Splits a move into two legs that meet at the point from GetCrossPoint, leaving out any
		/// leg of zero length; if the cross point is the start, only the final leg is added.
		/// </summary>
		public void AddMoveCommand (int x1, int y1, int x2, int y2, int rapid, bool side) {
			int[] cross = apdat_.GetCrossPoint(x1, y1, x2, y2, side);
			if (cross[0] != x1 || cross[1] != y1) {
				AddScriptCommandMove(cross[0], cross[1], rapid);
			}
			if (cross[0] != x2 || cross[1] != y2) {
				AddScriptCommandMove(x2, y2, rapid);
			}
		}

		/// <summary>
		/// Reused scratch arrays. The array that MoveStart returns is overwritten by its next call,
		/// so callers must copy it if they keep it.
		/// </summary>
		private int[] shopOrderOffset_tmp = new int[2];
		private int[] moveStart_tmp = new int[2];

		/// <summary>
		/// Queues one SCR_MOVE2 per cell centre along a route found on the shop grid. Each route
		/// node stores the cell in elements 1 and 2 and its parent in elements 3 and 4; element 0
		/// holding int.MaxValue marks a cell that cannot be reached. The target indices are not
		/// clamped and must lie on the map.
		/// </summary>
		public int[] MoveStart (int fromXi, int fromYi, int toXi, int toYi, int rapid, bool initFirstPosition, bool justStop) {
			SMap map = apdat_.shopMap_;
			Vector layer = new Vector();
			
			// Only the start cell is clamped into the map.
			fromXi = AppData.Clamp(fromXi, 0, map.GetWidth() - 1);
			fromYi = AppData.Clamp(fromYi, 0, map.GetHeight() - 1);
			
			int x, y;
			int[][][] route = apdat_.GetRouteMap(fromXi, fromYi, map.GetWidth(), map.GetHeight());
			int[] move = route[toYi][toXi];
			
			// When the target cannot be reached, the route runs to the nearest reachable node
			// instead.
			bool isUnreachable = move[0] == int.MaxValue;
			if (isUnreachable) {
				move = apdat_.GetNearNeighborNode(route, toXi, toYi);
			}
			
			// Walks the parent links back towards the start, inserting each node at the front so
			// the list ends up ordered from start to target. It stops at the start cell or at a
			// node whose parent row is -1.
			while (move != null && (move[1] != fromXi || move[2] != fromYi)) {
				layer.InsertElementAt(move, 0);
				if (move[4] == -1) {
					break;
				}
				move = route[move[4]][move[3]];
			}
			
			// 経路
			if (isUnreachable) {
				// The unreachable target cell is still added at the end, so the final step heads
				// towards it.
				layer.AddElement(route[toYi][toXi]);
			}
			
			// With initFirstPosition, a jump command first places the person on the start cell
			// centre.
			if (initFirstPosition) {
				int[] fromPos = apdat_.GetShopCellCenter(fromXi, fromYi);
				AddScriptCommandMove(fromPos[0], fromPos[1], -1);
				x = fromPos[0];
				y = fromPos[1];
			} else {
				x = x_;
				y = y_;
			}
			
			// 起点セルから数え移動
			for (int i = 0; i < layer.Size(); i ++) {
				move = (int[])layer.ElementAt(i);
				
				// With justStop, the target cell itself is skipped, so the walk ends one cell
				// short of it.
				if (justStop && move[1] == toXi && move[2] == toYi) {
					continue;
				}
				
				int[] cell = apdat_.GetShopCellCenter(move[1], move[2]);
				AddScriptCommandMove2(cell[0], cell[1], rapid, false);
				
				moveStart_tmp[0] = (move[1]);
				moveStart_tmp[1] = (move[2]);
			}
			
			// Holds the last cell queued; when no cells were queued, it keeps the value from an
			// earlier call.
			return moveStart_tmp;
		}
		
		/// <summary>
		/// Both short forms route from the cell under the current pixel position.
		/// </summary>
		public int[] MoveStart (int toXi, int toYi, int rapid) {
			int[] pos = apdat_.GetShopCellLocation(x_, y_);
			return MoveStart(pos[0], pos[1], toXi, toYi, rapid, false, false);
		}
		
		public int[] MoveStart (int toXi, int toYi, int rapid, bool justStop) {
			int[] pos = apdat_.GetShopCellLocation(x_, y_);
			return MoveStart(pos[0], pos[1], toXi, toYi, rapid, false, justStop);
		}

		public bool CheckShopInside () {
			return staffType_ == STAFFTYPE_INSIDE && state_ != STATE_SLEEP;
		}
		
		/// <summary>
		/// Returns the live command array, so the edits made by SCR_WAIT and SCR_ANIMATION persist
		/// from frame to frame.
		/// </summary>
		public int[] GetFirstScript () {
			if (script_.Size() == 0) {
				return null;
			}
			return (int[])script_.FirstElement();
		}
		
		/// <summary>
		/// Several levels can be gained in one call, but only one level-up form is pushed, carrying
		/// the values from before and after. The before row stores the experience total as it stood
		/// before the new experience was added.
		/// </summary>
		public void AddExp (int exp) {
			int before = exp_;
			
			exp_ += exp;
			if (exp_ < apdat_.GetNextLevelExp(level_)) {
				return;
			}
			
			int[][] arg = JTool.MakeArray<int[][]>(new int[] { 2, 7 });
			arg[0][0] = searchPower_;
			arg[0][1] = purchase_;
			arg[0][2] = packing_;
			arg[0][3] = charm_;
			arg[0][4] = before;
			arg[0][5] = level_;
			arg[0][6] = cost_;

			int riseLimit = 5;
			
			while (exp_ >= apdat_.GetNextLevelExp(level_)) {
				exp_ -= apdat_.GetNextLevelExp(level_);
				level_ ++;
				// Each stat gains half the remaining gap to its maximum, clamped to between 1 and
				// 5. For example, 40 with a maximum of 50 gains 5, and 48 with a maximum of 50
				// gains 1; a stat already at its maximum still gains 1.
				searchPower_ += AppData.ClampMax(AppData.Clamp((searchPowerMax_ - searchPower_) / 2, 1, riseLimit), 100);
				packing_ += AppData.ClampMax(AppData.Clamp((packingMax_ - packing_) / 2, 1, riseLimit), 100);
				purchase_ += AppData.ClampMax(AppData.Clamp((purchaseMax_ - purchase_) / 2, 1, riseLimit), 100);
				charm_ += AppData.ClampMax(AppData.Clamp((charmMax_ - charm_) / 2,1, riseLimit), 100);
				// The salary rises by (Random(10) + 10) percent of itself on each level,
				// truncated.
				cost_ += (cost_ * (AppData.Random(10) + 10)) / 100;
			}
			
			arg[1][0] = searchPower_;
			arg[1][1] = purchase_;
			arg[1][2] = packing_;
			arg[1][3] = charm_;
			arg[1][4] = exp_;
			arg[1][5] = level_;
			arg[1][6] = cost_;
			SubForm f = new SubForm(SubForm.TYPE_WORKER_LEVELUP);
			f.human_ = this;
			f.levelUp_ = arg;
			FormManager.GetInstance().Push(f);
		}
		
		/// <summary>
		/// The write order must match Deserialize field for field. Fields not written here, such as
		/// gender_ and the balloon display fields, do not go into the save.
		/// </summary>
		public void Serialize (OutputStream os) {
			StreamUtil.WriteString(os, name_);
			StreamUtil.WriteInt(os, characterIndex_);
			StreamUtil.WriteInt(os, type_);
			StreamUtil.WriteInt(os, resourceId_);
			StreamUtil.WriteInt(os, job_);
			StreamUtil.WriteInt(os, x_);
			StreamUtil.WriteInt(os, y_);
			StreamUtil.WriteInt(os, dir_);
			StreamUtil.WriteInt(os, frame_);
			StreamUtil.WriteInt(os, state_);
			StreamUtil.WriteInt(os, shopId_);
			StreamUtil.WriteInt(os, shopOrderIndex_);
			StreamUtil.WriteInt(os, shopXi_);
			StreamUtil.WriteInt(os, shopYi_);
			StreamUtil.WriteInt(os, shopOrderDir_);
			StreamUtil.WriteInt(os, rackIndex_);
			StreamUtil.WriteInt(os, serviceCounter_);
			StreamUtil.WriteInt(os, servicePacking_);
			StreamUtil.WriteInt(os, serviceSmile_);
			StreamUtil.WriteInt(os, serviceOrderIndex_);
			StreamUtil.WriteInt(os, buyItem_);
			StreamUtil.WriteInt(os, buyItemNum_);
			StreamUtil.WriteInt(os, buydItem_);
			StreamUtil.WriteInt(os, plan_);
			StreamUtil.WriteInt(os, planMaxTime_);
			StreamUtil.WriteInt(os, planRestTime_);
			StreamUtil.WriteInt(os, judgmentIndex_);
			StreamUtil.WriteInt(os, doorOrderIndex_);
			StreamUtil.WriteInt(os, mapXi_);
			StreamUtil.WriteInt(os, mapYi_);
			StreamUtil.WriteInt(os, mapX_);
			StreamUtil.WriteInt(os, mapY_);
			StreamUtil.WriteInt(os, mapDir_);
			StreamUtil.WriteInt(os, staffType_);
			StreamUtil.WriteInt(os, level_);
			StreamUtil.WriteInt(os, searchPower_);
			StreamUtil.WriteInt(os, searchPowerMax_);
			StreamUtil.WriteInt(os, purchase_);
			StreamUtil.WriteInt(os, purchaseMax_);
			StreamUtil.WriteInt(os, charm_);
			StreamUtil.WriteInt(os, charmMax_);
			StreamUtil.WriteInt(os, packing_);
			StreamUtil.WriteInt(os, packingMax_);
			StreamUtil.WriteInt(os, cost_);
			StreamUtil.WriteInt(os, exp_);
			StreamUtil.WriteInt(os, delayFukidashi_);
			StreamUtil.WriteInt(os, delayFukidashiTime_);
			StreamUtil.WriteInt(os, delayFukidashiWait_);
			// Booleans are stored as the ints 1 and 0.
			StreamUtil.WriteInt(os, !isCustomer_ ? 0 : 1);
			StreamUtil.WriteInt(os, !isInsideShop_ ? 0 : 1);
			apdat_.SerializeScripts(os, script_);
		}

		public void Deserialize (InputStream stream) {
			name_ = StreamUtil.ReadString(stream);
			characterIndex_ = StreamUtil.ReadInt(stream);
			type_ = StreamUtil.ReadInt(stream);
			resourceId_ = StreamUtil.ReadInt(stream);
			job_ = StreamUtil.ReadInt(stream);
			x_ = StreamUtil.ReadInt(stream);
			y_ = StreamUtil.ReadInt(stream);
			dir_ = StreamUtil.ReadInt(stream);
			frame_ = StreamUtil.ReadInt(stream);
			state_ = StreamUtil.ReadInt(stream);
			shopId_ = StreamUtil.ReadInt(stream);
			shopOrderIndex_ = StreamUtil.ReadInt(stream);
			shopXi_ = StreamUtil.ReadInt(stream);
			shopYi_ = StreamUtil.ReadInt(stream);
			shopOrderDir_ = StreamUtil.ReadInt(stream);
			rackIndex_ = StreamUtil.ReadInt(stream);
			serviceCounter_ = StreamUtil.ReadInt(stream);
			servicePacking_ = StreamUtil.ReadInt(stream);
			serviceSmile_ = StreamUtil.ReadInt(stream);
			serviceOrderIndex_ = StreamUtil.ReadInt(stream);
			buyItem_ = StreamUtil.ReadInt(stream);
			buyItemNum_ = StreamUtil.ReadInt(stream);
			buydItem_ = StreamUtil.ReadInt(stream);
			plan_ = StreamUtil.ReadInt(stream);
			planMaxTime_ = StreamUtil.ReadInt(stream);
			planRestTime_ = StreamUtil.ReadInt(stream);
			judgmentIndex_ = StreamUtil.ReadInt(stream);
			doorOrderIndex_ = StreamUtil.ReadInt(stream);
			mapXi_ = StreamUtil.ReadInt(stream);
			mapYi_ = StreamUtil.ReadInt(stream);
			mapX_ = StreamUtil.ReadInt(stream);
			mapY_ = StreamUtil.ReadInt(stream);
			mapDir_ = StreamUtil.ReadInt(stream);
			staffType_ = StreamUtil.ReadInt(stream);
			level_ = StreamUtil.ReadInt(stream);
			searchPower_ = StreamUtil.ReadInt(stream);
			searchPowerMax_ = StreamUtil.ReadInt(stream);
			purchase_ = StreamUtil.ReadInt(stream);
			purchaseMax_ = StreamUtil.ReadInt(stream);
			charm_ = StreamUtil.ReadInt(stream);
			charmMax_ = StreamUtil.ReadInt(stream);
			packing_ = StreamUtil.ReadInt(stream);
			packingMax_ = StreamUtil.ReadInt(stream);
			cost_ = StreamUtil.ReadInt(stream);
			exp_ = StreamUtil.ReadInt(stream);
			delayFukidashi_ = StreamUtil.ReadInt(stream);
			delayFukidashiTime_ = StreamUtil.ReadInt(stream);
			delayFukidashiWait_ = StreamUtil.ReadInt(stream);
			isCustomer_ = StreamUtil.ReadInt(stream) == 1;
			isInsideShop_ = StreamUtil.ReadInt(stream) == 1;
			// The script is replaced rather than merged, so any commands the object already held
			// are discarded.
			script_ = apdat_.DeserializeScripts(stream);
		}
	}
}
