/*
 * Abstract base for check leaves, given a fixed Odin inspector tint.
 */
using Sirenix.OdinInspector;

[GUIColor(0.8352f, 0.9098f, 0.8313f, 1)]
public abstract class CheckLeafNode : LeafNode
{
}
