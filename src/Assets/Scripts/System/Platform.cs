/*
 * Reads primitive values from a binary stream, either in the layout of .NET's BinaryReader
 * (CSHARP) or in big-endian order (JAVA), chosen on each call by sourceType. It also wraps a few
 * Unity platform calls. Any sourceType other than CSHARP takes the big-endian path.
 */
using System;
using System.IO;
using UnityEngine;


public class Platform {

	public const int CSHARP = 0;
	public const int JAVA = 1;
	
	public static int ReadInt(BinaryReader br, int sourceType){		
		if (sourceType == CSHARP) {
			return br.ReadInt32();	
		}else{
			//Java (Big-endian), reverse the bytes to get little-endian
			byte[] buffer = br.ReadBytes(4);
			// The source is big-endian, so reversing gives the order BitConverter reads on a
			// little-endian host; for example, bytes 00 00 01 02 become 258.
			Array.Reverse(buffer);
			return BitConverter.ToInt32(buffer, 0);
		}
	}
	
	public static byte ReadByte(BinaryReader br, int sourceType){
		//no little/big-endian issue, method is same
		return br.ReadByte();	
	}

	public static bool ReadBoolean(BinaryReader br, int sourceType){
		if (sourceType == CSHARP) {
			return br.ReadBoolean();	
		}else{
			//Java (Big-endian)
			byte[] buffer = br.ReadBytes(1);
			// A single byte has no byte order, so only the byte's value decides the result.
			return BitConverter.ToBoolean(buffer, 0);
		}
	}
	
	public static float ReadFloat(BinaryReader br, int sourceType){		
		if (sourceType == CSHARP) {
			return br.ReadSingle();	
		}else{
			//Java (Big-endian)
			//translate back at first
			byte[] buffer = br.ReadBytes(4);
			Array.Reverse(buffer);
			return BitConverter.ToSingle(buffer, 0);
			
		}
	}
	
	public static string ReadString(BinaryReader br, int sourceType){		
		if (sourceType == CSHARP) {
			return br.ReadString();
		}else{
			//Java (Big-endian), reverse the bytes to get little-endian
			byte[] buffer = br.ReadBytes(2);
			Array.Reverse(buffer);
			int length = BitConverter.ToUInt16(buffer, 0);
			//read 'length' bytes only
			buffer = br.ReadBytes(length);
			return System.Text.Encoding.UTF8.GetString(buffer,0,length);
			
		}
	}
	
	
	public static string GetExternalStoragePath(){
		//Android only
		if (Application.platform == RuntimePlatform.Android) {
	
			// Stays empty if the Java call throws, and callers read an empty result as storage not
			// found.
			string externalStoragePath = string.Empty;
			try {
				AndroidJavaClass jc = new AndroidJavaClass("com.zalletra.unity.Tools");
				AndroidJavaObject jo = jc.CallStatic<AndroidJavaObject>("instance");
				externalStoragePath = jo.Call<string>("GetExternalStorageDirectoryPath");
				
			} catch {
				if (GameConfiguration.IS_LOG_ON)
					Debug.Log("Exception Platform.GetExternalStoragePath");
			}
			return externalStoragePath;
			
		}
		//default
		return "/";
	}	
	
	public static void LaunchBrowser(string url){
		Application.OpenURL(url);
	}

	public static void LaunchMarket(string searchItem){
	}

}
