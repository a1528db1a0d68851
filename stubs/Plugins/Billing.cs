// Stands in for the Android in-app billing plug-in (AndroidInAppPurchaseManager and its results)
// and its native dialog (AndroidMessage). It always answers unpaid: nothing is ever purchased.
using System.Collections.Generic;
using UnityEngine;

public class GooglePurchaseTemplate
{
	public string SKU;
}

public class BillingResult
{
	public bool isSuccess;
	public int response;
	public string message;
	public GooglePurchaseTemplate purchase;
}

public class AndroidInventory
{
	public bool IsProductPurchased(string sku)
	{
		// Always false here, whatever was bought; the plug-in's inventory answers from the
		// purchases the store reported.
		return false;
	}
}

public class AndroidInAppPurchaseManager : SA_Singleton<AndroidInAppPurchaseManager>
{
	public AndroidInventory inventory = new AndroidInventory();
	private List<string> products = new List<string>();

	public void addProduct(string sku)
	{
		if (!products.Contains(sku))
		{
			products.Add(sku);
		}
		Debug.Log("[Billing] product " + sku + " added");
	}

	public void loadStore()
	{
		Debug.Log("[Billing] connecting to the store");
		dispatchNextFrame("on_billing_setup_finished", new BillingResult { isSuccess = true });
	}

	public void retrieveProducDetails()
	{
		Debug.Log("[Billing] checking purchases: none");
		dispatchNextFrame("on_retrieve_produc_finished", new BillingResult { isSuccess = true });
	}

	public void purchase(string sku)
	{
		Debug.Log("[Billing] purchase of " + sku + " asked: not paid");
		dispatchNextFrame("on_product_purchased", new BillingResult
		{
			isSuccess = false,
			response = 6,
			message = "The purchase was not completed."
		});
	}
}

public class AndroidMessage
{
	public static AndroidMessage Create(string title, string message)
	{
		// Shows no dialog here; the plug-in opens a native Android alert.
		Debug.Log("[Dialog] " + title + ": " + message);
		return new AndroidMessage();
	}
}
