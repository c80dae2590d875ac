// Stand-in for the missing framework: kairo.unity.io.Http, in-process, no sockets. URLs under
// Config.URL_SP go to the support-server stand-in below; every other URL is refused.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using kairo.common.cfg;

namespace kairo.unity.io
{
	public static class Http
	{
		private static string errorUrl_;
		private static int errorCode_;

		/// <summary>
		/// A refused URL sets the error state (code -1, the url) and throws ConnectionException; a
		/// successful call clears it. A URL under Config.URL_SITE (the site and its licence server)
		/// is refused even when it also lies under URL_SP.
		/// </summary>
		public static byte[] Connect(string url, byte[] body, bool post)
		{
			if (!url.StartsWith(Config.URL_SP) || url.StartsWith(Config.URL_SITE))
			{
				errorUrl_ = url;
				errorCode_ = -1;
				throw new ConnectionException(-1, "connection refused: " + url);
			}
			byte[] reply = SupportServer.Answer(url, body, post);
			Reset();
			return reply;
		}

		public static string GetErrorUrl()
		{
			return errorUrl_;
		}

		public static int GetErrorCode()
		{
			return errorCode_;
		}

		internal static void Reset()
		{
			errorUrl_ = null;
			errorCode_ = 0;
		}
	}

	/// <summary>
	/// Files under &lt;save folder&gt;/server/. An upload (post, file=F, index=I) writes its body
	/// into server/F.bin at I × 51200 (index 0 starts the file afresh) and answers "OK", so the
	/// "save" chunks make server/save.bin. A download (load=NAME) answers its size in ASCII for
	/// size=1 ("0" when absent) and the bytes [pos, pos+len) for pos/len; anything else "NG".
	/// </summary>
	internal static class SupportServer
	{
		private const int CHUNK = 51200;

		internal static byte[] Answer(string url, byte[] body, bool post)
		{
			Dictionary<string, string> q = new Dictionary<string, string>();
			foreach (string p in url.Substring(url.IndexOf('?') + 1).Split('&'))
			{
				int i = p.IndexOf('=');
				if (i != -1)
					q[p.Substring(0, i)] = p.Substring(i + 1);
			}
			string dir = Path.Combine(SaveDir.Get(), "server");
			Directory.CreateDirectory(dir);
			if (post && q.ContainsKey("file") && q.ContainsKey("index"))
			{
				int index = java.lang.JInteger.ParseInt(q["index"]);
				string f = Path.Combine(dir, Path.GetFileName(q["file"]) + ".bin");
				using (FileStream fs = new FileStream(f, index == 0 ? FileMode.Create : FileMode.OpenOrCreate))
				{
					fs.Position = (long)index * CHUNK;
					fs.Write(body, 0, body.Length);
				}
				return Encoding.ASCII.GetBytes("OK");
			}
			if (!post && q.ContainsKey("load"))
			{
				string f = Path.Combine(dir, Path.GetFileName(q["load"]));
				if (q.ContainsKey("size"))
					return Encoding.ASCII.GetBytes(File.Exists(f) ? new FileInfo(f).Length.ToString() : "0");
				if (q.ContainsKey("pos") && q.ContainsKey("len") && File.Exists(f))
				{
					byte[] all = File.ReadAllBytes(f);
					int pos = java.lang.JInteger.ParseInt(q["pos"]);
					int len = Math.Min(java.lang.JInteger.ParseInt(q["len"]), all.Length - pos);
					byte[] b = new byte[Math.Max(len, 0)];
					Array.Copy(all, pos, b, 0, b.Length);
					return b;
				}
			}
			return Encoding.ASCII.GetBytes("NG");
		}
	}
}
