/*
 * A Node carrying an icon name, a character name and a line of text.
 */
using UnityEngine;

public class DialogueNode : Node
{
    public string iconName;
    public string characterName;
    public string contentText;
}
