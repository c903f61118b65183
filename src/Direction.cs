// Any means no starting facing.
public enum Direction
{
	Left = 0,
	Right = 1,
	Any
}
