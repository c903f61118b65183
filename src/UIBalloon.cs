/*
 * Holds icon and text references for a balloon. While target is set, the balloon follows it each
 * frame at the screen point of the top centre of its bounds. Those bounds come from a
 * CapsuleCollider when the target has a Character, and from a MeshRenderer otherwise.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIBalloon : MonoBehaviour
{
    public Image icon;

    public Text contentText;

    public Transform target;

    private CanvasGroup canvasGroup;

    void Start()
    {
        canvasGroup = GetComponent<CanvasGroup>();
    }

    void Update()
    {
        if (target != null)
        {
            Bounds targetBounds = target.GetComponent<Character>() ? target.GetComponent<CapsuleCollider>().bounds : target.GetComponent<MeshRenderer>().bounds;
            transform.position = UIManager.mainCamera.WorldToScreenPoint(new Vector3(targetBounds.center.x, targetBounds.max.y, targetBounds.center.z));
        }
    }

    public void SetAlpha(float value)
    {
        // canvasGroup is cached in Start, so this call needs Start to have run.
        canvasGroup.alpha = value;
    }

    public void SetText(string text)
    {
        contentText.text = text;
    }

    public void DestroyBaloon()
    {
        Destroy(gameObject);
    }
}
