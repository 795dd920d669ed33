// Stand-in for the device, as Unity's API reaches it: TouchScreenKeyboard, the on-screen
// keyboard. The player types into the open keyboard with Type and closes it with Submit/Cancel.
namespace UnityEngine
{
	public class TouchScreenKeyboard
	{
		static TouchScreenKeyboard s_Open;

		public string text { get; set; }
		public bool done { get; private set; }
		public bool wasCanceled { get; private set; }

		public static TouchScreenKeyboard Open(string text)
		{
			s_Open = new TouchScreenKeyboard { text = text ?? "" };
			return s_Open;
		}

		// Hooks for the player and tests: the open keyboard's text is entered or dropped.
		public static void Submit(string text)
		{
			if (s_Open == null)
				return;
			s_Open.text = text;
			s_Open.done = true;
			s_Open = null;
		}

		public static void Cancel()
		{
			if (s_Open == null)
				return;
			s_Open.wasCanceled = true;
			s_Open = null;
		}
	}
}
