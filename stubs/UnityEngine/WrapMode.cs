// Stand-in for Unity's engine API: WrapMode, what an animation does at the end of its clip.
namespace UnityEngine
{
	public enum WrapMode
	{
		// Takes the mode set further up (the Animation's), else Once.
		Default = 0,
		Once = 1,
		Clamp = 1,
		Loop = 2,
		PingPong = 4,
		ClampForever = 8,
	}
}
