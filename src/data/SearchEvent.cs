using kairo.unity.util;
using main;


namespace data {
/// <summary>
/// 捜索イベント
/// </summary>
public class  SearchEvent {
	//========================================================================
	//							定数
	//========================================================================
	/// <summary>
	/// 種別 発掘品
	/// </summary>
	public const int  TYPE_EXCAVATION		= 0;
	/// <summary>
	/// 種別 通常イベント
	/// </summary>
	public const int  TYPE_REGULAR			= 1;
	/// <summary>
	/// 種別 時間差イベント
	/// </summary>
	public const int  TYPE_HOUR			= 2;
	/// <summary>
	/// 種別 達人アイテム
	/// </summary>
	public const int  TYPE_ACHIEVEMENT	= 3;
	/// <summary>
	/// 種別 撤去判定
	/// </summary>
	public const int  TYPE_REMOVAL		= 4;
	/// <summary>
	/// 条件 捜索考慮
	/// </summary>
	public const int  TERM_SEARCH_RATIO		= 0;
	/// <summary>
	/// 条件 達人考慮
	/// </summary>
	public const int  TERM_ACHIEVEMENT_RATIO = 1;
	/// <summary>
	/// 条件 所持金額
	/// </summary>
	public const int  TERM_MONEY				= 2;
	/// <summary>
	/// 条件 スマイル度
	/// </summary>
	public const int  TERM_SMILE				= 3;
	/// <summary>
	/// 条件 マップ所持
	/// </summary>
	public const int  TERM_FINDMAP			= 4;
	/// <summary>
	/// 条件 従業員枚数
	/// </summary>
	public const int  TERM_FINDCHARA			= 5;
	/// <summary>
	/// 条件 陳列棚所持
	/// </summary>
	public const int  TERM_FINDRACK			= 6;
	/// <summary>
	/// 条件 企画所持
	/// </summary>
	public const int  TERM_FINDPLAN			= 7;
	/// <summary>
	/// 条件 アイテム所持
	/// </summary>
	public const int  TERM_FINDITEM			= 8;
	/// <summary>
	/// 条件 バイト雇用数
	/// </summary>
	public const int  TERM_EMPLOY				= 9;
	/// <summary>
	/// 条件 配置済み陳列棚
	/// </summary>
	public const int  TERM_SETUP_RACK			= 10;
	/// <summary>
	/// 条件 イベントアイテム
	/// </summary>
	public const int  TERM_EVENT				= 11;
	/// <summary>
	/// 条件 総仕入れカテゴリー数
	/// </summary>
	public const int  TERM_STOCK_CATEGORY		= 12;
	/// <summary>
	/// 条件 総仕入れアイテム数
	/// </summary>
	public const int  TERM_STOCK_ITEM			= 13;
	/// <summary>
	/// 条件 総仕入れ数
	/// </summary>
	public const int  TERM_STOCK_TOTAL		= 14;
	/// <summary>
	/// 条件 年
	/// </summary>
	public const int  TERM_YEAR				= 15;
	/// <summary>
	/// 条件 月
	/// </summary>
	public const int  TERM_MONTH				= 16;
	/// <summary>
	/// 条件 週
	/// </summary>
	public const int  TERM_WEEK				= 17;
	/// <summary>
	/// 条件 カテゴリランク
	/// </summary>
	public const int  TERM_CATEGORY_RANK		= 18;
	/// <summary>
	/// 条件 知名度
	/// </summary>
	public const int  TERM_FAMOUS				= 19;
	/// <summary>
	/// 条件 達成度カテゴリー数
	/// </summary>
	public const int  TERM_SALE_CATEGORY		= 20;
	/// <summary>
	/// 条件 達成度アイテム数
	/// </summary>
	public const int  TERM_SALE_ITEM			= 21;
	/// <summary>
	/// 条件 達成度総数
	/// </summary>
	public const int  TERM_SALE_TOTAL			= 22;
	/// <summary>
	/// 条件 捜索考慮 マップ
	/// </summary>
	public const int  TERM_SEARCH_RATIO_MAP		= 23;
	/// <summary>
	/// 条件 達人考慮 マップ
	/// </summary>
	public const int  TERM_ACHIEVEMENT_RATIO_MAP = 24;
	/// <summary>
	/// 条件 知名度 マップ
	/// </summary>
	public const int  TERM_FAMOUS_MAP			= 25;
	/// <summary>
	/// 条件 称号
	/// </summary>
	public const int  TERM_TITLE			= 26;
	/// <summary>
	/// 条件 梱包
	/// </summary>
	public const int  TERM_PACKING		= 27;
	/// <summary>
	/// 条件 総客数
	/// </summary>
	public const int  TERM_TOTAL_COME_COUNT		= 28;
	/// <summary>
	/// 条件 総仕事数
	/// </summary>
	public const int  TERM_TOTAL_JOB_COUNT		= 29;
	/// <summary>
	/// 条件 総陳列棚数
	/// </summary>
	public const int  TERM_TOTAL_RACK_COUNT		= 30;
	/// <summary>
	/// 条件 雇用枚数
	/// </summary>
	public const int  TERM_INSIDE_STAFFS		= 31;
	/// <summary>
	/// 条件 雇用枚数
	/// </summary>
	public const int  TERM_OUTSIDE_STAFFS		= 32;
	/// <summary>
	/// 条件 店レベル
	/// </summary>
	public const int  TERM_SHOP_LEVEL			= 33;
	/// <summary>
	/// 条件 発見マップ数
	/// </summary>
	public const int  TERM_FIND_MAPS			= 34;
	/// <summary>
	/// 条件 捜索数
	/// </summary>
	public const int  TERM_SEARCH_NUM			= 35;
	/// <summary>
	/// 条件 アイテム未所持
	/// </summary>
	public const int  TERM_NOTFIND_ITEM		= 36;
	/// <summary>
	/// 条件 未鑑定アイテム
	/// </summary>
	public const int  TERM_UNJUDG_ITEMS		= 37;
	/// <summary>
	/// 条件 撤去週
	/// </summary>
	public const int  TERM_REMOVAL_WEEK		= 38;
	/// <summary>
	/// 条件 特殊
	/// </summary>
	public const int  TERM_SPECIAL			= 39;
	/// <summary>
	/// スクリプト 発掘品
	/// </summary>
	public const int  SCR_ITEM			= 0;
	/// <summary>
	/// スクリプト マップ発見
	/// </summary>
	public const int  SCR_MAP			= 1;
	/// <summary>
	/// スクリプト 陳列棚発見
	/// </summary>
	public const int  SCR_RACK			= 2;
	/// <summary>
	/// スクリプト 企画発見
	/// </summary>
	public const int  SCR_PLAN			= 3;
	/// <summary>
	/// スクリプト 所持金額
	/// </summary>
	public const int  SCR_MONEY			= 4;
	/// <summary>
	/// スクリプト スマイル度
	/// </summary>
	public const int  SCR_SMILE			= 5;
	/// <summary>
	/// スクリプト キャラクター払い底
	/// </summary>
	public const int  SCR_CHARA			= 6;
	/// <summary>
	/// スクリプト 次回イベント指定
	/// </summary>
	public const int  SCR_EVENT			= 7;
	/// <summary>
	/// スクリプト 知名度
	/// </summary>
	public const int  SCR_FAMOUS		= 8;
	/// <summary>
	/// スクリプト 宝箱を変更する
	/// </summary>
	public const int  SCR_BOOM_SHOP		= 9;
	/// <summary>
	/// スクリプト 他人の陳列棚を増やす
	/// </summary>
	public const int  SCR_PURCHASE		= 10;
	/// <summary>
	/// スクリプト カテゴリ変更
	/// </summary>
	public const int  SCR_BOOM_CATEGORY  = 11;
	/// <summary>
	/// スクリプト new会話
	/// </summary>
	public const int  SCR_TALK	= 12;
	/// <summary>
	/// スクリプト ニュース
	/// </summary>
	public const int  SCR_NEWS	= 13;
	/// <summary>
	/// スクリプト イベントメッセージ
	/// </summary>
	public const int  SCR_EVTMSG	= 14;
	/// <summary>
	/// スクリプト 最大商品を増やす
	/// </summary>
	public const int  SCR_COMMODITY_MAX	= 15;
	/// <summary>
	/// スクリプト 遅延
	/// </summary>
	public const int  SCR_DELAY	= 16;
	/// <summary>
	/// スクリプト アイテム価格修正
	/// </summary>
	public const int  SCR_REVISE_ITEM_PRICE	= 17;
	/// <summary>
	/// スクリプト 梱包スキル
	/// </summary>
	public const int  SCR_REVISE_PACKING_SKILL	= 18;
	/// <summary>
	/// スクリプト 宝探し速度
	/// </summary>
	public const int  SCR_REVISE_TREASURE_SPEED	= 19;
	/// <summary>
	/// スクリプト 探索速度
	/// </summary>
	public const int  SCR_REVISE_SEARCH_SPEED	= 20;
	/// <summary>
	/// スクリプト 告知速度
	/// </summary>
	public const int  SCR_REVISE_PUBLICITY_SPEED	= 21;
	/// <summary>
	/// スクリプト 鑑定速度
	/// </summary>
	public const int  SCR_REVISE_JUDGMENT_SPEED	= 22;
	/// <summary>
	/// スクリプト 仕入れ
	/// </summary>
	public const int  SCR_REVISE_PURCHASE	= 23;
	/// <summary>
	/// スクリプト ムード
	/// </summary>
	public const int  SCR_REVISE_ATMOSPHERE	= 24;
	/// <summary>
	/// スクリプト 最大客数
	/// </summary>
	public const int  SCR_REVISE_MAX_CUSTOMERS	= 25;
	/// <summary>
	/// スクリプト 購入アイテム数
	/// </summary>
	public const int  SCR_REVISE_BUY_ITEM_NUM	= 26;
	/// <summary>
	/// スクリプト 梱包テーブル
	/// </summary>
	public const int  SCR_REVISE_PACKING_RATIO	= 27;
	/// <summary>
	/// スクリプト スロット数変更
	/// </summary>
	public const int  SCR_SLOT_NUM	= 28;
	/// <summary>
	/// スクリプト 梱包ブーム
	/// </summary>
	public const int  SCR_PACKING_BOOM	= 29;
	/// <summary>
	/// スクリプト 任意に知名度UP
	/// </summary>
	public const int  SCR_POPULARITY	= 30;
	/// <summary>
	/// スクリプト 任意にメーターを伸ばす
	/// </summary>
	public const int  SCR_STATUS	= 31;
	/// <summary>
	/// スクリプト 宝箱の設定を速行わせる
	/// </summary>
	public const int  SCR_SETTERM_BOOM_SHOP	= 32;
	/// <summary>
	/// スクリプト 陳列棚の設定を速行わせる
	/// </summary>
	public const int  SCR_SETTERM_BOOM_CATEGORY	= 33;
	/// <summary>
	/// スクリプト 特殊
	/// </summary>
	public const int  SCR_SPECIAL	= 34;
	/// <summary>
	/// 終了 無限ループ OFF
	/// </summary>
	public const int  FLAG_INFINITY = 1;
	/// <summary>
	/// 優先度 設定
	/// </summary>
	public const int  FLAG_PRIORITY	= 2;

