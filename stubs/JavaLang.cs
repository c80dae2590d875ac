// Stand-in for the missing framework: the java.lang porting layer (J-prefixed types, and StringEx
// for String's methods).
using System;
using System.Text;
using System.Threading;

namespace java.lang
{
	public class JInteger
	{
		private int value_;

		public JInteger(int v)
		{
			value_ = v;
		}

		public int IntValue()
		{
			return value_;
		}

		/// <summary>
		/// Java rules: an optional sign and ASCII digits only; "", spaces, "\r" and overflow throw.
		/// </summary>
		public static int ParseInt(string s)
		{
			return (int)Parse(s, int.MinValue, int.MaxValue);
		}

		// Accumulates negatively, as Java does, so the minimum value parses too.
		internal static long Parse(string s, long min, long max)
		{
			if (s == null || s.Length == 0)
				throw new FormatException("For input string: \"" + s + "\"");
			int i = 0;
			bool neg = false;
			if (s[0] == '-' || s[0] == '+')
			{
				neg = s[0] == '-';
				i = 1;
				if (s.Length == 1)
					throw new FormatException("For input string: \"" + s + "\"");
			}
			long limit = neg ? min : -max;
			long r = 0;
			for (; i < s.Length; i++)
			{
				int d = s[i] - '0';
				if (d < 0 || d > 9 || r < limit / 10)
					throw new FormatException("For input string: \"" + s + "\"");
				r *= 10;
				if (r < limit + d)
					throw new FormatException("For input string: \"" + s + "\"");
				r -= d;
			}
			return neg ? r : -r;
		}
	}

	public static class JLong
	{
		public static long ParseLong(string s)
		{
			return JInteger.Parse(s, long.MinValue, long.MaxValue);
		}
	}

	public static class JString
	{
		public static string ValueOf(int v)
		{
			return v.ToString();
		}

		public static string ValueOf(long v)
		{
			return v.ToString();
		}

		public static string ValueOf(string s)
		{
			return s ?? "null";
		}

		/// <summary>
		/// Decodes UTF-8 bytes.
		/// </summary>
		public static string New(byte[] b)
		{
			return Encoding.UTF8.GetString(b);
		}
	}

	public static class StringEx
	{
		public static int Length(string s)
		{
			return s.Length;
		}

		public static char CharAt(string s, int i)
		{
			return s[i];
		}

		/// <summary>
		/// Java substring(begin, end).
		/// </summary>
		public static string SubstringJ(string s, int begin, int end)
		{
			return s.Substring(begin, end - begin);
		}

		public static byte[] GetBytes(string s)
		{
			return Encoding.UTF8.GetBytes(s);
		}
	}

	public static class JMath
	{
		public static long Abs(long v)
		{
			return v < 0 ? -v : v;
		}
	}

	public static class JSystem
	{
		public static long CurrentTimeMillis()
		{
			return DateTimeOffset.UtcNow.ToUnixTimeMilliseconds();
		}

		public static void Arraycopy(Array src, int srcPos, Array dst, int dstPos, int len)
		{
			Array.Copy(src, srcPos, dst, dstPos, len);
		}
	}

	public interface JRunnable
	{
		void Run();
	}

	/// <summary>
	/// A background thread running r.Run().
	/// </summary>
	public class JThread
	{
		private JRunnable run_;

		public JThread(JRunnable r)
		{
			run_ = r;
		}

		public void Start()
		{
			Thread t = new Thread(run_.Run);
			t.IsBackground = true;
			t.Start();
		}

		public static void Sleep(long ms)
		{
			Thread.Sleep((int)ms);
		}
	}
}
