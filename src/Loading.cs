using UnityEngine;

// On UIManager.loadingPanel: shows a random loading card while the panel is up and ends the load.
public class Loading : MonoBehaviour
{
	public LoadingCover cover;
	public LoadingCoverData[] covers;

	void OnEnable()
	{
		if (cover && covers != null && covers.Length > 0)
			cover.Init(covers[Random.Range(0, covers.Length)]);
	}

	// Called by UIManager.LevelLoaded: LoadingWait keeps the screen up for the minimum time, then
	// switches to stateAfterLoading.
	public void LoadingFinished()
	{
		UIManager.instance.StartCoroutine("LoadingWait");
	}
}
