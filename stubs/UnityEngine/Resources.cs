// Stands in for UnityEngine.Resources and TextAsset: loads files from the Resources/ folder, blank placeholders for missing art.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace UnityEngine
{
	public static class Resources
	{
		static Dictionary<string, Object> cache = new Dictionary<string, Object>();
		static readonly string[] textExt = { ".txt", ".xml", ".bytes", ".json", ".csv", ".html", ".htm", ".yaml" };
		static readonly string[] imageExt = { ".png", ".jpg", ".jpeg", ".tga", ".psd" };

		internal static void ClearCache()
		{
			cache.Clear();
		}

		public static Object Load(string path)
		{
			return Load(path, null);
		}

		public static T Load<T>(string path) where T : Object
		{
			return Load(path, typeof(T)) as T;
		}

		public static Object Load(string path, Type type)
		{
			string key = path + "|" + (type == null ? "" : type.FullName);
			Object o;
			if (cache.TryGetValue(key, out o) && o)
			{
				return o;
			}
			o = LoadFile(path, type);
			// A missing asset asked for by type comes back as a blank placeholder here, whereas
			// Unity's Resources.Load gives null for any path it cannot find.
			if (o == null && type != null)
			{
				o = Placeholder(Path.GetFileName(path), type);
			}
			if (o != null)
			{
				cache[key] = o;
			}
			return o;
		}

		static Object LoadFile(string path, Type type)
		{
			string full = Path.Combine(Engine.ResourcesRoot, path.Replace('\\', '/'));
			string dir = Path.GetDirectoryName(full);
			string file = Path.GetFileName(full);
			if (!Directory.Exists(dir))
			{
				return null;
			}
			foreach (string f in Directory.GetFiles(dir, file + ".*"))
			{
				if (!string.Equals(Path.GetFileNameWithoutExtension(f), file, StringComparison.Ordinal))
				{
					continue;
				}
				string ext = Path.GetExtension(f).ToLowerInvariant();
				if (Array.IndexOf(textExt, ext) >= 0 && (type == null || type.IsAssignableFrom(typeof(TextAsset))))
				{
					TextAsset t = new TextAsset(File.ReadAllBytes(f));
					t.name = file;
					return t;
				}
				if (Array.IndexOf(imageExt, ext) >= 0 && (type == null || type.IsAssignableFrom(typeof(Texture2D))))
				{
					Texture2D tex = new Texture2D(2, 2);
					tex.LoadImage(File.ReadAllBytes(f));
					tex.name = file;
					return tex;
				}
			}
			return null;
		}

		internal static Object Placeholder(string name, Type type)
		{
			if (type == typeof(GameObject) || typeof(Component).IsAssignableFrom(type))
			{
				GameObject g = new GameObject(name, true);
				g.isPlaceholder = true;
				if (type == typeof(GameObject))
				{
					return g;
				}
				return g.GetComponent(type);
			}
			if (typeof(Texture).IsAssignableFrom(type))
			{
				Texture2D t = new Texture2D(2, 2);
				t.name = name;
				return t;
			}
			if (type == typeof(Material))
			{
				Material m = new Material((Shader)null);
				m.name = name;
				return m;
			}
			if (type == typeof(AudioClip))
			{
				AudioClip a = new AudioClip();
				a.name = name;
				return a;
			}
			return null;
		}

		public static AsyncOperation UnloadUnusedAssets()
		{
			// The operation is finished at once, while Unity unloads over later frames.
			AsyncOperation op = new AsyncOperation();
			op.finished = true;
			return op;
		}

		/// <summary>
		/// The body does nothing, while Unity releases the asset's memory.
		/// </summary>
		public static void UnloadAsset(Object assetToUnload)
		{
		}
	}

	public class TextAsset : Object
	{
		byte[] data;

		public TextAsset()
		{
			data = new byte[0];
		}

		public TextAsset(string text)
		{
			data = Encoding.UTF8.GetBytes(text ?? "");
		}

		internal TextAsset(byte[] bytes)
		{
			data = bytes;
		}

		public string text
		{
			get
			{
				string s = Encoding.UTF8.GetString(data);
				return s.Length > 0 && s[0] == '\uFEFF' ? s.Substring(1) : s;
			}
		}

		public byte[] bytes
		{
			get { return data; }
		}
	}
}
