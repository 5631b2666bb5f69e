/*
 * Wraps Unibill's static API. Initialize subscribes private handlers to Unibill's events and then
 * starts Unibill. Each handler copies the store's item into a Billing.Item and raises the matching
 * public event. Purchases and restores are started through InitiatePurchase and RestorePurchases,
 * and their results arrive later through those events rather than as return values. The public
 * events are raised without null checks, so callers should subscribe to every event that may fire
 * before calling Initialize.
 */
using System.Collections.Generic;

/// <summary>
/// This component listens for callbacks raised by UniBill.
/// </summary>
public class Billing
{
    public delegate void OnInitializedDelegate(bool success, List<Item> items);
    public event OnInitializedDelegate OnInitialized;

    public delegate void OnPurchaseCompleteDelegate(Item item);
    public event OnPurchaseCompleteDelegate OnPurchaseComplete;

    public delegate void OnPurchaseFailedDelegate(Item item);
    public event OnPurchaseFailedDelegate OnPurchaseFailed;

    public delegate void OnPurchaseCancelledDelegate(Item item);
    public event OnPurchaseCancelledDelegate OnPurchaseCancelled;

    public delegate void OnPurchasesRestoredDelegate(bool success);
    public event OnPurchasesRestoredDelegate OnPurchasesRestored;

    /// <summary>
    /// On failure the list stays null, so OnInitialized receives false and null rather than an
    /// empty list.
    /// </summary>
    void onUniInitialized (UnibillState result)
    {
        List<Item> skus = null;

        if (result == UnibillState.SUCCESS)
        {
            skus = new List<Item>();
            foreach (var item in Unibiller.AllPurchasableItems)
            {
                skus.Add(new Item(item.Id, item.localizedTitle, item.localizedPrice, item.localizedPriceString));
            }
        }

        OnInitialized(result == UnibillState.SUCCESS, skus);
    }

    void onUniPurchaseCancelled (PurchasableItem item)
    {
        OnPurchaseCancelled(new Item(item.Id, item.localizedTitle, item.localizedPrice, item.localizedPriceString));
    }

    void onUniPurchaseComplete (PurchasableItem item)
    {
        OnPurchaseComplete(new Item(item.Id, item.localizedTitle, item.localizedPrice, item.localizedPriceString));
    }

    void onUniPurchaseFailed (PurchasableItem item)
    {
        OnPurchaseFailed(new Item(item.Id, item.localizedTitle, item.localizedPrice, item.localizedPriceString));
    }

    void onUniPurchasesRestored(bool success)
    {
        OnPurchasesRestored(success);
    }

    public void InitiatePurchase(string itemId)
    {
        Unibiller.initiatePurchase(itemId);
    }

    public void RestorePurchases()
    {
        Unibiller.restoreTransactions();
    }

    /// <summary>
    /// True for any nonzero purchase count from Unibill, so a count of 2 also gives true.
    /// </summary>
    public bool HasPurchased(string sku)
    {
        return Unibiller.GetPurchaseCount(sku) != 0;
    }

    public void Initialize()
    {
        // Handlers are attached before Initialise; calling Initialize twice would attach each
        // handler twice and double every event.
        Unibiller.onBillerReady += onUniInitialized;
        Unibiller.onPurchaseComplete += onUniPurchaseComplete;
        Unibiller.onPurchaseFailed += onUniPurchaseFailed;
        Unibiller.onPurchaseCancelled += onUniPurchaseCancelled;
        Unibiller.onTransactionsRestored += onUniPurchasesRestored;

        Unibiller.Initialise();
    }

    /// <summary>
    /// Immutable snapshot of one store item's id, title and prices; the setters are private and
    /// used only by the constructor.
    /// </summary>
    public class Item
    {
        public Item(string itemId, string title, decimal price, string localizedPriceString)
        {
            id = itemId;
            localizedPrice = price;
            localizedTitle = title;
            this.localizedPriceString = localizedPriceString;
        }

        public string id
        {
            get;
            private set;
        }

        public decimal localizedPrice
        {
            get;
            private set;
        }

        public string localizedPriceString
        {
            get;
            private set;
        }

        public string localizedTitle
        {
            get;
            private set;
        }
    }
}
