/*
 * Handles three consumable gold packs through Unity IAP. The store controller and extension
 * provider are static, so they are shared by all instances. OnInitialized fills them, and
 * purchases check both before starting. ProcessPurchase matches the product id, adds the gold to
 * ObscuredPrefs, uploads the new total through PHP_Manager and updates the menu.
 */
using System;
using UnityEngine;
using UnityEngine.Purchasing;
using CodeStage.AntiCheat.ObscuredTypes;

public class IAP : MonoBehaviour, IStoreListener
{
	private static IStoreController m_StoreController;
	private static IExtensionProvider m_StoreExtensionProvider;
	public static ObscuredString gold_100 = "gold_100";
	public static ObscuredString gold_500 = "gold_500";
	public static ObscuredString gold_1000 = "gold_1000";
	public PHP_Manager php_manager;
	public ObscuredBool Ready;
	public MenuNew MenuManager;

	private static System.Action<bool> bp;

	void Start ()
	{ 
		php_manager = FindObjectOfType<PHP_Manager>();

		if (m_StoreController == null) 
		{    
			InitializePurchasing ();   
		}
	}

	public void InitializePurchasing() 
	{       
		// Ready is set only here, when initialization has already finished.
		if (IsInitialized())
		{ 
			Ready = true;
			return;
		}
		
		var builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());

		// All three are Consumable, so they can be bought again.
		builder.AddProduct(gold_100, ProductType.Consumable);
		builder.AddProduct(gold_500, ProductType.Consumable);
		builder.AddProduct(gold_1000, ProductType.Consumable);


		UnityPurchasing.Initialize(this, builder);
	}
	
	
	private bool IsInitialized()
	{
		return m_StoreController != null && m_StoreExtensionProvider != null;
	}

	
	public void Buy100Gold()
	{
		// Nothing happens while PHP_Manager is offline; AddGold uploads through the same manager.
		if (php_manager.online)
			BuyProductID(gold_100);
	}


	public void Buy500Gold()
	{
		if (php_manager.online)
			BuyProductID(gold_500);
	}


	public void Buy1000Gold()
	{
		if (php_manager.online)
			BuyProductID(gold_1000);
	}

	private void BuyProductID(string productId)
	{
		if (IsInitialized())
		{
			// WithID returns null for ids outside the catalogue. That case falls into the same
			// branch as products the store marks unavailable.
			Product product = m_StoreController.products.WithID(productId);
			
			if (product != null && product.availableToPurchase)
			{
				Debug.Log(string.Format("Purchasing product asychronously: '{0}'", product.definition.id));
				m_StoreController.InitiatePurchase(product);
			}
			else
			{
				Debug.Log("BuyProductID: FAIL. Not purchasing product, either is not found or is not available for purchase");
			}
		}
		else
		{
			Debug.Log("BuyProductID FAIL. Not initialized.");
		}
	}

	private void AddGold (int amount)
	{
		// The saved total, not the increment, is sent to the server together with the hash name
		// and player name.
		ObscuredPrefs.SetInt("Gold", ObscuredPrefs.GetInt("Gold") + amount);
		StartCoroutine(php_manager.SaveGolds(ObscuredPrefs.GetString("PlayerHashName"), ObscuredPrefs.GetInt("Gold").ToString(),  ObscuredPrefs.GetString("PlayerName")));
		MenuManager.GoBack();
		MenuManager.ResetStats();
	}
	
	public void RestorePurchases()
	{
		if (!IsInitialized())
		{
			Debug.Log("RestorePurchases FAIL. Not initialized.");
			return;
		}

		// Restoring is attempted only on iOS and macOS players. The callback only logs, and
		// restored items arrive through ProcessPurchase.
		if (Application.platform == RuntimePlatform.IPhonePlayer || 
		    Application.platform == RuntimePlatform.OSXPlayer)
		{
			Debug.Log("RestorePurchases started ...");

			var apple = m_StoreExtensionProvider.GetExtension<IAppleExtensions>();
			apple.RestoreTransactions((bool result) => {
				Debug.Log("RestorePurchases continuing: " + result + ". If no further messages, no purchases available to restore.");
			});
		}
		else
		{
			Debug.Log("RestorePurchases FAIL. Not supported on this platform. Current = " + Application.platform);
		}
	}
	
	public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
	{

		Debug.Log("OnInitialized: PASS");
		m_StoreController = controller;
		m_StoreExtensionProvider = extensions;

	}
	
	
	public void OnInitializeFailed(InitializationFailureReason error)
	{

		Debug.Log("OnInitializeFailed InitializationFailureReason:" + error);
	}
	
	
	/// <summary>
	/// Returning Complete tells Unity IAP the purchase is finished. This happens even for unknown
	/// ids, which only close the menu.
	/// </summary>
	public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs args)
	{
		if (String.Equals(args.purchasedProduct.definition.id, gold_100, StringComparison.Ordinal))
		{
			Debug.Log(string.Format("ProcessPurchase: PASS. Product: '{0}'", args.purchasedProduct.definition.id));
			AddGold(100);
		}
		else if (String.Equals(args.purchasedProduct.definition.id, gold_500, StringComparison.Ordinal))
		{
			Debug.Log(string.Format("ProcessPurchase: PASS. Product: '{0}'", args.purchasedProduct.definition.id));
			AddGold(500);
		}
		else if (String.Equals(args.purchasedProduct.definition.id, gold_1000, StringComparison.Ordinal))
		{
			Debug.Log(string.Format("ProcessPurchase: PASS. Product: '{0}'", args.purchasedProduct.definition.id));
			AddGold(1000);
		}
		else
		{
			MenuManager.GoBack();
			Debug.Log(string.Format("ProcessPurchase: FAIL. Unrecognized product: '{0}'", args.purchasedProduct.definition.id));
		}
		return PurchaseProcessingResult.Complete;
	}
	
	
	public void OnPurchaseFailed(Product product, PurchaseFailureReason failureReason)
	{
		MenuManager.GoBack();
		Debug.Log(string.Format("OnPurchaseFailed: FAIL. Product: '{0}', PurchaseFailureReason: {1}", product.definition.storeSpecificId, failureReason));
	}
	

}
