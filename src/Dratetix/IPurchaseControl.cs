/*
 * Ad-removal purchase controls for several platforms, all behind IPurchaseAdsRemoval; only the
 * Android one talks to a store. On Android, initialize registers the product, attaches listeners
 * and loads the store, and the setup result is reported as IAPInitialized. A purchase result flows
 * through onPurchased to onProcessingPurchased, which disables ads. restorePurchase asks for
 * product details, and onRetrieveFinished then checks the inventory and reports AdsRemovalChecked.
 * The iOS and WP8 versions are empty, and the dummy one reports fixed results.
 */
namespace Dratetix
{
	/// <summary>
	/// Implementation of IPurchaseCotrol for Android InApp Purchase service.
	/// </summary>
	public class AndroidAdsRemover : PersistentSingleton<AndroidAdsRemover>, 
									 IPurchaseAdsRemoval
	{
		private const string REMOVE_ADS_ID = "product_remove_ads";
		
		private bool initialized = false;
		private bool listenersAdded = false;
		/// <summary>
		/// True while no setup listener is pending. It is cleared when onConnected is attached and
		/// set again when that listener fires, so repeated initialize calls before the result
		/// attach it only once.
		/// </summary>
		private bool hasConnectResult = true;
		
		public void initialize()
		{
			SA_Singleton<AndroidInAppPurchaseManager>.instance.addProduct(REMOVE_ADS_ID);
			
			// The purchase listener is attached once for the object's lifetime and is never
			// removed.
			if(!listenersAdded)
			{
				SA_Singleton<AndroidInAppPurchaseManager>.instance.addEventListener("on_product_purchased", onPurchased);
				listenersAdded = true;
			}
			
			if(hasConnectResult)
			{
				SA_Singleton<AndroidInAppPurchaseManager>.instance.addEventListener("on_billing_setup_finished", onConnected);
				hasConnectResult = false;
			}

			SA_Singleton<AndroidInAppPurchaseManager>.instance.loadStore();
		}

		public void purchase()
		{
			SA_Singleton<AndroidInAppPurchaseManager>.instance.purchase(REMOVE_ADS_ID);
		}
		
		public void restorePurchase()
		{
			// One-shot listener: onRetrieveFinished removes itself, so each restore call attaches
			// it afresh.
			SA_Singleton<AndroidInAppPurchaseManager>.instance.addEventListener("on_retrieve_produc_finished", onRetrieveFinished);
			SA_Singleton<AndroidInAppPurchaseManager>.instance.retrieveProducDetails();
		}

		private void onPurchased(CEvent e)
		{
			BillingResult res = e.data as BillingResult;
			if(res.isSuccess)
			{
				onProcessingPurchased(res.purchase);
			}
			else
			{
				// User cancelled the processing process
				if(res.response != -1005 && res.response != 1)
				{
					// Shown only for responses other than -1005 and 1; those two end without a
					// message.
					AndroidMessage.Create("Failed to purchase the product!", res.message);
				}
			}
		}
		
		private void onConnected(CEvent e)
		{
			hasConnectResult = true;
			
			BillingResult result = e.data as BillingResult;
			SA_Singleton<AndroidInAppPurchaseManager>.instance.removeEventListener("on_billing_setup_finished", onConnected);
			
			// Listeners receive result.isSuccess as the argument, which tells whether billing
			// setup worked.
			TitleControl.Events.trigger(EventName.IAPInitialized, this, result.isSuccess);
		}
		
		private void onProcessingPurchased(GooglePurchaseTemplate purchase)
		{
			if(purchase.SKU == REMOVE_ADS_ID)
			{
				TitleControl.getInstance().execute(Command.DisableAds, null);
			}
		}
		
		private void onRetrieveFinished(CEvent e)
		{
			BillingResult result = e.data as BillingResult;
			SA_Singleton<AndroidInAppPurchaseManager>.instance.removeEventListener("on_retrieve_produc_finished", onRetrieveFinished);
			
			if(result.isSuccess)
			{
				checkPurchased();
				// initialized is set only after a successful retrieve; a failure reports false
				// without touching it.
				initialized = true;
			}
			else
			{
				TitleControl.Events.trigger(EventName.AdsRemovalChecked, this, false);
			}
		}

		private void checkPurchased()
		{
			// Reads the retrieved inventory, so this result depends on the details fetch having
			// succeeded.
			if(SA_Singleton<AndroidInAppPurchaseManager>.instance.inventory.IsProductPurchased(REMOVE_ADS_ID))
			{
				TitleControl.getInstance().execute(Command.DisableAds, null);
				TitleControl.Events.trigger(EventName.AdsRemovalChecked, this, true);
			}
			else
			{
				TitleControl.Events.trigger(EventName.AdsRemovalChecked, this, false);
			}
		}
	}
	
	/// <summary>
	/// Implementation of IPurchaseCotrol for iOS InApp Purchase service.
	/// </summary>
	public class IOSAdsRemover : PersistentSingleton<IOSAdsRemover>, IPurchaseAdsRemoval
	{
		public void initialize()
		{
		}
		
		public void purchase()
		{
		}

		public void restorePurchase()
		{
		}
	}

	public class DummyAdsRemover : PersistentSingleton<DummyAdsRemover>, IPurchaseAdsRemoval
	{
		public void initialize()
		{
			// Always reports a failed IAP setup.
			TitleControl.Events.trigger(EventName.IAPInitialized, this, false);
		}
		
		public void purchase()
		{
		}
		
		public void restorePurchase()
		{
			// Restoring always succeeds here: ad removal is switched on and the check is reported
			// as true.
			TitleControl.getInstance().execute(Command.TurnOnOffAdsRemoval, true);
			TitleControl.Events.trigger(EventName.AdsRemovalChecked, this, true);
		}
	}

    /// <summary>
    /// Implementation of IPurchaseCotrol for WP8 InApp Purchase service.
    /// </summary>
    public class WP8AdsRemover : PersistentSingleton<WP8AdsRemover>, IPurchaseAdsRemoval
    {
        public void initialize()
        {
        }

        public void purchase()
        {
        }

        public void restorePurchase()
        {
        }

    }
}
