// Stands in for UnityEngine.AssetBundle: keeps the assets asked of it by name; text assets carry the bundle's bytes, missing art is blank.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class AssetBundle : Object
	{
		byte[] data;
		Dictionary<string, Object> assets = new Dictionary<string, Object>();

		internal AssetBundle(byte[] bytes)
		{
			data = bytes ?? new byte[0];
		}

		public static AssetBundleCreateRequest CreateFromMemory(byte[] binary)
		{
			AssetBundleCreateRequest r = new AssetBundleCreateRequest();
			r.assetBundle = new AssetBundle(binary);
			r.finished = true;
			return r;
		}

		public static AssetBundle CreateFromMemoryImmediate(byte[] binary)
		{
			return new AssetBundle(binary);
		}

		public static AssetBundle LoadFromMemory(byte[] binary)
		{
			return new AssetBundle(binary);
		}

		public Object mainAsset
		{
			get { return Load(name, typeof(TextAsset)); }
		}

		public bool Contains(string name)
		{
			return assets.ContainsKey(name);
		}

		public Object Load(string name)
		{
			return Load(name, typeof(Object));
		}

		public Object Load(string name, Type type)
		{
			Object o;
			if (assets.TryGetValue(name, out o) && o && type.IsInstanceOfType(o))
			{
				return o;
			}
			// Unity looks the name up in the bundle. Here a text or plain Object request gets the
			// whole bundle's bytes as a TextAsset, and any other type gets a blank placeholder.
			if (type == typeof(TextAsset) || type == typeof(Object))
			{
				o = data.Length > 0 ? new TextAsset(data) : null;
			}
			else
			{
				o = Resources.Placeholder(name, type);
			}
			if (o != null)
			{
				o.name = name;
				assets[name] = o;
			}
			return o;
		}

		public AssetBundleRequest LoadAsync(string name, Type type)
		{
			AssetBundleRequest r = new AssetBundleRequest();
			r.asset = Load(name, type);
			r.finished = true;
			return r;
		}

		public void Unload(bool unloadAllLoadedObjects)
		{
			if (unloadAllLoadedObjects)
			{
				foreach (Object o in assets.Values)
				{
					Engine.DestroyNow(o);
				}
			}
			assets.Clear();
			destroyed = true;
		}
	}

	public class AssetBundleCreateRequest : AsyncOperation
	{
		public AssetBundle assetBundle { get; internal set; }
	}

	public class AssetBundleRequest : AsyncOperation
	{
		public Object asset { get; internal set; }
	}
}
