/*
 * Two payment kinds: Money is zero, SeeAd is one.
 */
namespace ELSANO
{
	public enum MoneyType
	{
		Money,
		SeeAd,
	};
}
