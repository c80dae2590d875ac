/*
 * AppData: new game, save and load. A slot record starts with save_'s Property image (BootForm and
 * SpForm read the slot summaries from it); the rest of the game state follows: the town maps, the
 * shop map, the racks, the arrays, the handled goods and the people. The handled goods and Human
 * scripts are written as a count and then each int[] as a length and its ints.
 * Records of store 0: 1 + slot_ the game slots, 3 + slot_ the interrupt saves.
 */
using java.io;
using java.util;
using kairo.unity.io;
using kairo.unity.ui;
using kairo.unity.util;
using data;
using game;
using form;

namespace main
{
	public partial class AppData
	{
		/// <summary>
		/// The save slot of the game in play (0 or 1).
		/// </summary>
		public int slot_;

		/// <summary>
		/// sysSave_ indices of the slot summaries by record - 1: {date, name, money}.
		/// </summary>
		public static readonly int[][] SUMMARIES = {
			new int[] { 14, 2, 4 },
			new int[] { 15, 3, 5 },
			new int[] { SYSSAVEI_AUTO1_DATE, SYSSAVES_AUTO1_NAME, SYSSAVES_AUTO1_MONEY },
			new int[] { SYSSAVEI_AUTO2_DATE, SYSSAVES_AUTO2_NAME, SYSSAVES_AUTO2_MONEY },
		};

		/// <summary>
		/// The name of a new shop.
		/// </summary>
		public const string DEFAULT_SHOP_NAME = "我的小店";

		/// <summary>
		/// A new game in slot: the starting values (values.txt 0-2), what is found from the start,
		/// the goods of Item.initNum_ in stock, the shop of level 1 with the player at the register
		/// and no staff.
		/// </summary>
		public void NewGame(int slot)
		{
			slot_ = slot;
			save_ = new Property(defSaveP_, defSaveI_, defSaveL_, defSaveS_, defSaveB_);
			save_.lngs[0] = fixedValues_[0];
			save_.ints[11] = fixedValues_[1];
			save_.ints[18] = fixedValues_[2];
			save_.ints[14] = 1;
			save_.ints[16] = -1;
			save_.ints[20] = -1;
			save_.strs[0] = DEFAULT_SHOP_NAME;
			newFlg = false;

			NewArrays();
			for (int i = 0; i < categories_.Length; i++)
				findCategory_[i] = BitUtil.Check(categories_[i].flag_, Category.FLAG_INIT_FIND);
			for (int i = 0; i < planData_.Length; i++)
				findPlans_[i] = BitUtil.Check(planData_[i].flag_, PlanData.FLAG_INIT_FIND);
			for (int i = 0; i < rackData_.Length; i++)
				findRacks_[i] = !BitUtil.Check(rackData_[i].flag_, RackData.FLAG_LIMITED);
			for (int i = 0; i < characters_.Length; i++)
				employWorkers_[i] = BitUtil.Check(characters_[i].flag_, data.Character.FLAG_INIT_EMPLOY);
			for (int i = 0; i < titles_.Length; i++)
				titleLevel_[i] = BitUtil.Check(titles_[i][0].flag_, TitleData.FLAG_INIT_FIND) ? 0 : -1;
			for (int i = 0; i < maps_.Length; i++)
				maps_[i].Init();
			findMaps_[save_.ints[5]] = true;
			slots_ = new Vector();
			for (int i = 0; i < itemData_.Length; i++)
			{
				if (itemData_[i].initNum_ <= 0)
					continue;
				SetFindItem(i);
				slots_.AddElement(new int[] { i, itemData_[i].initNum_ });
				stocks_[i] = itemData_[i].initNum_;
			}

			customers_ = new Vector();
			shopkeepers_ = new Human[0];
			workers_ = new Human[][] { new Human[2], new Human[2] };
			player_ = new Human(Human.TYPE_PLAYER);
			// 店主はレジ (shop 0) の係
			player_.shopId_ = 0;
			// 設置済みの棚なし
			racks_ = new int[0][];
			LoadShop();
			LoadClerk();
		}

