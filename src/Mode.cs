// Exactly two values: Character.SwitchMode cycles through them; Exploration is the default.
public enum Mode
{
	Exploration,
	Action
}
