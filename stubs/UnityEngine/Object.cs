// Stand-in for Unity's engine: the scene, GameObject and components (UnityEngine).
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Object
	{
		internal bool destroyed;
		public virtual string name { get; set; }

		public static implicit operator bool(Object o) => o != null && !o.destroyed;

		public static void Destroy(Object obj)
		{
			// Destruction takes effect at once here: OnDisable is sent, the object leaves the
			// hierarchy and is marked destroyed, and OnDestroy is never sent. Unity waits until
			// after the current frame's Update loop to destroy the object, and it does call
			// OnDestroy.
			if (!obj) return;
			if (obj is GameObject g)
			{
				if (g.InScene) Engine.Activate(g, false, true);
				if (g.transform.parentT != null) g.transform.parentT.children.Remove(g.transform);
				else Engine.roots.Remove(g);
				Engine.Kill(g);
				return;
			}
			var c = (Component)obj;
			if (c is Behaviour b && b.awoken && b.enabled && c.gameObject.InScene) Engine.Send(b, "OnDisable");
			c.gameObject.components.Remove(c);
			c.destroyed = true;
		}

		/// <summary>
		/// Does nothing in this stub. In Unity, this keeps the object alive across scene loads.
		/// </summary>
		public static void DontDestroyOnLoad(Object obj) { }

		public static Object Instantiate(Object original)
		{
			// Only a GameObject can be copied here, and any other Object throws an
			// InvalidCastException. Unity also accepts a component, cloning its whole GameObject
			// and returning the clone's matching component.
			var g = Copy((GameObject)original, null);
			Engine.roots.Add(g);
			if (g.InScene) Engine.Activate(g, true, true);
			return g;
		}

		static GameObject Copy(GameObject src, Transform parent)
		{
			var g = (GameObject)src.MemberwiseClone();
			g.prefab = false;
			g.components = new List<Component>();
			foreach (var c in src.components)
			{
				var k = (Component)c.MemberwiseClone();
				k.gameObject = g;
				if (k is Behaviour b) b.awoken = b.started = false;
				if (k is Transform t)
				{
					g.transform = t;
					t.children = new List<Transform>();
					t.parentT = parent;
					parent?.children.Add(t);
				}
				g.components.Add(k);
			}
			foreach (var ch in src.transform.children) Copy(ch.gameObject, g.transform);
			return g;
		}
	}

	public class GameObject : Object
	{
		internal List<Component> components = new List<Component>();
		internal bool prefab;
		public Transform transform { get; internal set; }
		public bool activeSelf { get; private set; } = true;

		public GameObject() : this("New Game Object") { }

		public GameObject(string name)
		{
			this.name = name;
			transform = new Transform { gameObject = this };
			components.Add(transform);
			Engine.roots.Add(this);
		}

		public bool activeInHierarchy => activeSelf && (transform.parentT == null || transform.parentT.gameObject.activeInHierarchy);

		internal bool InScene
		{
			get
			{
				var g = this;
				while (g.activeSelf && !g.destroyed)
				{
					if (g.transform.parentT == null) return !g.prefab;
					g = g.transform.parentT.gameObject;
				}
				return false;
			}
		}

		public void SetActive(bool value)
		{
			if (activeSelf == value) return;
			bool was = InScene;
			activeSelf = value;
			if (was != InScene) Engine.Activate(this, value, true);
		}

		public static GameObject Find(string name)
		{
			if (name.Contains('/'))
			{
				var parts = name.TrimStart('/').Split('/');
				Transform t = null;
				foreach (var r in Engine.roots) if (r.name == parts[0]) { t = r.transform; break; }
				for (int i = 1; i < parts.Length && t != null; i++) t = t.Find(parts[i]);
				return t?.gameObject;
			}
			foreach (var r in Engine.roots)
			{
				var g = FindActive(r, name);
				if (g != null) return g;
			}
			return null;
		}

		static GameObject FindActive(GameObject g, string name)
		{
			if (!g.activeSelf) return null;
			if (g.name == name) return g;
			foreach (var c in g.transform.children)
			{
				var f = FindActive(c.gameObject, name);
				if (f != null) return f;
			}
			return null;
		}

		public T GetComponent<T>()
		{
			foreach (var c in components) if (c is T t) return t;
			return default;
		}

		public Component GetComponent(Type type)
		{
			foreach (var c in components) if (type.IsInstanceOfType(c)) return c;
			return null;
		}

		public T[] GetComponentsInChildren<T>(bool includeInactive)
		{
			var list = new List<T>();
			Collect(this, includeInactive, list);
			return list.ToArray();
		}

		static void Collect<T>(GameObject g, bool all, List<T> list)
		{
			if (!all && !g.activeSelf) return;
			foreach (var c in g.components) if (c is T t) list.Add(t);
			foreach (var ch in g.transform.children) Collect(ch.gameObject, all, list);
		}

		public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

		public Component AddComponent(Type type)
		{
			var c = (Component)Activator.CreateInstance(type, nonPublic: true);
			c.gameObject = this;
			components.Add(c);
			if (c is Behaviour b && (Engine.loading || InScene)) Engine.Wake(b);
			return c;
		}

		public Animation animation => GetComponent<Animation>();
		public Collider collider => GetComponent<Collider>();
		public Rigidbody rigidbody => GetComponent<Rigidbody>();
	}

	public class Component : Object
	{
		public GameObject gameObject { get; internal set; }
		public Transform transform => gameObject.transform;
		public override string name { get => gameObject.name; set => gameObject.name = value; }
		public T GetComponent<T>() => gameObject.GetComponent<T>();
		public Component GetComponent(Type type) => gameObject.GetComponent(type);
		public Rigidbody rigidbody => gameObject.rigidbody;
		public Collider collider => gameObject.collider;
	}

	public class Behaviour : Component
	{
		internal bool awoken, started;
		bool on = true;

		public bool enabled
		{
			get => on;
			set
			{
				if (on == value) return;
				on = value;
				if (awoken && gameObject.InScene) Engine.Send(this, value ? "OnEnable" : "OnDisable");
			}
		}

		internal bool Alive => !destroyed && on && awoken && gameObject.InScene;
	}

	public class MonoBehaviour : Behaviour
	{
		public Coroutine StartCoroutine(IEnumerator routine)
		{
			var co = new Coroutine { owner = this };
			co.stack.Push(routine);
			Engine.coroutines.Add(co);
			co.Step();
			return co;
		}

		public void StopAllCoroutines()
		{
			foreach (var co in Engine.coroutines) if (co.owner == this) co.done = true;
		}

		public void Invoke(string methodName, float time) => Engine.invokes.Add(new Engine.Pending { owner = this, method = methodName, due = Engine.time + time });

		public void CancelInvoke(string methodName) => Engine.invokes.RemoveAll(p => p.owner == this && p.method == methodName);

		public static void print(object message) => Console.WriteLine(message);
	}

	public class Transform : Component
	{
		internal Transform parentT;
		internal List<Transform> children = new List<Transform>();
		public Vector3 localPosition;
		public Vector3 localScale = new Vector3(1, 1, 1);
		public Vector3 eulerAngles;

		public Vector3 position
		{
			// World position is the plain sum of local positions up the chain of parents. Unlike
			// Unity, a parent's rotation and scale are ignored.
			get => parentT == null ? localPosition : parentT.position + localPosition;
			set => localPosition = parentT == null ? value : value - parentT.position;
		}

		public Transform parent
		{
			get => parentT;
			set
			{
				// Reparenting keeps localPosition, so the world position shifts with the new
				// parent. Unity's parent setter keeps the world position instead.
				if (parentT != null) parentT.children.Remove(this);
				else Engine.roots.Remove(gameObject);
				parentT = value;
				if (value != null) value.children.Add(this);
				else Engine.roots.Add(gameObject);
			}
		}

		public int childCount => children.Count;
		public Transform GetChild(int index) => children[index];

		public Transform Find(string name)
		{
			foreach (var c in children) if (c.name == name) return c;
			return null;
		}

		public void Rotate(float xAngle, float yAngle, float zAngle) => eulerAngles += new Vector3(xAngle, yAngle, zAngle);
	}
}
