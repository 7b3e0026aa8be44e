// Stand-in for Unity IAP (not the real one): the IAPButton asks a store that answers every purchase
// unpaid; only a test's own call can make it answer paid. The receipt data decoder is not provided:
// DeObfuscate throws.
using System;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace UnityEngine.Purchasing
{
    public class Product
    {
        public string id { get; internal set; }
    }

    public enum PurchaseFailureReason { PaymentDeclined }

    public class IAPButton : MonoBehaviour
    {
        public class OnPurchaseCompletedEvent : UnityEvent<Product> { }
        public class OnPurchaseFailedEvent : UnityEvent<Product> { }

        /// <summary>Set only by a test: the next purchase is answered paid.</summary>
        public static bool TestAnswersPaid;

        public string productId;
        public OnPurchaseCompletedEvent onPurchaseComplete { get; } = new OnPurchaseCompletedEvent();
        public OnPurchaseFailedEvent onPurchaseFailed { get; } = new OnPurchaseFailedEvent();
        public PurchaseFailureReason? LastFailure { get; private set; }

        void Start()
        {
            var button = GetComponent<Button>();
            if (button != null) button.onClick.AddListener(PurchaseProduct);
        }

        void PurchaseProduct()
        {
            var product = new Product { id = productId };
            if (TestAnswersPaid)
            {
                TestAnswersPaid = false;
                LastFailure = null;
                onPurchaseComplete.Invoke(product);
                return;
            }
            LastFailure = PurchaseFailureReason.PaymentDeclined;
            Debug.Log("Purchase of " + productId + " failed: " + LastFailure);
            onPurchaseFailed.Invoke(product);
        }
    }
}

namespace UnityEngine.Purchasing.Security
{
    public static class Obfuscator
    {
        public static byte[] DeObfuscate(byte[] data, int[] order, int key) =>
            throw new NotSupportedException("The receipt data decoder is not part of this build.");
    }
}
