// Stand-in for the Unity engine (UnityEngine and UnityEngine.UI), a host program that this project
// does not have. It holds only the members that the game's scripts and the start (example/) call, and
// does the engine's part plainly: objects and components, the Awake/Start/Update messages, coroutines,
// level loads, input, and HTTP requests. Nothing is drawn. Engine, at the bottom, is the host side
// that the start drives.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Reflection;
using System.Threading.Tasks;

namespace UnityEngine
{
	public class Object
	{
		public string name;
		internal bool destroyed;

		internal virtual bool IsAlive => !destroyed;

		public static implicit operator bool(Object obj) => obj != null && obj.IsAlive;

		public static T FindObjectOfType<T>() where T : Object =>
			Engine.objects.Where(o => o.activeInHierarchy).SelectMany(o => o.components).OfType<T>().FirstOrDefault();

		public static void Destroy(Object obj) => Engine.Destroy(obj);

		public static void DontDestroyOnLoad(Object obj) => (obj as GameObject ?? ((Component)obj).gameObject).keepOnLoad = true;
	}

	public class GameObject : Object
	{
		internal readonly List<Component> components = new List<Component>();
		internal bool keepOnLoad;
		public readonly Transform transform;
		public bool activeSelf { get; private set; } = true;

		public GameObject(string name = "New Game Object")
		{
			this.name = name;
			transform = new Transform { gameObject = this };
			components.Add(transform);
			Engine.objects.Add(this);
		}

		public bool activeInHierarchy => activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

		public void SetActive(bool value) => activeSelf = value;

		/// <summary>Awake is sent at once on an active object, else when the object is first active.</summary>
		public T AddComponent<T>() where T : Component, new()
		{
			var component = new T { gameObject = this };
			components.Add(component);
			if (component is MonoBehaviour behaviour && !Engine.loading && activeInHierarchy)
			{
				Engine.Awake(behaviour);
			}
			return component;
		}

		public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();

		public Component GetComponent(System.Type type) => components.FirstOrDefault(type.IsInstanceOfType);

		/// <summary>Searches this object and its active children, as the engine does by default.</summary>
		public T GetComponentInChildren<T>() where T : class
		{
			if (!activeInHierarchy)
			{
				return null;
			}
			return GetComponent<T>() ?? transform.children.Select(child => child.gameObject.GetComponentInChildren<T>()).FirstOrDefault(found => found != null);
		}
	}

	public class Component : Object
	{
		public GameObject gameObject { get; internal set; }
		public Transform transform => gameObject.transform;

		internal override bool IsAlive => !destroyed && gameObject.IsAlive;
	}

	public class Behaviour : Component
	{
		public bool enabled = true;
	}

	public class MonoBehaviour : Behaviour
	{
		internal bool awoken, started;

		/// <summary>Runs the routine at once up to its first yield, then resumes it each frame.</summary>
		public void StartCoroutine(IEnumerator routine) => Engine.StartCoroutine(this, routine);
	}

	public class Transform : Component, IEnumerable
	{
		internal readonly List<Transform> children = new List<Transform>();
		private Transform parentTransform;
		public Vector3 position;

		public Transform parent
		{
			get { return parentTransform; }
			set
			{
				parentTransform?.children.Remove(this);
				parentTransform = value;
				value?.children.Add(this);
			}
		}

		public IEnumerator GetEnumerator() => children.ToList().GetEnumerator();
	}

	public struct Vector3
	{
		public float x, y, z;

		public Vector3(float x, float y, float z)
		{
			this.x = x;
			this.y = y;
			this.z = z;
		}
	}

	/// <summary>
	/// In place of the art's animator controllers, one rule: a state played as "ToX" becomes "X" on the
	/// next frame; any other state stays as played.
	/// </summary>
	public class Animator : Behaviour
	{
		private string state = string.Empty;
		private int playedFrame;

		public void Play(string stateName)
		{
			state = stateName;
			playedFrame = Engine.frameCount;
		}

