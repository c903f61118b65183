/*
 * One dialogue variable: its type ("Boolean", "Integer" or "String"), its value as text, and the
 * effects played when an Integer value goes up or down. A struct: the parser edits a copy and
 * compares it with the stored value before writing it back, and loading the table copies values.
 */
[System.Serializable]
public struct DialogueVariableData
{
	public string type;
	public string value;
	public SimpleFXEvent raiseEvent;
	public SimpleFXEvent reduceEvent;
}
