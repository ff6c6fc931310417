/*
 * Shop tests for the car popup, buying cars with coins, in-app purchases and the car carousel.
 * StoreController.MarkPaid decides which products count as paid, so a purchase without it must
 * leave coins, cars and the no-ads state unchanged.
 */
using System.IO;
using Stores;
using UnityEngine.UI;
using Xunit;

public class TiendaTests
{
    /// <summary>
    /// Reads the text of one child of the select button; as the tests use them, child 0 holds the
    /// action, 1 the price and 2 the owned-car label.
    /// </summary>
    static string Boton(int hijo) { return Juego.Objeto("btnSelect").transform.GetChild(hijo).GetComponent<Text>().text; }

    [Fact]
    public void LaTiendaMuestraElAutoElegidoYSuEstado()
    {
        using (var juego = new Juego())
        {
            juego.Tocar("shop");
            Assert.True(Juego.Objeto("shopPopUp").activeSelf);
            juego.Tocar("item 3", "wait 1");
            Assert.Equal("Tota", Juego.Texto("nameCar"));
            // Car 3 is locked, so the button offers UNLOCK for 1000.
            Assert.Equal("UNLOCK", Boton(0));
            Assert.Equal("1000", Boton(1));
            Assert.True(Juego.Objeto("barra_speed").GetComponent<Image>().fillAmount >= AppStruct.carsSpeed[3]);
            // Another car picked while the bars still fill: they fill to its values alone.
            juego.Tocar("item 13", "item 1", "wait 1");
            Assert.Equal("Beagle", Juego.Texto("nameCar"));
            Assert.True(Juego.Objeto("barra_speed").GetComponent<Image>().fillAmount < AppStruct.carsSpeed[1] + 0.1f);
            Assert.Equal("SELECT CAR", Boton(2));
            // The hidden cars stay locked until the sessions unlock them.
            juego.Tocar("item 14");
            Assert.Equal("Beagle", Juego.Texto("nameCar"));
            juego.Tocar("back", "wait 1");
            Assert.False(Juego.Objeto("shopPopUp").activeSelf);
        }
    }

    [Fact]
    public void ComprarUnAutoConMonedasLoDejaCompradoYElegido()
    {
        using (var juego = new Juego())
        {
            juego.Tocar("addcoins", "shop", "item 3", "buy", "wait 1");
            // 1000 paid, 100 back from the collect-4 achievement.
            Assert.Equal(300, AppStruct.historyCars);
            Assert.Equal(3, AppStruct.selectCar);
            Assert.Equal("1", juego.Guardado(AppStruct.CARS_PLAYERS_KEY + 3));
            Assert.Equal("3", juego.Guardado(AppStruct.CAR_SELECT_KEY));
            string playGames = File.ReadAllText(System.Environment.GetEnvironmentVariable("PLAY_GAMES_FILE"));
            // Compared with the sign-in value 1110000000000000, the digit at index 3 is now 1 for
            // the car just bought.
            Assert.Contains("score LEADERBOARD_STATS_CARS_ID 1111000000000000", playGames);
            Assert.Contains("achievement ACHIEVEMENT_ID_COLLECT_4_CARS", playGames);
        }
    }

    [Fact]
    public void SinPagoLasComprasDeLaTiendaNoCambianNada()
    {
        using (var juego = new Juego())
        {
            // Nothing is marked paid, so each purchase fails: coins stay at 200, car 7 stays
            // locked, and the no-ads button keeps its ON image and its Button.
            juego.Tocar("shop", "item 7", "buy", "coins25", "noads");
            Assert.Equal(200, AppStruct.historyCars);
            Assert.False(AppStruct.carsPlayerOn[7]);
            Assert.Contains("Tienda: compra de coins10 no pagada", juego.Salida);
            Assert.Contains("Fail-Comprar: 10000", juego.Salida);
            Assert.Contains("Fail-Comprar: 25000", juego.Salida);
            Assert.False(AppStruct.noAds);
            Assert.Equal("UI/boton_no_ad_ON", Juego.Imagen("boton_no_ad"));
            Assert.NotNull(Juego.Objeto("boton_no_ad").GetComponent<Button>());
        }
    }

    [Fact]
    public void PagadoQuitarAnunciosQuitaBannerEIntersticial()
    {
        using (var juego = new Juego())
        {
            // Once no-ads is paid, the button loses its Button component, and over three runs no
            // ad line is printed, the third run's interstitial included.
            StoreController.MarkPaid(IAPManager.PRODUCT_NO_ADS);
            juego.Tocar("noads");
            Assert.Equal("UI/boton_no_ad_OFF", Juego.Imagen("boton_no_ad"));
            Assert.Null(Juego.Objeto("boton_no_ad").GetComponent<Button>());
            Assert.Equal("1", juego.Guardado(AppStruct.NO_ADS_KEY));
            int antes = juego.Salida.Length;
            for (int i = 0; i < 3; i++) juego.Tocar("play", "reset", "wait 2");
            Assert.DoesNotContain("Anuncio", juego.Salida.Substring(antes));
        }
    }

    [Fact]
    public void PagadoUnPaqueteDeMonedasSumaUnaVez()
    {
        using (var juego = new Juego())
        {
            StoreController.MarkPaid(IAPManager.PRODUCT_COINS10);
            juego.Tocar("shop", "item 3", "coins10");
            // 200 plus the 10000 of the pack; chequeItem must read false afterward, so the pack
            // counts only once.
            Assert.Equal(10200, AppStruct.historyCars);
            Assert.False(AppStruct.IAPManagerInstance.chequeItem(IAPManager.PRODUCT_COINS10));
            Assert.Equal("10200", juego.Guardado(AppStruct.HISTORY_CARS_KEY));
        }
    }

    [Fact]
    public void ElCarruselDaLaVueltaYSoloGuardaAutosPropios()
    {
        using (var juego = new Juego())
        {
            // Left from car 0 wraps to 15, whose sprite is named Cars/16; since car 15 is not
            // owned, no selection is saved.
            juego.Tocar("left");
            Assert.Equal(15, AppStruct.selectCar);
            Assert.True(Juego.Objeto("CarSlot1").transform.GetChild(1).gameObject.activeSelf);
            Assert.Equal("Cars/16", Juego.Objeto("player").GetComponent<UnityEngine.SpriteRenderer>().sprite.name);
            Assert.Null(juego.Guardado(AppStruct.CAR_SELECT_KEY));
            // Three taps right go 15, 0, 1, 2, and car 2 is owned, so it is saved.
            juego.Tocar("right", "right", "right");
            Assert.Equal(2, AppStruct.selectCar);
            Assert.False(Juego.Objeto("CarSlot0").transform.GetChild(0).gameObject.activeSelf);
            Assert.True(Juego.Objeto("CarSlot2").transform.GetChild(0).gameObject.activeSelf);
            Assert.Equal("2", juego.Guardado(AppStruct.CAR_SELECT_KEY));
        }
    }
}
