/// <summary>
/// A door's open or closed state, and its starting side.
/// </summary>
public enum DoorState
{
	Close,
	Open
}

public enum DoorStartingState
{
	Close,
	OpenLeft,
	OpenRight
}