	//========================================================================
	//							変数
	//========================================================================
	/// <summary>
	/// LOD_ No
	/// </summary>
	public int no_;
	/// <summary>
	/// マップ番号
	/// </summary>
	public int map_;
	/// <summary>
	/// 名前
	/// </summary>
	public string name_;
	/// <summary>
	/// 種別
	/// </summary>
	public int type_;
	/// <summary>
	/// 捜索/達人比率 0-100
	/// </summary>
	public int ratio_;
	/// <summary>
	/// 重み
	/// </summary>
	public int weight_;
	/// <summary>
	/// 再起数
	/// </summary>
	public int recurrence_;
	/// <summary>
	/// 説明
	/// </summary>
	public string explain_;
	/// <summary>
	/// 条件
	/// </summary>
	public int[][] terms_;
	/// <summary>
	/// イベントスクリプト
	/// </summary>
	public int[][] events_;
	/// <summary>
	/// フラグ
	/// </summary>
	public int flag_;
	/// <summary>
	/// イベントアイテム
	/// </summary>
	public int bargainItem_;

	//========================================================================
	//							関数
	//========================================================================
	/// <summary>
	/// 初期化
	/// </summary>
	/// <param name="no"></param>
	/// <param name="src"></param>
	public SearchEvent( int  no, string  src ) {
		no_ = no;
		// Loading reads AppData's item table, so items must be loaded before any search event is
		// built.
		_load( src );
	}

