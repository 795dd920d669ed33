// Stand-in for Unity's engine API: GUI, the immediate-mode GUI. It draws nothing; a button answers
// true once in the frame after GUI.Click named its label.
using System.Collections.Generic;

namespace UnityEngine
{
	public static class GUI
	{
		// Labels clicked since the frame began; they take effect in the next frame.
		static readonly List<string> s_Clicked = new List<string>();
		// Labels whose button answers true once in this frame.
		static readonly List<string> s_Pressed = new List<string>();

		static GUI()
		{
			Engine.BeforeUpdate += () =>
			{
				s_Pressed.AddRange(s_Clicked);
				s_Clicked.Clear();
			};
			Engine.EndOfFrame += s_Pressed.Clear;
			Engine.Resetting += () =>
			{
				s_Clicked.Clear();
				s_Pressed.Clear();
				matrix = Matrix4x4.identity;
			};
		}

		// Not Unity's: the player's (or a test's) click on the button with this label, answered
		// in the next frame.
		public static void Click(string label)
		{
			s_Clicked.Add(label);
		}

		// True once for a label clicked for this frame.
		internal static bool Pressed(string label)
		{
			return s_Pressed.Remove(label);
		}

		public static Matrix4x4 matrix { get; set; } = Matrix4x4.identity;

		public static bool Button(Rect position, string text)
		{
			return Pressed(text);
		}

		public static void Box(Rect position, string text)
		{
		}
	}
}
