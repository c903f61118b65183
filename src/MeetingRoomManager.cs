/*
 * The AR meeting room: the meeting (meetingRoom, the allies and props) is put on the table as soon
 * as it is spawned, so it follows the table while the player places it; once the table is
 * confirmed the meeting is played in the Level state. instance reads as null once it is destroyed.
 */
using UnityEngine;

public class MeetingRoomManager : ARRoomManager
{
	public static MeetingRoomManager instance;

	public GameObject tablePrefab;
	public Transform meetingRoom;

	public override void Awake()
	{
		base.Awake();

		if (instance == null)
			instance = this;
		else
			Destroy(gameObject);
	}

	public override GameObject GetTablePrefab()
	{
		return tablePrefab;
	}

	public void TableSpawned(Transform table)
	{
		meetingRoom.SetParent(table, false);
	}

	public override void TableReady(GameObject spawnedTable)
	{
		UIManager.instance.SetState("Level");
	}
}