		/// <summary>
		/// Every per-item, per-category, per-rack, per-packing, per-job and per-event array and the
		/// counters, sized to their tables and empty. Categories start at level 1.
		/// </summary>
		private void NewArrays()
		{
			int items = itemData_.Length;
			findItems_ = new bool[items];
			stocks_ = new int[items];
			saleItemNum_ = new int[items];
			seasonSaleItem_ = new int[items];
			recordMonthlyItemProfit_ = new int[items];
			findCategory_ = new bool[categories_.Length];
			categoryExp_ = new int[categories_.Length];
			categoryLevel_ = new int[categories_.Length];
			for (int i = 0; i < categoryLevel_.Length; i++)
				categoryLevel_[i] = 1;
			categoryPurchase_ = new int[categories_.Length];
			revisePurchase_ = new int[categories_.Length];
			findRacks_ = new bool[rackData_.Length];
			recordTotalComeRackCount_ = new int[rackData_.Length];
			recordYearlyComeRackCount_ = new int[rackData_.Length];
			revisePackingRatio_ = new int[packings_.Length];
			revisePackingSkill_ = new int[packings_.Length];
			recordPackingCount_ = new int[packings_.Length];
			recordTotalComeShopJobCount_ = new int[jobs_.Length];
			findPlans_ = new bool[planData_.Length];
			findMaps_ = new bool[maps_.Length];
			employWorkers_ = new bool[characters_.Length];
			eventFlags_ = new bool[eventData_.Length];
			searchEventsState_ = new int[searchEvents_.Length];
			searchEventsCount_ = new int[searchEvents_.Length];
			reviseItemPrice_ = new int[items];
			titleLevel_ = new int[titles_.Length];
			titleMasterDay_ = new int[titles_.Length];
			recordReports_ = new long[3][][];
			for (int p = 0; p < recordReports_.Length; p++)
				recordReports_[p] = new long[][] { new long[8], new long[8] };
			seasonComeService_ = seasonComeShop_ = 0;
			recordMonthlyComeJob_ = recordMonthlyPackingCount_ = 0;
			recordTotalItemProfit_ = 0;
			saleCommodityNo_ = saleCommodityNum_ = saleCommodityPrice_ = saleCommodityWait_ = 0;
		}

		/// <summary>
		/// The player's sprites (store 1, record 7), loaded once.
		/// </summary>
		private void LoadClerk()
		{
			if (resClerk_ != null)
				return;
			resClerk_ = new ResourceManager(null, null, null, null, null, null, null);
			resClerk_.Load(RecordStore.ReadRecord(1, 7), 3);
		}

		/// <summary>
		/// Writes the game to its slot record (auto: its interrupt save) and refreshes the slot
		/// summary in sysSave_. Throws on failure.
		/// </summary>
		public void SaveGame(bool auto)
		{
			ByteListOutputStream os = new ByteListOutputStream();
			byte[] image = save_.Save();
			os.Write(image, 0, image.Length);
			for (int i = 0; i < maps_.Length; i++)
				maps_[i].Serialize(os);
			shopMap_.Serialize(os);
			StreamUtil.WriteInt(os, racks_.Length);
			for (int i = 0; i < racks_.Length; i++)
			{
				WriteInts(os, racks_[i]);
				WriteInts(os, rackStock_[i]);
			}
			foreach (bool[] a in new bool[][] { findItems_, findMaps_, findRacks_, findPlans_, findCategory_, employWorkers_, eventFlags_ })
				WriteInts(os, ToInts(a));
			foreach (int[] a in IntArrays())
				WriteInts(os, a);
			WriteInts(os, new int[] { seasonComeService_, seasonComeShop_, recordMonthlyComeJob_, recordMonthlyPackingCount_,
				saleCommodityNo_, saleCommodityNum_, saleCommodityPrice_, saleCommodityWait_, newFlg ? 1 : 0 });
			WriteLong(os, recordTotalItemProfit_);
			for (int p = 0; p < recordReports_.Length; p++)
				for (int io = 0; io < 2; io++)
					for (int row = 0; row < recordReports_[p][io].Length; row++)
						WriteLong(os, recordReports_[p][io][row]);
			SerializeScripts(os, slots_);
			WriteHuman(os, player_);
			StreamUtil.WriteInt(os, shopkeepers_.Length);
			foreach (Human h in shopkeepers_)
				WriteHuman(os, h);
			for (int g = 0; g < workers_.Length; g++)
				for (int s = 0; s < workers_[g].Length; s++)
					WriteHuman(os, workers_[g][s]);
			StreamUtil.WriteInt(os, customers_.Size());
			for (int i = 0; i < customers_.Size(); i++)
				WriteHuman(os, (Human)customers_.ElementAt(i));

			int record = (auto ? 3 : 1) + slot_;
			RecordStore.WriteRecord(0, record, os.ToByteArray(0, os.Size()));
			int[] sum = SUMMARIES[record - 1];
			sysSave_.ints[sum[0]] = save_.ints[1] * 100 * 100 + save_.ints[2] * 100 + save_.ints[3];
			sysSave_.strs[sum[1]] = save_.strs[0];
			sysSave_.strs[sum[2]] = save_.lngs[0].ToString();
			SaveSystem();
		}

