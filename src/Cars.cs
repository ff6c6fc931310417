/*
 * Runs one traffic car on the scrolling road. startCar() picks a random sprite, decides whether
 * the car is broken down or drifts sideways across lanes, sets its downward speed from the global
 * speed, and starts the coroutines that drive it. Update moves the car down each frame, and
 * sideways while it is crossing. controlAuto compares the car's height with the player to count
 * overtakes, play the passing sound once, and remove the car after it leaves the bottom.
 * cambiarVel may slow the car and then restore its speed, and pasarAuto shifts it into another
 * lane. Static AppStruct counters limit how many cars change speed at once and stop two cars in a
 * row from sharing a sprite.
 */
using System;
using UnityEngine;
using System.Collections;
using Stores;


public class Cars : MonoBehaviour
{
    /// <summary>
    /// Lane index from 1 to 4. cruzarAuto sets it by comparing x with the lane markers, which are
    /// children 1 to 3 of the road (the parent's parent). pasarAuto also sets it after a lane
    /// change.
    /// </summary>
    public int Pos = 0;
    /// <summary>
    /// When false, a car that leaves the screen is only deactivated, not destroyed.
    /// </summary>
    private bool destroy = true;
    private int velMax,velMin;
    private bool mover = false;
    private int velMover;
    /// <summary>
    /// Vertical distance for the current frame, derived from vel2 and Time.deltaTime.
    /// </summary>
    private float translation;
    /// <summary>
    /// Downward speed in units per second. startCar sets it, cambiarVel changes it, and setVel
    /// overrides it.
    /// </summary>
    private float vel2;
    private int numero = 0;   
    private bool autoCruzando = false;
        
    /// <summary>
    /// Lane that pasarAuto must not choose next. A value of 0 means no lane is excluded.
    /// </summary>
    private int ultimPos = 0;
    /// <summary>
    /// True only when this car took one of the AppStruct.autosVelDinamica slots. controlAuto gives
    /// the slot back when the car leaves.
    /// </summary>
    private bool permitirCambiarVel = false;
    /// <summary>
    /// Sideways step applied once per frame, not per second. Its sign sets the direction of drift.
    /// </summary>
    private float velCruzar=0.1f;
    private int ultimoCar=0;    
    /// <summary>
    /// True while a lane change runs. It pauses cruzarAuto and makes further pasarAuto calls return
    /// at once.
    /// </summary>
    private bool esquivando = false;
    /// <summary>
    /// Set by cambiarVel once the car enters view. controlAuto plays the passing sound once and
    /// then clears it.
    /// </summary>
    private bool sonido = false;
    public bool autoRoto = false;
    public bool chocado = false;
    /// <summary>
    /// Makes sure an overtake is counted only once per car.
    /// </summary>
    private bool superado = false;
    private AudioSource pasar;

    public void startCar()
    {        
        // The sprite is chosen in its own coroutine, because modeloCar may retry over several
        // frames.
        StartCoroutine(modeloCar());
        // Child 1 is the broken-car effect. The chance is AppStruct.autosRoto out of 300, so a
        // value of 30 gives 10%.
        transform.GetChild(1).gameObject.SetActive(autoRoto = (UnityEngine.Random.Range(0, 300) < AppStruct.autosRoto));
        if(autoRoto)
            transform.GetChild(1).GetComponent<ParticleSystem>().Play();
        // Broken cars never cross lanes.
        autoCruzando = (UnityEngine.Random.Range(0, 100) < AppStruct.autosCruzando && !autoRoto);
        velCruzar = UnityEngine.Random.Range(0.1f, AppStruct.velCruzar) * AppStruct.coeficienteVel;
        if (autoCruzando && !autoRoto)
        {
            StartCoroutine(cruzarAuto());
            // In lanes 3 and 4 the sign is flipped, so those cars start drifting toward negative
            // x.
            if (Pos == 3 || Pos == 4)
                velCruzar = -velCruzar;            
        }        
        // A broken car runs at 70–80% of the road speed AppStruct.vel*exp, so it falls behind the
        // scenery.
        if (autoRoto)
            vel2 = AppStruct.vel * AppStruct.exp* UnityEngine.Random.Range(0.7f, 0.8f);
        else
            vel2 = AppStruct.vel * AppStruct.exp * UnityEngine.Random.Range(AppStruct.velMinEnemigo, AppStruct.velMaximaEnemigo);
		
        StartCoroutine(controlAuto());
        // Started by name so that noCambiarVel can stop it with StopCoroutine("cambiarVel"). Unity
        // only stops coroutines by name if they were started that way.
        StartCoroutine("cambiarVel");       
    }

