// Stand-in for the missing framework: kairo.unity.io (record stores and scratch pads as files in
// the save folder, on app type 0 the pads as the stores, bundled files, zip jars).
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using java.io;
using kairo.common.cfg;
using kairo.unity.util;

namespace kairo.unity.io
{
	internal static class SaveDir
	{
		/// <summary>
		/// GAME_SAVE_DIR (read at every call), else "save" in the working folder; created when absent.
		/// </summary>
		internal static string Get()
		{
			string dir = Environment.GetEnvironmentVariable("GAME_SAVE_DIR");
			if (string.IsNullOrEmpty(dir))
				dir = "save";
			Directory.CreateDirectory(dir);
			return dir;
		}
	}

	/// <summary>
	/// One file per record: &lt;save folder&gt;/rs&lt;store&gt;_&lt;record&gt;.bin, records 0, 1, 2, ...
	/// A record holds exactly the bytes last written (AddRecord(size) writes size zero bytes).
	/// Store 1 is filled from res/ when it is opened or read with no records.
	/// </summary>
	public class RecordStore
	{
		private int store_;

		private RecordStore(int store)
		{
			store_ = store;
		}

		private static string File_(int store, int record)
		{
			return Path.Combine(SaveDir.Get(), "rs" + store + "_" + record + ".bin");
		}

		/// <summary>
		/// Creates the save folder and starts store 0 afresh (its old records are removed).
		/// </summary>
		public static void CreateRecordStore()
		{
			new RecordStore(0).RemoveAllRecord();
		}

		public static RecordStore OpenRecordStore(int storeId)
		{
			RecordStore rs = new RecordStore(storeId);
			if (storeId == 1 && rs.GetNumRecords() == 0)
				rs.Fill();
			return rs;
		}

		public static byte[] ReadRecord(int storeId, int recordId)
		{
			return OpenRecordStore(storeId).ReadRecord(recordId);
		}

		public static void WriteRecord(int storeId, int recordId, byte[] data)
		{
			OpenRecordStore(storeId).WriteRecord(recordId, data);
		}

		public void AddRecord(int size)
		{
			System.IO.File.WriteAllBytes(File_(store_, GetNumRecords()), new byte[size]);
		}

		public byte[] ReadRecord(int recordId)
		{
			return System.IO.File.ReadAllBytes(Existing(recordId));
		}

		public void WriteRecord(int recordId, byte[] data)
		{
			System.IO.File.WriteAllBytes(Existing(recordId), data);
		}

		public int GetRecordSize(int recordId)
		{
			return (int)new FileInfo(Existing(recordId)).Length;
		}

		public int GetNumRecords()
		{
			int n = 0;
			while (System.IO.File.Exists(File_(store_, n)))
				n++;
			return n;
		}

		public void RemoveAllRecord()
		{
			for (int i = GetNumRecords() - 1; i >= 0; i--)
				System.IO.File.Delete(File_(store_, i));
		}

		public void CloseRecordStore()
		{
		}

		private string Existing(int recordId)
		{
			string f = File_(store_, recordId);
			if (!System.IO.File.Exists(f))
				throw new IOException("record " + store_ + "/" + recordId + " does not exist");
			return f;
		}

		// Record 0 = zip of res/data/*, 1 = zip of res/jar/*, N = zip of res/rec<N>/* (N = 2..12);
		// an absent folder gives an empty record.
		private void Fill()
		{
			for (int n = 0; n <= 12; n++)
			{
				string dir = Path.Combine(AppContext.BaseDirectory, "res", n == 0 ? "data" : n == 1 ? "jar" : "rec" + n);
				System.IO.File.WriteAllBytes(File_(store_, n), Directory.Exists(dir) ? Storage.Zip(dir) : new byte[0]);
			}
		}
	}

	/// <summary>
	/// Scratch pad n is the file &lt;save folder&gt;/sp&lt;n&gt;.bin. On app type 0 it is record store n,
	/// as that kind of phone keeps it: the pad's image is each record as a block with its length
	/// (StreamUtil), and writing an image writes its records back as the whole store.
	/// </summary>
	public static class ScratchPad
	{
		private static string File_(int pad)
		{
			return Path.Combine(SaveDir.Get(), "sp" + pad + ".bin");
		}

		public static int GetSPSize(int pad)
		{
			if (Config.APPLI_TYPE == 0)
				return Image(pad).Length;
			string f = File_(pad);
			return System.IO.File.Exists(f) ? (int)new FileInfo(f).Length : 0;
		}