		public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) =>
			new AnimatorStateInfo(state.StartsWith("To") && Engine.frameCount > playedFrame ? state.Substring(2) : state);
	}

	public struct AnimatorStateInfo
	{
		private readonly string stateName;

		public AnimatorStateInfo(string stateName)
		{
			this.stateName = stateName;
		}

		public bool IsName(string name) => name == stateName;
	}

	/// <summary>A real HTTP POST of the data with the headers, sent in the background.</summary>
	public class WWW : IDisposable
	{
		private static readonly HttpClient client = new HttpClient();
		private readonly Task request;

		/// <summary>Null once a 2xx answer came, else what went wrong.</summary>
		public string error { get; private set; }
		public bool isDone => request.IsCompleted;

		public WWW(string url, byte[] postData, Dictionary<string, string> headers)
		{
			var message = new HttpRequestMessage(HttpMethod.Post, url) { Content = new ByteArrayContent(postData) };
			foreach (var header in headers)
			{
				if (!message.Headers.TryAddWithoutValidation(header.Key, header.Value))
				{
					message.Content.Headers.TryAddWithoutValidation(header.Key, header.Value);
				}
			}
			request = Task.Run(() => Send(message));
		}

		private async Task Send(HttpRequestMessage message)
		{
			try
			{
				using (var response = await client.SendAsync(message))
				{
					if (!response.IsSuccessStatusCode)
					{
						error = (int)response.StatusCode + " " + response.ReasonPhrase;
					}
				}
			}
			catch (Exception e)
			{
				error = e.Message;
			}
		}

		public void Dispose()
		{
		}
	}

	public class WWWForm
	{
		public Dictionary<string, string> headers => new Dictionary<string, string>();
	}

	public static class Application
	{
		/// <summary>The folder in the PERSISTENT_DATA_PATH setting, else ./save; made when missing.</summary>
		public static string persistentDataPath
		{
			get
			{
				string path = Path.GetFullPath(Environment.GetEnvironmentVariable("PERSISTENT_DATA_PATH") ?? "save");
				Directory.CreateDirectory(path);
				return path;
			}
		}

		/// <summary>Stands for the version in the player settings.</summary>
		public static string version => "1.0";

		public static string loadedLevelName => Engine.levelNames[Engine.loadedLevel];

		/// <summary>Takes effect at the end of the frame.</summary>
		public static void LoadLevel(int index) => Engine.pendingLevel = index;

		public static void LoadLevel(string name) => LoadLevel(Array.IndexOf(Engine.levelNames, name));

		/// <summary>Nothing is opened here: the URL is printed.</summary>
		public static void OpenURL(string url) => Console.WriteLine("OpenURL: " + url);
	}

	public enum KeyCode
	{
		LeftShift
	}

	public static class Input
	{
		public static Vector3 mousePosition;

		public static bool GetButtonDown(string buttonName) => Engine.pressed.Contains(buttonName);

		/// <summary>Held, as the start holds a key: for the frame after it is pressed.</summary>
		public static bool GetKey(KeyCode key) => Engine.pressed.Contains(key.ToString());
	}

	public static class Time
	{
		public static float deltaTime { get; internal set; }
		public static float time { get; internal set; }
	}

	public static class Mathf
	{
		public static int FloorToInt(float f) => (int)Math.Floor(f);
	}

	public static class Random
	{
		private static readonly System.Random random = new System.Random();

		public static float value => random.NextSingle();
	}

	public static class Debug
	{
		public static void Log(object message) => Console.WriteLine(message);

		public static void LogException(Exception exception) => Console.WriteLine("Exception: " + exception);
	}

	public static class SystemInfo
	{
		/// <summary>This machine's id, the same on every run.</summary>
		public static string deviceUniqueIdentifier =>
			File.Exists("/etc/machine-id") ? File.ReadAllText("/etc/machine-id").Trim() : Environment.MachineName;
	}

	/// <summary>The host side, for the start: loads the levels it builds, runs the frames, takes the input.</summary>
	public static class Engine
	{
		internal static readonly List<GameObject> objects = new List<GameObject>();
		private static readonly List<(MonoBehaviour owner, IEnumerator routine)> coroutines = new List<(MonoBehaviour, IEnumerator)>();
		internal static HashSet<string> pressed = new HashSet<string>();
		private static HashSet<string> pressedNext = new HashSet<string>();
		internal static int frameCount, loadedLevel;
		internal static int? pendingLevel;
		internal static bool loading;
		internal static string[] levelNames;
		private static Action<int> buildLevel;

		public static IReadOnlyList<GameObject> Objects => objects;

		/// <summary>Starts afresh, the last run's objects destroyed, and loads level 0, which buildLevel fills.</summary>
		public static void Start(string[] levels, Action<int> build)
		{
			foreach (var obj in objects.ToList())
			{
				Destroy(obj);
			}
			coroutines.Clear();
			pressedNext.Clear();
			frameCount = 0;
			Time.time = 0;
			levelNames = levels;
			buildLevel = build;
			Load(0);
		}

		/// <summary>Holds those buttons and keys down for the next frame.</summary>
		public static void Press(IEnumerable<string> names) => pressedNext.UnionWith(names);

		public static void Frame(float deltaTime)
		{
			frameCount++;
			Time.deltaTime = deltaTime;
			Time.time += deltaTime;
			(pressed, pressedNext) = (pressedNext, new HashSet<string>());

			AwakeAll();
			foreach (var behaviour in Behaviours())
			{
				if (!behaviour.started && Runs(behaviour))
				{
					behaviour.started = true;
					Send(behaviour, "Start");
				}
			}
			foreach (var behaviour in Behaviours())
			{
				if (behaviour.started && Runs(behaviour))
				{
					Send(behaviour, "Update");
				}
			}
			foreach (var coroutine in coroutines.ToList())
			{
				if (coroutine.routine.Current is WWW www && !www.isDone && coroutine.owner)
				{
					continue;
				}
				if (!coroutine.owner || !Step(coroutine.routine))
				{
					coroutines.Remove(coroutine);
				}
			}
			if (pendingLevel != null)
			{
				Load(pendingLevel.Value);
			}
		}

		private static void Load(int level)
		{
			pendingLevel = null;
			foreach (var root in objects.Where(o => o.transform.parent == null && !o.keepOnLoad).ToList())
			{
				Destroy(root);
			}
			loadedLevel = level;
			Console.WriteLine("Level " + level + " (" + levelNames[level] + ") loaded");
			loading = true;
			buildLevel(level);
			loading = false;
			AwakeAll();
		}

		private static List<MonoBehaviour> Behaviours() => objects.SelectMany(o => o.components).OfType<MonoBehaviour>().ToList();

		private static bool Runs(MonoBehaviour behaviour) => behaviour && behaviour.enabled && behaviour.gameObject.activeInHierarchy;

		private static void AwakeAll()
		{
			foreach (var behaviour in Behaviours())
			{
				if (!behaviour.awoken && behaviour && behaviour.gameObject.activeInHierarchy)
				{
					Awake(behaviour);
				}
			}
		}

		internal static void Awake(MonoBehaviour behaviour)
		{
			behaviour.awoken = true;
			Send(behaviour, "Awake");
		}

		/// <summary>Calls the message's method by name, private or in a base class too, and logs what it throws.</summary>
		private static void Send(MonoBehaviour behaviour, string message)
		{
			for (var type = behaviour.GetType(); type != typeof(MonoBehaviour); type = type.BaseType)
			{
				var method = type.GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, System.Type.EmptyTypes);
				if (method != null)
				{
					try
					{
						method.Invoke(behaviour, null);
					}
					catch (TargetInvocationException e)
					{
						Debug.LogException(e.InnerException);
					}
					return;
				}
			}
		}

		internal static void StartCoroutine(MonoBehaviour owner, IEnumerator routine)
		{
			if (routine.MoveNext())
			{
				coroutines.Add((owner, routine));
			}
		}

		private static bool Step(IEnumerator routine)
		{
			try
			{
				return routine.MoveNext();
			}
			catch (Exception e)
			{
				Debug.LogException(e);
				return false;
			}
		}

		internal static void Destroy(Object obj)
		{
			obj.destroyed = true;
			if (obj is Component component)
			{
				component.gameObject.components.Remove(component);
				return;
			}
			var gameObject = (GameObject)obj;
			objects.Remove(gameObject);
			foreach (Transform child in gameObject.transform)
			{
				Destroy(child.gameObject);
			}
		}
	}
}

namespace UnityEngine.UI
{
	public class Text : MonoBehaviour
	{
		public string text = string.Empty;
	}

	public class Button : MonoBehaviour
	{
		public bool interactable = true;
	}

	public class InputField : MonoBehaviour
	{
		public string text = string.Empty;
	}
}
