using System;
using kairo.unity.util;
using main;


namespace data {


/// <summary>
/// 企画データ
/// </summary>
public class  PlanData {
	//========================================================================
	//							定数
	//========================================================================
	/// <summary>
	/// 種別 基本
	/// </summary>
	public const int  TYPE_BASE			= 0;
	/// <summary>
	/// 種別 召喚
	/// </summary>
	public const int  TYPE_ORDER			= 1;
	/// <summary>
	/// 種別 鑑定
	/// </summary>
	public const int  TYPE_JUDGMENT		= 2;
	/// <summary>
	/// 種別 システム
	/// </summary>
	public const int  TYPE_SYSTEM			= 3;
	/// <summary>
	/// フラグ 最初から捜索可能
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
	/// 名前2
	/// </summary>
	public string name2_;
	/// <summary>
	/// 種別
	/// </summary>
	public int type_;
	/// <summary>
	/// 捜索値
	/// </summary>
	public int search_;
	/// <summary>
	/// 宝探し値
	/// </summary>
	public int treasure_;
	/// <summary>
	/// 告知値
	/// </summary>
	public int publicity_;
	/// <summary>
	/// 仕入れ値
	/// </summary>
	public int purchase_;
	/// <summary>
	/// 価格(1回店を開いた時の値段)
	/// </summary>
	public int price_;
	/// <summary>
	/// スマイル値
	/// </summary>
	public int smile_;
	/// <summary>
	/// （動作オートで実行される）アニメーション 0-1
	/// </summary>
	public int[] animation_;
	/// <summary>
	/// 説明
	/// </summary>
	public string explain_;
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
	public PlanData( int  no ) {
		no_ = no;
	}

	/// <summary>
	/// 初期化
	/// </summary>
	/// <param name="no"></param>
	/// <param name="src"></param>
	public PlanData( int  no, string  src ) {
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
		// Every column is required here, including the explanation and flag, so a short row cannot
		// be loaded.
		string[]  ds = StringUtil.Split( src, "\t" );

		name_		= ds[ c++ ];
		name2_		= ds[ c++ ];
		type_		= java.lang.JInteger.ParseInt( ds[ c++ ] );
		search_		= java.lang.JInteger.ParseInt( ds[ c++ ] );
		treasure_	= java.lang.JInteger.ParseInt( ds[ c++ ] );
		publicity_	= java.lang.JInteger.ParseInt( ds[ c++ ] );
		purchase_	= java.lang.JInteger.ParseInt( ds[ c++ ] );
		price_		= java.lang.JInteger.ParseInt( ds[ c++ ] );
		smile_		= java.lang.JInteger.ParseInt( ds[ c++ ] );
		// Animation ids are a comma list; its length sets the array length.
		string[]  anim = StringUtil.Split( ds[ c++ ], "," );
		animation_ = new int[ anim.Length ];
		for ( int  i = 0 ; i < animation_.Length ; i++ ) {
			animation_[ i ] = java.lang.JInteger.ParseInt( anim[ i ] );
		}
		explain_	= ds[ c++ ];
		flag_		= java.lang.JInteger.ParseInt( ds[ c++ ] );
	}

	/// <summary>
	/// 名前取得
	/// </summary>
	/// <returns></returns>
	public string  GetName( int judgItem ) {
		//------------
		// 鑑定
		//------------
		if (    type_
				==
				TYPE_JUDGMENT
		) {
			// -1 means no item is attached. Any other value indexes AppData's item table and must
			// be a valid item number.
			if ( judgItem != -1 ) {
				// For a judgment plan the unjudged item name is put in front, joined by "の", so
				// the name is "<unjudged name>の<plan name>".
				return AppData.GetInstance().itemData_[ judgItem ].unjudgeName_ + "の" + name_ ;
			}
		}
		// Plans of every other type ignore judgItem.
		return name_;
	}

	/// <summary>
	/// 名前2取得
	/// </summary>
	/// <returns></returns>
	public string  GetName2( int judgItem ) {
		//------------
		// 鑑定
		//------------
		if (    type_
				==
				TYPE_JUDGMENT
		) {
			if ( judgItem != -1 ) {
				// Same rule as GetName, but built from name2_.
				return AppData.GetInstance().itemData_[ judgItem ].unjudgeName_ + "の" + name2_ ;
			}
		}
		return name2_;
	}
}


}
