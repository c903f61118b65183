/// <summary>
/// Abstract base for behaviour-tree leaves; CheckLeafNode derives from it.
/// </summary>
public abstract class LeafNode : BehaviourNode
{
}
