using kairo.unity.util;


namespace data {


/// <summary>
/// 仕事データ
/// </summary>
public class  Job {
	//========================================================================
	//							定数
	//========================================================================
	/// <summary>
	/// 相性 悪い
	/// </summary>
	public const int  AFFINITY_BAD		= 0;
	/// <summary>
	/// 相性 普通
	/// </summary>
	public const int  AFFINITY_NORMAL	= 1;
	/// <summary>
	/// 相性 良い
	/// </summary>
	public const int  AFFINITY_GOOD		= 2;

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
	/// リソース
	/// </summary>
	public int[] resourceId_;
	/// <summary>
	/// 相性
	/// </summary>
	public int[] affinity_;
	/// <summary>
	/// 相性番号
	/// </summary>
	public int[] affinitySort_;
	/// <summary>
	/// 得意梱包(比率)
	/// </summary>
	public int[] packings_;

	//========================================================================
	//							関数
	//========================================================================
	/// <summary>
	/// 初期化
	/// </summary>
	/// <param name="no"></param>
	public Job( int  no ) {
		no_ = no;
	}

	/// <summary>
	/// 初期化
	/// </summary>
	/// <param name="no"></param>
	/// <param name="src"></param>
	public Job( int  no, string  src ) {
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

		// Resource ids, affinities and packing ratios are each a comma list in their own column;
		// the three lists may differ in length.
		name_	= ds[ c++ ];
		var res  = StringUtil.Split( ds[ c++ ], "," );
		resourceId_ = new int[ res.Length ];
		for ( int  i = 0 ; i < res.Length ; i++ ) {
			resourceId_[ i ] = java.lang.JInteger.ParseInt( res[ i ] );
		}
		var handling = StringUtil.Split( ds[ c++ ], "," );
		affinity_ = new int[ handling.Length];
		for ( int  i = 0 ; i < affinity_.Length ; i++ ) {
			affinity_[ i ] = java.lang.JInteger.ParseInt( handling[ i ] );
		}
		var packing = StringUtil.Split( ds[ c++ ], "," );
		packings_ = new int[ packing.Length];
		for ( int  i = 0 ; i < packings_.Length ; i++ ) {
			packings_[ i ] = java.lang.JInteger.ParseInt( packing[ i ] );
		}

		//----------------
		// 相性情報ソート
		//----------------
		affinitySort_ = new int[ affinity_.Length ];
		for ( int  i = 0 ; i < affinitySort_.Length ; i++ ) {
			affinitySort_[ i ] = i;
		}
		// Bubble sort with a strict '>' swap, so indices with equal affinity keep their ascending
		// order. Example: affinity {1,2,0,2} gives {1,3,0,2}.
		for ( int  i = 0 ; i < affinitySort_.Length-1 ; i++ ) {
			for ( int  j = affinitySort_.Length-1 ; j > i ; j-- ) {
				if (    affinity_[ affinitySort_[ j ] ]
						>
						affinity_[ affinitySort_[ j - 1 ] ]
				) {
					var  t = affinitySort_[ j ];
					affinitySort_[ j ] = affinitySort_[ j - 1 ];
					affinitySort_[ j - 1 ] = t;
				}
			}
		}
	}
}


}
