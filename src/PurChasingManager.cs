/*
 * Registers the configured products with Unity IAP and keeps the store controller once
 * initialization succeeds. It gives localized prices and starts purchases by product index, and it
 * broadcasts IAP_STATE.DONE for any completed purchase.
 */
using UnityEngine;
using UnityEngine.Purchasing;

public class PurchasingManager : MonoBehaviour, IStoreListener
{
    private IStoreController controller;
    private IExtensionProvider extensions;

    private bool isInit;

    public Products[] products;

    private void OnEnable()
    {
        Init();
    }
    private void Init()
    {
        // isInit is set only in OnInitialized, so a later enable does not register the products
        // again.
        if(isInit == true)
        {
            return;
		}

        ConfigurationBuilder builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());

        for(int i = 0; i < products.Length; i++)
		{
            // Every product is registered as consumable, with the same id for Google Play and the
            // Apple App Store.
            builder.AddProduct(products[i].id, ProductType.Consumable, new IDs
			{
                { products[i].id, GooglePlay.Name },
                { products[i].id, AppleAppStore.Name }
            });
        }

        UnityPurchasing.Initialize(this, builder);
    }

    public void OnInitializeFailed(InitializationFailureReason error)
    {
        isInit = false;
	}

    public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e)
    {
        // The DONE event carries no product id, so listeners cannot tell which item was bought.
        Eventon<IAP_STATE>.Trigger(IAP_STATE.DONE);

        return PurchaseProcessingResult.Complete;
    }

    public void OnPurchaseFailed(Product i, PurchaseFailureReason p)
    {
    }

    public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
    {
        this.controller = controller;
        this.extensions = extensions;
        isInit = true;
    }
    public string GetLocalizedPrice(int index)
    {
        // The placeholder text is returned until the store is initialized, or when the index or
        // product is not valid.
        string pice = "In Coming";
        if(controller != null && index >= 0 && index < products.Length && products[index].id != null)
		{
            Product product = controller.products.WithID(products[index].id);
            if (product != null)
            {
                pice = product.metadata.localizedPriceString;
            }
        }

        return pice;
    }

    public void Buy(int index)
	{
        // Does nothing before initialization or for an index outside the products array.
        if(controller == null || index >= products.Length || index < 0 || products[index].id == null)
		{
            return;
		}

        controller.InitiatePurchase(products[index].id);
	}
}