		/// <summary>
		/// The exact inverse of SaveGame: restores the game of a record (1-2 slots, 3-4 interrupt
		/// saves); slot_ becomes its slot. Throws on a missing or broken record.
		/// </summary>
		public void LoadGame(int record)
		{
			byte[] data = RecordStore.ReadRecord(0, record);
			Property p = new Property(defSaveP_, defSaveI_, defSaveL_, defSaveS_, defSaveB_);
			p.Load(data);
			ByteArrayInputStream s = new ByteArrayInputStream(data);
			s.Skip(p.Save().Length);
			save_ = p;
			slot_ = (record - 1) % 2;
			for (int i = 0; i < maps_.Length; i++)
				maps_[i].Deserialize(s);
			shopMap_ = new SMap();
			shopMap_.Load(shopMapSource_[save_.ints[14] - 1]);
			shopMap_.Deserialize(s);
			racks_ = new int[StreamUtil.ReadInt(s)][];
			rackStock_ = new int[racks_.Length][];
			for (int i = 0; i < racks_.Length; i++)
			{
				racks_[i] = ReadInts(s);
				rackStock_[i] = ReadInts(s);
			}
			findItems_ = ReadBools(s);
			findMaps_ = ReadBools(s);
			findRacks_ = ReadBools(s);
			findPlans_ = ReadBools(s);
			findCategory_ = ReadBools(s);
			employWorkers_ = ReadBools(s);
			eventFlags_ = ReadBools(s);
			stocks_ = ReadInts(s);
			saleItemNum_ = ReadInts(s);
			seasonSaleItem_ = ReadInts(s);
			recordMonthlyItemProfit_ = ReadInts(s);
			categoryExp_ = ReadInts(s);
			categoryLevel_ = ReadInts(s);
			categoryPurchase_ = ReadInts(s);
			revisePurchase_ = ReadInts(s);
			recordTotalComeRackCount_ = ReadInts(s);
			recordYearlyComeRackCount_ = ReadInts(s);
			revisePackingRatio_ = ReadInts(s);
			revisePackingSkill_ = ReadInts(s);
			recordPackingCount_ = ReadInts(s);
			recordTotalComeShopJobCount_ = ReadInts(s);
			searchEventsState_ = ReadInts(s);
			titleLevel_ = ReadInts(s);
			titleMasterDay_ = ReadInts(s);
			searchEventsCount_ = ReadInts(s);
			reviseItemPrice_ = ReadInts(s);
			int[] v = ReadInts(s);
			seasonComeService_ = v[0];
			seasonComeShop_ = v[1];
			recordMonthlyComeJob_ = v[2];
			recordMonthlyPackingCount_ = v[3];
			saleCommodityNo_ = v[4];
			saleCommodityNum_ = v[5];
			saleCommodityPrice_ = v[6];
			saleCommodityWait_ = v[7];
			newFlg = v[8] == 1;
			recordTotalItemProfit_ = ReadLong(s);
			recordReports_ = new long[3][][];
			for (int i = 0; i < recordReports_.Length; i++)
			{
				recordReports_[i] = new long[][] { new long[8], new long[8] };
				for (int io = 0; io < 2; io++)
					for (int row = 0; row < recordReports_[i][io].Length; row++)
						recordReports_[i][io][row] = ReadLong(s);
			}
			slots_ = DeserializeScripts(s);
			player_ = ReadHuman(s);
			shopkeepers_ = new Human[StreamUtil.ReadInt(s)];
			for (int i = 0; i < shopkeepers_.Length; i++)
				shopkeepers_[i] = ReadHuman(s);
			workers_ = new Human[][] { new Human[2], new Human[2] };
			for (int g = 0; g < workers_.Length; g++)
				for (int n = 0; n < workers_[g].Length; n++)
					workers_[g][n] = ReadHuman(s);
			customers_ = new Vector();
			for (int i = StreamUtil.ReadInt(s); i > 0; i--)
				customers_.AddElement(ReadHuman(s));
			LoadClerk();
		}

