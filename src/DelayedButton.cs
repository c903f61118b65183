using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using System.Collections;
using UnityEngine.EventSystems;

/// <summary>
/// A Button that plays a click sound at once and fires onClick only after delay seconds of real
/// time, ignoring further clicks until then.
/// </summary>
public class DelayedButton : Button
{
    public float delay = 1f;
    [SerializeField] public string FXName = string.Empty;
    private bool coroutineStarted = false;
    public override void OnPointerClick(PointerEventData eventData)
    {
        // base.OnPointerClick is not called, so onClick is raised only at the end of the
        // coroutine.
        if (coroutineStarted == false && interactable)
        {
            StartCoroutine(DelayedClick());
        }
    }

    public IEnumerator DelayedClick()
    {
        coroutineStarted = true;

        if(FXName == string.Empty)
        {
            FXManager.Instance.Play(null, "GenericUIButton");
        }
        else
        {
            FXManager.Instance.Play(null, FXName);
        }

        // The wait uses unscaled time, so it still ends while Time.timeScale is 0.
        yield return new WaitForSecondsRealtime(delay);

        coroutineStarted = false;

        onClick.Invoke();
    }
}
