using kairo.unity.util;


namespace data {


/// <summary>
/// 陳列棚データ
/// </summary>
public class  RackData {
	//========================================================================
	//							定数
	//========================================================================
	/// <summary>
	/// 種別 商品陳列棚
	/// </summary>
	public const int  TYPE_COMMODITY	= 0;
	/// <summary>
	/// 種別 商品陳列棚(小型販売機隣)
	/// </summary>
	public const int  TYPE_VENDOR		= 1;
	/// <summary>
	/// 種別 商品陳列棚(屋台向け)
	/// </summary>
	public const int  TYPE_STALL		= 2;
	/// <summary>
	/// 種別 ゲーム機
	/// </summary>
	public const int  TYPE_GAME		= 3;
	/// <summary>
	/// 種別 ベンチ
	/// </summary>
	public const int  TYPE_BENCH		= 4;
	/// <summary>
	/// 種別 その他
	/// </summary>
	public const int  TYPE_ETC		= 5;
	/// <summary>
	/// フラグ
	/// </summary>
	public const int  FLAG_LIMITED		= 1;

	//========================================================================
	//							変数
	//========================================================================
	/// <summary>
	/// 名前
	/// </summary>
	public string name_;
	/// <summary>
	/// 種別
	/// </summary>
	public int type_;
	/// <summary>
	/// モデル
	/// </summary>
	public int model_;
	/// <summary>
	/// コリジョンフレーム数
	/// </summary>
	public int frame_;
	/// <summary>
	/// 導入コスト
	/// </summary>
	public int setupCost_;
	/// <summary>
	/// 維持費(１日/円)
	/// </summary>
	public int maintenance_;
	/// <summary>
	/// 説明
	/// </summary>
	public string explain_;
	/// <summary>
	/// パッシブスクリプト
	/// </summary>
	public int[][] passiveScript_;
	/// <summary>
	/// アクティブスクリプト
	/// </summary>
	public int[][] activeScript_;
	/// <summary>
	/// 来客可能率(%)
	/// </summary>
	public int comeRatio_;
	/// <summary>
	/// スマイル変化幅　最小
	/// </summary>
	public int smileMin_;
	/// <summary>
	/// スマイル変化幅　最大
	/// </summary>
	public int smileMax_;
	/// <summary>
	/// スマイル変化比率
	/// </summary>
	public int smileRatio_;
	/// <summary>
	/// フラグ
	/// </summary>
	public int flag_;

	//========================================================================
	//							関数
	//========================================================================
	/// <summary>
	/// 初期化
	/// </summary>
	public RackData() {
	}

	/// <summary>
	/// 初期化
	/// </summary>
	/// <param name="src"></param>
	public RackData( string src ) {
		// Load runs in the constructor; use the parameterless constructor to build an empty record
		// that is loaded later.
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
		// All fourteen columns are required and read by position; a short row cannot be loaded.
		string[]  ds = StringUtil.Split( src, "\t" );

		name_		= ds[ c++ ];
		type_		= java.lang.JInteger.ParseInt( ds[ c++ ] );
		model_		= java.lang.JInteger.ParseInt( ds[ c++ ] );
		frame_		= java.lang.JInteger.ParseInt( ds[ c++ ] );
		setupCost_	= java.lang.JInteger.ParseInt( ds[ c++ ] );
		maintenance_		= java.lang.JInteger.ParseInt( ds[ c++ ] );
		explain_	= ds[ c++ ];
		// The passive and active scripts sit in two adjacent columns and use the search event
		// script format.
		passiveScript_ = SearchEvent.ReadScript( ds[ c++ ] );
		activeScript_ = SearchEvent.ReadScript( ds[ c++ ] );
		// The fields after the scripts are read by position too, so an added script column would
		// shift all of them.
		comeRatio_	= java.lang.JInteger.ParseInt( ds[ c++ ] );
		smileMin_	= java.lang.JInteger.ParseInt( ds[ c++ ] );
		smileMax_	= java.lang.JInteger.ParseInt( ds[ c++ ] );
		smileRatio_	= java.lang.JInteger.ParseInt( ds[ c++ ] );
		flag_		= java.lang.JInteger.ParseInt( ds[ c++ ] );
	}
}


}