    private void Update()
    {
        // Computed every frame, but only applied when the game is not paused.
        translation = Time.deltaTime * vel2;

        if (AppStruct.estadoJuego != EstadoJuego.pausado)
        {
            // Sideways drift happens only while the state is jugando and the game is not over.
            // Otherwise the car only falls.
            if (autoCruzando && AppStruct.estadoJuego == EstadoJuego.jugando && !AppStruct.gameOver)
                transform.localPosition = new Vector3(transform.localPosition.x + velCruzar, transform.localPosition.y - translation, transform.localPosition.z);
            else
                transform.localPosition = new Vector3(transform.localPosition.x, transform.localPosition.y - translation, transform.localPosition.z);
        }
    }     

    public void setVel(float v)
    {
        // cambiarVel, if still running, may overwrite this value again.
        vel2 = v;
    }

    public float getVel()
    {
        return vel2;
    }
    
    /*Inicia el carro con la velocidad maxima y minima ------------------------------------------------------------------------------------------------------------------------*/
    public void startCar(int vMax, int vMin)
    {
        velMax = vMax;
        velMin = vMin;        
    }
    /*Le indica a los carros que no cambien de velocidad. Cuando entra en modo nitro ------------------------------------------------------------------------------------------------------------------------*/
    public void noCambiarVel()
    {
        // If stopped mid-brake or mid-recovery, vel2 keeps whatever value it had reached.
        StopCoroutine("cambiarVel");        
    }

    public int getNumero()
    {
        return numero;
    }
    public void setNumero(int num)
    {
        numero = num;
    }

    public void setDestroy(bool valor)
    {
        destroy = valor;
    }

    public void noPasar()
    {
        // Only the end of pasarAuto clears this flag, and pasarAuto returns early while it is set.
        // After this call the car stops taking part in lane changes, and cruzarAuto only waits.
        esquivando = true;
    }    

    void OnTriggerEnter(Collider car)
    {
        
        // Contacts with the player are ignored here.
        if (car.GetComponent<PlayerCar>())
            return;

        // A collider named with "Collider" starts a lane change. The argument is this same car, so
        // pasarAuto moves this car itself.
        if (car.name.Contains("Collider") && GetComponent<Cars>())
        {
            StartCoroutine(pasarAuto(GetComponent<Cars>()));
        }
        else if (car.GetComponent<Cars>() && GetComponent<Cars>())
        {            
        }
    }

    #region "Metodos para controlar el comportamiento de los autos------------------------------------------------------------------------------------------------------------------------*"

    /// <summary>
    /// Polls every 0.05 s until the object is deactivated, which ends its coroutines.
    /// </summary>
    IEnumerator controlAuto()
    {
        WaitForSeconds time = new WaitForSeconds(0.05f);
        // Extra distance ahead of the player at which the passing sound fires. With the special
        // damaged car, the sound starts when this car is 50 units above the player instead of 20.
        int cardamageSelect = 0;
        if(AppStruct.selectCar == AppStruct.indexSpecialDamagedCar)
        {
            cardamageSelect = 30;
        }else if (AppStruct.selectCar == AppStruct.indexSpecialPaceCar)
        {
            cardamageSelect = 10;
        }
        while (true)
        {
            yield return time;

            if (transform.localPosition.y < -AppStruct.lifeCars)
            {
				// Returns the speed-change slot taken in cambiarVel.
				if (permitirCambiarVel)
					AppStruct.autosVelDinamica--;
                gameObject.SetActive(false);
                if(destroy)
                    Destroy(gameObject);
            }

            // The overtake counts once the car is at least 30 units below the player, unless it
            // crashed or the game is over. The HUD text shows the running race count.
            if (transform.localPosition.y + 30 <= AppStruct.game.player.transform.localPosition.y && !superado && !AppStruct.gameOver && !chocado)
            {
                superado = true;
                if (!AppStruct.gameOver)
                {
                    AppStruct.game.speedHud.transform.GetChild(0).GetComponent<UnityEngine.UI.Text>().text = (++AppStruct.carsPasadosCarrera) + "";
                    AppStruct.historyAllCars++;                    
                    AppStruct.historyCars++;                    
                }
                AppStruct.logroAutosSuperados();
                AppStruct.logroAutosTotalesSuperados();
            }

            if(sonido)
                if (transform.localPosition.y - 20 - cardamageSelect <= AppStruct.game.player.transform.localPosition.y)            
                {
                    sonido = false;
                    if (!AppStruct.gameOver)
                    {
                        if (AppStruct.selectCar == AppStruct.indexSpecialDamagedCar)
                        {
                            // Pitch depends on the selected car and rises with coeficienteVel. For
                            // example, a normal car at coefficient 1 gets pitch 1.0.
                            AppStruct.game.sonidoAdelantar.pitch = 0.4f + 0.3f * AppStruct.coeficienteVel;                            
                        } else if (AppStruct.selectCar == AppStruct.indexSpecialPaceCar)
                        {
                            AppStruct.game.sonidoAdelantar.pitch = 0.6f + 0.3f * AppStruct.coeficienteVel;
                        }else
                        {
                            AppStruct.game.sonidoAdelantar.pitch = 0.7f + 0.3f * AppStruct.coeficienteVel;
                        }
                        AppStruct.respSonidoPasar(AppStruct.game.sonidoAdelantar);
                    }
                }
        }
    }

