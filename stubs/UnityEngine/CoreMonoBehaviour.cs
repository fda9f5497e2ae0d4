// Stand-in for Unity's UnityEngine.MonoBehaviour (messages found by name through reflection, Invoke*,
// coroutines), Coroutine, YieldInstruction and WaitForSeconds.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using EngineHost;

namespace UnityEngine
{
	public class YieldInstruction { }

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	public sealed class Coroutine : YieldInstruction
	{
		internal MonoBehaviour owner;
		internal IEnumerator routine;
		internal string methodName;
		internal bool done;
		internal object wait;
		internal float waitUntil;
		internal int lastFrame;
	}

	// The messages one script type answers, looked up once per type.
	sealed class Messages
	{
		internal MethodInfo awake, onEnable, start, update, fixedUpdate, lateUpdate, onDisable, onDestroy;
		static readonly Dictionary<Type, Messages> cache = new Dictionary<Type, Messages>();
		static readonly Dictionary<KeyValuePair<Type, string>, MethodInfo> named = new Dictionary<KeyValuePair<Type, string>, MethodInfo>();

		internal static Messages Of(Type t)
		{
			Messages m;
			if (!cache.TryGetValue(t, out m))
			{
				cache[t] = m = new Messages
				{
					awake = Find(t, "Awake"), onEnable = Find(t, "OnEnable"), start = Find(t, "Start"),
					update = Find(t, "Update"), fixedUpdate = Find(t, "FixedUpdate"), lateUpdate = Find(t, "LateUpdate"),
					onDisable = Find(t, "OnDisable"), onDestroy = Find(t, "OnDestroy"),
				};
			}
			return m;
		}

		// Most derived method of that name with at most one parameter, whatever its access.
		internal static MethodInfo Find(Type type, string name)
		{
			KeyValuePair<Type, string> key = new KeyValuePair<Type, string>(type, name);
			MethodInfo r;
			if (named.TryGetValue(key, out r))
				return r;
			for (Type t = type; r == null && t != null && t != typeof(MonoBehaviour); t = t.BaseType)
				foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if (m.Name == name && m.GetParameters().Length <= 1 && (r == null || m.GetParameters().Length == 0))
						r = m;
			return named[key] = r;
		}
	}

	public class MonoBehaviour : Behaviour
	{
		[NonSerialized] internal bool awoken, started, live, listed, queuedStart, hasRoutines;
		[NonSerialized] internal Messages messages;
		[NonSerialized] internal Action updateFn, fixedUpdateFn, lateUpdateFn;

		internal override void EnabledChanged()
		{
			if (awoken && !destroyed)
			{
				if (enabled)
					Player.Wake(this);
				else
					Player.Sleep(this);
			}
		}

		// Calls `method` on every script of `go`, enabled or not, with `arg` if it takes one parameter.
		internal static void Internal_SendMessage(GameObject go, string method, object arg)
		{
			foreach (Component c in go.components.ToArray())
			{
				MonoBehaviour mb = c as MonoBehaviour;
				if (mb == null || mb.destroyed)
					continue;
				MethodInfo m = Messages.Find(mb.GetType(), method);
				if (m != null)
					Player.Call(mb, m, m.GetParameters().Length == 1 ? new[] { arg } : null);
			}
		}

		public void Invoke(string methodName, float time) { InvokeRepeating(methodName, time, -1f); }

		/// <summary>
		/// This stub accepts any repeatRate, including the negative one that Invoke passes, whereas
		/// Unity's InvokeRepeating throws when repeatRate is not above a small positive minimum.
		/// </summary>
		public void InvokeRepeating(string methodName, float time, float repeatRate)
		{
			MethodInfo m = Messages.Find(GetType(), methodName);
			if (m == null)
			{
				Debug.LogError("Trying to Invoke method: " + GetType().Name + "." + methodName + " couldn't be called.");
				return;
			}
			hasRoutines = true;
			Player.invokes.Add(new Player.Invocation { owner = this, name = methodName, method = m, due = Time.time + time, rate = repeatRate });
		}

		public void CancelInvoke() { CancelInvoke(null); }

		public void CancelInvoke(string methodName)
		{
			foreach (Player.Invocation i in Player.invokes)
				if (i.owner == this && (methodName == null || i.name == methodName))
					i.cancelled = true;
		}

		public bool IsInvoking(string methodName)
		{
			foreach (Player.Invocation i in Player.invokes)
				if (i.owner == this && !i.cancelled && i.name == methodName)
					return true;
			return false;
		}

		public Coroutine StartCoroutine(IEnumerator routine) { return Start(routine, null); }

		public Coroutine StartCoroutine(string methodName) { return StartCoroutine(methodName, null); }

		public Coroutine StartCoroutine(string methodName, object value)
		{
			MethodInfo m = Messages.Find(GetType(), methodName);
			if (m == null || !typeof(IEnumerator).IsAssignableFrom(m.ReturnType))
			{
				Debug.LogError("Coroutine '" + methodName + "' couldn't be started!");
				return null;
			}
			IEnumerator e;
			try
			{
				e = (IEnumerator)m.Invoke(this, m.GetParameters().Length == 1 ? new[] { value } : null);
			}
			catch (TargetInvocationException x)
			{
				Player.LogException(x.InnerException);
				return null;
			}
			return Start(e, methodName);
		}

		Coroutine Start(IEnumerator routine, string methodName)
		{
			if (!gameObject.activeInHierarchy)
			{
				Debug.LogError("Coroutine couldn't be started because the the game object '" + name + "' is inactive!");
				return null;
			}
			hasRoutines = true;
			Coroutine c = new Coroutine { owner = this, routine = routine, methodName = methodName };
			if (Player.Step(c))
				Player.coroutines.Add(c);
			return c;
		}

		public void StopCoroutine(string methodName)
		{
			foreach (Coroutine c in Player.coroutines)
				if (c.owner == this && c.methodName == methodName)
					c.done = true;
		}

		public void StopAllCoroutines()
		{
			foreach (Coroutine c in Player.coroutines)
				if (c.owner == this)
					c.done = true;
		}
	}
}
