// Stand-in for Unity's engine API: WaitForEndOfFrame, a coroutine wait until the frame's end.
namespace UnityEngine
{
	public sealed class WaitForEndOfFrame : YieldInstruction
	{
	}
}
