// Stand-in for the Unity engine's object model: Object, GameObject, Component, Behaviour, MonoBehaviour, Transform.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public class Object
	{
		public string name;
		internal bool destroyed;

		/// <summary>
		/// A destroyed Object converts to false and equals null, as in Unity.
		/// </summary>
		public static implicit operator bool(Object o)
		{
			return !ReferenceEquals(o, null) && !o.destroyed;
		}

		public static bool operator ==(Object a, Object b)
		{
			if(!a || !b)
			{
				return !a && !b;
			}
			return ReferenceEquals(a, b);
		}

		public static bool operator !=(Object a, Object b)
		{
			return !(a == b);
		}

		public override string ToString()
		{
			return name + " (" + GetType().FullName + ")";
		}

		/// <summary>
		/// Takes effect at once, so the object tests as null right after the call; Unity waits
		/// until the end of the frame.
		/// </summary>
		public static void Destroy(Object o)
		{
			if(!o)
			{
				return;
			}
			GameObject go = o as GameObject;
			if(go == null)
			{
				o.destroyed = true;
				((Component)o).gameObject.components.Remove((Component)o);
				return;
			}
			go.transform.SetParent(null);
			Kill(go);
		}

		static void Kill(GameObject go)
		{
			go.destroyed = true;
			foreach(Component c in go.components)
			{
				c.destroyed = true;
			}
			foreach(Transform child in go.transform.children)
			{
				Kill(child.gameObject);
			}
		}

		public static void DontDestroyOnLoad(Object o)
		{
			GameObject go = o as GameObject;
			(go != null ? go : ((Component)o).gameObject).keep = true;
		}

		/// <summary>
		/// Copies a GameObject with its children and components into the scene; fields that point into the original's
		/// hierarchy point to the copy's counterparts. The copies wake at once.
		/// </summary>
		public static T Instantiate<T>(T original) where T : Object
		{
			Dictionary<Object, Object> map = new Dictionary<Object, Object>();
			List<Component> made = new List<Component>();
			// Only a GameObject can be copied here; Unity also takes a component.
			GameObject copy = Copy((GameObject)(Object)original, map, made);
			foreach(Component c in made)
			{
				for(Type t = c.GetType(); t != typeof(Component); t = t.BaseType)
				{
					foreach(FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					{
						Object value = f.GetValue(c) as Object;
						Object counterpart;
						if(!ReferenceEquals(value, null) && map.TryGetValue(value, out counterpart))
						{
							f.SetValue(c, counterpart);
						}
					}
				}
			}
			foreach(Component c in made)
			{
				Engine.Added(c);
			}
			return (T)(Object)copy;
		}

		static GameObject Copy(GameObject original, Dictionary<Object, Object> map, List<Component> made)
		{
			GameObject go = new GameObject(original.name);
			go.SetActive(original.activeSelf);
			go.transform.localPosition = original.transform.localPosition;
			go.transform.localScale = original.transform.localScale;
			go.transform.eulerAngles = original.transform.eulerAngles;
			map[original] = go;
			map[original.transform] = go.transform;
			foreach(Component c in original.components)
			{
				if(c is Transform)
				{
					continue;
				}
				// A shallow copy: list and array fields stay shared with the original, and private
				// fields are copied too, where Unity gives the copy its own serialized values.
				Component clone = (Component)c.MemberwiseClone();
				clone.gameObject = go;
				go.components.Add(clone);
				map[c] = clone;
				made.Add(clone);
			}
			foreach(Transform child in original.transform.children)
			{
				Copy(child.gameObject, map, made).transform.SetParent(go.transform);
			}
			return go;
		}
	}

	public sealed class GameObject : Object
	{
		internal readonly List<Component> components = new List<Component>();
		internal bool keep;
		bool inScene;

		public Transform transform { get; private set; }
		public bool activeSelf { get; private set; }

		public GameObject(string name) : this(name, true)
		{
		}

		internal GameObject(string name, bool inScene)
		{
			this.name = name;
			this.inScene = inScene;
			activeSelf = true;
			if(inScene)
			{
				Engine.objects.Add(this);
			}
			transform = new Transform();
			Attach(transform);
		}

		public GameObject gameObject
		{
			get { return this; }
		}

		public bool active
		{
			get { return activeSelf; }
			set { activeSelf = value; }
		}

		public bool activeInHierarchy
		{
			get { return activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
		}

		public void SetActive(bool value)
		{
			activeSelf = value;
		}

		public T AddComponent<T>() where T : Component, new()
		{
			T c = new T();
			Attach(c);
			return c;
		}

		internal Component AddComponent(Type type)
		{
			Component c = (Component)Activator.CreateInstance(type);
			Attach(c);
			return c;
		}

		public T GetComponent<T>()
		{
			foreach(Component c in components)
			{
				if(c is T t && c)
				{
					return t;
				}
			}
			return default(T);
		}

		void Attach(Component c)
		{
			c.gameObject = this;
			components.Add(c);
			if(inScene)
			{
				Engine.Added(c);
			}
		}
	}

	public class Component : Object
	{
		public GameObject gameObject { get; internal set; }

		public Transform transform
		{
			get { return gameObject.transform; }
		}

		public T GetComponent<T>()
		{
			return gameObject.GetComponent<T>();
		}
	}

	public class Behaviour : Component
	{
		public bool enabled = true;

		public bool isActiveAndEnabled
		{
			get { return enabled && gameObject.activeInHierarchy; }
		}
	}

	public class MonoBehaviour : Behaviour
	{
		internal bool started;

		public static void print(object message)
		{
			Debug.Log(message);
		}

		/// <summary>
		/// Runs the routine at once up to its first yield; the frame loop resumes it.
		/// </summary>
		public Coroutine StartCoroutine(IEnumerator routine)
		{
			Coroutine co = new Coroutine(this, routine);
			Engine.coroutines.Add(co);
			co.Advance();
			return co;
		}

		public void Invoke(string methodName, float time)
		{
			InvokeRepeating(methodName, time, -1f);
		}

		public void InvokeRepeating(string methodName, float time, float repeatRate)
		{
			Invocation i = new Invocation();
			i.owner = this;
			i.method = methodName;
			i.due = Time.time + time;
			i.repeat = repeatRate;
			Engine.invokes.Add(i);
		}

		public void CancelInvoke(string methodName)
		{
			foreach(Invocation i in Engine.invokes)
			{
				if(i.owner == this && i.method == methodName)
				{
					i.cancelled = true;
				}
			}
		}
	}

	/// <summary>
	/// Children are walked by index, so reordering them inside a foreach does not throw.
	/// </summary>
	public class Transform : Component, IEnumerable
	{
		Transform parentTransform;
		internal readonly List<Transform> children = new List<Transform>();

		public Vector3 localPosition;
		public Vector3 localScale = new Vector3(1f, 1f, 1f);
		public Vector3 eulerAngles;

		public Transform parent
		{
			get { return parentTransform; }
			set { SetParent(value); }
		}

		/// <summary>
		/// Adds the parents' positions only, ignoring their scale and rotation, which Unity
		/// applies.
		/// </summary>
		public Vector3 position
		{
			get { return ReferenceEquals(parentTransform, null) ? localPosition : parentTransform.position + localPosition; }
			set { localPosition = ReferenceEquals(parentTransform, null) ? value : value - parentTransform.position; }
		}

		public int childCount
		{
			get { return children.Count; }
		}

		/// <summary>
		/// Keeps the local position, so the world position moves with the new parent; Unity's
		/// SetParent keeps the world position by default.
		/// </summary>
		public void SetParent(Transform p)
		{
			if(!ReferenceEquals(parentTransform, null))
			{
				parentTransform.children.Remove(this);
			}
			parentTransform = p;
			if(!ReferenceEquals(p, null))
			{
				p.children.Add(this);
			}
		}

		public Transform GetChild(int index)
		{
			return children[index];
		}

		public int GetSiblingIndex()
		{
			return ReferenceEquals(parentTransform, null) ? 0 : parentTransform.children.IndexOf(this);
		}

		public void SetSiblingIndex(int index)
		{
			// A root transform has no parent list here, so this throws, where Unity reorders the
			// scene's roots.
			List<Transform> siblings = parentTransform.children;
			siblings.Remove(this);
			siblings.Insert(Math.Min(index, siblings.Count), this);
		}

		public void SetAsFirstSibling()
		{
			SetSiblingIndex(0);
		}

		public IEnumerator GetEnumerator()
		{
			for(int i = 0; i < children.Count; i++)
			{
				yield return children[i];
			}
		}
	}
}