		public static byte[] ReadByteArray(int pad, int offset, int len)
		{
			byte[] all = Config.APPLI_TYPE == 0 ? Image(pad) : System.IO.File.ReadAllBytes(File_(pad));
			byte[] b = new byte[len];
			Array.Copy(all, offset, b, 0, len);
			return b;
		}

		public static void WriteByteArray(int pad, int offset, byte[] data)
		{
			if (Config.APPLI_TYPE == 0)
			{
				WriteImage(pad, offset, data);
				return;
			}
			using (FileStream fs = new FileStream(File_(pad), FileMode.OpenOrCreate))
			{
				fs.Position = offset;
				fs.Write(data, 0, data.Length);
			}
		}

		// Store pad's records packed in one image, each a block with its length (StreamUtil).
		private static byte[] Image(int pad)
		{
			RecordStore rs = RecordStore.OpenRecordStore(pad);
			ByteListOutputStream os = new ByteListOutputStream();
			for (int i = 0; i < rs.GetNumRecords(); i++)
				StreamUtil.Write(os, rs.ReadRecord(i), true);
			return os.ToByteArray(0, os.Size());
		}

		// The image's first offset bytes and then data (the image ends with data) become the whole
		// store; an image that does not unpack throws before the store is touched.
		private static void WriteImage(int pad, int offset, byte[] data)
		{
			byte[] image = Image(pad);
			Array.Resize(ref image, offset + data.Length);
			Array.Copy(data, 0, image, offset, data.Length);
			ByteArrayInputStream s = new ByteArrayInputStream(image);
			List<byte[]> records = new List<byte[]>();
			for (int pos = 0; pos < image.Length; )
			{
				byte[] record = StreamUtil.Read(s, true);
				records.Add(record);
				pos += 4 + record.Length;
			}
			RecordStore rs = RecordStore.OpenRecordStore(pad);
			rs.RemoveAllRecord();
			for (int i = 0; i < records.Count; i++)
			{
				rs.AddRecord(0);
				rs.WriteRecord(i, records[i]);
			}
		}
	}

	public static class Storage
	{
		/// <summary>
		/// The bundled file &lt;app folder&gt;/res/&lt;name&gt;; a folder is read as a zip of its files.
		/// </summary>
		public static byte[] Read(int kind, bool flag, string name)
		{
			string path = Path.Combine(AppContext.BaseDirectory, "res", name);
			if (Directory.Exists(path))
				return Zip(path);
			return System.IO.File.ReadAllBytes(path);
		}

		// A zip of the files directly in dir, entry = file name.
		internal static byte[] Zip(string dir)
		{
			MemoryStream ms = new MemoryStream();
			using (ZipArchive zip = new ZipArchive(ms, ZipArchiveMode.Create, true))
			{
				string[] files = Directory.GetFiles(dir);
				Array.Sort(files, StringComparer.Ordinal);
				foreach (string f in files)
				{
					using (Stream s = zip.CreateEntry(Path.GetFileName(f)).Open())
					{
						byte[] b = System.IO.File.ReadAllBytes(f);
						s.Write(b, 0, b.Length);
					}
				}
			}
			return ms.ToArray();
		}
	}

	/// <summary>
	/// A zip archive held in memory; an empty byte array is an empty jar.
	/// </summary>
	public class JarInflater
	{
		private Dictionary<string, byte[]> entries_ = new Dictionary<string, byte[]>();

		public JarInflater(byte[] jar)
		{
			if (jar.Length == 0)
				return;
			using (ZipArchive zip = new ZipArchive(new MemoryStream(jar), ZipArchiveMode.Read))
			{
				foreach (ZipArchiveEntry e in zip.Entries)
				{
					MemoryStream ms = new MemoryStream();
					using (Stream s = e.Open())
						s.CopyTo(ms);
					entries_[e.FullName] = ms.ToArray();
				}
			}
		}

		public InputStream GetInputStream(string entry)
		{
			return new ByteArrayInputStream(GetData(entry));
		}

		public byte[] GetData(string entry)
		{
			byte[] b = Find(entry);
			if (b == null)
				throw new FileNotFoundException("no jar entry " + entry);
			return b;
		}

		internal byte[] Find(string entry)
		{
			byte[] b;
			return entries_.TryGetValue(entry, out b) ? b : null;
		}

		public void Close()
		{
		}
	}

	public class ConnectionException : Exception
	{
		private int status_;

		public ConnectionException(int status, string message) : base(message)
		{
			status_ = status;
		}

		public int GetStatus()
		{
			return status_;
		}
	}
}
