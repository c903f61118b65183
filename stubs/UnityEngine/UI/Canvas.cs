// Stand-in for UnityEngine's Canvas and CanvasGroup and UnityEngine.UI's CanvasScaler and GraphicRaycaster (engine stand-in, see README).
using UnityEngine.EventSystems;

namespace UnityEngine
{
	[RequireComponent(typeof(RectTransform))]
	public class Canvas : Behaviour
	{
		public Camera worldCamera;
		public float planeDistance = 100f;
		public bool overrideSorting;
		public int sortingOrder;

		// Nothing is laid out or drawn, so there is nothing to bring up to date.
		public static void ForceUpdateCanvases()
		{
		}
	}

	public class CanvasGroup : Behaviour
	{
		public float alpha = 1f;
		public bool interactable = true;
		public bool blocksRaycasts = true;
	}
}

namespace UnityEngine.UI
{
	public class CanvasScaler : UIBehaviour
	{
		public Vector2 referenceResolution = new Vector2(800f, 600f);
	}

	public class GraphicRaycaster : UIBehaviour
	{
		public enum BlockingObjects { None, TwoD, ThreeD, All }

		public bool ignoreReversedGraphics = true;
		public BlockingObjects blockingObjects = BlockingObjects.None;
	}
}
