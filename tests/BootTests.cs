/*
 * Checks start-up end to end through the GameTest harness: the first start shows the loading text,
 * reaches the title screen, writes both record stores and leaves the loaded tables in their
 * expected shape; later starts reuse the system data; a broken data record ends the program and
 * empties its store. Three facts call the parsers (SearchEvent.ReadScript, Item, TMap.Load)
 * directly, without the frame loop. The town test still boots first, because it needs the loaded
 * town chip models.
 */
using System;
using System.IO;
using System.IO.Compression;
using System.Text;
using kairo.unity.ui;
using data;
using game;
using main;
using Xunit;

namespace tests
{
	public class BootTests : GameTest
	{
		[Fact]
		public void FreshBootShowsLoadingThenTitleWithTablesLoaded()
		{
			bool loading = false;
			// RunUntil calls the predicate before every frame and once more at the end, so loading
			// records whether the loading text showed on any frame before the title, not only on
			// the last one.
			Assert.True(Start(() => { loading |= Screen.Contains("游戏启动中"); return Top is form.TitleForm; }));
			Assert.True(loading);
			Assert.Contains(Ap.title_, Screen);
			// the title screen's view shows touch effects
			Assert.True(kairo.unity.surface.TouchEffectManager.GetInstance().HasSurface(surface.SurfaceManager.view_));
			// The first start leaves record files of both store 0 and store 1 in the save folder;
			// the broken-data test below depends on store 1 holding the data jar.
			Assert.True(File.Exists(Path.Combine(dir_, "rs0_0.bin")) && File.Exists(Path.Combine(dir_, "rs1_0.bin")));
			// titles_: one group per level-1 row, each headed by it
			int heads = 0;
			// Counting the level-1 rows gives the expected group count: rows at levels 1, 2, 3, 1,
			// 2 make two groups.
			foreach (TitleData t in Ap.titleAllList_)
				if (t.level_ == 1) heads++;
			Assert.Equal(heads, Ap.titles_.Length);
			// Inside a group, levels must run 1, 2, 3 with no gap, with the head first.
			foreach (TitleData[] group in Ap.titles_)
				for (int i = 0; i < group.Length; i++)
					Assert.Equal(i + 1, group[i].level_);
			// maps_: every map has cells, every real map its preview
			foreach (TMap m in Ap.maps_)
			{
				Assert.NotNull(m.cells_);
				// Ids below 100 are real maps whose preview has the id plus 100 (map 9, preview
				// 109); ids from 100 up are previews and need no preview.
				if (m.id_ < 100)
					Assert.Equal(m.id_ + 100, m.preview_.id_);
			}
			// goods are the contiguous type-0 rows
			Assert.Equal(0, Ap.itemData_[AppData.COMMODITY_START].type_);
			// Type-0 rows must fill exactly [COMMODITY_START, COMMODITY_START + COMMODITY_LENGTH):
			// a type-0 row outside that range, or any other type inside it, fails.
			for (int i = 0; i < Ap.itemData_.Length; i++)
				Assert.Equal(i >= AppData.COMMODITY_START && i < AppData.COMMODITY_START + AppData.COMMODITY_LENGTH, Ap.itemData_[i].type_ == 0);
		}

		[Fact]
		public void LaterStartsReuseSystemDataAndCountDown()
		{
			// Each Boot starts a new MainApp on the same save folder and reads the system record
			// saved by the start before it: ints[5] goes 29, then 28, while ints[0] stays 102.
			for (int n = 1; n <= 2; n++)
			{
				Boot();
				Assert.Equal(30 - n, Ap.sysSave_.ints[5]);
				Assert.Equal(102, Ap.sysSave_.ints[0]);
			}
		}

