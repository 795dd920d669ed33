// Stand-in for the device, as Unity's API reaches it: AndroidJavaObject, a Java object; there is no
// Java here, so each call goes to the device stand-in (Device) and answers its return type's default.
namespace UnityEngine
{
	public class AndroidJavaObject
	{
		public void CallStatic(string methodName, params object[] args)
		{
			Device.CallStatic(methodName, args);
		}

		public ReturnType CallStatic<ReturnType>(string methodName, params object[] args)
		{
			Device.CallStatic(methodName, args);
			return default(ReturnType);
		}
	}
}
