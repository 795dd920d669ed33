// Stand-in for Unity's engine API: GUILayoutOption, a size given to a GUILayout control.
namespace UnityEngine
{
	public sealed class GUILayoutOption
	{
		internal GUILayoutOption(string kind, float value)
		{
			Kind = kind;
			Value = value;
		}

		internal string Kind { get; }

		internal float Value { get; }
	}
}
