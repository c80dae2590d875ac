using main;

//## synonym: "マップ"

//マップの１升
namespace game
{
	/// <summary>
	/// One square of the map; openEffectFrame_ stays int.MaxValue until a chest effect time is set.
	/// </summary>
	public class TMapChip
	{
		///<summary>
		///アプリケーションデータクラス
		///</summary>
		public static AppData apdat_ = null;

		///<summary>
		///親マップ
		///</summary>
		public TMap map_ = null;

		///<summary>
		///マスのＸ位置
		///</summary>
		public int xi_ = 0;

		///<summary>
		///マスのＹ位置
		///</summary>
		public int yi_ = 0;

		///<summary>
		///ステージに手前に置かれているオブジェ
		///</summary>
		public int modelId_ = 0;

		///<summary>
		///画像データの参照位置
		///</summary>
		public int frame_ = 0;

		///<summary>
		///宝箱を見つけた
		///</summary>
		public bool found_ = false;

		///<summary>
		///宝箱が開くときのエフェクトを出す時刻
		///</summary>
		public int openEffectFrame_ = int.MaxValue;

		//## synonym: "マップチップ"

		///<summary>
		///コンストラクタ
		///</summary>
		public TMapChip(TMap map, int xi, int yi)
		{
			// Every constructed chip reassigns the shared static, so all chips see the same
			// AppData instance; the field is already non-null once any chip exists.
			apdat_ = AppData.GetInstance();
			map_ = map;
			xi_ = xi;
			yi_ = yi;
		}
	}
}
