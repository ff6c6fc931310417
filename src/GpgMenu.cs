/*
 * Keeps game progress in step with Google Play Games. IniciarGPG activates the platform, and a
 * successful gpglogIn then pulls the best speed, packed car stats and cars-surpassed count from
 * leaderboards. Each value is compared with the one held in AppStruct: the larger one wins, either
 * saved locally through PlayerPrefs or posted back. Achievements grant coins once, when they flip
 * to unlocked. Every call checks Social.localUser.authenticated first and quietly does nothing
 * otherwise. Leaderboard results arrive in asynchronous callbacks that write AppStruct fields and,
 * when a game object exists, refresh the home screen.
 */
using GooglePlayGames;
using GooglePlayGames.BasicApi;
using GooglePlayGames.BasicApi.SavedGame;
using UnityEngine;
using UnityEngine.SocialPlatforms;
using UnityEngine.UI;

using GooglePlayGames.OurUtils;

using Text = UnityEngine.UI.Text;

/// <summary>
/// Administra servicios de Google Play Game 
///  </summary>
public class GpgMenu : MonoBehaviour {

    public int incrementalCount=5;
    static public int contador = 0;
    /// <summary>
    /// Set to this component in Start; the static methods below never read it.
    /// </summary>
    static GpgMenu Instance
    {
        get; set;
    }

    void Start()
    {
        Instance = this;
        
    }

    /// <summary>
    /// Must run before gpglogIn, because Activate makes Play Games the active Social platform that
    /// the Social calls and the PlayGamesPlatform casts below depend on.
    /// </summary>
    public static void IniciarGPG()
    {
        PlayGamesClientConfiguration config = new
           PlayGamesClientConfiguration.Builder()
           .Build();

        PlayGamesPlatform.InitializeInstance(config);
        PlayGamesPlatform.Activate();
    }

    public static bool gpgIsLog()
    {
        return Social.localUser.authenticated;
    }

    /// <summary>
    /// On success it starts several leaderboard reads; their callbacks finish later and in no fixed
    /// order, so GPG_VERIFICAR is set before that data has arrived.
    /// </summary>
    public static void gpglogIn()
    {       
        Social.localUser.Authenticate((bool success) =>
        {
            if (success)
            {
                AppStruct.Log("You've successfully logged in " + Social.Active + "  " + Social.localUser);
                gpgGetScore(AppStruct.GPG_ID_LEADERBOARD, false);
                gpgGetCarsStats();
                gpgGetCarsSuperados();

                // A value of -1 is read as unlock state not yet known; gpgCheckUnlockCars replaces
                // it with 0 or 1, so the check runs only until a result has been stored.
                if(AppStruct.unlockDamageCar == -1)
                {
                    gpgCheckUnlockCars();
                }


                AppStruct.GPG_VERIFICAR = true;


            }
            else
            {
                AppStruct.Log("Login failed for some reason " + Social.Active + "  " + Social.localUser);

            }
        });
        
    }

