// Stand-in for Unity's engine: value types, static services and the small components (UnityEngine).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace UnityEngine
{
	public struct Vector2
	{
		public float x, y;

		public Vector2(float x, float y)
		{
			this.x = x;
			this.y = y;
		}

		public static Vector2 operator +(Vector2 a, Vector2 b) => new Vector2(a.x + b.x, a.y + b.y);
		public static Vector2 operator -(Vector2 a, Vector2 b) => new Vector2(a.x - b.x, a.y - b.y);
		public static Vector2 operator *(Vector2 a, float d) => new Vector2(a.x * d, a.y * d);
		public static implicit operator Vector3(Vector2 v) => new Vector3(v.x, v.y, 0);
		public static implicit operator Vector2(Vector3 v) => new Vector2(v.x, v.y);
		public override string ToString() => string.Format(CultureInfo.InvariantCulture, "({0:F1}, {1:F1})", x, y);
	}

	public struct Vector3
	{
		public float x, y, z;
		public static Vector3 zero => new Vector3(0, 0, 0);

		public Vector3(float x, float y, float z)
		{
			this.x = x;
			this.y = y;
			this.z = z;
		}

		public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
		public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
		public static Vector3 operator *(Vector3 a, float d) => new Vector3(a.x * d, a.y * d, a.z * d);
		public override string ToString() => string.Format(CultureInfo.InvariantCulture, "({0:F1}, {1:F1}, {2:F1})", x, y, z);
	}

	public struct Rect
	{
		public float x, y, width, height;

		public Rect(float x, float y, float width, float height)
		{
			this.x = x;
			this.y = y;
			this.width = width;
			this.height = height;
		}
	}

	public struct Color
	{
		public float r, g, b, a;
		public static Color white => new Color(1, 1, 1, 1);

		public Color(float r, float g, float b, float a)
		{
			// Each channel is clamped to 0..1 in this stub, unlike Unity's Color constructor,
			// which stores the values as given.
			this.r = Mathf.Clamp01(r);
			this.g = Mathf.Clamp01(g);
			this.b = Mathf.Clamp01(b);
			this.a = Mathf.Clamp01(a);
		}
	}

	public static class Mathf
	{
		public static float Floor(float f) => MathF.Floor(f);
		public static float Clamp01(float value) => Clamp(value, 0, 1);
		public static float Clamp(float value, float min, float max) => value < min ? min : value > max ? max : value;
		public static float Max(float a, float b) => Math.Max(a, b);
		public static float Min(float a, float b) => Math.Min(a, b);
		public static float Abs(float f) => Math.Abs(f);
		public static float Round(float f) => MathF.Round(f);
		public static float Lerp(float a, float b, float t) => a + (b - a) * Clamp01(t);
	}

	public static class Random
	{
		static System.Random rng = new System.Random();
		public static float value => (float)rng.NextDouble();
		public static int Range(int min, int max) => rng.Next(min, max);
		public static float Range(float min, float max) => min + (float)rng.NextDouble() * (max - min);
		public static void InitState(int seed) => rng = new System.Random(seed);
	}

	public static class Time
	{
		public static float timeScale { get; set; } = 1;
		public static float deltaTime { get; internal set; }
		/// <summary>
		/// Fixed at 0.02 and read-only here, whereas Unity lets the fixed step be set.
		/// </summary>
		public static float fixedDeltaTime => 0.02f;
		public static float time => (float)Engine.time;
		public static float realtimeSinceStartup => (float)Engine.realtime;
	}

	public static class Input
	{
		internal static HashSet<string> keys = new HashSet<string>(), next = new HashSet<string>();
		public static Vector3 mousePosition;
		public static bool GetKeyDown(string name) => keys.Contains(name);
		public static void PressKey(string name) => next.Add(name);
	}

	public static class Screen
	{
		/// <summary>
		/// Height is a settable field that defaults to 768 and width is always 1024. Unity reports
		/// the real window size through read-only properties.
		/// </summary>
		public static int height = 768;
		public static int width => 1024;
	}

	public enum RuntimePlatform { OSXEditor, WindowsPlayer, IPhonePlayer, Android, LinuxPlayer }

	public static class Application
	{
		// The device the program runs as: LinuxPlayer unless the host sets another.
		public static RuntimePlatform platform = RuntimePlatform.LinuxPlayer;
		public static void Quit() => Console.WriteLine("[device] Application.Quit");
		public static void OpenURL(string url) => Console.WriteLine("[device] open URL " + url);
	}

	public static class Debug
	{
		public static void Log(object message) => Console.WriteLine(message);
	}

	public static class Resources
	{
		internal static Dictionary<string, Object> assets = new Dictionary<string, Object>();

		/// <summary>
		/// Returns only what Register stored under exactly this key, and null otherwise. Unity
		/// loads assets from the project's Resources folders.
		/// </summary>
		public static Object Load(string path) => assets.TryGetValue(path, out var o) ? o : null;

		public static void Register(string path, Object asset)
		{
			assets[path] = asset;
			if (asset is not GameObject g) return;
			Engine.roots.Remove(g);
			g.prefab = true;
		}
	}

	public class HideInInspector : Attribute { }

	public class Camera : Behaviour
	{
		/// <summary>
		/// Gives the first enabled camera found in the active scene. Unity instead picks the first
		/// enabled camera tagged MainCamera.
		/// </summary>
		public static Camera main => Engine.Scene().OfType<Camera>().FirstOrDefault(c => c.enabled);
	}

	public class Collider : Component
	{
		public bool enabled { get; set; } = true;
	}

	public class BoxCollider : Collider
	{
		public Vector3 center;
		public Vector3 size = new Vector3(1, 1, 1);
	}

	public class Rigidbody : Component
	{
		/// <summary>
		/// Does nothing here. Unity's WakeUp forces a sleeping body awake.
		/// </summary>
		public void WakeUp() { }
	}

	public class Animation : Behaviour
	{
		string playing;
		Dictionary<string, AnimationState> states = new Dictionary<string, AnimationState>();
		public bool isPlaying => playing != null;
		public bool IsPlaying(string name) => playing == name;
		/// <summary>
		/// Only records the name, so isPlaying stays true until Stop or another Play. In Unity, a
		/// non-looping clip stops on its own when it ends.
		/// </summary>
		public void Play(string animation) => playing = animation;
		public void Stop() => playing = null;
		public AnimationState this[string name] => states.TryGetValue(name, out var s) ? s : states[name] = new AnimationState { name = name };
	}

	public class AnimationState
	{
		public string name;
		public float speed = 1;
	}

	public class ParticleSystem : Component
	{
		public bool isPlaying { get; private set; }
		public void Play() => isPlaying = true;
		public void Stop() => isPlaying = false;
	}

	public class LineRenderer : Component
	{
		Vector3[] points = new Vector3[0];
		public bool enabled { get; set; } = true;
		public void SetVertexCount(int count) => Array.Resize(ref points, count);
		public void SetPosition(int index, Vector3 position) => points[index] = position;
		public Vector3 GetPosition(int index) => points[index];
	}

	public class Texture2D : Object
	{
		public int width { get; internal set; }
		public int height { get; internal set; }

		public Texture2D(int width, int height)
		{
			this.width = width;
			this.height = height;
		}
	}

	public class Sprite : Object
	{
		public Texture2D texture { get; private set; }
		public Rect rect { get; private set; }

		/// <summary>
		/// The pivot and pixelsPerUnit arguments are ignored here, while Unity uses them for the
		/// sprite's bounds.
		/// </summary>
		public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit) => new Sprite { texture = texture, rect = rect };
	}

	public class SpriteRenderer : Component
	{
		public Sprite sprite;
	}

	public class BoxCollider2D : Component
	{
		public Vector2 size;
	}

	public class Font : Object
	{
		public Font(string name)
		{
			this.name = name;
		}
	}

	public class AudioClip : Object
	{
		public AudioClip(string name)
		{
			this.name = name;
		}
	}

	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public float volume = 1;
		public bool loop;
		public float time;
		public bool isPlaying { get; private set; }

		public void Play()
		{
			isPlaying = true;
			Console.WriteLine("[music] " + clip?.name);
		}

		public void Stop() => isPlaying = false;
		public void PlayOneShot(AudioClip clip) => Console.WriteLine("[sound] " + clip?.name);
	}
}
