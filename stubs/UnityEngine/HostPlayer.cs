// Stand-in for Unity's player loop (no Unity type of its own): the host-facing EngineHost.Player runs
// scene loading, frames (Start, FixedUpdate + physics, Update, coroutines, Invoke, LateUpdate, Destroy).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using Object = UnityEngine.Object;

namespace EngineHost
{
	public static class Player
	{
		public static float FrameTime = 1f / 30f;
		public static bool Quit;
		public static Action<string> Log = s => Console.WriteLine(s);

		internal sealed class Invocation
		{
			internal MonoBehaviour owner;
			internal string name;
			internal MethodInfo method;
			internal float due, rate;
			internal bool cancelled;
		}

		internal static readonly List<GameObject> objects = new List<GameObject>();
		internal static readonly List<Invocation> invokes = new List<Invocation>();
		internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
		static readonly List<MonoBehaviour> updates = new List<MonoBehaviour>(), fixedUpdates = new List<MonoBehaviour>(),
			lateUpdates = new List<MonoBehaviour>(), startQueue = new List<MonoBehaviour>(), listed = new List<MonoBehaviour>();
		static readonly List<Object> destroyQueue = new List<Object>();
		static readonly List<KeyValuePair<float, Object>> delayed = new List<KeyValuePair<float, Object>>();
		static List<Component> pending;
		static readonly Dictionary<int, Action> levels = new Dictionary<int, Action>();
		static readonly Dictionary<string, int> levelNames = new Dictionary<string, int>();
		static Action levelToLoad;
		static bool levelAdditive, unlisted;
		static float fixedAcc;
		internal static int frameCount;
		internal static bool inFixed;
		static string prefsDir;

		public static string PrefsDir
		{
			get
			{
				return prefsDir ?? Environment.GetEnvironmentVariable("GAME_PREFS_DIR")
					?? System.IO.Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".config/game-prefs");
			}
			set { prefsDir = value; PlayerPrefs.Unload(); }
		}

		public static void Reset()
		{
			for (int pass = 0; pass < 3 && objects.Count > 0; pass++)
				foreach (GameObject go in objects.ToArray())
					if (go.transform.m_parent == null)
						DestroyNow(go);
			objects.Clear();
			invokes.Clear();
			coroutines.Clear();
			updates.Clear();
			fixedUpdates.Clear();
			lateUpdates.Clear();
			startQueue.Clear();
			listed.Clear();
			destroyQueue.Clear();
			delayed.Clear();
			levelToLoad = null;
			fixedAcc = 0;
			Time.time = Time.realtimeSinceStartup = 0;
			Time.timeScale = 1;
			Time.fixedDeltaTime = 0.02f;
			Time.frameDelta = 0;
			InputState.Clear();
			Physics.Internal_Reset();
			Quit = false;
		}

		public static void LoadScene(Action build)
		{
			List<Component> outer = pending;
			pending = new List<Component>();
			List<Component> made = pending;
			try
			{
				build();
			}
			finally
			{
				pending = outer;
			}
			foreach (Component c in made)
				Attach(c);
			foreach (Component c in made)
			{
				MonoBehaviour mb = c as MonoBehaviour;
				if (mb != null && !mb.destroyed && !mb.gameObject.isPrefab && mb.gameObject.activeInHierarchy)
					Wake(mb);
			}
		}

		public static void RegisterLevel(int index, string name, Action build)
		{
			levels[index] = build;
			levelNames[name] = index;
		}

		internal static void RequestLevel(int index, string name, bool additive)
		{
			if (name != null && levelNames.ContainsKey(name))
				index = levelNames[name];
			if (!levels.ContainsKey(index))
			{
				Debug.LogError("Level '" + (name ?? index.ToString()) + "' couldn't be loaded because it has not been added to the build settings.");
				return;
			}
			levelToLoad = levels[index];
			levelAdditive = additive;
			if (!additive)
				Application.loadedLevel = index;
		}

		public static void MarkPrefab(GameObject root)
		{
			root.isPrefab = true;
			foreach (Component c in root.components)
				if (c.attached)
				{
					c.attached = false;
					c.Internal_OnDetach();
				}
			foreach (Transform child in root.transform.children)
				MarkPrefab(child.gameObject);
		}

		public static List<GameObject> AllObjects()
		{
			return objects.FindAll(go => !go.isPrefab && !go.destroyed);
		}

		public static void Advance(float seconds)
		{
			float end = Time.realtimeSinceStartup + seconds - FrameTime * 0.01f;
			while (Time.realtimeSinceStartup < end && !Quit)
				Frame();
		}

