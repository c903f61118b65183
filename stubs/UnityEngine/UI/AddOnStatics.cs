// Stand-in only: puts the UI and add-on stand-ins' static host state back to its start (engine stand-in, see README).
namespace UnityEngine
{
	internal static class AddOnStatics
	{
		// Meant for StandInHost.Reset.
		internal static void Reset()
		{
			Analytics.AnalyticsEvent.Sent.Clear();
			UnityAnalyticsHeatmap.HeatmapEvent.Sent.Clear();
			EventSystems.EventSystem.StandInPointerOverGameObject = false;
			GoogleARCore.Session.StandInPlanes.Clear();
			GoogleARCore.Session.StandInApkStatus = GoogleARCore.ApkAvailabilityStatus.UnsupportedDeviceNotCapable;
			GoogleARCore.Session.StandInLastApkCheck = null;
		}
	}
}
