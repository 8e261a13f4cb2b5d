// Stand-in for the Unity engine's built-in components (Animator, renderers, Canvas, camera, 2D collider, AudioSource)
// and the mouse input that the host sets.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public struct AnimatorStateInfo
	{
	}

	public class StateMachineBehaviour
	{
		public virtual void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
		{
		}
	}

	/// <summary>
	/// Holds the data of its controller asset: per bool, the behaviours of that state and its animation events. A state
	/// ends a clip time after its bool turned true, if still true: OnStateExit runs, then each event method is called on
	/// the GameObject's components.
	/// </summary>
	public class Animator : Behaviour
	{
		public const float clipTime = 0.5f;

		class State
		{
			public readonly List<StateMachineBehaviour> behaviours = new List<StateMachineBehaviour>();
			public readonly List<string> events = new List<string>();
			public float enteredAt = -1f;
		}

		readonly Dictionary<string, bool> bools = new Dictionary<string, bool>();
		readonly Dictionary<string, State> states = new Dictionary<string, State>();

		public void AddState(string boolName, StateMachineBehaviour behaviour, params string[] events)
		{
			State s = new State();
			if(behaviour != null)
			{
				s.behaviours.Add(behaviour);
			}
			s.events.AddRange(events);
			states[boolName] = s;
		}

		public bool GetBool(string name)
		{
			bool value;
			return bools.TryGetValue(name, out value) && value;
		}

		public void SetBool(string name, bool value)
		{
			State s;
			if(value && !GetBool(name) && states.TryGetValue(name, out s))
			{
				s.enteredAt = Time.time;
			}
			bools[name] = value;
		}

		internal void Tick()
		{
			foreach(KeyValuePair<string, State> pair in new List<KeyValuePair<string, State>>(states))
			{
				State s = pair.Value;
				if(s.enteredAt < 0f || Time.time - s.enteredAt < clipTime - 0.001f)
				{
					continue;
				}
				s.enteredAt = -1f;
				if(!GetBool(pair.Key))
				{
					continue;
				}
				foreach(StateMachineBehaviour b in s.behaviours)
				{
					b.OnStateExit(this, new AnimatorStateInfo(), 0);
				}
				foreach(string e in s.events)
				{
					Engine.SendMessage(gameObject, e);
				}
			}
		}
	}

	public class SpriteRenderer : Component
	{
		public Color color = new Color(1f, 1f, 1f, 1f);
	}

	public class Canvas : Behaviour
	{
	}

	public class AudioSource : Behaviour
	{
		public float volume = 1f;

		public void PlayOneShot(AudioClip clip)
		{
			Debug.Log("AudioSource plays " + clip.name + " at volume " + volume);
		}
	}

	/// <summary>
	/// Screen points map to world points one to one.
	/// </summary>
	public class Camera : Behaviour
	{
		public static Camera main
		{
			get { return Engine.FindAll<Camera>().Find(c => c.isActiveAndEnabled); }
		}

		public Vector3 ScreenToWorldPoint(Vector3 position)
		{
			return position;
		}
	}

	/// <summary>
	/// A box of size centred on the GameObject's position.
	/// </summary>
	public class BoxCollider2D : Behaviour
	{
		public Vector2 size = new Vector2(1f, 1f);
	}

	public struct RaycastHit2D
	{
		public BoxCollider2D collider;
	}

	public static class Physics2D
	{
		/// <summary>
		/// Only the point raycast: the hit is the first active box that holds the origin.
		/// </summary>
		public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction)
		{
			RaycastHit2D hit = new RaycastHit2D();
			foreach(BoxCollider2D box in Engine.FindAll<BoxCollider2D>())
			{
				Vector3 p = box.transform.position;
				if(box.isActiveAndEnabled && Math.Abs(origin.x - p.x) <= box.size.x / 2f && Math.Abs(origin.y - p.y) <= box.size.y / 2f)
				{
					hit.collider = box;
					break;
				}
			}
			return hit;
		}
	}

	public enum TouchPhase
	{
		Began,
		Moved,
		Stationary,
		Ended,
		Canceled
	}

	public struct Touch
	{
		public TouchPhase phase;
	}

	/// <summary>
	/// Mouse button 0 only, pressed, held and released by the host; there are no touches.
	/// </summary>
	public static class Input
	{
		public static Vector3 mousePosition;
		static bool down;
		static bool held;
		static bool up;

		public static int touchCount
		{
			get { return 0; }
		}

		public static Touch GetTouch(int index)
		{
			throw new ArgumentOutOfRangeException("index", "There are no touches.");
		}

		public static bool GetMouseButtonDown(int button)
		{
			return button == 0 && down;
		}

		public static bool GetMouseButton(int button)
		{
			return button == 0 && held;
		}

		public static bool GetMouseButtonUp(int button)
		{
			return button == 0 && up;
		}

		public static void Press(Vector3 position)
		{
			mousePosition = position;
			down = true;
			held = true;
		}

		public static void Move(Vector3 position)
		{
			mousePosition = position;
		}

		public static void Release(Vector3 position)
		{
			mousePosition = position;
			held = false;
			up = true;
		}

		internal static void EndFrame()
		{
			down = false;
			up = false;
		}
	}
}
