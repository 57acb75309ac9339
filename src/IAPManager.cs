	/*
	 * Runs in-app purchases through Unity IAP. A persistent singleton registers the consumable and
	 * non-consumable pack ids, starts initialization, and keeps the returned controller and
	 * extension provider in static fields, which IsInitialized and GetProductLocalizePrice read.
	 * Buying goes through BuyProduct, which hands a numeric pack index to a separate payment call
	 * rather than to the store controller. When the store delivers a purchase, ProcessPurchase
	 * checks the receipt, raises _OnPurchaseSuccessed, logs analytics and grants one-time pack
	 * rewards through prefs and GameManager flags. Failures raise _OnPurchaseFailed and log the
	 * same event with status 0.
	 */
	using UnityEngine;
	using UnityEngine.Purchasing;
	using UnityEngine.Purchasing.Security;

	public class IAPManager : MonoBehaviour , IStoreListener {
		
		/// <summary>
		/// Start also overwrites this with the scene object, so the component that starts becomes
		/// the one Instance returns.
		/// </summary>
		private static IAPManager instance;
		public static IAPManager Instance {
			get {
				// Looks for an existing IAPManager in the scene before creating a new GameObject
				// for one, and keeps whichever it gets across scene loads, so callers always
				// receive a component.
				if (instance == null) {
					instance = (IAPManager)FindObjectOfType (typeof(IAPManager));
					if (instance == null) {
						GameObject iapManager = new GameObject ("IapManager");
						instance = iapManager.AddComponent<IAPManager> ();
					}
					DontDestroyOnLoad (instance.gameObject);	
				}
				return instance;
			}

		}

		/// <summary>
		/// Kept static so a later IAPManager instance sees the connection, and Start does not
		/// initialize a second time.
		/// </summary>
		private static IStoreController m_StoreController;          // The Unity Purchasing system.
		private static IExtensionProvider m_StoreExtensionProvider; // The store-specific Purchasing subsystems.
		
		/// <summary>
		/// Registered as Consumable. BuyProductID refers to these entries by position, so
		/// reordering changes which pack index is paid for.
		/// </summary>
		private string[] productIDsComsubable = new string[] {
            "cash_pack1",
            "cash_pack2",
            "cash_pack3",
            "cash_pack4",
            "cash_pack5",
            "cash_pack6",
            "chest_pack3"
        };
		/// <summary>
		/// Registered as NonConsumable. BuyProductID and ProcessPurchase refer to entries by
		/// position (index 2 is advance_pack), so the order matters.
		/// </summary>
		private string[] productIDsNonComsubable = new string[] {
            "dog_pack",
            "start_pack",
			"advance_pack",
            "auto_pack",
            "auto_pack1",
            "auto_pack2",
            "santa",
			"girl1",
			"girl2",
			"girl3"
        };

		public string[] ProductIDsComsubable {
			get	
			{
				return productIDsComsubable;
					}
		}

		/// <summary>
		/// Listeners receive the whole Product, not only its id string.
		/// </summary>
		public delegate void PurchaseEvent(Product productID);
		/// <summary>
		/// Raised from ProcessPurchase, and only for receipts that passed validation.
		/// </summary>
		public static event PurchaseEvent _OnPurchaseSuccessed;
		public static event PurchaseEvent _OnPurchaseFailed;
		/// <summary>
		/// Running count of recorded purchases, persisted under iap_score and loaded in Start.
		/// </summary>
		int iapScore;

		void Start () {
			instance = this;
			// The saved count is loaded here; the store connection only starts while no controller
			// has been received.
			iapScore = Constant.GetIntPref("iap_score", 0);
			DontDestroyOnLoad(gameObject);

			// If we haven't set up the Unity Purchasing reference
			if (m_StoreController == null)
			{
				// Begin to configure our connection to Purchasing
				InitializePurchasing();
			}
		}

		/// <summary>
		/// Increments and saves the counter, then logs an event whose name carries the new count.
		/// For example, a stored 2 becomes 3 and logs IapCount3.
		/// </summary>
		public void AddIAPItem() {
			iapScore++;
			Constant.SetIntPref("iap_score", iapScore);

			Constant.LogFirebaseEvent("IapCount" + iapScore);
		}
		
		void Update () {
		}

		public void InitializePurchasing() 
		{
			// If we have already connected to Purchasing ...
			if (IsInitialized())
			{
				// ... we are done here.
				return;
			}

			// Create a builder, first passing in a suite of Unity provided stores.
			var builder = ConfigurationBuilder.Instance (StandardPurchasingModule.Instance ());
			
			// Add a product to sell / restore by way of its identifier, associating the general identifier
			// with its store-specific identifiers.
			for (int i = 0; i < ProductIDsComsubable.Length; i++) {
				// The property returns the same array as productIDsComsubable, so both loops see
				// the field's current ids.
				builder.AddProduct (ProductIDsComsubable[i], ProductType.Consumable);
			}

			for (int i = 0; i < productIDsNonComsubable.Length; i++) {
				builder.AddProduct (productIDsNonComsubable[i], ProductType.NonConsumable);
			}
			
			// Kick off the remainder of the set-up with an asynchrounous call, passing the configuration 
			// and this class' instance. Expect a response either in OnInitialized or OnInitializeFailed.
			UnityPurchasing.Initialize (this, builder);
		}

		public bool IsInitialized() {
			// Only say we are initialized if both the Purchasing references are set.
			return m_StoreController != null && m_StoreExtensionProvider != null;
		}

		public void BuyProduct(string id) {
			BuyProductID(id);
		}


		/// <summary>
		/// Maps the store id to a numeric pack index by comparing it with fixed positions in the
		/// two arrays, then passes both to Pay. An id that matches no branch keeps the initial 0.
		/// For example, cash_pack2 is productIDsComsubable[1] and gives 0, while start_pack is
		/// productIDsNonComsubable[1] and gives 6.
		/// </summary>
		void BuyProductID(string productId) {
			int idIap = 0;
			Debug.Log("+++ BuyProductID: " + productId);
			if (productId.Equals(productIDsComsubable[1])) {
				idIap = 0;
			} else if (productId.Equals(productIDsComsubable[2])) {
				idIap = 1;
			} else if (productId.Equals(productIDsComsubable[3])) {
				idIap = 2;
			} else if (productId.Equals(productIDsComsubable[4])) {
				idIap = 3;
			} else if (productId.Equals(productIDsComsubable[5])) {
				idIap = 4;
			} else if (productId.Equals(productIDsComsubable[6])) {
				idIap = 5;
			} else if (productId.Equals(productIDsNonComsubable[1])) {
				// Non-consumables are tested in branch order, not array order; only the first
				// match sets the index.
				idIap = 6;
			} else if (productId.Equals(productIDsNonComsubable[0])) {
				idIap = 7;
			} else if (productId.Equals(productIDsNonComsubable[3])) {
				idIap = 8;
			} else if (productId.Equals(productIDsNonComsubable[4])) {
				idIap = 9;
			} else if (productId.Equals(productIDsNonComsubable[5])) {
				idIap = 10;
			} else if (productId.Equals(productIDsNonComsubable[7])) {
				idIap = 11;
			} else if (productId.Equals(productIDsNonComsubable[8])) {
				idIap = 12;
			} else if (productId.Equals(productIDsNonComsubable[9])) {
				idIap = 13;
			} else if (productId.Equals(productIDsNonComsubable[2])) {
				idIap = 13;
			}
			
			// Runs whether or not a branch matched, with the store id passed alongside the index.
			Adunion4Unity.Instance.Pay(idIap, productId);
		}

		public void RestorePurchases() {
			// If Purchasing has not yet been set up ...
			if (!IsInitialized())
			{
				// ... report the situation and stop restoring. Consider either waiting longer, or retrying initialization.
				Debug.Log("RestorePurchases FAIL. Not initialized.");
				return;
			}

			// If we are running on an Apple device ... 
			if (Application.platform == RuntimePlatform.IPhonePlayer || 
				Application.platform == RuntimePlatform.OSXPlayer)
			{
				// ... begin restoring purchases
				Debug.Log("RestorePurchases started ...");

				// Fetch the Apple store-specific subsystem.
				var apple = m_StoreExtensionProvider.GetExtension<IAppleExtensions>();
				// Begin the asynchronous process of restoring purchases. Expect a confirmation response in 
				// the Action<bool> below, and ProcessPurchase if there are previously purchased products to restore.
				apple.RestoreTransactions((result) => {
					// The first phase of restoration. If no more responses are received on ProcessPurchase then 
					// no purchases are available to be restored.
					Debug.Log("RestorePurchases continuing: " + result + ". If no further messages, no purchases available to restore.");
				});
			}
			// Otherwise ...
			else
			{
				// We are not running on an Apple device. No work is necessary to restore purchases.
				Debug.Log("RestorePurchases FAIL. Not supported on this platform. Current = " + Application.platform);
			}
		}

		/// <summary>
		/// Setting both fields here is what makes IsInitialized true and lets
		/// GetProductLocalizePrice read prices.
		/// </summary>
		public void OnInitialized(IStoreController controller, IExtensionProvider extensions) 
		{
			// Purchasing has succeeded initializing. Collect our Purchasing references.
			Debug.Log("OnInitialized: PASS");

			// Overall Purchasing system, configured with products for this application.
			m_StoreController = controller;
			// Store specific subsystem, for accessing device-specific store features.
			m_StoreExtensionProvider = extensions;
		}

		public void OnInitializeFailed(InitializationFailureReason error) 
		{
			// Purchasing set-up has not succeeded. Check error for reason. Consider sharing this reason with the user.
			Debug.Log("OnInitializeFailed InitializationFailureReason:" + error);
		}

		/// <summary>
		/// Grants rewards only for a valid receipt. Each branch persists a pref and also updates
		/// the live GameManager or BoostManager when one exists, so the reward holds both now and
		/// after a restart.
		/// </summary>
		public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e) 
		{
			bool validPurchase = true;

			// Checks the receipt against the Google Play and Apple tangle data and this app's
			// identifier.
			var validator = new CrossPlatformValidator(GooglePlayTangle.Data(), AppleTangle.Data(), Application.identifier);
			try {
				// Validate throws IAPSecurityException when the check fails; the loop below only
				// logs the parsed receipts.
				IPurchaseReceipt[] result = validator.Validate(e.purchasedProduct.receipt);
				Debug.Log("Receipt is valid. Contents:");
				foreach (IPurchaseReceipt productReceipt in result) {
					Debug.Log(productReceipt.productID);
					Debug.Log(productReceipt.purchaseDate);
					Debug.Log(productReceipt.transactionID);
				}
			}
			catch (IAPSecurityException) {
				Debug.Log("Invalid receipt, not unlocking content");
				validPurchase = false;
			}



			if (validPurchase) {
                // Listeners run before the pack rewards below are granted. The success analytics
                // event is logged only when at least one listener is subscribed.
                if (_OnPurchaseSuccessed != null) {
					_OnPurchaseSuccessed(e.purchasedProduct);

					Firebase.Analytics.Parameter[] parameters = new Firebase.Analytics.Parameter[2]{
						new Firebase.Analytics.Parameter("product_id", e.purchasedProduct.definition.id),
						new Firebase.Analytics.Parameter("status", 1)
					};
					Constant.LogFirebaseEvent("iap", parameters);
				}

                

                // Consumable cash packs match no branch in this chain, so their rewards come only
                // from _OnPurchaseSuccessed listeners.
                if (e.purchasedProduct.definition.id == "dog_pack") {
					Constant.SetBoolPref("dog_pack", true);


					if (BoostManager._instance != null) {
						BoostManager._instance.ActiveBoughtDog();
					}


					if (GameManager.instance != null) {
						GameManager.instance.isDogPack = true;
					}
				} else if (e.purchasedProduct.definition.id == "start_pack") {
					// The start_pack pref keeps the 150 currency and the manager a one-time grant
					// if the same purchase is delivered again, for example on restore.
					bool isStart = Constant.GetBoolPref("start_pack", false);
					if (!isStart) {
						Constant.SetBoolPref("start_pack", true);

						if (GameManager.instance != null) {
							GameManager.instance.isStartPack = true;
						}

						VangManager.GetInstance().TotalTien += 150;
						ManagerData m1 = new ManagerData("Captain Z");
						GameData.GetInstance().AddaManager(m1);
					}
				} else if (e.purchasedProduct.definition.id == instance.productIDsNonComsubable[2]) {
					bool isStart = Constant.GetBoolPref("advance_pack", false);
					if (!isStart) {
						Constant.SetBoolPref("advance_pack", true);
						VangManager.GetInstance().TotalTien += 400;
						ManagerData m2 = new ManagerData("Black Thunder");
						GameData.GetInstance().AddaManager(m2);

						if (GameManager.instance != null) {
							GameManager.instance.isAdvancePack = true;
						}
					}
				} else if (e.purchasedProduct.definition.id == "auto_pack") {
					Constant.SetBoolPref("auto_pack", true);

					if (GameManager.instance != null) {
						GameManager.instance.isAutoPack = true;
					}
				} else if (e.purchasedProduct.definition.id == "auto_pack1") {
					// gun_pack_level only rises: auto_pack1 lifts it to 2 and auto_pack2 to 3. So
					// buying auto_pack1 at level 3 leaves 3.
					int level = Constant.GetIntPref("gun_pack_level", 1);
					if (level < 2) {
						Constant.SetIntPref("gun_pack_level", 2);
						//Auto attack
						if (GameManager.instance != null) {
							GameManager.instance.gunPackLevel = 2;
						}
					}
				} else if (e.purchasedProduct.definition.id == "auto_pack2") {
					int level = Constant.GetIntPref("gun_pack_level", 1);
					if (level < 3) {
						Constant.SetIntPref("gun_pack_level", 3);
						//Auto attack+
						if (GameManager.instance != null) {
							GameManager.instance.gunPackLevel = 3;
						}
					}
				} else if (e.purchasedProduct.definition.id == "santa") {
					// Unlike the start and advance packs, santa checks no pref before adding its
					// manager.
					Constant.SetBoolPref("santa", true);
					ManagerData m3 = new ManagerData("Santa");
					GameData.GetInstance().AddaManager(m3);
					if (GameManager.instance != null) {
						GameManager.instance.isSantaPack = true;
					}
				}
			}

			// Return a flag indicating whether this product has completely been received, or if the application needs 
			// to be reminded of this purchase at next app launch. Use PurchaseProcessingResult.Pending when still 
			// saving purchased products to the cloud, and when that save is delayed. 
			return PurchaseProcessingResult.Complete;
		}

		/// <summary>
		/// Mirrors the success path with status 0, but here the analytics event is logged even when
		/// no listener is subscribed.
		/// </summary>
		public void OnPurchaseFailed(Product product, PurchaseFailureReason failureReason) {
			if (_OnPurchaseFailed != null) {
				_OnPurchaseFailed(product);
			}

			Firebase.Analytics.Parameter[] parameters = new Firebase.Analytics.Parameter[2]{
				new Firebase.Analytics.Parameter("product_id", product.definition.id),
				new Firebase.Analytics.Parameter("status", 0)
			};
			Constant.LogFirebaseEvent("iap", parameters);

			// A product purchase attempt did not succeed. Check failureReason for more detail. Consider sharing 
			// this reason with the user to guide their troubleshooting actions.
			Debug.Log(string.Format("OnPurchaseFailed: FAIL. Product: '{0}', PurchaseFailureReason: {1}",
				product.definition.storeSpecificId, failureReason));
		}

		/// <summary>
		/// Returns string.Empty until the store is initialized; after that it returns the store's
		/// localized price text for the id.
		/// </summary>
		public string GetProductLocalizePrice(string productID) {
			string price = string.Empty;

			if (IsInitialized ()) {
				price = m_StoreController.products.WithID (productID).metadata.localizedPriceString;
			} 
			return price;
		}

}
