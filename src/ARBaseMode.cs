/*
 * What a tap on the AR table does in the clue room: nothing until the table is ready, then retrieve.
 */
public enum ARBaseMode
{
	None,
	Retrieve
}
