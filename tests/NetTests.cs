/*
 * Checks the support screen's upload and download by driving it with keys, then reading the server
 * folder under the save directory. A send leaves info.bin and save.bin there, and a receive reads
 * save.bin back. Payload rebuilds the expected upload bytes from record store 0 at the moment it
 * is called, so a test captures them before it changes those records. OpenSp and Pick move through
 * the screen's rows. The receive row is only reached in tests that set Config.DEBUG before the
 * screen is opened.
 */
using System;
using System.IO;
using System.Reflection;
using System.Text;
using kairo.common.cfg;
using kairo.unity.form;
using kairo.unity.io;
using kairo.unity.ui;
using kairo.unity.util;
using java.util;
using form;
using main;
using Xunit;

namespace tests
{
	public class NetTests : GameTest
	{
		/// <summary>
		/// Sends write into this folder and receives read save.bin from it, so tests plant or
		/// remove files here to steer the outcome.
		/// </summary>
		string Server(string f) { return Path.Combine(dir_, "server", f); }

		// Opens the support screen from a freshly shown title screen (its last row). Its rows:
		// interrupt 1, slot 1, interrupt 2, slot 2, all data, then (DEBUG) receive.
		void OpenSp()
		{
			Key("up", "fire");
			Assert.IsType<SpForm>(Top);
		}

		// Moves down n rows, confirms and answers yes, then runs until the form closes or a retry
		// is offered.
		void Pick(int n)
		{
			for (int i = 0; i < n; i++)
				Key("down");
			Key("fire", "fire");
			// The run ends when another form replaces the support screen, as after a finished
			// send, or when a SubForm is on top, as with the retry question; 600 is the limit
			// handed to RunUntil.
			RunUntil(() => !(Top is SpForm) || Top is SubForm, 600);
		}

		// The upload of command cmd: "save0", app type, cmd, then each record with its length.
		static byte[] Payload(int cmd, params int[] records)
		{
			// Layout: five ASCII bytes, a byte of app type and a byte of command, then for each
			// record a four-byte big-endian length followed by its bytes. A 300-byte record gets
			// 00 00 01 2C before it, and a cmd of -1 is written as 0xFF.
			MemoryStream ms = new MemoryStream();
			ms.Write(Encoding.ASCII.GetBytes("save0"));
			// Read on every call, so a test that changes Config.APPLI_TYPE must build its expected
			// bytes after the change.
			ms.WriteByte((byte)Config.APPLI_TYPE);
			ms.WriteByte((byte)cmd);
			foreach (int i in records)
			{
				byte[] r = RecordStore.ReadRecord(0, i);
				ms.Write(new byte[] { (byte)(r.Length >> 24), (byte)(r.Length >> 16), (byte)(r.Length >> 8), (byte)r.Length });
				ms.Write(r);
			}
			return ms.ToArray();
		}

		static byte[] AllRecords()
		{
			// The shape expected for the all-data upload and for the error report: command -1 with
			// records 0 to 4 of store 0, as they are now.
			return Payload(-1, 0, 1, 2, 3, 4);
		}

		[Fact]
		public void SendSlotOneUploadsTheRecordBehindItsHeader()
		{
			NewGame();
			// This amount appears on the title summary as 4,321元, which the checks below look for.
			Ap.save_.lngs[0] = 4321;
			// false writes slot 1, record 1 of store 0, which is what Payload(0, 1) rebuilds.
			Ap.SaveGame(false);
			Boot();
			OpenSp();
			Assert.Contains("我的小店", Screen);
			Assert.Contains("4,321元", Screen);
			Pick(1);
			Assert.Contains("非常感谢您的协助", out_.ToString());
			Assert.IsType<TitleForm>(Top);
			// info.bin names what was sent as save followed by the slot number.
			Assert.EndsWith("\nsave1", File.ReadAllText(Server("info.bin")));
			Assert.Equal(Payload(0, 1), File.ReadAllBytes(Server("save.bin")));
		}

