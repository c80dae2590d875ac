/*
 * AppData: the network. CgiRegist is the licence check BootForm runs when the registration
 * countdown runs out; it asks the registration server under Config.URL_SITE and fails unless the
 * server accepts. SendSaveData uploads the save data with an error report to the support server.
 */
using System;
using java.io;
using java.lang;
using kairo.common.cfg;
using kairo.unity.io;
using kairo.unity.util;

namespace main
{
	public partial class AppData
	{
		/// <summary>
		/// Device id sent to the servers.
		/// </summary>
		public string platform_ = "console";

		// The size of one uploaded "save" chunk, as SpForm cuts them.
		private const int SEND_CHUNK = 51200;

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
		/// Uploads info (an error report) to the support server as SpForm sends: the info chunk,
		/// then with all every record of store 0 in "save" chunks, as "send all data" does. The
		/// report is kept as the system data's error text until a send goes through.
		/// </summary>
		public void SendSaveData(string info, bool all)
		{
			string url = Config.URL_SP + "&ver=" + SYSTEM_VERSION;
			sysSave_.strs[6] = info;
			try
			{
				Http.Connect(url + "&file=info&index=0", StringEx.GetBytes("dev=" + platform_ + "\nver" + SYSTEM_VERSION + "\nerr=" + info + "\n" + (all ? "system" : "error")), true);
				if (all)
				{
					ByteListOutputStream blos = new ByteListOutputStream();
					foreach (char c in "save0")
						StreamUtil.WriteByte(blos, c);
					StreamUtil.WriteByte(blos, Config.APPLI_TYPE);
					StreamUtil.WriteByte(blos, -1);
					RecordStore rs = RecordStore.OpenRecordStore(0);
					for (int i = 0; i < rs.GetNumRecords(); i++)
						StreamUtil.Write(blos, rs.ReadRecord(i), true);
					for (int i = 0; i < blos.Size(); i += SEND_CHUNK)
						Http.Connect(url + "&file=save&index=" + i / SEND_CHUNK, blos.ToByteArray(i, Math.Min(SEND_CHUNK, blos.Size() - i)), true);
				}
				sysSave_.strs[6] = "";
			}
			catch (Exception)
			{
			}
			try
			{
				SaveSystem();
			}
			catch (Exception)
			{
			}
		}
	}
}
