// Stand-in for NGUI's UISpriteData (NGUI is absent here): one sprite's name and pixel rectangle inside its atlas texture.
[System.Serializable]
public class UISpriteData
{
	public string name = "Sprite";
	public int x, y, width, height;
}