		[Fact]
		public void SendAllDataUploadsEveryRecordAndThanks()
		{
			NewGame();
			// true makes the interrupt save, record 3, whose size the screen shows.
			Ap.SaveGame(true);
			Boot();
			// Set after Boot so the running system save holds it; the all-data send reports it as
			// err= in info.bin and then empties it.
			Ap.sysSave_.strs[6] = "旧错误";
			Ap.SaveSystem();
			// Taken before the send, which changes system string 6.
			byte[] all = AllRecords();
			OpenSp();
			// the interrupt save shows its own record's size; the empty slot 1 is not selectable
			Assert.Contains((RecordStore.ReadRecord(0, 3).Length + 1023) / 1024 + "k", Screen);
			Key("down", "fire");
			Assert.IsType<SpForm>(Top);
			// The cursor is already on row 1, so three more rows reach all data at row 4.
			Pick(3);
			Assert.Contains("非常感谢您的协助", out_.ToString());
			Assert.IsType<TitleForm>(Top);
			Assert.Equal(all, File.ReadAllBytes(Server("save.bin")));
			Assert.EndsWith("err=旧错误\nsystem", File.ReadAllText(Server("info.bin")));
			Assert.Equal("", Ap.sysSave_.strs[6]);
		}

		[Fact]
		public void SendTasksAreInfoThenNumberedChunksOf51200()
		{
			Boot();
			OpenSp();
			SpForm sp = (SpForm)Top;
			// The task list is private, so it is built and read through reflection without running
			// a send.
			BindingFlags nf = BindingFlags.NonPublic | BindingFlags.Instance;
			// 4 is the all-data row in the row order listed above OpenSp.
			typeof(SpForm).GetField("send_", nf).SetValue(sp, 4);
			typeof(SpForm).GetMethod("MakeSendDataTask", nf).Invoke(sp, null);
			Vector task = (Vector)typeof(SpForm).GetField("task_", nf).GetValue(sp);
			int total = AllRecords().Length;
			// One info task plus the upload cut into 51200-byte chunks, rounded up: 120000 bytes
			// gives 3 chunks, so 4 tasks.
			Assert.Equal((total + 51199) / 51200 + 1, task.Size());
			Assert.Equal(task.Size(), typeof(SpForm).GetField("taskMax_", nf).GetValue(sp));
			// Each task is an object array of bytes, a name and a number; name and number joined
			// give info0, then save0, save1 and so on.
			Assert.Equal("info0", "" + ((object[])task.ElementAt(0))[1] + ((object[])task.ElementAt(0))[2]);
			for (int i = 1; i < task.Size(); i++)
			{
				object[] t = (object[])task.ElementAt(i);
				Assert.Equal("save" + (i - 1), "" + t[1] + t[2]);
				// Every chunk is full except the last: 120000 bytes splits as 51200, 51200, 17600.
				Assert.Equal(Math.Min(51200, total - (i - 1) * 51200), ((byte[])t[0]).Length);
			}
		}

		[Fact]
		public void FailedSendOffersRetryThatResumesAtTheFirstUnsentChunk()
		{
			Boot();
			// the server cannot store the save: its file is a folder
			Directory.CreateDirectory(Server("save.bin"));
			OpenSp();
			Pick(4);
			Assert.IsType<SubForm>(Top);
			Assert.Contains("要重新尝试吗", Screen);
			// Removing the folder lets the retry succeed; info.bin is deleted so that its absence
			// afterwards shows the info task is not sent again.
			Directory.Delete(Server("save.bin"));
			File.Delete(Server("info.bin"));
			Key("fire");
			RunUntil(() => !(Top is SpForm), 600);
			Assert.Contains("非常感谢您的协助", out_.ToString());
			Assert.Equal(AllRecords(), File.ReadAllBytes(Server("save.bin")));
			Assert.False(File.Exists(Server("info.bin")));
		}

		[Fact]
		public void ReceiveRestoresSlotOneIntoTheEmptiedSlotAndTheGameContinues()
		{
			NewGame();
			Ap.save_.lngs[0] = 4321;
			Ap.SaveGame(false);
			// Kept to compare with what the receive writes back.
			byte[] saved = RecordStore.ReadRecord(0, 1);
			// Set before Boot so the support screen offers the receive row.
			Config.DEBUG = true;
			Boot();
			OpenSp();
			Pick(1);
			// delete slot 1 from the title screen
			Key("down", "fire", "down", "down", "fire", "left", "fire");
			// -1 marks slot 1's summary as empty.
			Assert.Equal(-1, Ap.sysSave_.ints[14]);
			// Reopens the support screen and wraps to its last row, receive.
			Key("up", "fire", "up");
			Assert.Contains("接收存档", Screen);
			Key("fire", "fire");
			RunUntil(() => !(Top is SpForm), 600);
			Assert.Contains("接收完成", out_.ToString());
			Assert.Equal(saved, RecordStore.ReadRecord(0, 1));
			// The slot summary is rebuilt from the received record, with the money kept as text.
			Assert.Equal("4321", Ap.sysSave_.strs[4]);
			Assert.Contains("4,321元", Screen);
			// continue it
			Key("down", "fire", "fire");
			Assert.IsType<GameForm>(Top);
			Assert.Equal(4321, Ap.save_.lngs[0]);
		}

