// Stand-in for the Google Mobile Ads SDK: every load succeeds, showing prints what is shown and
// a shown rewarded video pays its reward.
using System;

namespace GoogleMobileAds.Api
{
    public class AdRequest
    {
        public class Builder
        {
            public AdRequest Build() { return new AdRequest(); }
        }
    }

    public class AdSize
    {
        public static AdSize SmartBanner { get { return new AdSize(); } }
    }

    public enum AdPosition { Top, Bottom }

    public class Reward : EventArgs
    {
        public string Type { get; set; }
        public double Amount { get; set; }
    }

    public class BannerView
    {
        string unidad;
        public BannerView(string adUnitId, AdSize adSize, AdPosition position) { unidad = adUnitId; }
        public void LoadAd(AdRequest request) { Console.WriteLine("Anuncio: banner " + unidad + " cargado"); }
        public void Show() { Console.WriteLine("Anuncio: banner " + unidad + " mostrado"); }
        public void Hide() { Console.WriteLine("Anuncio: banner " + unidad + " oculto"); }
    }

    public class InterstitialAd
    {
        string unidad;
        bool cargado;
        public InterstitialAd(string adUnitId) { unidad = adUnitId; }
        /// <summary>
        /// Loads at once and can never fail, unlike the real SDK, which loads over the network.
        /// </summary>
        public void LoadAd(AdRequest request) { cargado = true; }
        public bool IsLoaded() { return cargado; }

        public void Show()
        {
            if (!cargado) return;
            cargado = false;
            Console.WriteLine("Anuncio: intersticial " + unidad + " mostrado");
        }
    }

    public class RewardBasedVideoAd
    {
        static RewardBasedVideoAd instancia;
        public static RewardBasedVideoAd Instance { get { return instancia ?? (instancia = new RewardBasedVideoAd()); } }
        public event EventHandler<Reward> OnAdRewarded;
        string unidad;

        public void LoadAd(AdRequest request, string adUnitId) { unidad = adUnitId; }
        public bool IsLoaded() { return unidad != null; }

        public void Show()
        {
            if (unidad == null) return;
            Console.WriteLine("Anuncio: video con recompensa " + unidad + " mostrado");
            unidad = null;
            // OnAdRewarded fires inside Show with a fixed reward; the real SDK raises it later,
            // after the video is watched.
            if (OnAdRewarded != null) OnAdRewarded(this, new Reward { Type = "coins", Amount = 1 });
        }
    }
}

// Namespaces that the scripts import without using a member of them.
namespace GoogleMobileAds { internal class Espacio { } }
namespace GoogleMobileAds.Common { internal class Espacio { } }
