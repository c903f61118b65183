/// <summary>
/// An ItemSlot subclass that adds no members of its own.
/// </summary>
public class EmptyItemSlot : ItemSlot
{
}
