// Stand-in for Unity's engine API: ExecuteInEditMode, an editor hint with no effect at run time.
using System;

namespace UnityEngine
{
	public sealed class ExecuteInEditMode : Attribute
	{
	}
}
