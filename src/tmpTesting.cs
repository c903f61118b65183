/*
 * Debug helper: pressing P logs the rendered width and height of this object's TextMeshPro text,
 * counting only visible characters.
 */
using UnityEngine;
using TMPro;

public class tmpTesting : MonoBehaviour
{
    TextMeshProUGUI textMesh;
    // Start is called before the first frame update
    void Start()
    {
        textMesh = GetComponent<TextMeshProUGUI>();
    }

    // Update is called once per frame
    void Update()
    {
        if (Input.GetKeyDown(KeyCode.P))
        {
            Check();
        }
        
    }

    void Check()
    {
        Vector2 values = textMesh.GetRenderedValues(true);
        Debug.Log(values.x + " " + values.y);
    }
    
}
