/*
 * Animates three UI fill bars for speed, acceleration and handling up to the selected car's values
 * from AppStruct, and shows the car's name. Each selection stops running animations and starts
 * three coroutines that all step the same bars, so their increments add up.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class Stats : MonoBehaviour {

    public Text nameCar;
    public Image speed;
    public Image acc;
    public Image hand;

    void Start()
    {
        this.speed.fillAmount = 0f;
        this.acc.fillAmount = 0f;
        this.hand.fillAmount = 0f;
    }

    public void actualizarStatsCar(int CarSelect)
    {
        nameCar.text = AppStruct.nameCars[CarSelect];
        // Stops the previous car's fills so they cannot keep pushing bars past the new targets.
        StopAllCoroutines();
        // StartCoroutine runs the body up to its first yield at once, so this reset to zero
        // happens before the next two start.
        StartCoroutine(actualizarStats(true, CarSelect));
        StartCoroutine(actualizarStats(false, CarSelect));
        StartCoroutine(actualizarStats(false, CarSelect));
    }

    IEnumerator actualizarStats(bool modo, int carSelect)
    {
        float incremento = 0.025f;
        float time = 0.02f;

        if(modo)
        {
            this.speed.fillAmount = 0f;
            this.acc.fillAmount = 0f;
            this.hand.fillAmount = 0f;
        }

        bool finish1 = false;
        bool finish2 = false;
        bool finish3 = false;

        while (true)
        {
            // The wait grows each round (0.021 s, then 0.022 s, and so on), so the fill slows
            // down.
            yield return new WaitForSeconds(time += 0.001f);

            // A bar can pass its target by less than one step, such as 0.025 from a fill of 0.59.
            if(this.speed.fillAmount < AppStruct.carsSpeed[carSelect])
            {
                this.speed.fillAmount += incremento;
            }
            else
            {
                finish1 = true;
            }

            if        (this.acc.fillAmount < AppStruct.carsAcc[carSelect])
            {
                this.acc.fillAmount += incremento;
            }
            else
            {
                finish2 = true;
            }

            if (this.hand.fillAmount < AppStruct.carsHand[carSelect])
            {
                this.hand.fillAmount += incremento;
            }
            else
            {
                finish3 = true;
            }

            // A finish flag is never cleared, so the loop ends once all three bars have reached
            // their targets.
            if (finish1 && finish2 && finish3)
            {
                break;
            }
        }  
    }
}
