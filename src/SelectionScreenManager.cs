/*
 * Each time it is enabled, re-runs the condition checks of child EnableGameobjectsWithConditions
 * first, then initialises child ActivableObjects; Deinit undoes only the ActivableObject part.
 */
using UnityEngine;

public class SelectionScreenManager : MonoBehaviour
{
    private void OnEnable()
    {
        Init();
    }

    public void Init()
    {
        EnableGameobjectsWithConditions[] conditionedGameObjects = GetComponentsInChildren<EnableGameobjectsWithConditions>();
        foreach(EnableGameobjectsWithConditions obj in conditionedGameObjects)
        {
            obj.Init();
        }
        
        // GetComponentsInChildren skips inactive objects by default, so ActivableObjects just
        // deactivated by the loop above are not initialised.
        ActivableObject[] selectObjects = GetComponentsInChildren<ActivableObject>();
        foreach(ActivableObject obj in selectObjects)
        {
            obj.Init();
        }
    }
    
    
    public void Deinit()
    {
        ActivableObject[] selectObjects = GetComponentsInChildren<ActivableObject>();
        foreach(ActivableObject obj in selectObjects)
        {
            obj.Deinit();
        }
    }
}
