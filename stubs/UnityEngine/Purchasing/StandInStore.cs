// Stand-in for the app store behind Unity IAP (not a real store): it answers unpaid, so nothing is ever
// bought, a purchase fails and a restore finds nothing. Only tests set Paid, to play a store that sells.
using System;
using System.Collections.Generic;

namespace UnityEngine.Purchasing
{
    public class StandInStore : IStoreController, IExtensionProvider, IAppleExtensions
    {
        /// <summary>
        /// False: every purchase fails with PaymentDeclined and nothing has a receipt. Tests alone set it true,
        /// then purchases succeed and are remembered for restores and later initialisations.
        /// </summary>
        public static bool Paid;

        private static readonly HashSet<string> bought = new HashSet<string>();

        private readonly IStoreListener listener;

        public ProductCollection products { get; }

        internal StandInStore(IStoreListener listener, List<Product> products)
        {
            this.listener = listener;
            foreach (Product product in products)
            {
                product.hasReceipt = Paid && bought.Contains(product.definition.id);
            }
            this.products = new ProductCollection(products);
        }

        /// <summary>
        /// For tests: unpaid again, with nothing bought.
        /// </summary>
        public static void Reset()
        {
            Paid = false;
            bought.Clear();
        }

        public void InitiatePurchase(Product product)
        {
            if (product == null || products.WithID(product.definition.id) != product)
            {
                listener.OnPurchaseFailed(product, PurchaseFailureReason.ProductUnavailable);
                return;
            }

            if (!Paid)
            {
                listener.OnPurchaseFailed(product, PurchaseFailureReason.PaymentDeclined);
                return;
            }

            if (product.definition.type != ProductType.Consumable)
            {
                bought.Add(product.definition.id);
                product.hasReceipt = true;
            }
            listener.ProcessPurchase(new PurchaseEventArgs(product));
        }

        public T GetExtension<T>() where T : IStoreExtension
        {
            return this is T extension ? extension : default(T);
        }

        /// <summary>
        /// Delivers again, through ProcessPurchase, every product this store sold while paid (none when unpaid),
        /// then reports success.
        /// </summary>
        public void RestoreTransactions(Action<bool> callback)
        {
            if (!Paid)
            {
                callback?.Invoke(true);
                return;
            }

            foreach (Product product in products.all)
            {
                if (bought.Contains(product.definition.id))
                {
                    product.hasReceipt = true;
                    listener.ProcessPurchase(new PurchaseEventArgs(product));
                }
            }

            callback?.Invoke(true);
        }
    }
}
