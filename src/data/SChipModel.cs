using kairo.unity.util;


namespace data {


/// <summary>
/// 店内確認モデルデータ
/// </summary>
public class  SChipModel {
	//========================================================================
	//							定数
	//========================================================================
	/// <summary>
	/// フラグ 移動可能
	/// </summary>
	public const int  FLAG_MOVE		= 1;
	/// <summary>
	/// フラグ 基底
	/// </summary>
	public const int  FLAG_BOTTOM		= 2;

	//========================================================================
	//							変数
	//========================================================================
	/// <summary>
	/// 名前
	/// </summary>
	public string name_;
	/// <summary>
	/// 効果音
	/// </summary>
	public int seb_;
	/// <summary>
	/// 配置時の金額
	/// </summary>
	public int cost_;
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
	public SChipModel() {
	}

	/// <summary>
	/// 初期化
	/// </summary>
	/// <param name="src"></param>
	public SChipModel( string src ) {
		// Load runs in the constructor; the parameterless form leaves every field at its default.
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
		// Four required columns: name, sound effect, placement cost, flag.
		string[]  ds = StringUtil.Split( src, "\t" );

		name_		= ds[ c++ ];
		seb_		= java.lang.JInteger.ParseInt( ds[ c++ ] );
		cost_		= java.lang.JInteger.ParseInt( ds[ c++ ] );
		// The flag is a bit set tested against FLAG_MOVE and FLAG_BOTTOM.
		flag_		= java.lang.JInteger.ParseInt( ds[ c++ ] );
	}
}


}
