/*
 * Sizes the answers rect to its dialogue options: as many grid columns as fit the width, and the
 * height of the rows the active options fill, so DialogueManager can place the timer above it.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(GridLayoutGroup))]
public class DialogueOptionsLayout : MonoBehaviour
{
	// DialogueManager destroys the previous options just before adding the new ones, and they stay
	// children until the end of that frame: only the options added since the last frame count.
	readonly HashSet<Transform> previous = new HashSet<Transform>();

	void LateUpdate()
	{
		previous.Clear();
		foreach (Transform child in transform)
			previous.Add(child);
	}

	public void Calculate()
	{
		GridLayoutGroup grid = GetComponent<GridLayoutGroup>();
		RectTransform rectTransform = GetComponent<RectTransform>();

		int options = 0;
		foreach (Transform child in transform)
		{
			if (child.gameObject.activeSelf && child.GetComponent<DialogueOption>() != null && !previous.Contains(child))
				options++;
		}

		float width = rectTransform.rect.width - grid.padding.left - grid.padding.right;
		int columns = Mathf.FloorToInt(Mathf.Max(1, (width + grid.spacing.x) / (grid.cellSize.x + grid.spacing.x)));
		int rows = (options + columns - 1) / columns;

		float height = grid.padding.top + grid.padding.bottom + rows * grid.cellSize.y + Mathf.Max(0, rows - 1) * grid.spacing.y;
		rectTransform.sizeDelta = new Vector2(rectTransform.sizeDelta.x, height);
	}
}