    /// <summary>
    /// Reads the unlock state first and returns if it is already unlocked, so the reward can only
    /// be granted on the transition from locked to unlocked.
    /// </summary>
    public static void gpgUnlockAchivement(string achievement, int puntos)
    {
        if (Social.localUser.authenticated)
        {
            bool estado = PlayGamesPlatform.Instance.GetAchievement(achievement).IsUnlocked;
            AppStruct.Log("Logro: " + achievement + " Completado: "+estado);
            if (estado)
                return;
            Social.ReportProgress(achievement, 100.0, (bool success) =>
            {

                if (success)
                {
                    // Checked again inside the callback, so coins, counters and the prize display
                    // are applied only when the achievement is now unlocked.
                    if (PlayGamesPlatform.Instance.GetAchievement(achievement).IsUnlocked && (!estado))
                    {
                        if(AppStruct.game.menu != null)
                        {
                            AppStruct.game.StartCoroutine(AppStruct.game.loadStringSShowBanner(false));
                        }
                        
                        // Adds puntos to both the car history total and the achievement coin
                        // total, and counts one more achievement reached.
                        AppStruct.historyCars += puntos;
                        AppStruct.logrosCoins += puntos;
                        AppStruct.numeroLogrosSuperados ++;

                        AppStruct.game.StartCoroutine(AppStruct.game.mostrarPremiosLogros(puntos));
                        AppStruct.Log("Logro desbloqueado Asingo Puntos" + puntos);
                    }
                }
                else
                {
                    AppStruct.Log("Logro NO desbloqueado: " + achievement);
                    AppStruct.Log("Logro NO desbloqueado: " + achievement);
                }
            });
        }
    }
    /// <summary>
    /// The callback logs the same message whether or not the increment succeeded.
    /// </summary>
    public static void gpgincrementalAchivement(string incremental, int puntos)
    {

        AppStruct.Log("Agregar incremento: " + incremental);


        if (Social.localUser.authenticated)
        {
            PlayGamesPlatform.Instance.IncrementAchievement(incremental, puntos, (bool success) =>
            {
                AppStruct.Log("Logro desbloqueado1: " + incremental);
            });
        }
    }

    public static void gpgPostSpeed(float speed)
    {
        if (Social.localUser.authenticated)
        {
            // The leaderboard stores whole numbers, so speed is kept with one decimal as tenths:
            // 87.36 becomes 873.6 and rounds to 874.
            long valor = (long)Mathf.Round(speed * 10f);
            Social.ReportScore(valor, AppStruct.GPG_ID_LEADERBOARD, (bool success) => {
                if (success)
                {
                    AppStruct.Log("Vel guardada");
                    // Passes true so the follow-up read updates only the rank; it does not compare
                    // and post again, which keeps this from looping.
                    gpgGetScore(AppStruct.GPG_ID_LEADERBOARD,true);

                }
                else
                {
                    AppStruct.Log("ERROR no guardo");
                }
            });
        }
    }
    public static void gpgPostCars(int cars)
    {
        if (Social.localUser.authenticated)
        {
            Social.ReportScore(cars, AppStruct.GPG_ID_LE_CARS, (bool success) => {
                if (success)
                {
                    AppStruct.Log("Cars Totales guardada");

                }
                else
                {
                    AppStruct.Log("ERROR no guardo Cars");
                }
            });
        }
    }

    public static void gpgPostStatsCars(long cars)
    {
        if (Social.localUser.authenticated)
        {
            Social.ReportScore(cars, AppStruct.GPG_ID_LE_STATS_CARS, (bool success) => {
                if (success)
                {
                    AppStruct.Log("Stats Cars guardada");

                }
                else
                {
                    AppStruct.Log("ERROR no guardo Cars");
                }
            });
        }
    }
    public static void gpgPostCarsCoins_DONT(long coins)
    {
        if (Social.localUser.authenticated)
        {
            Social.ReportScore(coins, AppStruct.GPG_ID_LE_CARS_COINS, (bool success) => {
                if (success)
                {
                    AppStruct.Log("Stats Cars COINS guardada Pos"+ AppStruct.Cars01_Pos + " COINS en GPG: "+AppStruct.historyCarsGPG+" Valor GAME: "+AppStruct.historyCars);

                }
                else
                {
                    AppStruct.Log("ERROR no guardo Cars");
                }
            });
        }
    }

