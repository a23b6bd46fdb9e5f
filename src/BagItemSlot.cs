/*
 * Fills one bag slot from its BagItem: food items show their count and the icon looked up through
 * the food template list, and any other type hides the icon and clears the count.
 */
using UnityEngine;
using UnityEngine.UI;
using ELSANO;

public class BagItemSlot : UIItemSlot
{
	public Text txtname;

	public Text des;

	public Text num;

	public BagItem item;

	public Image icon;

	protected override void OnReset()
	{
		base.OnReset();
		// The slot data is read again on each reset, so a reused slot always shows its current
		// item.
		this.item = base.GetItemData<BagItem>();
		if (this.item._type == ShopItemType.Food)
		{
			Food food = Food.mTemplateList[this.item._id];
			this.num.text = this.item._num.ToString();
			this.icon.gameObject.SetActive(true);
			this.icon.sprite = ResourceManager.Instance.GetIcon(food.icon, null);
		}
		else
		{
			this.num.text = "";
			this.icon.gameObject.SetActive(false);
		}
	}
}
