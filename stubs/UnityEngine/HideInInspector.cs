// Stand-in for Unity's engine API: HideInInspector, an editor hint with no effect at run time.
using System;

namespace UnityEngine
{
	[AttributeUsage(AttributeTargets.Field)]
	public sealed class HideInInspector : Attribute
	{
	}
}