    /// <summary>
    /// With updateRanking false it reconciles the best speed between server and device; with true
    /// it only refreshes the player's rank.
    /// </summary>
    public static void gpgGetScore(string leaderBoard,bool updateRanking)
    {
        
        AppStruct.Log("Consultando Velocidad en GPG VERSION 1.6");
        if (Social.localUser.authenticated)
        {

            // PlayerCentered with a row count of 1 fetches just the player's own entry;
            // PlayerScore is null when the player has no score yet, and then 0 is used.
            PlayGamesPlatform.Instance.LoadScores(leaderBoard, LeaderboardStart.PlayerCentered, 1, LeaderboardCollection.Public, LeaderboardTimeSpan.AllTime, (LeaderboardScoreData data) =>
            {
                if (!updateRanking) {
                    
                    // The formatted value is parsed as a float and then divided by 10 below,
                    // undoing the scaling in gpgPostSpeed: "874" gives 874, then 87.4.
                    AppStruct.besVelGPG = data.PlayerScore == null ? 0 : float.Parse(data.PlayerScore.formattedValue);
                    AppStruct.rankGPG = data.PlayerScore == null ? 0 : data.PlayerScore.rank;
                    AppStruct.Log("Tu posicion en el ranking global es: "+AppStruct.rankGPG+" en Game"+AppStruct.rankGPG);
                    AppStruct.Log("Valor actual de Vel en GPG: " + AppStruct.besVelGPG+"Valor final"+ (AppStruct.besVelGPG / 10f) + " valor del GAME: " + AppStruct.bestVel);
               
                    AppStruct.besVelGPG /= 10; 

                    // Ties go to the server value. With a remote 87.4 and a local 85.0, the local
                    // value becomes 87.4 and is saved; with a local 90.0, 90.0 is posted instead
                    // and stored as 900.
                    if (AppStruct.besVelGPG >= AppStruct.bestVel)
                    {

                        AppStruct.Log("Consulto las velocidades antes de actualizar home " + AppStruct.bestVel + "  " + AppStruct.besVelGPG);
                        AppStruct.bestVel = AppStruct.besVelGPG;
                        // Formatting with "0.0" and parsing back rounds to one decimal before
                        // saving, for example 87.46 becomes 87.5.
                        PlayerPrefs.SetFloat(AppStruct.VEL_MAX_KEY, float.Parse(AppStruct.bestVel.ToString("0.0")));
                    }
                    else
                    {
                        gpgPostSpeed(float.Parse(AppStruct.bestVel.ToString("0.0")));
                    }
                }
                else
                {
                    AppStruct.rankGPG = data.PlayerScore == null ? 0 : data.PlayerScore.rank;
                }
                // Runs on both branches whenever AppStruct.game is set, so the home screen shows
                // the new speed or rank.
                if (AppStruct.game) AppStruct.game.ActualizarHome();
            });


        }
    }

    public static void gpgGetCarsStats()
    {

        if (Social.localUser.authenticated)
        {

            PlayGamesPlatform.Instance.LoadScores(AppStruct.GPG_ID_LE_STATS_CARS, LeaderboardStart.PlayerCentered, 1, LeaderboardCollection.Public, LeaderboardTimeSpan.AllTime, (LeaderboardScoreData data) =>
            {
                // The score is left-padded with zeros to the length of carsPlayerOn: with a length
                // of 8, "101" becomes "00000101". An empty score becomes all zeros before
                // longToBool reads CADENA.
                AppStruct.CADENA = (data.PlayerScore == null ? "" : data.PlayerScore.formattedValue).PadLeft(AppStruct.carsPlayerOn.Length, '0');
                AppStruct.Log("Valor actual de Cars Stats en GPG: " + AppStruct.CADENA + "en GPG VERSION 1.6");
                AppStruct.longToBool();
               
            });

        }
    }