		/// <summary>
		/// Empties a game slot: its record and its summary.
		/// </summary>
		public void DeleteGame(int slot)
		{
			RecordStore.WriteRecord(0, 1 + slot, new byte[0]);
			sysSave_.ints[SUMMARIES[slot][0]] = -1;
			sysSave_.strs[SUMMARIES[slot][1]] = "";
			sysSave_.strs[SUMMARIES[slot][2]] = "";
			SaveSystem();
		}

		// The int arrays of the save, in the order LoadGame reads them.
		private int[][] IntArrays()
		{
			return new int[][] { stocks_, saleItemNum_, seasonSaleItem_, recordMonthlyItemProfit_, categoryExp_,
				categoryLevel_, categoryPurchase_, revisePurchase_, recordTotalComeRackCount_, recordYearlyComeRackCount_,
				revisePackingRatio_, revisePackingSkill_, recordPackingCount_, recordTotalComeShopJobCount_,
				searchEventsState_, titleLevel_, titleMasterDay_, searchEventsCount_, reviseItemPrice_ };
		}

		private static int[] ToInts(bool[] a)
		{
			int[] v = new int[a.Length];
			for (int i = 0; i < a.Length; i++)
				v[i] = a[i] ? 1 : 0;
			return v;
		}

		private static void WriteInts(OutputStream os, int[] a)
		{
			StreamUtil.WriteInt(os, a.Length);
			for (int i = 0; i < a.Length; i++)
				StreamUtil.WriteInt(os, a[i]);
		}

		private static int[] ReadInts(InputStream s)
		{
			int[] a = new int[StreamUtil.ReadInt(s)];
			for (int i = 0; i < a.Length; i++)
				a[i] = StreamUtil.ReadInt(s);
			return a;
		}

		// A long as its high and low ints, as Property writes it.
		private static void WriteLong(OutputStream os, long v)
		{
			StreamUtil.WriteInt(os, (int)(v >> 32));
			StreamUtil.WriteInt(os, (int)v);
		}

		private static long ReadLong(InputStream s)
		{
			return ((long)StreamUtil.ReadInt(s) << 32) | (uint)StreamUtil.ReadInt(s);
		}

		private static bool[] ReadBools(InputStream s)
		{
			int[] v = ReadInts(s);
			bool[] a = new bool[v.Length];
			for (int i = 0; i < a.Length; i++)
				a[i] = v[i] == 1;
			return a;
		}

		// A person: type (-1 = none), character (-1 = none), then Human.Serialize. The
		// constructor gives what Deserialize leaves out (gender).
		private static void WriteHuman(OutputStream os, Human h)
		{
			StreamUtil.WriteInt(os, h == null ? -1 : h.type_);
			if (h == null)
				return;
			StreamUtil.WriteInt(os, h.characterIndex_);
			h.Serialize(os);
		}

		private Human ReadHuman(InputStream s)
		{
			int type = StreamUtil.ReadInt(s);
			if (type == -1)
				return null;
			int chara = StreamUtil.ReadInt(s);
			Human h = chara >= 0 ? new Human(type, characters_[chara]) : new Human(type);
			h.Deserialize(s);
			return h;
		}

		/// <summary>
		/// A Vector of int[] (a Human's script commands, the handled goods): the count, then each
		/// array's length and values.
		/// </summary>
		public void SerializeScripts(OutputStream os, Vector script)
		{
			StreamUtil.WriteInt(os, script.Size());
			for (int i = 0; i < script.Size(); i++)
				WriteInts(os, (int[])script.ElementAt(i));
		}

		/// <summary>
		/// The inverse of SerializeScripts: a new Vector of new int[] (commands keep counters in
		/// them).
		/// </summary>
		public Vector DeserializeScripts(InputStream s)
		{
			Vector script = new Vector();
			for (int i = StreamUtil.ReadInt(s); i > 0; i--)
				script.AddElement(ReadInts(s));
			return script;
		}
	}
}
