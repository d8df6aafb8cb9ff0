// Stands in for UnityEngine.MonoBehaviour: coroutines, Invoke and the script life cycle (driven by Engine).
using System.Collections;

namespace UnityEngine
{
	/// <summary>
	/// Hands coroutines, Invoke and their cancelling to Engine, which runs them; StopCoroutine
	/// given a Coroutine only marks it done, and StartCoroutine by name gives null when the named
	/// method returns no IEnumerator.
	/// </summary>
	public class MonoBehaviour : Behaviour
	{
		internal bool started;

		public bool useGUILayout = true;

		public Coroutine StartCoroutine(IEnumerator routine)
		{
			return Engine.StartCoroutine(this, routine, null);
		}

		public Coroutine StartCoroutine(string methodName)
		{
			return StartCoroutine(methodName, null);
		}

		public Coroutine StartCoroutine(string methodName, object value)
		{
			IEnumerator e = Engine.CallByName(this, methodName, value, value != null) as IEnumerator;
			if (e == null)
			{
				return null;
			}
			return Engine.StartCoroutine(this, e, methodName);
		}

		public Coroutine StartCoroutine_Auto(IEnumerator routine)
		{
			return StartCoroutine(routine);
		}

		public void StopCoroutine(string methodName)
		{
			Engine.StopCoroutines(this, methodName, null);
		}

		public void StopCoroutine(IEnumerator routine)
		{
			Engine.StopCoroutines(this, null, routine);
		}

		public void StopCoroutine(Coroutine routine)
		{
			if (routine != null)
			{
				routine.done = true;
			}
		}

		public void StopAllCoroutines()
		{
			Engine.StopCoroutines(this, null, null);
		}

		public void Invoke(string methodName, float time)
		{
			Engine.AddInvoke(this, methodName, time, -1f);
		}

		public void InvokeRepeating(string methodName, float time, float repeatRate)
		{
			Engine.AddInvoke(this, methodName, time, repeatRate);
		}

		public void CancelInvoke()
		{
			Engine.CancelInvoke(this, null);
		}

		public void CancelInvoke(string methodName)
		{
			Engine.CancelInvoke(this, methodName);
		}

		public bool IsInvoking()
		{
			return Engine.IsInvoking(this, null);
		}

		public bool IsInvoking(string methodName)
		{
			return Engine.IsInvoking(this, methodName);
		}

		public static void print(object message)
		{
			Debug.Log(message);
		}
	}

	public sealed class Coroutine : YieldInstruction
	{
		internal MonoBehaviour owner;
		internal string methodName;
		internal IEnumerator root;
		internal System.Collections.Generic.Stack<IEnumerator> stack = new System.Collections.Generic.Stack<IEnumerator>();
		internal bool done;
		internal object waitFor;
		internal float resumeAt;
		internal int lastFrame = -1;
	}

	public class YieldInstruction
	{
	}

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal float seconds;

		public WaitForSeconds(float seconds)
		{
			this.seconds = seconds;
		}
	}

	public sealed class WaitForEndOfFrame : YieldInstruction
	{
	}

	public class AsyncOperation : YieldInstruction
	{
		internal bool finished;
		internal float prog;

		public bool isDone
		{
			get { return finished; }
		}

		public float progress
		{
			get { return finished ? 1f : prog; }
		}

		public int priority { get; set; }

		public bool allowSceneActivation { get; set; } = true;
	}
}