	/// <summary>
	/// 読み込み
	/// </summary>
	/// <param name="src"></param>
	private void  _load( string  src ) {
		string[]  ds = StringUtil.Split( src, "\t" );

		int  c = 0;
		// -1 means no item of TYPE_ITEM is granted by this event's script.
		bargainItem_ = -1;
		// Column order: map, name, type, ratio, weight, recurrence, explanation, conditions, event
		// script, flag.
		map_			= java.lang.JInteger.ParseInt( ds[ c++ ] );
		name_			= ds[ c++ ];
		type_			= java.lang.JInteger.ParseInt( ds[ c++ ] );
		ratio_			= java.lang.JInteger.ParseInt( ds[ c++ ] );
		weight_			= java.lang.JInteger.ParseInt( ds[ c++ ] );
		recurrence_		= java.lang.JInteger.ParseInt( ds[ c++ ] );
		explain_		= ds[ c++ ];

		// Index 0 holds the condition list and index 1 the event script; both columns share the
		// ReadScript format.
		int[][][]  scr = new int[2][][];
		for ( int  i = 0 ; i < scr.Length ; i++ ) {
			//--------------
			// スクリプト
			//--------------
			scr[ i ] = ReadScript( ds[ c++ ] );
			//----------------
			// アイテム値取得
			//----------------
			if ( i == 1 ) {
				//------------
				// 取得
				//------------
				AppData  ad = AppData.GetInstance();
				// Only the event script (i == 1) is scanned. If several SCR_ITEM entries name
				// TYPE_ITEM items, the last one wins.
				for ( int  j = 0 ; j < scr[ i ].Length ; j++ ) {
					if ( scr[ i ][ j ][ 0 ] == SCR_ITEM ) {
						// The second value of an SCR_ITEM entry is used as an index into the item
						// table, so it must be a valid item number.
						data.Item  item = ad.itemData_[ scr[ i ][ j ][ 1 ] ];
						if ( item.type_ == data.Item.TYPE_ITEM ) {
							bargainItem_ = item.no_;
						}
					}
				}
			}
		}

		terms_	= scr[ 0 ];
		events_	= scr[ 1 ];

		// The flag is the column after the two scripts; it is read only once the loop has consumed
		// both.
		flag_			= java.lang.JInteger.ParseInt( ds[ c++ ] );
	}

