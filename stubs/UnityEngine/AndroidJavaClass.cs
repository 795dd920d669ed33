// Stand-in for the device, as Unity's API reaches it: AndroidJavaClass, a Java class by name, whose
// static calls answer their return type's default (the billing helper thus reports nothing paid).
namespace UnityEngine
{
	public class AndroidJavaClass : AndroidJavaObject
	{
		public AndroidJavaClass(string className)
		{
		}
	}
}
