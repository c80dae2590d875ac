// Stand-in for the missing framework: the java.util porting layer.
using System;
using System.Collections.Generic;

namespace java.util
{
	public static class JTool
	{
		/// <summary>
		/// Builds a two-level jagged array T (e.g. int[][]) of dims[0] rows of dims[1]:
		/// MakeArray&lt;int[][]&gt;(4, 2).
		/// </summary>
		public static T MakeArray<T>(params int[] dims)
		{
			Type row = typeof(T).GetElementType();
			Array a = Array.CreateInstance(row, dims[0]);
			for (int i = 0; i < a.Length; i++)
				a.SetValue(Array.CreateInstance(row.GetElementType(), dims[1]), i);
			return (T)(object)a;
		}
	}

	public class Vector
	{
		private List<object> list_ = new List<object>();

		public Vector()
		{
		}

		public void AddElement(object o)
		{
			list_.Add(o);
		}

		public void Add(object o)
		{
			list_.Add(o);
		}

		public object ElementAt(int i)
		{
			return list_[i];
		}

		public int Size()
		{
			return list_.Count;
		}

		public void RemoveElementAt(int i)
		{
			list_.RemoveAt(i);
		}

		public void RemoveAllElements()
		{
			list_.Clear();
		}

		public void InsertElementAt(object o, int index)
		{
			list_.Insert(index, o);
		}

		public object FirstElement()
		{
			return list_[0];
		}

		/// <summary>
		/// Removes the first element equal to o.
		/// </summary>
		public void RemoveElement(object o)
		{
			list_.Remove(o);
		}
	}

	public class JDate
	{
		internal long millis_;

		public JDate(long millis)
		{
			millis_ = millis;
		}
	}

	/// <summary>
	/// Local time; MONTH is 0-based as in Java.
	/// </summary>
	public class JCalendar
	{
		public const int YEAR = 1, MONTH = 2, DATE = 5, HOUR_OF_DAY = 11, MINUTE = 12, SECOND = 13;

		private DateTime time_ = DateTime.Now;

		public static JCalendar GetInstance()
		{
			return new JCalendar();
		}

		public void SetTime(JDate d)
		{
			time_ = DateTimeOffset.FromUnixTimeMilliseconds(d.millis_).LocalDateTime;
		}

		public int Get(int field)
		{
			switch (field)
			{
				case YEAR: return time_.Year;
				case MONTH: return time_.Month - 1;
				case DATE: return time_.Day;
				case HOUR_OF_DAY: return time_.Hour;
				case MINUTE: return time_.Minute;
				case SECOND: return time_.Second;
			}
			throw new ArgumentException("field " + field);
		}
	}
}
