// Stand-in for the missing framework: the java.io porting layer (byte streams read and written by
// kairo.unity.util.StreamUtil).
using System;
using System.Collections.Generic;

namespace java.io
{
	public abstract class InputStream
	{
		/// <summary>
		/// The next byte (0..255), or -1 at the end.
		/// </summary>
		public abstract int Read();

		public abstract long Skip(long n);

		public void Close()
		{
		}
	}

	public abstract class OutputStream
	{
		public abstract void Write(int b);

		public virtual void Write(byte[] b, int off, int len)
		{
			for (int i = 0; i < len; i++)
				Write(b[off + i]);
		}
	}

	public class ByteArrayInputStream : InputStream
	{
		private byte[] buf_;
		private int pos_;

		public ByteArrayInputStream(byte[] b)
		{
			buf_ = b;
		}

		public override int Read()
		{
			return pos_ < buf_.Length ? buf_[pos_++] : -1;
		}

		public override long Skip(long n)
		{
			long k = Math.Min(n, buf_.Length - pos_);
			pos_ += (int)k;
			return k;
		}
	}

	public class ByteListOutputStream : OutputStream
	{
		private List<byte> list_ = new List<byte>();

		public ByteListOutputStream()
		{
		}

		public override void Write(int b)
		{
			list_.Add((byte)b);
		}

		public int Size()
		{
			return list_.Count;
		}

		public byte[] ToByteArray(int offset, int len)
		{
			return list_.GetRange(offset, len).ToArray();
		}
	}
}