    /// <summary>
    /// Waits until the car is on screen (y ≤ 110). Then every 0.05 s it updates Pos from x. At the
    /// road edges (child 0, or the second-to-last child) it reverses direction and keeps crossing
    /// with a 40% chance. When crossing ends, Update stops the sideways movement.
    /// </summary>
    IEnumerator cruzarAuto()
    {
        while (transform.localPosition.y > 110)
            yield return new WaitForSeconds(0.03f);
        while (autoCruzando && !autoRoto && AppStruct.estadoJuego == EstadoJuego.jugando && !AppStruct.gameOver)
        {
            if(esquivando)
            {
                // While a lane change runs, lane detection is suspended so it does not fight
                // pasarAuto.
                yield return new WaitForSeconds(2f);
                continue;
            }  
            // Chequeo las posiciones.
            
                 if (transform.localPosition.x <= transform.parent.parent.GetChild(1).localPosition.x)
                     Pos = 1;
                 else if (transform.localPosition.x <= transform.parent.parent.GetChild(2).localPosition.x)
                     Pos = 2;
                 else if (transform.localPosition.x <= transform.parent.parent.GetChild(3).localPosition.x)
                     Pos = 3;
                 else
                     Pos = 4;               

            yield return new WaitForSeconds(0.05f);
            if (transform.localPosition.x <= transform.parent.parent.GetChild(0).localPosition.x || transform.localPosition.x >= transform.parent.parent.GetChild(transform.parent.parent.childCount - 2).localPosition.x)
            {                
                velCruzar = -velCruzar;
                autoCruzando = (UnityEngine.Random.Range(0, 10) < 4);            
                yield return new WaitForSeconds(0.5f);                
            }     
        }
        
    }

    /// <summary>
    /// Waits until y ≤ 123, then enables collisions, child 0 and the passing sound. With
    /// probability probabilidadMaxCambioVelCars percent on a healthy car, the car brakes and later
    /// speeds back up to its original speed.
    /// </summary>
    IEnumerator cambiarVel()
    {
        
        while (transform.localPosition.y > 123)
            yield return new WaitForSeconds(0.03f);

        GetComponent<BoxCollider>().enabled = true;
        transform.GetChild(0).gameObject.SetActive(true);
        sonido = true;
        if (UnityEngine.Random.Range(0, 100) < AppStruct.probabilidadMaxCambioVelCars && !autoRoto)
        {
            float oldVel2 = vel2;
            float velMax;
            int offsetY;
            // The assignment records whether a slot was free. controlAuto reads the result to
            // release the slot.
            if (permitirCambiarVel = AppStruct.maxAutosVelDinamica > AppStruct.autosVelDinamica)
            {
                AppStruct.autosVelDinamica++;
                // Int Random.Range excludes its maximum, so braking starts somewhere between y 45
                // and 79.
                offsetY = 60 + UnityEngine.Random.Range(-15, 20);

                while (transform.localPosition.y > offsetY)
                    yield return new WaitForSeconds(0.02f);

                velMax = AppStruct.vel * AppStruct.exp * UnityEngine.Random.Range(AppStruct.velMinCambioVelCars, AppStruct.velMaxCambioVelCars);
                // Brakes in steps of 15*coef. For example, at coef 1 with vel2 100 and a target of
                // 70, the speed goes 100 → 85 → 70 and stops, since 70 > 70 is false.
                while (vel2 > velMax)
                {
                    vel2 -= 15 * AppStruct.coeficienteVel;
                    yield return new WaitForSeconds(0.02f);
                }
            }            

            // Recovery runs even without a slot. It begins between y -30 and 9 and climbs in steps
            // of 5*coef until the speed reaches oldVel2.
            offsetY = -10 + UnityEngine.Random.Range(-20, 20);
            while (transform.localPosition.y > offsetY)
                yield return new WaitForSeconds(0.05f);
            while (vel2 < oldVel2)
            {
                vel2 += 5 * AppStruct.coeficienteVel;
                yield return new WaitForSeconds(0.02f);
            }
        }
        
    }

