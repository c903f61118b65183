// Stand-in only (not a Unity API): the entry the host (start-up, tests) uses to run frames of the engine stand-in (see README).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public static class StandInHost
	{
		internal enum Phase { Fixed, Update, EndOfFrame }

		internal struct Invocation
		{
			public MonoBehaviour target;
			public string method;
			public float at;
		}

		internal static readonly List<Behaviour> behaviours = new List<Behaviour>();
		internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
		internal static readonly List<Invocation> invokes = new List<Invocation>();
		internal static readonly List<KeyValuePair<Object, float>> pendingDestroy = new List<KeyValuePair<Object, float>>();

		// Exceptions thrown by game code during lifecycle calls, coroutines and Invoke (the engine logs them and goes on).
		public static readonly List<Exception> Exceptions = new List<Exception>();

		// Called when a loaded scene becomes active, so the host can build its content (objects made now belong to it).
		public static Action<string> SceneLoaded;

		public static string ActiveScene
		{
			get { return SceneManagement.SceneManager.activeSceneName; }
			set
			{
				if (!SceneManagement.SceneManager.loaded.Contains(value))
					SceneManagement.SceneManager.loaded.Add(value);
				SceneManagement.SceneManager.activeSceneName = value;
			}
		}

		public static void Frames(int count, float deltaTime = 1f / 60f)
		{
			for (int i = 0; i < count; i++)
				Frame(deltaTime);
		}

		public static void Frame(float deltaTime = 1f / 60f)
		{
			Time.frameCount++;
			Time.unscaledDeltaTime = deltaTime;
			Time.deltaTime = deltaTime * Time.timeScale;
			Time.unscaledTime += deltaTime;
			Time.realtimeSinceStartup += deltaTime;
			Time.time += Time.deltaTime;
			Time.timeSinceLevelLoad += Time.deltaTime;
			SceneManagement.SceneManager.Step();

			foreach (Behaviour b in behaviours.ToArray())
				if (b.live && !b.started)
				{
					b.started = true;
					b.Call("Start");
				}
			// The physics step runs on scaled time: while the game is paused (timeScale 0) there is none.
			if (Time.timeScale > 0f)
			{
				Each("FixedUpdate");
				RunCoroutines(Phase.Fixed);
				Physics.StepTriggers();
			}
			Each("Update");
			RunCoroutines(Phase.Update);
			foreach (Invocation inv in invokes.ToArray())
				if (inv.at <= Time.time && invokes.Remove(inv) && inv.target && inv.target.gameObject.activeInHierarchy)
					inv.target.Call(inv.method);
			Each("LateUpdate");
			Render();
			RunCoroutines(Phase.EndOfFrame);

			foreach (KeyValuePair<Object, float> d in pendingDestroy.ToArray())
				if (d.Value <= Time.time)
				{
					pendingDestroy.Remove(d);
					d.Key.DestroyNow();
				}
			Object.all.RemoveAll(o => o.destroyed);
			behaviours.RemoveAll(b => b.destroyed);
			coroutines.RemoveAll(c => c.done);
		}

		static void Each(string method)
		{
			foreach (Behaviour b in behaviours.ToArray())
				if (b.live && b.started)
					b.Call(method);
		}

		// Each enabled camera renders: the behaviours beside it get OnRenderImage(source, destination), as image effects do.
		static readonly Dictionary<Type, MethodInfo> renderImage = new Dictionary<Type, MethodInfo>();

		static void Render()
		{
			foreach (Camera camera in LiveComponents<Camera>())
				if (camera.enabled)
					foreach (Component c in camera.gameObject.components.ToArray())
					{
						MethodInfo m;
						if (!renderImage.TryGetValue(c.GetType(), out m))
							renderImage[c.GetType()] = m = c.GetType().GetMethod("OnRenderImage", BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic,
								null, new[] { typeof(RenderTexture), typeof(RenderTexture) }, null);
						if (m == null || !(c is Behaviour b) || !b.live)
							continue;
						RenderTexture source = new RenderTexture();
						try
						{
							m.Invoke(b, new object[] { source, null });
						}
						catch (TargetInvocationException e)
						{
							Report(e.InnerException);
						}
						Object.Destroy(source);
					}
		}

		static void RunCoroutines(Phase phase)
		{
			foreach (Coroutine c in coroutines.ToArray())
				if (!c.done && c.Ready(phase))
					c.Step();
		}

		internal static void StopCoroutines(Behaviour owner, IEnumerator routine)
		{
			foreach (Coroutine c in coroutines)
				if (c.owner == (object)owner && (routine == null || c.routine == routine))
					c.done = true;
		}

		internal static void Report(Exception e)
		{
			Exceptions.Add(e);
			Console.Error.WriteLine(e);
		}

		// Components of type T on active GameObjects, in creation order.
		internal static List<T> LiveComponents<T>()
		{
			List<T> list = new List<T>();
			foreach (Object o in Object.all)
				if (o is T t && o is Component c && !c.destroyed && c.gameObject.activeInHierarchy)
					list.Add(t);
			return list;
		}

		// Calls a method by name (any visibility) on every enabled behaviour of go, with arg if the method takes one.
		internal static void Send(GameObject go, string method, object arg)
		{
			foreach (Component c in go.components.ToArray())
				if (c is Behaviour b && b.live)
					b.Call(method, arg, true);
		}

		// Destroys every object and puts time, scenes and the stand-in's lists back to their start.
		public static void Reset()
		{
			foreach (Object o in Object.all.ToArray())
				if (o is GameObject go && go.transform.parent == null)
					go.DestroyNow();
			foreach (Object o in Object.all.ToArray())
				o.DestroyNow();
			Object.all.Clear();
			behaviours.Clear();
			coroutines.Clear();
			invokes.Clear();
			pendingDestroy.Clear();
			Exceptions.Clear();
			SceneLoaded = null;
			Time.time = Time.deltaTime = Time.unscaledTime = Time.unscaledDeltaTime = Time.realtimeSinceStartup = Time.timeSinceLevelLoad = 0f;
			Time.frameCount = 0;
			Time.timeScale = 1f;
			Time.fixedDeltaTime = 0.02f;
			SceneManagement.SceneManager.Reset();
			Application.openedURLs.Clear();
			Graphics.StandInLastBlitMaterial = null;
			Application.scenesInBuild.Clear();
			AudioSource.played.Clear();
			Application.targetFrameRate = -1;
			Application.systemLanguage = SystemLanguage.English;
			Screen.width = 1080;
			Screen.height = 1920;
			Screen.dpi = 326f;
			Input.Reset();
			Physics.Reset();
			AddOnStatics.Reset();
		}
	}
}
