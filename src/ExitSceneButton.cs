/*
 * Closes the tutorial and message canvases, then sends START EXIT to the first PlayMaker FSM whose
 * owner is named Exit. The method is public so a UI button event can call it.
 */
using HutongGames.PlayMaker;
using HutongGames.PlayMaker.Actions;
using UnityEngine;

public class ExitSceneButton : MonoBehaviour
{
    public void ExitScene()
    {
        UIManager.instance.GetComponentInChildren<CharacterInventoryUI>().tutorialPanel.DisableMessageCanvas();
        UIManager.instance.GetComponentInChildren<CharacterInventoryUI>().messagePanel.DisableMessageCanvas();
        Fsm.FsmList.Find(x => x.OwnerName == "Exit").FsmComponent.SendEvent("START EXIT");
    }
}
