// Stand-in for the Unity engine's runtime, not the engine itself: scenes that the host registers, the frame loop
// (Start, Update, invokes, coroutines, animator states, OnGUI), Awake on new components, and a reset for tests.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public static class Engine
	{
		public const float frameTime = 0.02f;
		public static int frame;
		public static bool quit;
		public static string loadedScene = string.Empty;

		static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
		static readonly Dictionary<Type, Dictionary<string, MethodInfo>> methods = new Dictionary<Type, Dictionary<string, MethodInfo>>();
		internal static readonly List<GameObject> objects = new List<GameObject>();
		internal static readonly List<Component> components = new List<Component>();
		internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
		internal static readonly List<Invocation> invokes = new List<Invocation>();
		internal static readonly List<AsyncOperation> pendingLoads = new List<AsyncOperation>();
		internal static string pendingScene;
		static List<MonoBehaviour> pendingAwake;

		public static void RegisterScene(string name, Action build)
		{
			scenes[name] = build;
		}

		/// <summary>
		/// Destroys every object not kept with DontDestroyOnLoad, builds the scene, then wakes its components in the
		/// order they were added.
		/// </summary>
		public static void Load(string name)
		{
			if(!scenes.ContainsKey(name))
			{
				Debug.LogError("Scene '" + name + "' is not registered.");
				return;
			}
			foreach(GameObject go in objects.ToArray())
			{
				if(go && go.transform.parent == null && !go.keep)
				{
					Object.Destroy(go);
				}
			}
			Sweep();
			loadedScene = name;
			pendingAwake = new List<MonoBehaviour>();
			scenes[name]();
			List<MonoBehaviour> awake = pendingAwake;
			pendingAwake = null;
			foreach(MonoBehaviour m in awake)
			{
				if(m)
				{
					Call(m, "Awake");
				}
			}
		}

		public static void Step()
		{
			frame++;
			List<Component> list = new List<Component>(components);
			foreach(Component c in list)
			{
				MonoBehaviour m = c as MonoBehaviour;
				if(m && !m.started && m.isActiveAndEnabled)
				{
					m.started = true;
					Call(m, "Start");
				}
			}
			Each(list, "Update");
			foreach(Invocation i in invokes.ToArray())
			{
				if(!i.cancelled && i.owner && Time.time >= i.due - 0.001f)
				{
					if(i.repeat < 0f)
					{
						i.cancelled = true;
					}
					i.due += i.repeat;
					Call(i.owner, i.method);
				}
			}
			foreach(Coroutine co in coroutines.ToArray())
			{
				if(co.Ready())
				{
					co.Advance();
				}
			}
			foreach(Component c in list)
			{
				Animator a = c as Animator;
				if(a && a.isActiveAndEnabled)
				{
					a.Tick();
				}
			}
			Each(list, "OnGUI");
			Input.EndFrame();
			Sweep();

			string next = pendingScene;
			pendingScene = null;
			foreach(AsyncOperation op in pendingLoads.ToArray())
			{
				if(op.allowSceneActivation)
				{
					next = op.scene;
					op.isDone = true;
					pendingLoads.Remove(op);
				}
			}
			if(next != null)
			{
				Load(next);
			}
		}

		public static void Run(float seconds)
		{
			for(int n = (int)Math.Round(seconds / frameTime); n > 0 && !quit; n--)
			{
				Step();
			}
		}

		/// <summary>
		/// Unloads everything and clears the saved store, the log, the time and the services' state.
		/// </summary>
		public static void Reset()
		{
			foreach(GameObject go in objects.ToArray())
			{
				Object.Destroy(go);
			}
			objects.Clear();
			components.Clear();
			coroutines.Clear();
			invokes.Clear();
			pendingLoads.Clear();
			pendingScene = null;
			loadedScene = string.Empty;
			frame = 0;
			quit = false;
			PlayerPrefs.values.Clear();
			Debug.messages.Clear();
			Input.Release(new Vector3());
			Input.EndFrame();
			Social.Active = null;
			GooglePlayGames.PlayGamesPlatform.instance = null;
			GoogleMobileAds.Api.RewardBasedVideoAd.instance = null;
			UnityEngine.Advertisements.Advertisement.isInitialized = false;
		}

		/// <summary>
		/// A prefab the host builds: it is in no scene, gets no Awake, and is copied with Instantiate.
		/// </summary>
		public static GameObject Prefab(string name)
		{
			return new GameObject(name, false);
		}

		public static List<T> FindAll<T>() where T : Component
		{
			List<T> found = new List<T>();
			foreach(Component c in components)
			{
				if(c is T t && c)
				{
					found.Add(t);
				}
			}
			return found;
		}

		internal static void Added(Component c)
		{
			components.Add(c);
			MonoBehaviour m = c as MonoBehaviour;
			if(m == null)
			{
				return;
			}
			if(pendingAwake != null)
			{
				pendingAwake.Add(m);
			}
			else
			{
				Call(m, "Awake");
			}
		}

		/// <summary>
		/// Calls a method without parameters by name, private ones too; an exception is logged, as Unity does.
		/// </summary>
		internal static void Call(MonoBehaviour target, string method)
		{
			// A Start or other method that returns IEnumerator is only called here, which runs
			// none of its body, where Unity starts it as a coroutine.
			MethodInfo mi = Find(target.GetType(), method);
			if(mi == null)
			{
				return;
			}
			try
			{
				mi.Invoke(target, null);
			}
			catch(TargetInvocationException e)
			{
				Debug.LogError(e.InnerException);
			}
		}

		internal static void SendMessage(GameObject go, string method)
		{
			foreach(Component c in go.components.ToArray())
			{
				MonoBehaviour m = c as MonoBehaviour;
				if(m)
				{
					Call(m, method);
				}
			}
		}

		static MethodInfo Find(Type type, string method)
		{
			Dictionary<string, MethodInfo> found;
			if(!methods.TryGetValue(type, out found))
			{
				found = new Dictionary<string, MethodInfo>();
				methods[type] = found;
			}
			MethodInfo mi;
			if(!found.TryGetValue(method, out mi))
			{
				for(Type t = type; mi == null && t != typeof(MonoBehaviour); t = t.BaseType)
				{
					mi = t.GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
				}
				found[method] = mi;
			}
			return mi;
		}

		static void Each(List<Component> list, string method)
		{
			foreach(Component c in list)
			{
				MonoBehaviour m = c as MonoBehaviour;
				if(m && m.started && m.isActiveAndEnabled)
				{
					Call(m, method);
				}
			}
		}

		static void Sweep()
		{
			objects.RemoveAll(o => !o);
			components.RemoveAll(c => !c);
			coroutines.RemoveAll(co => co.done || !co.owner);
			invokes.RemoveAll(i => i.cancelled || !i.owner);
		}
	}

	internal class Invocation
	{
		public MonoBehaviour owner;
		public string method;
		public float due;
		public float repeat;
		public bool cancelled;
	}

	public class Coroutine
	{
		internal MonoBehaviour owner;
		internal bool done;
		readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
		float resumeAt;
		AsyncOperation waitFor;
		int lastFrame = -1;

		internal Coroutine(MonoBehaviour owner, IEnumerator routine)
		{
			this.owner = owner;
			stack.Push(routine);
		}

		internal bool Ready()
		{
			return !done && owner && lastFrame != Engine.frame && Time.time >= resumeAt - 0.001f && (waitFor == null || waitFor.isDone);
		}

		/// <summary>
		/// Runs the routine to its next yield; a yielded routine runs nested until it ends.
		/// </summary>
		internal void Advance()
		{
			lastFrame = Engine.frame;
			while(stack.Count > 0)
			{
				IEnumerator top = stack.Peek();
				if(!top.MoveNext())
				{
					stack.Pop();
					continue;
				}
				if(top.Current is IEnumerator nested)
				{
					stack.Push(nested);
					continue;
				}
				// Yielding a Coroutine only waits one frame here, where Unity waits until that
				// coroutine ends.
				WaitForSeconds wait = top.Current as WaitForSeconds;
				resumeAt = wait != null ? Time.time + wait.seconds : 0f;
				waitFor = top.Current as AsyncOperation;
				return;
			}
			done = true;
		}
	}

	public class WaitForSeconds
	{
		internal float seconds;

		public WaitForSeconds(float seconds)
		{
			this.seconds = seconds;
		}
	}

	public class AsyncOperation
	{
		internal string scene;
		public bool allowSceneActivation = true;
		public bool isDone;
	}

	public static class Application
	{
		public static string loadedLevelName
		{
			get { return Engine.loadedScene; }
		}

		public static void LoadLevel(string name)
		{
			Engine.pendingScene = name;
		}

		public static AsyncOperation LoadLevelAsync(string name)
		{
			AsyncOperation op = new AsyncOperation();
			op.scene = name;
			// The scene loads at the end of the first Step in which allowSceneActivation is true,
			// with no progress reported, unlike Unity's background load.
			Engine.pendingLoads.Add(op);
			return op;
		}

		/// <summary>
		/// Only stops Run before its next frame; Unity closes the player.
		/// </summary>
		public static void Quit()
		{
			Debug.Log("Application.Quit");
			Engine.quit = true;
		}
	}

	public static class Time
	{
		/// <summary>
		/// Fixed at 0.02 seconds per frame, where Unity measures each frame.
		/// </summary>
		public static float deltaTime
		{
			get { return Engine.frameTime; }
		}

		/// <summary>
		/// Counts frames, so it moves only with Step and not with the clock.
		/// </summary>
		public static float time
		{
			get { return Engine.frame * Engine.frameTime; }
		}
	}

	public static class Random
	{
		static readonly System.Random random = new System.Random();

		public static int Range(int min, int max)
		{
			return random.Next(min, max);
		}
	}

	public static class Debug
	{
		public static readonly List<string> messages = new List<string>();

		/// <summary>
		/// Messages are kept in a list, which Reset clears, and not written to a console.
		/// </summary>
		public static void Log(object message)
		{
			messages.Add("" + message);
		}

		public static void LogWarning(object message)
		{
			messages.Add("Warning: " + message);
		}

		public static void LogError(object message)
		{
			messages.Add("Error: " + message);
		}
	}

	/// <summary>
	/// Strings only, held in memory and lost when the process ends, where Unity writes them to
	/// disk.
	/// </summary>
	public static class PlayerPrefs
	{
		internal static readonly Dictionary<string, string> values = new Dictionary<string, string>();

		public static string GetString(string key, string defaultValue)
		{
			string value;
			return values.TryGetValue(key, out value) ? value : defaultValue;
		}

		public static void SetString(string key, string value)
		{
			values[key] = value;
		}

		public static bool HasKey(string key)
		{
			return values.ContainsKey(key);
		}

		public static void DeleteKey(string key)
		{
			values.Remove(key);
		}
	}
}
