/*
 * Fills one dialogue speech balloon from a DialogueFragment. It decides whether the line belongs
 * to the player and mirrors the layout for that case. It then colors the bubble and its pointer,
 * sets the localized text, picks the speaker's name and avatar, and sizes the text container. Set
 * should run once per fresh balloon, because the mirroring steps are applied but never undone.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class Balloon : MonoBehaviour
{
    public Image avatar;
    public Image balloon;
    public RectTransform triangle;
    public TextMeshProUGUI text;

    public TextMeshProUGUI speakerName;
    public Material othersMat;
    public RectTransform textContainer;

    private DialogueFragment dialogueFragment;
    private const float ImageOffsetX = 650;

    // Start is called before the first frame update
    void Start()
    {

    }

    public void Set(DialogueFragment fragment)
    {
        // A line counts as the player's when spoken by the active player or by the generic
        // active-player person from DialogueSettings; such lines are drawn mirrored.
        bool flip = (fragment.speaker == DialogueManager.Instance.activePlayer || fragment.speaker == DialogueSettings.Instance.genericActivePlayerPerson);
        dialogueFragment = fragment;

        if (flip)
        {
            avatar.transform.localScale = new Vector3(-1, 1, 1);
            // Flip the order of the Layout Group elements so Text Size Fitter works properly.
            avatar.transform.SetAsLastSibling();
            // The alignemt can't stay as right because it's read-only. I have to work around it by modifying orientation.
            // Left to right.
            GetComponent<HorizontalLayoutGroup>().childAlignment = TextAnchor.MiddleRight;
            // Pins the pointer triangle to the middle of the balloon's right edge, matching the
            // avatar's new place at the end of the row.
            triangle.anchorMin = new Vector2(1, 0.5f);
            triangle.anchorMax = new Vector2(1, 0.5f);
            triangle.anchoredPosition = Vector2.zero;
            // Flip Triangle.
            triangle.localScale = new Vector3(-1, 1, 1);
        }
        else
        {
            // Only non-player avatars get othersMat; player avatars keep their current material.
            avatar.material = othersMat;
        }

        balloon.color = flip ? DialogueSettings.Instance.playerBalloonColor : DialogueSettings.Instance.npcBalloonColor;
        // The triangle takes the balloon's color so both read as one shape.
        triangle.GetComponent<Image>().color = balloon.color;
        
        text.text = dialogueFragment.text.Get(DialogueSettings.Instance.language);


        // Groups as (localized name exists and its current-language text has no "-") or (raw name
        // has no "-"); only a "-" in both sends the speaker through GameDataSettings.GetSpeaker.
        if (fragment.speaker.localizedName && !fragment.speaker.localizedName.Get(DialogueSettings.Instance.language).Contains("-") || !fragment.speaker.name.Contains("-"))
        {
            speakerName.text = flip ? DialogueManager.Instance.activePlayer.name : fragment.speaker.name;
            // A line from the generic player person shows the active player's icon rather than its
            // own.
            avatar.sprite = dialogueFragment.speaker == DialogueSettings.Instance.genericActivePlayerPerson ? DialogueManager.Instance.activePlayer.icon : dialogueFragment.speaker.icon;
        }
        else
        {
            Person speaker = GameDataSettings.Instance.GetSpeaker(fragment, DialogueManager.Instance.activePlayer);
            speakerName.text = speaker.localizedName ? speaker.localizedName.Get(DialogueSettings.Instance.language) : speaker.name;
            avatar.sprite = speaker.icon;
        }

        // The container gets the size TextAdjuster.Rebuild reports plus 200 on each axis, e.g.
        // (400, 120) becomes (600, 320).
        textContainer.sizeDelta = (text.GetComponent<TextAdjuster>().Rebuild(speakerName) + Vector2.one * 200);
    }
}
