using kairo.unity.util;


namespace data {


/// <summary>
/// カテゴリーデータ
/// </summary>
public class  Category {
	//========================================================================
	//							定数
	//========================================================================
	/// <summary>
	/// フラグ 最初から発見済み
	/// </summary>
	public const int  FLAG_INIT_FIND		= 1;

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
	/// アイコン
	/// </summary>
	public int icon_;
	/// <summary>
	/// レベルアップ時の販売価格上昇(%) [level-2]
	/// </summary>
	public int[] rankupPrice_;
	/// <summary>
	/// 次のレベルまでの経験値 [level-1] (0 = 最大レベル)
	/// </summary>
	public int[] levelExp_;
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
	/// <param name="no"></param>
	/// <param name="src"></param>
	public Category( int  no, string  src ) {
		no_ = no;
		_load( src );
	}

	/// <summary>
	/// 読み込み
	/// </summary>
	/// <param name="src"></param>
	private void  _load( string  src ) {
		string[]  ds = StringUtil.Split( src, "\t" );

		int  c = 0;
		// Column order: name, icon, price rises (csv), exp per level (csv), flag.
		name_			= ds[ c++ ];
		icon_			= java.lang.JInteger.ParseInt( ds[ c++ ] );
		rankupPrice_	= ReadInts( ds[ c++ ] );
		levelExp_		= ReadInts( ds[ c++ ] );
		flag_			= java.lang.JInteger.ParseInt( ds[ c++ ] );
	}

	/// <summary>
	/// カンマ区切りの数値列
	/// </summary>
	/// <param name="src"></param>
	private static int[]  ReadInts( string  src ) {
		string[]  vs = StringUtil.Split( src, "," );
		int[]  ret = new int[ vs.Length ];
		for ( int  i = 0 ; i < ret.Length ; i++ ) {
			ret[ i ] = java.lang.JInteger.ParseInt( vs[ i ] );
		}
		return  ret;
	}
}


}
