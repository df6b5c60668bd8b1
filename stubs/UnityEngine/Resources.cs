// Stand-in for Unity's Resources, TextAsset, Texture, Texture2D and Material: assets read from files under Resources.root.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
	public class TextAsset : Object
	{
		public byte[] bytes { get; private set; }

		internal TextAsset(byte[] bytes)
		{
			this.bytes = bytes;
		}
	}

	public class Texture : Object
	{
		public int width { get; protected set; }
		public int height { get; protected set; }
	}

	public class Texture2D : Texture
	{
		public Texture2D(int width, int height)
		{
			this.width = width;
			this.height = height;
		}
	}

	public class Material : Object
	{
		public Texture mainTexture;
		public Color color;
		public int renderQueue = 2000;

		public Material()
		{
		}

		public Material(Material source)
		{
			name = source.name;
			mainTexture = source.mainTexture;
			renderQueue = source.renderQueue;
		}
	}

	public static class Resources
	{
		public static string root = Path.Combine(AppContext.BaseDirectory, "Resources");
		private static readonly Dictionary<string, Object> loaded = new Dictionary<string, Object>();

		public static Object Load(string path)
		{
			return Load(path, typeof(TextAsset)) ?? Load(path, typeof(Texture2D));
		}

		public static Object Load(string path, Type systemTypeInstance)
		{
			string key = systemTypeInstance.Name + ":" + path;
			Object asset;
			if (loaded.TryGetValue(key, out asset)) return asset;
			string file;
			// Text assets come only from .bytes files and textures only from .png, whereas Unity's
			// TextAsset also covers .txt, .json and similar files.
			if (systemTypeInstance == typeof(TextAsset) && (file = FindFile(path + ".bytes")) != null) {
				asset = new TextAsset(File.ReadAllBytes(file));
			} else if (systemTypeInstance.IsAssignableFrom(typeof(Texture2D)) && (file = FindFile(path + ".png")) != null) {
				asset = ReadPng(file);
			}
			if (asset == null) return null;
			asset.name = Path.GetFileName(path);
			loaded[key] = asset;
			return asset;
		}

		// Unity resource paths ignore case
		private static string FindFile(string path)
		{
			string file = Path.Combine(root, path);
			if (File.Exists(file)) return file;
			string dir = Path.GetDirectoryName(file);
			if (!Directory.Exists(dir)) return null;
			foreach (string candidate in Directory.GetFiles(dir)) {
				if (string.Equals(Path.GetFileName(candidate), Path.GetFileName(file), StringComparison.OrdinalIgnoreCase)) return candidate;
			}
			return null;
		}

		// width and height from the PNG IHDR chunk
		private static Texture2D ReadPng(string file)
		{
			byte[] header = new byte[24];
			using (FileStream fs = File.OpenRead(file)) {
				if (fs.Read(header, 0, 24) < 24) return null;
			}
			int width = (header[16] << 24) | (header[17] << 16) | (header[18] << 8) | header[19];
			int height = (header[20] << 24) | (header[21] << 16) | (header[22] << 8) | header[23];
			// Only the size is read; the texture holds no pixels.
			return new Texture2D(width, height);
		}

		/// <summary>
		/// Does nothing, so the cached asset stays and the next Load returns the same object.
		/// </summary>
		public static void UnloadAsset(Object assetToUnload)
		{
		}
	}
}
