/*
 * Packs its child buttons into at most two centred rows. Reposition lays the children out left to
 * right from x = 0 and moves them into a second row once one no longer fits the container width.
 * It then shifts each row left by half its width and pulls the two rows apart vertically.
 * RemoveAllChildren clears the buttons after a choice is made.
 */
using UnityEngine;
using UnityEngine.UI;
using XNode;

using Sirenix.OdinInspector;
using Node = XNode.Node;

[ExecuteInEditMode]
public class ChoicesLayout : MonoBehaviour
{
	public RectOffset padding;

	/// <summary>
	/// Odin's OnValueChanged calls Reposition whenever this value is edited in the inspector.
	/// </summary>
	[OnValueChanged("Reposition")]
	public float horizontalSpacing;

	[OnValueChanged("Reposition")]
	public float verticalSpacing;

	void Update()
	{

	}

	public void RemoveAllChildren()
	{
		for (int i = transform.childCount - 1; i >= 0; i--)
		{
			Destroy(transform.GetChild(i).gameObject);
		}
	}

	public void Reposition()
	{
		if (transform.childCount == 0)
		{
			return;
		}

		int firstRowLastIndex = 0;
		int secondRowFirstIndex = 0;

		float firstRowWidth = transform.GetChild(0).GetComponent<RectTransform>().sizeDelta.x;
		float secondRowWidth = 0;

		// Child 0 always opens the first row, with its centre at half its own width.
		transform.GetChild(0).GetComponent<RectTransform>().anchoredPosition = new Vector2(transform.GetChild(0).GetComponent<RectTransform>().sizeDelta.x / 2.0f, 0f);
		for (int i = 1; i < transform.childCount; i++)
		{
			float spacing = firstRowWidth == 0f ? 0f : horizontalSpacing;
			// Once one child goes to the second row, every later child follows it, even if it
			// would fit the first row; padding counts only in this fit test.
			if (secondRowWidth == 0f && firstRowWidth + transform.GetChild(i).GetComponent<RectTransform>().sizeDelta.x + spacing + padding.left + padding.right <= GetComponent<RectTransform>().sizeDelta.x)
			{
				MoveToNextPosition(transform.GetChild(i).GetComponent<RectTransform>(), ref firstRowWidth, spacing);
				firstRowLastIndex = i;
			}
			else
			{
				spacing = secondRowWidth == 0f ? 0f : horizontalSpacing;

				if (secondRowWidth == 0f)
				{
					secondRowFirstIndex = i;
					MoveToNextPosition(transform.GetChild(i).GetComponent<RectTransform>(), ref secondRowWidth, spacing);

				}
				else
				{
					MoveToNextPosition(transform.GetChild(i).GetComponent<RectTransform>(), ref secondRowWidth, spacing);
				}
			}
		}

		// With no second row the offset is 0 and secondRowFirstIndex stays 0, so the second shift
		// below moves every child by (0, 0).
		float verticalOffset = secondRowWidth != 0 ? (transform.GetChild(0).GetComponent<RectTransform>().sizeDelta.y + verticalSpacing) / 2.0f : 0;

		// Example: width 500, no padding, spacing 10, three 200-wide buttons. The first row gets x
		// = 100 and 310 (width 410), and the third button gets x = 100 in row two. Shifting by
		// -205 and -100 gives -105, 105 and 0.
		MoveChildrenBetweenIndex(0, firstRowLastIndex, new Vector2(-firstRowWidth / 2.0f, verticalOffset));

		MoveChildrenBetweenIndex(secondRowFirstIndex, transform.childCount - 1, new Vector2(-secondRowWidth / 2.0f, -verticalOffset));

		if(secondRowWidth > GetComponent<RectTransform>().sizeDelta.x)
		{
			Debug.LogError("There are too many ChoiceButton instances in the RectChoices or the texts are too long.");
		}
	}

	/// <summary>
	/// Places the child's centre after the row's current width plus spacing, then grows the row
	/// width by both.
	/// </summary>
	private void MoveToNextPosition(RectTransform rectTransform, ref float rowWidth, float spacing)
	{
		rectTransform.anchoredPosition = new Vector2(spacing + rowWidth + rectTransform.sizeDelta.x / 2.0f, 0f);
		rowWidth += (rectTransform.sizeDelta.x + spacing);
	}

	private void MoveChildrenBetweenIndex(int from, int to, Vector2 offset)
	{
		for (int i = from; i <= to; i++)
		{
			var newPos = transform.GetChild(i).GetComponent<RectTransform>().anchoredPosition;
			newPos.x += offset.x;
			newPos.y += offset.y;
			transform.GetChild(i).GetComponent<RectTransform>().anchoredPosition = newPos;
		}
	}
}