		[Fact]
		public void BrokenDataFileShowsErrorWipesStoreAndNextStartRefills()
		{
			Boot();
			// store 1 record 0 becomes a data jar whose categories.txt is broken
			MemoryStream ms = new MemoryStream();
			// leaveOpen true keeps ms usable after the archive is disposed, and the archive must
			// be disposed before ToArray so that its central directory gets written.
			using (ZipArchive zip = new ZipArchive(ms, ZipArchiveMode.Create, true))
			using (Stream s = zip.CreateEntry("categories.txt").Open())
			{
				byte[] b = Encoding.UTF8.GetBytes("坏\tx");
				s.Write(b, 0, b.Length);
			}
			// Overwrites record 0 of store 1, so the next start reads this jar instead of the one
			// the first Boot saved.
			kairo.unity.io.RecordStore.WriteRecord(1, 0, ms.ToArray());

			// The failed start ends the program after reporting the failure to the captured
			// output, then removes every store-1 file; the next Boot writes that store again.
			Assert.True(Start(() => Host.Ended));
			Assert.Contains("读取失败", out_.ToString());
			Assert.Empty(Directory.GetFiles(dir_, "rs1_*"));

			Boot();
			Assert.NotEmpty(Directory.GetFiles(dir_, "rs1_*"));
		}

		[Fact]
		public void ReadScriptSplitsEntriesAndValues()
		{
			// '&' separates entries and ',' separates the values inside one, giving the ragged
			// rows [0,5], [4,100,2] and [7]. 7 heads an entry and 5 occurs only in second place;
			// CheckScript answers true for the first and false for the second.
			int[][] s = SearchEvent.ReadScript("0,5&4,100,2&7");
			Assert.Equal(new int[] { 0, 5 }, s[0]);
			Assert.Equal(new int[] { 4, 100, 2 }, s[1]);
			Assert.Equal(new int[] { 7 }, s[2]);
			Assert.True(SearchEvent.CheckScript(s, 7));
			Assert.False(SearchEvent.CheckScript(s, 5));
		}

		[Fact]
		public void ItemPackingsArePairsWithEmptyOptionalColumns()
		{
			// TAB-separated fields: the 15th, "0,60,4,10,5", is read as pairs, so the odd trailing
			// 5 pairs with 0 and the fourth pair stays 0,0. The 16th gives initNum_ 7, the empty
			// 17th gives an empty explain_, and the 18th, "2,1", becomes script_[0].
			Item item = new Item(3, "甲\t乙\t0\t1\t10\t100\t60\t0\t1\t10\t13\t5\t20\t1\t0,60,4,10,5\t7\t\t2,1");
			Assert.Equal(new int[] { 0, 60 }, item.packings_[0]);
			Assert.Equal(new int[] { 4, 10 }, item.packings_[1]);
			Assert.Equal(new int[] { 5, 0 }, item.packings_[2]);
			Assert.Equal(new int[] { 0, 0 }, item.packings_[3]);
			Assert.Equal(7, item.initNum_);
			Assert.Equal("", item.explain_);
			Assert.Equal(new int[] { 2, 1 }, item.script_[0]);
		}

		[Fact]
		public void TownCellsAreOrderedRingByRingAroundTheShop()
		{
			Boot();
			// A cell is "model&value", and cells are joined with ':' row by row. Every cell uses
			// the first town chip model so it counts as real, except "-1&0", which leaves the
			// third cell, (2,0), empty.
			string c = Ap.townChipModels_[0].id_ + "&0";
			TMap map = new TMap(9, "109");
			// 3x3 with the shop in the middle and an empty cell at (2,0); the next ring adds nothing
			map.Load(string.Join(":", c, c, "-1&0", c, c, c, c, c, c), 3, 3, 1, 1);
			// cellsOrder_ holds [x, y] pairs with the shop (1,1) first. Nine cells minus the empty
			// (2,0) leave 8 entries, running (1,0), (2,1), ... and ending at (0,0).
			int[][] order = map.cellsOrder_;
			Assert.Equal(8, order.Length);
			Assert.Equal(new int[] { 1, 1 }, order[0]);
			Assert.Equal(new int[] { 1, 0 }, order[1]);
			Assert.Equal(new int[] { 2, 1 }, order[2]);
			Assert.Equal(new int[] { 0, 0 }, order[7]);
		}
	}
}
