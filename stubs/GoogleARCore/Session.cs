// Stand-in for GoogleARCore's Session, AsyncTask and ARCoreSession: the "detected" planes and the APK check answer come from the host (engine stand-in, see README).
using System.Collections.Generic;
using UnityEngine;

namespace GoogleARCore
{
	public enum TrackableQueryFilter { All }

	public enum ApkAvailabilityStatus { UnknownError, UnknownChecking, UnknownTimedOut, UnsupportedDeviceNotCapable, SupportedNotInstalled, SupportedApkTooOld, SupportedInstalled }

	public class ARCoreSession : MonoBehaviour { }

	public class AsyncTask<T>
	{
		public bool IsComplete { get; private set; }
		public T Result { get; private set; }

		// Stand-in only: the host (or Session) finishes the task with its result.
		public void StandInComplete(T result)
		{
			Result = result;
			IsComplete = true;
		}

		public WaitUntil WaitForCompletion()
		{
			return new WaitUntil(() => IsComplete);
		}
	}

	public static class Session
	{
		// Stand-in only: the planes ARCore has detected; the host fills this list.
		public static readonly List<DetectedPlane> StandInPlanes = new List<DetectedPlane>();

		// Stand-in only: the answer CheckApkAvailability gives at once; null leaves the task pending
		// until the host calls StandInLastApkCheck.StandInComplete. No ARCore here, so not capable by default.
		public static ApkAvailabilityStatus? StandInApkStatus = ApkAvailabilityStatus.UnsupportedDeviceNotCapable;
		public static AsyncTask<ApkAvailabilityStatus> StandInLastApkCheck;

		public static void GetTrackables<T>(List<T> trackables, TrackableQueryFilter filter = TrackableQueryFilter.All) where T : Trackable
		{
			trackables.Clear();
			foreach (DetectedPlane plane in StandInPlanes)
				if (plane is T t)
					trackables.Add(t);
		}

		public static AsyncTask<ApkAvailabilityStatus> CheckApkAvailability()
		{
			StandInLastApkCheck = new AsyncTask<ApkAvailabilityStatus>();
			if (StandInApkStatus.HasValue)
				StandInLastApkCheck.StandInComplete(StandInApkStatus.Value);
			return StandInLastApkCheck;
		}
	}
}
