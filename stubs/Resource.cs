// Stand-in for the missing engine: placeholder art and sound. A ResourceManager archive is a zip
// whose index entries give the counts: img.inf one int (images), seb.inf one line per seb with its
// frame count, snd.inf one int (sounds); a missing entry means 0 of that kind. Nothing is drawn or
// played.
using System.Text;
using kairo.unity.io;
using kairo.unity.sound;
using kairo.unity.util;

namespace kairo.unity.ui
{
	public class Image
	{
		public enum Format { FORMAT_PNG, FORMAT_JPEG }

		public static Format DEFAULT_FORMAT = Format.FORMAT_PNG;

		internal Image()
		{
		}
	}

	/// <summary>
	/// A sprite with its frame count (at least 1); it draws and animates nothing.
	/// </summary>
	public class Seb
	{
		private int frames_;

		internal Seb(int frames)
		{
			frames_ = frames;
		}

		public void Draw(Graphics g, int x, int y, Image[] imgs)
		{
		}

		public void Draw(Graphics g, int x, int y, Image[] imgs, int opt)
		{
		}

		public void DrawFrame(Graphics g, int x, int y, Image[] imgs, int frame)
		{
		}

		public void DrawFrame(Graphics g, int x, int y, Image[] imgs, int frame, int opt)
		{
		}

		public void Frame()
		{
		}

		public int GetMaxFrame()
		{
			return frames_;
		}
	}

	public class ResourceManager
	{
		public Seb[] seb = new Seb[0];
		public Image[] img = new Image[0];
		public Sound[] sound = new Sound[0];

		private string imgInf_, sebInf_, sndInf_;

		/// <summary>
		/// The names of the index entries; null = img.inf, seb.inf, snd.inf.
		/// </summary>
		public ResourceManager(string imgInf, string sebInf, string sndInf, string b, string c, string d, string e)
		{
			imgInf_ = imgInf ?? "img.inf";
			sebInf_ = sebInf ?? "seb.inf";
			sndInf_ = sndInf ?? "snd.inf";
		}

		public ResourceManager(string imgInf, string sebInf) : this(imgInf, sebInf, null, null, null, null, null)
		{
		}

		public void Load(byte[] archive, int flags)
		{
			Load(new JarInflater(archive), flags);
		}

		public void Load(JarInflater jar, int flags)
		{
			img = new Image[Count(jar, imgInf_)];
			for (int i = 0; i < img.Length; i++)
				img[i] = new Image();
			byte[] data = jar.Find(sebInf_);
			string[] lines = data == null ? new string[0] : StringUtil.Lines(data);
			seb = new Seb[lines.Length];
			for (int i = 0; i < seb.Length; i++)
				seb[i] = new Seb(java.lang.JInteger.ParseInt(lines[i].Trim()));
			sound = new Sound[Count(jar, sndInf_)];
			for (int i = 0; i < sound.Length; i++)
				sound[i] = new Sound();
		}

		/// <summary>
		/// Loads the bundled file res/&lt;name&gt; (Storage.Read).
		/// </summary>
		public void Load(string name, int flags)
		{
			Load(Storage.Read(3, false, name), flags);
		}

		public void Dispose()
		{
		}

		public void DrawSeb(Graphics g, int x, int y, int sebIndex)
		{
		}

		private static int Count(JarInflater jar, string name)
		{
			byte[] data = jar.Find(name);
			return data == null ? 0 : java.lang.JInteger.ParseInt(Encoding.UTF8.GetString(data).Trim());
		}
	}
}

namespace kairo.unity.sound
{
	/// <summary>
	/// A silent sound.
	/// </summary>
	public class Sound
	{
		internal Sound()
		{
		}

		public void SetLoop(int n)
		{
		}

		public void SetSoundType(int t)
		{
		}
	}
}
