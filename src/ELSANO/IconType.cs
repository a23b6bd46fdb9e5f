/*
 * Icon categories numbered from zero, with IT_ITEM first.
 */
namespace ELSANO
{
	public enum IconType
	{
		IT_ITEM,
		IT_SPELL,
		IT_FIGHT,
		IT_TAOLU,
		IT_XINFA,
		IT_TALENT,
		IT_QUEST,
		IT_LERAN,
		IT_END,
		IT_FONT,
		//地图图片
		IT_MAP,
	};
}
