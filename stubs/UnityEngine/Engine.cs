// Stand-in for Unity's engine: the host's frame loop, messages, coroutines, invokes and triggers (UnityEngine).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public static class Engine
	{
		internal class Pending
		{
			public MonoBehaviour owner;
			public string method;
			public double due;
		}

		internal static List<GameObject> roots = new List<GameObject>();
		internal static List<Coroutine> coroutines = new List<Coroutine>();
		internal static List<Pending> invokes = new List<Pending>();
		internal static bool loading;
		internal static double time, realtime;
		internal static int frame;
		static double fixedTime;
		static List<Behaviour> toWake = new List<Behaviour>();
		static Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();

		public static IEnumerable<GameObject> Roots => roots.ToArray();

		public static void Reset()
		{
			loading = false;
			foreach (var r in roots.ToArray()) Object.Destroy(r);
			foreach (var o in Resources.assets.Values) if (o is GameObject g) Kill(g);
			Resources.assets.Clear();
			roots.Clear();
			coroutines.Clear();
			invokes.Clear();
			toWake.Clear();
			Input.keys.Clear();
			Input.next.Clear();
			Input.mousePosition = Vector3.zero;
			time = realtime = fixedTime = 0;
			frame = 0;
			Time.timeScale = 1;
			Time.deltaTime = 0;
		}

		public static void BeginLoad() => loading = true;

		public static void EndLoad()
		{
			loading = false;
			var list = toWake.ToArray();
			toWake.Clear();
			foreach (var b in list) if (!b.awoken && !b.destroyed && b.gameObject.InScene) Wake(b);
		}

		public static void Frame(float dt = 0.02f)
		{
			frame++;
			double scaled = Math.Round((double)dt * Time.timeScale, 7);
			realtime += Math.Round((double)dt, 7);
			time += scaled;
			Time.deltaTime = (float)scaled;
			Input.keys.UnionWith(Input.next);
			Input.next.Clear();
			Pass(null);
			for (fixedTime += scaled; fixedTime >= 0.02 - 1e-9; fixedTime -= 0.02)
			{
				Pass("FixedUpdate");
				Triggers();
			}
			Pass("Update");
			foreach (var p in invokes.Where(p => p.due <= time + 1e-6).OrderBy(p => p.due).ToList())
				if (invokes.Remove(p) && !p.owner.destroyed) Send(p.owner, p.method);
			foreach (var co in coroutines.ToArray()) co.Tick();
			coroutines.RemoveAll(c => c.done);
			Input.keys.Clear();
		}

		public static void Run(float seconds)
		{
			for (int n = (int)Math.Ceiling(seconds / 0.02 - 1e-6); n > 0; n--) Frame();
		}

		public static void SendMessage(string message)
		{
			foreach (var b in Live()) if (b.Alive) Send(b, message);
		}

		internal static List<Component> Scene()
		{
			var list = new List<Component>();
			foreach (var r in roots.ToArray()) Gather(r, list);
			return list;
		}

		static void Gather(GameObject g, List<Component> list)
		{
			if (!g.activeSelf) return;
			list.AddRange(g.components);
			foreach (var ch in g.transform.children) Gather(ch.gameObject, list);
		}

		static IEnumerable<Behaviour> Live() => Scene().OfType<Behaviour>().Where(b => b.enabled && b.awoken);

		static void Pass(string message)
		{
			foreach (var b in Live())
			{
				if (!b.Alive) continue;
				if (!b.started)
				{
					b.started = true;
					Send(b, "Start");
				}
				if (message != null && b.Alive) Send(b, message);
			}
		}

		/// <summary>
		/// Only OnTriggerStay is sent, to both sides, for any two enabled box colliders whose x and
		/// y extents overlap. Unlike Unity, no OnTriggerEnter or OnTriggerExit is sent, no trigger
		/// flag or Rigidbody is needed, and z is ignored.
		/// </summary>
		static void Triggers()
		{
			var boxes = Scene().OfType<BoxCollider>().Where(c => c.enabled).ToList();
			var pairs = new List<(BoxCollider, BoxCollider)>();
			for (int i = 0; i < boxes.Count; i++)
				for (int j = i + 1; j < boxes.Count; j++)
					if (Overlap(boxes[i], boxes[j])) pairs.Add((boxes[i], boxes[j]));
			foreach (var (a, b) in pairs)
			{
				if (!Ready(a) || !Ready(b)) continue;
				Touch(a, b);
				Touch(b, a);
			}
		}

		static bool Overlap(BoxCollider a, BoxCollider b)
		{
			Vector3 p = a.transform.position + a.center, q = b.transform.position + b.center;
			return Math.Abs(p.x - q.x) * 2 < a.size.x + b.size.x && Math.Abs(p.y - q.y) * 2 < a.size.y + b.size.y;
		}

		static bool Ready(Collider c) => !c.destroyed && c.enabled && c.gameObject.InScene;

		static void Touch(Collider c, Collider other)
		{
			foreach (var k in c.gameObject.components.ToArray()) if (k is Behaviour b && b.Alive) Send(b, "OnTriggerStay", other);
		}

		internal static void Wake(Behaviour b)
		{
			if (loading && !b.awoken)
			{
				toWake.Add(b);
				return;
			}
			if (!b.awoken)
			{
				b.awoken = true;
				Send(b, "Awake");
			}
			if (b.enabled && !b.destroyed && b.gameObject.InScene) Send(b, "OnEnable");
		}

		internal static void Activate(GameObject g, bool on, bool top)
		{
			if (!top && !g.activeSelf) return;
			foreach (var c in g.components.ToArray())
			{
				if (c is not Behaviour b || b.destroyed) continue;
				if (on) Wake(b);
				else if (b.awoken && b.enabled) Send(b, "OnDisable");
			}
			foreach (var ch in g.transform.children.ToArray()) Activate(ch.gameObject, on, false);
		}

		internal static void Kill(GameObject g)
		{
			g.destroyed = true;
			foreach (var c in g.components) c.destroyed = true;
			foreach (var ch in g.transform.children) Kill(ch.gameObject);
		}

		internal static void Send(Behaviour b, string name, params object[] args)
		{
			var t = b.GetType();
			if (!methods.TryGetValue((t, name), out var m))
			{
				for (var k = t; k != null && m == null; k = k.BaseType)
					m = k.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
						.FirstOrDefault(x => x.Name == name && x.GetParameters().Length == args.Length);
				methods[(t, name)] = m;
			}
			try
			{
				m?.Invoke(b, args);
			}
			catch (TargetInvocationException e)
			{
				Debug.Log(e.InnerException);
			}
		}
	}

	public class Coroutine
	{
		internal MonoBehaviour owner;
		internal Stack<IEnumerator> stack = new Stack<IEnumerator>();
		internal bool done;
		int readyFrame;
		double until;
		Coroutine wait;

		internal void Tick()
		{
			// Only a destroyed owner ends the coroutine here. Unity also stops a coroutine when
			// its owner's GameObject is deactivated.
			if (owner.destroyed) done = true;
			if (done || Engine.frame < readyFrame || Engine.time < until - 1e-6 || wait != null && !wait.done) return;
			Step();
		}

		internal void Step()
		{
			try
			{
				while (stack.Count > 0)
				{
					var e = stack.Peek();
					if (!e.MoveNext())
					{
						stack.Pop();
						continue;
					}
					if (e.Current is IEnumerator inner)
					{
						stack.Push(inner);
						continue;
					}
					readyFrame = Engine.frame + 1;
					until = e.Current is WaitForSeconds w ? Engine.time + w.seconds : 0;
					wait = e.Current as Coroutine;
					return;
				}
			}
			catch (Exception ex)
			{
				Debug.Log(ex);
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
}
