/*
 * Drives the player's car: its model sprite and engine pitch, its sounds, the drive-in at race
 * start and the crash. A trigger hit from a Cars object starts gameOverThred, which may pause to
 * offer a video and then either continues the race or ends the game. motorSound holds the engine
 * clip last started by repSound 1, 2 or 6, and is used by code 5, motorSounPitch and the crash
 * code.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.Analytics;
public class PlayerCar : MonoBehaviour {
    public AudioSource sfxStart,sfxLoop,sfxPit,sfxExplosion;
    private int best;
    public GameObject explosion;
    /// <summary>
    /// Set by setCar for the second-to-last model, which shows child 2 and idles on the pit clip.
    /// </summary>
    bool damagedCar;
    /// <summary>
    /// Cleared on the first video offer, so each PlayerCar offers it at most once.
    /// </summary>
    bool permitirSalvar=true;
    AudioSource motorSound;

    void Start() {
        repSound(0, true);
    }
    public void setCar(){
        // Loads the selected model's sprite from Resources/Cars and gives all three engine clips
        // that model's pitch.
        GetComponent<SpriteRenderer>().sprite=Resources.Load("Cars/"+AppStruct.carsID[AppStruct.selectCar], typeof(Sprite)) as Sprite;
        transform.GetChild(2).gameObject.SetActive(damagedCar=AppStruct.carsID.Length-2==AppStruct.selectCar);

        sfxPit.pitch=sfxLoop.pitch=sfxStart.pitch=AppStruct.carsPitch[AppStruct.selectCar];
        if(AppStruct.analyticG)AppStruct.analyticG.LogEvent (AppStruct.CATEGORIA_JUEGO, "Seleccionar Auto: " +AppStruct.nameCars[AppStruct.selectCar],"Seleccionar Auto", AppStruct.autosComprados());
    }
    void OnTriggerEnter(Collider car) {
        if (car.GetComponent<Cars>() && !AppStruct.gameOver && !AppStruct.godMode) {
            explosion.transform.parent=transform.parent;
            Vector3 temp = transform.localPosition;
            Vector3 temp2 = car.transform.localPosition;
            // Halfway between both local positions, at the player's depth: player (0, -60) and car
            // (2, -50) give (1, -55).
            Vector3 tempPos = new Vector3 (temp.x - ((temp.x - temp2.x)/2), temp.y - ((temp.y - temp2.y)/2), temp.z);
            explosion.transform.localPosition=tempPos;
            StartCoroutine (gameOverThred (car.GetComponent<Cars> ()));
        }
    }
    void OnCollisionEnter(Collision collision) {
        Debug.Log("Entre ");
    }
    public int setBest(int best) {
        return (this.best=best);
    }
    bool permitirVerVideo(){
        if(permitirSalvar && AppStruct.historyCars>=AppStruct.continuar){
            permitirSalvar=false;
            return true;
        }
        return false;
    }
    /// <summary>
    /// Codes: 0 pit, 1 start, 2 loop, 3 nothing, 4 explosion, 5 engine, 6 pit as engine; false
    /// stops the clip, but code 5 pauses so the engine can resume where it was.
    /// </summary>
    public void repSound(int sound, bool playStop) {
        switch(sound){
        case 0:
            if(playStop) AppStruct.respSonido(sfxPit);
            else AppStruct.stopSonido(sfxPit);
            break;
        case 1:
            if(playStop) AppStruct.respSonido(sfxStart);
            else AppStruct.stopSonido(sfxStart);
            motorSound=sfxStart;
            break;
        case 2:
            if(playStop) AppStruct.respSonido(sfxLoop);
            else AppStruct.stopSonido(sfxLoop);
            motorSound=sfxLoop;
            break;
        case 3:
            break;
        case 4:
            if(playStop) AppStruct.respSonido(sfxExplosion);
            else AppStruct.stopSonido(sfxExplosion);
            break;
        case 5:
            if(playStop) AppStruct.respSonido(motorSound);
            else if(motorSound) motorSound.Pause();
            break;
        case 6:
            if(playStop) AppStruct.respSonido(sfxPit);
            else AppStruct.stopSonido(sfxPit);
            motorSound=sfxPit;
            break;
        }
    }
    public void motorSounPitch(float pitch){
        motorSound.pitch=pitch;
    }

    /// <summary>
    /// Climbs 0.1 units every 0.02 s until y reaches -50, which takes about 100 steps from -60.
    /// </summary>
    public IEnumerator posPlayer() {
        float translation = 0.1f;
        if(!damagedCar) {
            repSound(1, true);
            repSound(0, false);
        } else repSound(6, true);

        while (transform.localPosition.y < -50) {
            yield return new WaitForSeconds (0.02f);
            transform.localPosition = new Vector3 (transform.localPosition.x, transform.localPosition.y + translation, transform.localPosition.z);
        }

        if(!damagedCar ) {
            // Switches to the loop once the start clip passes 13.8 s, unless the game ended or
            // paused in the meantime.
            while (sfxStart.time<13.8f) {
                yield return new WaitForSeconds (0.02f);
            }
            if(!AppStruct.gameOver && AppStruct.estadoJuego!=EstadoJuego.pausado)repSound(2, true);
        }
    }
    public IEnumerator gameOverThred(Cars car){
        car.noPasar();
        AppStruct.vibrar();
        repSound(5, false);
        repSound(4, true);

        // Tilts each car 10 to 24 degrees and reverses the tilt when the roll is 0 to 4; the
        // player's angle is the one passed to rotarAutos.
        int orientacion=Random.Range(10, 25);
        if(Random.Range(0, 10)<5)orientacion=orientacion* -1;
        if(car)car.transform.Rotate(0f,0f, orientacion, Space.Self);

        orientacion=Random.Range(10, 25);
        if(Random.Range(0, 10)<5)orientacion=orientacion* -1;
        transform.Rotate(0f,0f, orientacion, Space.Self);
        explosion.transform.parent=transform;
        explosion.gameObject.SetActive(true);

        if(permitirVerVideo()){
            AppStruct.estadoJuego=EstadoJuego.pausado;
            // Scaled waits stretch at 1% speed, so the 0.0005 s wait lasts about 0.05 s of real
            // time.
            Time.timeScale=0.01f;
            AppStruct.stopSonido(AppStruct.game.sonidoAdelantar);
            AppStruct.muertes=0;
            yield return new WaitForSeconds(0.0005f);
            yield return StartCoroutine (AppStruct.game.menu.timeShowVideo(true));
            // After a pressed video, useCoins takes the reward check's result; otherwise it keeps
            // its earlier value, and either way it picks the branch below.
            if(AppStruct.verVideo==EstadoVerVideo.PresioneVerVideo) {
                AppStruct.tempRace=0;
                AppStruct.showIntersticialReward();
                yield return new WaitForSeconds(0.01f);
                AppStruct.useCoins=AppStruct.rewardBasedVideocheckIntersticialReward();
            }
            else if(AppStruct.useCoins) yield return new WaitForSeconds(0.01f);
            AppStruct.verVideo=EstadoVerVideo.Reproducido;
        }
        // Continue: time scale climbs 0.04 per step with engine pitch following, from 0.01 to 0.97
        // in 24 steps, then both snap to their normal values.
        if(AppStruct.useCoins){
            AppStruct.useCoins=false;
            if(car)StartCoroutine(ocultarAuto(car.gameObject));
            motorSound.pitch=0;
            repSound(5, true);
            AppStruct.estadoJuego=EstadoJuego.avanzan;
            StartCoroutine(rotarAutos(orientacion));
            while (Time.timeScale<0.95) {
                motorSound.pitch=(Time.timeScale=Time.timeScale+0.04f)*AppStruct.carsPitch[AppStruct.selectCar];
                yield return new WaitForSeconds (0.01f);
            }
            motorSound.pitch=AppStruct.carsPitch[AppStruct.selectCar];
            Time.timeScale=1;
            AppStruct.estadoJuego=EstadoJuego.normal;
        } else {
            AppStruct.estadoJuego=EstadoJuego.normal;
            Time.timeScale=1;
            // Game over: the player is parented to the other car before gameOver runs.
            if(car) transform.parent=car.transform;
            car.setDestroy(false);
            AppStruct.game.gameOver();
        }
    }
    /// <summary>
    /// Disables the collider so the car cannot trigger again, then lowers alpha by 0.15 every 0.03
    /// s, which takes 7 steps from full opacity.
    /// </summary>
    IEnumerator ocultarAuto(GameObject car) {
        car.GetComponent<Cars>().chocado=true;
        car.GetComponent<BoxCollider>().enabled=false;
        WaitForSeconds time = new WaitForSeconds(0.03f);
        explosion.transform.parent=car.transform;
        while (car.GetComponent<SpriteRenderer>().color.a > 0) {
            Color temp=car.GetComponent<SpriteRenderer>().color;
            temp.a-=0.15f;
            car.GetComponent<SpriteRenderer>().color=temp;
            yield return time;
        }
        explosion.gameObject.SetActive(false);
        explosion.transform.parent=transform;
    }
    /// <summary>
    /// A positive tilt is lerped to 0 and a negative one, read back as e.g. 345 for -15, to 360,
    /// comparing z rounded to one decimal.
    /// </summary>
    IEnumerator rotarAutos(int orientacion) {
        Vector3 v3Current = transform.eulerAngles;
        Vector3 v3To;

        if(orientacion>0) {
            while (float.Parse(transform.eulerAngles.z.ToString("0.0"))!=0f) {
                v3To=new Vector3(0,0,0);
                yield return new WaitForSeconds(0.02f);
                v3Current = Vector3.Lerp(v3Current, v3To, Time.deltaTime*15);
                transform.eulerAngles=v3Current;
            }
        } else {
            v3To=new Vector3(0,0,360);
            transform.eulerAngles=v3Current;
            while ( float.Parse(transform.eulerAngles.z.ToString("0.0"))!=360f) {
                yield return new WaitForSeconds(0.02f);
                v3Current = Vector3.Lerp(v3Current, v3To, Time.deltaTime*10);
                transform.eulerAngles=v3Current;
            }
        }
    }
}
