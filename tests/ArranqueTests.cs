/*
 * Startup and home-screen tests, each built on a Juego helper that resets the game's statics,
 * loads the splash scene and steps 20 ms frames. They check the handover from splash to home, what
 * the home shows in English and Spanish, and that the sound and km/miles choices reach the
 * PlayerPrefs file and survive a new start from the same save folder.
 */
using System.IO;
using UnityEngine;
using Xunit;

public class ArranqueTests
{
    [Fact]
    public void ElSplashCargaDatosYServiciosYLuegoElHome()
    {
        using (var juego = new Juego(alHome: false))
        {
            Assert.Equal("0.9.5", Juego.Texto("version"));
            Assert.True(Juego.Objeto("sonidoSplash").GetComponent<AudioSource>().isPlaying);
            Assert.Null(Juego.Objeto("Menu"));
            // The constructor already stepped 0.1 s, so this brings the splash to about 4.6 s,
            // past the point where the home replaces it.
            juego.Esperar(4.5f);
            Assert.NotNull(Juego.Objeto("Menu"));
            Assert.Null(Juego.Objeto("LoadSplash"));
            // Guardado reads the tab-separated PlayerPrefs file, so this proves the session count
            // was written to disk and not only held in memory.
            Assert.Equal("1", juego.Guardado(AppStruct.SESSIONS_KEY));
            Assert.True(Social.localUser.authenticated);
            // The sign-in answers arrive on the splash, where there is no home to refresh.
            Assert.DoesNotContain("Exception", juego.Salida);
            Assert.NotNull(AppStruct.IAPManagerInstance);
            Assert.Contains("Analytics: sesión iniciada", juego.Salida);
            Assert.Contains("Analytics: evento Juego / Iniciar Juego / Inicio / 1", juego.Salida);
            // The tracker lives across the scene load and logs the home screen.
            Assert.Contains("Analytics: pantalla Home", juego.Salida);
            Assert.NotNull(Juego.Objeto("GoogleAnalytics"));

            // A second start reuses the same save folder, so the counter goes from 1 to 2.
            juego.Arrancar();
            Assert.Equal("2", juego.Guardado(AppStruct.SESSIONS_KEY));
        }
    }

    [Fact]
    public void ElHomeMuestraVelocidadesMonedasYRankingEnIngles()
    {
        using (var juego = new Juego())
        {
                        Assert.Equal("LAST", Juego.Texto("textLast"));
            Assert.Equal("BEST", Juego.Texto("textBest"));
            Assert.Equal("WORLD RANKING # -", Juego.Texto("rankingGPG"));
            Assert.Equal("200", Juego.Texto("copitas"));
            // Formatting 0 with the current culture keeps the expected decimal separator the same
            // as in the game's own label.
            Assert.Equal((0f).ToString("0.0"), Juego.Texto("mejorVelocidad"));
            Assert.Contains("Anuncio: banner ADMOB_BANNER_ID mostrado", juego.Salida);
            Transform pista = AppStruct.game.tracks.GetChild(1);
            float antes = 0, despues = 0;
            // Only the active pieces of the second track child are summed; a lower total after 0.1
            // s shows the home road scrolling downward.
            foreach (Transform t in pista) if (t.gameObject.activeSelf) antes += t.localPosition.y;
            juego.Esperar(0.1f);
            foreach (Transform t in pista) if (t.gameObject.activeSelf) despues += t.localPosition.y;
            Assert.True(despues < antes);
        }
    }

    [Fact]
    public void ConElSistemaEnEspanolLosTextosSonEnEspanol()
    {
        using (var juego = new Juego("es_ES.UTF-8"))
        {
                        Assert.Equal("RANKING MUNDIAL # -", Juego.Texto("rankingGPG"));
            Assert.Equal("ÚLTIMA", Juego.Texto("textLast"));
        }
    }

    [Fact]
    public void ElSonidoSeApagaYQuedaGuardado()
    {
        using (var juego = new Juego())
        {
                        Assert.Equal("UI/boton_sonido_ON", Juego.Imagen("boton_sonido"));
            juego.Tocar("sound");
            Assert.Equal("UI/boton_sonido_OFF", Juego.Imagen("boton_sonido"));
            Assert.Equal("0", juego.Guardado(AppStruct.SOUND_KEY));
            // Restarting on the splash proves the OFF choice is read back from the save before the
            // splash sound would start.
            juego.Arrancar(alHome: false);
            Assert.False(Juego.Objeto("sonidoSplash").GetComponent<AudioSource>().isPlaying);
            juego.Esperar(5);
            Assert.Equal("UI/boton_sonido_OFF", Juego.Imagen("boton_sonido"));
        }
    }

    [Fact]
    public void KmAMillasDivideLasVelocidadesYQuedaGuardado()
    {
        using (var juego = new Juego())
        {
                        // 160.934 km/h divided by the 1.60934 factor gives 100.0 in miles, the
                        // value checked after the first tap.
                        AppStruct.bestVel = 160.934f;
            juego.Tocar("km");
            Assert.Equal("UI/boton_KM_OFF", Juego.Imagen("boton_KM"));
            Assert.Equal((100f).ToString("0.0"), Juego.Texto("mejorVelocidad"));
            juego.Tocar("km");
            Assert.Equal("UI/boton_KM_ON", Juego.Imagen("boton_KM"));
            Assert.Equal((160.934f).ToString("0.0"), Juego.Texto("mejorVelocidad"));
            // The third tap leaves miles on, so after the restart the saved choice must set MpH
            // back to that divisor.
            juego.Tocar("km");
            juego.Arrancar();
            Assert.Equal(1.60934f, AppStruct.MpH);
        }
    }
}
