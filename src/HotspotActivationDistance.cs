/// <summary>
/// Four choices of activation distance, from on the point to a custom one.
/// </summary>
public enum HotspotActivationDistance
{
	OnPoint,
	Short,
	Long,
	Custom
}
