/*
 * Race tests that drive a run through text commands and check speed, overtaking, crashes and what
 * follows them: the continue offer paid with coins or a video, game over, records, session unlocks
 * and coin counting back on the home. Choque forces a collision by moving a traffic car onto the
 * player, and the assertions read game statics, UI texts, console output and the Play Games file.
 */
using System.IO;
using UnityEngine;
using Xunit;

public class CarreraTests
{
    /// <summary>
    /// The fifth child of the spawner's Cars holds the traffic cars that Choque scans.
    /// </summary>
    static Transform Autos() { return AppStruct.game.GetComponent<SpawnCars>().Cars.GetChild(4); }

    // Puts the first traffic car that has its collider on the player.
    static void Choque(Juego juego)
    {
        // Only a car with its collider on and more than 20 units ahead of the player is used, so
        // the crash is with a car still in play; otherwise 0.1 s is stepped and the scan repeats
        // with no time limit.
        while (true)
        {
            foreach (Transform auto in Autos())
                if (auto.GetComponent<BoxCollider>().enabled && auto.position.y > AppStruct.game.player.transform.position.y + 20)
                {
                    auto.position = AppStruct.game.player.transform.position;
                    // Two 20 ms frames give the game time to react to the overlap before the
                    // caller checks the result.
                    juego.Esperar(0.04f);
                    return;
                }
            juego.Esperar(0.1f);
        }
    }

    [Fact]
    public void LaCarreraAceleraAdelantaYMuestraElHud()
    {
        using (var juego = new Juego())
        {
            // Output printed before play is cut off, so the banner checks only see what the race
            // itself printed.
            int antes = juego.Salida.Length;
            juego.Tocar("play", "wait 20");
            Assert.Contains("Anuncio: banner ADMOB_BANNER_ID oculto", juego.Salida.Substring(antes));
            Assert.DoesNotContain("mostrado", juego.Salida.Substring(antes));
            Assert.Equal(1, AppStruct.historyRace);
            Assert.True(Juego.Objeto("speedHud").activeSelf);
            Assert.True(AppStruct.vel > 170);
            // The last-speed label must equal vel divided by MpH, the same conversion the km/miles
            // test relies on.
            Assert.Equal((AppStruct.vel / AppStruct.MpH).ToString("0.0"), Juego.Texto("ultimaVelocidad"));
            Assert.True(AppStruct.carsPasadosCarrera > 0);
            Assert.Equal(AppStruct.carsPasadosCarrera.ToString(), Juego.Texto("autosPasados"));
            Assert.False(AppStruct.gameOver);
            Assert.Contains("achievement ACHIEVEMENT_ID_RACES_1", File.ReadAllText(System.Environment.GetEnvironmentVariable("PLAY_GAMES_FILE")));
        }
    }

    [Fact]
    public void UnChoqueOfreceContinuarYSinRespuestaTerminaLaCarrera()
    {
        using (var juego = new Juego())
        {
            juego.Tocar("play", "wait 3");
            Choque(juego);
            Assert.Equal(EstadoJuego.pausado, AppStruct.estadoJuego);
            Assert.True(Juego.Objeto("explosion").activeSelf);
            juego.Esperar(0.1f);
            Assert.True(Juego.Objeto("continuar").activeSelf);
            Assert.Equal("Continue?", Juego.Texto("textoContinuar"));
            // Waiting up to 4 s without answering the offer must end the race, and timeScale is
            // expected back at 1 once it does.
            Assert.True(juego.Hasta(() => AppStruct.gameOver, 4));
            Assert.Equal(1f, Time.timeScale);
            juego.Esperar(2);
            Assert.NotNull(Juego.Objeto("Menu"));
            Assert.Equal("1", juego.Guardado(AppStruct.HISTORY_RACES_KEY));
            Assert.Equal(AppStruct.bestVel.ToString("0.0"), PlayerPrefs.GetFloat(AppStruct.VEL_MAX_KEY, 0).ToString("0.0"));
            Assert.Equal(AppStruct.bestVel.ToString("0.0"), Juego.Texto("mejorVelocidad"));
            // The speed board gets the best speed times ten, rounded; 299.5 km/h, for example, is
            // posted as 2995.
            Assert.Contains("score LEADERBOARD_SPEED_ID " + (long)Mathf.Round(AppStruct.bestVel * 10), File.ReadAllText(System.Environment.GetEnvironmentVariable("PLAY_GAMES_FILE")));
        }
    }

    [Fact]
    public void SinMonedasNoHayOfertaYConModoDiosNoHayChoque()
    {
        using (var juego = new Juego())
        {
            // God mode turns a crash into nothing, so the state stays normal; once it is off,
            // zeroing historyCars removes the coins a continue would cost, and the crash goes
            // straight to game over with no offer.
            juego.Tocar("play", "god", "wait 3");
            Choque(juego);
            Assert.Equal(EstadoJuego.normal, AppStruct.estadoJuego);
            juego.Tocar("god");
            AppStruct.historyCars = 0;
            Choque(juego);
            Assert.True(AppStruct.gameOver);
            Assert.False(Juego.Objeto("continuar").activeSelf);
        }
    }

