/*
 * Runs every pop-up sub-screen of the shop game from one per-frame Update, which branches on type_
 * to pick the screen whose input logic runs. Each branch reads keys through canvas_ and changes
 * shared game state held in apdat_, such as save slots, money, workers, stock, racks and maps. It
 * moves between screens by pushing or popping forms on the form manager. A confirmation takes two
 * steps: a branch stores a dialog in dialog_ and pushes it, and on a later frame the same branch
 * reads dialog_.result_, where 0 is the first button, then either acts or clears dialog_. Screens
 * that open further screens pass their data through fields such as characters_, removalTowns_,
 * page_, staffType_ and staffIndex_, set on the new SubForm before it is pushed.
 */
using System;

using kairo.common.cfg;
using kairo.unity.ui;
using kairo.unity.util;

using main;
using form;
using data;
using game;

namespace form
{
	// サブフォーム
	public partial class SubForm : MyFormBase
	{
		/// <summary>
		/// Runs one frame of the active sub-screen. It returns the result of any push, pop or event
		/// call that ends the frame early, and true otherwise.
		/// </summary>
		public override bool Update()
		{
			base.Update();

			// 指定したドラッグをやめる
			apdat_.frmGame_.ResetDrag();

			// フォーム表示マネージャ情報
			FormManager mgr = FormManager.GetInstance();

			// アクティブ時のブレークポイントフラグを無効にする
			untilActiveHide_ = false;

			// ウエイトカウント中なら
			if ( wait_ > 0 ) {
				// ウエイトカウンタ減算
				wait_--;
				// The frame is skipped while the counter is still positive after the decrement, so
				// wait_ = 3 skips two frames and input is handled on the third.
				if ( wait_ > 0 ) {
					// 処理を終了
					return( true );
				}
			}
			// フレームカウンタ更新
			loopCounter_ = ( loopCounter_ + 1 ) % int.MaxValue;

			// ジングルを鳴らす
			if ( jingle_ != -1 ) {
				apdat_.PlayJingle( jingle_ );
			}
			// Resetting to -1 after playing makes a queued jingle play on exactly one frame
			// instead of on every frame.
			jingle_ = -1;

			// form select
			if ( type_ == 1 || type_ == 14 ) {
				// Keys K_RIGHT and K_LEFT step through selectButtons_ and wrap at both ends. Adding
				// Length before the modulo keeps the index non-negative: going back from 0 with
				// three buttons gives (0 - 1 + 3) % 3 = 2.
				if ( canvas_.CheckKeyRepeat( Canvas.K_RIGHT ) ) {
					select_ = ( select_ + 1 ) % selectButtons_.Length;
				} else if ( canvas_.CheckKeyRepeat( Canvas.K_LEFT ) ) {
					select_ = ( select_ - 1 + selectButtons_.Length ) % selectButtons_.Length;
				} else if ( canvas_.CheckKeyPulse( Canvas.K_FIRE ) || ( Config.DEBUG_CMD && canvas_.CheckKeyState( 64 ) ) ) {
					// Confirming stores the chosen button index in result_, so the caller can read
					// it after this form is popped. The debug key counts as confirm only when
					// Config.DEBUG_CMD is on.
					result_ = select_;
					// A pending tresureFlg is handed to the global AppData.newFlg and then
					// cleared, so the hand-over happens only once.
					if ( tresureFlg ) {
						AppData.newFlg = true;
						tresureFlg = false;
					}
					// フォーム表示マネージャを呼び出す
					mgr.Pop();
					// For type 14, choosing the first button also opens the browser on
					// AppData.SITE_URL after the form has been popped.
					if ( type_ == 14 && result_ == 0 ) {
						Canvas.OpenBrowser( AppData.SITE_URL );
					}
				} else if ( apdat_.IsPushSoftLabel( 3 ) ) {
					// フォーム表示マネージャを呼び出す
					mgr.Pop();
				}
			}
			else if ( type_ == 2 ) { // menu
				// A dialog pushed from this menu has closed by the time this runs again. Result 0
				// also pops this menu form, and any result discards the dialog and ends the frame
				// with false.
				if ( dialog_ != null ) {
					if ( dialog_.result_ == 0 ) {
						// フォーム表示マネージャを呼び出す
						formMan_.Pop();
					}
					dialog_ = null;
					return false;
				}
				// x2 is the horizontal offset for sub-menus opened beside this menu. Their
				// vertical position comes from the selected row as originY + 25 *
				// select_ + 1.
				int x2 = 63;
				// FrameMenu returns null while nothing is chosen. Otherwise it returns an array
				// whose first element is the item id and whose second is a reference value; the
				// ids are compared against fixed numbers below.
				int[] values = FrameMenu();
				if ( values != null ) {
					int id = values[0];
					int ref_value = values[1];
					// メニュー項目で場所を選択した場合
					if ( id == 9 ) {
						SubForm f = MakeSubMenu( 3, originX + x2, originY + 25 * select_ + 1, select_ );
						return( base.Push( f ) );
					}
					// スタッフ状態を選択した場合
					else if ( id == 6 ) {
						// The staff screen is pushed first, then every menu form is removed
						// through apdat_, and that removal's result becomes this frame's result.
						base.Push( new SubForm( TYPE_STAFFS ) );
						return( apdat_.RemoveAllMenuForms() );
					}
					// メニュー項目ですべての情報を選択した場合
					else if ( id == 7 ) {
						SubForm f = MakeSubMenu( 4, originX + x2, originY + 25 * select_ + 1, select_ );
						return( base.Push( f ) );
					}
					// メニュー項目で作業管理を選択した場合
					else if ( id == 0 ) {
						SubForm f = MakeSubMenu( 5, originX + x2, originY + 25 * select_ + 1, select_ );
						return( base.Push( f ) );
					}
					// ゲーム画面に戻る
					else {
						// Any id not handled above closes all the menu forms.
						return( apdat_.RemoveAllMenuForms() );
					}
				}
				// ソフトラベル
				else if ( apdat_.IsPushSoftLabel( 7 ) ) {
					// Soft label 7 opens the game save screen, type 9, over this menu.
					return( formMan_.Push( new SubForm( 9 ) ) );
				}
			}
			// form sub menu
			else if ( type_ == 3 ) {
				// On a yes, this path charges the extension price: 3000000 when save_.ints[14] is
				// 2 and 1200000 otherwise. It logs the cost as a report, sets the
				// pending-extension flag in save_.ints[24] and fires the
				// event 19 before popping.
				if ( dialog_ != null ) {
					if ( dialog_.result_ == 0 ) {
						int price = apdat_.save_.ints[ 14 ] == 2 ? 3000000 : 1200000;
						apdat_.AddReport( 1, 5, price );
						apdat_.SubMoney( price );
						// 増設工事
						apdat_.save_.ints[ 24 ] = 1;
						apdat_.ExecEvent( 19, null );
						return( base.Pop() );
					}
					dialog_ = null;
				}
				// ソフトラベル
				if ( apdat_.IsPushSoftLabel( 19 ) ) {
					Canvas.OpenBrowser( Config.URL_SITE );
				}
				int[] values = FrameMenu();
				if ( values != null ) {
					int id = values[0];
					int ref_value = values[1];
					// マップ移転
					if ( id == 8 ) {
						// Only maps marked in findMaps_ are offered. pages records where the
						// current map, save_.ints[5], falls in that filtered list, so the removal
						// screen opens on it. With findMaps_ = {true, false, true} and current map
						// 2 the list is {0, 2} and pages becomes 1; if the current map is not
						// listed, pages stays -1.
						int pages = -1;
						java.util.Vector vec = new java.util.Vector();
						for ( int i = 0; i < apdat_.findMaps_.Length; ++i ) {
							if ( !apdat_.findMaps_[ i ] ) {
								continue;
							}
							if ( apdat_.save_.ints[ 5 ] == i ) {
								pages = vec.Size();
							}
							vec.AddElement( new java.lang.JInteger( i ) );
						}
						// When no map has been found, a message dialog is shown instead of the
						// removal screen.
						if ( vec.Size() == 0 ) {
							return( base.Push( MakeDialog( "没有可迁移的地图" ) ) );
						}
						SubForm f = new SubForm( TYPE_REMOVAL );
						f.removalTowns_ = apdat_.IntegerVectorToIntAry( vec );
						f.page_ = pages;
						base.Push( f );
						return( apdat_.RemoveAllMenuForms() );
					}
					// 増設工事
					else if ( id == 10 ) {
						// A value of 3 or more in save_.ints[14] refuses the extension with a
						// message. Otherwise the extension screen is pushed and the menus are
						// cleared.
						if ( apdat_.save_.ints[ 14 ] >= 3 ) {
							return( base.Push( MakeDialog( "店铺已经到最大了，\n无法再增建。" ) ) );
						}
						SubForm f = new SubForm( TYPE_EXTENSION );
						base.Push( f );
						return( apdat_.RemoveAllMenuForms() );
					}
				}
			}
			// サブメニュー：すべての情報
			else if ( type_ == 4 ) {
				// ソフトラベル
				if ( apdat_.IsPushSoftLabel( 19 ) ) {
					Canvas.OpenBrowser( Config.URL_SITE );
				}
				int[] values = FrameMenu();
				if ( values != null ) {
					int id = values[0];
					int ref_value = values[1];
					// 名簿(!!人気力の確認）
					if ( id == 11 ) {
						// Each of the three ids pushes its screen and then falls through to close
						// all menu forms. Any other id only closes them.
						SubForm f = new SubForm( TYPE_TITLE_BOOK );
						base.Push( f );
					}
					// 市場調査（!!地域・素材の未開拓調査）
					else if ( id == 12 ) {
						SubForm f = new SubForm( TYPE_MARKET_RESEARCH );
						// The market research screen receives the current map index through arg1_.
						f.arg1_ = apdat_.save_.ints[ 5 ];
						base.Push( f );
					}
					// レポート（!!経営収支）
					else if ( id == MENU_REPORT ) {
						SubForm f = new SubForm( TYPE_REPORT );
						base.Push( f );
					}
					return( apdat_.RemoveAllMenuForms() );
				}
			}
			// サブメニュー：ゲーム
			else if ( type_ == 5 ) {
				// ダイアログ
				if ( dialog_ != null ) {
					// A yes from either the quit dialog or the return-to-title dialog removes
					// every form on the manager.
					if ( dialog_.result_ == 0 ) {
						// ゲームを終了
						return( formMan_.RemoveAllForms() );
					}
					dialog_ = null;
				}
				// ソフトラベル
				if ( apdat_.IsPushSoftLabel( 19 ) ) {
					Canvas.OpenBrowser( Config.URL_SITE );
				}

				int[] values = FrameMenu();
				if ( values != null ) {
					int id = values[0];
					int ref_value = values[1];
					// ゲームを保存
					if ( id == 1 ) {
						// Save, settings and manual open as sub-forms of type 9, 7 and 8, and
						// ranking opens as a RankForm. After the push, all menu forms are removed.
						base.Push( new SubForm( 9 ) );
					}
					// システム設定画面を開く
					else if ( id == 2 ) {
						base.Push( new SubForm( 7 ) );
					}
					// 操作説明画面を開く
					else if ( id == 3 ) {
						base.Push( new SubForm( 8 ) );
					}
					// ランキング画面を開く
					else if ( id == 4 ) {
						base.Push( new RankForm() );
					}
					// ゲームを終了
					else if ( id == 5 ) {
						dialog_ = MakeDialog( "结束游戏", "是\t否", 1 );
						return( base.Push( dialog_ ) );
					}
					// タイトルに戻る
					else if ( id == MENU_TITLE ) {
						dialog_ = MakeDialog( !MyFormBase.IsEnglish() ? "不保存游戏，\n直接返回标题吗？" : "Return to the title screen without saving?", BUTTONSTR_HAI_IIE, 1 );
						// Tags this dialog with id 100; the quit dialog above sets no id.
						dialog_.dialogId_ = 100;
						return( base.Push( dialog_ ) );
					}
					return( apdat_.RemoveAllMenuForms() );
				}
				// ソフトラベル
				else if ( apdat_.IsPushSoftLabel( 19 ) ) {
					// Reached only when FrameMenu returned null and this soft label was pressed.
					// The dialog gets value1_ = 1 before it is pushed on the manager.
					dialog_ = MakeDialog( "结束游戏\n连接开罗公园", "是\t否" );
					dialog_.value1_ = 1;
					return( formMan_.Push( dialog_ ) );
				}
			}
			// セーブ・メニュー
			else if ( type_ == TYPE_SAVE_MENU ) {
				// ダイアログ
				if ( dialog_ != null ) {
					// A yes pops this save menu with the result_ chosen before the dialog, 1 for
					// overwrite and 2 for delete, so the caller acts on result_.
					if ( dialog_.result_ == 0 ) {
						return( base.Pop() );
					}
					dialog_ = null;
				}
				int[] values = FrameMenu();
				if ( values != null ) {
					int id = values[0];
					int ref_value = values[1];
					// 続ける
					if ( id == MENU_CONTINUE ) {
						// Continue needs no confirmation and pops at once with result_ 0.
						result_ = 0;
						return( base.Pop() );
					}
					//（空きがない場合）上書き・登録
					else if ( id == 14 ) {
						result_ = 1;
						dialog_ = MakeDialog( "覆盖现在的存档", "是\t否", 1 );
						return( base.Push( dialog_ ) );
					}
					// 削除
					else if ( id == MENU_DELETE ) {
						result_ = 2;
						dialog_ = MakeDialog( "现在的存档\n将会消失", "是\t否", 1 );
						return( base.Push( dialog_ ) );
					}
				}
			}
			// キャラクタ画面
			else if ( type_ == 0 ) {
				// The character shown comes from humanCharaIndex_. The portrait animation at
				// seb[6] runs only when that character has no resource of its own, that is
				// resourceId_ == -1.
				Character c = apdat_.characters_[ humanCharaIndex_ ];
				// テキストレイアウト
				textLay_.Frame();
				// ダウンアイコン
				apdat_.resCom_.seb[ 8 ].Frame();
				// 立ち絵
				if ( c.resourceId_ == -1 ) {
					// 立ち絵
					apdat_.resCom_.seb[ 6 ].Frame();
				}
				// Confirm first completes text that is still being typed out. Only when the layout
				// has reached its end does it advance to the next entry of textAry_; after the
				// last entry the form pops.
				if ( canvas_.CheckKeyPulse( Canvas.K_FIRE ) || ( Config.DEBUG_CMD && canvas_.CheckKeyState( 64 ) ) ) {
					// テキスト全描画かを判定
					if ( textLay_.IsEnd() ) {
						textIdx_++;
						if ( textIdx_ < textAry_.Length ) {
							textLay_.SetText( textAry_[ textIdx_ ] );
						} else {
							// フォーム表示マネージャを呼び出す
							formMan_.Pop();
						}
					} else {
						textLay_.Flush();
					}
				}
			}
			else {
				// シーン効果:ページ名
				if ( type_ == 6 ) {
					// 強制終了
					if ( Config.DEBUG_CMD && canvas_.CheckKeyState( 64 ) ) {
						// Input is accepted only once frame_ is at least 17, and the
						// debug key jumps straight there.
						frame_ = 17;
					}
					if ( frame_ >= 17 ) {
						// ダウンアイコン
						apdat_.resCom_.seb[ 8 ].Frame();
						// テキスト全描画かを判定
						if ( canvas_.CheckKeyPulse( Canvas.K_FIRE ) || ( Config.DEBUG_CMD && canvas_.CheckKeyState( 64 ) ) ) {
							// Each confirm moves to the next id in eventIds_ through SetEvent. A
							// failing event is logged when Config.PRINT is set and the form is
							// popped instead of staying on the page. Passing the last id also
							// pops.
							page_++;
							if ( page_ < eventIds_.Length ) {
								try {
									// スクリプト実行イベント
									SetEvent( page_ );
								} catch ( Exception e ) {
									if ( Config.PRINT ) {
										Log.Info( e );
									}
									return( formMan_.Pop() );
								}
							} else {
								// フォーム表示マネージャを呼び出す
								return( formMan_.Pop() );
							}
						}
					}
				}
				// 環境設定
				else if ( type_ == 7 ) {
					// frame_ cycles through 0 to 19. select_ picks a row of CONFIG_NAMES. The
					// three current values come from one save_ slot and two sysSave_ slots, and
					// each wraps within its own count in nums.
					frame_ = ( frame_ + 1 ) % 20;

					// プルダウン是非
					if ( canvas_.CheckKeyRepeat( Canvas.K_UP ) ) {
						select_ = ( select_ - 1 + CONFIG_NAMES.Length ) % CONFIG_NAMES.Length;
					}
					if ( canvas_.CheckKeyRepeat( Canvas.K_DOWN ) ) {
						select_ = ( select_ + 1 ) % CONFIG_NAMES.Length;
					}
					int[] values = new int[ 3 ] { apdat_.save_.ints[ 37 ], apdat_.sysSave_.ints[ 3 ], apdat_.sysSave_.ints[ 4 ] };
					int[] nums = new int[ 3 ] { 2, 6, 6 };
					// cur holds the value from before this frame's keys, so a change is detected
					// and applied once through SetTouchValue. The second row has 6 choices, so
					// stepping back from 0 gives (0 - 1 + 6) % 6 = 5.
					int cur = values[select_];
					
					if ( canvas_.CheckKeyRepeat( Canvas.K_LEFT ) ) {
						values[ select_ ] = ( values[ select_ ] - 1 + nums[ select_ ] ) % nums[ select_ ];
					}
					if ( canvas_.CheckKeyRepeat( Canvas.K_RIGHT ) ) {
						values[ select_ ] = ( values[ select_ ] + 1 ) % nums[select_];
					}
					if ( cur != values[ select_ ] ) {
						SetTouchValue( CONFIG_VALUES[select_], values[ select_ ] );
					}
					// Closing saves the system data first. A failure is only logged when
					// Config.PRINT is set, and the form pops either way.
					if ( apdat_.IsPushSoftLabel( 3, Canvas.K_FIRE ) ) {
						try {
							apdat_.SaveSystem();
						} catch ( Exception e ) {
							if ( Config.PRINT ) {
								Log.Info( e );
							}
						}
						// フォーム表示マネージャを呼び出す
						return( formMan_.Pop() );
					}
				}
				// 操作説明
				else if ( type_ == 8 ) {
					frame_ = ( frame_ + 1 ) % 20;
					frame2_ = ( frame2_ + 1 ) % int.MaxValue;
					// pageNum holds the page from before input, so the text layout is reset and
					// fully flushed only when the page actually changes.
					int pageNum = page_;
					// プルダウン
					if ( canvas_.CheckKeyPulse( Canvas.K_FIRE ) || canvas_.CheckKeyRepeat( Canvas.K_RIGHT ) ) {
						// Confirm and K_RIGHT both move forward, and after the last manual page
						// the index wraps to 0.
						page_ = ( page_ + 1 ) % apdat_.manualTexts_.Length;
					}
					if ( canvas_.CheckKeyRepeat( Canvas.K_LEFT ) ) {
						page_ = ( page_ - 1 + apdat_.manualTexts_.Length ) % apdat_.manualTexts_.Length;
					}
					if ( pageNum != page_ ) {
						textLay_.SetText( apdat_.manualTexts_[ page_ ] );
						textLay_.Flush();
					}
					if ( apdat_.IsPushSoftLabel( 3, Canvas.K_FIRE ) ) {
						// フォーム表示マネージャを呼び出す
						return( formMan_.Pop() );
					}
				}
				// ゲーム保存
				else if ( type_ == 9 ) {
					// The save is spread across frames. State 0 only moves to 1, so one frame
					// passes before SaveGame runs in state 1. State 2 keeps the result text and
					// waits for the close key.
					if ( saveState_ == 0 ) {
						saveState_ = 1;
					} else if ( saveState_ == 1 ) {
						try {
							apdat_.SaveGame( false );
							text_ = "游戏保存完毕";
						} catch ( Exception ) {
							text_ = "保存失败";
						}
						saveState_ = 2;
					} else if ( saveState_ == 2 && apdat_.IsPushSoftLabel( 3, Canvas.K_FIRE ) ) {
						// フォーム表示マネージャを呼び出す
						return( formMan_.Pop() );
					}
				}
				// 経営指標説明
				else if ( type_ == 10 ) {
					frame_ = ( frame_ + 1 ) % 20;
					// プルダウン
					if ( canvas_.CheckKeyRepeat( Canvas.K_LEFT ) ) {
						// Keys wrap page_ within pagesNum_. Confirm moves forward without wrapping
						// and pops the form once it passes the last page.
						page_ = ( page_ - 1 + pagesNum_ ) % pagesNum_;
					}
					if ( canvas_.CheckKeyRepeat( Canvas.K_RIGHT ) ) {
						page_ = ( page_ + 1 + pagesNum_ ) % pagesNum_;
					}
					if ( canvas_.CheckKeyPulse( Canvas.K_FIRE ) || ( Config.DEBUG_CMD && canvas_.CheckKeyState( 64 ) ) ) {
						// ページ
						page_++;
						if ( page_ >= pagesNum_ ) {
							// フォーム表示マネージャを呼び出す
							return( formMan_.Pop() );
						}
					}
					if ( apdat_.IsPushSoftLabel( 3 ) ) {
						// フォーム表示マネージャを呼び出す
						return( formMan_.Pop() );
					}
				}
				// 最終結果画面
				else if ( type_ == 11 ) {
					// value1_ counts down by one each frame, and the form pops on the frame it
					// reaches 0 or below. A starting value of 1 therefore closes on the first
					// frame.
					value1_--;
					if ( value1_ <= 0 ) {
						// フォーム表示マネージャを呼び出す
						return( formMan_.Pop() );
					}
				}
				// 最終結果画面ページ表示
				else if ( type_ == 12 ) {
					// POINT_PAGE[page_] is the row index where the current page ends. The row at
					// select_ counts up by POINT_ADD[select_] per frame, capped at its final value
					// in edPoints_. When the row reaches that value, or confirm is pressed, it
					// snaps to the final value and the next row starts: a target of 100 with a
					// step of 30 shows 30, 60, 90, 100.
					if ( select_ < POINT_PAGE[ page_ ] ) {
						edEffectPoints_[ select_ ] = AppData.ClampMax( edEffectPoints_[ select_ ] + POINT_ADD[ select_ ], edPoints_[ select_ ] );
						if ( edEffectPoints_[ select_ ] >= edPoints_[ select_ ]
							|| canvas_.CheckKeyPulse( Canvas.K_FIRE ) ) {
							edEffectPoints_[ select_ ] = edPoints_[ select_ ];
							select_++;
						}
					} else if ( canvas_.CheckKeyPulse( Canvas.K_FIRE ) ) {
						// Once every row of the page has finished, confirm turns the page. After
						// the second page the form pops and an ending event runs.
						page_++;
						if ( page_ >= 2 ) {
							int ending_eventId = 27;
							// edPoints_[10] is the score compared with the stored high score. A
							// new record stores the score, copies save_.strs[0] into the system
							// save and switches the ending event from 27 to
							// 26. The event argument is that string and the
							// comma-separated score, joined by a tab.
							if ( apdat_.GetHighScore() < edPoints_[ 10 ] ) {
								apdat_.SetHighScore( edPoints_[ 10 ] );
								apdat_.sysSave_.strs[ 0 ] = apdat_.save_.strs[ 0 ];
								ending_eventId = 26;
							}
							formMan_.Pop();
							apdat_.ExecEvent( ending_eventId, apdat_.save_.strs[ 0 ] + "\t" + AppData.CommaSeparate( edPoints_[ 10 ] ) );
						}
					}
				}
				// スタッフ状態
				else if ( type_ == TYPE_STAFFS ) {
					// ダウンアイコン
					apdat_.resCom_.seb[ 0 ].Frame();
					// page_ switches between the two worker groups in workers_, and select_
					// between two slots within the group. Both wrap between 0 and 1.
					if ( canvas_.CheckKeyRepeat( Canvas.K_RIGHT ) ) {
						page_ = ( page_ + 1 ) % 2;
					}
					if ( canvas_.CheckKeyRepeat( Canvas.K_LEFT ) ) {
						page_ = ( page_ - 1 + 2 ) % 2;
					}
					if ( canvas_.CheckKeyRepeat( Canvas.K_UP ) ) {
						select_ = ( select_ - 1 + 2 ) % 2;
					}
					if ( canvas_.CheckKeyRepeat( Canvas.K_DOWN ) ) {
						select_ = ( select_ + 1 ) % 2;
					}
					if ( canvas_.CheckKeyPulse( Canvas.K_FIRE ) ) {
						// An empty slot opens hiring. The exception is when the group already has
						// someone and save_.ints[14] is 1 or less; then the event 16 runs
						// instead.
						if ( apdat_.workers_[ page_ ][ select_ ] == null ) {
							int n = 0;
							for ( int j = 0; j < apdat_.workers_[ page_ ].Length; ++j ) {
								if ( apdat_.workers_[ page_ ][ j ] != null ) {
									n++;
								}
							}
							if ( n > 0
								&& apdat_.save_.ints[ 14 ] <= 1 ) {
								// ヘルプ情報
								apdat_.ExecEvent( 16, null );
							} else {
								// Candidates are characters whose employWorkers_ flag is set and
								// whose no_ matches the characterIndex_ of no current worker in
								// either group. The list holds their indices into characters_.
								java.util.Vector vec = new java.util.Vector();
								for ( int k = 0; k < apdat_.characters_.Length; ++k ) {
									if ( !apdat_.employWorkers_[ k ] ) {
										continue;
									}
									Character candidate = apdat_.characters_[ k ];
									bool found = true;
									for ( int l = 0; l < apdat_.workers_.Length; ++l ) {
										for ( int m = 0; m < apdat_.workers_[l].Length; ++m ) {
											Human human = apdat_.workers_[ l ][ m ];
											if ( human != null && human.characterIndex_ == candidate.no_ ) {
												found = false;
											}
										}
									}
									if ( found ) {
										vec.AddElement( new java.lang.JInteger( k ) );
									}
								}
								if ( vec.Size() == 0 ) {
									return( base.Push( MakeDialog( "没有招募信息" ) ) );
								}
								SubForm f = new SubForm( TYPE_EMPLOY );
								f.staffType_ = page_;
								f.staffIndex_ = select_;
								f.characters_ = apdat_.IntegerVectorToIntAry( vec );
								return( base.Push( f ) );
							}
						} else {
							// An occupied slot opens the status screen over every occupied slot of
							// the group. Each entry packs its position as group * 10 + slot, so
							// group 1 slot 3 becomes 13 and is decoded later with / 10 and % 10.
							// pages is where the chosen slot sits in that list.
							int pages = 0;
							java.util.Vector vec = new java.util.Vector();
							for ( int indx = 0; indx < apdat_.workers_[ page_ ].Length; ++indx ) {
								if ( apdat_.workers_[ page_ ][ indx ] == null ) {
									continue;
								}
								if ( select_ == indx ) {
									pages = vec.Size();
								}
								vec.AddElement( new java.lang.JInteger( page_ * 10 + indx ) );
							}
							SubForm f = new SubForm( TYPE_STATUS );
							f.staffType_ = page_;
							f.staffIndex_ = select_;
							f.characters_ = apdat_.IntegerVectorToIntAry( vec );
							f.page_ = pages;
							return( base.Push( f ) );
						}
					}
					if ( apdat_.IsPushSoftLabel( 3 ) ) {
						// フォーム表示マネージャを呼び出す
						return( base.Pop() );
					}
				}
				// 状態・雇用
				else if ( type_ == TYPE_STATUS || type_ == TYPE_EMPLOY ) {
					if ( dialog_ != null ) {
						// Dismissal runs as a chain. A yes to the dismissal dialog pushes a
						// farewell talk form tagged arg1_ = 1. When that talk form comes back
						// here, the arg1_ check clears the worker slot and pops this form.
						if ( type_ == TYPE_STATUS ) {
							int idx = characters_[ page_ ];
							Human human = apdat_.workers_[ idx / 10 ][ idx % 10 ];
							if ( dialog_.arg1_ == 1 ) {
								// スタッフ解職
								apdat_.workers_[ idx / 10 ][ idx % 10 ] = null;
								return( base.Pop() );
							}
							if ( dialog_.result_ == 0 ) {
								// The worker is still in the group while this counts, so n == 1
								// means the departing staffType_ 1 worker is the last one in group
								// 1. The event 32 then runs with that worker's
								// name.
								if ( human.staffType_ == Human.STAFFTYPE_OUTSIDE ) {
									int n = 0;
									for ( int i = 0; i < apdat_.workers_[ 1 ].Length; ++i ) {
										if ( apdat_.workers_[ 1 ][ i ] != null ) {
											n++;
										}
									}
									if ( n == 1 ) {
										apdat_.ExecEvent( 32, human.name_ );
									}
								}
								apdat_.PlayJingle( 9 );
								dialog_ = MakeTalkForm( human.characterIndex_, "……是吗……很遗憾，明天再找工作吧。\t再见。", apdat_.save_.strs[ 0 ] );
								dialog_.arg1_ = 1;
								return( formMan_.Push( dialog_ ) );
							}
						} else if ( type_ == TYPE_EMPLOY && dialog_.result_ == 0 ) {
							// A yes to hiring employs the character into the slot given by
							// staffType_ and staffIndex_, pays its price_, plays jingle 8 and logs
							// a report. The greeting is picked by character index modulo 5, so
							// character 7 gets the third line, and save_.strs[0] is passed to the
							// talk form as its extra argument.
							Character c = apdat_.characters_[ characters_[ page_ ] ];
							apdat_.EmployWorker( staffType_, staffIndex_, c );
							apdat_.SubMoney( c.price_ );
							apdat_.PlayJingle( 8 );
							apdat_.AddReport( 1, 3, c.price_ );
							string[] strs = new string[ 5 ] {
								"还请多多指教。我会努力工作的！！",
								"哇！居然可以在<0>工作！！<br>我会好好努力的，还请多多指教。",
								"成功了！！还请多多指教。",
								"非常感谢。有我在，老板就可以放心了。",
								"我会为<0>肝脑涂地，还请多多指教。"
							};
							SubForm f = MakeTalkForm( characters_[ page_ ], strs[ characters_[ page_ ] % strs.Length ], apdat_.save_.strs[ 0 ] );
							// The greeting form is pushed, and this hiring form is popped in the
							// same frame.
							base.Push( f );
							// フォーム表示マネージャを呼び出す
							return( base.Pop() );
						}
						dialog_ = null;
					}
					// 横の広がり
					frame_ = ( frame_ + 1 ) % int.MaxValue;
					if ( canvas_.CheckKeyPulse( Canvas.K_FIRE ) ) {
						// 雇用
						if ( type_ == TYPE_EMPLOY ) {
							Character c = apdat_.characters_[ characters_[ page_ ] ];
							// Money in save_.lngs[0] is checked before the price confirmation, so
							// the confirmation dialog only opens when the hire can be paid for at
							// that moment.
							if ( apdat_.save_.lngs[0] < c.price_ ) {
								return( base.Push( MakeDialog( "钱不够" ) ) );
							}
							dialog_ = MakeDialog( AppData.CommaSeparate( c.price_ ) + "元支付\n" + c.name_ + "雇佣", "是\t否" );
							return( base.Push( dialog_ ) );
						}
						// 解職
						else if ( type_ == TYPE_STATUS ) {
							// Here characters_ holds packed group * 10 + slot values, which are
							// decoded to find the worker to dismiss.
							int idx = characters_[ page_ ];
							Human human = apdat_.workers_[ idx / 10 ][ idx % 10 ];
							dialog_ = MakeDialog( human.name_ + "\n解雇", "是\t否", 1 );
							return( base.Push( dialog_ ) );
						}
					}
					// Keys K_LEFT and K_RIGHT page through characters_ and wrap at both ends.
					if ( canvas_.CheckKeyRepeat( Canvas.K_LEFT ) ) {
						page_ = ( page_ - 1 + characters_.Length ) % characters_.Length;
					}
					if ( canvas_.CheckKeyRepeat( Canvas.K_RIGHT ) ) {
						page_ = ( page_ + 1 ) % characters_.Length;
					}
					if ( apdat_.IsPushSoftLabel( 3 ) ) {
						// フォーム表示マネージャを呼び出す
						return( base.Pop() );
					}
				}
				// 商店設置
				else if ( type_ == TYPE_RACK_SETUP ) {
					// page_ selects an entry of rackList_, which holds indices into rackData_.
					// Confirm checks money against setupCost_, then pays, logs the cost, places
					// the rack at rackIndex_, refreshes the map chips and replaces the popup
					// messages with a completion notice.
					frame_ = ( frame_ + 1 ) % 20;
					if ( canvas_.CheckKeyRepeat( Canvas.K_LEFT ) ) {
						page_ = ( page_ - 1 + rackList_.Length ) % rackList_.Length;
					}
					if ( canvas_.CheckKeyRepeat( Canvas.K_RIGHT ) ) {
						page_ = ( page_ + 1 ) % rackList_.Length;
					}
					if ( canvas_.CheckKeyPulse( Canvas.K_FIRE ) ) {
						RackData rd = apdat_.rackData_[ rackList_[ page_ ] ];
						if ( apdat_.save_.lngs[0] < rd.setupCost_ ) {
							return( base.Push( MakeDialog( "钱不够" ) ) );
						}
						apdat_.AddReport( 1, 1, rd.setupCost_ );
						apdat_.SubMoney( rd.setupCost_ );
						apdat_.SetRack( rackIndex_, rackList_[ page_ ] );
						apdat_.UpdateMapChipRack();
						apdat_.RemovePopupMessages( -1 );
						apdat_.AddPopupMessage( 0, rd.name_ + "设置完毕", 8, 32 );
						apdat_.PlaySe( 10 );
						return( base.Pop() );
					}
					if ( apdat_.IsPushSoftLabel( 3 ) ) {
						// フォーム表示マネージャを呼び出す
						return( base.Pop() );
					}
				}
				// 商店情報
				else if ( type_ == TYPE_RACK_INFO ) {
					// After a yes, rackIndex_ is cleared with -1, and stock is then cut down to
					// the capacity reported by GetStoreMax without that rack.
					if ( dialog_ != null ) {
						if ( dialog_.result_ == 0 ) {
							apdat_.SetRack( rackIndex_, -1 );
							apdat_.PlaySe( 11 );
							// 商品を下ろす処理
							int[] itemCount = new int[ apdat_.slots_.Size() ];
							int items_max = apdat_.GetStoreMax();
							int items_all = apdat_.GetStockTotal();
							while ( items_max < items_all ) {
								if ( items_all <= items_max ) {
									break;
								}
								// 有効なカテゴリごとに1個ずつ下ろす
								for ( int i = 0; i < apdat_.slots_.Size(); ++i ) {
									int[] value = ( int[] )apdat_.slots_.ElementAt( i );
									if ( apdat_.stocks_[ value[ 0 ] ] <= 0 ) {
										continue;
									}
									itemCount[ i ]++;
									apdat_.stocks_[ value[ 0 ] ]--;
									items_all--;
									if ( items_all <= items_max ) break;
								} 
							}
							// 客の退店処理
							for ( int i = 0; i < apdat_.customers_.Size(); ++i ) {
								Human human = ( Human )apdat_.customers_.ElementAt( i );
								if ( human.rackIndex_ == rackIndex_ ) {
									human.ReturnFromShop();
								}
							}
							apdat_.AssignCommodityToRack();
							// マップチップ更新
							apdat_.UpdateMapChipRack();
							return( base.Pop() );
						}

						dialog_ = null;
					}
					if ( canvas_.CheckKeyPulse( Canvas.K_FIRE ) ) {
						
						RackData rd = apdat_.rackData_[ rackList_[ page_ ] ];
						int items_max = apdat_.GetStoreMax();
						int items_all = apdat_.GetStockTotal();
						// For a TYPE_COMMODITY rack, passiveScript_[0][1] is subtracted from the
						// current capacity. If the result is below the current stock total, the
						// dialog warning that part of the stock will be discarded is used.
						if ( rd.type_ == RackData.TYPE_COMMODITY && items_max - rd.passiveScript_[ 0 ][ 1 ] < items_all ) {
							dialog_ = MakeDialog( rd.name_ + "撤除后\n库存的一部分将被放弃", "是\t否", 1 );
							return( base.Push( dialog_ ) );
						} else {
							dialog_ = MakeDialog( rd.name_ + "撤除", "是\t否", 1 );
							return( base.Push( dialog_ ) );
						}
					}
					if ( apdat_.IsPushSoftLabel( 3 ) ) {
						// フォーム表示マネージャを呼び出す
						return( base.Pop() );
					}
				}
				// 商品追加
				else if ( type_ == TYPE_COMMODITY_ADD || type_ == TYPE_COMMODITY_INFO ) {
					// The info screen first runs its event 34 once. Until that event
					// has run, this branch only starts it.
					if ( type_ == TYPE_COMMODITY_INFO && !apdat_.CheckAlreadyEvent( 34 ) ) {
						return( apdat_.ExecEvent( 34, null ) );
					}
					// select_ 0 is the quantity row. Value 1 is add on the add screen and the
					// cancel command on the info screen; the action a screen lacks is set to -1 so
					// it never matches.
					int subFrmTypeOk = 0;
					int subFrmTypeAdd = 1;
					int subFrmTypeCmd = 1;
					int selectNum = 2;
					if ( type_ == TYPE_COMMODITY_ADD ) {
						subFrmTypeCmd = -1;
					} else {
						subFrmTypeAdd = -1;
					}
					int[] curItm = null;
					int slotIndex = -1;
					int stockMax = 0;
					// slots_ holds {item id, amount} pairs. The pair for the item on page_ is
					// found, its amount is copied into value1_, and its array is kept in curItm so
					// edits write straight back. slotIndex is its slot index, or -1 when the item
					// has no slot.
					for ( int i = 0; i < apdat_.slots_.Size(); ++i ) {
						int[] value = ( int[] )apdat_.slots_.ElementAt( i );
						if ( value[0] == items_[page_] ) {
							value1_ = value[ 1 ];
							curItm = value;
							slotIndex = i;
						} else {
							stockMax += value[ 1 ];
						}
					}
					// ストック全量
					stockMax = 999;
					if ( dialog_ != null ) {
						// On a yes, if the cancel command was selected, the item's stock is zeroed
						// and its slot removed; either way the form pops.
						if ( dialog_.result_ == 0 ) {
							if ( select_ == subFrmTypeCmd ) {
								int[] value = ( int[] )apdat_.slots_.ElementAt( slotIndex );
								apdat_.stocks_[ value[ 0 ] ] = 0;
								apdat_.slots_.RemoveElementAt( slotIndex );
							} 
							// フォーム表示マネージャを呼び出す
							return( base.Pop() );
						}
						dialog_ = null;
					}
					frame_ = ( frame_ + 1 ) % 20;

					// During quantity input the step d comes from apdat_.Pow(1, inputFig_):
					// positive on K_UP and negative on K_DOWN. The amount is clamped to
					// 1..stockMax and written back into the slot.
					if ( inputMode_ && type_ != TYPE_COMMODITY_ADD ) {
						// 法1:注文数入力
						int d = 0;
						if ( canvas_.CheckKeyRepeat( Canvas.K_UP ) ) {
							d = apdat_.Pow( 1, inputFig_ );
						} else if ( canvas_.CheckKeyRepeat( Canvas.K_DOWN ) ) {
							d = -apdat_.Pow( 1, inputFig_ );
						}
						if ( d != 0 && select_ == subFrmTypeOk ) {
							value1_ = AppData.Clamp( value1_ + d, 1, stockMax );
							if ( curItm != null ) {
								curItm[ 1 ] = value1_;
							}
						}
						if ( type_ == TYPE_COMMODITY_ADD && canvas_.CheckKeyPulse( Canvas.K_FIRE ) ) {
							inputMode_ = false;
							select_ = subFrmTypeAdd;
						} else if ( apdat_.IsPushSoftLabel( 3, Canvas.K_FIRE ) ) {
							inputMode_ = false;
						}
					} else {
						if ( canvas_.CheckKeyRepeat( Canvas.K_UP ) ) {
							select_ = ( select_ - 1 + selectNum ) % selectNum;
						}
						if ( canvas_.CheckKeyRepeat( Canvas.K_DOWN ) ) {
							select_ = ( select_ + 1 ) % selectNum;
						}
						if ( type_ == TYPE_COMMODITY_ADD ) {
							select_ = 1;
						} else if ( type_ == TYPE_COMMODITY_INFO ) {
							select_ = 1;
						}
						if ( select_ == subFrmTypeAdd ) {
							if ( canvas_.CheckKeyPulse( Canvas.K_FIRE ) ) {
								// Adding is refused once the slot count has reached
								// save_.ints[18], and the event 15 then runs
								// with that limit as text. Otherwise a new {item, amount} slot is
								// appended, event 33 runs once, and a notice dialog is
								// pushed before this form pops.
								if ( apdat_.slots_.Size() >= apdat_.save_.ints[ 18 ] ) {
									apdat_.ExecEvent( 15, java.lang.JString.ValueOf( apdat_.save_.ints[ 18 ] ) );
								} else {
									apdat_.slots_.AddElement( new int[] { items_[ page_ ], value1_ } );
									// 商品の取り扱い開始
									if ( !apdat_.CheckAlreadyEvent( 33 ) ) {
										apdat_.ExecEvent( 33, null );
									}
									SubForm f = MakeDialog( apdat_.itemData_[items_[page_]].name_ + "的\n交易开始" );
									formMan_.Push( f );
									return( base.Pop() );
								}
							}
						} else if ( select_ == subFrmTypeCmd ) {
							if ( canvas_.CheckKeyPulse( Canvas.K_FIRE ) ) {
								dialog_ = MakeDialog( apdat_.itemData_[ items_[ page_ ] ].name_ + "的库存放弃\n取消交易", "是\t否", 1 );
								return( base.Push( dialog_ ) );
							}
						} else if ( select_ == subFrmTypeOk ) {
						}
						// Keys K_LEFT and K_RIGHT page through items_ only outside quantity input,
						// wrapping at both ends.
						if ( canvas_.CheckKeyRepeat( Canvas.K_LEFT ) ) {
							page_ = ( page_ - 1 + items_.Length ) % items_.Length;
						}
						if ( canvas_.CheckKeyRepeat( Canvas.K_RIGHT ) ) {
							page_ = ( page_ + 1 ) % items_.Length;
						}
						if ( apdat_.IsPushSoftLabel( 3 ) ) {
							// フォーム表示マネージャを呼び出す
							return( base.Pop() );
						}
					}
				}
				// スタッフ計画
				else if ( type_ == TYPE_WORKER_PLAN ) {
					// Each row of plans_ is {index into planData_, treasure index on the current
					// map or -1, index in workers_[1] of a worker already running it or -1}.
					// human_ is the worker whose plan is being set.
					TMap map = apdat_.maps_[ apdat_.save_.ints[ 5 ] ];
					AppData.newFlg = false;
					if ( dialog_ != null ) {
						if ( dialog_.result_ == 0 ) {
							PlanData data = apdat_.planData_[ plans_[ select_ ][ 0 ] ];
							human_.plan_ = data.no_;
							human_.mapGetIndex_ = -1;
							human_.mapGetFrame_ = 0;
							// 鑑定物の指定がされている場合は品物の形にする
							int treasureItm = plans_[select_][ 1 ];
							if ( treasureItm != -1 ) {
								treasureItm = apdat_.maps_[apdat_.save_.ints[ 5 ]].treasureItems_[ treasureItm ];
							}
							// 笑い度
							int smile = data.smile_;
							if ( data.type_ == PlanData.TYPE_ORDER ) {
								smile = smile * map.orderSmileRatio_ / 100;
							}
							if ( treasureItm != -1 ) {
								smile = apdat_.maps_[apdat_.save_.ints[ 5 ]].treasureJudgSmile_[ plans_[ select_ ][ 1 ] ];
							}
							// お金と笑いを減らす
							if ( data.price_ > 0 ) {
								apdat_.SubMoney( data.price_ );
							}
							if ( smile > 0 ) {
								apdat_.SubSmile( smile );
							}
							// 鑑定の場合は開始時の初期設定もする
							if ( data.type_ == PlanData.TYPE_JUDGMENT ) {
								human_.judgmentIndex_ = plans_[ select_ ][ 1 ];
								human_.planMaxTime_ = human_.planRestTime_ = apdat_.itemData_[treasureItm].judgTime_ * 24 * 60 * 60;
								apdat_.talkRideCharaIndex_ = human_.characterIndex_;
								// 札を貼るイベントを実行
								apdat_.ExecEvent( 11, apdat_.itemData_[treasureItm].unjudgeName_ );
								human_.mapXi_ = map.treasurePositions_[ human_.judgmentIndex_ ][ 0 ];
								human_.mapYi_ = map.treasurePositions_[ human_.judgmentIndex_ ][ 1 ];
								int[] position = apdat_.GetTreasurePosition( human_.judgmentIndex_ );
								human_.mapX_ = position[ 0 ];
								human_.mapY_ = position[ 1 ];
								human_.mapDir_ = 2;
							}
							// 納入の場合
							else if ( data.type_ == PlanData.TYPE_ORDER ) {
								human_.planMaxTime_ = human_.planRestTime_ = 2 * 24 * 60 * 60;
							}
							// The map fields reset above and mapResetWait_ are cleared each time a
							// plan is applied, before this form pops.
							human_.mapResetWait_ = 0;
							return ( base.Pop() );
						} 
						dialog_ = null;
					}
					frame_ = ( frame_ + 1 ) % int.MaxValue;

					// ダウンアイコン
					apdat_.resCom_.seb[ 1 ].Frame();
					if ( plans_.Length > 0 ) {
						if ( canvas_.CheckKeyRepeat( Canvas.K_UP ) ) {
							select_ = ( select_ - 1 + plans_.Length ) % plans_.Length;
						}
						if ( canvas_.CheckKeyRepeat( Canvas.K_DOWN ) ) {
							select_ = ( select_ + 1 ) % plans_.Length;
						}
						// Five rows are visible and scrollValue_ follows select_ to keep it inside
						// them. Moving to row 7 from scroll 0 sets scroll to 3, showing rows 3 to
						// 7; moving above the window puts the scroll on the selected row.
						if ( select_ >= scrollValue_ + 5 ) {
							scrollValue_ = select_ - 4;
						}
						if ( select_ < scrollValue_ ) {
							scrollValue_ = select_;
						}
					}
					if ( canvas_.CheckKeyRepeat( Canvas.K_LEFT ) ) {
						page_ = ( page_ - 1 + GameForm.staffPlanSlot_.Length ) % GameForm.staffPlanSlot_.Length;
					}
					if ( canvas_.CheckKeyRepeat( Canvas.K_RIGHT ) ) {
						page_ = ( page_ + 1 ) % GameForm.staffPlanSlot_.Length;
					}
					// The checks before the confirmation run in order. They refuse the plan
					// already running (for type 2 only on the same treasure), any change while the
					// current plan is type 1 or 2, and a plan another worker runs. Plan 0 asks
					// without a cost, and otherwise the smile balance in save_.ints[11] is
					// checked.
					if ( canvas_.CheckKeyPulse( Canvas.K_FIRE ) ) {
						PlanData data = apdat_.planData_[ plans_[ select_ ][ 0 ] ];
						if ( data.no_ == human_.plan_ ) {
							if ( data.type_ != PlanData.TYPE_JUDGMENT || human_.judgmentIndex_ == plans_[ select_ ][ 1 ] ) {
								return( base.Push( MakeDialog( "现在正在执行" ) ) );
							}
						}
						// 鑑定物の指定がされている場合は品物の形にする
						int treasureItm = plans_[ select_ ][ 1 ];
						if ( treasureItm != -1 ) {
							treasureItm = apdat_.maps_[apdat_.save_.ints[ 5 ]].treasureItems_[ treasureItm ];
						}
						// 笑い度
						int smile = data.smile_;
						if ( data.type_ == PlanData.TYPE_ORDER ) {
							smile = smile * map.orderSmileRatio_ / 100;
						}
						if ( treasureItm != -1 ) {
							smile = apdat_.maps_[apdat_.save_.ints[ 5 ]].treasureJudgSmile_[ plans_[ select_ ][ 1 ] ];
						}
						if ( apdat_.planData_[human_.plan_].type_ == PlanData.TYPE_JUDGMENT || apdat_.planData_[human_.plan_].type_ == PlanData.TYPE_ORDER ) {
							treasureItm = human_.judgmentIndex_;
							if ( treasureItm != -1 ) {
								treasureItm = apdat_.maps_[apdat_.save_.ints[ 5 ]].treasureItems_[ treasureItm ];
							}
							return( base.Push( MakeDialog( apdat_.planData_[ human_.plan_ ].GetName2( treasureItm ) + "中\n无法变更" ) ) );
						}
						if ( plans_[ select_ ][ 2 ] != -1 ) {
							return( base.Push( MakeDialog( apdat_.workers_[ 1 ][ plans_[ select_ ][ 2 ] ].name_ + "\n正在执行" ) ) );
						}
						if ( data.no_ == 0 ) {
							dialog_ = MakeDialog( data.name2_ + "", "是\t否" );
							return( base.Push( dialog_ ) );
						}
						if ( smile > 0 && apdat_.save_.ints[ 11 ] < smile ) {
							return ( base.Push( MakeDialog( "满意度不够" ) ) );
						}
						dialog_ = MakeDialog( "使用 " + smile + " 满意度\n" + data.GetName2( treasureItm ) + "", "是\t否" );
						return ( base.Push( dialog_ ) );
					} else if ( apdat_.IsPushSoftLabel( 3 ) ) {
						// フォーム表示マネージャを呼び出す
						return( base.Pop() );
					}
				} 
				// 市場調査
				else if ( type_ == TYPE_MARKET_RESEARCH ) {
					// select_ wraps over the marketResearch_ entries, using the same five-row
					// scroll window as the plan list.
					frame_ = ( frame_ + 1 ) % 20;
					// ダウンアイコン
					apdat_.resCom_.seb[ 1 ].Frame();
					if ( canvas_.CheckKeyRepeat( Canvas.K_UP ) ) {
						select_ = ( select_ - 1 + marketResearch_.Length ) % marketResearch_.Length;
					} else if ( canvas_.CheckKeyRepeat( Canvas.K_DOWN ) ) {
						select_ = ( select_ + 1 ) % marketResearch_.Length;
					}
					if ( select_ >= scrollValue_ + 5 ) {
						scrollValue_ = select_ - 4;
					}
					if ( select_ < scrollValue_ ) {
						scrollValue_ = select_;
					}
					if ( apdat_.IsPushSoftLabel( 3 ) ) {
						// フォーム表示マネージャを呼び出す
						return( base.Pop() );
					}
				}
				// カテゴリ情報
				else if ( type_ == TYPE_CATEGORY_INFO ) {
					frame_ = ( frame_ + 1 ) % 20;
					// ダウンアイコン
					apdat_.resCom_.seb[ 1 ].Frame();
					// Two pages are switched with keys K_LEFT and K_RIGHT. A row of categoryInfo_ is
					// chosen with keys K_UP and K_DOWN and shown through the five-row scroll
					// window.
					int pages = 2;
					if ( canvas_.CheckKeyRepeat( Canvas.K_LEFT ) ) {
						page_ = ( page_ - 1 + pages ) % pages;
					} else if ( canvas_.CheckKeyRepeat( Canvas.K_RIGHT ) ) {
						page_ = ( page_ + 1 ) % pages;
					}
					if ( canvas_.CheckKeyRepeat( Canvas.K_UP ) ) {
						select_ = ( select_ - 1 + categoryInfo_.Length ) % categoryInfo_.Length;
					} else if ( canvas_.CheckKeyRepeat( Canvas.K_DOWN ) ) {
						select_ = ( select_ + 1 ) % categoryInfo_.Length;
					}
					if ( select_ >= scrollValue_ + 5 ) {
						scrollValue_ = select_ - 4;
					}
					if ( select_ < scrollValue_ ) {
						scrollValue_ = select_;
					}
					if ( apdat_.IsPushSoftLabel( 3 ) ) {
						// フォーム表示マネージャを呼び出す
						return( base.Pop() );
					}
				}
				// 移転
				else if ( type_ == TYPE_MAP_INFO || type_ == TYPE_REMOVAL ) {
					if ( type_ == TYPE_REMOVAL ) {
						// A removal can need two dialogs. After the first, tagged arg1_ 0, the
						// code checks for group 1 workers on a type 2 plan and, if it finds any,
						// asks again with arg1_ 1. A yes to that second dialog skips the check.
						if ( dialog_ != null && dialog_.result_ == 0 ) {
							if ( dialog_.arg1_ == 0 ) {
								// 鑑定中なら鑑定を中止する
								bool judgStop = false;
								for ( int i = 0; i < apdat_.workers_[ 1 ].Length; ++i ) {
									Human human = apdat_.workers_[ 1 ][ i ];
									if ( human != null && apdat_.planData_[ human.plan_ ].type_ == PlanData.TYPE_JUDGMENT ) {
										judgStop = true;
									}
								}
								if ( judgStop ) {
									dialog_ = MakeDialog( "迁移后现在正在进行的\n所有鉴定都将中止", "是\t否" );
									dialog_.arg1_ = 1;
									return( base.Push( dialog_ ) );
								}
							}
							// Accepting charges the map's removalPrice_ and removalSmile_ and sets
							// the pending-removal flag in save_.ints[23]. It stores
							// the target map's no_ and (save_.ints[3] + 2) % 4, so 3 gives 1, then
							// runs event 22 with the map name.
							TMap map = apdat_.maps_[ removalTowns_[ page_ ] ];
							apdat_.AddReport( 1, 5, map.removalPrice_ );
							apdat_.SubSmile( map.removalSmile_ );
							apdat_.SubMoney( map.removalPrice_ );
							apdat_.save_.ints[ 23 ] = 1;
							apdat_.save_.ints[ 33 ] = map.no_;
							apdat_.save_.ints[ 32 ] = ( apdat_.save_.ints[ 3 ] + 2 ) % 4;
							apdat_.ExecEvent( 22, map.name_ );
							return( base.Pop() );
						}
						// 横の広がり
						frame_ = ( frame_ + 1 ) % 20;
						// Paging is only enabled when there is more than one destination.
						if ( removalTowns_.Length > 1 ) {
							if ( canvas_.CheckKeyRepeat( Canvas.K_LEFT ) ) {
								page_ = ( page_ - 1 + (removalTowns_.Length)) % removalTowns_.Length;
							}
							if ( canvas_.CheckKeyRepeat( Canvas.K_RIGHT ) ) {
								page_ = ( page_ + 1 ) % (removalTowns_.Length);
							}
						}
						if ( canvas_.CheckKeyPulse( Canvas.K_FIRE ) ) {
							bool removalPending = apdat_.save_.ints[ 23 ] == 1,
								extensionPending = apdat_.save_.ints[ 24 ] == 1;
							// Choosing the current map, or the map already planned for removal,
							// does nothing. Any other map is refused while a removal (removalPending) or an
							// extension (extensionPending) is pending, and is then checked against smile and
							// money.
							if ( removalTowns_[ page_ ] != apdat_.save_.ints[ 5 ] ) {
								if ( !removalPending || apdat_.save_.ints[ 33 ] != removalTowns_[ page_ ] ) {
									if ( removalPending ) {
										return ( base.Push( MakeDialog( apdat_.maps_[ apdat_.save_.ints[ 33 ] ].name_ + "的迁移已经在\n计划当中了" ) ) );
									}
									else if ( extensionPending ) {
										return ( base.Push( MakeDialog( "增建的计划已经有了" ) ) );
									} else {
										TMap map = apdat_.maps_[removalTowns_[ page_ ]];
										if ( apdat_.save_.ints[ 11 ] < map.removalSmile_ ) {
											return ( base.Push( MakeDialog( "满意度不够" ) ) );
										}
										if ( apdat_.save_.lngs[0] < map.removalPrice_ ) {
											return ( base.Push( MakeDialog( "钱不够" ) ) );
										}
										// 確認ダイアログをだす
										dialog_ = MakeDialog( "使用 " + map.removalSmile_ + " 和" + AppData.CommaSeparate( map.removalPrice_ ) + "元\n支付后进行迁移", "是\t否" );
										dialog_.arg1_ = 0;
										return( base.Push( dialog_ ) );
									}
								}
							}
						}
					}
					// ソフトラベル
					if ( apdat_.IsPushSoftLabel( 29 ) ) {
						// Soft label 29 opens market research for the displayed map at
						// this form's origin.
						SubForm f = new SubForm( TYPE_MARKET_RESEARCH, originX, originY );
						f.arg1_ = removalTowns_[page_];
						return( base.Push( f ) );
					} else if ( apdat_.IsPushSoftLabel( 3 ) ) {
						// フォーム表示マネージャを呼び出す
						return( base.Pop() );
					}
				}
				else if ( type_ == TYPE_FIND_MAP || type_ == TYPE_FIND_RACK || type_ == TYPE_FIND_CATEGORY || type_ == TYPE_FIND_ITEM || type_ == TYPE_FIND_PLAN
					|| type_ == TYPE_CATEGORY_LEVELUP || type_ == TYPE_WORKER_LEVELUP ) {
					// maxCount is the length of the intro effect in frames: 48 by default, 84 or
					// 80 for the two level-up pages, and 79 for item finds.
					int maxCount = 20 * 2 + 8;
					if ( type_ == TYPE_CATEGORY_LEVELUP ) {
						if ( page_ == 0 ) {
							maxCount = 20 * 3 + 24;
						}
						else {
							maxCount = 20 * 3 + 20;
						}
					}
					else if ( type_ == TYPE_FIND_ITEM ) {
						maxCount = 20 * 3 + 19;
						// For item finds, an effFrame_ equal to 32 is moved ahead
						// to 41.
						if ( effFrame_ == 32 ) {
							effFrame_ = 41;
						}
					}
					if ( page_ == 1 || effFrame_ >= maxCount ) {
						frame_ = ( frame_ + 1 ) % int.MaxValue;
					}
					// 爆発演出
					if ( effFrame_ == maxCount - 1 ) {
						if ( page_ == 0 ) {
							frame_ = 8;
						}
						if ( type_ == TYPE_CATEGORY_LEVELUP && page_ == 0 ) {
							SetSoftLabel( AppData.softLabels_[ 0 ], AppData.softLabels_[ 31 ], null, null );
						} else {
							SetSoftLabel( AppData.softLabels_[ 0 ], AppData.softLabels_[ 3 ], null, null );
						}
					}
					// effFrame_ advances and stops at maxCount, and the close input is only read
					// after that.
					effFrame_ = AppData.ClampMax( effFrame_ + 1, maxCount );
					if ( Config.DEBUG_CMD && canvas_.CheckKeyState( 64 ) ) {
						effFrame_ = maxCount;
					}
					if ( effFrame_ >= maxCount ) {
						if ( canvas_.CheckKeyPulse( Canvas.K_FIRE ) || apdat_.IsPushSoftLabel( 3 ) || apdat_.IsPushSoftLabel( 31 ) || ( Config.DEBUG_CMD && canvas_.CheckKeyState( 64 ) ) ) {
							// ソフトラベル「店長になる」で店長レベルを上げたとき
							if ( type_ == TYPE_CATEGORY_LEVELUP && page_ == 0 ) {
								SetSoftLabel( AppData.softLabels_[ 0 ], AppData.softLabels_[ 0 ], null, null );
								page_ = 1;
								effFrame_ = 0;
							} else {
								// フォーム表示マネージャを呼び出す
								return( base.Pop() );
							}
						}
					}
				}
				// 称号一覧
				else if ( type_ == TYPE_TITLE_BOOK ) {
					// The title book first runs its event 35 once. Changing
					// page restarts frame2_ and stores the shown entry of titles_ in
					// save_.ints[26].
					if ( !apdat_.CheckAlreadyEvent( 35 ) ) {
						return( apdat_.ExecEvent( 35, null ) );
					}
					frame_ = ( frame_ + 1 ) % int.MaxValue;
					frame2_ = ( frame2_ + 1 ) % int.MaxValue;
					if ( titles_.Length > 1 ) {
						// プルダウン
						int previousPage = page_;
						if ( canvas_.CheckKeyRepeat( Canvas.K_LEFT ) ) {
							page_ = ( page_ - 1 + titles_.Length ) % titles_.Length;
						}
						if ( canvas_.CheckKeyRepeat( Canvas.K_RIGHT ) ) {
							page_ = ( page_ + 1 ) % titles_.Length;
						}
						if ( page_ != previousPage ) {
							frame2_ = 0;
							apdat_.save_.ints[ 26 ] = titles_[ page_ ];
						}
					}
					if ( apdat_.IsPushSoftLabel( 3 ) ) {
						// フォーム表示マネージャを呼び出す
						return( base.Pop() );
					}
				}
				// レポート一覧
				else if ( type_ == TYPE_REPORT ) {
					frame_ = ( frame_ + 1 ) % 20;
					// プルダウン
					if ( canvas_.CheckKeyRepeat( Canvas.K_LEFT ) ) {
						// The report list has three pages and wraps both ways.
						page_ = ( page_ - 1 + 3 ) % 3;
					}
					if ( canvas_.CheckKeyRepeat( Canvas.K_RIGHT ) ) {
						page_ = ( page_ + 1 ) % 3;
					}
					if ( apdat_.IsPushSoftLabel( 3 ) ) {
						// フォーム表示マネージャを呼び出す
						return( base.Pop() );
					}
				}
				// 増設工事
				else if ( type_ == TYPE_EXTENSION ) {
					if ( dialog_ != null ) {
						// The finally clears dialog_ whatever the result, including when the yes
						// path returns.
						try {
							if ( dialog_.result_ == 0 ) {
								// A yes pays the extension price, logs it as a report and sets the
								// pending-extension flag before the event 19 runs.
								int price = apdat_.save_.ints[ 14 ] == 2 ? 3000000 : 1200000;
								apdat_.AddReport( 1, 5, price );
								apdat_.SubMoney( price );
								// 増設工事
								apdat_.save_.ints[ 24 ] = 1;
								apdat_.ExecEvent( 19, null );
								return( base.Pop() );
							}
						}
						finally {
							dialog_ = null;
						}
					}
					bool removalPending = apdat_.save_.ints[ 23 ] == 1,
						extensionPending = apdat_.save_.ints[ 24 ] == 1;
					// ダウンアイコン
					apdat_.resCom_.seb[ 0 ].Frame();
					if ( canvas_.CheckKeyPulse( Canvas.K_FIRE ) ) {
						// Confirm is refused while a removal is pending and does nothing while an
						// extension is already pending. Otherwise money is checked, and the dialog
						// shows the price divided by 10000, so 1200000 is shown as 120.
						if ( removalPending ) {
							return( base.Push( MakeDialog( "正在准备迁移\n无法增建" ) ) );
						}
						if ( extensionPending ) {
						} else {
							int price = apdat_.save_.ints[ 14 ] == 2 ? 3000000 : 1200000;
							if ( apdat_.save_.lngs[0] < price ) {
								return( base.Push( MakeDialog( "钱不够" ) ) );
							}
							dialog_ = MakeDialog( price / 10000 + "万元支付后\n进行增建", "是\t否" );
							return( base.Push( dialog_ ) );
						}
					} else if ( apdat_.IsPushSoftLabel( 3 ) ) {
						// フォーム表示マネージャを呼び出す
						return( base.Pop() );
					}
				}
			}
			// A frame that ends without an early return leaves the form on the stack and returns
			// true.
			return( true );
		}
	}

}