		[Fact]
		public void ReceiveAllDataRestoresEveryRecordAndItsOwnSlotSummary()
		{
			Boot();
			Config.DEBUG = true;
			byte[][] saves = new byte[5][];
			for (int r = 1; r <= 4; r++)
			{
				// A default game whose year, ints[1], is the record number and whose shop name
				// differs per record, so each summary can be told apart.
				Property p = new Property(AppData.defSaveP_, AppData.defSaveI_, AppData.defSaveL_, AppData.defSaveS_, AppData.defSaveB_);
				p.ints[1] = r;
				p.strs[0] = "店" + r;
				RecordStore.WriteRecord(0, r, saves[r] = p.Save());
			}
			OpenSp();
			Pick(4);
			for (int r = 1; r <= 4; r++)
				RecordStore.WriteRecord(0, r, new byte[100352]);
			Key("fire", "up");
			Assert.Contains("接收存档", Screen);
			Key("fire", "fire");
			RunUntil(() => !(Top is SpForm), 600);
			Assert.Contains("接收完成", out_.ToString());
			// Parallel tables: slot 1 (date 14, name 2) comes from record 1, slot 2 (15, 3) from
			// record 2, and the two interrupt summaries from records 3 and 4.
			int[] date = { 14, AppData.SYSSAVEI_AUTO1_DATE, 15, AppData.SYSSAVEI_AUTO2_DATE };
			int[] name = { 2, AppData.SYSSAVES_AUTO1_NAME, 3, AppData.SYSSAVES_AUTO2_NAME };
			int[] record = { 1, 3, 2, 4 };
			for (int i = 0; i < 4; i++)
			{
				// A record with year r and otherwise default values gives a summary date of r *
				// 10000, e.g. 30000 for record 3.
				Assert.Equal(record[i] * 10000, Ap.sysSave_.ints[date[i]]);
				Assert.Equal("店" + record[i], Ap.sysSave_.strs[name[i]]);
				Assert.Equal(saves[record[i]], RecordStore.ReadRecord(0, record[i]));
			}
		}

		[Fact]
		public void ReceiveAllDataEmptiesTheRowsOfRecordsThatHoldNoGame()
		{
			NewGame();
			Ap.SaveGame(false);
			Config.DEBUG = true;
			Boot();
			OpenSp();
			// When this upload is made, slot 2 and interrupt 2 hold no game.
			Pick(4);
			// after the upload, a new game in slot 2, saved and interrupted
			Key("up", "up", "up", "fire");
			Assert.True(RunUntil(() => Top is GameForm));
			Ap.SaveGame(false);
			Ap.SaveGame(true);
			Boot();
			// Open the support screen, wrap to receive, choose it and answer yes.
			Key("up", "fire", "up", "fire", "fire");
			RunUntil(() => !(Top is SpForm), 600);
			Assert.Contains("接收完成", out_.ToString());
			// Slot 2 and the second interrupt summary are emptied because their received records
			// held no game, while slot 1 keeps its summary.
			Assert.Equal(-1, Ap.sysSave_.ints[15]);
			Assert.Equal(-1, Ap.sysSave_.ints[AppData.SYSSAVEI_AUTO2_DATE]);
			Assert.NotEqual(-1, Ap.sysSave_.ints[14]);
			// 存档2 is empty again: FIRE starts a new game in it
			Key("up", "up", "up", "fire");
			Assert.True(RunUntil(() => Top is GameForm));
		}

		// A pad of app type 0 packs its store's records, each with its int length.
		static int PadSize(int store)
		{
			RecordStore rs = RecordStore.OpenRecordStore(store);
			int size = 0;
			for (int i = 0; i < rs.GetNumRecords(); i++)
				size += 4 + rs.GetRecordSize(i);
			return size;
		}