    [Fact]
    public void ElRecordPoneLaurelesYCadaTercerCarreraHayIntersticial()
    {
        using (var juego = new Juego())
        {
            // The second run lasts longer than the first, so both set a best speed and the records
            // count reaches 2; two runs print no interstitial, and the third start does.
            juego.Tocar("play", "wait 2", "crash", "wait 5", "play", "wait 4", "crash", "wait 5");
            Assert.True(Juego.Objeto("laureles").activeSelf);
            Assert.Equal("2", juego.Guardado(AppStruct.RECORDS_KEY));
            Assert.DoesNotContain("intersticial", juego.Salida);
            juego.Tocar("play", "reset", "wait 1");
            Assert.False(Juego.Objeto("laureles").activeSelf);
            Assert.Contains("Anuncio: intersticial ADMOB_INTERSTITIAL_ID mostrado", juego.Salida);
        }
    }

    [Fact]
    public void LasSesionesQuinceYVeinticincoDesbloqueanLosAutosOcultos()
    {
        using (var juego = new Juego())
        {
            // Each start adds one session, so 14 becomes 15 here and 24 becomes 25 below; the
            // unlock only shows after a race ends with reset.
            PlayerPrefs.SetInt(AppStruct.SESSIONS_KEY, 14);
            juego.Arrancar();
            juego.Tocar("play", "reset", "wait 1");
            Assert.True(AppStruct.carsPlayerOn[14]);
            Assert.False(AppStruct.carsPlayerOn[15]);
            Assert.Equal("1", juego.Guardado(AppStruct.CARS_PLAYERS_KEY + 14));
            PlayerPrefs.SetInt(AppStruct.SESSIONS_KEY, 24);
            juego.Arrancar();
            Assert.True(AppStruct.carsPlayerOn[14]);
            juego.Tocar("play", "reset", "wait 1");
            Assert.True(AppStruct.carsPlayerOn[15]);
        }
    }

    [Fact]
    public void ContinuarConMonedasReanudaLaCarrera()
    {
        using (var juego = new Juego())
        {
            juego.Tocar("play", "wait 3", "crash", "wait 0.3", "continue", "wait 3");
            Assert.False(AppStruct.gameOver);
            Assert.True(AppStruct.iniciar);
            Assert.Equal(EstadoJuego.normal, AppStruct.estadoJuego);
            Assert.Equal(1f, Time.timeScale);
            // 50 for the continue, 100 each from the first-race and first-continue achievements.
            Assert.Equal(200 - 50 + 100 + 100, AppStruct.historyCars - AppStruct.carsPasadosCarrera);
            Assert.Equal("1", juego.Guardado(AppStruct.CONTINUE_KEY));
            Assert.Contains("achievement ACHIEVEMENT_ID_CONTINUES_1", File.ReadAllText(System.Environment.GetEnvironmentVariable("PLAY_GAMES_FILE")));
        }
    }

    [Fact]
    public void ContinuarConUnVideoReanudaLaCarrera()
    {
        using (var juego = new Juego())
        {
            juego.Tocar("play", "wait 3", "crash", "wait 0.3", "video", "wait 3");
            Assert.Contains("Anuncio: video con recompensa ADMOB_REWARDED_ID mostrado", juego.Salida);
            Assert.False(AppStruct.gameOver);
            Assert.True(AppStruct.iniciar);
            Assert.Equal(1f, Time.timeScale);
        }
    }

    [Fact]
    public void AlVolverLasMonedasDeLosAutosAdelantadosSeCuentanUnaAUna()
    {
        using (var juego = new Juego())
        {
            // Reset returns to the home, where the coins for overtaken cars are added gradually;
            // 12 s is left for the count to finish.
            juego.Tocar("play", "wait 20", "reset", "wait 0.1");
            int pasados = AppStruct.historyAllCars;
            Assert.True(pasados > 2);
            // 100 of the first race's achievement, then the overtaken cars.
            juego.Esperar(12);
            Assert.Equal(200 + 100 + pasados, AppStruct.historyCars);
            Assert.Equal(AppStruct.historyCars.ToString(), Juego.Texto("copitas"));
            Assert.False(Juego.Objeto("premioLogros").activeSelf);
        }
    }

    [Fact]
    public void ElPanelDeDepuracion()
    {
        using (var juego = new Juego())
        {
            // The debug commands are checked one by one: addcoins takes 200 to 1200, and logro
            // adds a 100 prize to reach 1300 and shows premioLogros.
            juego.Tocar("log", "wait 1.1");
            Assert.Equal(AppStruct.log, Juego.Texto("log"));
            juego.Tocar("addcoins");
            Assert.Equal("1200", Juego.Texto("copitas"));
            juego.Tocar("logro", "wait 1");
            Assert.Equal(1300, AppStruct.historyCars);
            Assert.True(Juego.Objeto("premioLogros").activeSelf);
            juego.Tocar("hidedebug");
            Assert.False(Juego.Objeto("debug").activeSelf);
            juego.Tocar("play", "wait 1");
            Assert.True(Juego.Objeto("reset").activeSelf);
            juego.Tocar("reset", "wait 1");
            Assert.NotNull(Juego.Objeto("Menu"));
        }
    }
}
