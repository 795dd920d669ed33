// Stand-in for the device, as Unity's API reaches it: AndroidJavaClass, a Java class by name, whose
// static calls go to the device stand-in (Device) and answer their return type's default.
namespace UnityEngine
{
	public class AndroidJavaClass : AndroidJavaObject
	{
		public AndroidJavaClass(string className)
		{
		}
	}
}
