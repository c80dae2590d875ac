using kairo.unity.util;


namespace data {


/// <summary>
/// アイテムデータ
/// </summary>
public class  Item {
	//========================================================================
	//							定数
	//========================================================================
	/// <summary>
	/// 種別 商品
	/// </summary>
	public const int  TYPE_COMMODITY	= 0;
	/// <summary>
	/// 種別 アイテム
	/// </summary>
	public const int  TYPE_ITEM			= 1;
	/// <summary>
	/// 種別 その他
	/// </summary>
	public const int  TYPE_ETC			= 2;
	/// <summary>
	/// 種別 組み立て
	/// </summary>
	public const int  TYPE_BUILD		= 3;

	//========================================================================
	//							変数
	//========================================================================
	/// <summary>
	/// LOD_ No
	/// </summary>
	public int no_;
	/// <summary>
	/// 名前
	/// </summary>
	public string name_;
	/// <summary>
	/// 名前(未鑑定)
	/// </summary>
	public string unjudgeName_;
	/// <summary>
	/// 種別
	/// </summary>
	public int type_;
	/// <summary>
	/// カテゴリー
	/// </summary>
	public int category_;
	/// <summary>
	/// 陳列可能枚数
	/// </summary>
	public int rack_;
	/// <summary>
	/// 価格
	/// </summary>
	public int price_;
	/// <summary>
	/// 仕入れ価格
	/// </summary>
	public int purchasePrice_;
	/// <summary>
	/// 鑑定コスト
	/// </summary>
	public int judgeCost_;
	/// <summary>
	/// 仕入れ可能レベル
	/// </summary>
	public int level_;
	/// <summary>
	/// 仕入れ最低数
	/// </summary>
	public int purchase_;
	/// <summary>
	/// アイコン
	/// </summary>
	public int icon_;
	/// <summary>
	/// 最大購入数
	/// </summary>
	public int buyMax_;
	/// <summary>
	/// 価格修正率(%)
	/// </summary>
	public int reviseRatio_;
	/// <summary>
	/// 鑑定所要時間(分)
	/// </summary>
	public int judgTime_;
	/// <summary>
	/// 梱包パターン
	/// </summary>
	public int[][] packings_;
	/// <summary>
	/// 初期在庫数
	/// </summary>
	public int initNum_;
	/// <summary>
	/// 説明
	/// </summary>
	public string explain_;
	/// <summary>
	/// スクリプト
	/// </summary>
	public int[][] script_;

	//========================================================================
	//							関数
	//========================================================================
	/// <summary>
	/// 初期化
	/// </summary>
	/// <param name="no"></param>
	public Item( int  no ) {
		no_ = no;
	}

	/// <summary>
	/// 初期化
	/// </summary>
	/// <param name="no"></param>
	/// <param name="src"></param>
	public Item( int  no, string  src ) {
		// Load runs in the constructor, so a malformed row fails construction instead of leaving a
		// half-filled record.
		no_ = no;
		Load( src );
	}

	/// <summary>
	/// 読み込み
	/// </summary>
	/// <param name="src"></param>
	public void  Load( string  src ) {
		//-----------------
		// データ分解
		//-----------------
		int  c = 0;
		// Columns are read strictly by position through c; inserting or reordering a column in the
		// data shifts every field after it.
		string[]  ds = StringUtil.Split( src, "\t" );

		// Cleared first so that a row without the trailing script column leaves script_ null
		// rather than keeping a value from an earlier Load on the same object.
		script_ = null;
		name_			= ds[ c++ ];
		unjudgeName_	= ds[ c++ ];
		type_			= java.lang.JInteger.ParseInt( ds[ c++ ] );
		category_		= java.lang.JInteger.ParseInt( ds[ c++ ] );
		rack_			= java.lang.JInteger.ParseInt( ds[ c++ ] );
		price_			= java.lang.JInteger.ParseInt( ds[ c++ ] );
		purchasePrice_	= java.lang.JInteger.ParseInt( ds[ c++ ] );
		judgeCost_		= java.lang.JInteger.ParseInt( ds[ c++ ] );
		level_			= java.lang.JInteger.ParseInt( ds[ c++ ] );
		purchase_		= java.lang.JInteger.ParseInt( ds[ c++ ] );
		icon_			= java.lang.JInteger.ParseInt( ds[ c++ ] );
		buyMax_			= java.lang.JInteger.ParseInt( ds[ c++ ] );
		reviseRatio_	= java.lang.JInteger.ParseInt( ds[ c++ ] );
		judgTime_		= java.lang.JInteger.ParseInt( ds[ c++ ] );
		//------------
		// 梱包
		//------------
		string[]  pds = StringUtil.Split( ds[ c++ ], "," );
		// The packing table is always four pairs; the comma list fills it row-major, so "a,b,c,d"
		// gives packings_[0] = {a,b} and packings_[1] = {c,d}. More than eight values overrun the
		// table.
		packings_ = java.util.JTool.MakeArray<int[][]>( 4,2 );
		for ( int  i = 0 ; i < pds.Length ; i++ ) {
			// Unfilled slots stay zero, so a short list leaves the remaining pairs as 0,0.
			packings_[ i/2 ][ i%2 ] = java.lang.JInteger.ParseInt( pds[ i ] );
		}
		//-------------
		// 初期在庫数
		//-------------
		if (    c
				<
				ds.Length
		) {
			// Initial stock, explanation and script are optional trailing columns; each is read
			// only if the row is long enough, and an absent one keeps its previous value (zero,
			// null, or null for script_).
			initNum_ = java.lang.JInteger.ParseInt( ds[ c++ ] );
		}
		//-------------
		// 説明文
		//-------------
		if (    c
				<
				ds.Length
		) {
			explain_ = ds[ c++ ];
		}
		//-------------
		// スクリプト
		//-------------
		if (    c
				<
				ds.Length
		) {
			// The script uses the same '&'- and ','-separated format as search events.
			script_ = SearchEvent.ReadScript( ds[ c++ ] );
		}
	}
}


}
