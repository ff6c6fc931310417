/*
 * Runs once at startup: Start hands the analytics component to AppStruct, signs in through
 * GpgMenu, loads saved data, initialises purchases, shows the version and logs a game-start event,
 * while StartSplash plays the intro and then loads the home scene.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using UnityEngine.SceneManagement;

using UnityEngine.Analytics;
public class LoadSplash : MonoBehaviour {
    public Camera camara;
    public GameObject splashAuto;
    public Text version;
    public AudioSource sonido;
    public GoogleAnalyticsV4 analytic;

    private void Start () {
        StartCoroutine (StartSplash());
        AppStruct.analyticG=analytic;
        GpgMenu.IniciarGPG();
        GpgMenu.gpglogIn ();
        AppStruct.loadData ();
        AppStruct.Init_IAP ();
        version.text=AppStruct.version;
        analytic.StartSession ();
        analytic.LogEvent(AppStruct.CATEGORIA_JUEGO, "Iniciar Juego","Inicio", 1);
    }

    private IEnumerator StartSplash() {
        // Sound defaults to on (1) when no preference is stored.
        AppStruct.soundOn=PlayerPrefs.GetInt(AppStruct.SOUND_KEY, 1)==1;
        if(AppStruct.soundOn) sonido.Play();

        yield return new WaitForSeconds(0.02f);
        splashAuto.SetActive(true);
        yield return new WaitForSeconds(4);
        SceneManager.LoadScene ("F1_Home");
    }
}
