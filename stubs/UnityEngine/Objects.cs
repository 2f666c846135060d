// A stand-in for the Unity engine: objects, components, behaviours and coroutines, with only the
// members the game's scripts and its scene call. Engine.cs runs the frames.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Object
	{
		public string name;

		public static T FindObjectOfType<T>() where T : Component
		{
			foreach (GameObject go in Engine.objects)
			{
				T found = go.activeInHierarchy ? go.GetComponent<T>() : null;
				if (found != null)
					return found;
			}
			return null;
		}
	}

	public class GameObject : Object
	{
		public string tag = "Untagged";
		public Transform transform;
		internal List<Component> components = new List<Component>();
		private bool active = true;

		public GameObject(string name, params Type[] types)
		{
			this.name = name;
			// Of the given types, only RectTransform is looked at, and only to pick the
			// transform's class. Unity's constructor also adds a component for every other type
			// given; this one ignores them.
			transform = Array.IndexOf(types, typeof(RectTransform)) >= 0 ? new RectTransform() : new Transform();
			Attach(transform);
			Engine.objects.Add(this);
		}

		public bool activeSelf { get { return active; } }

		public bool activeInHierarchy
		{
			get { return active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
		}

		public void SetActive(bool value)
		{
			if (active == value)
				return;
			bool was = activeInHierarchy;
			active = value;
			if (was != activeInHierarchy)
				Propagate(value);
		}

		// Awake and OnEnable on activation, OnDisable and the end of coroutines on deactivation,
		// from this object down through the children that are active by themselves.
		private void Propagate(bool nowActive)
		{
			foreach (Component c in components.ToArray())
			{
				MonoBehaviour mb = c as MonoBehaviour;
				if (mb == null)
					continue;
				if (nowActive)
				{
					mb.Awaken();
					if (mb.enabled)
						Engine.Send(mb, "OnEnable");
				}
				else
				{
					if (mb.enabled)
						Engine.Send(mb, "OnDisable");
					mb.StopAllCoroutines();
				}
			}
			foreach (Transform child in transform.children.ToArray())
				if (child.gameObject.active)
					child.gameObject.Propagate(nowActive);
		}

		private void Attach(Component c)
		{
			c.gameObject = this;
			components.Add(c);
		}

		public T AddComponent<T>() where T : Component, new()
		{
			T c = new T();
			Attach(c);
			MonoBehaviour mb = c as MonoBehaviour;
			if (mb != null)
			{
				Engine.behaviours.Add(mb);
				if (activeInHierarchy)
				{
					mb.Awaken();
					if (mb.enabled)
						Engine.Send(mb, "OnEnable");
				}
			}
			return c;
		}

		public T GetComponent<T>() where T : class
		{
			foreach (Component c in components)
				if (c is T)
					return c as T;
			return null;
		}

		/// <summary>Itself first, then its children that are active themselves, depth first.</summary>
		public T GetComponentInChildren<T>() where T : class
		{
			// The object's own component is returned even when the object itself is inactive, and
			// children are entered by activeSelf alone. Unity's GetComponentInChildren returns
			// only components on active objects.
			T found = GetComponent<T>();
			foreach (Transform child in transform.children)
			{
				if (found != null)
					break;
				if (child.gameObject.activeSelf)
					found = child.gameObject.GetComponentInChildren<T>();
			}
			return found;
		}

		public T GetComponentInParent<T>() where T : class
		{
			T found = GetComponent<T>();
			if (found == null && transform.parent != null)
				found = transform.parent.gameObject.GetComponentInParent<T>();
			return found;
		}
	}

	public class Component : Object
	{
		public GameObject gameObject;

		public Transform transform { get { return gameObject.transform; } }

		public string tag { get { return gameObject.tag; } set { gameObject.tag = value; } }

		public T GetComponent<T>() where T : class { return gameObject.GetComponent<T>(); }

		public T GetComponentInChildren<T>() where T : class { return gameObject.GetComponentInChildren<T>(); }

		public T GetComponentInParent<T>() where T : class { return gameObject.GetComponentInParent<T>(); }
	}

	public class Behaviour : Component
	{
		private bool isEnabled = true;

		public bool enabled
		{
			get { return isEnabled; }
			set
			{
				if (isEnabled == value)
					return;
				isEnabled = value;
				MonoBehaviour mb = this as MonoBehaviour;
				if (mb != null && mb.awoken && gameObject.activeInHierarchy)
					Engine.Send(mb, value ? "OnEnable" : "OnDisable");
			}
		}

		public bool isActiveAndEnabled { get { return isEnabled && gameObject.activeInHierarchy; } }
	}

	public class MonoBehaviour : Behaviour
	{
		internal bool awoken;
		internal bool started;

		internal void Awaken()
		{
			if (awoken)
				return;
			awoken = true;
			Engine.Send(this, "Awake");
		}

		public Coroutine StartCoroutine(IEnumerator routine)
		{
			if (!gameObject.activeInHierarchy)
			{
				Debug.LogError("Coroutine couldn't be started because the game object '" + gameObject.name + "' is inactive!");
				return null;
			}
			Coroutine c = new Coroutine(this, routine);
			Engine.coroutines.Add(c);
			c.Step();
			return c;
		}

		public void StopCoroutine(IEnumerator routine)
		{
			foreach (Coroutine c in Engine.coroutines.ToArray())
				if (c.owner == this && c.root == routine)
					c.Stop();
		}

		public void StopAllCoroutines()
		{
			foreach (Coroutine c in Engine.coroutines.ToArray())
				if (c.owner == this)
					c.Stop();
		}
	}

	public class YieldInstruction
	{
	}

	public sealed class WaitForEndOfFrame : YieldInstruction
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

	/// <summary>
	/// One running coroutine. A yielded IEnumerator runs nested on its stack; a yielded Coroutine is
	/// waited for, and resumes this one as soon as it ends.
	/// </summary>
	public sealed class Coroutine : YieldInstruction
	{
		internal MonoBehaviour owner;
		internal IEnumerator root;
		internal bool done;
		internal bool atEndOfFrame;
		internal int resumeFrame;
		internal double resumeTime = -1;
		private Stack<IEnumerator> stack = new Stack<IEnumerator>();
		private List<Coroutine> waiters = new List<Coroutine>();
		private bool waitingForOther;

		internal Coroutine(MonoBehaviour owner, IEnumerator routine)
		{
			this.owner = owner;
			root = routine;
			stack.Push(routine);
		}

		internal bool Ready(bool endOfFrame)
		{
			if (done || waitingForOther)
				return false;
			if (endOfFrame)
				return atEndOfFrame && Time.frameCount >= resumeFrame;
			return !atEndOfFrame && Time.frameCount >= resumeFrame && Engine.time >= resumeTime;
		}

		internal void Step()
		{
			atEndOfFrame = false;
			waitingForOther = false;
			resumeTime = -1;
			while (!done)
			{
				IEnumerator top = stack.Peek();
				bool more;
				try
				{
					more = top.MoveNext();
				}
				catch (Exception e)
				{
					Engine.Report(e);
					Finish();
					return;
				}
				if (!more)
				{
					stack.Pop();
					if (stack.Count == 0)
						Finish();
					continue;
				}
				object yielded = top.Current;
				IEnumerator nested = yielded as IEnumerator;
				Coroutine other = yielded as Coroutine;
				WaitForSeconds seconds = yielded as WaitForSeconds;
				if (nested != null)
				{
					stack.Push(nested);
					continue;
				}
				if (other != null)
				{
					if (other.done)
						continue;
					waitingForOther = true;
					other.waiters.Add(this);
					return;
				}
				resumeFrame = Time.frameCount + 1;
				if (yielded is WaitForEndOfFrame)
				{
					atEndOfFrame = true;
					resumeFrame = Engine.inEndOfFrame ? Time.frameCount + 1 : Time.frameCount;
				}
				else if (seconds != null)
				{
					resumeTime = Engine.time + seconds.seconds;
				}
				return;
			}
		}

		private void Finish()
		{
			done = true;
			Engine.coroutines.Remove(this);
			foreach (Coroutine waiter in waiters)
				if (!waiter.done)
					waiter.Step();
		}

		internal void Stop()
		{
			done = true;
			Engine.coroutines.Remove(this);
		}
	}

	[AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
	public class HeaderAttribute : Attribute
	{
		/// <summary>
		/// The header text is dropped here, while Unity's HeaderAttribute keeps it in its header
		/// field.
		/// </summary>
		public HeaderAttribute(string header)
		{
		}
	}
}
