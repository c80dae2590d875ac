/*
 * The game's own debug switches.
 */
namespace cfg
{
	public static class MyConfig
	{
		/// <summary>
		/// Draws the purchase-count breakdown on the goods screens (toggled by DebugForm).
		/// </summary>
		public static bool SHOW_MAP_INFO = false;
	}
}