		public static void Frame()
		{
			frameCount++;
			// Both clocks advance by the fixed FrameTime each frame rather than by measured
			// wall-clock time as in Unity, so Time values never depend on how long a frame really
			// took.
			Time.realtimeSinceStartup += FrameTime;
			Time.frameDelta = FrameTime * Time.timeScale;
			Time.time += Time.frameDelta;
			InputState.Latch();

			for (int i = 0; i < startQueue.Count; i++)
			{
				MonoBehaviour mb = startQueue[i];
				mb.queuedStart = false;
				if (!mb.live || mb.started)
					continue;
				mb.started = true;
				if (mb.messages.start != null)
					Call(mb, mb.messages.start, null);
			}
			startQueue.Clear();

			fixedAcc += Time.frameDelta;
			// Catch-up is capped at 20 fixed steps per frame, and any remainder stays in fixedAcc
			// for later frames, whereas Unity bounds catch-up through Time.maximumDeltaTime.
			for (int steps = 0; Time.fixedDeltaTime > 0 && fixedAcc >= Time.fixedDeltaTime * 0.9999f && steps < 20; steps++)
			{
				fixedAcc -= Time.fixedDeltaTime;
				inFixed = true;
				Run(fixedUpdates, 1);
				Physics.Internal_Simulate(Time.fixedDeltaTime);
				inFixed = false;
			}

			Run(updates, 0);

			int n = coroutines.Count;
			for (int i = 0; i < n; i++)
			{
				Coroutine c = coroutines[i];
				if (c.done || c.lastFrame == frameCount)
					continue;
				Coroutine child = c.wait as Coroutine;
				WWW www = c.wait as WWW;
				// Only a child Coroutine, a WWW or a WaitForSeconds is waited on. Any other
				// yielded value, including WaitForFixedUpdate and WaitForEndOfFrame, resumes in
				// this pass of the next frame after Update. Unity instead resumes those after the
				// physics step or at the end of the frame.
				if (child != null ? child.done : www != null ? www.isDone : Time.time >= c.waitUntil)
					Step(c);
			}
			coroutines.RemoveAll(c => c.done);

			if (Time.timeScale > 0)
			{
				n = invokes.Count;
				for (int i = 0; i < n; i++)
				{
					Invocation inv = invokes[i];
					for (int k = 0; k < 10 && !inv.cancelled && inv.due <= Time.time; k++)
					{
						if (inv.rate > 0)
							inv.due += inv.rate;
						else
							inv.cancelled = true;
						Call(inv.owner, inv.method, null);
					}
				}
				invokes.RemoveAll(i => i.cancelled);
			}

			Run(lateUpdates, 2);

			for (int i = delayed.Count - 1; i >= 0; i--)
				if (delayed[i].Key <= Time.time)
				{
					destroyQueue.Add(delayed[i].Value);
					delayed.RemoveAt(i);
				}
			for (int i = 0; i < destroyQueue.Count; i++)
				DestroyNow(destroyQueue[i]);
			destroyQueue.Clear();

			if (unlisted)
			{
				unlisted = false;
				Predicate<MonoBehaviour> gone = mb => !mb.live;
				updates.RemoveAll(gone);
				fixedUpdates.RemoveAll(gone);
				lateUpdates.RemoveAll(gone);
				foreach (MonoBehaviour mb in listed)
					mb.listed = mb.live;
				listed.RemoveAll(gone);
			}

			if (levelToLoad != null)
			{
				Action build = levelToLoad;
				if (!levelAdditive)
				{
					bool quit = Quit;
					Reset();
					Quit = quit;
				}
				levelToLoad = null;
				LoadScene(build);
			}
		}

		static void Run(List<MonoBehaviour> list, int which)
		{
			int n = list.Count;
			for (int i = 0; i < n; i++)
			{
				MonoBehaviour mb = list[i];
				if (!mb.live || !mb.started)
					continue;
				try
				{
					(which == 0 ? mb.updateFn : which == 1 ? mb.fixedUpdateFn : mb.lateUpdateFn)();
				}
				catch (Exception e)
				{
					LogException(e);
				}
			}
		}

		// Runs a coroutine to its next yield; false when it has finished.
		internal static bool Step(Coroutine c)
		{
			c.lastFrame = frameCount;
			try
			{
				if (c.done || !c.routine.MoveNext())
					return !(c.done = true);
			}
			catch (Exception e)
			{
				LogException(e);
				return !(c.done = true);
			}
			c.wait = c.routine.Current;
			WaitForSeconds w = c.wait as WaitForSeconds;
			c.waitUntil = w != null ? Time.time + w.seconds : float.MinValue;
			return !c.done;
		}

		internal static void Call(MonoBehaviour mb, MethodInfo m, object[] args)
		{
			try
			{
				IEnumerator e = m.Invoke(mb, args) as IEnumerator;
				if (e != null)
					mb.StartCoroutine(e);
			}
			catch (Exception e)
			{
				LogException(e is TargetInvocationException ? e.InnerException : e);
			}
		}

		internal static void LogException(Exception e)
		{
			string at = (e.StackTrace ?? "").Split('\n')[0].Trim();
			int cut = at.IndexOf(" [0x");
			Log("error: " + e.GetType().Name + ": " + e.Message + " " + (cut > 0 ? at.Substring(0, cut) : at));
		}

		// A component was added by AddComponent.
		internal static void Added(Component c)
		{
			if (c.gameObject.isPrefab)
				return;
			if (pending != null)
			{
				pending.Add(c);
				return;
			}
			Attach(c);
			MonoBehaviour mb = c as MonoBehaviour;
			if (mb != null && c.gameObject.activeInHierarchy)
				Wake(mb);
		}

