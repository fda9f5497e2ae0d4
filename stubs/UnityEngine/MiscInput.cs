// Stand-in for Unity's UnityEngine.Input (keys, touches; no mouse), Touch, TouchPhase and KeyCode; the host
// feeds events through EngineHost.InputState and they show in the next frame, one change per key/finger.
using System.Collections.Generic;
using UnityEngine;

namespace UnityEngine
{
	/// <summary>
	/// Only five key codes exist here; Unity's KeyCode has members for every key, mouse button and
	/// joystick button.
	/// </summary>
	public enum KeyCode { None = 0, Escape = 27, Q = 113, RightArrow = 275, LeftArrow = 276 }

	public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

	public struct Touch
	{
		public int fingerId;
		public Vector2 position;
		public TouchPhase phase;
	}

	public static class Input
	{
		internal static readonly HashSet<KeyCode> held = new HashSet<KeyCode>(), down = new HashSet<KeyCode>(), up = new HashSet<KeyCode>();
		internal static readonly List<Touch> touchList = new List<Touch>();
		internal static Touch[] touchArray = new Touch[0];

		// no mouse on this device: the host feeds touches
		public static Vector3 mousePosition { get { return Vector3.zero; } }
		public static Touch[] touches { get { return (Touch[])touchArray.Clone(); } }
		public static int touchCount { get { return touchArray.Length; } }
		public static bool GetKeyDown(KeyCode key) { return down.Contains(key); }
		public static bool GetKeyUp(KeyCode key) { return up.Contains(key); }
		/// <summary>
		/// Mouse buttons always read false and mousePosition is always zero here. Unity on a touch
		/// device by default reports the first touch as mouse button 0 and gives its position.
		/// </summary>
		public static bool GetMouseButton(int button) { return false; }
		public static bool GetMouseButtonDown(int button) { return false; }
		public static bool GetMouseButtonUp(int button) { return false; }
	}
}

namespace EngineHost
{
	public static class InputState
	{
		struct Ev
		{
			public int kind, id;
			public Vector3 pos;
		}

		static readonly List<Ev> queue = new List<Ev>();

		public static void KeyDown(KeyCode k) { queue.Add(new Ev { kind = 0, id = (int)k }); }
		public static void KeyUp(KeyCode k) { queue.Add(new Ev { kind = 1, id = (int)k }); }
		public static void TouchBegin(int fingerId, Vector2 pos) { queue.Add(new Ev { kind = 2, id = fingerId, pos = pos }); }
		public static void TouchMove(int fingerId, Vector2 pos) { queue.Add(new Ev { kind = 3, id = fingerId, pos = pos }); }
		public static void TouchEnd(int fingerId, Vector2 pos) { queue.Add(new Ev { kind = 4, id = fingerId, pos = pos }); }
		public static void TouchCancel(int fingerId, Vector2 pos) { queue.Add(new Ev { kind = 5, id = fingerId, pos = pos }); }

		internal static void Clear()
		{
			queue.Clear();
			Input.held.Clear();
			Input.down.Clear();
			Input.up.Clear();
			Input.touchList.Clear();
			Input.touchArray = new Touch[0];
		}

		// Makes the queued events this frame's input state.
		internal static void Latch()
		{
			Input.down.Clear();
			Input.up.Clear();
			List<Touch> touches = Input.touchList;
			touches.RemoveAll(t => t.phase == TouchPhase.Ended || t.phase == TouchPhase.Canceled);
			for (int i = 0; i < touches.Count; i++)
			{
				Touch t = touches[i];
				t.phase = TouchPhase.Stationary;
				touches[i] = t;
			}
			HashSet<long> changed = new HashSet<long>();
			int n = 0;
			for (; n < queue.Count; n++)
			{
				Ev e = queue[n];
				if (!changed.Add(e.kind < 2 ? e.id : 100000L + e.id))
					break;
				KeyCode k = (KeyCode)e.id;
				if (e.kind == 0 && Input.held.Add(k))
					Input.down.Add(k);
				else if (e.kind == 1 && Input.held.Remove(k))
					Input.up.Add(k);
				else if (e.kind >= 2)
				{
					int i = touches.FindIndex(t => t.fingerId == e.id);
					if (e.kind == 2)
						touches.Add(new Touch { fingerId = e.id, position = e.pos, phase = TouchPhase.Began });
					else if (i >= 0)
					{
						Touch t = touches[i];
						t.position = e.pos;
						t.phase = e.kind == 3 ? TouchPhase.Moved : e.kind == 4 ? TouchPhase.Ended : TouchPhase.Canceled;
						touches[i] = t;
					}
				}
			}
			queue.RemoveRange(0, n);
			Input.touchArray = touches.ToArray();
		}
	}
}
