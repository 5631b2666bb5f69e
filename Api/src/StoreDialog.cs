/*
 * Runs the in-app purchase dialog on top of a Billing object. Awake registers callbacks, starts
 * initialization and hides the dialog. A failed initialization retries every five seconds until
 * prices are cached and Ready becomes true. Purchase presents the dialog and starts the buy; the
 * complete, failed or cancelled callback then updates the caption and dismisses the dialog,
 * clearing PurchaseInProgress only once dismissal finishes.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class StoreDialog : Dialog
{
	public tk2dTextMesh captionTextMesh;
	public tk2dSprite waitIndicator;

	const float HOLD_TIME = 2f;

	bool billerReady = false;
	/// <summary>
	/// Together with billerReady, this flag keeps InitializeBiller from starting a second
	/// initialization while one is pending.
	/// </summary>
	bool initializingBiller = false;
	/// <summary>
	/// Stored by Purchase and run only after a completed purchase's dismissal; each Purchase call
	/// replaces it.
	/// </summary>
	System.Action purchaseAction;

	static StoreDialog instance;
	public static StoreDialog Instance
	{
		get
		{
			return instance;
		}
	}

	public bool PurchaseInProgress
	{
		get
		{
			return purchaseInProgress;
		}
	}

	bool purchaseInProgress = false;

	public bool Ready
	{
		get
		{
			return billerReady;
		}
	}

	Billing biller = null;
	/// <summary>
	/// Localized price per SKU, filled only when initialization succeeds.
	/// </summary>
	Dictionary<string, string> storePrices = new Dictionary<string, string>();

	void Awake()
	{
		instance = this;

		billerReady = false;
		initializingBiller = false;

		biller = new Billing();
		biller.OnInitialized += onInitialized;
		biller.OnPurchaseComplete += onPurchaseComplete;
		biller.OnPurchaseFailed += onPurchaseFailed;
		biller.OnPurchaseCancelled += onPurchaseCancelled;

		InitializeBiller();

		waitIndicator.gameObject.SetActive(false);
		// Hidden only after the callbacks are registered and initialization has started.
		gameObject.SetActive(false);
	}

	void InitializeBiller()
	{
		if (!billerReady && !initializingBiller)
		{
			initializingBiller = true;
			biller.Initialize();
		}
	}

	void onInitialized(bool success, List<Billing.Item> items)
	{
		Debug.Log("Biller - onInitialized = " + success);

		initializingBiller = false;

		if (success)
		{
			Debug.Log("FILLING IN PRICES!");
			foreach (Billing.Item item in items)
			{
				Debug.Log("FILLING IN PRICES FOR " + item.id);
				SetOfferingPrice(item.id, item.localizedPriceString);
			}
			billerReady = true;
		}
		else
		{
			// The retry is by method name, so renaming InitializeBiller silently stops it.
			Invoke("InitializeBiller", 5);
		}
	}

	void SetOfferingPrice(string sku, string price)
	{
		storePrices[sku] = price;
	}

	public string GetPrice(string sku)
	{
		if (storePrices.ContainsKey(sku))
		{
			return storePrices[sku];
		}
		// Null for an unknown SKU or before initialization succeeds.
		return null;
	}

	void Hide()
	{
		waitIndicator.gameObject.SetActive(false);
		Dismiss(delegate
		{
			purchaseInProgress = false;
		});
	}

	void onPurchaseCancelled(Billing.Item item)
	{
		captionTextMesh.text = "Cancelled!";
		captionTextMesh.Commit();

		// The caption stays up for HOLD_TIME seconds before Hide dismisses the dialog.
		Invoke("Hide", HOLD_TIME);
	}

	void onPurchaseComplete(Billing.Item item)
	{
		Game.Instance.onPurchaseComplete(item);

		// Game is informed first; the dialog then closes, removes banner ads and runs
		// purchaseAction.
		PurchaseComplete();
	}

	void onPurchaseFailed(Billing.Item item)
	{
		captionTextMesh.text = "Purchase Failed!";
		captionTextMesh.Commit();

		Invoke("Hide", HOLD_TIME);
	}

	void PurchaseComplete()
	{
		waitIndicator.gameObject.SetActive(false);
		Dismiss(delegate
		{
			AdManager.Instance.RemoveBannerAds();
			purchaseInProgress = false;
			if (purchaseAction != null)
			{
				purchaseAction();
			}
		});
	}

	public void Purchase(string sku, System.Action purchaseAction)
	{
		this.purchaseAction = purchaseAction;
		captionTextMesh.text = "Purchasing...";
		captionTextMesh.Commit();

		// When billing is not ready, only the caption changes: no dialog appears, no purchase
		// starts and PurchaseInProgress stays false.
		if (billerReady)
		{
			purchaseInProgress = true;
			Present(delegate
			{
				// The spinner and the purchase start only after Present's completion callback.
				waitIndicator.gameObject.SetActive(true);
				biller.InitiatePurchase(sku);
			});
		}
	}

	void Update()
	{
		// Turns the spinner a full 360 degrees per second around z, independent of frame rate.
		waitIndicator.transform.Rotate(Vector3.forward * Time.deltaTime * -360f);
	}
}
