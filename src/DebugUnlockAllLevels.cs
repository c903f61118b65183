/*
 * Debug button that unlocks every level in the stored game data, then reinitializes the parent
 * SelectionScreenManager so the screen shows the change.
 */
using UnityEngine;
using UnityEngine.UI;

public class DebugUnlockAllLevels : MonoBehaviour
{

    // Use this for initialization
    void Start()
    {
        GetComponentInChildren<Button>().onClick.AddListener(OnClick);

    }

    private void OnDestroy()
    {
        GetComponentInChildren<Button>().onClick.RemoveListener(OnClick);
    }

    public void OnClick()
    {
        StoredGameDataManager.instance.UnlockAllLevels();
        GetComponentInParent<SelectionScreenManager>().Init();
    }
}
