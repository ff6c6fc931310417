/*
 * Drives the main menu and car shop. StartMenu refreshes the toggles, the no-ads button, the title
 * and the laurel badge, decides whether to offer a reward video or a rating prompt, and starts the
 * coin tally. PlayGame either starts a race and destroys the menu, or opens the shop when the
 * selected car is not owned. Inside the shop, shopSelectItem, shopSelectItem2 and buyConsumable
 * share indexStatus as the highlighted car. Buying spends AppStruct.historyCars, or starts a
 * coin-pack purchase when the balance is short. Coin counting goes through AgregarCopitas, which
 * waits on AppStruct.AgregandoCopitas and then spawns a contarCopitas object.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System;
using UnityEngine.Assertions;
using Facebook.Unity;

public class Menu : MonoBehaviour
{
		public Text textLast, textBest, textSelectCar, textSpeed, textAcel, textHandling;
		public GameObject sound, noAdds, klm_Millas, shop, shared, logros, rankking, start; 
		public Text coins;
		public AudioSource sfxCopitas;
		public Transform itemsShop;
		public GameObject btnShopBuy, btnSelect, btnBuy10, btnBuy25;
		public Image btnShowVideo;
		public GameObject selectCar, laureles, title, shopPopUp;
		public Text rankingGPG;

		/// <summary>
		/// Index of the car highlighted in the shop, -1 until showShop or shopSelectItem2 sets it;
		/// buyConsumable and the coin-pack methods read it, so the shop must have been opened
		/// first.
		/// </summary>
		private int indexStatus = -1;

		void Start ()
		{
				StartCoroutine (AppStruct.game.loadStringSShowBanner (true));
		}

		public void StartMenu ()
		{
				// Called with false so the sound and distance-unit buttons are refreshed without
				// playing the click sound.
				soundOnOff (false); 
				klmMillas (false);
AppStruct.Log("Menu Pase: Sound-klm");
				AppStruct.noAdsCheck (noAdds);
AppStruct.Log("Menu Pase: no ads");

				// The laurel badge appears only after at least one race that set a new speed
				// record; the flag is cleared right away so the badge shows once per record.
				laureles.SetActive (AppStruct.historyRace > 0 && AppStruct.newSpeedRecord);
				AppStruct.newSpeedRecord = false;
				title.SetActive (true);
AppStruct.Log("Menu Pase: ActivarTitle");
				// The video offer wins once tempRace reaches maxRaceVideoHome. Otherwise, at
				// exactly half that count and when not yet rated, Random.Range(0,10) gives 0–9 and
				// five of those are below 5, so the rate prompt has a 50% chance. With
				// maxRaceVideoHome 6, race 3 may prompt a rating and race 6 offers the video.
				if (AppStruct.tempRace >= AppStruct.maxRaceVideoHome) {
						mostrarVideo ();
				} else if (AppStruct.rate == false && AppStruct.tempRace == AppStruct.maxRaceVideoHome / 2 && UnityEngine.Random.Range (0, 10) < 5) {
						mostrarRate ();
				}
AppStruct.Log("Menu Pase: Mostrar video y rate");
				// The tally lock is cleared here, so the AgregarCopitas call below does not wait
				// on a lock left over from before.
				AppStruct.AgregandoCopitas = false;
				// Achievement rewards take priority; otherwise the cars passed in the last race
				// plus achievement coins are counted up on screen.
				if (AppStruct.asignacionPuntosPorLogros == true) {
						AppStruct.asignacionPuntosPorLogros = false;
						StartCoroutine (AppStruct.game.mostrarPremiosLogros (0));
				} else {
						StartCoroutine (AgregarCopitas (AppStruct.carsPasadosCarrera, AppStruct.logrosCoins, false));
				}
AppStruct.Log("Menu Pase: Agregar coins y puntos");
				// Reset so a later menu visit does not count the same race again.
				AppStruct.carsPasadosCarrera = 0;
		}

		public void PlayGame ()
		{
				AppStruct.respSonido (AppStruct.game.button, 1.1f);

				// An unowned car cannot be raced; the shop opens on it instead.
				if (!AppStruct.carsPlayerOn [AppStruct.selectCar]) {
						showShop (1);
				} else {
						AppStruct.game.startGame ();
						AppStruct.asignacionPuntosPorLogros = false;
						btnShowVideo.gameObject.SetActive (false);
						// The Animator is disabled while its controller is swapped and re-enabled
						// afterwards so the new controller takes effect; the same pattern is used
						// for the shop popup and video button.
						title.GetComponent<Animator> ().enabled = false;
						title.GetComponent<Animator> ().runtimeAnimatorController = Resources.Load ("Animator/titleOUT") as RuntimeAnimatorController;
						title.GetComponent<Animator> ().enabled = true;

						// Destroying the menu also stops every coroutine started on this
						// component.
						gameObject.SetActive (false);
						Destroy (gameObject);
				}
		}

		/// <summary>
		/// click is true only for a real button press; only then does the button sound play.
		/// </summary>
		public void soundOnOff (bool click)
		{
				AppStruct.soundOnOff (sound, click);  
				if (click)
						AppStruct.respSonido (AppStruct.game.button, 1);  
		}

		public void klmMillas (bool click)
		{
				if (click)
						AppStruct.respSonido (AppStruct.game.button, 1);
				AppStruct.klmMillas (klm_Millas, click);
		}

		/// <summary>
		/// accion 1 opens the shop on the selected car and sends the title out; any other value
		/// closes the shop and brings the title back.
		/// </summary>
		public void showShop (int accion)
		{
				shopPopUp.GetComponent<Animator> ().enabled = false;
				AppStruct.respSonido (AppStruct.game.button, 1);
				if (accion == 1) { 
						if (AppStruct.analyticG) {
								AppStruct.analyticG.LogScreen (AppStruct.SCREEN_SHOP);
						}

						btnShowVideo.gameObject.SetActive (false);

						// hideShop(false) hides the banner and the last-speed text after 0.15 s
						// while the popup animates in.
						StartCoroutine (hideShop (false));
						shopPopUp.SetActive (true);
						shopSelectItem2 (AppStruct.selectCar);
						actualizarShop (AppStruct.selectCar);
						shopPopUp.GetComponent<Animator> ().runtimeAnimatorController = Resources.Load ("Animator/ShopIN") as RuntimeAnimatorController;
						shopPopUp.GetComponent<Animator> ().enabled = true;

						title.GetComponent<Animator> ().enabled = false;
						title.GetComponent<Animator> ().runtimeAnimatorController = Resources.Load ("Animator/titleOUT") as RuntimeAnimatorController;
						title.GetComponent<Animator> ().enabled = true;

						if (AppStruct.analyticG) {
								AppStruct.analyticG.LogEvent (AppStruct.CATEGORIA_SHOP, "Abrir Shop", "Shop", 1);
						}
							
						// Watches for the Escape key until the shop closes; indexStatus is then
						// set even when shopSelectItem2 returned early for a locked special car.
						StartCoroutine (backButonShop ());
						indexStatus = AppStruct.selectCar;
				} else {
						if (AppStruct.analyticG) {
								AppStruct.analyticG.LogScreen (AppStruct.SCREEN_HOME);
						}

						title.GetComponent<Animator> ().enabled = false;
						title.GetComponent<Animator> ().runtimeAnimatorController = Resources.Load ("Animator/titleIN") as RuntimeAnimatorController;
						title.GetComponent<Animator> ().enabled = true;
						shopPopUp.GetComponent<Animator> ().runtimeAnimatorController = Resources.Load ("Animator/ShopOUT") as RuntimeAnimatorController;
						shopPopUp.GetComponent<Animator> ().enabled = true;

						// The popup and its sprites are released inside hideShop after the close
						// animation delay.
						StartCoroutine (hideShop (true));
				}
		}
	
		/// <summary>
		/// Tapping the already highlighted car selects it if owned; tapping another car highlights
		/// it. A locked special car plays only a lower-pitched sound.
		/// </summary>
		public void shopSelectItem (int index)
		{
				if (unlockCar (index)) {
						AppStruct.respSonido (AppStruct.game.button, 1.1f);
						if (indexStatus == index) {
								if (AppStruct.carsPlayerOn [index]) {
										buyConsumable (true);
								}
						} else 
								shopSelectItem2 (index);
				} else
						AppStruct.respSonido (AppStruct.game.button, 0.7f);
		}

		/// <summary>
		/// Highlights a car: updates its stats, moves the selection frame over its item and sets
		/// the action button to Select for owned cars or to Unlock with the price for unowned ones.
		/// </summary>
		private void shopSelectItem2 (int index)
		{
				if (!unlockCar (index))
						return;
				// The assignment inside the argument stores the highlighted index in indexStatus
				// before the stats update.
				AppStruct.game.stats.actualizarStatsCar (indexStatus = index);
				selectCar.transform.position = itemsShop.GetChild (index).transform.position;
	
				actualizarShop (index);
				if (AppStruct.carsPlayerOn [index]) {
						btnSelect.GetComponent<Image> ().overrideSprite = (Sprite)Resources.Load ("Shop/boton_select", typeof(Sprite));
						btnSelect.transform.GetChild (0).gameObject.SetActive (false);
						btnSelect.transform.GetChild (1).gameObject.SetActive (false);
						btnSelect.transform.GetChild (2).gameObject.SetActive (true);
						btnSelect.transform.GetChild (2).GetComponent<Text> ().text = AppStruct.textSelect [3];
				} else {
						btnSelect.transform.GetChild (1).gameObject.SetActive (true);
						btnSelect.transform.GetChild (2).gameObject.SetActive (false);
						btnSelect.transform.GetChild (0).gameObject.SetActive (true);
						btnSelect.transform.GetChild (0).GetComponent<Text> ().text = AppStruct.textSelect [7];
						btnSelect.transform.GetChild (1).GetComponent<Text> ().text = AppStruct.carsCoins [index] + "";
			
						// Hides the lock overlay of the highlighted car so its picture is visible
						// until the next actualizarShop call shows it again.
						itemsShop.GetChild (index).GetChild (0).gameObject.SetActive (false);
						// The bool concatenates as True or False, picking the affordable or
						// unaffordable unlock sprite: with 30 coins and a price of 25 it loads
						// Shop/boton_unlock_True.
						btnSelect.GetComponent<Image> ().overrideSprite = (Sprite)Resources.Load ("Shop/boton_unlock_" + (AppStruct.historyCars >= AppStruct.carsCoins [index]), typeof(Sprite));
				}
		}

		/// <summary>
		/// Only the two special cars can be unavailable, each while its unlock flag differs from 1;
		/// every other index returns true whether owned or not.
		/// </summary>
		private bool unlockCar (int index)
		{
				if (index == AppStruct.indexSpecialDamagedCar && AppStruct.unlockDamageCar != 1) {
						return false;
				}
				if (index == AppStruct.indexSpecialPaceCar && AppStruct.unlockPaceCar != 1) {
						return false;
				}
				return true;
		}

		/// <summary>
		/// Refreshes the coin counters and loads shop sprites only where they are null, because
		/// hideShop sets them to null when the shop closes.
		/// </summary>
		public void actualizarShop (int index)
		{
				// The shop counter and the game HUD counter get the same balance.
				coins.text = (AppStruct.game.copitas.text = AppStruct.historyCars + "");
	
				if (shopPopUp.GetComponent<Image> ().sprite == null)
						shopPopUp.GetComponent<Image> ().sprite = (Sprite)Resources.Load ("Shop/base_shop", typeof(Sprite));

				for (int i = 0; i < AppStruct.carsPlayerOn.Length; i++) {
						// A special car that is not unlocked shows the generic Cars/00 picture
						// instead of its own.
						if ((i == AppStruct.indexSpecialPaceCar && AppStruct.unlockPaceCar != 1) || (i == AppStruct.indexSpecialDamagedCar && AppStruct.unlockDamageCar != 1)) {
								if (itemsShop.GetChild (i).GetComponent<Image> ().sprite == null) {
										itemsShop.GetChild (i).GetComponent<Image> ().sprite = (Sprite)Resources.Load ("Cars/00", typeof(Sprite));
								}
						}
						else if (itemsShop.GetChild (i).GetComponent<Image> ().sprite == null) {
								itemsShop.GetChild (i).GetComponent<Image> ().sprite = (Sprite)Resources.Load ("Cars/" + AppStruct.carsID [i], typeof(Sprite));
						}
						// Only unowned cars have their lock overlay set here; an owned car's
						// overlay is left as it is.
						if (!AppStruct.carsPlayerOn [i]) { 
								itemsShop.GetChild (i).GetChild (0).GetComponent<SpriteRenderer> ().sprite = (Sprite)Resources.Load ("Shop/lock", typeof(Sprite));
								itemsShop.GetChild (i).GetChild (0).gameObject.SetActive (!AppStruct.carsPlayerOn [i]);
						}
				}
		}

		/// <summary>
		/// For an owned highlighted car, selects and saves it, closing the shop when cerrarShop is
		/// true. For an unowned car, spends coins when the balance covers the price and then calls
		/// itself with false, which now takes the owned branch and selects the car without closing.
		/// When the balance is short it starts a coin-pack purchase instead.
		/// </summary>
		public void buyConsumable (bool cerrarShop)
		{
				if (AppStruct.carsPlayerOn [indexStatus]) {
						AppStruct.respSonido (AppStruct.game.button, 1.2f);
						AppStruct.selectCar = indexStatus;
						AppStruct.game.player.setCar ();

						AppStruct.savePlayerSelectCar ();

						AppStruct.game.player.setCar ();
						if (cerrarShop)
								showShop (0);
				} else {
						if (AppStruct.historyCars >= AppStruct.carsCoins [indexStatus]) {
								AppStruct.respSonido (AppStruct.game.button, 1.2f);
								// Sets selectCar to indexStatus and subtracts that car's price in
								// one expression; with 40 coins and a price of 30, 10 remain.
								AppStruct.historyCars -= AppStruct.carsCoins [AppStruct.selectCar = indexStatus];
		
								AppStruct.carsPlayerOn [indexStatus] = true;
								AppStruct.savePlayerBuyCar (false);

								shopSelectItem2 (AppStruct.selectCar);
								actualizarShop (AppStruct.selectCar);
								gpgsetCarsStat ();
								buyConsumable (false);
								if (AppStruct.analyticG) {
										AppStruct.analyticG.LogEvent (AppStruct.CATEGORIA_SHOP, "Comprar Auto: " + AppStruct.nameCars [AppStruct.selectCar], "Comprar Auto", AppStruct.autosComprados ());
								}
						} else {
								// The 10-coin pack is chosen when it would cover the gap: with 4
								// coins, a price of 12 and COINS10 equal to 10, 14 ≥ 12 picks it;
								// otherwise the 25 pack is bought.
								if (AppStruct.historyCars + AppStruct.COINS10 >= AppStruct.carsCoins [indexStatus])
										buyCoins10 ();
								else
										buyCoins25 ();
						}
				}
		}

		public void buyNoAds ()
		{
				AppStruct.respSonido (AppStruct.game.button, 1);

				AppStruct.IAPManagerInstance.BuyConsumable (IAPManager.PRODUCT_NO_ADS);
				// The chequeItem result is both stored in AppStruct.noAds and tested; only on
				// success is the key saved and the button refreshed.
				if (AppStruct.noAds = AppStruct.IAPManagerInstance.chequeItem (IAPManager.PRODUCT_NO_ADS)) {
						AppStruct.saveKey (AppStruct.NO_ADS_KEY, true, -1);
						AppStruct.noAdsCheck (noAdds);
				}
		}

		/// <summary>
		/// The balance is raised and saved only when chequeItem reports the product right after
		/// BuyConsumable; the highlighted car's button is then redrawn so its affordable state
		/// updates. A failure is only logged.
		/// </summary>
		public void buyCoins10 ()
		{
				AppStruct.respSonido (AppStruct.game.button, 1.1f);

				AppStruct.IAPManagerInstance.BuyConsumable (IAPManager.PRODUCT_COINS10);
				if (AppStruct.IAPManagerInstance.chequeItem (IAPManager.PRODUCT_COINS10)) {
						AppStruct.historyCars += AppStruct.COINS10;
						PlayerPrefs.SetInt (AppStruct.HISTORY_CARS_KEY, AppStruct.historyCars);
						shopSelectItem2 (indexStatus);
						if (AppStruct.analyticG) {
								AppStruct.analyticG.LogEvent (AppStruct.CATEGORIA_SHOP, "Comprar: " + AppStruct.COINS10 + " Creditos", "Google Play Games", AppStruct.historyCars);
						}
				} else {
						if (AppStruct.analyticG) {
								AppStruct.analyticG.LogEvent (AppStruct.CATEGORIA_SHOP, "Fail-Comprar: " + AppStruct.COINS10 + " Creditos", "Google Play Games", AppStruct.historyCars);
						}
				}
		}

		/// <summary>
		/// Same flow as buyCoins10, using the 25-coin product and COINS25.
		/// </summary>
		public void buyCoins25 ()
		{
				AppStruct.respSonido (AppStruct.game.button, 1.1f);
				AppStruct.IAPManagerInstance.BuyConsumable (IAPManager.PRODUCT_COINS25);
				if (AppStruct.IAPManagerInstance.chequeItem (IAPManager.PRODUCT_COINS25)) {
						AppStruct.historyCars += AppStruct.COINS25;
						PlayerPrefs.SetInt (AppStruct.HISTORY_CARS_KEY, AppStruct.historyCars);
						shopSelectItem2 (indexStatus);
						if (AppStruct.analyticG) {
								AppStruct.analyticG.LogEvent (AppStruct.CATEGORIA_SHOP, "Comprar: " + AppStruct.COINS25 + " Creditos", "Google Play Games", AppStruct.historyCars);
						}
				} else {
						if (AppStruct.analyticG) {
								AppStruct.analyticG.LogEvent (AppStruct.CATEGORIA_SHOP, "Fail-Comprar: " + AppStruct.COINS25 + " Creditos", "Google Play Games", AppStruct.historyCars);
						}
				}
		}

		/// <summary>
		/// Offers the reward video only when the network is reachable and a video is loaded; on
		/// either early return tempRace and the threshold stay unchanged.
		/// </summary>
		public void mostrarVideo ()
		{
				if (Application.internetReachability == NetworkReachability.NotReachable) {
						return;
				}
				if (AppStruct.rewardBasedVideoIsLoaded () == false) {
						AppStruct.Log ("Video no esta Cargado");
						return;
				}
				// The sprite name ends in the noAds flag, True or False, picking one of two icons.
				btnShowVideo.transform.GetChild (0).GetComponent<Image> ().overrideSprite = (Sprite)Resources.Load ("UI/premioXvideo_" + AppStruct.noAds, typeof(Sprite));
				btnShowVideo.transform.GetChild (0).GetChild (0).GetComponent<Text> ().text = AppStruct.recompensa + "";
				btnShowVideo.transform.GetChild (0).gameObject.SetActive (true);
				btnShowVideo.GetComponent<Animator> ().runtimeAnimatorController = Resources.Load ("Animator/btnShowVideoHOME") as RuntimeAnimatorController; 
				btnShowVideo.gameObject.SetActive (true);
				// Once the offer is shown, the race counter restarts and the threshold grows by
				// one, so offers come after 6, then 7 races.
				if (AppStruct.tempRace >= AppStruct.maxRaceVideoHome) {
						AppStruct.tempRace = 0;
				}

				if (AppStruct.maxRaceVideoHome < (AppStruct.maxRaceVideoHome + 5)) {
						AppStruct.maxRaceVideoHome++;
				}
		}

		/// <summary>
		/// Shows the rating panel, child 2 of the video button, with its label and reward amount.
		/// </summary>
		public void mostrarRate ()
		{
				btnShowVideo.transform.GetChild (2).gameObject.SetActive (true);
				btnShowVideo.transform.GetChild (2).GetChild (1).GetComponent<Text> ().text = AppStruct.textSelect [9];
				btnShowVideo.transform.GetChild (2).GetChild (0).GetComponent<Text> ().text = AppStruct.rateRrecompensa + "";
				btnShowVideo.GetComponent<Animator> ().runtimeAnimatorController = Resources.Load ("Animator/btnShowVideoHOME") as RuntimeAnimatorController; 
				btnShowVideo.gameObject.SetActive (true);
		}
	  
		/// <summary>
		/// In normal play the reward video plays now; in any other state the press is only recorded
		/// in AppStruct.verVideo, which timeShowVideo checks to end its countdown. The button is
		/// hidden and its fill reset in both cases.
		/// </summary>
		public void verVideo ()
		{
				AppStruct.respSonido (AppStruct.game.button, 1);
				if (AppStruct.estadoJuego == EstadoJuego.normal) {
						StartCoroutine (verVideoReward ());
						if (AppStruct.analyticG) {
								AppStruct.analyticG.LogEvent (AppStruct.CATEGORIA_ADMOB, "Ver Video", "Admob", 1);
						}
				} else {
						AppStruct.verVideo = EstadoVerVideo.PresioneVerVideo;
				}
				btnShowVideo.gameObject.SetActive (false);
				btnShowVideo.fillAmount = 0;
		}

		/// <summary>
		/// Attempts a Google Play Games sign-in first when GpgMenu reports no session; the two
		/// leaderboard methods below follow the same order.
		/// </summary>
		public void gpgShowAchivement ()
		{
				AppStruct.respSonido (AppStruct.game.button, 1);
				if (GpgMenu.gpgIsLog() == false) {
						AppStruct.gpglogIn ();
				}
				GpgMenu.gpgShowAchivement ();

				if (AppStruct.analyticG) {
						AppStruct.analyticG.LogEvent (AppStruct.CATEGORIA_SOCIAL, "Ver Logros-Google Play Games", "Google Play Games", 1);
				}
		}

		public void gpgShowLeaderboardSpeed ()
		{
				AppStruct.respSonido (AppStruct.game.button, 1);
				if (GpgMenu.gpgIsLog() == false) {
						AppStruct.gpglogIn ();
				}
				GpgMenu.gpgShowLeaderboard (AppStruct.GPG_ID_LEADERBOARD);

				if (AppStruct.analyticG) {
						AppStruct.analyticG.LogEvent (AppStruct.CATEGORIA_SOCIAL, "Ver Ranking-Google Play Games", "Google Play Games", 1);
				}
		}

		public void gpgShowLeaderboardCars ()
		{
				AppStruct.respSonido (AppStruct.game.button, 1);
				if (GpgMenu.gpgIsLog() == false) {
						AppStruct.gpglogIn ();
				}
				GpgMenu.gpgShowLeaderboard (AppStruct.GPG_ID_LE_CARS);
				if (AppStruct.analyticG) {
						AppStruct.analyticG.LogEvent (AppStruct.CATEGORIA_SOCIAL, "Ver Autos Superados-Google Play Games", "Google Play Games", 1);
				}
		}

		public void gpgsetCarsStat ()
		{
				GpgMenu.gpgPostStatsCars (AppStruct.stringToLong ());
		}

		/// <summary>
		/// With cerrar, waits 0.3 s for the close animation, shows the banner unless an achievement
		/// reward is on screen or pending, shows the last-speed text, then after 0.2 s clears popup
		/// and item sprites and hides the popup. Without it, waits 0.15 s and hides the banner and
		/// last-speed text.
		/// </summary>
		IEnumerator hideShop (bool cerrar)
		{
				if (cerrar) {
						yield return new WaitForSeconds (0.3f);

						if (!AppStruct.game.premioLogros.activeSelf && AppStruct.esperandoLogro == 0) {
								AppStruct.showBanner ();
						}
						AppStruct.game.ultimaVelText.gameObject.SetActive (true);
						yield return new WaitForSeconds (0.2f);

						shopPopUp.GetComponent<Image> ().sprite = null;
						for (int i = 0; i < AppStruct.carsPlayerOn.Length; i++) {
								itemsShop.GetChild (i).GetComponent<Image> ().sprite = null;

						}
						shopPopUp.SetActive (false);
				} else {
						yield return new WaitForSeconds (0.15f);
						AppStruct.hideBanner ();
						AppStruct.game.ultimaVelText.gameObject.SetActive (false);
				}
		}

		/// <summary>
		/// Polls every 0.02 s and ends either when Escape closes the shop or when the popup is
		/// already inactive, so it does not outlive the shop.
		/// </summary>
		IEnumerator backButonShop ()
		{
				while (true) {
						if (Input.GetKey (KeyCode.Escape)) {
								showShop (0);
								break;
						} else if (!shopPopUp.activeSelf) {
								break;
						}
						yield return new WaitForSeconds (0.02f);
				}
		}

		/// <summary>
		/// Runs the continue countdown by filling btnShowVideo from 0 to 1; with inicial it first
		/// shows the continue panel with its price. The step starts at 0.0076 and grows by 0.0001
		/// per tick, so the bar is full after 85 ticks (0.6375 + 0.3655 ≥ 1), each lasting at least
		/// one frame. A video press or useCoins ends it early.
		/// </summary>
		public IEnumerator timeShowVideo (bool inicial)
		{
				float incremento = 0.0075f;

				if (inicial) {
						btnShowVideo.transform.GetChild (1).GetChild (0).GetComponent<Text> ().text = AppStruct.continuar + "";
						btnShowVideo.transform.GetChild (1).GetChild (1).GetComponent<Text> ().text = AppStruct.textSelect [8];
						btnShowVideo.transform.GetChild (0).gameObject.SetActive (false);
						btnShowVideo.transform.GetChild (1).gameObject.SetActive (true);
						btnShowVideo.transform.GetChild (2).gameObject.SetActive (false);
						btnShowVideo.GetComponent<Animator> ().runtimeAnimatorController = Resources.Load ("Animator/btnShowVideo") as RuntimeAnimatorController;
						btnShowVideo.fillAmount = 0;
						btnShowVideo.gameObject.SetActive (true);
				}
				yield return new WaitForSeconds (0.005f);
				WaitForSeconds time = new WaitForSeconds (0.00005f);
				while (btnShowVideo.fillAmount < 1) {															 
						yield return time;
						btnShowVideo.fillAmount += incremento = incremento + 0.0001f;

						if (AppStruct.verVideo == EstadoVerVideo.PresioneVerVideo || AppStruct.useCoins)
								break;
				}
				if (inicial) {

						// Only the initial countdown charges coins, subtracting the continue price
						// when useCoins was set.
						if (AppStruct.useCoins) {
								AppStruct.historyCars -= AppStruct.continuar;
						}

						// Forces a full bar before hiding, since an early break leaves it partly
						// filled.
						btnShowVideo.fillAmount = 1;
						yield return new WaitForSeconds (0.001f);
						btnShowVideo.gameObject.SetActive (false);
				}
		}

		/// <summary>
		/// Waits until no other tally holds AppStruct.AgregandoCopitas, takes it, and spawns a
		/// temporary object running contarCopitas. It then polls once per second until that object
		/// is destroyed, so a caller yielding on this coroutine resumes after the count ends.
		/// </summary>
		public IEnumerator AgregarCopitas (int recompenza, int coins, bool esperar)
		{
				while (AppStruct.AgregandoCopitas) {
						yield return new WaitForSeconds (Time.deltaTime * 6);
				}
				AppStruct.AgregandoCopitas = true;
				GameObject contador = new GameObject ();
				contador.AddComponent<contarCopitas> ().StartClase (recompenza, coins, esperar);

				yield return new WaitForSeconds (1);
				while (contador) {
						yield return new WaitForSeconds (1);
				}
		} 

		/// <summary>
		/// Resets the race counter and shows the rewarded ad; after 0.5 s, coins are granted only
		/// if the reward check passes. The balance grows inside the saveKey argument, so the new
		/// total is saved, and the tally then counts the added coins up on screen.
		/// </summary>
		IEnumerator verVideoReward()
		{
				AppStruct.tempRace = 0;
				AppStruct.showIntersticialReward ();

				yield return new WaitForSeconds (0.5f);
				if (AppStruct.rewardBasedVideocheckIntersticialReward ()) {
						AppStruct.saveKey (AppStruct.HISTORY_CARS_KEY, false, AppStruct.historyCars += AppStruct.recompensa);
						StartCoroutine (AgregarCopitas (AppStruct.recompensa, 0, false));
				} 
		}
}
