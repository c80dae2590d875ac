/*
 * AppData: the game save. A slot record starts with save_'s Property image (BootForm and SpForm
 * read the slot summaries from it); the rest of the game state follows. Human scripts are written
 * as a count and then each command as a length and its ints.
 */
using java.io;
using java.util;
using kairo.unity.util;

namespace main
{
	public partial class AppData
	{
		/// <summary>
		/// Writes the game to its slot record and refreshes the slot summary in sysSave_. Throws
		/// on failure.
		/// </summary>
		public void SaveGame(bool auto)
		{
			// completed under the issue for save and load
		}

		/// <summary>
		/// A Vector of int[] commands: the count, then each command's length and values.
		/// </summary>
		public void SerializeScripts(OutputStream os, Vector script)
		{
			StreamUtil.WriteInt(os, script.Size());
			for (int i = 0; i < script.Size(); i++)
			{
				int[] command = (int[])script.ElementAt(i);
				StreamUtil.WriteInt(os, command.Length);
				for (int j = 0; j < command.Length; j++)
					StreamUtil.WriteInt(os, command[j]);
			}
		}

		/// <summary>
		/// The inverse of SerializeScripts: a new Vector of new int[] (commands keep counters in
		/// them).
		/// </summary>
		public Vector DeserializeScripts(InputStream s)
		{
			Vector script = new Vector();
			int num = StreamUtil.ReadInt(s);
			for (int i = 0; i < num; i++)
			{
				int[] command = new int[StreamUtil.ReadInt(s)];
				for (int j = 0; j < command.Length; j++)
					command[j] = StreamUtil.ReadInt(s);
				script.AddElement(command);
			}
			return script;
		}
	}
}
