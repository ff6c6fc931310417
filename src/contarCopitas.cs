/*
 * Animates the HUD coin counter. StartClase sets the amount and the starting value, and Update
 * adds one coin per tick, with shorter intervals early, longer ones near the end and extra jumps
 * in the middle. The coin sound plays on some ticks, and a visible achievement reward panel has
 * its fill and count drained. The object clears AppStruct.AgregandoCopitas and destroys itself
 * when the count ends, or at once if there is nothing to count or AppStruct.iniciar is set.
 */
using UnityEngine;
using UnityEngine.UI;

public class contarCopitas : MonoBehaviour
{
		public int recompenza= 0, coins = 0;
		public bool finalizar = true;
		private bool esperar = true;
		private float timer, minTimer, maxTimer; 
		private int incremento, saltarSonido, valorLogrosTemp, temp, i;
		private float timerActual;

		/// <summary>
		/// recompenza becomes reward plus coins, capped at the balance, and the display starts at
		/// balance minus that: balance 100, reward 30, coins 5 starts at 65 and counts 35.
		/// incremento is integer recompenza/50, so counts under 50 never jump.
		/// </summary>
		public void StartClase (int recom, int coinsLocal, bool esperarLocal)
		{
				recompenza = recom;
				coins = coinsLocal;
				esperar = esperarLocal;
				AppStruct.AgregandoCopitas = true;
				recompenza += coins;
				if ((temp = AppStruct.historyCars - recompenza) < 0) {
						temp = 0;
						recompenza = AppStruct.historyCars;
				}
				AppStruct.game.copitas.text = temp + "";
				timer = 0.25f;
				minTimer = 0.05f;
				maxTimer = 0.25f;
				incremento = recompenza / 50;
				saltarSonido = 2;

				if (recompenza == 0) {
						AppStruct.game.copitas.text = AppStruct.historyCars + "";
						finalizar = true;
				} else {
						finalizar = false;
				}
				AppStruct.game.copitas.text = temp + "";
				if (esperar) {
						timerActual = 1f;
				}
		}

		void Update ()
		{
				if (!finalizar && !AppStruct.iniciar) {
						timerActual -= Time.deltaTime;
						if (i < recompenza) {
								if (timerActual <= 0) {
										i++;

										AppStruct.game.copitas.text = (temp += 1) + ""; 
										// Past the first 10 ticks and away from the end, each tick
										// also jumps by incremento: 500 coins jumps by 10.
										if (i > 10 & (incremento < (recompenza - i) && i < (recompenza - 10))) {
												temp += incremento;
												i += incremento;
										}
										// The interval shrinks from 0.25 s toward 0.05 s over the
										// first ticks and grows back near the end.
										if (timer > minTimer && i < 10) {
												timer -= 0.025f;
										} else if ((recompenza - i) < 10 || (recompenza - i) < incremento) {
												if (timer < maxTimer) {
														timer += 0.025f;
												}
										}
										timerActual = timer;

										// The sound plays on every tick near the start and end,
										// and on every other tick in between.
										if (i < 5 || (recompenza - i) < incremento || (recompenza - i) < 5) {
												AppStruct.respSonidoCoins (AppStruct.game.menu.sfxCopitas);
										} else if (saltarSonido >= 2) {
												AppStruct.respSonidoCoins (AppStruct.game.menu.sfxCopitas);
												saltarSonido = 0;
										}
										saltarSonido ++;

										if (AppStruct.game.premioLogros.activeSelf) {
												AppStruct.game.premioLogros.GetComponent<Image> ().fillAmount = 1 - (float)(i + 1) / (float)recompenza;
												if ((valorLogrosTemp = int.Parse (AppStruct.game.premioLogros.transform.GetChild (0).GetChild (0).GetComponent<Text> ().text)) > 0)
														AppStruct.game.premioLogros.transform.GetChild (0).GetChild (0).GetComponent<Text> ().text = (recompenza - i) + "";
										}
								}
						} else {
								AppStruct.AgregandoCopitas = false;
								finalizar = true;
								DestroyImmediate (gameObject);
						}
				} else {
						AppStruct.AgregandoCopitas = false;
						DestroyImmediate (gameObject);
				}
		}
}
