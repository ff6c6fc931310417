// The host's part: builds the two scenes with the objects and links that the scripts read.
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Builds each scene by code when Engine asks for it by name, and keeps the three objects that
/// Comandos calls directly.
/// </summary>
public static class Escenas
{
    /// <summary>
    /// These three are set only while F1_Home is built, so the commands in Comandos that use them
    /// fail into its catch message until then.
    /// </summary>
    public static SelectCars seleccion;
    public static ShareAndRate compartir;
    public static FacebookData facebook;

    public static void Registrar()
    {
        // The names must match the ones passed to SceneManager.LoadScene; Program.Main loads
        // F1_Splash first.
        Engine.RegisterScene("F1_Splash", Splash);
        Engine.RegisterScene("F1_Home", Home);
    }

    /// <summary>
    /// The parent is set before localPosition, so every child sits at its parent's origin; with no
    /// parent the zero is a world position. SetActive comes last, so objects can be built inactive.
    /// </summary>
    static GameObject Objeto(string nombre, Transform padre = null, bool activo = true)
    {
        var go = new GameObject(nombre);
        if (padre != null) go.transform.parent = padre;
        go.transform.localPosition = new Vector3();
        go.SetActive(activo);
        return go;
    }

    /// <summary>
    /// The default "" keeps a label out of Comandos.Pantalla until a script writes to it.
    /// </summary>
    static Text Texto(string nombre, Transform padre, string texto = "")
    {
        var t = Objeto(nombre, padre).AddComponent<Text>();
        t.text = texto;
        return t;
    }

    static Image Imagen(string nombre, Transform padre, bool activo = true)
    {
        var i = Objeto(nombre, padre, activo).AddComponent<Image>();
        // The object's name doubles as the asset path, as in "boton_start" giving
        // "UI/boton_start"; when no such sprite exists, Resources.Load returns null and the Image
        // shows nothing.
        i.sprite = (Sprite)Resources.Load("UI/" + nombre, typeof(Sprite));
        return i;
    }

    static AudioSource Sonido(GameObject go) { return go.AddComponent<AudioSource>(); }

    /// <summary>
    /// The depth is fixed at 1, and centroY only moves the box along y, as with the player's
    /// forward trigger below.
    /// </summary>
    static BoxCollider Caja(GameObject go, float ancho, float alto, float centroY = 0)
    {
        var c = go.AddComponent<BoxCollider>();
        c.size = new Vector3(ancho, alto, 1);
        c.center = new Vector3(0, centroY, 0);
        return c;
    }

    static void Splash()
    {
        var splash = Objeto("LoadSplash").AddComponent<LoadSplash>();
        splash.camara = Objeto("Main Camera").AddComponent<Camera>();
        // The splash car image starts inactive.
        splash.splashAuto = Imagen("splash_auto", null, false).gameObject;
        splash.version = Texto("version", null);
        splash.sonido = Sonido(Objeto("sonidoSplash"));
        splash.analytic = Objeto("GoogleAnalytics").AddComponent<GoogleAnalyticsV4>();
    }

