/*
 * Activates or deactivates every listed GameObject by whether all conditions pass, on Awake and on
 * each Init call; with no conditions they are all activated.
 */
using UnityEngine;
public class EnableGameobjectsWithConditions : MonoBehaviour
{
    public Condition[] conditions;
    public GameObject[] gameObjects;
    
    void Awake()
    {
        Init();

    }
    public void Init()
    {
        bool enable = true;
        foreach(Condition condition in conditions)
        {
            enable = enable && condition.CheckCondition();
        }
        foreach(GameObject gameObject in gameObjects)
        {
            gameObject.SetActive(enable);
        }
    }

}
