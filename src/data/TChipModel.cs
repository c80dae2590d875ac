using kairo.unity.util;


namespace data {


/// <summary>
/// 捜索チップモデルデータ
/// </summary>
public class  TChipModel {
	//========================================================================
	//							定数
	//========================================================================
	/// <summary>
	/// フラグ 捜索表示
	/// </summary>
	public const int  FLAG_SEARCH		= 1;
	/// <summary>
	/// フラグ 告知表示
	/// </summary>
	public const int  FLAG_PUBLICITY		= 2;

	//========================================================================
	//							変数
	//========================================================================
	/// <summary>
	/// ID
	/// </summary>
	public int id_;
	/// <summary>
	/// 名前
	/// </summary>
	public string name_;
	/// <summary>
	/// 効果音
	/// </summary>
	public int seb_;
	/// <summary>
	/// フレーム
	/// </summary>
	public int[] frames_;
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
	public TChipModel() {
	}

	/// <summary>
	/// 初期化
	/// </summary>
	/// <param name="src"></param>
	public TChipModel( string src ) {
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
		// Unlike the other models, the id comes from the row's first column instead of being
		// passed in.
		string[]  ds = StringUtil.Split( src, "\t" );

		id_		= java.lang.JInteger.ParseInt( ds[ c++ ] );
		name_		= ds[ c++ ];
		seb_		= java.lang.JInteger.ParseInt( ds[ c++ ] );
		string  frames = ds[ c++ ];
		// An empty frame column gives a single frame 0 instead of an empty array, so frames_
		// always has at least one entry.
		if ( java.lang.StringEx.Length( frames ) == 0 ) {
			frames_ = new int[ 1 ];
		}
		else {
			// Otherwise the frames are a comma-separated list of integers.
			string[]  afr = StringUtil.Split( frames, "," );
			frames_ = new int[ afr.Length ];
			for ( int  i = 0 ; i < frames_.Length ; i++ ) {
				frames_[ i ] = java.lang.JInteger.ParseInt( afr[ i ] );
			}
		}
		// The flag is a bit set tested against FLAG_SEARCH and FLAG_PUBLICITY.
		flag_		= java.lang.JInteger.ParseInt( ds[ c++ ] );
	}
}


}
