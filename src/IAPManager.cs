using Stores;

/// <summary>
/// Compras en la tienda: quitar anuncios y paquetes de monedas.
/// </summary>
public class IAPManager
{
    public static string PRODUCT_NO_ADS = "noads";
    public static string PRODUCT_COINS10 = "coins10";
    public static string PRODUCT_COINS25 = "coins25";

    private StoreController tienda;

    public void StartIAP()
    {
        tienda = new StoreController();
        tienda.AddProduct(PRODUCT_NO_ADS, ProductType.NonConsumable);
        tienda.AddProduct(PRODUCT_COINS10, ProductType.Consumable);
        tienda.AddProduct(PRODUCT_COINS25, ProductType.Consumable);
    }

    public void BuyConsumable(string productId)
    {
        tienda.Purchase(productId);
    }

    /// <summary>
    /// Un paquete de monedas comprado se cuenta una sola vez; quitar anuncios queda comprado.
    /// </summary>
    public bool chequeItem(string productId)
    {
        if (!tienda.HasReceipt(productId))
            return false;
        if (tienda.GetProductType(productId) == ProductType.Consumable)
            tienda.Consume(productId);
        return true;
    }
}
