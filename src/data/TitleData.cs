using kairo.unity.util;


namespace data {


/// <summary>
/// 称号データ
/// </summary>
public class  TitleData {
	//========================================================================
	//							定数
	//========================================================================
	/// <summary>
	/// フラグ 最初から捜索可能
	/// </summary>
	public const int  FLAG_INIT_FIND		= 1;
	/// <summary>
	/// 条件 アイテム
	/// </summary>
	public const int  TERM_ITEM		= 0;
	/// <summary>
	/// 条件 カテゴリ
	/// </summary>
	public const int  TERM_CATEGORY	= 1;
	/// <summary>
	/// 条件 サービス
	/// </summary>
	public const int  TERM_SERVICE		= 2;
	/// <summary>
	/// 条件 売上金額
	/// </summary>
	public const int  TERM_SHOP		= 3;
	/// <summary>
	/// 条件 在庫金額
	/// </summary>
	public const int  TERM_STOCK		= 4;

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
	/// レベル
	/// </summary>
	public int level_;
	/// <summary>
	/// 条件
	/// </summary>
	public int[][] terms_;
	/// <summary>
	/// スクリプト
	/// </summary>
	public int[][] script_;
	/// <summary>
	/// 説明
	/// </summary>
	public string explain_;
	/// <summary>
	/// 催促メッセージ
	/// </summary>
	public string message_;
	/// <summary>
	/// 各フラグ
	/// </summary>
	public int flag_;

	//========================================================================
	//							関数
	//========================================================================
	/// <summary>
	/// 初期化
	/// </summary>
	/// <param name="no"></param>
	public TitleData( int  no ) {
		no_ = no;
	}

	/// <summary>
	/// 初期化
	/// </summary>
	/// <param name="no"></param>
	/// <param name="src"></param>
	public TitleData( int  no, string  src ) {
		no_ = no;
		// Load runs in the constructor, so a bad row fails the construction.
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
		// All seven columns are required, including the message and flag.
		string[]  ds = StringUtil.Split( src, "\t" );

		// The reset is overwritten two lines later, because the script column is always read here.
		script_ = null;
		name_			= ds[ c++ ];
		level_			= java.lang.JInteger.ParseInt( ds[ c++ ] );
		// The conditions use the script format, and each entry starts with one of the TERM_ values
		// defined in this class.
		terms_			= SearchEvent.ReadScript( ds[ c++ ] );
		script_			= SearchEvent.ReadScript( ds[ c++ ] );
		explain_		= ds[ c++ ];
		message_			= ds[ c++ ];
		flag_			= java.lang.JInteger.ParseInt( ds[ c++ ] );
	}
}


}