		// A hierarchy was made by Instantiate.
		internal static void Created(GameObject root)
		{
			List<Component> all = new List<Component>();
			foreach (Component c in root.GetComponentsInChildren<Component>(true))
				if (!(c is Transform))
					all.Add(c);
			if (pending != null)
			{
				pending.AddRange(all);
				return;
			}
			foreach (Component c in all)
				Attach(c);
			foreach (Component c in all)
				if (c is MonoBehaviour && !c.destroyed && c.gameObject.activeInHierarchy)
					Wake((MonoBehaviour)c);
		}

		static void Attach(Component c)
		{
			if (c.attached || c.destroyed || c.gameObject.isPrefab)
				return;
			c.attached = true;
			c.Internal_OnAttach();
		}

		// Awake if not yet, then OnEnable if enabled and active.
		internal static void Wake(MonoBehaviour mb)
		{
			if (mb.messages == null)
				mb.messages = Messages.Of(mb.GetType());
			if (!mb.awoken)
			{
				mb.awoken = true;
				if (mb.messages.awake != null)
					Call(mb, mb.messages.awake, null);
			}
			if (mb.live || !mb.enabled || mb.destroyed || !mb.gameObject.activeInHierarchy)
				return;
			mb.live = true;
			if (!mb.listed)
			{
				mb.listed = true;
				listed.Add(mb);
				Messages m = mb.messages;
				if (m.update != null)
					updates.Add(mb);
				if (m.fixedUpdate != null)
					fixedUpdates.Add(mb);
				if (m.lateUpdate != null)
					lateUpdates.Add(mb);
				if (mb.updateFn == null)
				{
					mb.updateFn = Fn(mb, m.update);
					mb.fixedUpdateFn = Fn(mb, m.fixedUpdate);
					mb.lateUpdateFn = Fn(mb, m.lateUpdate);
				}
			}
			if (!mb.started && !mb.queuedStart)
			{
				mb.queuedStart = true;
				startQueue.Add(mb);
			}
			if (mb.messages.onEnable != null)
				Call(mb, mb.messages.onEnable, null);
		}

		static Action Fn(MonoBehaviour mb, MethodInfo m)
		{
			if (m == null)
				return null;
			if (m.ReturnType == typeof(void) && m.GetParameters().Length == 0)
				return (Action)Delegate.CreateDelegate(typeof(Action), mb, m);
			return () => m.Invoke(mb, null);
		}

		// OnDisable if enabled and active.
		internal static void Sleep(MonoBehaviour mb)
		{
			if (!mb.live)
				return;
			mb.live = false;
			unlisted = true;
			if (mb.messages.onDisable != null)
				Call(mb, mb.messages.onDisable, null);
		}


		// The object's activeInHierarchy changed through SetActive or a new parent.
		internal static void ActiveChanged(GameObject go, bool active)
		{
			if (go.isPrefab || go.destroyed || pending != null)
				return;
			foreach (Component c in go.components.ToArray())
			{
				MonoBehaviour mb = c as MonoBehaviour;
				if (mb == null || mb.destroyed)
					continue;
				if (active)
					Wake(mb);
				else
				{
					// Like Unity, coroutines end here but Invokes go on (Map.Hide relies on it).
					Sleep(mb);
					if (mb.hasRoutines)
						mb.StopAllCoroutines();
				}
			}
			foreach (Transform child in go.transform.children.ToArray())
				if (child.gameObject.activeSelf)
					ActiveChanged(child.gameObject, active);
		}

		internal static void QueueDestroy(Object obj, float t)
		{
			if (t > 0)
				delayed.Add(new KeyValuePair<float, Object>(Time.time + t, obj));
			else
				destroyQueue.Add(obj);
		}

		static void DestroyNow(Object obj)
		{
			if (obj.destroyed)
				return;
			GameObject go = obj as GameObject;
			Component comp = obj as Component;
			if (go != null)
			{
				if (go.activeInHierarchy)
					ActiveChanged(go, false);
				Kill(go);
				go.transform.SetParentRaw(null);
			}
			else if (comp is Transform)
				Debug.LogError("Destroying the transform component is not permitted.");
			else if (comp != null)
			{
				Kill(comp);
				comp.gameObject.components.Remove(comp);
			}
			else
				obj.destroyed = true;
		}

		static void Kill(GameObject go)
		{
			foreach (Transform child in go.transform.children.ToArray())
				Kill(child.gameObject);
			foreach (Component c in go.components.ToArray())
				Kill(c);
			go.destroyed = true;
			objects.Remove(go);
		}

		static void Kill(Component c)
		{
			MonoBehaviour mb = c as MonoBehaviour;
			if (mb != null)
			{
				Sleep(mb);
				if (mb.hasRoutines)
				{
					mb.StopAllCoroutines();
					mb.CancelInvoke();
				}
				if (mb.awoken && mb.messages.onDestroy != null)
					Call(mb, mb.messages.onDestroy, null);
			}
			if (c.attached)
			{
				c.attached = false;
				c.Internal_OnDetach();
			}
			c.destroyed = true;
		}
	}
}