    static void Home()
    {
        var game = Objeto("Game");
        var pista = game.AddComponent<DesplazarPista>();
        var spawn = game.AddComponent<SpawnCars>();
        // Velocidad is added switched off.
        game.AddComponent<Velocidad>().enabled = false;
        pista.sonidoAdelantar = Sonido(Objeto("sonidoAdelantar", game.transform));
        pista.button = Sonido(Objeto("sonidoBoton", game.transform));

        // Tracks: child 0 the start tracks, child 1 the tracks that loop; 192 units tall.
        pista.tracks = Objeto("tracks").transform;
        // inicio is created before pistas, so they become children 0 and 1 in that order, as the
        // tracks comment above requires.
        var inicio = Objeto("inicio", pista.tracks).transform;
        var pistas = Objeto("pistas", pista.tracks).transform;
        // Pista builds every track inactive: two start tracks and four looping ones.
        for (int i = 0; i < 2; i++) Pista("pista_inicio" + i, inicio);
        for (int i = 0; i < 4; i++) Pista("pista" + i, pistas);

        // Player in lane 2 with a trigger ahead that makes traffic dodge.
        var jugador = Objeto("player");
        // Lanes sit at x = -3 + 2i (see the traffic loop), so x = -1 is lane 2; y = -60 places the
        // player well below the traffic templates at y = 130.
        jugador.transform.localPosition = new Vector3(-1, -60, 0);
        jugador.AddComponent<SpriteRenderer>();
        Caja(jugador, 0.5f, 16);
        // The chained assignment stores the same PlayerCar in pista.player and in the local used
        // for the sounds.
        var player = pista.player = jugador.AddComponent<PlayerCar>();
        // Each AddComponent call gives a separate AudioSource on the same object, so all four
        // sounds can play independently.
        player.sfxStart = Sonido(jugador);
        player.sfxLoop = Sonido(jugador);
        player.sfxPit = Sonido(jugador);
        player.sfxExplosion = Sonido(jugador);
        // A box 170 tall centred at y = 95 spans y = 10 to 180 relative to the car, starting just
        // above the car's own 16-tall box, which spans -8 to 8.
        Caja(Objeto("Collider", jugador.transform), 0.5f, 170, 95);
        Objeto("sombra", jugador.transform).AddComponent<SpriteRenderer>().sprite = (Sprite)Resources.Load("Cars/sombra", typeof(Sprite));
        Objeto("danado", jugador.transform, false).AddComponent<SpriteRenderer>().sprite = (Sprite)Resources.Load("Cars/danado", typeof(Sprite));
        // The explosion is a root object, not a child of the player, and starts inactive.
        player.explosion = Objeto("explosion", null, false);
        player.explosion.AddComponent<SpriteRenderer>().sprite = (Sprite)Resources.Load("FX/explosion", typeof(Sprite));

        // Traffic: one template car per lane, then the holder of the spawned cars.
        spawn.Cars = Objeto("Cars").transform;
        spawn.SpawnCarMin = 0.5f;
        spawn.SpawnCarMax = 1.0f;
        for (int i = 0; i < 4; i++)
        {
            var auto = Objeto("carril" + (i + 1), spawn.Cars);
            // For i = 0 to 3 this gives x = -3, -1, 1, 3, and Pos 1 to 4 matches the names carril1
            // to carril4.
            auto.transform.localPosition = new Vector3(-3 + 2 * i, 130, 0);
            auto.AddComponent<SpriteRenderer>();
            // On each template both the collider and the Cars script are disabled.
            Caja(auto, 0.5f, 16).enabled = false;
            var cars = auto.AddComponent<Cars>();
            cars.enabled = false;
            cars.Pos = i + 1;
            Objeto("luces", auto.transform, false);
            Objeto("humo", auto.transform, false).AddComponent<ParticleSystem>();
        }
        // Created after the four templates, so it is the fifth child of Cars.
        Objeto("autos", spawn.Cars);

        // HUD and debug objects that DesplazarPista names.
        var hud = Objeto("HUD").transform;
        // The speed HUD starts hidden, with its passed-cars counter already reading "0".
        pista.speedHud = Objeto("speedHud", hud, false);
        Texto("autosPasados", pista.speedHud.transform, "0");
        pista.VelocidadTexto = Texto("mejorVelocidad", hud);
        pista.ultimaVelText = Texto("ultimaVelocidad", hud);
        pista.ultimaVelText.gameObject.AddComponent<Animator>().enabled = false;
        pista.copitas = Texto("copitas", hud);
        pista.flechitas = Objeto("flechitas", hud, false);
        pista.premioLogros = Imagen("premioLogros", hud, false).gameObject;
        pista.premioLogros.AddComponent<Animator>();
        var premio = Objeto("premio", pista.premioLogros.transform).transform;
        Texto("monedasLogros", premio, "0");
        Texto("numeroLogros", premio, "0");
        pista.logBase = Objeto("logBase", hud, false);
        pista.log = Texto("log", pista.logBase.transform);
        pista.debug = Objeto("debug", hud);
        pista.reset = Objeto("reset", hud, false);

        // The continue and reward button stays during the race.
        var video = Imagen("btnShowVideo", hud, false);
        video.gameObject.AddComponent<Animator>();
        var premioVideo = Imagen("premioXvideo", video.transform, false);
        Texto("recompensa", premioVideo.transform);
        var continuar = Objeto("continuar", video.transform, false).transform;
        Texto("monedasContinuar", continuar);
        Texto("textoContinuar", continuar);
        var calificar = Objeto("calificar", video.transform, false).transform;
        Texto("recompensaRate", calificar);
        Texto("textoRate", calificar);

        // The same Image is handed to the menu, so the HUD button and Menu.btnShowVideo are one
        // object.
        pista.menu = Menu(video);
        pista.stats = pista.menu.shopPopUp.GetComponentInChildren<Stats>();

        // compartir and facebook exist only after this point, so rate, share and the fb commands
        // work only in F1_Home.
        compartir = Objeto("ShareAndRate").AddComponent<ShareAndRate>();
        compartir.IdGooglePlayValorate = "com.example.game";
        facebook = Facebook();
    }

    static void Pista(string nombre, Transform padre)
    {
        // Each track starts inactive, with its sprite taken from "Tracks/" plus its name.
        var pista = Objeto(nombre, padre, false);
        pista.AddComponent<SpriteRenderer>().sprite = (Sprite)Resources.Load("Tracks/" + nombre, typeof(Sprite));
        var objetos = Objeto("objetos", pista.transform).transform;
        // The three roadside props start hidden, while the four trees below start active; none of
        // them gets a sprite here.
        foreach (string o in new[] { "cartel", "garita1", "garita2" }) Objeto(o, objetos, false).AddComponent<SpriteRenderer>();
        var arboles = Objeto("arboles", pista.transform).transform;
        for (int i = 0; i < 4; i++) Objeto("arbol" + i, arboles).AddComponent<SpriteRenderer>();
    }

