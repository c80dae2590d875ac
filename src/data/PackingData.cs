using kairo.unity.util;


namespace data {


/// <summary>
/// 梱包アイテムデータ
/// </summary>
public class  PackingData {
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
	/// スマイル度最低ライン
	/// </summary>
	public int minSmile_;
	/// <summary>
	/// スマイル度最高ライン
	/// </summary>
	public int maxSmile_;
	/// <summary>
	/// 説明
	/// </summary>
	public string explain_;

	//========================================================================
	//							関数
	//========================================================================
	/// <summary>
	/// 初期化
	/// </summary>
	/// <param name="no"></param>
	public PackingData( int  no ) {
		no_ = no;
	}

	/// <summary>
	/// 初期化
	/// </summary>
	/// <param name="no"></param>
	/// <param name="src"></param>
	public PackingData( int  no, string  src ) {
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
		string[]  ds = StringUtil.Split( src, "\t" );

		// Columns are name, minimum smile, maximum smile, then an optional explanation.
		name_	= ds[ c++ ];
		minSmile_ = java.lang.JInteger.ParseInt( ds[ c++ ] );
		maxSmile_ = java.lang.JInteger.ParseInt( ds[ c++ ] );
		if (    c
				<
				ds.Length
		) {
			// Only set when the column is present; otherwise explain_ stays null.
			explain_		= ds[ c++ ];
		}
	}
}


}
