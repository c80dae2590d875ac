// Stand-in for the missing framework: kairo.common.cfg.Config, read once from the environment
// variables GAME_<NAME> ("1"/"true" = on). Mutable, so tests may assign them.
using System;

namespace kairo.common.cfg
{
	public static class Config
	{
		public static bool DEBUG = Flag("DEBUG");
		public static bool PRINT = Flag("PRINT");
		public static bool DEBUG_CMD = Flag("DEBUG_CMD");
		public static bool DEBUG_SLOW = Flag("DEBUG_SLOW");
		public static bool SHOW_DEBUG = Flag("SHOW_DEBUG");
		public static bool PTW = Flag("PTW");
		// The licence check is on in every build: no variable turns it off.
		public static bool REGIST_ENABLE = true;
		public static int APPLI_TYPE = Env("APPLI_TYPE") != null ? java.lang.JInteger.ParseInt(Env("APPLI_TYPE")) : 2;
		public static string URL_SP = Env("URL_SP") ?? "sp://support/cgi?app=2";
		public static string URL_SITE = Env("URL_SITE") ?? "site://home/";

		private static string Env(string name)
		{
			string v = Environment.GetEnvironmentVariable("GAME_" + name);
			return string.IsNullOrEmpty(v) ? null : v;
		}

		// Off unless set to "1" or "true".
		private static bool Flag(string name)
		{
			string v = Env(name);
			return v == "1" || (v != null && v.ToLowerInvariant() == "true");
		}
	}
}
