using kairo.unity.util;


namespace data {


/// <summary>
/// キャラクターデータ
/// </summary>
public class  Character {
	//========================================================================
	//							定数
	//========================================================================
	/// <summary>
	/// フラグ 最初から雇用可能
	/// </summary>
	public const int  FLAG_INIT_EMPLOY		= 1;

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
	/// リソース (-1 = 立ち絵なし)
	/// </summary>
	public int resourceId_;
	/// <summary>
	/// 性別
	/// </summary>
	public int gender_;
	/// <summary>
	/// レベル
	/// </summary>
	public int level_;
	/// <summary>
	/// 月給
	/// </summary>
	public int cost_;
	/// <summary>
	/// 雇用費
	/// </summary>
	public int price_;
	/// <summary>
	/// 捜索力 / 最大
	/// </summary>
	public int searchPower_;
	public int searchPowerMax_;
	/// <summary>
	/// 仕入れ力 / 最大
	/// </summary>
	public int purchase_;
	public int purchaseMax_;
	/// <summary>
	/// 梱包力 / 最大
	/// </summary>
	public int packing_;
	public int packingMax_;
	/// <summary>
	/// 魅力 / 最大
	/// </summary>
	public int charm_;
	public int charmMax_;
	/// <summary>
	/// 紹介文
	/// </summary>
	public string introduction_;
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
	public Character( int  no, string  src ) {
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
		// Column order: name, resource, gender, level, cost, price, then each stat with its
		// maximum (search, purchase, packing, charm), introduction, flag.
		name_			= ds[ c++ ];
		resourceId_		= java.lang.JInteger.ParseInt( ds[ c++ ] );
		gender_			= java.lang.JInteger.ParseInt( ds[ c++ ] );
		level_			= java.lang.JInteger.ParseInt( ds[ c++ ] );
		cost_			= java.lang.JInteger.ParseInt( ds[ c++ ] );
		price_			= java.lang.JInteger.ParseInt( ds[ c++ ] );
		searchPower_	= java.lang.JInteger.ParseInt( ds[ c++ ] );
		searchPowerMax_	= java.lang.JInteger.ParseInt( ds[ c++ ] );
		purchase_		= java.lang.JInteger.ParseInt( ds[ c++ ] );
		purchaseMax_	= java.lang.JInteger.ParseInt( ds[ c++ ] );
		packing_		= java.lang.JInteger.ParseInt( ds[ c++ ] );
		packingMax_		= java.lang.JInteger.ParseInt( ds[ c++ ] );
		charm_			= java.lang.JInteger.ParseInt( ds[ c++ ] );
		charmMax_		= java.lang.JInteger.ParseInt( ds[ c++ ] );
		introduction_	= ds[ c++ ];
		flag_			= java.lang.JInteger.ParseInt( ds[ c++ ] );
	}
}


}
