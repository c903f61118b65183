/*
 * Makes a GridLayoutGroup's cells square and sized so a fixed number of rows fills the rect's
 * height, or a fixed number of columns fills its width. It runs once in Awake and from an
 * inspector button, so later changes to the rect are not followed.
 */
using Sirenix.OdinInspector;
using UnityEngine;
using UnityEngine.UI;
using Debug = UnityEngine.Debug;
using Random = UnityEngine.Random;

public class GridLayoutScaler : MonoBehaviour
{
    public bool scaleBasedOnHeight;
    [ShowIf("scaleBasedOnHeight", true)]
    public int numberOfRows;
    [HideIf("scaleBasedOnHeight", true)]
    public int numberOfColumns;
    
    
    private GridLayoutGroup grid;
    private RectTransform rectTransform;

    void Awake()
    {
        ResizeCellSizes();
    }

    [Button("Set Size In Editor")]
    void ResizeCellSizes()
    {
        // Fetched here rather than stored in the fields, so the editor button works before Awake
        // has run.
        GridLayoutGroup grid = GetComponent<GridLayoutGroup>();
        RectTransform rectTransform = GetComponent<RectTransform>();
        float size;
        
        if (scaleBasedOnHeight)
        {
            // CAREEEEEE reseting cell size during execution seems to mess the formula somehow => height decrease
            size = ((rectTransform.rect.height - (grid.padding.bottom + grid.padding.top + grid.spacing.y * (numberOfRows - 1))) / numberOfRows);
        }
        else
        {
            // Same formula across the width: width 400, side padding 0, spacing 10 and 3 columns
            // give (400 - 20) / 3, about 126.7.
            size = ((rectTransform.rect.width - (grid.padding.left + grid.padding.right + grid.spacing.x * (numberOfColumns - 1))) / numberOfColumns);
        }

        // Both sides of the cell use the same size, so cells are always square whichever axis was
        // measured.
        grid.cellSize = new Vector2(size, size);
    }
}
