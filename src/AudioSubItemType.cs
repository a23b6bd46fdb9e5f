/// <summary>
/// A sub-item is either a clip (zero) or a nested item (one).
/// </summary>
public enum AudioSubItemType
{
	Clip,	
	Item
}
