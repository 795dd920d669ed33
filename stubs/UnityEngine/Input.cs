// Stand-in for Unity's engine API: Input, the touches, mouse and keys of this frame, fed by the
// player and the tests through the Simulate* hooks.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public static class Input
	{
		enum Device
		{
			Touch,
			Mouse,
			Key,
		}

		struct Event
		{
			internal Device device;
			internal Vector2 position;
			internal TouchPhase phase;
			internal int fingerId;
			internal bool down;
			internal KeyCode key;
		}

		static readonly object s_Lock = new object();
		static readonly List<Event> s_Pending = new List<Event>();
		static readonly List<Touch> s_Touches = new List<Touch>();
		static Vector3 s_MousePosition;
		static bool s_MouseHeld;
		static bool s_MouseDown;
		static bool s_MouseUp;
		static readonly HashSet<KeyCode> s_KeysHeld = new HashSet<KeyCode>();
		static readonly HashSet<KeyCode> s_KeysDown = new HashSet<KeyCode>();

		static readonly Dictionary<string, KeyCode> s_KeyNames = new Dictionary<string, KeyCode>
		{
			{ "escape", KeyCode.Escape },
			{ "space", KeyCode.Space },
			{ "left", KeyCode.LeftArrow },
			{ "right", KeyCode.RightArrow },
		};

		static Input()
		{
			Engine.BeforeUpdate += TakePending;
			Engine.EndOfFrame += EndFrame;
			Engine.Resetting += Clear;
		}

		// Hook: a finger at a screen point (pixels, origin bottom left) in the given phase, from the
		// next frame on. Began and Ended last one frame; the first finger also moves the mouse, as on
		// a device.
		public static void SimulateTouch(Vector2 screenPos, TouchPhase phase, int fingerId = 0)
		{
			Queue(new Event { device = Device.Touch, position = screenPos, phase = phase, fingerId = fingerId });
		}

		// Hook: the mouse at a screen point with the left button held or not, from the next frame on.
		public static void SimulateMouse(Vector2 screenPos, bool buttonDown)
		{
			Queue(new Event { device = Device.Mouse, position = screenPos, down = buttonDown });
		}

		// Hook: a key pressed or released, from the next frame on.
		public static void SimulateKey(KeyCode key, bool down)
		{
			Queue(new Event { device = Device.Key, key = key, down = down });
		}

		public static Vector3 mousePosition
		{
			get { return s_MousePosition; }
		}

		public static bool GetMouseButton(int button)
		{
			return button == 0 && s_MouseHeld;
		}

		public static bool GetMouseButtonDown(int button)
		{
			return button == 0 && s_MouseDown;
		}

		public static bool GetMouseButtonUp(int button)
		{
			return button == 0 && s_MouseUp;
		}

		public static int touchCount
		{
			get { return s_Touches.Count; }
		}

		public static Touch GetTouch(int index)
		{
			return s_Touches[index];
		}

		public static bool GetKey(string name)
		{
			return s_KeysHeld.Contains(KeyByName(name));
		}

		public static bool GetKeyDown(string name)
		{
			return GetKeyDown(KeyByName(name));
		}

		public static bool GetKeyDown(KeyCode key)
		{
			return s_KeysDown.Contains(key);
		}

		static KeyCode KeyByName(string name)
		{
			KeyCode key;
			if (name == null || !s_KeyNames.TryGetValue(name, out key))
				throw new ArgumentException("Input Key named: " + name + " is unknown");
			return key;
		}

		static void Queue(Event e)
		{
			lock (s_Lock)
				s_Pending.Add(e);
		}

		// One event per finger, for the mouse and per key each frame; later ones wait their turn.
		static void TakePending()
		{
			var now = new List<Event>();
			lock (s_Lock)
			{
				var busyFingers = new HashSet<int>();
				var busyKeys = new HashSet<KeyCode>();
				bool mouseBusy = false;
				for (int i = 0; i < s_Pending.Count; i++)
				{
					Event e = s_Pending[i];
					bool free;
					if (e.device == Device.Touch)
						free = busyFingers.Add(e.fingerId);
					else if (e.device == Device.Key)
						free = busyKeys.Add(e.key);
					else
					{
						free = !mouseBusy;
						mouseBusy = true;
					}
					if (free)
					{
						now.Add(e);
						s_Pending.RemoveAt(i--);
					}
				}
			}
			foreach (Event e in now)
			{
				if (e.device == Device.Touch)
					ApplyTouch(e);
				else if (e.device == Device.Mouse)
					SetMouse(e.position, e.down);
				else if (e.down)
				{
					if (s_KeysHeld.Add(e.key))
						s_KeysDown.Add(e.key);
				}
				else
					s_KeysHeld.Remove(e.key);
			}
		}

		static void ApplyTouch(Event e)
		{
			int index = s_Touches.FindIndex(t => t.m_FingerId == e.fingerId);
			bool ending = e.phase == TouchPhase.Ended || e.phase == TouchPhase.Canceled;
			bool onScreen = e.position.x >= 0f && e.position.y >= 0f && e.position.x < Screen.width && e.position.y < Screen.height;
			if (index < 0)
			{
				// A finger that was never down has nothing to end; any other phase puts it down, on
				// the screen only, as on a device.
				if (ending || !onScreen)
					return;
				s_Touches.Add(new Touch { m_FingerId = e.fingerId, m_Position = e.position, m_Phase = TouchPhase.Began });
				index = s_Touches.Count - 1;
			}
			else
			{
				// A finger moved past the screen's edge is read at the edge.
				if (!onScreen)
					e.position = new Vector2(Mathf.Clamp(e.position.x, 0f, Screen.width - 1), Mathf.Clamp(e.position.y, 0f, Screen.height - 1));
				Touch touch = s_Touches[index];
				touch.m_DeltaPosition = e.position - touch.m_Position;
				touch.m_Position = e.position;
				touch.m_Phase = e.phase;
				s_Touches[index] = touch;
			}
			if (index == 0)
				SetMouse(e.position, !ending);
		}

		static void SetMouse(Vector2 position, bool held)
		{
			s_MousePosition = new Vector3(position.x, position.y, 0f);
			if (held && !s_MouseHeld)
				s_MouseDown = true;
			else if (!held && s_MouseHeld)
				s_MouseUp = true;
			s_MouseHeld = held;
		}

		// Ended fingers leave; the others stand still until their next event.
		static void EndFrame()
		{
			s_Touches.RemoveAll(t => t.m_Phase == TouchPhase.Ended || t.m_Phase == TouchPhase.Canceled);
			for (int i = 0; i < s_Touches.Count; i++)
			{
				Touch touch = s_Touches[i];
				touch.m_Phase = TouchPhase.Stationary;
				touch.m_DeltaPosition = Vector2.zero;
				s_Touches[i] = touch;
			}
			s_MouseDown = false;
			s_MouseUp = false;
			s_KeysDown.Clear();
		}

		static void Clear()
		{
			lock (s_Lock)
				s_Pending.Clear();
			s_Touches.Clear();
			s_MousePosition = Vector3.zero;
			s_MouseHeld = false;
			s_MouseDown = false;
			s_MouseUp = false;
			s_KeysHeld.Clear();
			s_KeysDown.Clear();
		}
	}
}
