using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;

public class SceneLoader : MonoBehaviour
{
	public static SceneLoader instance;

	// The level running now; a load replaces it and its source scene.
	static string currentLevel;

	void Awake()
	{
		if (instance == null)
			instance = this;
		else if (instance != this)
			Destroy(gameObject);
	}

	public bool SceneExists(string sceneName)
	{
		return Application.CanStreamedLevelBeLoaded(sceneName);
	}

	// The caller starts both loads held back (allowSceneActivation false) and then shows the Loading
	// screen. The load runs on the UIManager, which outlives the level this loader may belong to.
	public void LoadScenes(AsyncOperation loadingScene, string sceneName, AsyncOperation loadingSource)
	{
		UIManager.instance.StartCoroutine(Load(loadingScene, sceneName, loadingSource));
	}

	IEnumerator Load(AsyncOperation loadingScene, string sceneName, AsyncOperation loadingSource)
	{
		// A held-back load stops at 0.9 until it may activate.
		while (loadingScene.progress < 0.9f || (loadingSource != null && loadingSource.progress < 0.9f))
		{
			UIManager.instance.loadingFiller.fillAmount = loadingScene.progress;
			yield return null;
		}

		// The running level (or, on a reload, the running copy of this one) and its source scene go first.
		foreach (string running in new[] { currentLevel, currentLevel + " source", sceneName })
		{
			if (running != null && SceneManager.GetSceneByName(running).isLoaded)
			{
				AsyncOperation unloading = SceneManager.UnloadSceneAsync(running);
				yield return new WaitUntil(() => unloading.isDone);
			}
		}
		currentLevel = sceneName;

		if (loadingSource != null)
			loadingSource.allowSceneActivation = true;
		loadingScene.allowSceneActivation = true;
		yield return new WaitUntil(() => loadingScene.isDone && (loadingSource == null || loadingSource.isDone));

		SceneManager.SetActiveScene(SceneManager.GetSceneByName(sceneName));
		UIManager.instance.LevelLoaded();
	}
}