	/// <summary>
	/// スクリプトの読み込み
	/// </summary>
	/// <param name="source"></param>
	/// <returns></returns>
	public static int[][] ReadScript( string  source ) {
		// Entries are separated by '&' and the values inside an entry by ','. Example: "0,5&4,100"
		// gives {{0,5},{4,100}}. Entries can have different lengths, so the result is jagged.
		string[]  ds = StringUtil.Split( source, "&" );
		int[][]  scr = new int[ ds.Length ][];
		for ( int  i = 0 ; i < ds.Length ; i++ ) {
			string[]  args = StringUtil.Split( ds[ i ], "," );
			scr[ i ] = new int[ args.Length ];
			for ( int  k = 0 ; k < args.Length ; k++ ) {
				// Every value must parse as an integer; how an empty or non-numeric value is
				// handled depends on JInteger.ParseInt.
				scr[ i ][ k ] = java.lang.JInteger.ParseInt( args[ k ] );
			}
		}
		return scr;
	}

	/// <summary>
	/// スクリプトの確認
	/// </summary>
	/// <param name="script">スクリプト</param>
	/// <param name="scrId">スクリプトを調べる値</param>
	/// <returns></returns>
	public static bool  CheckScript( int[][] script, int  scrId ) {
		// Only the first value of each entry, the command id, is compared; returns true on the
		// first match and false for an empty script.
		for ( int  i = 0 ; i < script.Length ; i++ ) {
			if ( script[ i ][ 0 ] == scrId ) {
				return true;
			}
		}
		return false;
	}
}


}
