/*
 * The on-screen pad. Nothing of it is used: forms only keep a reference (MyFormBase.pad_).
 */
namespace surface
{
	public class GamePad
	{
	}
}
