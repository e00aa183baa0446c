/// <summary>
/// Plain value type of three int fields, each zero when default-constructed.
/// </summary>
public struct CAnimation
{
	public int animStackNextIndex;

	public int animStackCount;

	public int animDBIndex;
}
