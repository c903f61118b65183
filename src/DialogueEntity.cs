/*
 * An asset pairing a portrait sprite, previewed in the inspector, with a display name.
 */
using UnityEngine;
using Sirenix.OdinInspector;

[CreateAssetMenu(fileName = "dialogueEntity", menuName = "Character/DialogueEntity")]
public class DialogueEntity : ScriptableObject
{
    [PreviewField] public Sprite image;
    public string displayName;
}
