/*
 * Runs the clue room in AR. Once a table is ready, it switches the UI and enters Retrieve mode,
 * where tapping an object tagged ARItem removes it, calls PickUp on an ARItemBridge and shows the
 * finish screen. Tables come from the level's clue room prefab, and levels count from 1, so level
 * 1 uses element 0. Awake registers both the base roomInstance and this class's instance.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using Sirenix.OdinInspector;

public class ClueRoomManager : ARRoomManager
{
    public static ClueRoomManager instance;

    ARBaseMode arBaseMode;
    ARItem itemToHide;
    bool hiding;

    [Button]
    public void TrySpawnTable()
    {
        // Places the level's prefab at the world origin without an AR hit and marks the table
        // ready.
        TableReady(Instantiate(GameDataSettings.Instance.ARLevelsClueRoomPrefab[StoredGameDataManager.instance.GetCurrentLevelIndex() - 1],
            Vector3.zero, Quaternion.identity));
    }   

    public override void Awake()
    {
        base.Awake();

        if(instance==null)
        {
            instance=this;

            arBaseMode=ARBaseMode.None;
        }
        else
            Destroy(gameObject);
    }

    private void Update() 
    {
        if (arBaseMode == ARBaseMode.None)
            return;

        if (Input.touchCount > 0)
        {
            if (Input.GetTouch(0).phase == TouchPhase.Ended )
            {
                var eSystem = EventSystem.current;
                if (eSystem != null && Input.touchCount > 0)
                {
                    if (!eSystem.IsPointerOverGameObject(Input.GetTouch(0).fingerId))
                    {
                        RaycastHit hit;
                        Ray ray = ARCamera.instance.ARMainCamera.ScreenPointToRay(Input.GetTouch(0).position);

                        // Only colliders on the AR layer are tested, and taps over UI were already
                        // skipped.
                        if (Physics.Raycast(ray, out hit, Mathf.Infinity, LayerMask.GetMask("AR")))
                        {
                            switch (arBaseMode)
                            {
                                case ARBaseMode.Retrieve://If retrieving mode
                                    if (hit.transform.tag == "ARItem")
                                    {
                                        Destroy(GetARItemParent(hit.transform));

                                        // FindObjectOfType returns the first active ARItemBridge
                                        // in the scene, not necessarily one on the tapped item.
                                        FindObjectOfType<ARItemBridge>().PickUp();

                                        UIManager.instance.SetState("FinishARBaseScreen");
                                    }
                                    break;
                            }
                        }
                    }
                }
            }
        }
    }

    GameObject GetARItemParent(Transform transform)
    {
        Transform trans=transform;

        // Climbs while the parent is tagged ARItem: hitting Lid under Box (tagged ARItem) under
        // Table returns Box.
        while(trans.parent != null && trans.parent.tag == "ARItem")
        {
            trans=trans.parent;
        }

        return trans.gameObject;
    }

    public override GameObject GetTablePrefab()
    {
        return GameDataSettings.Instance.ARLevelsClueRoomPrefab[StoredGameDataManager.instance.GetCurrentLevelIndex() - 1];
    }

    public override void TableReady(GameObject spawnedTable)
    {
        UIManager.instance.SetState("HideRetrieveItemScreen");
        arBaseMode = ARBaseMode.Retrieve;
    }
}
