// Stand-in for the Unity engine (namespace UnityEngine): a plain replacement, not the engine, with only
// the members that the project, the example and the tests call, so that the scripts build and run
// as a console program. Coroutines run to their end inside StartCoroutine; Java classes are the .NET
// types that the host installs under their Java names in AndroidJavaClass.Installed.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Net.NetworkInformation;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Threading;
using System.Threading.Tasks;

namespace UnityEngine
{
	public class Object
	{
		private string _name;

		public virtual string name
		{
			get{ return _name; }
			set{ _name = value; }
		}

		public static void Destroy(Object obj)
		{
			// Only a component is removed, and at once; a GameObject stays in Find's list. Unity
			// destroys both kinds, after the current update.
			Component component = obj as Component;
			if(component != null && component.gameObject != null)
				component.gameObject.components.Remove(component);
		}
	}

	public class Component : Object
	{
		public GameObject gameObject { get; internal set; }

		public Transform transform
		{
			get{ return gameObject.transform; }
		}

		public override string name
		{
			get{ return gameObject.name; }
			set{ gameObject.name = value; }
		}
	}

	public class Transform : Component
	{
	}

	public class MonoBehaviour : Component
	{
		public MonoBehaviour()
		{
		}

		public void StartCoroutine(IEnumerator routine)
		{
			// The whole routine runs before StartCoroutine returns, sleeping 10 ms between steps;
			// Unity runs it up to the first yield, returns, and resumes it in later frames.
			while(routine.MoveNext())
			{
				Thread.Sleep(10);
			}
		}
	}

	public class GameObject : Object
	{
		private static readonly List<GameObject> all = new List<GameObject>();
		internal readonly List<Component> components = new List<Component>();
		private readonly Transform _transform;

		public GameObject(string name)
		{
			this.name = name;
			_transform = new Transform();
			_transform.gameObject = this;
			all.Add(this);
		}

		public Transform transform
		{
			get{ return _transform; }
		}

		public static GameObject Find(string name)
		{
			return all.FirstOrDefault(go => go.name == name);
		}

		public T AddComponent<T>() where T : Component, new()
		{
			T component = new T();
			component.gameObject = this;
			components.Add(component);
			// Only Awake is called here; Unity also calls OnEnable and, later, Start.
			MethodInfo awake = typeof(T).GetMethod("Awake", BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null);
			if(awake != null)
				awake.Invoke(component, null);
			return component;
		}

		public T GetComponent<T>() where T : Component
		{
			return components.OfType<T>().FirstOrDefault();
		}

		public void SendMessage(string methodName, object value)
		{
			bool received = false;
			foreach(Component component in components.ToArray())
			{
				MethodInfo method = component.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
					.FirstOrDefault(m => m.Name == methodName && m.GetParameters().Length <= 1);
				if(method == null)
					continue;
				received = true;
				method.Invoke(component, method.GetParameters().Length == 0 ? null : new object[] { value });
			}
			if(!received)
				Debug.LogError("SendMessage " + methodName + " has no receiver!");
		}
	}

	[AttributeUsage(AttributeTargets.Field)]
	public class HideInInspectorAttribute : Attribute
	{
	}

	public static class Time
	{
		private static readonly Stopwatch clock = Stopwatch.StartNew();

		public static float time
		{
			get{ return (float)clock.Elapsed.TotalSeconds; }
		}
	}

	public static class Debug
	{
		public static void Log(object message)
		{
			Console.WriteLine(message);
		}

		public static void LogError(object message)
		{
			Console.Error.WriteLine(message);
		}
	}

	/// <summary>An HTTP GET, started when it is made; Dispose aborts it.</summary>
	public class WWW : IDisposable
	{
		private static readonly HttpClient client = new HttpClient();
		private readonly CancellationTokenSource abort = new CancellationTokenSource();
		private readonly Task<string> request;
		private string _error;

		public WWW(string url)
		{
			request = Fetch(url);
		}

		private async Task<string> Fetch(string url)
		{
			try
			{
				using(HttpResponseMessage response = await client.GetAsync(url, abort.Token))
				{
					string body = await response.Content.ReadAsStringAsync();
					if(!response.IsSuccessStatusCode)
						_error = (int)response.StatusCode + " " + response.ReasonPhrase;
					return body;
				}
			}catch(Exception ex)
			{
				_error = ex.Message;
				return string.Empty;
			}
		}

