/*
 * Static AR helpers that remove plane visualizer objects, turn a DetectedPlane into Bounds, and
 * check ARCore availability.
 */
using System.Collections;
using GoogleARCore;
using UnityEngine;

public static class ARUtilities 
{
    public static void DestroyPlanes()
    {
        GameObject[] planes=GameObject.FindGameObjectsWithTag("Plane Visualizer");

        for (int i = planes.Length-1; i >= 0; i--)
        {
            Object.Destroy(planes[i]);
        }
    }

    public static Bounds DetectedPlaneToBounds(DetectedPlane plane)
    {
        // The box is axis-aligned with zero height, sized ExtentX by ExtentZ at the plane centre,
        // and ignores the pose's rotation.
        return new Bounds(plane.CenterPose.position, new Vector3(plane.ExtentX, 0, plane.ExtentZ));
    }

    public static IEnumerator ARCoreSupported(System.Action supported, System.Action unsupported, System.Action notInstalled=null)
    {
        Debug.Log("starting task");

        // Starts an asynchronous CheckApk task 
        var checkTask = Session.CheckApkAvailability();

        // Wait until task completes
        yield return checkTask.WaitForCompletion();

        // A missing or outdated ARCore install calls the optional notInstalled callback, which is
        // skipped when null. Only SupportedInstalled calls supported, and every other status calls
        // unsupported.
        if (checkTask.Result == ApkAvailabilityStatus.SupportedNotInstalled || 
            checkTask.Result == ApkAvailabilityStatus.SupportedApkTooOld)
        {
            Debug.Log("notInstalled");
            if(notInstalled!=null)
                notInstalled();
        }
        else if (checkTask.Result == ApkAvailabilityStatus.SupportedInstalled)
        {
            Debug.Log("supported");
            supported();
        }
        else
        {
            Debug.Log("not supported");
            unsupported();
        }
    }

    public static bool ARKitSupported()
    {
        return false;
    }
}
