/*
 * A Node that offers a list of DialogueNode choices.
 */
using System.Collections.Generic;
using UnityEngine;

public class ChoiceNode : Node
{
    public List<DialogueNode> choices;
}
