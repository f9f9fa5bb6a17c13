// Stand-ins for the services the game calls: ads (UnityEngine.Advertisements), in-app purchase
// (UnityEngine.Purchasing) and analytics (UnityEngine.Analytics). No ad network, store or
// analytics server is reached. The store always answers unpaid; its buttons start a purchase
// when pressed.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Events;

namespace UnityEngine.Advertisements
{
    public enum ShowResult
    {
        Failed,
        Skipped,
        Finished
    }

    public class ShowOptions
    {
        public Action<ShowResult> resultCallback { get; set; }
    }

    /// <summary>Initialize makes adverts ready; Show answers Finished when ready (Skipped if the player skips) and Failed when not.</summary>
    public static class Advertisement
    {
        /// <summary>True on the devices the game runs on; the host may say otherwise.</summary>
        public static bool isSupported { get; set; } = true;
        public static bool isInitialized { get; private set; }
        /// <summary>The player closes the adverts shown before their end (host-facing).</summary>
        public static bool PlayerSkips { get; set; }

        public static void Initialize(string gameId, bool testMode)
        {
            if (isSupported) isInitialized = true;
        }

        public static bool IsReady(string placementId) => isInitialized;

        public static void Show(string placementId, ShowOptions showOptions) =>
            showOptions?.resultCallback?.Invoke(!IsReady(placementId) ? ShowResult.Failed : PlayerSkips ? ShowResult.Skipped : ShowResult.Finished);

        internal static void Reset()
        {
            isSupported = true;
            isInitialized = false;
            PlayerSkips = false;
        }
    }
}

namespace UnityEngine.Purchasing
{
    public class ProductDefinition
    {
        public string id { get; }
        public ProductDefinition(string id) { this.id = id; }
    }

    /// <summary>A product as the store hands it back; one it made has no receipt, as nothing was paid.</summary>
    public class Product
    {
        public ProductDefinition definition { get; }
        public Product(string id) { definition = new ProductDefinition(id); }
        public virtual string receipt => null;
        public bool hasReceipt => receipt != null;
    }

    public enum PurchaseFailureReason
    {
        PurchasingUnavailable,
        ExistingPurchasePending,
        ProductUnavailable,
        SignatureInvalid,
        UserCancelled,
        PaymentDeclined,
        DuplicateTransaction,
        Unknown
    }

    /// <summary>The codeless purchase button: a press on the Button on its object starts the purchase.</summary>
    [RequireComponent(typeof(UI.Button))]
    public class IAPButton : MonoBehaviour
    {
        public class OnPurchaseCompletedEvent : UnityEvent<Product>
        {
        }

        public class OnPurchaseFailedEvent : UnityEvent<Product, PurchaseFailureReason>
        {
        }

        public string productId;
        public OnPurchaseCompletedEvent onPurchaseComplete { get; } = new OnPurchaseCompletedEvent();
        public OnPurchaseFailedEvent onPurchaseFailed { get; } = new OnPurchaseFailedEvent();

        private void Start() => GetComponent<UI.Button>().onClick.AddListener(Purchase);

        /// <summary>The player buys the product: no payment can be taken here, so it fails.</summary>
        public void Purchase()
        {
            if (!enabled) return;
            onPurchaseFailed.Invoke(new Product(productId), PurchaseFailureReason.PaymentDeclined);
        }
    }
}

namespace UnityEngine.Analytics
{
    public enum AnalyticsResult
    {
        Ok
    }

    /// <summary>Custom events go to the log.</summary>
    public static class AnalyticsEvent
    {
        public static AnalyticsResult Custom(string customEventName, IDictionary<string, object> eventData = null)
        {
            var data = eventData == null ? "" : string.Join(", ", eventData.Select(p => p.Key + "=" + p.Value));
            Debug.Log($"Analytics {customEventName} {{{data}}}");
            return AnalyticsResult.Ok;
        }
    }
}
