/*
 * Shop item categories; None is zero, the default value.
 */
namespace ELSANO
{
    public enum ShopItemType
    {
		None,
		Food,
		Training,
		ShuiPian
    }
}
