// Stand-in for Unity's engine API: AsyncOperation, what Resources.UnloadUnusedAssets hands back.
namespace UnityEngine
{
	public class AsyncOperation : YieldInstruction
	{
	}
}
