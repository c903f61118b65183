/*
 * The ElementAction a level entry runs: it loads the level's scene (and "<scene> source" when the
 * build has one) through the SceneLoader behind the Loading screen, then the chapter title, then
 * the Level state.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

[CreateAssetMenu(fileName = "loadLevel", menuName = "ElementActions/Load level")]
public class LoadLevelAction : ElementAction
{
	public string sceneName;

	public override void StartAction(GameObject target)
	{
		AsyncOperation loadingSource = null;
		if (SceneLoader.instance.SceneExists(sceneName + " source"))
		{
			loadingSource = SceneManager.LoadSceneAsync(sceneName + " source", LoadSceneMode.Additive);
			loadingSource.allowSceneActivation = false;
		}

		AsyncOperation loadingScene = SceneManager.LoadSceneAsync(sceneName, LoadSceneMode.Additive);
		loadingScene.allowSceneActivation = false;
		SceneLoader.instance.LoadScenes(loadingScene, sceneName, loadingSource);

		UIManager.instance.stateAfterLoading = "Level";
		UIManager.instance.LoadingScene(true);
	}
}
