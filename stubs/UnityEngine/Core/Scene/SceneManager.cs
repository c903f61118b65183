// Stand-in for UnityEngine.SceneManagement and AsyncOperation: named scenes with no assets behind them (engine stand-in, see README).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class AsyncOperation : YieldInstruction
	{
		internal Action complete;
		internal bool requested;
		public bool isDone { get; internal set; }
		public bool allowSceneActivation { get; set; } = true;
		public float progress { get { return isDone ? 1f : requested ? 0.9f : 0f; } }
	}
}

namespace UnityEngine.SceneManagement
{
	public enum LoadSceneMode
	{
		Single,
		Additive
	}

	public struct Scene
	{
		internal Scene(string name)
		{
			this.name = name;
		}

		public string name { get; }
		public bool isLoaded { get { return SceneManager.loaded.Contains(name); } }
	}

	public static class SceneManager
	{
		internal const string DontDestroyOnLoadName = "DontDestroyOnLoad";
		internal static readonly List<string> loaded = new List<string> { "" };
		internal static readonly List<AsyncOperation> pending = new List<AsyncOperation>();
		internal static string activeSceneName = "";
		static string loading;

		// Objects made while the host fills a scene that is loading belong to it, others to the active scene.
		internal static string NewObjectScene { get { return loading ?? activeSceneName; } }

		public static Scene GetActiveScene()
		{
			return new Scene(activeSceneName);
		}

		public static bool SetActiveScene(Scene scene)
		{
			if (!scene.isLoaded)
				return false;
			activeSceneName = scene.name;
			return true;
		}

		public static Scene GetSceneByName(string name)
		{
			return loaded.Contains(name) ? new Scene(name) : default(Scene);
		}

		public static void MoveGameObjectToScene(GameObject go, Scene scene)
		{
			go.sceneName = scene.name;
		}

		// Completes on the first frame after the request in which allowSceneActivation is true.
		public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode = LoadSceneMode.Single)
		{
			AsyncOperation op = new AsyncOperation();
			op.complete = () =>
			{
				if (mode == LoadSceneMode.Single)
				{
					foreach (string s in loaded.ToArray())
						Unload(s);
					activeSceneName = sceneName;
					Time.timeSinceLevelLoad = 0f;
				}
				loaded.Add(sceneName);
				loading = sceneName;
				try
				{
					StandInHost.SceneLoaded?.Invoke(sceneName);
				}
				finally
				{
					loading = null;
				}
			};
			pending.Add(op);
			return op;
		}

		// As in Unity, a scene that is not loaded gives no operation (null).
		public static AsyncOperation UnloadSceneAsync(string sceneName)
		{
			if (!loaded.Contains(sceneName))
				return null;
			AsyncOperation op = new AsyncOperation();
			op.complete = () => Unload(sceneName);
			pending.Add(op);
			return op;
		}

		public static AsyncOperation UnloadSceneAsync(Scene scene)
		{
			return UnloadSceneAsync(scene.name);
		}

		static void Unload(string sceneName)
		{
			loaded.Remove(sceneName);
			foreach (Object o in Object.all.ToArray())
				if (o is GameObject go && go.transform.parent == null && go.sceneName == sceneName)
					go.DestroyNow();
		}

		internal static void Reset()
		{
			loaded.Clear();
			loaded.Add("");
			pending.Clear();
			activeSceneName = "";
		}

		// Called at the start of each frame: finishes the operations requested on earlier frames.
		internal static void Step()
		{
			foreach (AsyncOperation op in pending.ToArray())
			{
				if (op.requested && op.allowSceneActivation)
				{
					pending.Remove(op);
					op.isDone = true;
					op.complete();
				}
				op.requested = true;
			}
		}
	}
}
