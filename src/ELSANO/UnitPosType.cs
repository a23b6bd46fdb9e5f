/*
 * Unit positions: UNIT_TOP is zero, UNIT_SELF one, UNIT_BOTTOM two.
 */
namespace ELSANO
{
	public enum UnitPosType
	{
		UNIT_TOP = 0,
		UNIT_SELF,//本方
		UNIT_BOTTOM
	};
}
