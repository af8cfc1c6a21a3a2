// Stand-in for the Unity 4 engine: assets loaded by path from Assets/Resources/ (prefabs in the JSON
// prefab format as NAME.prefab, text assets as .txt, .lua, .json or .bytes files).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
	public static class Resources
	{
		static readonly Dictionary<string, Object> cache = new Dictionary<string, Object>();
		static string folder;

		/// <summary>The Assets/Resources folder of the project, found above the running program.</summary>
		public static string Folder
		{
			get
			{
				for (DirectoryInfo dir = new DirectoryInfo(AppDomain.CurrentDomain.BaseDirectory); folder == null && dir != null; dir = dir.Parent)
				{
					if (Directory.Exists(Path.Combine(dir.FullName, "Assets/Resources")))
					{
						folder = Path.Combine(dir.FullName, "Assets/Resources");
					}
				}
				return folder;
			}
		}

		public static Object Load(string path)
		{
			return Load(path, typeof(Object));
		}

		public static Object Load(string path, Type type)
		{
			string file = Directory.Exists(Path.GetDirectoryName(Path.Combine(Folder, path)))
				? Directory.GetFiles(Path.GetDirectoryName(Path.Combine(Folder, path)), Path.GetFileName(path) + ".*").OrderBy(f => Path.GetExtension(f) == ".prefab" ? 0 : 1).FirstOrDefault()
				: null;
			return file == null ? null : LoadFile(file, type);
		}

		public static T[] LoadAll<T>(string path) where T : Object
		{
			string dir = Path.Combine(Folder, path);
			return !Directory.Exists(dir) ? new T[0] : Directory.GetFiles(dir, "*", SearchOption.AllDirectories).OrderBy(f => f)
				.Select(f => AsType(LoadFile(f, typeof(T)), typeof(T)) as T).Where(o => o != null).ToArray();
		}

		/// <summary>A prefab asked for as one of its components gives that component, as in Unity.</summary>
		internal static Object AsType(Object asset, Type type)
		{
			return asset is GameObject && typeof(Component).IsAssignableFrom(type) ? ((GameObject)asset).GetComponent(type) : asset;
		}

		public static AsyncOperation UnloadUnusedAssets()
		{
			return new AsyncOperation { isDone = true };
		}

		static Object LoadFile(string file, Type type)
		{
			string key = file + ":" + (type == typeof(TextAsset));
			Object asset;
			if (!cache.TryGetValue(key, out asset))
			{
				cache[key] = asset = Decode(Path.GetFileName(file), File.ReadAllBytes(file), type);
			}
			return asset;
		}

		/// <summary>A prefab file as a GameObject (unless a TextAsset is asked for), any other file as a TextAsset.</summary>
		internal static Object Decode(string fileName, byte[] bytes, Type type)
		{
			string name = Path.GetFileNameWithoutExtension(fileName);
			if (Path.GetExtension(fileName) == ".prefab" && type != typeof(TextAsset))
			{
				return Prefab.FromJson(System.Text.Encoding.UTF8.GetString(bytes), name);
			}
			return new TextAsset(name, bytes);
		}
	}
}
