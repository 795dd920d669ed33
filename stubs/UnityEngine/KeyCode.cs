// Stand-in for Unity's engine API: KeyCode, the keys the game reads (Unity's values).
namespace UnityEngine
{
	public enum KeyCode
	{
		None = 0,
		Escape = 27,
		Space = 32,
		RightArrow = 275,
		LeftArrow = 276,
	}
}
