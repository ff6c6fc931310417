/*
 * Service tests for the rewarded video, rating, sharing, achievements, Play Games sync and
 * Facebook. Each case reads side effects from the console output, the save file and the Play Games
 * file that Juego points PLAY_GAMES_FILE at inside its own temporary folder, so a later start can
 * find what an earlier one posted.
 */
using System;
using System.IO;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class ServiciosTests
{
    static string PlayGames() { return File.ReadAllText(Environment.GetEnvironmentVariable("PLAY_GAMES_FILE")); }

    [Fact]
    public void TrasCuatroCarrerasElVideoDaCienMonedas()
    {
        using (var juego = new Juego())
        {
            // Four finished runs are what bring up the video button with its 100-coin reward.
            for (int i = 0; i < 4; i++) juego.Tocar("play", "reset", "wait 1");
            Assert.True(Juego.Objeto("btnShowVideo").activeSelf);
            Assert.Equal("100", Juego.Texto("recompensa"));
            int antes = AppStruct.historyCars;
            juego.Tocar("video", "wait 1");
            Assert.Contains("Anuncio: video con recompensa", juego.Salida);
            Assert.Equal(antes + 100, AppStruct.historyCars);
            Assert.Equal(AppStruct.historyCars.ToString(), juego.Guardado(AppStruct.HISTORY_CARS_KEY));
            // The coins label counts up toward the new total, so up to 20 s are stepped for it to
            // catch up.
            Assert.True(juego.Hasta(() => Juego.Texto("copitas") == AppStruct.historyCars.ToString(), 20));
        }
    }

    [Fact]
    public void CalificarAbreLaTiendaDaMonedasYQuedaGuardado()
    {
        using (var juego = new Juego())
        {
            juego.Tocar("rate");
            Assert.Contains("Abrir URL: market://details?id=com.example.game", juego.Salida);
            // Rating adds 100 to the starting 200 and is saved, so a new start reads rate back as
            // true.
            Assert.Equal(300, AppStruct.historyCars);
            Assert.True(juego.Hasta(() => Juego.Texto("copitas") == "300", 20));
            Assert.Equal("1", juego.Guardado(AppStruct.RATE_KEY));
            juego.Arrancar();
            Assert.True(AppStruct.rate);
        }
    }

    [Fact]
    public void CompartirGuardaLaCapturaYMandaElIntent()
    {
        using (var juego = new Juego())
        {
            juego.Tocar("share", "wait 0.1");
            byte[] jpg = File.ReadAllBytes(Path.Combine(Application.persistentDataPath, "ScreenShot", "screen.jpg"));
            // 0xFF 0xD8 is the JPEG start-of-image marker, which shows the capture was written as
            // a JPEG.
            Assert.Equal(new byte[] { 0xFF, 0xD8 }, new[] { jpg[0], jpg[1] });
            Assert.Contains("startActivity: android.content.Intent { setAction(android.content.Intent.ACTION_SEND)", juego.Salida);
            Assert.Contains("Can you go faster than me?\nhttps://play.google.com/store/apps/details?id=com.example.game", juego.Salida);
        }
        // A second Juego with a Spanish LANG checks that the text-only share goes through a
        // chooser and uses the Spanish message.
        using (var juego = new Juego("es_ES.UTF-8"))
        {
            juego.Tocar("sharetext", "wait 0.1");
            Assert.Contains("startActivity: android.content.Intent.createChooser(android.content.Intent { setAction(android.content.Intent.ACTION_SEND); setType(text/plain)", juego.Salida);
            Assert.Contains("Podras ser mas rapido que yo?\nhttps://play.google.com/store/apps/details?id=com.example.game", juego.Salida);
        }
    }

    [Fact]
    public void UnLogroPagaUnaSolaVezConPremioYCuenta()
    {
        using (var juego = new Juego())
        {
            juego.Tocar("play", "wait 3", "crash", "wait 6");
            Assert.True(Juego.Objeto("premioLogros").activeSelf);
            Assert.Contains("achievement ACHIEVEMENT_ID_RACES_1", PlayGames());
            int monedas = AppStruct.historyCars;
            // Unlocking the same achievement again must not pay its 100 coins a second time.
            GpgMenu.gpgUnlockAchivement("ACHIEVEMENT_ID_RACES_1", 100);
            juego.Esperar(1);
            Assert.Equal(monedas, AppStruct.historyCars);
            // Up to 30 s are stepped until the label shows the unchanged total and the prize panel
            // has closed.
            Assert.True(juego.Hasta(() => Juego.Texto("copitas") == monedas.ToString() && !Juego.Objeto("premioLogros").activeSelf, 30));
            juego.Tocar("achievements", "ranking", "rankingcars");
            Assert.Contains("Play Games logros: ACHIEVEMENT_ID_RACES_1", juego.Salida);
            Assert.Contains("Play Games tabla LEADERBOARD_SPEED_ID: #1", juego.Salida);
            Assert.Contains("Play Games tabla LEADERBOARD_CARS_ID: #1", juego.Salida);
            Assert.Equal("WORLD RANKING # 1", Juego.Texto("rankingGPG"));
        }
    }

    [Fact]
    public void PlayGamesDevuelveLoQueTieneYRecibeLoQueFalta()
    {
        using (var juego = new Juego())
        {
            // With no cars on the board yet, the three first cars are posted at sign-in.
            Assert.Contains("score LEADERBOARD_STATS_CARS_ID 1110000000000000", PlayGames());
            // Car 3 is bought with the debug coins, and a long run sets a best speed and an
            // overtaken count, all of which reach Play Games.
            juego.Tocar("addcoins", "shop", "item 3", "buy", "close", "play", "wait 15", "crash", "wait 6");
            // Rounded to one decimal, since the speed board holds the best speed times ten and
            // restores it at that precision.
            float mejor = float.Parse(AppStruct.bestVel.ToString("0.0"));
            int pasados = AppStruct.historyAllCars;
            // A new save folder, the same Play Games file.
            juego.Arrancar(guardado: "otro");
            Assert.Equal(mejor, AppStruct.bestVel);
            Assert.Equal(pasados, AppStruct.historyAllCars);
            Assert.True(AppStruct.carsPlayerOn[3]);
            Assert.Equal("1", juego.Guardado(AppStruct.CARS_PLAYERS_KEY + 3));
            Assert.Equal(mejor.ToString("0.0"), Juego.Texto("mejorVelocidad"));

            // Local values above the board's are posted on the next start: 299.5 becomes 2995, and
            // 5000 is sent as is.
            PlayerPrefs.SetFloat(AppStruct.VEL_MAX_KEY, 299.5f);
            PlayerPrefs.SetInt(AppStruct.HISTORY_ALL_CARS_KEY, 5000);
            juego.Arrancar(guardado: "otro");
            Assert.Contains("score LEADERBOARD_SPEED_ID 2995", PlayGames());
            Assert.Contains("score LEADERBOARD_CARS_ID 5000", PlayGames());

            // The service formats a total past three digits with a thousands separator.
            File.WriteAllText(Environment.GetEnvironmentVariable("PLAY_GAMES_FILE"), "score LEADERBOARD_CARS_ID " + 12345.ToString("N0"));
            juego.Arrancar(guardado: "tercero");
            Assert.Equal(12345, AppStruct.historyAllCars);
        }
    }

    [Fact]
    public void FacebookEntraMuestraElPerfilYAlSalirVuelveElBoton()
    {
        using (var juego = new Juego())
        {
            juego.Tocar("fblogin");
            // The profile name shown is expected to be the current OS user name.
            Assert.Equal(Environment.UserName, Juego.Texto("userName"));
            Assert.True(Juego.Objeto("userPic").GetComponent<Image>().enabled);
            Assert.NotNull(Juego.Objeto("userPic").GetComponent<Image>().sprite);
            Assert.True(Juego.Objeto("fb_share").activeSelf && Juego.Objeto("fb_invite").activeSelf && Juego.Objeto("fb_logout").activeSelf);
            Assert.False(Juego.Objeto("fb_login").activeSelf);
            juego.Tocar("fbshare", "fbinvite", "fbshareuser");
            Assert.Contains("Facebook: compartir \"My best speed\"", juego.Salida);
            Assert.Contains("Facebook: invitar https://play.google.com/store/apps/details?id=com.example.game https://example.com/game/invite.png", juego.Salida);
            Assert.Contains("Facebook: compartir con usuario", juego.Salida);
            // Logging out must restore the login button and hide the share, invite and logout
            // buttons and the picture.
            juego.Tocar("fblogout");
            Assert.True(Juego.Objeto("fb_login").activeSelf);
            Assert.False(Juego.Objeto("fb_share").activeSelf || Juego.Objeto("fb_invite").activeSelf || Juego.Objeto("fb_logout").activeSelf);
            Assert.False(Juego.Objeto("userPic").GetComponent<Image>().enabled);
        }
    }
}
