// Stand-in for Unity's engine API: SerializeField, which makes a private field part of the saved data.
using System;

namespace UnityEngine
{
	public sealed class SerializeField : Attribute
	{
	}
}
