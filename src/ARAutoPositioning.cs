/*
 * Each frame keeps one instance of a prefab resting on the ARCore plane that the camera is aimed
 * at or is nearest to. Update turns every tracking plane into an ARPlane box, scores the boxes
 * with the helper methods, then spawns or moves the instance onto the winner. All helpers read the
 * camera from the ARTools found in Start, so that object must exist before the first Update.
 */
using System.Collections.Generic;
using GoogleARCore;
using UnityEngine;

public class ARPlane
{
    public ARPlane(DetectedPlane plane)
    {
        bounds=ARUtilities.DetectedPlaneToBounds(plane);
        rotation=plane.CenterPose.rotation;
    }

    public Bounds bounds;
    public Quaternion rotation;
}

public class ARAutoPositioning : MonoBehaviour
{
    public GameObject objectPrefab;
    private GameObject instancedObject;
    private List<DetectedPlane> m_AllPlanes = new List<DetectedPlane>();

    private ARTools arTools;

    // Start is called before the first frame update
    void Start()
    {
        arTools = FindObjectOfType<ARTools>();
    }

    // Update is called once per frame
    void Update()
    {
        List<ARPlane> allGoodPlanes = new List<ARPlane>();

        Session.GetTrackables<DetectedPlane>(m_AllPlanes, TrackableQueryFilter.All);

        if (m_AllPlanes.Count <= 0) return;

        for (int i = 0; i < m_AllPlanes.Count; i++)
        {
            if (m_AllPlanes[i].TrackingState == TrackingState.Tracking)
                allGoodPlanes.Add(new ARPlane(m_AllPlanes[i]));
        }

        if(allGoodPlanes.Count<=0) return;

        ARPlane bestPlane=allGoodPlanes[0];

        for (int i = 0; i < allGoodPlanes.Count; i++)
        {
            Bounds thisBounds = allGoodPlanes[i].bounds;

            // A plane takes over only while the best plane's clamped aimed point is off screen. It
            // wins if its own clamped aimed point is on screen and nearer the aim, or if its box
            // is horizontally nearer the camera. Once the best plane's point is visible, no later
            // plane replaces it.
            bool inFrontOfCamera=IsInFrontOfCamera(bestPlane.bounds.ClosestPoint(TargetCameraCenterPoint(bestPlane.bounds)));

            if((IsInFrontOfCamera(thisBounds.ClosestPoint(TargetCameraCenterPoint(thisBounds))) && (ClosestPointDistanceFromCenter(thisBounds)<ClosestPointDistanceFromCenter(bestPlane.bounds)) && !inFrontOfCamera)
                || (!inFrontOfCamera && ClosestPointDistanceFromCamera(thisBounds) < ClosestPointDistanceFromCamera(bestPlane.bounds)))
            {
                bestPlane=allGoodPlanes[i];
            }
        }

        Vector3 targetPoint;

        // When this point is off screen, the target becomes one unit ahead along the camera's
        // yaw-only heading at plane height, clamped to the box. For example, a camera at (0, 1.6,
        // 0) facing +X over a plane at height 0 gives (1, 0, 0).
        if(IsInFrontOfCamera(bestPlane.bounds.ClosestPoint(TargetCameraCenterPoint(bestPlane.bounds))))
        {
            targetPoint=TargetCameraCenterPoint(bestPlane.bounds);
        }
        else
        {
            Vector3 rotatedFwd=Quaternion.Euler(0,arTools.ARMainCamera.transform.rotation.eulerAngles.y,0)*Vector3.forward;

            Vector3 arCamPos=arTools.ARMainCamera.transform.position;
            arCamPos.y=bestPlane.bounds.center.y;
            arCamPos+=rotatedFwd;

            targetPoint=bestPlane.bounds.ClosestPoint(arCamPos);
        }

        if(instancedObject == null)
            instancedObject=Instantiate(objectPrefab, bestPlane.bounds.ClosestPoint(targetPoint), bestPlane.rotation);
        else
        {
            instancedObject.transform.position=bestPlane.bounds.ClosestPoint(targetPoint);
            instancedObject.transform.rotation = bestPlane.rotation;
        }
    }

    //Calculate Currently Aimed at point
    Vector3 TargetCameraCenterPoint(Bounds planeBounds)
    {
        // Distance along forward is height over the sine of pitch. A camera 1.5 above the plane,
        // pitched 30 degrees down, gives 3, and forward times 3 drops exactly 1.5. A level
        // camera's zero sine becomes 0.01, which puts the point 150 ahead.
        float sinTheta = Mathf.Sin(arTools.ARMainCamera.transform.rotation.eulerAngles.x * Mathf.Deg2Rad);

        if (sinTheta==0) sinTheta=0.01f;

        float distanceToPlane = Mathf.Abs(planeBounds.center.y - arTools.ARMainCamera.transform.position.y) / sinTheta;

        return arTools.ARMainCamera.transform.position + (arTools.ARMainCamera.transform.forward * distanceToPlane);
    }

    //The distance between the currently aimed at point and the closest point on the plane
    float ClosestPointDistanceFromCenter(Bounds planeBounds)
    {
        Vector3 camCenterPoint=TargetCameraCenterPoint(planeBounds);

        return Vector3.Distance(planeBounds.ClosestPoint(camCenterPoint), camCenterPoint);
    }

    //The distance between the camera position at plane height and the closest point on the plane
    float ClosestPointDistanceFromCamera(Bounds planeBounds)
    {
        Vector3 camPosition=arTools.ARMainCamera.transform.position;
        camPosition.y=planeBounds.center.y;

        return Vector3.Distance(planeBounds.ClosestPoint(camPosition), camPosition);
    }

    bool IsInFrontOfCamera(Vector3 target)
    {
        // Viewport x and y must lie strictly between 0 and 1, and depth z must be above 0, so
        // points on the screen edge or behind the camera fail.
        Vector3 screenPoint = arTools.ARMainCamera.WorldToViewportPoint(target);
        return screenPoint.z > 0 && screenPoint.x > 0 && screenPoint.x < 1 && screenPoint.y > 0 && screenPoint.y < 1;
    }
}
