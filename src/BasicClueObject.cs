using UnityEngine;
using UnityEngine.UI;
public class BasicClueObject : ClueObject
{
    public Transform planeToBeObserved;
    //Tollerance of how much of the plane we can see before allowing to pick up (1 means you must see the whole plane, 0 means doesn't matter if you don't see it at all, 0.5 means you mustn't see half of the plane at least).
    public float observedPlaneDotTollerance = 0.2f;
    // Start is called before the first frame update
    public override void OnStart()
    {
        base.OnStart();
        observedPlaneDotTollerance = Mathf.Clamp(observedPlaneDotTollerance, 0, 1);
    }
    // Update is called once per frame
    public override void OnUpdate()
    {
        base.OnUpdate();

        float dot = Vector3.Dot(planeToBeObserved.up, (clueCamera.transform.position - planeToBeObserved.position));
        dot /= Vector3.Distance(clueCamera.transform.position, planeToBeObserved.position);

        if (dot > 1 - observedPlaneDotTollerance && dot <= 1)
        {
            ClueVisualizerCamera.clueVisualizerCamera.pickUpButton.interactable = true;
        }
    }
}
