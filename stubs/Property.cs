// Stand-in for the missing framework: kairo.unity.util.Property, a save record of ints, longs
// and strings with its byte image.
using System.IO;
using java.io;

namespace kairo.unity.util
{
	/// <summary>
	/// Image: "PROP", version, then each array as a count and its values (StreamUtil encoding),
	/// then a bytes block, always empty: the game's byte defaults are empty and it keeps no bytes.
	/// </summary>
	public class Property
	{
		public int[] ints;
		public long[] lngs;
		public string[] strs;

		private int version_;
		private int[] defI_;
		private long[] defL_;
		private string[] defS_;

		/// <summary>
		/// Copies the defaults.
		/// </summary>
		public Property(int version, int[] ints, long[] lngs, string[] strs, byte[] bytes)
		{
			version_ = version;
			defI_ = ints;
			defL_ = lngs;
			defS_ = strs;
			this.ints = (int[])defI_.Clone();
			this.lngs = (long[])defL_.Clone();
			this.strs = (string[])defS_.Clone();
		}

		public byte[] Save()
		{
			ByteListOutputStream os = new ByteListOutputStream();
			os.Write(new byte[] { (byte)'P', (byte)'R', (byte)'O', (byte)'P' }, 0, 4);
			StreamUtil.WriteInt(os, version_);
			StreamUtil.WriteInt(os, ints.Length);
			foreach (int v in ints)
				StreamUtil.WriteInt(os, v);
			StreamUtil.WriteInt(os, lngs.Length);
			foreach (long v in lngs)
			{
				StreamUtil.WriteInt(os, (int)(v >> 32));
				StreamUtil.WriteInt(os, (int)v);
			}
			StreamUtil.WriteInt(os, strs.Length);
			foreach (string s in strs)
				StreamUtil.WriteString(os, s);
			StreamUtil.Write(os, new byte[0], true);
			return os.ToByteArray(0, os.Size());
		}

		/// <summary>
		/// Reads an image from the start of data (trailing bytes ignored) over the defaults: values
		/// past the default lengths are dropped, missing ones keep their default. Throws on a bad
		/// image and then changes nothing.
		/// </summary>
		public void Load(byte[] data)
		{
			ByteArrayInputStream s = new ByteArrayInputStream(data);
			if (s.Read() != 'P' || s.Read() != 'R' || s.Read() != 'O' || s.Read() != 'P')
				throw new IOException("not a property image");
			StreamUtil.ReadInt(s);
			int[] ni = (int[])defI_.Clone();
			long[] nl = (long[])defL_.Clone();
			string[] ns = (string[])defS_.Clone();
			int n = StreamUtil.ReadInt(s);
			for (int i = 0; i < n; i++)
			{
				int v = StreamUtil.ReadInt(s);
				if (i < ni.Length)
					ni[i] = v;
			}
			n = StreamUtil.ReadInt(s);
			for (int i = 0; i < n; i++)
			{
				long v = ((long)StreamUtil.ReadInt(s) << 32) | (uint)StreamUtil.ReadInt(s);
				if (i < nl.Length)
					nl[i] = v;
			}
			n = StreamUtil.ReadInt(s);
			for (int i = 0; i < n; i++)
			{
				string v = StreamUtil.ReadString(s);
				if (i < ns.Length)
					ns[i] = v;
			}
			StreamUtil.Read(s, true);
			ints = ni;
			lngs = nl;
			strs = ns;
		}
	}
}
