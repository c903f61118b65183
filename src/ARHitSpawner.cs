/*
 * Places or moves one table where a tap ends on an ARCore trackable. The hit picks the spot, and
 * the table keeps the hit's pitch and roll but turns to the camera's yaw. Each tap re-anchors the
 * table on a new anchor and destroys its previous parent. Enabling the component forgets the
 * current table, so the next tap spawns another.
 */
using UnityEngine;
using GoogleARCore;
using System;

public class ARHitSpawner : MonoBehaviour 
{
	public static ARHitSpawner instance;

	public event Action<GameObject> ObjectSpawned;

	GameObject spawned;

	private void Awake() 
	{
		if (instance == null)
			instance = this;
		else if (instance)
			Destroy(gameObject);
	}

	private void OnEnable() 
	{
		if (spawned)
		{
			spawned = null;
		}
	}

	void Update ()
	{
		ARCoreUpdate();
	}

	public void ARCoreUpdate()
    {
		Debug.Log("ARCoreUpdate");
        Touch touch;

        // Only a first touch in its Ended phase counts; touch is assigned only when a touch
        // exists.
        if (Input.touchCount < 1 || (touch = Input.GetTouch(0)).phase != TouchPhase.Ended)
        {
            
            return;
        }

        TrackableHit hit;
        TrackableHitFlags raycastFilter = TrackableHitFlags.Default;

        if (Frame.Raycast(touch.position.x, touch.position.y, raycastFilter, out hit))
        {
            // Use hit pose and camera pose to check if hittest is from the
            // back of the plane, if it is, no need to create the anchor.
            if (hit.Trackable is DetectedPlane &&
                Vector3.Dot(ARCamera.instance.ARMainCamera.transform.position - hit.Pose.position,
                    hit.Pose.rotation * Vector3.up) < 0)
            {
                Debug.Log("Hit at back of the current DetectedPlane");
            }
			else
			{
				Quaternion rot=hit.Pose.rotation;
				rot=Quaternion.Euler(rot.eulerAngles.x, ARCamera.instance.ARMainCamera.transform.rotation.eulerAngles.y, rot.eulerAngles.z);

				if (!spawned)
				{
					spawned = Instantiate(ARRoomManager.roomInstance.GetTablePrefab(), hit.Pose.position, rot);

                    if (MeetingRoomManager.instance != null)
                    {
                        MeetingRoomManager.instance.TableSpawned(spawned.transform);
                    }
				}
				else
				{
					spawned.transform.position = hit.Pose.position;
					spawned.transform.rotation = rot;
				}


				Anchor anchor = hit.Trackable.CreateAnchor(hit.Pose);
				// Reparenting keeps the table's world pose, and the old parent is taken to be the
				// previous anchor. A freshly spawned table has no parent, so nothing is destroyed.
				Transform previousAnchor = spawned.transform.parent;

				spawned.transform.parent = anchor.transform;
				if (previousAnchor)
					Destroy(previousAnchor.gameObject);

				// Raised on every accepted tap, whether the table was spawned or moved.
				if (ObjectSpawned != null)
				{
					ObjectSpawned(spawned);
				}
			}
        }
    }

}
