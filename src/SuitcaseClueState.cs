/*
 * Stages of the suitcase clue: locked, opened, and looking at one of its contents.
 */
public enum SuitcaseClueState
{
	Close,
	Open,
	ContentVisualization
}
