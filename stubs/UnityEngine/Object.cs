// Stands in for UnityEngine.Object: names, identity, null-on-destroy, Instantiate, Destroy and the object finders.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	/// <summary>
	/// Gives each object an id from a shared counter, and a copy a fresh id. A destroyed object
	/// tests false and compares equal to null. Instantiate, Destroy, DontDestroyOnLoad and the
	/// finders hand their work to Engine, with Destroy deferred and DestroyImmediate done at once.
	/// </summary>
	public class Object
	{
		static int nextId = 1;
		int instanceId = nextId++;
		string objName = "";
		internal bool destroyed;

		public virtual string name
		{
			get { return objName; }
			set { objName = value; }
		}

		public HideFlags hideFlags { get; set; }

		internal Object CloneShallow()
		{
			Object o = (Object)MemberwiseClone();
			o.instanceId = nextId++;
			return o;
		}

		public int GetInstanceID()
		{
			return instanceId;
		}

		internal virtual bool IsAlive()
		{
			return !destroyed;
		}

		static bool IsNull(Object o)
		{
			return ReferenceEquals(o, null) || !o.IsAlive();
		}

		public static implicit operator bool(Object o)
		{
			return !IsNull(o);
		}

		public static bool operator ==(Object a, Object b)
		{
			bool an = IsNull(a);
			bool bn = IsNull(b);
			if (an || bn)
			{
				return an && bn;
			}
			return ReferenceEquals(a, b);
		}

		public static bool operator !=(Object a, Object b)
		{
			return !(a == b);
		}

		public override bool Equals(object o)
		{
			if (o == null)
			{
				return IsNull(this);
			}
			return ReferenceEquals(this, o);
		}

		public override int GetHashCode()
		{
			return instanceId;
		}

		public override string ToString()
		{
			return name + " (" + GetType().FullName + ")";
		}

		public static Object Instantiate(Object original)
		{
			return Engine.Clone(original, null, null, null);
		}

		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
		{
			return Engine.Clone(original, position, rotation, null);
		}

		public static Object Instantiate(Object original, Transform parent)
		{
			return Engine.Clone(original, null, null, parent);
		}

		public static T Instantiate<T>(T original) where T : Object
		{
			return (T)Engine.Clone(original, null, null, null);
		}

		public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
		{
			return (T)Engine.Clone(original, position, rotation, null);
		}

		public static void Destroy(Object obj)
		{
			Engine.DestroyLater(obj, 0f);
		}

		public static void Destroy(Object obj, float t)
		{
			Engine.DestroyLater(obj, t);
		}

		public static void DestroyObject(Object obj)
		{
			Engine.DestroyLater(obj, 0f);
		}

		public static void DestroyObject(Object obj, float t)
		{
			Engine.DestroyLater(obj, t);
		}

		public static void DestroyImmediate(Object obj)
		{
			Engine.DestroyNow(obj);
		}

		public static void DestroyImmediate(Object obj, bool allowDestroyingAssets)
		{
			Engine.DestroyNow(obj);
		}

		public static void DontDestroyOnLoad(Object target)
		{
			GameObject go = target as GameObject;
			if (go == null && target is Component)
			{
				go = ((Component)target).gameObject;
			}
			if (go != null)
			{
				go.transform.root.gameObject.keepOnLoad = true;
			}
		}

		public static Object FindObjectOfType(Type type)
		{
			foreach (Object o in Engine.FindAll(type))
			{
				return o;
			}
			return null;
		}

		public static T FindObjectOfType<T>() where T : Object
		{
			return (T)FindObjectOfType(typeof(T));
		}

		public static Object[] FindObjectsOfType(Type type)
		{
			return Engine.FindAll(type).ToArray();
		}

		public static T[] FindObjectsOfType<T>() where T : Object
		{
			return Engine.FindAll(typeof(T)).ConvertAll(o => (T)o).ToArray();
		}
	}

	public enum HideFlags
	{
		None = 0,
		HideInHierarchy = 1,
		HideInInspector = 2,
		DontSave = 4,
		NotEditable = 8,
		HideAndDontSave = 13
	}
}
