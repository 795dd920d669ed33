// Stand-in for Unity's engine API: YieldInstruction, the base of what a coroutine may yield.
namespace UnityEngine
{
	public class YieldInstruction
	{
	}
}