		public bool isDone
		{
			get{ return request.IsCompleted; }
		}

		public string text
		{
			get{ return request.IsCompleted ? request.Result : string.Empty; }
		}

		public string error
		{
			get{ return request.IsCompleted ? _error : null; }
		}

		public void Dispose()
		{
			abort.Cancel();
		}
	}

	public static class PlayerPrefs
	{
		/// <summary>
		/// Values last only for the process; Unity keeps PlayerPrefs on disk.
		/// </summary>
		private static readonly Dictionary<string, string> values = new Dictionary<string, string>();

		public static void SetString(string key, string value)
		{
			values[key] = value;
		}

		public static string GetString(string key)
		{
			string value;
			return values.TryGetValue(key, out value) ? value : string.Empty;
		}
	}

	public enum RuntimePlatform
	{
		OSXPlayer,
		WindowsPlayer,
		IPhonePlayer,
		Android,
		LinuxPlayer
	}

	public enum NetworkReachability
	{
		NotReachable,
		ReachableViaCarrierDataNetwork,
		ReachableViaLocalAreaNetwork
	}

	public static class Application
	{
		public static string productName = "StarSDK";

		/// <summary>Set by the host; Android only when it says so.</summary>
		public static RuntimePlatform platform = RuntimeInformation.IsOSPlatform(OSPlatform.Windows) ? RuntimePlatform.WindowsPlayer
			: RuntimeInformation.IsOSPlatform(OSPlatform.OSX) ? RuntimePlatform.OSXPlayer : RuntimePlatform.LinuxPlayer;

		public static NetworkReachability internetReachability
		{
			// Any available network reports as local area, so carrier data is never reported here,
			// though Unity can report it on a mobile device.
			get{ return NetworkInterface.GetIsNetworkAvailable() ? NetworkReachability.ReachableViaLocalAreaNetwork : NetworkReachability.NotReachable; }
		}
	}

	public static class SystemInfo
	{
		public static string deviceUniqueIdentifier
		{
			get{ return File.Exists("/etc/machine-id") ? File.ReadAllText("/etc/machine-id").Trim() : Environment.MachineName; }
		}

		public static string deviceModel
		{
			get{ return Environment.MachineName + " (" + RuntimeInformation.OSArchitecture + ", " + Environment.ProcessorCount + " cores)"; }
		}

		public static string operatingSystem
		{
			get{ return RuntimeInformation.OSDescription; }
		}
	}

	/// <summary>The first frame buffer's size; 0 where the machine has no screen.</summary>
	public static class Screen
	{
		private const string path = "/sys/class/graphics/fb0/virtual_size";
		private static readonly int[] size = File.Exists(path) ? File.ReadAllText(path).Trim().Split(',').Select(int.Parse).ToArray() : new int[] { 0, 0 };

		public static int width
		{
			get{ return size[0]; }
		}

		public static int height
		{
			get{ return size[1]; }
		}
	}

	public class AndroidJavaException : Exception
	{
		public AndroidJavaException(string message) : base(message)
		{
		}
	}

	public class AndroidJavaClass : IDisposable
	{
		/// <summary>The Java classes on this device, by Java name: the host installs them.</summary>
		public static readonly Dictionary<string, Type> Installed = new Dictionary<string, Type>();
		private readonly Type type;

		public AndroidJavaClass(string className)
		{
			if(!Installed.TryGetValue(className, out type))
				throw new AndroidJavaException("java.lang.ClassNotFoundException: " + className);
		}

		public void CallStatic(string methodName, params object[] args)
		{
			CallStatic<object>(methodName, args);
		}

		public T CallStatic<T>(string methodName, params object[] args)
		{
			MethodInfo method = type.GetMethod(methodName, BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic);
			if(method == null)
				throw new AndroidJavaException("java.lang.NoSuchMethodError: " + methodName);
			return (T)method.Invoke(null, args);
		}

		/// <summary>
		/// Empty here; Unity's Dispose releases the Java class reference.
		/// </summary>
		public void Dispose()
		{
		}
	}
}
