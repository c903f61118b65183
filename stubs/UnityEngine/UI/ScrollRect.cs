// Stand-in for UnityEngine.UI's ScrollRect: stored settings, no drag or inertia (engine stand-in, see README).
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
	[RequireComponent(typeof(RectTransform))]
	public class ScrollRect : UIBehaviour
	{
		public enum MovementType { Unrestricted, Elastic, Clamped }

		public RectTransform content;
		public RectTransform viewport;
		public MovementType movementType = MovementType.Elastic;
		public Vector2 velocity;

		// Content hangs from the top of the viewport: 1 shows its top (anchored y 0), 0 its bottom.
		public float verticalNormalizedPosition
		{
			get
			{
				float range = ScrollRange();
				return range > 0f ? 1f - content.anchoredPosition.y / range : 1f;
			}
			set
			{
				Vector2 p = content.anchoredPosition;
				p.y = (1f - value) * Mathf.Max(0f, ScrollRange());
				content.anchoredPosition = p;
			}
		}

		float ScrollRange()
		{
			RectTransform view = viewport != null ? viewport : GetComponent<RectTransform>();
			return content.sizeDelta.y - view.sizeDelta.y;
		}
	}
}
