// Stand-in for Unity's AndroidJavaClass/AndroidJavaObject: the device, answering the storage path query of Platform.GetExternalStoragePath.
namespace UnityEngine
{
	public class AndroidJavaObject
	{
		public static string externalStorageDirectory = "/sdcard";

		public T CallStatic<T>(string methodName, params object[] args)
		{
			return (T)(object)new AndroidJavaObject();
		}

		public T Call<T>(string methodName, params object[] args)
		{
			return (T)(object)externalStorageDirectory;
		}
	}

	public class AndroidJavaClass : AndroidJavaObject
	{
		public AndroidJavaClass(string className)
		{
		}
	}
}
