/*
 * Sets every listed behaviour's enabled flag to whether all conditions pass, on Awake and on each
 * Init call; with no conditions they are all enabled.
 */
using UnityEngine;
public class EnableComponentsWithConditions : MonoBehaviour
{
    public Condition[] conditions;
    public Behaviour[] behaviours;
    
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
        foreach(Behaviour behaviour in behaviours)
        {
            behaviour.enabled = enable;
        }
    }

}
