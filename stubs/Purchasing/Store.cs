// Stand-in for the in-app purchasing service (UnityEngine.Purchasing): products registered by id and type; nothing is charged, and a purchase is refused (unpaid) unless a test has set Store.Pays.
using System;
using System.Collections.Generic;

namespace UnityEngine.Purchasing
{
    public enum ProductType { Consumable, NonConsumable, Subscription }

    public static class Store
    {
        /// <summary>Whether the buyer pays; only tests set it, so purchases are refused by default.</summary>
        public static bool Pays;
        static Dictionary<string, ProductType> products = new Dictionary<string, ProductType>();
        static HashSet<string> owned = new HashSet<string>();

        public static void Register(string productId, ProductType type)
        {
            products[productId] = type;
        }

        /// <summary>Answers at once: paid for a registered product the buyer pays for, unless it is a
        /// non-consumable already owned.</summary>
        public static void Purchase(string productId, Action<bool> onResult)
        {
            bool paid = Pays && products.TryGetValue(productId, out ProductType type) && (type == ProductType.Consumable || owned.Add(productId));
            Debug.Log("Store: " + productId + (paid ? " paid" : " refused"));
            onResult(paid);
        }
    }
}
