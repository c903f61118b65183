// Left and Right are cast to and from 0 and 1 in Character; Any means no starting facing.
public enum Direction
{
	Left = 0,
	Right = 1,
	Any
}
