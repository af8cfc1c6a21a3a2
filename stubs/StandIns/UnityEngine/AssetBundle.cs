// Stand-in for the Unity 4 engine: an asset bundle, here a zip of the bundle's files (prefabs in the
// JSON prefab format, text assets), loaded by name without extension (a prefab first) or by file name.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using ICSharpCode.SharpZipLib.Zip;

namespace UnityEngine
{
	public class AssetBundle : Object
	{
		readonly Dictionary<string, byte[]> files = new Dictionary<string, byte[]>();

		internal AssetBundle(byte[] zip)
		{
			using (ZipInputStream input = new ZipInputStream(new MemoryStream(zip)))
			{
				ZipEntry entry;
				while ((entry = input.GetNextEntry()) != null)
				{
					if (entry.IsFile)
					{
						MemoryStream file = new MemoryStream();
						input.CopyTo(file);
						files[entry.Name] = file.ToArray();
					}
				}
			}
		}

		string FileOf(string name)
		{
			return files.Keys.Where(f => Path.GetFileNameWithoutExtension(f) == name || f == name).OrderBy(f => Path.GetExtension(f) == ".prefab" ? 0 : 1).FirstOrDefault();
		}

		public bool Contains(string name)
		{
			return FileOf(name) != null;
		}

		public Object Load(string name)
		{
			return Load(name, typeof(Object));
		}

		public Object Load(string name, Type type)
		{
			string file = FileOf(name);
			return file == null ? null : Resources.Decode(file, files[file], type);
		}

		public Object[] LoadAll()
		{
			return files.Keys.Select(f => Resources.Decode(f, files[f], typeof(Object))).ToArray();
		}

		public void Unload(bool unloadAllLoadedObjects)
		{
			files.Clear();
		}
	}
}
