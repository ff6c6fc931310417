/*
 * Scrolls the road and manages the race session. Two track pieces, a and b, move down each frame
 * at AppStruct.vel*exp. When one drops to -192, it is replaced by the next piece placed 192 above
 * the other, so the pair loops endlessly. Start registers this instance as AppStruct.game, which
 * Cars and other code use to reach the player, HUD and menu. Start also prepares the menu, ads and
 * the first tracks. startGame and gameOver toggle AppStruct flags and launch the spawner, player
 * and speed-achievement coroutines. Other methods show achievement rewards, localized menu text
 * and banners, plus debug actions.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using Stores;

public class DesplazarPista : MonoBehaviour
{
    public Transform tracks;
    public PlayerCar player;
    public Stats stats;    
    public AudioSource sonidoAdelantar;
    public Menu menu;
    public GameObject speedHud;
    public Text VelocidadTexto;
    public Text ultimaVelText;
    public GameObject premioLogros;
    public GameObject flechitas;
    public Text copitas;
    public GameObject logBase;
    public GameObject debug;
    public Text log;
    public AudioSource button;
    public GameObject reset;

    private Vector3 v = new Vector3();
    /// <summary>
    /// Last randomly chosen piece, so the same one is never picked twice in a row.
    /// </summary>
    private Transform ultimoTrack;
    /// <summary>
    /// a and b are the two pieces currently on screen. Whichever falls off is replaced.
    /// </summary>
    private Transform a;
    private Transform b;
    private float translation;
    /// <summary>
    /// While the race runs, this is the index of the next scripted piece. Afterwards it counts
    /// random pieces until valorVuelta.
    /// </summary>
    private int vuelta = 0;
    private Vector3 vA;
    private Vector3 vB;
    private Transform t;    
    private Transform argboles;
    private Transform objetos;
    /// <summary>
    /// Counts decorations. Billboards are possible only every 4th call and booths every 2nd.
    /// </summary>
    private int contador = 0;

    void Start()
    {        
        // Assigned first, because code reached from here and from Cars reads AppStruct.game.
        AppStruct.game = this;

        if (AppStruct.firstTime)
        {
            StartCoroutine(AppStruct.checkItems());
            // Flipping the flag makes this branch run only on the first load.
            AppStruct.firstTime = !AppStruct.firstTime;
            copitas.text = AppStruct.historyCars + "";
            Screen.sleepTimeout = 300;
        }
        else
        {
            menu.StartMenu();
            AppStruct.Log("Pase Menu.Start");
            AppStruct.logroAutosTester();
        }
        AppStruct.Log("Pase carga 1");

        if (AppStruct.analyticG)
            AppStruct.analyticG.LogScreen(AppStruct.SCREEN_HOME);

        AppStruct.Log("Pase analytic");

        // A banner is requested only after adMobBannerCount reaches its maximum, and the count
        // then restarts.
        if (AppStruct.adMobBannerCount >= AppStruct.adMobBannerCountMax)
        {
            AppStruct.adMobBannerCount = 0;
            AppStruct.requestBanner();
        }
        AppStruct.Log("Pase admob");
        player.setCar();
        AppStruct.Log("Pase set Car");
        // The first piece also becomes ultimoTrack, so the next random pick differs from it.
        ultimoTrack = a = nextTrack();
        a.localPosition = new Vector3(a.localPosition.x, 0, a.localPosition.z);

        b = nextTrack();
        AppStruct.Log("Pase nextrack");
        ActualizarHome();
        AppStruct.requestIntersticialReward();
        AppStruct.requestIntersticial();
        AppStruct.Log("termine rutina start.Desplazar");
    }

    public void ActualizarHome()
    {
        // Speeds are divided by MpH and shown with one decimal. The rank label shows "-" when
        // there is no positive rank.
        VelocidadTexto.text = (AppStruct.bestVel / AppStruct.MpH).ToString("0.0");
        ultimaVelText.text = (AppStruct.ultimaVel / AppStruct.MpH).ToString("0.0");

        AppStruct.Log("Ranking Gpg vale: " + AppStruct.rankGPG);
        if (AppStruct.textSelect != null)
        {
            if (AppStruct.rankGPG > 0)
                AppStruct.game.menu.rankingGPG.text = AppStruct.textSelect[0] + AppStruct.rankGPG;
            else
                AppStruct.game.menu.rankingGPG.text = AppStruct.textSelect[0] + "-";
        }
    }
    // Update is called once per frame
    void Update()
    {      
        // Both pieces move by the same amount, which keeps their 192-unit spacing.
        translation = Time.deltaTime * AppStruct.vel * AppStruct.exp;
        vA.Set(a.localPosition.x, a.localPosition.y - translation, a.localPosition.z);
        a.localPosition = vA;
        vB.Set(b.localPosition.x, b.localPosition.y - translation, b.localPosition.z);
        b.localPosition = vB;

        //	Cuando el track desaparece por la parte inferior de la pantalla, se vuelve a enviar arriba para continuar en un bucle
        if (a.localPosition.y <= -192)
        {
            a.gameObject.SetActive(false);
            // With true, the old piece's billboard and one booth are turned off and its trees back
            // on, before the new piece rolls fresh decorations.
            gestionrObjetos(a, true);
            a = nextTrack();
            gestionrObjetos(a, false);
            a.localPosition = new Vector3(a.localPosition.x, b.localPosition.y + 192, a.localPosition.z);
        }
        else if (b.localPosition.y <= -192)
        {
            b.gameObject.SetActive(false);
            gestionrObjetos(b, true);
            b = nextTrack();
            gestionrObjetos(b, false);
            b.localPosition = new Vector3(b.localPosition.x, a.localPosition.y + 192, b.localPosition.z);
        }
    }

    /*Se inicia el juego ------------------------------------------------------------------------------------------------------------------------*/
    public void startGame()
    {
        // The order matters. StopAllCoroutines ends banner, reward or speed coroutines from the
        // previous session before the new ones start below.
        AppStruct.hideBanner();
        AppStruct.tempRace++;
        AppStruct.historyRace++;
        AppStruct.logroCarreras();
        AppStruct.logroAutosSelec();
        AppStruct.iniciar = true;
        reset.SetActive(true);
        AppStruct.velMax = AppStruct.velMaxFinal;
        vuelta = 0;
        StopAllCoroutines();
        GetComponent<Velocidad>().enabled = true;
        StartCoroutine(logroVelocida());
        StartCoroutine(GetComponent<SpawnCars>().spawn());
        StartCoroutine(player.posPlayer());
        speedHud.SetActive(true);
        flechitas.SetActive(true);
        if (AppStruct.analyticG)
            AppStruct.analyticG.LogEvent(AppStruct.CATEGORIA_JUEGO, "Comenzar Carrera", "Carrera", AppStruct.historyRace);
    }

    /*Se termina el juego ------------------------------------------------------------------------------------------------------------------------*/
    public void gameOver()
    {
        // Only sets flags. With iniciar false, nextTrack stops serving scripted pieces.
        AppStruct.gameOver = true;
        AppStruct.iniciar = false;

    }

    /// <summary>
    /// While the race runs and scripted pieces (group 0) remain, returns them in order. Otherwise
    /// it returns a random group 1 piece different from ultimoTrack, flipped with a 50% chance. The
    /// counter resets to 0 once its old value exceeds valorVuelta. For example, with 3 scripted
    /// pieces and valorVuelta 10, the scripted run replays after about twelve pieces.
    /// </summary>
    Transform nextTrack()
    {
        if (tracks.GetChild(0).childCount > vuelta && AppStruct.iniciar)
        {
            t = tracks.GetChild(0).GetChild(vuelta++);
            t.gameObject.SetActive(true);
            return t;
        }
        
        Transform r;
        do
        {
           r = ultimoTrack;
           t = tracks.GetChild(1).GetChild(UnityEngine.Random.Range(0, tracks.GetChild(1).childCount));
        } while (r == t);
        
        t.gameObject.SetActive(true);
        if (vuelta++ > AppStruct.valorVuelta)
            vuelta = 0;
        t.GetComponent<SpriteRenderer>().flipX = (UnityEngine.Random.Range(0, 10) < 5);
        ultimoTrack = t;
        return t;
    }


    /// <summary>
    /// Track child 0 holds a billboard (child 0) and booths (children 1 and 2), and child 1 holds
    /// the trees. Pieces with no decoration children are skipped.
    /// </summary>
    void gestionrObjetos(Transform t, bool apagar)
    {
        if (t.GetChild(0).childCount == 0)
            return;
        argboles = t.GetChild(1);

        ++contador;

        t.GetChild(0).GetChild(0).gameObject.SetActive(UnityEngine.Random.Range(0, 100) < AppStruct.probavilidadCarteles &&  !apagar && contador%4 == 0);
        // Random.Range(1,3) picks booth 1 or 2.
        t.GetChild(0).GetChild(UnityEngine.Random.Range(1,3)).gameObject.SetActive(UnityEngine.Random.Range(0, 100) < AppStruct.probavilidadGaritas && !apagar && contador % 2 == 0);
              
        foreach (Transform arbol in argboles)
        {
            if(!apagar)
                arbol.gameObject.SetActive((UnityEngine.Random.Range(0, 100) < AppStruct.probavilidadArboles));
            else
                arbol.gameObject.SetActive(apagar);
        }        
    }

    public void restart()
    {
        // Post-increment means the first race, then every numMaxRaceGPG_Ranking-th race, fetches
        // the leaderboard score.
        if (AppStruct.numRaceGPG_Ranking++ % AppStruct.numMaxRaceGPG_Ranking == 0)
        {
            GpgMenu.gpgGetScore(AppStruct.GPG_ID_LEADERBOARD, true);
        }

        // Pre-increment: with a maximum of 3, the interstitial shows on the third restart.
        if (++AppStruct.adMobInterCount >= AppStruct.adMobInterCountMax)
        {
            AppStruct.showIntersticial();
            AppStruct.adMobInterCount = 0;
        }
        AppStruct.finalizarPartida();
    }

    public void usarCoins()
    {
        AppStruct.respSonido(button, 1.3f);
        AppStruct.useCoins = true;
        // Stores the incremented continue count under CONTINUE_KEY.
        AppStruct.saveKey(AppStruct.CONTINUE_KEY, false, ++AppStruct.historyContinues);
        if (AppStruct.analyticG)
            AppStruct.analyticG.LogEvent(AppStruct.CATEGORIA_JUEGO, "Usar Mondedas: " + AppStruct.continuar, "Continuar", AppStruct.historyCars);
        AppStruct.logroContinues();
    }

    /// <summary>
    /// After the intro animation, checks every 0.1 s. When the speed is within 5 above a multiple
    /// of 50, it reports that multiple, so 153 reports 150. It can report the same value on several
    /// checks.
    /// </summary>
    IEnumerator logroVelocida()
    {
       ultimaVelText.GetComponent<Animator>().enabled = true;
       yield return new WaitForSeconds(0.3f);
       ultimaVelText.alignment = TextAnchor.MiddleLeft;
        yield return new WaitForSeconds(2);        
        flechitas.SetActive(false);
        while (true)
        {
            yield return new WaitForSeconds(0.1f);
            if (AppStruct.vel % 50 < 5)
            {
                AppStruct.logroVelAlcanzada((int)(AppStruct.vel - AppStruct.vel % 50));
            }

        }
    }

    /// <summary>
    /// Waits for coin adding and any other reward display, then claims asignacionPuntosPorLogros as
    /// a lock. The totals are reset before the animation, so achievements that arrive meanwhile
    /// collect for the next run.
    /// </summary>
    public IEnumerator mostrarPremiosLogros(int premio)
    {
        while (AppStruct.AgregandoCopitas)
        {
            yield return new WaitForSeconds(0.1f);
        }

        while (AppStruct.asignacionPuntosPorLogros)
        {
            yield return new WaitForSeconds(0.1f);
        }

        if (!AppStruct.asignacionPuntosPorLogros && AppStruct.logrosCoins > 0)
        {
            AppStruct.asignacionPuntosPorLogros = true;
            while (menu == null)
            {
                yield return new WaitForSeconds(0.5f);
            }

            if (menu.gameObject.activeSelf)
            {
                premioLogros.SetActive(true);
                AppStruct.game.premioLogros.GetComponent<Animator>().runtimeAnimatorController = Resources.Load("Animator/premioLogrosIn") as RuntimeAnimatorController;
                premioLogros.transform.GetChild(0).GetChild(0).GetComponent<Text>().text = AppStruct.logrosCoins + "";
                premioLogros.transform.GetChild(0).GetChild(1).GetComponent<Text>().text = AppStruct.numeroLogrosSuperados + "";
                     
                AppStruct.numeroLogrosSuperados = 0;
                int coins = AppStruct.logrosCoins;
                AppStruct.logrosCoins = 0;                
                AppStruct.game.premioLogros.GetComponent<Image>().fillAmount = 1;                
                yield return StartCoroutine(menu.AgregarCopitas(0, coins, true));                
                AppStruct.game.premioLogros.GetComponent<Image>().fillAmount = 0;                

                yield return new WaitForSeconds(1);
                AppStruct.game.premioLogros.GetComponent<Animator>().runtimeAnimatorController = Resources.Load("Animator/premioLogrosOut") as RuntimeAnimatorController;
                
                yield return new WaitForSeconds(2);
                premioLogros.SetActive(false);
                AppStruct.asignacionPuntosPorLogros = false;
            }
        }
    }

    


    /// <summary>
    /// With true, waits for localized strings, fills menu labels 0–6, waits for reward panels, and
    /// shows the banner only if no hide-call is pending (esperandoLogro 0). With false, it hides
    /// the banner. If another call is waiting (1), it sets -1 so that call skips showing the banner
    /// and ends by setting 0; this call then proceeds.
    /// </summary>
    public IEnumerator loadStringSShowBanner(bool stringLoad)
    {
        if(stringLoad)
        {
            while (AppStruct.textSelect == null)
            {
                AppStruct.Log("String null");   
                yield return new WaitForSeconds(0.02f);
            }

            if (AppStruct.rankGPG > 0)
                AppStruct.game.menu.rankingGPG.text = AppStruct.textSelect[0] + AppStruct.rankGPG;
            else
                AppStruct.game.menu.rankingGPG.text = AppStruct.textSelect[0] + "-";

            AppStruct.game.menu.textLast.text = AppStruct.textSelect[1];
            AppStruct.game.menu.textBest.text = AppStruct.textSelect[2];
            AppStruct.game.menu.textSelectCar.text = AppStruct.textSelect[3];
            AppStruct.game.menu.textSpeed.text = AppStruct.textSelect[4];
            AppStruct.game.menu.textAcel.text = AppStruct.textSelect[5];
            AppStruct.game.menu.textHandling.text = AppStruct.textSelect[6];                       


            while (AppStruct.asignacionPuntosPorLogros)
                yield return new WaitForSeconds(1);

            if (AppStruct.esperandoLogro == 0)
                AppStruct.showBanner();
        }else
        {
            AppStruct.hideBanner();
            if (AppStruct.esperandoLogro == 1)
                AppStruct.esperandoLogro = -1;
            while (AppStruct.esperandoLogro == -1)
                yield return new WaitForSeconds(0.1f);
            AppStruct.esperandoLogro = 1;
            yield return new WaitForSeconds(2f);
            while (AppStruct.game.premioLogros.activeSelf || AppStruct.game.menu.shopPopUp.activeSelf)
                yield return new WaitForSeconds(0.1f);
            // Shows the banner only outside a race and only if no newer call cancelled it.
            if(!AppStruct.iniciar && AppStruct.esperandoLogro != -1)
                AppStruct.showBanner();
            AppStruct.esperandoLogro = 0;
        }

    }

    public void agregarCoins()
    {
        // Adds 1000 directly to the coin total and refreshes the home screen, counter and shop.
        AppStruct.historyCars += 1000;
        ActualizarHome();
        copitas.text = AppStruct.historyCars + "";
        menu.actualizarShop(AppStruct.selectCar);
    }

    /// <summary>
    /// Simulates an unlocked achievement worth 100 coins through the normal reward path.
    /// </summary>
    public void forceLogro()
    {
        int premio = 100;
        AppStruct.historyCars += premio;
        AppStruct.logrosCoins += premio;
        AppStruct.numeroLogrosSuperados++;
        AppStruct.game.StartCoroutine(AppStruct.game.mostrarPremiosLogros(premio));

        if (AppStruct.game.menu != null && AppStruct.game.menu.gameObject.activeSelf)
            AppStruct.game.StartCoroutine(loadStringSShowBanner(false));
        AppStruct.Log("Logro desbloqueado Asingo Puntos" + 100);
    }

    public void forceGameOver()
    {
        StartCoroutine(player.gameOverThred(new Cars()));
    }

    /// <summary>
    /// Toggles the log panel. Opening it also starts AppStruct.logCorrutine.
    /// </summary>
    public void showLog()
    {
        if (logBase.activeSelf)
            logBase.SetActive(false);
        else
        {
            logBase.SetActive(true);
            StartCoroutine(AppStruct.logCorrutine());
        }
    }

    public void GodMode()
    {
        // Toggles the global godMode flag.
        AppStruct.godMode = !AppStruct.godMode;
    }

    public void hideDebug()
    {
        debug.SetActive(false);
    }
}
