// Stand-in for UnityEngine's RectTransform (engine stand-in, see README).
namespace UnityEngine
{
	// anchoredPosition is kept; localPosition follows from it: the pivot's offset from the anchor point in the parent
	// RectTransform's rect (no such parent: from the parent's origin). rect size = parent size * (anchorMax - anchorMin) + sizeDelta.
	public sealed class RectTransform : Transform
	{
		public Vector2 anchoredPosition { get; set; }
		public Vector2 sizeDelta { get; set; } = new Vector2(100f, 100f);
		public Vector2 anchorMin { get; set; } = new Vector2(0.5f, 0.5f);
		public Vector2 anchorMax { get; set; } = new Vector2(0.5f, 0.5f);
		public Vector2 pivot { get; set; } = new Vector2(0.5f, 0.5f);

		public override Vector3 localPosition
		{
			get
			{
				Vector2 r = AnchorPoint();
				return new Vector3(anchoredPosition.x + r.x, anchoredPosition.y + r.y, base.localPosition.z);
			}
			set
			{
				Vector2 r = AnchorPoint();
				anchoredPosition = new Vector2(value.x - r.x, value.y - r.y);
				base.localPosition = new Vector3(0f, 0f, value.z);
			}
		}

		public Rect rect
		{
			get
			{
				Vector2 size = Size();
				return new Rect(-pivot.x * size.x, -pivot.y * size.y, size.x, size.y);
			}
		}

		public Vector2 offsetMin
		{
			get { return new Vector2(anchoredPosition.x - sizeDelta.x * pivot.x, anchoredPosition.y - sizeDelta.y * pivot.y); }
			set
			{
				Vector2 o = offsetMax;
				sizeDelta = new Vector2(o.x - value.x, o.y - value.y);
				anchoredPosition = new Vector2(value.x + sizeDelta.x * pivot.x, value.y + sizeDelta.y * pivot.y);
			}
		}

		public Vector2 offsetMax
		{
			get { return new Vector2(anchoredPosition.x + sizeDelta.x * (1f - pivot.x), anchoredPosition.y + sizeDelta.y * (1f - pivot.y)); }
			set
			{
				Vector2 o = offsetMin;
				sizeDelta = new Vector2(value.x - o.x, value.y - o.y);
				anchoredPosition = new Vector2(o.x + sizeDelta.x * pivot.x, o.y + sizeDelta.y * pivot.y);
			}
		}

		Vector2 Size()
		{
			RectTransform p = parent as RectTransform;
			Vector2 ps = p == null ? new Vector2(0f, 0f) : p.Size();
			return new Vector2(ps.x * (anchorMax.x - anchorMin.x) + sizeDelta.x, ps.y * (anchorMax.y - anchorMin.y) + sizeDelta.y);
		}

		Vector2 AnchorPoint()
		{
			RectTransform p = parent as RectTransform;
			if (p == null)
				return new Vector2(0f, 0f);
			Rect r = p.rect;
			float ax = anchorMin.x + (anchorMax.x - anchorMin.x) * pivot.x, ay = anchorMin.y + (anchorMax.y - anchorMin.y) * pivot.y;
			return new Vector2(r.x + r.width * ax, r.y + r.height * ay);
		}
	}
}
