/// <summary>
/// Pack types numbered 0 to 5, with Free as the zero default and Invalid last.
/// </summary>
public enum DCCardGachaPackType
{
	Free,
	Daily,
	Honor,
	Posse,
	Premium,
	Invalid
}