    /// <summary>
    /// Picks a target lane marker from enemigo.Pos. Lanes 1 and 4 move inward, while lanes 2 and 3
    /// choose either neighbour with equal chance. The choice is re-rolled while it equals ultimPos,
    /// so the car avoids the lane it just left.
    /// </summary>
    IEnumerator pasarAuto(Cars enemigo)
    {
        if (esquivando || enemigo.autoRoto)
            yield break;
        esquivando = true;

        Vector3 newDir = new Vector3();
        int speedPOS = 1;
        int posTemp = 1;
        GameObject ubicacion = null;
        do
        {
            if (enemigo.Pos == 1)
            {
                ubicacion = transform.parent.parent.GetChild(1).gameObject;
                posTemp = 2;
                // Edge lanes have only one way out, so the exclusion is cleared to let the loop
                // end.
                ultimPos = 0;
            }
            else if (enemigo.Pos == 4)
            {
                ubicacion = transform.parent.parent.GetChild(2).gameObject;
                posTemp = 3;
                ultimPos = 0;
            }
            else if (enemigo.Pos == 2)
            {
                if (UnityEngine.Random.Range(0, 10) < 5)
                {
                    ubicacion = transform.parent.parent.GetChild(2).gameObject;
                    posTemp = 3;
                }
                else
                {
                    ubicacion = transform.parent.parent.GetChild(0).gameObject;
                    posTemp = 1;
                }
            }
            else if (enemigo.Pos == 3)
            {
                if (UnityEngine.Random.Range(0, 10) < 5)
                {
                    ubicacion = transform.parent.parent.GetChild(3).gameObject;
                    posTemp = 4;
                }
                else
                {
                    ubicacion = transform.parent.parent.GetChild(1).gameObject;
                    posTemp = 2;
                }
            }            
            yield return new WaitForSeconds(0.02f);
        } while (ultimPos == posTemp);

        float stepPOS;
        float posX;
        // Moves along x toward the marker with MoveTowards every 0.02 s. It finishes once x stops
        // changing, meaning the target was reached.
        do
        {            
            posX = enemigo.transform.position.x;
            stepPOS = (speedPOS * Time.deltaTime * AppStruct.pasarAuto) * AppStruct.coeficienteVel;
            enemigo.transform.position = Vector3.MoveTowards(enemigo.transform.position, new Vector3(ubicacion.transform.position.x, enemigo.transform.position.y, enemigo.transform.position.z), stepPOS);
            Debug.DrawRay(enemigo.transform.position, newDir, Color.red);

            yield return new WaitForSeconds(0.02f);
        } while (posX != enemigo.transform.position.x);

        esquivando = false;
        // With a 60% chance, the lane just left is remembered as the one to avoid next time.
        if(UnityEngine.Random.Range(0,10) < 6)
            ultimPos = enemigo.Pos;
        else
            ultimPos = 0;
        enemigo.Pos = posTemp;       
        
    }

    IEnumerator modeloCar()
    {
        // Re-rolls until the index differs from the previous car's sprite. The int Range gives
        // indices 0 to Length-2, and the sprite loads from Resources path "Cars/<id>".
        while (AppStruct.ultimoCar == (ultimoCar = UnityEngine.Random.Range(0, AppStruct.carsID.Length-1)))
            yield return new WaitForSeconds(0.02f);
        AppStruct.ultimoCar = ultimoCar;        
        GetComponent<SpriteRenderer>().sprite = (Sprite)Resources.Load("Cars/" + AppStruct.carsID[ultimoCar], typeof(Sprite));
    }
#endregion
}
