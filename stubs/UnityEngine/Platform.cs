// A stand-in for the Unity engine: time, input, camera, 2D raycasts, PlayerPrefs, Application, Debug
// and WWW on local files.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
	/// <summary>A fixed step a frame; realtimeSinceStartup grows by the step whatever timeScale is.</summary>
	public static class Time
	{
		public static float timeScale = 1f;
		public static int frameCount;

		public static float deltaTime { get { return Engine.step * timeScale; } }
		public static float time { get { return (float)Engine.time; } }
		public static float realtimeSinceStartup { get { return (float)Engine.realtime; } }
	}

	public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

	public enum KeyCode { None, Escape }

	public struct Touch
	{
		public Vector2 position;
		public TouchPhase phase;
	}

	/// <summary>What the host gave for this frame.</summary>
	public static class Input
	{
		internal static List<Touch> touches = new List<Touch>();
		internal static List<KeyCode> keys = new List<KeyCode>();

		public static int touchCount { get { return touches.Count; } }

		public static Touch GetTouch(int index) { return touches[index]; }

		public static bool GetKeyDown(KeyCode key) { return keys.Contains(key); }
	}

	/// <summary>Orthographic: orthographicSize is half the view's height in world units.</summary>
	public class Camera : Behaviour
	{
		public float orthographicSize = 5f;
		/// <summary>
		/// These are plain fields with fixed defaults for a 720 by 1280 portrait screen. Unity's
		/// pixelWidth and pixelHeight are read-only and come from the screen.
		/// </summary>
		public int pixelWidth = 720;
		public int pixelHeight = 1280;

		/// <summary>
		/// This gives the first camera in Engine.objects on an active object, whatever its tag or
		/// enabled state. Unity's Camera.main gives the first enabled camera tagged MainCamera.
		/// </summary>
		public static Camera main { get { return Object.FindObjectOfType<Camera>(); } }

		private float unit { get { return 2f * orthographicSize / pixelHeight; } }

		public Vector3 ScreenToWorldPoint(Vector3 p)
		{
			Vector3 c = transform.position;
			return new Vector3(c.x + (p.x - pixelWidth / 2f) * unit, c.y + (p.y - pixelHeight / 2f) * unit, c.z + p.z);
		}

		public Vector3 WorldToScreenPoint(Vector3 p)
		{
			Vector3 c = transform.position;
			return new Vector3((p.x - c.x) / unit + pixelWidth / 2f, (p.y - c.y) / unit + pixelHeight / 2f, p.z - c.z);
		}
	}

	public class Collider2D : Behaviour
	{
	}

	/// <summary>A box of size times the world scale, about the world position.</summary>
	public class BoxCollider2D : Collider2D
	{
		public Vector2 size = new Vector2(1f, 1f);

		/// <summary>How far along the ray the box begins: 0 when it holds the origin, -1 when missed.</summary>
		internal float Distance(Vector2 origin, Vector2 direction)
		{
			Vector3 centre = transform.position;
			Vector3 scale = transform.lossyScale;
			float near = 0f;
			float far = float.MaxValue;
			bool hit = Slab(origin.x, direction.x, centre.x, Mathf.Abs(size.x * scale.x) / 2f, ref near, ref far)
				&& Slab(origin.y, direction.y, centre.y, Mathf.Abs(size.y * scale.y) / 2f, ref near, ref far);
			return hit ? near : -1f;
		}

		private static bool Slab(float origin, float direction, float centre, float half, ref float near, ref float far)
		{
			if (Mathf.Abs(direction) < 1e-6f)
				return Mathf.Abs(origin - centre) <= half;
			float a = (centre - half - origin) / direction;
			float b = (centre + half - origin) / direction;
			near = Mathf.Max(near, Mathf.Min(a, b));
			far = Mathf.Min(far, Mathf.Max(a, b));
			return near <= far;
		}
	}

	public struct RaycastHit2D
	{
		public Collider2D collider;
	}

	public static class Physics2D
	{
		/// <summary>The nearest active box along the ray; one that holds the origin comes first.</summary>
		public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction)
		{
			RaycastHit2D hit = new RaycastHit2D();
			float best = float.MaxValue;
			foreach (GameObject go in Engine.objects)
			{
				BoxCollider2D box = go.activeInHierarchy ? go.GetComponent<BoxCollider2D>() : null;
				if (box == null || !box.enabled)
					continue;
				float distance = box.Distance(origin, direction);
				if (distance >= 0f && distance < best)
				{
					best = distance;
					hit.collider = box;
				}
			}
			return hit;
		}
	}

	/// <summary>Kept in a file under persistentDataPath, written as soon as a value changes.</summary>
	public static class PlayerPrefs
	{
		private static Dictionary<string, int> values;

		private static string FilePath { get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.txt"); } }

		private static Dictionary<string, int> Values
		{
			get
			{
				if (values == null)
				{
					values = new Dictionary<string, int>();
					if (File.Exists(FilePath))
					{
						foreach (string line in File.ReadAllLines(FilePath))
						{
							int eq = line.LastIndexOf('=');
							if (eq > 0)
								values[line.Substring(0, eq)] = int.Parse(line.Substring(eq + 1));
						}
					}
				}
				return values;
			}
		}

		public static bool HasKey(string key) { return Values.ContainsKey(key); }

		public static int GetInt(string key)
		{
			int value;
			return Values.TryGetValue(key, out value) ? value : 0;
		}

		public static void SetInt(string key, int value)
		{
			Values[key] = value;
			Save();
		}

		public static void Save()
		{
			List<string> lines = new List<string>();
			foreach (KeyValuePair<string, int> pair in Values)
				lines.Add(pair.Key + "=" + pair.Value);
			Directory.CreateDirectory(Application.persistentDataPath);
			File.WriteAllLines(FilePath, lines);
		}

		internal static void Reset()
		{
			values = null;
		}
	}

	public enum LogType { Error, Assert, Warning, Log, Exception }

	public enum SystemLanguage { English, German, Unknown }

	public static class Application
	{
		public delegate void LogCallback(string condition, string stackTrace, LogType type);

		public static event LogCallback logMessageReceived;

		/// <summary>Set by the host; the language the device reports.</summary>
		public static SystemLanguage systemLanguage = SystemLanguage.English;
		public static int targetFrameRate;
		/// <summary>Kept for the host: the last address opened, and whether Quit was called.</summary>
		public static string openedURL;
		public static bool quitCalled;

		private static string persistent = Path.Combine(Path.GetTempPath(), "unity-standin");

		public static string persistentDataPath
		{
			get { return persistent; }
			// Settable here, and setting it drops the loaded PlayerPrefs so they are read again
			// from the new folder. Unity's persistentDataPath is read-only.
			set
			{
				persistent = value;
				PlayerPrefs.Reset();
			}
		}

		/// <summary>The program's folder.</summary>
		public static string dataPath { get { return AppContext.BaseDirectory.TrimEnd('/', '\\'); } }

		public static void OpenURL(string url)
		{
			openedURL = url;
			Console.WriteLine("opened " + url);
		}

		public static void Quit()
		{
			// This only records the call, whereas Unity's Quit closes the running player.
			quitCalled = true;
		}

		internal static void Log(string condition, string stackTrace, LogType type)
		{
			if (logMessageReceived != null)
				logMessageReceived(condition, stackTrace, type);
		}

		internal static void Reset()
		{
			logMessageReceived = null;
			openedURL = null;
			quitCalled = false;
			targetFrameRate = 0;
		}
	}

	public static class Debug
	{
		public static void Log(object message) { Application.Log(message.ToString(), Environment.StackTrace, LogType.Log); }

		public static void LogError(object message) { Application.Log(message.ToString(), Environment.StackTrace, LogType.Error); }

		public static void LogException(Exception exception) { Engine.Report(exception); }
	}

	/// <summary>Reads a local file; the Android form jar:file://DIR!/assets/FILE reads DIR/assets/FILE.</summary>
	public class WWW : IDisposable
	{
		public byte[] bytes;

		public WWW(string url)
		{
			string path = url;
			if (path.StartsWith("jar:file://"))
				path = path.Substring("jar:file://".Length).Replace("!/", "/");
			else if (path.StartsWith("file://"))
				path = path.Substring("file://".Length);
			// The file is read at once in the constructor, so bytes is ready without waiting, and
			// a missing file throws here. Unity's WWW loads in the background and reports failures
			// through its error property.
			bytes = File.ReadAllBytes(path);
		}

		public void Dispose()
		{
			bytes = null;
		}
	}
}