		[Fact]
		public void AppTypeZeroSendsStoreZeroAsItsPadAndAnotherFolderReceivesTheGame()
		{
			// Config is static, so the app type stays 0 for this whole test and changes the
			// support screen's rows.
			Config.APPLI_TYPE = 0;
			NewGame();
			Ap.save_.lngs[0] = 4321;
			Ap.SaveGame(false);
			Boot();
			// rows: slot 1, slot 2, all data (pad 0), together (pads 0 and 1)
			OpenSp();
			Assert.Contains((PadSize(0) + 1023) / 1024 + "k", Screen);
			Assert.Contains((PadSize(0) + PadSize(1) + 1023) / 1024 + "k", Screen);
			// Row 2 sends pad 0.
			Pick(2);
			Assert.Contains("非常感谢您的协助", out_.ToString());
			string other = Path.Combine(dir_, "other");
			Directory.CreateDirectory(Path.Combine(other, "server"));
			File.Copy(Server("save.bin"), Path.Combine(other, "server", "save.bin"));
			// The copied upload sits in a fresh folder's server folder. Pointing GAME_SAVE_DIR
			// there makes the next Boot start with stores that only the receive can fill.
			Environment.SetEnvironmentVariable("GAME_SAVE_DIR", other);
			Config.DEBUG = true;
			Boot();
			Assert.DoesNotContain("4,321元", Screen);
			Key("up", "fire", "up", "fire", "fire");
			RunUntil(() => !(Top is SpForm), 600);
			Assert.Contains("接收完成", out_.ToString());
			Boot();
			Assert.Contains("4,321元", Screen);
			Key("fire", "fire");
			Assert.IsType<GameForm>(Top);
			Assert.Equal(4321, Ap.save_.lngs[0]);
		}

		[Fact]
		public void ReceiveWithNothingOnTheServerSaysSoAndStays()
		{
			Boot();
			Config.DEBUG = true;
			OpenSp();
			Key("up", "fire", "fire");
			// Stops on the message itself rather than on a form change, since the screen stays.
			RunUntil(() => out_.ToString().Contains("没有发现文件"), 600);
			Assert.IsType<SpForm>(Top);
			Assert.Contains("请选择要发送的内容", Screen);
		}

		[Fact]
		public void HashHeldAtABootErrorSendsTheErrorReportWithAllRecords()
		{
			Boot();
			// A one-byte record 0 in store 1 makes the next start fail while reading its data.
			RecordStore.WriteRecord(1, 0, new byte[] { 1 });
			Host.Start(new MainApp());
			// Key 1 << 11 is clicked on every step until the host reports it has ended.
			RunUntil(() => { Canvas.GetInstance().KeyClick(1 << 11); return Host.Ended; });
			Assert.Contains("读取失败", out_.ToString());
			// info.bin begins with its fixed lines, then an err= line holding the error text.
			Assert.StartsWith("dev=console\nver102\nerr=ERR[", File.ReadAllText(Server("info.bin")));
			Assert.Equal(AllRecords(), File.ReadAllBytes(Server("save.bin")));
			// The stored error is emptied once it has been sent.
			Assert.Equal("", Ap.sysSave_.strs[6]);
		}

		[Fact]
		public void ThirtiethStartAndEveryLaterOneEndInTheLicenceDialog()
		{
			Boot();
			// System int 5 is set to 1 and saved, so the next start reads it.
			Ap.sysSave_.ints[5] = 1;
			Ap.SaveSystem();
			string site = Config.URL_SITE;
			try
			{
				for (int n = 0; n < 2; n++)
				{
					bool title = false;
					Assert.True(Start(() => { title |= Top is TitleForm; return Host.Ended; }));
					Assert.False(title);
					Assert.Contains("无法确认使用许可", out_.ToString());
					Assert.Contains("[browser] " + AppData.SITE_URL, out_.ToString());
					// The counter is 0 or below after the refusal, so the next start is refused as
					// well.
					Assert.True(Ap.sysSave_.ints[5] <= 0);
					// Clears the captured output so the second pass checks only its own messages.
					out_.GetStringBuilder().Clear();
					// a site set under the support server is refused all the same
					Config.URL_SITE = Config.URL_SP + "&load=info.bin&size=1&x=";
				}
			}
			finally
			{
				// Config is shared by every test, so the site is restored even when an assertion
				// fails.
				Config.URL_SITE = site;
			}
		}
	}
}
