/*
 * Base for room managers: Awake keeps the first instance as roomInstance and destroys later ones.
 * The table prefab defaults to null and the table-ready hook does nothing.
 */
using UnityEngine;

public class ARRoomManager : MonoBehaviour
{
    public static ARRoomManager roomInstance;

    public virtual void Awake()
    {
        if (roomInstance == null)
            roomInstance = this;
        else
            Destroy(gameObject);
    }

    public virtual GameObject GetTablePrefab()
    {
        return null;
    }

    public virtual void TableReady(GameObject spawnedTable)
    {

    }
}
