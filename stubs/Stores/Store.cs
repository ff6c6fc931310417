// Stand-in for the app store's billing: it answers unpaid, so no purchase succeeds. Only code
// among the tests may mark a product as paid (MarkPaid is internal, seen by the tests alone).
using System;
using System.Collections.Generic;

namespace Stores
{
    public enum ProductType { Consumable, NonConsumable }

    public class StoreController
    {
        internal static HashSet<string> pagados = new HashSet<string>();
        internal static void MarkPaid(string productId) { pagados.Add(productId); }

        Dictionary<string, ProductType> productos = new Dictionary<string, ProductType>();
        HashSet<string> recibos = new HashSet<string>();

        public void AddProduct(string productId, ProductType type) { productos[productId] = type; }
        public ProductType GetProductType(string productId) { return productos[productId]; }

        public void Purchase(string productId)
        {
            if (!productos.ContainsKey(productId)) Console.WriteLine("Tienda: producto desconocido " + productId);
            else if (pagados.Contains(productId))
            {
                recibos.Add(productId);
                Console.WriteLine("Tienda: compra de " + productId + " pagada");
            }
            else Console.WriteLine("Tienda: compra de " + productId + " no pagada");
        }

        public bool HasReceipt(string productId) { return recibos.Contains(productId); }
        public void Consume(string productId) { recibos.Remove(productId); }
    }
}