    static Menu Menu(Image video)
    {
        var go = Objeto("Menu");
        var m = go.AddComponent<Menu>();
        var t = go.transform;
        m.btnShowVideo = video;
        m.sfxCopitas = Sonido(go);
        m.textLast = Texto("textLast", t);
        m.textBest = Texto("textBest", t);
        m.rankingGPG = Texto("rankingGPG", t);
        m.sound = Imagen("boton_sonido", t).gameObject;
        m.noAdds = Imagen("boton_no_ad", t).gameObject;
        m.noAdds.AddComponent<Button>();
        m.klm_Millas = Imagen("boton_KM", t).gameObject;
        m.shop = Imagen("boton_shop", t).gameObject;
        m.shared = Imagen("boton_share", t).gameObject;
        m.logros = Imagen("boton_logros", t).gameObject;
        m.rankking = Imagen("boton_ranking", t).gameObject;
        m.start = Imagen("boton_start", t).gameObject;
        m.laureles = Imagen("laureles", t, false).gameObject;
        m.title = Imagen("title", t).gameObject;
        m.title.AddComponent<Animator>();

        // The car carousel: three slots, each with its two lock icons.
        seleccion = Objeto("SelectCars", t).AddComponent<SelectCars>();
        seleccion.cars = new GameObject[3];
        for (int i = 0; i < 3; i++)
        {
            seleccion.cars[i] = Objeto("CarSlot" + i, seleccion.transform);
            seleccion.cars[i].AddComponent<SpriteRenderer>();
            // Each of the three car slots gets two hidden lock icons that share the "Shop/lock"
            // sprite.
            for (int j = 0; j < 2; j++) Objeto("candado" + j, seleccion.cars[i].transform, false).AddComponent<SpriteRenderer>().sprite = (Sprite)Resources.Load("Shop/lock", typeof(Sprite));
        }

        // The shop: 16 items with their lock, the buttons and the car's stats.
        var shop = m.shopPopUp = Objeto("shopPopUp", t, false);
        shop.AddComponent<Image>();
        shop.AddComponent<Animator>();
        m.coins = Texto("coins", shop.transform);
        m.textSelectCar = Texto("textSelectCar", shop.transform);
        m.textSpeed = Texto("textSpeed", shop.transform);
        m.textAcel = Texto("textAcel", shop.transform);
        m.textHandling = Texto("textHandling", shop.transform);
        m.itemsShop = Objeto("itemsShop", shop.transform).transform;
        for (int i = 0; i < 16; i++)
        {
            var item = Objeto("item" + i, m.itemsShop);
            // Integer division lays the 16 items out in a 4 by 4 grid, 10 units apart: item 5
            // lands at (10, -10), item 15 at (30, -30).
            item.transform.localPosition = new Vector3(i % 4 * 10, -(i / 4) * 10, 0);
            item.AddComponent<Image>();
            Objeto("lock", item.transform, false).AddComponent<SpriteRenderer>();
        }
        m.selectCar = Objeto("marcoSeleccion", shop.transform);
        m.btnSelect = Imagen("btnSelect", shop.transform).gameObject;
        // The select button carries three texts: unlock, price and select.
        Texto("textoUnlock", m.btnSelect.transform);
        Texto("precio", m.btnSelect.transform);
        Texto("textoSelect", m.btnSelect.transform);
        m.btnShopBuy = Imagen("btnShopBuy", shop.transform).gameObject;
        m.btnBuy10 = Imagen("btnBuy10", shop.transform).gameObject;
        m.btnBuy25 = Imagen("btnBuy25", shop.transform).gameObject;
        var stats = Objeto("Stats", shop.transform).AddComponent<Stats>();
        stats.nameCar = Texto("nameCar", stats.transform);
        stats.speed = Imagen("barra_speed", stats.transform);
        stats.acc = Imagen("barra_acc", stats.transform);
        stats.hand = Imagen("barra_hand", stats.transform);
        return m;
    }

    static FacebookData Facebook()
    {
        var go = Objeto("Facebook");
        var t = go.transform;
        var fb = go.AddComponent<FacebookData>();
        // userPic is a bare Image with no sprite loaded, so it prints nothing until a profile
        // picture is put into it.
        fb.userPic = Objeto("userPic", t).AddComponent<Image>();
        fb.userName = Texto("userName", t);
        fb.buttonLogIn = Imagen("fb_login", t).gameObject;
        fb.buttonShare = Imagen("fb_share", t).gameObject;
        fb.buttonInvite = Imagen("fb_invite", t).gameObject;
        fb.buttonLogOut = Imagen("fb_logout", t).gameObject;
        fb.debug = Objeto("fbDebug", t).AddComponent<Text>();
        // The debug text is disabled, so Pantalla skips it even when it holds text.
        fb.debug.enabled = false;
        fb.tituloShare = "My best speed";
        fb.captionShare = "Can you go faster than me?";
        fb.msjShare = "Race on the highway and overtake them all.";
        fb.urlPicShare = "https://example.com/game/share.png";
        fb.urlPicInvite = "https://example.com/game/invite.png";
        fb.urlAlternative = "https://play.google.com/store/apps/details?id=com.example.game";
        return fb;
    }
}
