// Stands in for the engine's parts that do no work here (logging, input, screen, drawing, sound, effects, Java calls):
// each keeps what the code sets so that the code can read it back.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	/// <summary>
	/// Debug writes each message to standard error with a "Warning: " or "Error: " prefix, and
	/// writes nothing when the GAME_LOG environment variable is "0"; Unity sends it to its own log
	/// instead, and here the context argument is ignored.
	/// </summary>
	public static class Debug
	{
		/// <summary>
		/// Always true in this stub, whereas Unity gives true only in the editor and in development
		/// builds.
		/// </summary>
		public static bool isDebugBuild
		{
			get { return true; }
		}

		internal static bool Quiet = Environment.GetEnvironmentVariable("GAME_LOG") == "0";

		public static void Log(object message)
		{
			Write("", message);
		}

		public static void Log(object message, Object context)
		{
			Write("", message);
		}

		public static void LogWarning(object message)
		{
			Write("Warning: ", message);
		}

		public static void LogWarning(object message, Object context)
		{
			Write("Warning: ", message);
		}

		public static void LogError(object message)
		{
			Write("Error: ", message);
		}

		public static void LogError(object message, Object context)
		{
			Write("Error: ", message);
		}

		static void Write(string prefix, object message)
		{
			if (!Quiet)
			{
				Console.Error.WriteLine(prefix + (message == null ? "Null" : message.ToString()));
			}
		}
	}

	public static class GUI
	{
		/// <summary>
		/// Draws nothing in this stub, whereas Unity draws the label.
		/// </summary>
		public static void Label(Rect position, string text)
		{
		}
	}

	// No Java side: a static field holding a Java object (UnityPlayer.currentActivity) gives a stand-in object, and each call
	// on one is kept in Calls. The activity's billing (purchaseLogin, purchaseLoginPackage) is among them: it takes the buy
	// and pays nothing, so a purchase stays unpaid.
	public class AndroidJavaObject : IDisposable
	{
		public static List<string> Calls = new List<string>();

		public AndroidJavaObject(string className, params object[] args)
		{
		}

		public void Call(string methodName, params object[] args)
		{
			Calls.Add(methodName + "(" + string.Join(", ", args) + ")");
			Debug.Log("Java " + Calls[Calls.Count - 1] + ": not paid");
		}

		/// <summary>
		/// Always gives the type's default value, whereas Unity returns the Java method's result.
		/// </summary>
		public T Call<T>(string methodName, params object[] args)
		{
			return default(T);
		}

		public T GetStatic<T>(string fieldName)
		{
			return typeof(T) == typeof(AndroidJavaObject) ? (T)(object)new AndroidJavaObject(fieldName) : default(T);
		}

		public void CallStatic(string methodName, params object[] args)
		{
		}

		public T CallStatic<T>(string methodName, params object[] args)
		{
			return default(T);
		}

		public void Dispose()
		{
		}
	}

	public class AndroidJavaClass : AndroidJavaObject
	{
		public AndroidJavaClass(string className) : base(className)
		{
		}
	}

	public static class Input
	{
		internal static HashSet<KeyCode> keysDown = new HashSet<KeyCode>();
		internal static bool touched;

		public static bool multiTouchEnabled { get; set; } = true;
		public static Vector3 mousePosition { get; set; }
		public static string inputString { get; set; } = "";
		public static Touch[] touches { get; set; } = new Touch[0];
		public static bool anyKey { get { return false; } }
		public static bool anyKeyDown { get { return false; } }

		public static int touchCount
		{
			get { return touches.Length; }
		}

		public static bool GetKeyDown(KeyCode key)
		{
			return keysDown.Contains(key);
		}

		/// <summary>
		/// GetKeyUp and GetKey always give false in this stub; only GetKeyDown with a KeyCode reads
		/// the keys held in keysDown.
		/// </summary>
		public static bool GetKeyUp(KeyCode key)
		{
			return false;
		}

		public static bool GetKey(KeyCode key)
		{
			return false;
		}

		public static bool GetKeyDown(string name)
		{
			return false;
		}

		public static bool GetKey(string name)
		{
			return false;
		}

		public static bool GetMouseButtonDown(int button)
		{
			return button == 0 && touched;
		}

	}

	public struct Touch
	{
		public int fingerId { get; set; }
		public Vector2 position { get; set; }
		public Vector2 deltaPosition { get; set; }
		public float deltaTime { get; set; }
		public int tapCount { get; set; }
		public TouchPhase phase { get; set; }
	}

	public enum TouchPhase
	{
		Began = 0,
		Moved = 1,
		Stationary = 2,
		Ended = 3,
		Canceled = 4
	}

	public static class Screen
	{
		public static int width { get; set; } = 1280;
		public static int height { get; set; } = 720;
		public static float dpi { get; set; } = 320f;
		public static int sleepTimeout { get; set; }
		public static bool fullScreen { get; set; }

		/// <summary>
		/// Changes the values at once, whereas Unity applies a new resolution only later.
		/// </summary>
		public static void SetResolution(int width, int height, bool fullscreen)
		{
			Screen.width = width;
			Screen.height = height;
			fullScreen = fullscreen;
		}
	}

	public enum KeyCode
	{
		None = 0,
		Backspace = 8,
		Tab = 9,
		Return = 13,
		Escape = 27,
		Space = 32,
		Alpha0 = 48,
		Alpha1 = 49,
		Alpha2 = 50,
		Alpha3 = 51,
		Alpha4 = 52,
		Alpha5 = 53,
		Alpha6 = 54,
		Alpha7 = 55,
		Alpha8 = 56,
		Alpha9 = 57,
		A = 97,
		B = 98,
		C = 99,
		D = 100,
		E = 101,
		F = 102,
		G = 103,
		H = 104,
		I = 105,
		J = 106,
		K = 107,
		L = 108,
		M = 109,
		N = 110,
		O = 111,
		P = 112,
		Q = 113,
		R = 114,
		S = 115,
		T = 116,
		U = 117,
		V = 118,
		W = 119,
		X = 120,
		Y = 121,
		Z = 122,
		Delete = 127,
		UpArrow = 273,
		DownArrow = 274,
		RightArrow = 275,
		LeftArrow = 276,
		Home = 278,
		F1 = 282,
		F2 = 283,
		F3 = 284,
		F4 = 285,
		F5 = 286,
		Menu = 319,
		End = 279,
		Mouse0 = 323,
		Mouse1 = 324
	}

	public class Shader : Object
	{
		/// <summary>
		/// Gives a new Shader for any name, whereas Unity returns null when no shader by that name
		/// is found.
		/// </summary>
		public static Shader Find(string name)
		{
			Shader s = new Shader();
			s.name = name;
			return s;
		}
	}

	public class Texture : Object
	{
		public virtual int width { get; set; }
		public virtual int height { get; set; }
		public FilterMode filterMode { get; set; }
		public TextureWrapMode wrapMode { get; set; }
	}

	public class Texture2D : Texture
	{
		byte[] raw = new byte[0];

		public Texture2D(int width, int height)
		{
			this.width = width;
			this.height = height;
		}

		public Texture2D(int width, int height, TextureFormat format, bool mipmap) : this(width, height)
		{
		}

		/// <summary>
		/// Reads only the width and height from a PNG header (big-endian, bytes 16 to 23) and
		/// always returns true, whereas Unity decodes the image and returns false when it cannot.
		/// </summary>
		public bool LoadImage(byte[] data)
		{
			raw = data ?? new byte[0];
			if (raw.Length >= 24 && raw[1] == 'P' && raw[2] == 'N' && raw[3] == 'G')
			{
				width = (raw[16] << 24) | (raw[17] << 16) | (raw[18] << 8) | raw[19];
				height = (raw[20] << 24) | (raw[21] << 16) | (raw[22] << 8) | raw[23];
			}
			return true;
		}

		public void Apply()
		{
		}

	}

	public enum TextureFormat
	{
		Alpha8 = 1,
		RGB24 = 3,
		RGBA32 = 4,
		ARGB32 = 5
	}

	public enum FilterMode
	{
		Point = 0,
		Bilinear = 1,
		Trilinear = 2
	}

	public enum TextureWrapMode
	{
		Repeat = 0,
		Clamp = 1
	}

	public class Material : Object
	{
		Dictionary<string, object> props = new Dictionary<string, object>();

		public Shader shader { get; set; }
		public int renderQueue { get; set; }

		public Material(Shader shader)
		{
			this.shader = shader;
		}

		public Material(Material source)
		{
			shader = source.shader;
			props = new Dictionary<string, object>(source.props);
			name = source.name;
		}

		public Color color
		{
			get { return GetColor("_Color"); }
			set { SetColor("_Color", value); }
		}

		public Texture mainTexture
		{
			get { return GetTexture("_MainTex"); }
			set { SetTexture("_MainTex", value); }
		}

		public Vector2 mainTextureOffset
		{
			get { return GetTextureOffset("_MainTex"); }
			set { SetTextureOffset("_MainTex", value); }
		}

		public Vector2 mainTextureScale
		{
			get { return GetTextureScale("_MainTex"); }
			set { SetTextureScale("_MainTex", value); }
		}

		T Get<T>(string key, T fallback)
		{
			object v;
			return props.TryGetValue(key, out v) && v is T ? (T)v : fallback;
		}

		public void SetColor(string propertyName, Color color)
		{
			props[propertyName] = color;
		}

		public Color GetColor(string propertyName)
		{
			return Get(propertyName, Color.white);
		}

		public void SetTexture(string propertyName, Texture texture)
		{
			props[propertyName] = texture;
		}

		public Texture GetTexture(string propertyName)
		{
			return Get<Texture>(propertyName, null);
		}

		public void SetFloat(string propertyName, float value)
		{
			props[propertyName] = value;
		}

		public float GetFloat(string propertyName)
		{
			return Get(propertyName, 0f);
		}

		public void SetTextureOffset(string propertyName, Vector2 offset)
		{
			props[propertyName + ":offset"] = offset;
		}

		public Vector2 GetTextureOffset(string propertyName)
		{
			return Get(propertyName + ":offset", Vector2.zero);
		}

		public void SetTextureScale(string propertyName, Vector2 scale)
		{
			props[propertyName + ":scale"] = scale;
		}

		public Vector2 GetTextureScale(string propertyName)
		{
			return Get(propertyName + ":scale", Vector2.one);
		}
	}

	public class Renderer : Component
	{
		Material mat;
		Material[] mats;

		public bool enabled { get; set; } = true;
		public bool castShadows { get; set; }
		public bool receiveShadows { get; set; }
		public int sortingOrder { get; set; }
		public string sortingLayerName { get; set; } = "Default";

		/// <summary>
		/// In this stub, material and sharedMaterial are one object, whereas Unity's material
		/// getter makes a per-renderer copy of the shared material.
		/// </summary>
		public Material material
		{
			get
			{
				if (mat == null)
				{
					mat = new Material((Shader)null);
				}
				return mat;
			}
			set { mat = value; }
		}

		public Material sharedMaterial
		{
			get { return material; }
			set { mat = value; }
		}

		public Material[] materials
		{
			get { return mats ?? new Material[] { material }; }
			set { mats = value; }
		}

		public Material[] sharedMaterials
		{
			get { return materials; }
			set { mats = value; }
		}

		public Bounds bounds
		{
			get { return new Bounds(transform.position, Vector3.zero); }
		}

		/// <summary>
		/// True whenever the renderer is enabled and active, whereas Unity needs some camera to see
		/// it.
		/// </summary>
		public bool isVisible
		{
			get { return enabled && gameObject.activeInHierarchy; }
		}
	}

	public class MeshRenderer : Renderer
	{
	}

	public class SkinnedMeshRenderer : Renderer
	{
	}

	public class TrailRenderer : Renderer
	{
		public float time { get; set; }
		public float startWidth { get; set; }
		public float endWidth { get; set; }
	}

	public class Collider : Component
	{
		public bool enabled { get; set; } = true;
		public bool isTrigger { get; set; }

		public Bounds bounds
		{
			get { return new Bounds(transform.position, Vector3.zero); }
		}

		// Screen and world are one here: a ray hits an enabled collider that it passes through at the collider's own x and y.
		public bool Raycast(Ray ray, out RaycastHit hitInfo, float distance)
		{
			hitInfo = new RaycastHit();
			Vector3 at = transform.position;
			return enabled && gameObject.activeInHierarchy && Mathf.Abs(ray.origin.x - at.x) < 0.5f && Mathf.Abs(ray.origin.y - at.y) < 0.5f;
		}
	}

	public struct RaycastHit
	{
		public Vector3 point { get; set; }
		public Vector3 normal { get; set; }
		public float distance { get; set; }
		public Collider collider { get; set; }

		public Transform transform
		{
			get { return collider == null ? null : collider.transform; }
		}
	}

	public class BoxCollider : Collider
	{
		public Vector3 center { get; set; }
		public Vector3 size { get; set; } = Vector3.one;
	}

	public class Rigidbody : Component
	{
		public bool isKinematic { get; set; }
		public bool useGravity { get; set; } = true;
		public Vector3 velocity { get; set; }
		public Vector3 angularVelocity { get; set; }

		public void AddTorque(Vector3 torque)
		{
			angularVelocity += torque;
		}
	}

	public class Camera : Behaviour
	{
		public float fieldOfView { get; set; } = 60f;
		public float orthographicSize { get; set; } = 1f;
		public bool orthographic { get; set; }
		public float nearClipPlane { get; set; } = 0.3f;
		public float farClipPlane { get; set; } = 1000f;
		public float depth { get; set; }
		public int cullingMask { get; set; } = -1;
		public Color backgroundColor { get; set; } = Color.black;
		public Rect rect { get; set; } = new Rect(0f, 0f, 1f, 1f);
		public float aspect { get; set; } = 16f / 9f;

		public static Camera main
		{
			get
			{
				foreach (GameObject g in Engine.Objects)
				{
					if (g.tag == "MainCamera" && g.activeInHierarchy)
					{
						Camera c = g.GetComponent<Camera>();
						if (c != null)
						{
							return c;
						}
					}
				}
				return null;
			}
		}

		public static Camera mainCamera
		{
			get { return main; }
		}

		/// <summary>
		/// No projection happens in this stub: a world point comes back unchanged, and a screen ray
		/// starts at the screen point and points along +z.
		/// </summary>
		public Vector3 WorldToScreenPoint(Vector3 position)
		{
			return position;
		}

		public Ray ScreenPointToRay(Vector3 position)
		{
			return new Ray(position, Vector3.forward);
		}

		public void Render()
		{
		}
	}

	public struct Ray
	{
		public Vector3 origin;
		public Vector3 direction;

		public Ray(Vector3 origin, Vector3 direction)
		{
			this.origin = origin;
			this.direction = direction.normalized;
		}

	}

	public class ParticleEmitter : Component
	{
		public bool emit { get; set; } = true;
		public bool enabled { get; set; } = true;
		public float minSize { get; set; }
		public float maxSize { get; set; }
		public float minEmission { get; set; }
		public float maxEmission { get; set; }
	}

	public class AnimationClip : Object
	{
		public float length { get; set; }
		public WrapMode wrapMode { get; set; }
	}

	public class AnimationState
	{
		public string name { get; set; }
		public float time { get; set; }
		public float speed { get; set; } = 1f;
		public float length { get; set; }
		public float normalizedTime { get; set; }
		public float weight { get; set; }
		public bool enabled { get; set; }
		public WrapMode wrapMode { get; set; }
		public AnimationClip clip { get; set; }
	}

	public enum WrapMode
	{
		Default = 0,
		Once = 1,
		Clamp = 1,
		Loop = 2,
		PingPong = 4,
		ClampForever = 8
	}

	public enum PlayMode
	{
		StopSameLayer = 0,
		StopAll = 4
	}

	public class Animation : Behaviour, IEnumerable
	{
		Dictionary<string, AnimationState> states = new Dictionary<string, AnimationState>();
		string playing;

		public AnimationClip clip { get; set; }
		public bool playAutomatically { get; set; } = true;
		public WrapMode wrapMode { get; set; }

		public AnimationState this[string name]
		{
			get
			{
				AnimationState s;
				if (!states.TryGetValue(name, out s))
				{
					s = new AnimationState();
					s.name = name;
					states[name] = s;
				}
				return s;
			}
		}

		/// <summary>
		/// Never reports playing in this stub; Play and CrossFade only record a name, and nothing
		/// advances.
		/// </summary>
		public bool isPlaying
		{
			get { return false; }
		}

		public bool IsPlaying(string name)
		{
			return false;
		}

		public bool Play()
		{
			playing = clip != null ? clip.name : null;
			return true;
		}

		public bool Play(string animation)
		{
			playing = animation;
			return true;
		}

		public bool Play(string animation, PlayMode mode)
		{
			return Play(animation);
		}

		public void CrossFade(string animation)
		{
			playing = animation;
		}

		public void CrossFade(string animation, float fadeLength)
		{
			playing = animation;
		}

		public void Stop()
		{
			playing = null;
		}

		public void Stop(string name)
		{
			playing = null;
		}

		public void Sample()
		{
		}

		public IEnumerator GetEnumerator()
		{
			return states.Values.GetEnumerator();
		}
	}

	public class AudioClip : Object
	{
		public float length { get; set; }
	}

	public class AudioSource : Behaviour
	{
		public AudioClip clip { get; set; }
		public float volume { get; set; } = 1f;
		public float pitch { get; set; } = 1f;
		public bool loop { get; set; }
		public bool mute { get; set; }
		public bool playOnAwake { get; set; } = true;
		public float time { get; set; }
		public bool isPlaying { get; private set; }

		public void Play()
		{
			isPlaying = true;
		}

		public void Play(ulong delay)
		{
			isPlaying = true;
		}

		public void PlayOneShot(AudioClip clip)
		{
		}

		public void PlayOneShot(AudioClip clip, float volumeScale)
		{
		}

		public void Stop()
		{
			isPlaying = false;
		}

		public void Pause()
		{
			isPlaying = false;
		}

	}

	public class ParticleSystem : Component
	{
		public bool isPlaying { get; private set; }
		public bool isStopped { get { return !isPlaying; } }
		public bool loop { get; set; }
		public bool playOnAwake { get; set; } = true;
		public float duration { get; set; }
		public float startDelay { get; set; }
		public float startSpeed { get; set; }
		public float startSize { get; set; }
		public float startLifetime { get; set; }
		public Color startColor { get; set; } = Color.white;
		public float playbackSpeed { get; set; } = 1f;
		public float time { get; set; }
		public bool enableEmission { get; set; } = true;
		public float emissionRate { get; set; }
		public int particleCount { get; set; }
		public float gravityModifier { get; set; }

		public void Play()
		{
			isPlaying = true;
		}

		public void Play(bool withChildren)
		{
			isPlaying = true;
		}

		public void Stop()
		{
			isPlaying = false;
		}

		public void Stop(bool withChildren)
		{
			isPlaying = false;
		}

		public void Pause()
		{
			isPlaying = false;
		}

		public void Clear()
		{
		}

		public void Clear(bool withChildren)
		{
		}

		/// <summary>
		/// True until Stop or Pause, whereas Unity also counts particles that are still alive after
		/// stopping.
		/// </summary>
		public bool IsAlive()
		{
			return isPlaying;
		}

		public bool IsAlive(bool withChildren)
		{
			return isPlaying;
		}
	}
}
