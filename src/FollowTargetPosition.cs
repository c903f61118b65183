/*
 * Copies a target's world position every frame. SetTarget snaps at once so there is no one-frame
 * lag, and a null target leaves the object where it is.
 */
using UnityEngine;

public class FollowTargetPosition : MonoBehaviour
{
    private Transform target;

    void Update()
    {
        if (target != null)
        {
            transform.position = target.position;
        }
    }

    public void SetTarget(Transform target)
    {
        this.target = target;
        if (target != null)
        {
            transform.position = target.position;
        }
    }
}
