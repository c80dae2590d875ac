using kairo.unity.util;


namespace data {


/// <summary>
/// イベントデータ (row = event id)
/// </summary>
public class  EventData {
	//========================================================================
	//							変数
	//========================================================================
	/// <summary>
	/// LOD_ No
	/// </summary>
	public int no_;
	/// <summary>
	/// 種別 (0 = 会話, 1 = イベントシーン)
	/// </summary>
	public int kind_;
	/// <summary>
	/// 会話のキャラクター
	/// </summary>
	public int chara_;
	/// <summary>
	/// シーンID (SubForm.EVENT_*)
	/// </summary>
	public int scene_;
	/// <summary>
	/// テキスト (ページはTAB区切り)
	/// </summary>
	public string text_;

	//========================================================================
	//							関数
	//========================================================================
	/// <summary>
	/// 初期化
	/// </summary>
	/// <param name="no"></param>
	/// <param name="src"></param>
	public EventData( int  no, string  src ) {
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
		// Column order: kind, character, scene, then one column per page.
		kind_			= java.lang.JInteger.ParseInt( ds[ c++ ] );
		chara_			= java.lang.JInteger.ParseInt( ds[ c++ ] );
		scene_			= java.lang.JInteger.ParseInt( ds[ c++ ] );
		// The pages are joined back with TAB; a row without pages has empty text.
		text_ = c < ds.Length ? string.Join( "\t", ds, c, ds.Length - c ) : string.Empty;
	}
}


}
