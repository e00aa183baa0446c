/// <summary>
/// Holds a rectangle of texture coordinates as minimum and maximum U and V.
/// </summary>
public struct AtlasEntry
{
	public float uMin;

	public float vMin;

	public float uMax;

	public float vMax;
}
