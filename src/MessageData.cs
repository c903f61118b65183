/*
 * Asset holding one message's display flags, title and body fragments, colour and shake settings.
 * Odin shows hideExitButton only when isTutorial is false, and shows the shake values only when
 * shake is true.
 */
using Sirenix.OdinInspector;
using UnityEngine;
using UnityEngine.Serialization;

[CreateAssetMenu(fileName = "message-data-", menuName = "Message Data")]
public class MessageData : ScriptableObject
{
    public bool showPanel;

    public bool animateButton;

    public bool isTutorial;
    [HideIf("isTutorial")]
    public bool hideExitButton;

    public DialogueFragment titleFragment;
    
    /// <summary>
    /// Data saved under the name fragment still loads into this field.
    /// </summary>
    [FormerlySerializedAs("fragment")] 
    public DialogueFragment messageFragment;

    public Color mainColor;

    public bool shake;
    [ShowIf("shake")]
    public float shakeIntensity;
    [ShowIf("shake")]
    public float shakeDuration;
}
