/// <summary>
/// Pair of float coordinates whose == and != compare x and y exactly, while Equals and GetHashCode
/// use the default value-type versions.
/// </summary>
public struct GridElement {
	public float x;
	public float y;
	
	public override bool Equals(object obj) => base.Equals(obj);
    
	public override int GetHashCode() => base.GetHashCode();
    
	public static bool operator ==(GridElement c1, GridElement c2) => c1.x == c2.x && c1.y == c2.y;
    
	public static bool operator !=(GridElement c1, GridElement c2) => c1.x != c2.x || c1.y != c2.y;
}
