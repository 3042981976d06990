/*
 * The in-app store client, over Unity IAP. It registers the one product, the no-ads unlock, when the
 * component wakes. IsNoAdsPurchased asks the store for the product's receipt, so no-ads holds only once
 * the store has initialised and knows the purchase. BuyNoAds hands the bought product to its callback;
 * a failed purchase only logs.
 */
using System;
using UnityEngine;
using UnityEngine.Purchasing;

namespace LORRETEC.Core.Managers
{
    public class PurchaseManager : MonoBehaviour, IStoreListener
    {
        public const string PRODUCT_ID_NO_ADS = "no_ads";

        private IStoreController storeController;
        private IExtensionProvider storeExtensions;
        /// <summary>
        /// The callback of the purchase in progress; cleared when the purchase ends either way.
        /// </summary>
        private Action<Product> purchaseCallback;

        private bool IsInitialized => storeController != null && storeExtensions != null;

        private void Awake()
        {
            var builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());
            builder.AddProduct(PRODUCT_ID_NO_ADS, ProductType.NonConsumable);
            UnityPurchasing.Initialize(this, builder);
        }

        public bool IsNoAdsPurchased()
        {
            Product noAds = IsInitialized ? storeController.products.WithID(PRODUCT_ID_NO_ADS) : null;
            return noAds != null && noAds.hasReceipt;
        }

        public void BuyNoAds(Action<Product> callback)
        {
            if (!IsInitialized)
            {
                Debug.Log("PurchaseManager.BuyNoAds: the store is not initialized");
                return;
            }

            Product product = storeController.products.WithID(PRODUCT_ID_NO_ADS);
            if (product == null || !product.availableToPurchase)
            {
                Debug.Log("PurchaseManager.BuyNoAds: " + PRODUCT_ID_NO_ADS + " is not available to purchase");
                return;
            }

            Debug.Log("PurchaseManager.BuyNoAds: purchasing " + PRODUCT_ID_NO_ADS);
            purchaseCallback = callback;
            storeController.InitiatePurchase(product);
        }

        /// <summary>
        /// Restored products come back through ProcessPurchase.
        /// </summary>
        public void RestorePurchases()
        {
            if (!IsInitialized)
            {
                Debug.Log("PurchaseManager.RestorePurchases: the store is not initialized");
                return;
            }

            storeExtensions.GetExtension<IAppleExtensions>().RestoreTransactions(result =>
            {
                Debug.Log("PurchaseManager.RestorePurchases: " + (result ? "finished" : "failed"));
            });
        }

        #region IStoreListener

        public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
        {
            storeController = controller;
            storeExtensions = extensions;
            Debug.Log("PurchaseManager: store initialized");
        }

        public void OnInitializeFailed(InitializationFailureReason error)
        {
            Debug.Log("PurchaseManager: store initialization failed: " + error);
        }

        public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e)
        {
            Product product = e.purchasedProduct;
            Debug.Log("PurchaseManager: purchased " + product.definition.id);

            Action<Product> callback = purchaseCallback;
            purchaseCallback = null;
            callback?.Invoke(product);

            return PurchaseProcessingResult.Complete;
        }

        public void OnPurchaseFailed(Product product, PurchaseFailureReason failureReason)
        {
            Debug.Log("PurchaseManager: purchase of " + (product != null ? product.definition.id : "unknown product") + " failed: " + failureReason);
            purchaseCallback = null;
        }

        #endregion
    }
}
