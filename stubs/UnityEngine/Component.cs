// Stands in for UnityEngine.Component and Behaviour: the link to the GameObject and the enabled flag.
using System;

namespace UnityEngine
{
	public class Component : Object
	{
		internal GameObject go;
		internal bool awoken;

		internal override bool IsAlive()
		{
			return !destroyed && go != null && !go.destroyed;
		}

		public GameObject gameObject
		{
			get { return go; }
		}

		public Transform transform
		{
			get { return go == null ? null : go.transform; }
		}

		public override string name
		{
			get { return go == null ? base.name : go.name; }
			set
			{
				if (go != null)
				{
					go.name = value;
				}
				else
				{
					base.name = value;
				}
			}
		}

		public string tag
		{
			get { return go.tag; }
			set { go.tag = value; }
		}

		public bool CompareTag(string tag)
		{
			return go.tag == tag;
		}

		public Component GetComponent(Type type)
		{
			return go.GetComponent(type);
		}

		public T GetComponent<T>()
		{
			return go.GetComponent<T>();
		}

		public Component GetComponent(string type)
		{
			return go.GetComponent(type);
		}

		public T[] GetComponents<T>()
		{
			return go.GetComponents<T>();
		}

		public Component[] GetComponents(Type type)
		{
			return go.GetComponents(type);
		}

		public T GetComponentInChildren<T>()
		{
			return go.GetComponentInChildren<T>();
		}

		public T GetComponentInChildren<T>(bool includeInactive)
		{
			return go.GetComponentInChildren<T>(includeInactive);
		}

		public Component GetComponentInChildren(Type type)
		{
			return go.GetComponentInChildren(type);
		}

		public T[] GetComponentsInChildren<T>()
		{
			return go.GetComponentsInChildren<T>();
		}

		public T[] GetComponentsInChildren<T>(bool includeInactive)
		{
			return go.GetComponentsInChildren<T>(includeInactive);
		}

		public Component[] GetComponentsInChildren(Type type, bool includeInactive = false)
		{
			return go.GetComponentsInChildren(type, includeInactive);
		}

		public T GetComponentInParent<T>()
		{
			return go.GetComponentInParent<T>();
		}

		public T[] GetComponentsInParent<T>(bool includeInactive = false)
		{
			return go.GetComponentsInParent<T>(includeInactive);
		}

		public void SendMessage(string methodName)
		{
			go.SendMessage(methodName);
		}

		public void SendMessage(string methodName, object value)
		{
			go.SendMessage(methodName, value);
		}

		public void SendMessage(string methodName, SendMessageOptions options)
		{
			go.SendMessage(methodName, options);
		}

		public void SendMessage(string methodName, object value, SendMessageOptions options)
		{
			go.SendMessage(methodName, value, options);
		}

		public void BroadcastMessage(string methodName)
		{
			go.BroadcastMessage(methodName);
		}

		public void BroadcastMessage(string methodName, object parameter)
		{
			go.BroadcastMessage(methodName, parameter);
		}

		public void BroadcastMessage(string methodName, SendMessageOptions options)
		{
			go.BroadcastMessage(methodName, options);
		}

		public void BroadcastMessage(string methodName, object parameter, SendMessageOptions options)
		{
			go.BroadcastMessage(methodName, parameter, options);
		}

		public void SendMessageUpwards(string methodName)
		{
			go.SendMessageUpwards(methodName);
		}

		public void SendMessageUpwards(string methodName, object value)
		{
			go.SendMessageUpwards(methodName, value);
		}

		public void SendMessageUpwards(string methodName, object value, SendMessageOptions options)
		{
			go.SendMessageUpwards(methodName, value, options);
		}

		public Renderer renderer
		{
			get { return go.renderer; }
		}

		public Collider collider
		{
			get { return go.collider; }
		}

		public Camera camera
		{
			get { return go.camera; }
		}

		public Animation animation
		{
			get { return go.animation; }
		}

		public AudioSource audio
		{
			get { return go.audio; }
		}

		public Rigidbody rigidbody
		{
			get { return go.rigidbody; }
		}

		public ParticleSystem particleSystem
		{
			get { return go.particleSystem; }
		}
	}

	public class Behaviour : Component
	{
		internal bool enabledFlag = true;

		public bool enabled
		{
			get { return enabledFlag; }
			set
			{
				if (enabledFlag == value)
				{
					return;
				}
				enabledFlag = value;
				Engine.EnabledChanged(this);
			}
		}

		public bool isActiveAndEnabled
		{
			get { return enabledFlag && go != null && go.activeInHierarchy; }
		}
	}
}
