// Stand-in for Unity's AndroidJavaClass/AndroidJavaObject: the device, answering the storage path query of Platform.GetExternalStoragePath.
using System;

namespace UnityEngine
{
	public class AndroidJavaObject
	{
		public static string externalStorageDirectory = "/sdcard";

		public T CallStatic<T>(string methodName, params object[] args)
		{
			if (methodName == "instance") return (T)(object)new AndroidJavaObject();
			throw new Exception("No static method " + methodName);
		}

		public T Call<T>(string methodName, params object[] args)
		{
			if (methodName == "GetExternalStorageDirectoryPath") return (T)(object)externalStorageDirectory;
			throw new Exception("No method " + methodName);
		}
	}

	public class AndroidJavaClass : AndroidJavaObject
	{
		public AndroidJavaClass(string className)
		{
		}
	}
}
