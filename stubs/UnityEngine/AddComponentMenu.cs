// Stand-in for Unity's engine API: AddComponentMenu, an editor menu entry with no effect at run time.
using System;

namespace UnityEngine
{
	public sealed class AddComponentMenu : Attribute
	{
		public AddComponentMenu(string menuName)
		{
		}
	}
}
