// Stands in for UnityEngine.GameObject: name, tag, active flags, the components it carries and the finders.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public sealed class GameObject : Object
	{
		internal List<Component> components = new List<Component>();
		internal bool activeFlag = true;
		internal bool keepOnLoad;
		internal bool isPlaceholder;
		internal bool isAsset;
		Transform trans;

		public string tag = "Untagged";
		public int layer;
		public bool isStatic;

		public GameObject() : this("New Game Object")
		{
		}

		public GameObject(string name) : this(name, false)
		{
		}

		public GameObject(string name, params Type[] components) : this(name, false)
		{
			foreach (Type t in components)
			{
				AddComponent(t);
			}
		}

		internal GameObject(string name, bool asset)
		{
			this.name = name;
			isAsset = asset;
			trans = new Transform();
			trans.go = this;
			this.components.Add(trans);
			if (!asset)
			{
				Engine.Register(this);
			}
		}

		public Transform transform
		{
			get { return trans; }
		}

		public GameObject gameObject
		{
			get { return this; }
		}

		public bool activeSelf
		{
			get { return activeFlag; }
		}

		public bool activeInHierarchy
		{
			get
			{
				if (isAsset || destroyed || !activeFlag)
				{
					return false;
				}
				Transform p = trans.parent;
				return p == null || p.gameObject.activeInHierarchy;
			}
		}

		public bool active
		{
			get { return activeInHierarchy; }
			set { SetActive(value); }
		}

		public void SetActive(bool value)
		{
			if (activeFlag == value)
			{
				return;
			}
			Engine.ChangeActive(this, () => activeFlag = value);
		}

		public void SetActiveRecursively(bool state)
		{
			Engine.ChangeActive(this, () => SetFlagDeep(trans, state));
		}

		static void SetFlagDeep(Transform t, bool state)
		{
			t.gameObject.activeFlag = state;
			foreach (Transform c in t.children)
			{
				SetFlagDeep(c, state);
			}
		}

		public bool CompareTag(string tag)
		{
			return this.tag == tag;
		}

		public Component AddComponent(Type type)
		{
			return Engine.AddComponent(this, type);
		}

		public T AddComponent<T>() where T : Component
		{
			return (T)Engine.AddComponent(this, typeof(T));
		}

		public Component GetComponent(Type type)
		{
			foreach (Component c in components)
			{
				if (type.IsInstanceOfType(c) && !c.destroyed)
				{
					return c;
				}
			}
			// A placeholder object that lacks the type gets a blank component added through
			// Engine.AddBlank whenever Engine.CanAdd allows it, so this stub's lookup can create a
			// component; Unity's GetComponent never adds one and gives null instead.
			if (isPlaceholder && Engine.CanAdd(type))
			{
				return Engine.AddBlank(this, type, 1);
			}
			return null;
		}

		public T GetComponent<T>()
		{
			return (T)(object)GetComponent(typeof(T));
		}

		public Component GetComponent(string type)
		{
			foreach (Component c in components)
			{
				if (c.GetType().Name == type && !c.destroyed)
				{
					return c;
				}
			}
			return null;
		}

		public Component[] GetComponents(Type type)
		{
			List<Component> list = new List<Component>();
			foreach (Component c in components)
			{
				if (type.IsInstanceOfType(c) && !c.destroyed)
				{
					list.Add(c);
				}
			}
			return list.ToArray();
		}

		public T[] GetComponents<T>()
		{
			return Array.ConvertAll(GetComponents(typeof(T)), c => (T)(object)c);
		}

		public Component GetComponentInChildren(Type type)
		{
			return GetComponentInChildren(type, false);
		}

		public Component GetComponentInChildren(Type type, bool includeInactive)
		{
			List<Component> list = new List<Component>();
			Engine.Collect(trans, type, includeInactive, list, true);
			if (list.Count > 0)
			{
				return list[0];
			}
			// The same placeholder fallback as in GetComponent applies here; Unity's
			// GetComponentInChildren never adds a component.
			if (isPlaceholder && Engine.CanAdd(type))
			{
				return Engine.AddBlank(this, type, 1);
			}
			return null;
		}

		public T GetComponentInChildren<T>()
		{
			return (T)(object)GetComponentInChildren(typeof(T), false);
		}

		public T GetComponentInChildren<T>(bool includeInactive)
		{
			return (T)(object)GetComponentInChildren(typeof(T), includeInactive);
		}

		public Component[] GetComponentsInChildren(Type type)
		{
			return GetComponentsInChildren(type, false);
		}

		public Component[] GetComponentsInChildren(Type type, bool includeInactive)
		{
			List<Component> list = new List<Component>();
			Engine.Collect(trans, type, includeInactive, list, false);
			return list.ToArray();
		}

		public T[] GetComponentsInChildren<T>()
		{
			return GetComponentsInChildren<T>(false);
		}

		public T[] GetComponentsInChildren<T>(bool includeInactive)
		{
			return Array.ConvertAll(GetComponentsInChildren(typeof(T), includeInactive), c => (T)(object)c);
		}

		public T GetComponentInParent<T>()
		{
			for (Transform t = trans; t != null; t = t.parent)
			{
				if (t.gameObject.activeInHierarchy)
				{
					foreach (Component c in t.gameObject.components)
					{
						if (c is T && !c.destroyed)
						{
							return (T)(object)c;
						}
					}
				}
			}
			return default(T);
		}

		public T[] GetComponentsInParent<T>(bool includeInactive = false)
		{
			List<T> list = new List<T>();
			for (Transform t = trans; t != null; t = t.parent)
			{
				if (includeInactive || t.gameObject.activeInHierarchy)
				{
					foreach (Component c in t.gameObject.components)
					{
						if (c is T && !c.destroyed)
						{
							list.Add((T)(object)c);
						}
					}
				}
			}
			return list.ToArray();
		}

		public void SendMessage(string methodName)
		{
			Engine.Send(this, methodName, null, false);
		}

		public void SendMessage(string methodName, object value)
		{
			Engine.Send(this, methodName, value, true);
		}

		/// <summary>
		/// The options argument is dropped here and in every overload below that takes it, unlike
		/// Unity, where RequireReceiver reports an error when no component handles the message.
		/// </summary>
		public void SendMessage(string methodName, SendMessageOptions options)
		{
			Engine.Send(this, methodName, null, false);
		}

		public void SendMessage(string methodName, object value, SendMessageOptions options)
		{
			Engine.Send(this, methodName, value, true);
		}

		public void BroadcastMessage(string methodName)
		{
			Engine.Broadcast(trans, methodName, null, false);
		}

		public void BroadcastMessage(string methodName, object parameter)
		{
			Engine.Broadcast(trans, methodName, parameter, true);
		}

		public void BroadcastMessage(string methodName, SendMessageOptions options)
		{
			Engine.Broadcast(trans, methodName, null, false);
		}

		public void BroadcastMessage(string methodName, object parameter, SendMessageOptions options)
		{
			Engine.Broadcast(trans, methodName, parameter, true);
		}

		public void SendMessageUpwards(string methodName)
		{
			Engine.Upwards(trans, methodName, null, false);
		}

		public void SendMessageUpwards(string methodName, object value)
		{
			Engine.Upwards(trans, methodName, value, true);
		}

		public void SendMessageUpwards(string methodName, object value, SendMessageOptions options)
		{
			Engine.Upwards(trans, methodName, value, true);
		}

		public void SendMessageUpwards(string methodName, SendMessageOptions options)
		{
			Engine.Upwards(trans, methodName, null, false);
		}

		public Renderer renderer
		{
			get { return GetComponent<Renderer>(); }
		}

		public Collider collider
		{
			get { return GetComponent<Collider>(); }
		}

		public Camera camera
		{
			get { return GetComponent<Camera>(); }
		}

		public Animation animation
		{
			get { return GetComponent<Animation>(); }
		}

		public AudioSource audio
		{
			get { return GetComponent<AudioSource>(); }
		}

		public Rigidbody rigidbody
		{
			get { return GetComponent<Rigidbody>(); }
		}

		public ParticleSystem particleSystem
		{
			get { return GetComponent<ParticleSystem>(); }
		}

		public static GameObject Find(string name)
		{
			return Engine.Find(name);
		}

		public static GameObject FindWithTag(string tag)
		{
			return FindGameObjectWithTag(tag);
		}

		/// <summary>
		/// A tag that is not defined gives null here and an empty array in FindGameObjectsWithTag,
		/// unlike Unity, which throws for an undefined tag.
		/// </summary>
		public static GameObject FindGameObjectWithTag(string tag)
		{
			foreach (GameObject go in Engine.Objects)
			{
				if (go.tag == tag && go.activeInHierarchy)
				{
					return go;
				}
			}
			return null;
		}

		public static GameObject[] FindGameObjectsWithTag(string tag)
		{
			List<GameObject> list = new List<GameObject>();
			foreach (GameObject go in Engine.Objects)
			{
				if (go.tag == tag && go.activeInHierarchy)
				{
					list.Add(go);
				}
			}
			return list.ToArray();
		}
	}

	public enum SendMessageOptions
	{
		RequireReceiver = 0,
		DontRequireReceiver = 1
	}
}
