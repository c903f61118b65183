/*
 * Reloads the active level together with its "<name> source" scene. It unloads the source scene
 * and waits for that to finish, then starts additive loads with activation held back and passes
 * them to SceneLoader. Finally it sets UIManager's stateAfterLoading to Level and calls
 * LoadingScene.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class SourceSceneAdder : MonoBehaviour 
{
	AsyncOperation unloadSourceScene;

	private void Awake() 
	{

	}

	public void ResetScenes()
	{
		// unloadSourceScene is not reset in this class, so only the first call does anything.
		if(unloadSourceScene == null){
			unloadSourceScene = SceneManager.UnloadSceneAsync(SceneManager.GetActiveScene().name + " source");
			StartCoroutine(WaitCompletedSourceUnloading());
		}
	}

	public IEnumerator WaitCompletedSourceUnloading()
	{
		// UnloadSceneAsync returns null when the scene isn't loaded, and the null check lets that
		// case through at once.
		yield return new WaitUntil(()=>unloadSourceScene == null || unloadSourceScene.isDone);

		var sceneName = SceneManager.GetActiveScene().name;
		AsyncOperation loadingSource = null;

		// The source load starts only if such a scene exists; otherwise null is passed to
		// LoadScenes.
		if(SceneLoader.instance.SceneExists(sceneName+" source"))
		{
			loadingSource = SceneManager.LoadSceneAsync(sceneName+" source",LoadSceneMode.Additive);
			loadingSource.allowSceneActivation = false;
		}

		var loadingScene = SceneManager.LoadSceneAsync(sceneName,LoadSceneMode.Additive);
		loadingScene.allowSceneActivation = false;
		
		SceneLoader.instance.LoadScenes(loadingScene,sceneName,loadingSource);

		UIManager.instance.stateAfterLoading = "Level";

		UIManager.instance.LoadingScene(false);
	}
}
