/*
 * Holds the game's shared settings, car tables and save state as static fields, and moves that
 * state between PlayerPrefs, Google Play Games, analytics and AdMob. At start-up loadData fills
 * the statics from PlayerPrefs, forces the three free cars on and counts one more session. During
 * and after a race, finalizarPartida, newRecord and the logro methods check counters and unlock
 * achievements through GpgMenu. The owned-car array carsPlayerOn is the one structure that
 * loadData, savePlayerBuyCar, stringToLong and longToBool all read or write. The ad wrappers check
 * noAds first and keep request flags so a request is not sent twice before a show.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using UnityEngine.SceneManagement;
using GooglePlayGames;

using GoogleMobileAds;
using GoogleMobileAds.Api;
using GoogleMobileAds.Common;


/// <summary>
/// All state here is static, so values persist across scene loads within a run but return to these
/// initial values on a new launch unless loadData reads them back from PlayerPrefs.
/// </summary>
public class AppStruct : MonoBehaviour {



	/// <summary>
	/// Points at textSpanish or textEnglish once loadData has run; before that it is null, so UI
	/// text must not be read earlier.
	/// </summary>
	public static string[] textSelect;
	/// <summary>
	/// Indexed in parallel with textSpanish: both hold ten entries, and a given index must mean the
	/// same label in both.
	/// </summary>
	public static string[] textEnglish = { "WORLD RANKING # ","LAST","BEST","SELECT CAR","Speed","Aceleration","Handling","UNLOCK",
		"Continue?","Rate us!"};
	public static string[] textSpanish = { "RANKING MUNDIAL # ","ÚLTIMA","MEJOR","SELECCIONAR","Velocidad","Aceleración","Manejo","DESBLOQUEAR",
		"Continuar?","Calificanos!"};

	public static string version = "0.9.5";

	// IDs de Google Play Games
	public static string GPG_ID_LEADERBOARD = "LEADERBOARD_SPEED_ID";
	public static string GPG_ID_LE_CARS = "LEADERBOARD_CARS_ID";
	public static string GPG_ID_LE_STATS_CARS = "LEADERBOARD_STATS_CARS_ID";
	public static string GPG_ID_LE_CARS_COINS = "LEADERBOARD_CARS_COINS_ID";
	public static string ID_UNLOCK_DAMAGE_CAR = "ACHIEVEMENT_ID_REACH_ANOTHER_LEVEL";
	public static string ID_UNLOCK_PACE_CAR = "ACHIEVEMENT_ID_NEVER_GIVE_UP";


	// Categorías de GA
	public static string CATEGORIA_JUEGO = "Juego";
	public static string CATEGORIA_SOCIAL = "Social";
	public static string CATEGORIA_SHOP = "Shop";
	public static string CATEGORIA_ADMOB = "Admob";

	// Pantalla de GA
	public static string SCREEN_HOME = "Home";
	public static string SCREEN_SHOP = "Shop";
	public static string SCREEN_RACE = "RACE";


	public static bool musicOn = true;
	public static bool vibracion = true;

	public static GoogleAnalyticsV4 analyticG;

	public static string log = "Log1:\n";
    /// <summary>
    /// Read once, when the static fields are initialised, and used by loadData to pick the text
    /// table.
    /// </summary>
    public static SystemLanguage lenguaje = Application.systemLanguage;

	private static AppStruct _instance;
	private static int velTemp;

	/// <summary>
	/// The car tables here and below are parallel arrays of sixteen entries, all indexed by the
	/// same car number used for selectCar and carsPlayerOn; adding a car means extending every one
	/// of them and carsDriving.
	/// </summary>
	public static string[] nameCars = { "EMS", "Beagle", "Carspeed", "Tota", "Robert", "Silver Team",
										"Bimotor", "Bravo", "Colors", "Gitano", "Willie", "Black", "Rosso",
										"Macboro", "Damage", "Pace Car" };

	public static string[] carsID = { "01", "02", "03", "04", "05", "06", "07", "08",
									  "09", "10", "11", "12", "13", "14", "15", "16"
									};

    public static float[] carsSpeed = { 0.6f, 0.7f, 0.6f, 0.7f, 0.7f, 0.7f, 0.8f, 0.9f,
                                        0.8f, 0.8f, 1.0f, 0.9f, 0.9f, 1.0f,0.025f,0.5f
                                      };

    public static float[] carsAcc = {   0.7f, 0.6f, 0.6f, 0.8f, 0.9f, 0.7f, 0.7f, 0.8f,
                                        0.8f, 0.9f, 0.9f, 0.9f, 1.0f, 0.8f, 0.05f,0.55f
                                    };

    public static float[] carsHand = {  0.6f, 0.6f, 0.7f, 0.7f, 0.6f, 0.8f, 0.7f, 0.8f,
                                        0.9f, 0.8f, 0.9f, 1.0f, 0.9f, 1.0f, 0.3f,0.35f
                                    };

    public static float[] carsPitch = { 0.9f, 0.9f, 0.9f, 0.95f, 0.95f, 0.95f, 0.95f, 1f,
                                        1f,1f,1.05f,1.05f,1.05f,1.05f,0.8f,0.5f
                                      };
    public static float[] carsPrice = {  0f,0f,0f, 0.99f,0.99f,0.99f,0.99f,1.29f,
										 1.29f,1.29f,1.49f,1.49f,1.49f,1.49f,1.49f,1.49f
									  };
	public static int[] carsCoins  = {  0,0,0, 1000,2000,1500,1500,6000,
										 7000,5000,12000,11000,15000,15000,20000,20000
									  };
	/// <summary>
	/// These two indexes are also written as the literals 14 and 15 in logroAutosSelec, so changing
	/// them here alone would split the two.
	/// </summary>
	public static int indexSpecialDamagedCar = 14;
	public static int indexSpecialPaceCar = 15;

    public static bool installGame = true;
    public static bool godMode = false;
    public static EstadoJuego estadoJuego = EstadoJuego.normal;
    public static bool firstTime = true;

	public static bool editor = true;
	public static DesplazarPista game;
    public static float ultimaVel = 0.0f;
    public static int tempRace = 0;
	public static string medidaVel = "";
	public static int muertes = 0;
    /// <summary>
    /// ultimo carro controlado
    /// </summary>
	public static int ultimoCar = -1;

    public static IAPManager IAPManagerInstance;
    /// <summary>
    /// inicio del carro con respecto a la pista
    /// </summary>
    public static float direccionPlayer = 1.7f;

    public static int selectCar = 0;
    public static int historyRace = 0;
    public static int historyCars = 0;
    public static int historyAllCars = 0;
    public static int historyAllCarsGPG = -1;
    public static int historyCarsGPG = -1;
    public static int historyRecords = 0;
    public static int historySessions = 0;
    /// <summary>
    /// autos pasados en la carrera actual
    /// </summary>
    public static int carsPasadosCarrera = 0;
    public static float bestVel = 0.0f;
    public static bool newSpeedRecord = false;

    public static bool soundOn = true;
    public static float MpH = 1.0f;

    /// <summary>
    /// Array de carros del player
    /// </summary>
    public static bool[] carsPlayerOn = new bool[carsID.Length];

    /// <summary>
    /// BOOLEANO PARA SABER SI YA VERIFICO SI DEBE GUARDAR LOS AUTOS COMPRADOS
    /// </summary>
    public static bool GPG_VERIFICAR = true;
    /// <summary>
    /// ALMACENA LA VEL ALMACENADA POR GPG
    /// </summary>
    public static float besVelGPG = -1.0f;

    public static bool useCoins = false;
    /// <summary>
    /// CONTADOR PARA ENVIAR CONTINUAR MENSAJE
    /// </summary>
	public static int continuar = 50;
    /// <summary>
    /// CADENA DE CARROS Q VIENE DEL GPG
    /// </summary>
    public static string CADENA = "";

    /// <summary>
    /// Numero de veces que el player ha utilizado continuar
    /// </summary>
    public static int historyContinues = 0;

	/// <summary>
	/// One character per car, '1' once that car has been driven; carsToString writes into it by car
	/// index, so it must stay as long as the car tables.
	/// </summary>
	private static string carsDriving = "0000000000000000";
    /// <summary>
    /// Highest driven-car count seen in this run; it starts at zero on each launch and only grows.
    /// </summary>
    static int contadorCarsDriving = 0;

    public static int unlockPaceCar = -1;
    public static int unlockDamageCar = -1;

    /// <summary>
    /// INFORMACION QUE CONTIENE COINS Y CARROS DESBLOQUEADOS EN EL GPG
    /// </summary>
    public static int Cars01_Pos = 100000;
    /// <summary>
    /// informacion de carros desbloqueados en el GPG
    /// </summary>
    public static int Cars02_Coins = 0;

    public static int rankGPG = 0;
    public static int logrosCoins = 0;

    public static int numRaceGPG_Ranking = 0;
    public static int numMaxRaceGPG_Ranking = 3;

    public static int numeroLogrosSuperados = 0;

    /// <summary>
    /// ASIGNACION DE MONEDAS POR LOS LOGROS PLATINUM
    /// </summary>
    public static bool asignacionPuntosPorLogros = false;
    /// <summary>
    /// BANDERA PARA SABER QUE EL JUAGDOR ESTA AGREGANDO MONEDAS DE LOS LOGROS
    /// </summary>
    public static bool AgregandoCopitas = false;
    /// <summary>
    /// ponesa a true cuando se esta esperando la adquision de una copita
    /// </summary>
    public static int esperandoLogro = 0;
    /// <summary>
    /// CONTIENE LOS PUNTOS DE CADA LOGRO
    /// </summary>
    static int logrosPuntosAmateur = 100;
    static int logrosPuntosPro = 250;
    static int logrosPuntosAce = 500;
    static int logrosPuntosLegend = 1000;
    static int logrosPuntosOther = 200;

    public static int COINS10 = 10000;
    public static int COINS25 = 25000;

	public static int lifeCars = 140;
	public static float velMinEnemigo = 0.6f;
	public static float velMaximaEnemigo = 0.7f;

	public static float exp = 1.6f;
    /// <summary>
    /// MEDIDAS DE VELOCIDAD
    /// </summary>
	public static float vel = 100.0f;
	public static float velMin = 100.0f;
	public static float velMaxFinal = 300.0f;
	public static float velMax = 300.0f;
	public static float coeficienteVel = 0.0f;

    /// <summary>
    /// variables para la velocidad dinamica de carros enemigos
    /// </summary>
    public static float velMinCambioVelCars = 0.4f;
    public static float velMaxCambioVelCars = 0.6f;
    public static int probabilidadMaxCambioVelCars = 2;
    public static int maxAutosVelDinamica = 1;
    public static int autosVelDinamica = 0;
    /// <summary>
    /// probabilidad de que un carro cruce de acera
    /// </summary>
    public static int autosCruzando = 30;
    /// <summary>
    /// velocidad al cruzar de acera
    /// </summary>
    public static float velCruzar = 0.3f;

    /// <summary>
    /// auto accidentado
    /// </summary>
    public static int autosRoto = 1;

	public static int pasarAuto = 5;
	public static int valorVuelta = 20;


	public static int probavilidadCarteles = 5;
	public static int probavilidadGaritas = 8;
	public static int probavilidadArboles  = 50;


	// Variables de configuración de App

	// Navaja de suiza 
	// ================================================
	public static bool noAds = false;
	public static bool rate = false;

	static GoogleMobileAdsDemoScript admob = new GoogleMobileAdsDemoScript();

	//variables para activar o desactivar tipo de banner 
	public static bool adMoInterReward = true;
	public static int adMoInterRewardPremio = 0;
	static bool requestVideoReward = false;

	//variables para saber estado de la CopaMundulFormulaUno
	public static EstadoVerVideo verVideo = EstadoVerVideo.Disponible;
	public static int maxRaceVideoHome = 4;
	public static int recompensa = 100;
	public static int rateRrecompensa = 100;

	// Intersicial 
	// =========================================================
	public static bool adMobInter = true;
	static bool IntersticialRequest = false;
	public static int adMobInterCount = 0;
	public static int adMobInterCountMax = 3;

	//BANNER
	// =========================================================
	public static bool adMobBanners = true;
	public static int adMobBannerCountMax = 5;
	/// <summary>
	/// Field initialisers run in textual order, so adMobBannerCountMax must stay declared above
	/// this line for the count to start at 5.
	/// </summary>
	public static int adMobBannerCount = adMobBannerCountMax;
	// ================================================
	//FIN:Navaja de suiza 




	/// <summary>
	///	iniciar carrera 
	/// </summary>
	public static bool iniciar = false;
	public static bool gameOver = false;

	public static void Iniciar(){
		Debug.Log("INICIE APP STRE");

	}




    //GPG
    public static void gpglogIn()
    {
        // The analytics event is logged right after the login call returns, whatever the login's
        // outcome.
        GpgMenu.gpglogIn();

        // A Unity object tests false when it is null or destroyed, so no event is sent until an
        // analytics component has been assigned.
        if (analyticG)
        {
            analyticG.LogEvent(AppStruct.CATEGORIA_SOCIAL,
                "Log In-Google Play Games",
                "Google Play Games",
                1);
        }

    }



    //FIN:GPG





	/// CONTIENE EL NOMBRE DE LAS KEYS GUARDADAS EN PLAYER PREFS
	// ================================================
	public static string NO_ADS_KEY = "noAds";
	public static string SOUND_KEY = "sound";
	public static string HISTORY_RACES_KEY = "HistoryRace";

    public static string HISTORY_CARS_KEY = "HistoryCars";
    public static string HISTORY_ALL_CARS_KEY = "HistoryAllCars";
	public static string CARS_PLAYERS_KEY = "CarsPlayer_";
	public static string MPH_KMH_KEY = "Mph";
    public static string CAR_SELECT_KEY = "SelectCar";
    public static string VEL_MAX_KEY = "VelMax";
    public static string LAST_VEL_MAX_KEY = "LastVelMax";
    public static string RECORDS_KEY = "HistoryRecords";
    public static string SESSIONS_KEY = "HistorySessions";

    public static string CONTINUE_KEY = "HistoryContinues";
    public static string CARS_DRIVING_KEY = "CarsDriving";
    public static string RATE_KEY = "Rate";

    public static string UNLOCK_PACE_CAR_KEY = "unlockPaceCar";
    public static string UNLOCK_DAMAGE_CAR_KEY = "unlockDamageCar";
	// ================================================

	public static void loadData(){

		// Any system language other than Spanish falls back to English.
		if(lenguaje == SystemLanguage.Spanish){ textSelect = textSpanish; }
		else 								  { textSelect = textEnglish; }

        bestVel = PlayerPrefs.GetFloat(VEL_MAX_KEY,0);
        historyCars = PlayerPrefs.GetInt(HISTORY_CARS_KEY, 0);
        historyAllCars = PlayerPrefs.GetInt(HISTORY_ALL_CARS_KEY, 0);
        historyRace = PlayerPrefs.GetInt(HISTORY_RACES_KEY, 0);
        selectCar = PlayerPrefs.GetInt(CAR_SELECT_KEY, 0);
        MpH = PlayerPrefs.GetFloat(MPH_KMH_KEY, 1);
		noAds = PlayerPrefs.GetInt(NO_ADS_KEY, 0) == 1;
		rate = PlayerPrefs.GetInt(RATE_KEY,0) == 1;
        historyRecords = PlayerPrefs.GetInt(RECORDS_KEY, 0);
        historySessions = PlayerPrefs.GetInt(SESSIONS_KEY, 0);
        historyContinues = PlayerPrefs.GetInt(CONTINUE_KEY, 0);

		carsDriving = PlayerPrefs.GetString (CARS_DRIVING_KEY, "0000000000000000");

        ultimaVel = PlayerPrefs.GetFloat(LAST_VEL_MAX_KEY, 0.0f);

		// Starts at 3 because cars 0 to 2 are free and are set on just below instead of being read
		// from storage.
		for(int i = 3 ; i < AppStruct.carsPlayerOn.Length ; i++) {
            AppStruct.carsPlayerOn[i] = PlayerPrefs.GetInt(AppStruct.CARS_PLAYERS_KEY + i, 0) == 1;
		}
        // Forcing these after the loop keeps the free cars owned even if their keys were written
        // as 0 by savePlayerBuyCar.
        AppStruct.carsPlayerOn[0] = true;
        AppStruct.carsPlayerOn[1] = true;
        AppStruct.carsPlayerOn[2] = true;

        // Counts and saves one session per call, so calling loadData twice in a launch counts two
        // sessions; finalizarPartida uses this count to unlock the special cars.
        PlayerPrefs.SetInt(SESSIONS_KEY, historySessions = historySessions + 1);

        // A stored zero becomes 200 in memory only; it reaches PlayerPrefs the next time
        // savePlayerBuyCar writes HISTORY_CARS_KEY.
        if(historyCars == 0){
			historyCars = 200;
		}


        //DESBLOQUEO DE CARROS OCULTOS OTORGADOS POR RECORDS
        if ((unlockDamageCar = PlayerPrefs.GetInt(UNLOCK_DAMAGE_CAR_KEY, -1)) == 1) 
        { 
			// Reached only when the stored unlock key equals 1; the default of -1 is kept in
			// unlockDamageCar, which finalizarPartida then compares against 1.
			carsPlayerOn[indexSpecialDamagedCar] = true; 
		}

        if ((unlockPaceCar = PlayerPrefs.GetInt(UNLOCK_PACE_CAR_KEY, -1)) == 1) 
        { 
			carsPlayerOn[indexSpecialPaceCar] = true; 
		}
        //FIN:DESBLOQUEO DE CARROS OCULTOS OTORGADOS POR RECORDS

    }



	public static void loadLenguaje(){
	}



	public static void Init_IAP(){
		
		// Creates a fresh manager on each call and starts it at once; noAdsCheck depends on this
		// instance being non-null before it can query purchases.
		AppStruct.IAPManagerInstance = new IAPManager();
		AppStruct.IAPManagerInstance.StartIAP();
	}



	public static void finalizarPartida(){

		// Rounds to one decimal by formatting and re-parsing; for example 187.46 becomes "187.5"
		// and is stored as 187.5.
		PlayerPrefs.SetFloat(LAST_VEL_MAX_KEY,float.Parse(ultimaVel.ToString("0.0")));


        // vel still holds the race's final value here, because it is reset to velMin only after
        // the scene load below.
        if(vel < 150)
        {
			GpgMenu.gpgUnlockAchivement("ACHIEVEMENT_ID_DISQUALIFIED", logrosPuntosOther);
		}


        // Sessions 15 to 24 unlock the damaged car; the achievement call repeats on each of those
        // sessions, while the stored unlock runs once because unlockDamageCar becomes 1.
        if(historySessions >= 15 && historySessions < 25)
        {
			GpgMenu.gpgUnlockAchivement(ID_UNLOCK_DAMAGE_CAR, logrosPuntosOther);


            // saveKey receives 1 as its value, so the key is stored as 1, which loadData later
            // reads to re-enable the car.
            if(unlockDamageCar != 1)
            {
                saveKey(UNLOCK_DAMAGE_CAR_KEY, true, unlockDamageCar = 1);
				AppStruct.carsPlayerOn[indexSpecialDamagedCar] = true;
				savePlayerBuyCar(false);
            }
        }

        // Sessions 25 to 34 do the same for the pace car, with the same once-only guard through
        // unlockPaceCar.
        if (historySessions >= 25 && historySessions < 35)
        {
            GpgMenu.gpgUnlockAchivement(ID_UNLOCK_PACE_CAR, logrosPuntosOther);   
            //ACTIVO CAR SEECIAA PACE CAR
            if(unlockPaceCar != 1)
             {
                saveKey(UNLOCK_PACE_CAR_KEY, true, unlockPaceCar = 1);
                AppStruct.carsPlayerOn[indexSpecialPaceCar] = true;
                savePlayerBuyCar(false);
            }
        }

		// SceneManager.LoadScene completes on the next frame, so the resets below still run before
		// the home scene starts.
		SceneManager.LoadScene("F1_Home");

		// Returns speed and race flags to their start values so the next race begins from velMin
		// with velMax back at velMaxFinal.
		coeficienteVel = 0.0f;
		vel = velMin;
		velMax = velMaxFinal;
		gameOver = iniciar = false;
		verVideo = EstadoVerVideo.Disponible;

		AgregandoCopitas = false;//BANDERA PARA SEGURIDAD

	}


	public static void savePlayerSelectCar(){

		PlayerPrefs.SetInt(AppStruct.CAR_SELECT_KEY, AppStruct.selectCar);
	}


	public static void saveCarsDriving(){
		PlayerPrefs.SetString (CARS_DRIVING_KEY, carsDriving);
	}
	
	public static void savePlayerBuyCar(bool logroAll){
		
		// Writes keys 1 to 15 only; car 0 has no stored key and is forced on by loadData instead.
		for(int i = 1 ; i < AppStruct.carsPlayerOn.Length ; i++)
		{
			PlayerPrefs.SetInt(AppStruct.CARS_PLAYERS_KEY + i,AppStruct.carsPlayerOn[i]?1:0);
		}
			//LOGROS

        logroAutosComprados(logroAll);
		
		// Also persists the 200 default that loadData may have put into historyCars.
		PlayerPrefs.SetInt(AppStruct.HISTORY_CARS_KEY,historyCars);
	}



	public static void saveKey( string key , bool status , int valor ){
        // A value of -1 means store the boolean as 1 or 0; any other value is stored as given,
        // which is how finalizarPartida stores 1 for the unlock keys.
        if (valor == -1)
        {
            PlayerPrefs.SetInt(key, status ? 1 : 0);
        }
        else
        {
            PlayerPrefs.SetInt(key, valor);
        }
	}


	public static void newRecord(){
        // Copies ultimaVel into bestVel and stores it rounded to one decimal, the same way
        // finalizarPartida stores the last speed.
        PlayerPrefs.SetFloat(AppStruct.VEL_MAX_KEY, float.Parse((bestVel = ultimaVel).ToString("0.0")));

		if(historyRace > 0){
            // The record banner is shown only from the second race on, so a first race sets
            // bestVel without announcing a new record.
            AppStruct.newSpeedRecord = AppStruct.historyRace > 1;
            PlayerPrefs.SetInt(AppStruct.RECORDS_KEY, historyRecords = historyRecords + 1);


			if (analyticG) {
				analyticG.LogEvent (CATEGORIA_JUEGO,
					"Nuevo Record",
					"Record",
					historyRecords);
			}
		}

        // The speed is posted and the record milestones checked even when historyRace is 0,
        // although historyRecords is then not raised.
        GpgMenu.gpgPostSpeed(float.Parse(bestVel.ToString("0.0")));
        logroRecords();
	}


	public static void klmMillas( GameObject button , bool click ){
	
		if(click){
			// Toggles between 1 and 1.60934, the kilometres in a mile; exact equality works
			// because MpH is only ever set to those literals or read back from storage.
			if(MpH == 1){
				MpH = 1.60934f;
			}
			else {
				MpH = 1;
			}
			PlayerPrefs.SetFloat(AppStruct.MPH_KMH_KEY,AppStruct.MpH);
		}

		// A factor of 1 shows the KM_ON sprite, anything else the KM_OFF sprite; with click false
		// this only refreshes the button to the stored setting.
		if(MpH == 1){
			button.GetComponent<Image>().overrideSprite = (Sprite)Resources.Load("UI/boton_KM_ON",typeof(Sprite));
		}

		else { button.GetComponent<Image>().overrideSprite = (Sprite)Resources.Load("UI/boton_KM_OFF",typeof(Sprite)); }

		// Needs AppStruct.game set to the running DesplazarPista, or this line throws after the
		// setting is already saved.
		AppStruct.game.ActualizarHome();

	}

	public static void respSonido( AudioSource sound ){
		
		// Skips the call while the clip is playing, so a looping or long sound is not restarted;
		// the overload below does the same and sets the pitch only when it actually starts
		// playing.
		if(soundOn && sound && !sound.isPlaying){ sound.Play(); }
	}

	//varible que modifica el pitch de acuerdo al carro
	public static void respSonido( AudioSource sound , float pitch ){
		
		if(soundOn && sound && !sound.isPlaying){ 
			sound.pitch = pitch;
			sound.Play(); 
		}
	}

	public static void respSonidoPasar( AudioSource sound ){

		// Unlike respSonido, this and respSonidoCoins call Play even while the clip is playing,
		// which restarts it from the beginning.
		if(soundOn && sound){ sound.Play(); }
	}

	public static void respSonidoCoins( AudioSource sound ){
		
		if(soundOn && sound){ sound.Play(); }
	}

	public static void stopSonido( AudioSource sound ){
		
		// Stops regardless of soundOn, so turning sound off never prevents silencing a clip.
		if(sound){ sound.Stop(); }
	}


	

	public static void noAdsCheck( GameObject button ){
		
		
		// Once no-ads is known, the button shows the OFF sprite and loses its Button component, so
		// it can no longer be pressed.
		if(noAds)
		{
			button.GetComponent<Image>().overrideSprite = (Sprite)Resources.Load("UI/boton_no_ad_OFF",typeof(Sprite));
			Destroy(button.GetComponent<Button>());
		}
		else if (AppStruct.IAPManagerInstance != null)
		{
			// Asks the purchase manager only when the flag is not already set; if the manager is
			// null nothing changes and the button keeps its current sprite.
			noAds =  AppStruct.IAPManagerInstance.chequeItem(IAPManager.PRODUCT_NO_ADS);
			if(noAds)
			{
				// Re-enters this method for the menu's no-ads button, which now takes the first
				// branch, then persists the flag so loadData skips the store query next launch.
				noAdsCheck(AppStruct.game.menu.noAdds);
				saveKey(AppStruct.NO_ADS_KEY , true,-1);
				log += "Load no Ads true\n";
			}
			else
			{
					
				button.GetComponent<Image>().overrideSprite = (Sprite)Resources.Load("UI/boton_no_ad_ON",typeof(Sprite));
					
			}

		}
	}

	
	public static void soundOnOff( GameObject button , bool click ){

		if(click){
			// Only a click flips and saves the setting; with click false the button and player
			// sound are just brought in line with the current value.
			soundOn = !soundOn;
			PlayerPrefs.SetInt(AppStruct.SOUND_KEY,soundOn?1:0);
		}

		if(soundOn) 
		{ 
			button.GetComponent<Image>().overrideSprite = (Sprite)Resources.Load("UI/boton_sonido_ON",typeof(Sprite)); 
		}
		else 
		{ 
			button.GetComponent<Image>().overrideSprite = (Sprite)Resources.Load("UI/boton_sonido_OFF",typeof(Sprite)); 
		}

		// Passes the new state to the player's sound at slot 0, so the engine sound follows the
		// toggle immediately.
		AppStruct.game.player.repSound(0 , soundOn);

	}



	public static long stringToLong(){
		
		string valor = "";
		
		// Forces the three free cars on before encoding, so the result always begins with 111 and
		// never loses leading zeros.
		carsPlayerOn[0] = true;
		carsPlayerOn[1] = true;
		carsPlayerOn[2] = true;
		
		for(int i = 0 ; i < AppStruct.carsPlayerOn.Length ; i++ ){
			valor += AppStruct.carsPlayerOn[i]?1:0;
		}
		
		// Builds one digit per car in index order; for example owning cars 0 to 3 gives
		// "1111000000000000", parsed as 1111000000000000, which fits in a long.
		return long.Parse(valor);
		
	}


	public static void longToBool(){
		
		
		// on tracks cars gained from CADENA, c_on tracks cars owned locally that CADENA lacks.
		bool on = false , c_on = false;
		
		for(int i = 0 ; i < AppStruct.carsPlayerOn.Length ; i++ ){
			
			// CADENA is indexed once per car, so it must hold at least sixteen characters.
			if(AppStruct.CADENA[i].ToString().CompareTo("0") == 0 && AppStruct.carsPlayerOn[i]) { c_on = true; }
			
			if(!AppStruct.carsPlayerOn[i])
			{
				// Merges one way only: a car already owned locally is never cleared, and a car
				// missing locally is set when CADENA has '1' at its index.
				AppStruct.carsPlayerOn[i] = AppStruct.CADENA[i].ToString().CompareTo("1") == 0;
				if(AppStruct.carsPlayerOn[i]){ on = true; }
			}
		}
		
		// Saves locally only if CADENA added a car, which also runs the purchase achievement
		// check.
		if(on)
		{ 
			AppStruct.savePlayerBuyCar(false); 
		}
		
		// Posts the merged set back when the local copy held cars the remote string did not, so
		// the stored remote value catches up.
		if(c_on) 
		{   
			GpgMenu.gpgPostStatsCars(AppStruct.stringToLong());
		}
		
		
	}



    public static void getCoisGPG(string valor)
    {
        // Splits the decoded value: the first six digits go to Cars01_Pos, the rest minus 10000000
        // to historyCarsGPG; for "10000110000200" that gives 100001 and 200.
        if(valor != null)
        {
			// A null input leaves Cars01_Pos unchanged and marks the remote coin count as unknown
			// with -1.
			Cars01_Pos 		= int.Parse(valor.Substring(0, 6));
			historyCarsGPG 	= int.Parse(valor.Substring(6)) - 10000000;
        }
        else
        {
			historyCarsGPG = -1;
        }

    }

    public static long setCoinsGPG()
    {
        // Raises the counter on every encode before it is packed into the value.
        Cars01_Pos = Cars01_Pos+1;//JUSTIFICACION PARA CUANDO SE CIERRAN Y ABREN LOS JUEGOS INTANTANEOS DE GOOGLE
		// Packs the counter and the coins into one number; with Cars01_Pos 100000 and historyCars
		// 200 this returns 10000110000200, which getCoisGPG splits back.
		return long.Parse(Cars01_Pos.ToString()+(10000000+AppStruct.historyCars).ToString());
    }




    public static void logroAutosTotalesSuperados()
    {
        // Each milestone fires only when the total equals it exactly, so this must be called after
        // every single increment of historyAllCars; the other counter-based logro methods follow
        // the same rule.
        switch(historyAllCars)
        {
        case 1000 : GpgMenu.gpgUnlockAchivement("ACHIEVEMENT_ID_OVERTAKE_1000_CARS",logrosPuntosAmateur);  break;
            case 10000: GpgMenu.gpgUnlockAchivement("ACHIEVEMENT_ID_OVERTAKE_10000_CARS",logrosPuntosPro); break;
            case 25000: GpgMenu.gpgUnlockAchivement("ACHIEVEMENT_ID_OVERTAKE_25000_CARS",logrosPuntosAce); break;
            case 100000: GpgMenu.gpgUnlockAchivement("ACHIEVEMENT_ID_OVERTAKE_100000_CARS",logrosPuntosLegend); break;

        }
    }


    public static void logroAutosSuperados()
    {
        // Counts overtakes in the current race only; at 50 the pace car and damaged car each add
        // their own achievement on top of the general one.
        switch(carsPasadosCarrera)
        {
            case 30: GpgMenu.gpgUnlockAchivement("ACHIEVEMENT_ID_RACE_OVERTAKE_30_CARS",logrosPuntosAmateur); break;
            case 50: 
				GpgMenu.gpgUnlockAchivement("ACHIEVEMENT_ID_RACE_OVERTAKE_50_CARS",logrosPuntosPro);
				if(AppStruct.selectCar == AppStruct.indexSpecialPaceCar){
					GpgMenu.gpgUnlockAchivement("ACHIEVEMENT_ID_PACE_CAR_OVERTAKE_50_CARS",logrosPuntosOther);
				}
				if(AppStruct.selectCar == AppStruct.indexSpecialDamagedCar){
					GpgMenu.gpgUnlockAchivement("ACHIEVEMENT_ID_DAMAGED_CAR_OVERTAKE_50_CARS",logrosPuntosOther);
				}
			break;
            case 80: GpgMenu.gpgUnlockAchivement("ACHIEVEMENT_ID_RACE_OVERTAKE_80_CARS",logrosPuntosAce); break;
            case 100: GpgMenu.gpgUnlockAchivement("ACHIEVEMENT_ID_RACE_OVERTAKE_100_CARS",logrosPuntosLegend); break;

        }
    }



    public static void logroVelAlcanzada(int _vel)
    {
        // Ignores a repeat of the last value passed, so calling this every frame at a steady speed
        // does not repeat the unlock calls.
        if(velTemp == _vel)
        {
            return;
        }

        velTemp = _vel;

        // Speed milestones unlock only when the speed reaches at least the stored best.
        if(bestVel <= _vel)
		{
			switch (_vel) 
			{
                case 200: GpgMenu.gpgUnlockAchivement("ACHIEVEMENT_ID_SPEED_200",logrosPuntosAmateur); break;
                case 250: GpgMenu.gpgUnlockAchivement("ACHIEVEMENT_ID_SPEED_250",logrosPuntosPro); break;
                case 300: GpgMenu.gpgUnlockAchivement("ACHIEVEMENT_ID_SPEED_300",logrosPuntosAce); break;
                case 350: GpgMenu.gpgUnlockAchivement("ACHIEVEMENT_ID_SPEED_350",logrosPuntosLegend); break;

			}
		}
        // The pace car's 200 achievement is checked apart from the bestVel test, so it can unlock
        // even below the player's best.
        if(selectCar == AppStruct.indexSpecialPaceCar && _vel == 200){
			GpgMenu.gpgUnlockAchivement("ACHIEVEMENT_ID_PACE_CAR_SPEED_200",logrosPuntosOther);
		}

    }

    public static void logroCarreras()
    {
        switch(historyRace)
        {
        case 1 : GpgMenu.gpgUnlockAchivement("ACHIEVEMENT_ID_RACES_1",logrosPuntosAmateur); break;
            case 100 : GpgMenu.gpgUnlockAchivement("ACHIEVEMENT_ID_RACES_100",logrosPuntosPro); break;
            case 1000 : GpgMenu.gpgUnlockAchivement("ACHIEVEMENT_ID_RACES_1000",logrosPuntosAce); break;
            case 5000 : GpgMenu.gpgUnlockAchivement("ACHIEVEMENT_ID_RACES_5000",logrosPuntosLegend); break;

        }

    }

    public static void logroRecords()
    {
        switch(historyRecords)
        {
            case 5 : GpgMenu.gpgUnlockAchivement("ACHIEVEMENT_ID_RECORDS_5",logrosPuntosAmateur); break;
            case 10 : GpgMenu.gpgUnlockAchivement("ACHIEVEMENT_ID_RECORDS_10",logrosPuntosPro);  break;
            case 20 : GpgMenu.gpgUnlockAchivement("ACHIEVEMENT_ID_RECORDS_20",logrosPuntosAce);  break;
            case 30 : GpgMenu.gpgUnlockAchivement("ACHIEVEMENT_ID_RECORDS_30",logrosPuntosLegend);  break;

        }

    }



    public static void logroAutosComprados(bool allCars)
    {
        // With allCars true all four collection achievements are requested at once; otherwise the
        // count from autosComprados must hit 4, 8, 12 or 16 exactly.
        if(allCars)
        {
            GpgMenu.gpgUnlockAchivement("ACHIEVEMENT_ID_COLLECT_4_CARS",logrosPuntosAmateur);
            GpgMenu.gpgUnlockAchivement("ACHIEVEMENT_ID_COLLECT_8_CARS",logrosPuntosPro);
            GpgMenu.gpgUnlockAchivement("ACHIEVEMENT_ID_COLLECT_12_CARS",logrosPuntosAce);
            GpgMenu.gpgUnlockAchivement("ACHIEVEMENT_ID_COLLECT_16_CARS",logrosPuntosLegend);
        }
        else
        {
            switch(autosComprados())
            {
                case 4: GpgMenu.gpgUnlockAchivement("ACHIEVEMENT_ID_COLLECT_4_CARS" ,logrosPuntosAmateur);break;
                case 8: GpgMenu.gpgUnlockAchivement("ACHIEVEMENT_ID_COLLECT_8_CARS",logrosPuntosPro);break;
                case 12: GpgMenu.gpgUnlockAchivement("ACHIEVEMENT_ID_COLLECT_12_CARS",logrosPuntosAce);break;
                case 16: GpgMenu.gpgUnlockAchivement("ACHIEVEMENT_ID_COLLECT_16_CARS",logrosPuntosLegend);break;

            }
        }
    }

    public static int autosComprados()
    {
        // Counts every owned car, including the three free ones, so the 4-car milestone means one
        // car bought.
        int resp = 0;

		for (int i = 0; i < carsPlayerOn.Length; i++) 
        {
			if(carsPlayerOn[i])
            {
                resp++;
            }
        }

		return resp;
    }


    public static void logroAutosSelec()
    {
		// Called for its side effect of marking the selected car as driven; the returned count is
		// not used here.
		AppStruct.carsToString(AppStruct.selectCar);

		switch (AppStruct.selectCar) 
        {
		case 14: GpgMenu.gpgUnlockAchivement("ACHIEVEMENT_ID_SELECT_DAMAGED_CAR",logrosPuntosOther); break;
		case 15: GpgMenu.gpgUnlockAchivement("ACHIEVEMENT_ID_SELECT_PACE_CAR",logrosPuntosOther); break;
		}
    }

    public static void logroAutosTester()
    {
		// Uses the driven-car count; for example after driving cars 0, 1 and 5 the count is 3 and
		// CAR_TESTER_3 is requested.
		switch(AppStruct.carsToString(AppStruct.selectCar))
        {
		case 3: GpgMenu.gpgUnlockAchivement("ACHIEVEMENT_ID_CAR_TESTER_3",logrosPuntosAmateur); break;
		case 6: GpgMenu.gpgUnlockAchivement("ACHIEVEMENT_ID_CAR_TESTER_6",logrosPuntosPro); break;
		case 9: GpgMenu.gpgUnlockAchivement("ACHIEVEMENT_ID_CAR_TESTER_9",logrosPuntosAce); break;
		case 16: GpgMenu.gpgUnlockAchivement("ACHIEVEMENT_ID_CAR_TESTER_16",logrosPuntosLegend);break;

		}

    }


    public static int carsToString(int car){

		// Marks the car's position with '1'; car must be 0 to 15 or the indexer throws.
		System.Text.StringBuilder carsString = new System.Text.StringBuilder (AppStruct.carsDriving);
		// Setting a position that is already '1' changes nothing, so re-selecting a car does not
		// raise the count.
		carsString [car] = '1';
		AppStruct.carsDriving = carsString.ToString ();

		int count = 0;

		for (int i = 0; i < AppStruct.carsDriving.Length; i++) {
            if(carsDriving[i].ToString().CompareTo("1") == 0){
				count++;
			}
		}

		// Saves only when the count grew; since contadorCarsDriving restarts at zero, the first
		// call of a launch always saves.
		if (count > contadorCarsDriving) {

			contadorCarsDriving = count;
			saveCarsDriving ();
		}

		return contadorCarsDriving;
	}


    public static void logroContinues()
    {
		Log( "LOGRO Continue: " + AppStruct.historyContinues );
		switch(AppStruct.historyContinues)
        {
            case 1: GpgMenu.gpgUnlockAchivement("ACHIEVEMENT_ID_CONTINUES_1", logrosPuntosAmateur); break;
            case 25: GpgMenu.gpgUnlockAchivement("ACHIEVEMENT_ID_CONTINUES_25", logrosPuntosPro); break;
            case 100: GpgMenu.gpgUnlockAchivement("ACHIEVEMENT_ID_CONTINUES_100", logrosPuntosAce); break;
            case 250: GpgMenu.gpgUnlockAchivement("ACHIEVEMENT_ID_CONTINUES_250",logrosPuntosLegend); break;

        }
    }








	// Parámetros de admob

	public static void requestBanner() {

		// Each ad wrapper returns at once when noAds is set, and then also checks its own ad-type
		// switch.
		if(noAds){ return; }
		if(adMobBanners) { admob.requestBanner(); }


	}

	public static void showBanner(){
		
		if(noAds){ return; }
		if(adMobBanners){ admob.showBanner(); }
	}

	public static void hideBanner(){
		
		if(noAds){ return; }
		if(adMobBanners){admob.hideBanner();}
	}



	////Parametros de Intersicials
	public static void requestIntersticial(){

		if(noAds){ return; }
		// The flag blocks a second interstitial request until showIntersticial clears it.
		if(adMobInter && !IntersticialRequest){admob.requestInterstitial ();IntersticialRequest = true;}
	}

	public static void showIntersticial(){
		
		if(noAds){ return; }
		if(adMobInter){
			admob.showInterstitial();
			// Cleared after showing so the next requestIntersticial call loads a new ad.
			IntersticialRequest = false;
		}
	}


	public static void requestIntersticialReward(){
		
		if(noAds){ return; }
		if(adMoInterReward && !requestVideoReward){ admob.requestRewardBasedVideo(); }
		// The flag is set even when rewarded video is switched off, so later requests stay blocked
		// until showIntersticialReward or rewardBasedVideoIsLoaded clears it.
		requestVideoReward = true;
	}


	public static void showIntersticialReward(){
		
		// With no-ads bought the reward is granted at once without playing a video, and verVideo
		// is left unchanged.
		if(noAds){ adMoInterRewardPremio = 1; return; }

		verVideo = EstadoVerVideo.Reproducido;

		if(adMoInterReward){
			requestVideoReward = false;
			admob.showRewardBasedVideo();
		}
	}


	public static bool rewardBasedVideocheckIntersticialReward(){
		if(noAds){ return true; }
		
		// Any non-zero prize value counts as earned; the value is reset to 0 here, so each reward
		// can be read only once.
		bool resp = !(adMoInterRewardPremio==0);
		adMoInterRewardPremio = 0;
		return resp;
	}


	public static bool rewardBasedVideoIsLoaded() {

		if(noAds){ return true; }

		bool resp = admob.rewardBasedVideoIsLoaded();

		// When no video is loaded, the flag is cleared first so that requestIntersticialReward
		// actually sends a new request.
		if(!resp) {
			requestVideoReward = false;
			requestIntersticialReward();
		}

		return resp;
	}


	public static void vibrar(){

	}
	public static IEnumerator logCorrutine(){

		// Copies the log text to the on-screen label once a second and ends when the log panel is
		// deactivated.
		while(game.logBase.activeSelf){ yield return new WaitForSeconds(1); game.log.text = AppStruct.log; }
	}


	public static IEnumerator checkItems(){

		// Refreshes the sound and distance-unit buttons without toggling them, then waits briefly
		// before the no-ads check.
		game.menu.soundOnOff(false);
		game.menu.klmMillas(false);

		yield return new WaitForSeconds(0.1f);
		AppStruct.noAdsCheck(game.menu.noAdds);
	}


	 public static void Log(string log2){
		// Appends one line per call; the text keeps growing for the whole run and is shown by
		// logCorrutine.
		AppStruct.log = AppStruct.log + log2 + "\n";

	}


}
