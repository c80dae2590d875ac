// Stand-in for the missing framework: kairo.unity.util (string, stream and bit helpers, language,
// log, the silent sound player).
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using java.io;
using kairo.unity.io;
using kairo.unity.sound;

namespace kairo.unity.util
{
	public static class StringUtil
	{
		/// <summary>
		/// Splits on sep and keeps every field, empty ones included (like String.Split).
		/// </summary>
		public static string[] Split(string src, string sep)
		{
			return src.Split(sep);
		}

		/// <summary>
		/// The lines of a jar entry (UTF-8), without "\r" and without trailing empty lines.
		/// </summary>
		public static string[] LoadStringArray(JarInflater jar, string name)
		{
			return Lines(jar.GetData(name));
		}

		internal static string[] Lines(byte[] data)
		{
			List<string> lines = new List<string>(Encoding.UTF8.GetString(data).Replace("\r", "").Split('\n'));
			while (lines.Count > 0 && lines[lines.Count - 1].Length == 0)
				lines.RemoveAt(lines.Count - 1);
			return lines.ToArray();
		}

		/// <summary>
		/// Replaces &lt;0&gt;, &lt;1&gt;, ... with the TAB-separated fields of args.
		/// </summary>
		public static string Replace(string text, string args)
		{
			string[] a = args.Split('\t');
			for (int i = 0; i < a.Length; i++)
				text = text.Replace("<" + i + ">", a[i]);
			return text;
		}

		public static string Replace(string text, string oldStr, string newStr)
		{
			return text.Replace(oldStr, newStr);
		}

		public static string FormatString(string s, int len)
		{
			return FormatString(s, len, ' ', true);
		}

		public static string FormatString(string s, int len, char pad)
		{
			return FormatString(s, len, pad, true);
		}

		/// <summary>
		/// Pads s with pad to len characters: on the left when left is true (right-aligned), else
		/// on the right. A longer s is kept whole.
		/// </summary>
		public static string FormatString(string s, int len, char pad, bool left)
		{
			return left ? s.PadLeft(len, pad) : s.PadRight(len, pad);
		}
	}

	/// <summary>
	/// Big-endian ints, sign-extended bytes, int-length-prefixed blocks and UTF-8 strings.
	/// </summary>
	public static class StreamUtil
	{
		public static void WriteInt(OutputStream os, int v)
		{
			os.Write(v >> 24);
			os.Write(v >> 16);
			os.Write(v >> 8);
			os.Write(v);
		}

		public static int ReadInt(InputStream s)
		{
			int v = 0;
			for (int i = 0; i < 4; i++)
				v = (v << 8) | Next(s);
			return v;
		}

		public static void WriteByte(OutputStream os, int v)
		{
			os.Write(v & 0xff);
		}

		public static int ReadByte(InputStream s)
		{
			return (sbyte)Next(s);
		}

		/// <summary>
		/// A UTF-8 block with its int length; null is written as length -1.
		/// </summary>
		public static void WriteString(OutputStream os, string s)
		{
			Write(os, s == null ? null : Encoding.UTF8.GetBytes(s), true);
		}

		public static string ReadString(InputStream s)
		{
			byte[] b = Read(s, true);
			return b == null ? null : Encoding.UTF8.GetString(b);
		}

		/// <summary>
		/// Reads to the end of the stream.
		/// </summary>
		public static byte[] Read(InputStream s)
		{
			List<byte> list = new List<byte>();
			int b;
			while ((b = s.Read()) != -1)
				list.Add((byte)b);
			return list.ToArray();
		}

		/// <summary>
		/// A block with its int length (every caller asks for the length).
		/// </summary>
		public static void Write(OutputStream os, byte[] data, bool withLength)
		{
			WriteInt(os, data == null ? -1 : data.Length);
			if (data != null)
				os.Write(data, 0, data.Length);
		}

		public static byte[] Read(InputStream s, bool withLength)
		{
			int len = ReadInt(s);
			if (len < 0)
				return null;
			byte[] b = new byte[len];
			for (int i = 0; i < len; i++)
				b[i] = (byte)Next(s);
			return b;
		}

		private static int Next(InputStream s)
		{
			int b = s.Read();
			if (b == -1)
				throw new EndOfStreamException();
			return b;
		}
	}

	public static class BitUtil
	{
		public static bool Check(int v, int bits)
		{
			return (v & bits) != 0;
		}

		public static int Off(int v, int bits)
		{
			return v & ~bits;
		}
	}

	/// <summary>
	/// The build's own text language is the native one: Japanese() is true, texts are not
	/// translated.
	/// </summary>
	public static class Language
	{
		public static bool Japanese()
		{
			return true;
		}

		public static bool English()
		{
			return false;
		}

		public static string TranslateText(string text, bool b)
		{
			return text;
		}
	}

	public static class Log
	{
		public static void Info(object msg)
		{
			Console.Error.WriteLine(msg);
		}
	}

	/// <summary>
	/// Silent: plays nothing.
	/// </summary>
	public class SoundPlayer
	{
		private static SoundPlayer instance_;

		public static SoundPlayer GetInstance()
		{
			if (instance_ == null)
				instance_ = new SoundPlayer();
			return instance_;
		}

		public void SetVolume(int channel, int vol)
		{
		}

		public void SetMute(int channel, bool mute)
		{
		}

		public void ReflectVolumeAndMute()
		{
		}

		public void Play(Sound s)
		{
		}
	}
}
