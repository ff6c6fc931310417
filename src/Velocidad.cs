/*
 * Drives the car's speed each frame through shared AppStruct state. Acceleration comes in tiers
 * that get smaller as speed nears a per-car maximum, and each frame updates the speed coefficient
 * and the on-screen readout. On game over it saves the history counters, posts the car total and
 * restarts after a delay.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class Velocidad : MonoBehaviour {

	private float velMax;

	/// <summary>
	/// Once set, Update returns at once, so saving and the restart happen a single time.
	/// </summary>
	private bool restartGame;

	/// <summary>
	/// Divides top-tier acceleration and grows 0.0005 per frame there, so gains above 96% keep
	/// shrinking.
	/// </summary>
	private float velfloat = 1;
	// Use this for initialization
	void Start () {
		AppStruct.game.ultimaVelText.text = AppStruct.vel + "";
		velMax = AppStruct.velMax * AppStruct.carsSpeed[AppStruct.selectCar];
	}
	
	// Update is called once per frame
	void Update () {
		if (restartGame) {
			return;		
		}

		if (AppStruct.gameOver) {
			if (AppStruct.bestVel < AppStruct.ultimaVel) {
				AppStruct.newRecord ();
			}
			GpgMenu.gpgPostCars (AppStruct.historyAllCars);
			PlayerPrefs.SetInt (AppStruct.HISTORY_RACES_KEY, AppStruct.historyRace);
			PlayerPrefs.SetInt (AppStruct.HISTORY_CARS_KEY, AppStruct.historyCars);
			PlayerPrefs.SetInt (AppStruct.HISTORY_ALL_CARS_KEY, AppStruct.historyAllCars);
			StartCoroutine (restart ());
			restartGame = true;
		}
		if (AppStruct.estadoJuego != EstadoJuego.pausado && AppStruct.iniciar) {
			// With velMax 100 and vel 90, 90 exceeds 85 but not 92, so the step is
			// deltaTime*6*acc.
			if (velMax * 0.96f < AppStruct.vel) {
				AppStruct.vel += Time.deltaTime * 2 * AppStruct.carsAcc [AppStruct.selectCar] / velfloat;
				velfloat += 0.0005f;
			} else if (velMax * 0.92f < AppStruct.vel) {
				AppStruct.vel += Time.deltaTime * 4 * AppStruct.carsAcc [AppStruct.selectCar];
			} else if (velMax * 0.85f < AppStruct.vel) {
				AppStruct.vel += Time.deltaTime * 6 * AppStruct.carsAcc [AppStruct.selectCar];
			} else if (velMax * 0.75f < AppStruct.vel) {
				AppStruct.vel += Time.deltaTime * 8 * AppStruct.carsAcc [AppStruct.selectCar];
			} else if (velMax * 0.5f < AppStruct.vel) {
				AppStruct.vel += Time.deltaTime * 10 * AppStruct.carsAcc [AppStruct.selectCar];
			} else if (velMax * 0.2f < AppStruct.vel) {
				AppStruct.vel += Time.deltaTime * 20 * AppStruct.carsAcc [AppStruct.selectCar];
			} else {
				AppStruct.vel += Time.deltaTime * 28 * AppStruct.carsAcc [AppStruct.selectCar];
			}

			// Uses the global velMax, not the per-car cap, and clamps at 1.
			if (AppStruct.vel <= AppStruct.velMax) {
				AppStruct.coeficienteVel = AppStruct.vel / AppStruct.velMax;
			} else {
				AppStruct.coeficienteVel = 1;
			}
			AppStruct.game.ultimaVelText.text = ((AppStruct.ultimaVel = AppStruct.vel) / AppStruct.MpH).ToString("0.0");
		}
	}

	IEnumerator restart() {
		yield return new WaitForSeconds (1.5f);
		AppStruct.game.restart ();
	}
}
