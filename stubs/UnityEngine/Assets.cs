// Stand-in for the Unity engine's assets, downloads and levels (the host, not rebuilt). Resources are
// read from Resources/ beside the binaries; a prefab or an asset bundle is a text file that names one
// component type a line.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;

namespace UnityEngine
{
	public static class Resources
	{
		public static Object Load(string path)
		{
			string file = Directory.GetFiles(Path.Combine(AppContext.BaseDirectory, "Resources", Path.GetDirectoryName(path)), Path.GetFileName(path) + ".*").FirstOrDefault();
			if (file == null)
			{
				return null;
			}
			byte[] bytes = File.ReadAllBytes(file);
			switch (Path.GetExtension(file))
			{
				case ".wav":
					// The canonical header: bytes per second at 28, the data's size at 40.
					return new AudioClip { name = Path.GetFileName(path), length = BitConverter.ToInt32(bytes, 40) / (float)BitConverter.ToInt32(bytes, 28) };
				case ".prefab":
					return Prefab(Path.GetFileName(path), bytes);
				default:
					return new TextAsset { name = Path.GetFileName(path), bytes = bytes };
			}
		}

		/// <summary>
		/// An asset: a GameObject outside the scene, with one component of each type that a line names.
		/// </summary>
		internal static GameObject Prefab(string name, byte[] bytes)
		{
			var prefab = new GameObject(name);
			Frames.Scene.Remove(prefab);
			foreach (string line in Encoding.UTF8.GetString(bytes).Split('\n').Select(l => l.Trim()).Where(l => l.Length > 0))
			{
				prefab.AddComponent(AppDomain.CurrentDomain.GetAssemblies().Select(a => a.GetType(line)).First(t => t != null));
			}
			return prefab;
		}
	}

	public class TextAsset : Object
	{
		public byte[] bytes;
	}

	public class AudioClip : Object
	{
		public float length;
	}

	/// <summary>
	/// Reads file:// URLs; once done, what it fetched stays in the in-memory cache under its version.
	/// </summary>
	public class WWW : AsyncOperation
	{
		internal static Dictionary<string, WWW> Cache = new Dictionary<string, WWW>();

		private byte[] bytes;

		internal int version;

		private string url;

		public string error { get; private set; }

		public AssetBundle assetBundle
		{
			get { return this.bytes == null ? null : new AssetBundle(Path.GetFileNameWithoutExtension(this.url), this.bytes); }
		}

		public static WWW LoadFromCacheOrDownload(string url, int version)
		{
			var www = new WWW { url = url, version = version };
			string path = url.Substring("file://".Length);
			if (Caching.IsVersionCached(url, version))
			{
				www.bytes = Cache[url].bytes;
			}
			else if (File.Exists(path))
			{
				www.bytes = File.ReadAllBytes(path);
				Cache[url] = www;
			}
			else
			{
				www.error = "404 Not Found: " + url;
			}
			return www;
		}
	}

	public class AssetBundle : Object
	{
		private byte[] bytes;

		internal AssetBundle(string name, byte[] bytes)
		{
			this.name = name;
			this.bytes = bytes;
		}

		public Object mainAsset
		{
			get { return Resources.Prefab(this.name, this.bytes); }
		}

		public AssetBundleRequest LoadAsync(string name, Type type)
		{
			return new AssetBundleRequest { asset = Resources.Prefab(name, this.bytes) };
		}

		public void Unload(bool unloadAllLoadedObjects)
		{
			this.bytes = null;
		}
	}

	public class AssetBundleRequest : AsyncOperation
	{
		public Object asset;
	}

	public static class Caching
	{
		public static bool ready = true;

		public static bool IsVersionCached(string url, int version)
		{
			WWW www;
			return WWW.Cache.TryGetValue(url, out www) && www.version == version && www.isDone;
		}

		public static bool CleanCache()
		{
			WWW.Cache.Clear();
			return true;
		}
	}

	/// <summary>
	/// Levels are recorded, not loaded: the host builds each scene.
	/// </summary>
	public static class Application
	{
		private static string dataPath = Path.Combine(Path.GetTempPath(), "slots-data");

		public static string loadedLevelName;

		public static string OpenedURL;

		public static string persistentDataPath
		{
			get { return Directory.CreateDirectory(dataPath).FullName; }
			set { dataPath = value; }
		}

		public static void LoadLevel(string name)
		{
			loadedLevelName = name;
		}

		public static AsyncOperation LoadLevelAsync(string name)
		{
			loadedLevelName = name;
			return new AsyncOperation();
		}

		public static AsyncOperation LoadLevelAdditiveAsync(int index)
		{
			return new AsyncOperation();
		}

		public static void OpenURL(string url)
		{
			OpenedURL = url;
			Debug.Log("OpenURL: " + url);
		}
	}
}
