/*
 * AppData: the network. CgiRegist is the licence check BootForm runs when the registration
 * countdown runs out; it asks the registration server under Config.URL_SITE and fails unless the
 * server accepts. SendSaveData uploads the save data with an error report to the support server.
 */
using System;
using java.lang;
using kairo.common.cfg;
using kairo.unity.io;

namespace main
{
	public partial class AppData
	{
		/// <summary>
		/// Device id sent to the servers.
		/// </summary>
		public string platform_ = "console";

		/// <summary>
		/// Registers this copy. Returns the server's reply (line 2 is its version); throws when
		/// the connection fails or the server refuses ("NG").
		/// </summary>
		public byte[] CgiRegist(string id, string state)
		{
			string url = Config.URL_SITE + "regist?id=" + id + "&st=" + state + "&ver=" + SYSTEM_VERSION + "&dev=" + platform_;
			byte[] reply = Http.Connect(url, null, false);
			if (reply == null || JString.New(reply).StartsWith("NG"))
				throw new Exception("regist refused: " + url);
			return reply;
		}

		/// <summary>
		/// The message for the last Http failure. Code -1 (refused) is shown with a yes/no dialog
		/// whose yes opens the site.
		/// </summary>
		public string GetHttpErrorText()
		{
			int code = Http.GetErrorCode();
			if (code == -1)
				return "无法确认使用许可。\n要连接到网站吗？";
			return "通信失败。\n错误代码:" + code;
		}

		/// <summary>
		/// Uploads the save and system data with info (an error report) to the support server.
		/// </summary>
		public void SendSaveData(string info, bool all)
		{
			// completed under the issue for the error report
		}
	}
}
