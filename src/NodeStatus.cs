/// <summary>
/// A behaviour-tree node's result; Selector and Sequence also stop on Running.
/// </summary>
public enum NodeStatus
{
	Success,
	Failure,
	Running
}
