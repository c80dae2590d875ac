/*
 * Game screen: the town. Scripts in the SearchEvent format run here, for the search events and for
 * the racks' active scripts (a customer at a rack).
 */
using main;
using game;
using data;

namespace form
{
	public partial class GameForm
	{
		// スクリプト実行 (SearchEvent format); ev is null for a rack's script.
		public void ExecSearchEventScript(int[][] script, Human who, SearchEvent ev)
		{
			for (int i = 0; i < script.Length; i++)
			{
				int[] s = script[i];
				if (s[0] == SearchEvent.SCR_MONEY)
				{
					if (s[1] >= 0)
						apdat_.AddMoney(s[1]);
					else
						apdat_.SubMoney(-s[1]);
				}
				else if (s[0] == SearchEvent.SCR_SMILE)
				{
					if (s[1] >= 0)
						apdat_.AddSmile(s[1]);
					else
						apdat_.SubSmile(-s[1]);
					if (who != null)
						apdat_.AddEffectSmile(who.x_, who.y_ - 40, s[1]);
				}
				// the other kinds are completed under the issue for the town and search events
			}
		}
	}
}