    public static void gpgGetCarsSuperados()
    {
        
        if (Social.localUser.authenticated)
        {


            PlayGamesPlatform.Instance.LoadScores(AppStruct.GPG_ID_LE_CARS, LeaderboardStart.PlayerCentered, 1, LeaderboardCollection.Public, LeaderboardTimeSpan.AllTime, (LeaderboardScoreData data) =>
            {
                // AllowThousands lets the parse accept the current culture's group separators in
                // the formatted score, so under comma grouping "1,250" gives 1250; a missing score
                // counts as 0.
                AppStruct.historyAllCarsGPG = int.Parse(data.PlayerScore == null ? "0" : data.PlayerScore.formattedValue, System.Globalization.NumberStyles.AllowThousands);
                AppStruct.Log("Valor actual de CARS en GPG: " + AppStruct.historyAllCarsGPG + " Valor GAME: " + AppStruct.historyAllCars + "en GPG VERSION 1.6");

                // A server value of 0 is treated as no record, and nothing is changed or posted.
                // Otherwise the larger of the two counts wins: the server value is saved locally,
                // or the local value is posted.
                if(AppStruct.historyAllCarsGPG > 0)
                {
                    //hay un registro en GPG
                    if (AppStruct.historyAllCarsGPG > AppStruct.historyAllCars)
                    {
                        AppStruct.historyAllCars = AppStruct.historyAllCarsGPG;
                        PlayerPrefs.SetInt(AppStruct.HISTORY_ALL_CARS_KEY, AppStruct.historyAllCars);
                    }
                    else if(AppStruct.historyAllCarsGPG < AppStruct.historyAllCars)
                    {
                        //el registro Local es mayor y debo enviarlo a gpg
                        gpgPostCars(AppStruct.historyAllCars);
                    }
                }
                

            });

        }
    }
    public static void gpgGetCarsCoins()
    {

        
        if (Social.localUser.authenticated)
        {
            PlayGamesPlatform.Instance.LoadScores(AppStruct.GPG_ID_LE_CARS_COINS, LeaderboardStart.PlayerCentered, 1, LeaderboardCollection.Public, LeaderboardTimeSpan.AllTime, (LeaderboardScoreData data) =>
            {
                    // Passes null when there is no score, leaving it to getCoisGPG to handle the
                    // missing value.
                    AppStruct.getCoisGPG(data.PlayerScore == null ? null : data.PlayerScore.formattedValue);                                    
                AppStruct.Log("Valor actual de POS: " + AppStruct.Cars01_Pos + " COINS en GPG: " + AppStruct.historyCarsGPG + " Valor GAME: " + AppStruct.historyCars);
                
            });


        }
    }

    public static void gpgCheckUnlockCars()
    {
        if (Social.localUser.authenticated)
        {
            // Maps each achievement's unlocked state to 1 or 0, so unlockDamageCar is no longer -1
            // after this runs while authenticated.
            AppStruct.unlockDamageCar = PlayGamesPlatform.Instance.GetAchievement(AppStruct.ID_UNLOCK_DAMAGE_CAR).IsUnlocked ? 1 : 0;
            AppStruct.unlockPaceCar = PlayGamesPlatform.Instance.GetAchievement(AppStruct.ID_UNLOCK_PACE_CAR).IsUnlocked ? 1 : 0;
            AppStruct.saveKey(AppStruct.UNLOCK_DAMAGE_CAR_KEY, true, AppStruct.unlockDamageCar);
            AppStruct.saveKey(AppStruct.UNLOCK_PACE_CAR_KEY, true, AppStruct.unlockPaceCar);
            AppStruct.Log("Consulte estado UlockCars: Damage: " + AppStruct.unlockDamageCar + " Pace car:" + AppStruct.unlockPaceCar);

        }
    }
    public static void gpgShowLeaderboard(string Leaderboard)
    {
        if (Social.localUser.authenticated)
        {

            // A null id opens the list of all leaderboards; otherwise the active platform is cast
            // to PlayGamesPlatform to open one board by id, which needs Play Games to be active.
            if (Leaderboard != null) {
                PlayGamesPlatform platform = (PlayGamesPlatform)Social.Active;
                platform.ShowLeaderboardUI(Leaderboard);
            }
            else {
                Social.ShowLeaderboardUI();
            }
                
        }
    }
    
    public static void gpgShowAchivement()
    {
        if (Social.localUser.authenticated)
        {
            Social.ShowAchievementsUI();
        }
    }

    public static void gpgLogOut()
    {
        if (Social.localUser.authenticated) {
           PlayGamesPlatform platform = (PlayGamesPlatform)Social.Active;
           platform.SignOut();
        }
           
    }
}
