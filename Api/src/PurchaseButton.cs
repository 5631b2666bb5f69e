/*
 * Fills a store button's title, description and price from the billing catalog and passes
 * purchases to the store dialog. Refresh runs on every enable. When purchaseIndex is in range,
 * Refresh takes the SKU from the game's available list; otherwise it keeps the itemID set on the
 * component. It then looks up that SKU and writes the item's localized text into the three
 * containers.
 */
using UnityEngine;

public class PurchaseButton : MonoBehaviour
{
	public string itemID;
	public TextContainer titleContainer;
	public TextContainer descriptionContainer;
	public TextContainer priceContainer;
	public int purchaseIndex = -1;

	void OnEnable()
	{
		Refresh();
	}

	public void Refresh()
	{
		// The default index of -1 keeps itemID as set. An empty itemID with no valid index is
		// logged, but the lookup below still runs.
		if (purchaseIndex < Game.Instance.AvailableSkus.Count && purchaseIndex > -1)
		{
			itemID = Game.Instance.AvailableSkus[purchaseIndex];
		}
		else if (itemID.Length == 0)
		{
			Debug.LogError("PurchaseButton: Index: " + purchaseIndex + " is invalid");
		}

		PurchasableItem item = Unibiller.GetPurchasableItemById(itemID);
		if (item != null)
		{
			if (item.localizedTitle != null)
			{
				string title = item.localizedTitle;
				// Text from the first '(' onward is dropped, so "Gold (x)" becomes "Gold ". A '('
				// at position 0 keeps the full title.
				int parenIdx = item.localizedTitle.IndexOf('(');
				if (parenIdx > 0)
				{
					title = title.Substring(0, parenIdx);
				}
				titleContainer.SetText(title);
			}
			if (item.localizedDescription != null)
			{
				descriptionContainer.SetText(item.localizedDescription);
			}
			if (item.localizedPriceString != null)
			{
				priceContainer.SetText(item.localizedPriceString);
			}
			else
			{
				// A missing price is cleared rather than left at its previous value.
				priceContainer.SetText(string.Empty);
			}
		}
		else
		{ 
			Debug.LogError("PurchaseButton: SKU: " + itemID + " is invalid");
		}
	}

	void Buy()
	{
		StoreDialog.Instance.Purchase(itemID, delegate { Debug.Log("purchase complete"); });
	}
}
