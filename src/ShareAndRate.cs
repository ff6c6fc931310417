/*
 * Shares the game on Android and handles rating. shareScreenShot grabs the screen after the frame
 * renders, writes it as a JPEG under persistentDataPath/ScreenShot and sends it with a localized
 * message through an ACTION_SEND intent. OnAndroidTextSharingClick sends only the text, through a
 * chooser. RateUs opens the store page and grants a reward.
 */
using UnityEngine;
using System;
using System.IO;
using System.Collections;

public class ShareAndRate : MonoBehaviour {
    public string IdGooglePlayValorate;
    public string IdAppStoreValorate;
    string screenShareLink;
    /// <summary>
    /// Share subject plus English and Spanish message texts; the Spanish text is picked when
    /// AppStruct.lenguaje is Spanish.
    /// </summary>
    string screenShareSubject="Legends of Speed", screenTextToShare="Can you go faster than me?",
    screenTextToShareSPA="Podras ser mas rapido que yo?";
    string screenShareLinkAndroid="https://play.google.com/store/apps/details?id=com.example.game";
    string screenShareLinkIOs="https://play.google.com/store/apps/details?id=com.example.game";

    /// <summary>
    /// Plays the button sound and sets the link before starting the capture.
    /// </summary>
    public void shareScreenShot() {
        AppStruct.respSonido(AppStruct.game.button);
        // The Android link is always used.
        screenShareLink=screenShareLinkAndroid;

        AppStruct.Log("Valor Link Share "+screenShareLink);
        StartCoroutine(takeScreenshotAndSave());
    }

	/// <summary>
	/// Waiting for end of frame lets ReadPixels copy the finished frame; the texture is destroyed
	/// once it has been encoded.
	/// </summary>
	private IEnumerator takeScreenshotAndSave() {
        string path = string.Empty;
        yield return new WaitForEndOfFrame();

        Texture2D screenImage = new Texture2D(Screen.width, Screen.height);
        screenImage.ReadPixels(new Rect(0, 0, Screen.width, Screen.height), 0, 0);
        screenImage.Apply();
        AppStruct.Log("Capture la captura: "+screenImage);

        byte[] imageBytes = screenImage.EncodeToJPG();
        Destroy(screenImage);
        AppStruct.Log("Pase Bytes");
        
        // If creating the folder or writing the file fails, the exception is only logged and
        // sharing still starts with the path left empty.
        try {
            Directory.CreateDirectory(Application.persistentDataPath + "/ScreenShot");
            AppStruct.Log("Cree directorio");
            path = Application.persistentDataPath + "/ScreenShot/screen.jpg";
            AppStruct.Log("Completa el nombre "+path);
            AppStruct.Log("Numero de Bytes imagen"+imageBytes);
            File.WriteAllBytes(path, imageBytes);
            AppStruct.Log("Path Image: "+path);            
            Debug.Log(path);
        }catch (Exception e) {
            AppStruct.Log("Excepcion: "+e.ToString());
        }

        StartCoroutine (shareScreenshot (path));
    }

    private IEnumerator shareScreenshot (string destination) {
        if (!Application.isEditor) {
            // Block of code to make this work on Android
            AndroidJavaClass intentClass = new AndroidJavaClass ("android.content.Intent");
            AndroidJavaObject intentObject = new AndroidJavaObject ("android.content.Intent");
            intentObject.Call<AndroidJavaObject>("setAction", intentClass.GetStatic<string>("ACTION_SEND"));

            AndroidJavaClass uriClass = new AndroidJavaClass ("android.net.Uri");
            AndroidJavaObject uriObject = uriClass.CallStatic<AndroidJavaObject> ("parse", "file://" + destination);
            intentObject.Call<AndroidJavaObject>("putExtra", intentClass.GetStatic<string> ("EXTRA_STREAM"), uriObject);
            AppStruct.Log("Lenguaje "+AppStruct.lenguaje+" Screan text: "+screenTextToShare);
            // The message is the localized text, then a newline, then screenShareLink.
            if(AppStruct.lenguaje==SystemLanguage.Spanish) intentObject.Call<AndroidJavaObject> ("putExtra", intentClass.GetStatic<string> ("EXTRA_TEXT"), screenTextToShareSPA + "\n" + screenShareLink);
            else intentObject.Call<AndroidJavaObject> ("putExtra", intentClass.GetStatic<string> ("EXTRA_TEXT"), screenTextToShare + "\n" + screenShareLink);
            intentObject.Call<AndroidJavaObject> ("putExtra", intentClass.GetStatic<string> ("EXTRA_SUBJECT"), screenShareSubject);
            // Declares the attachment as a JPEG image.
            intentObject.Call<AndroidJavaObject>("setType", "image/jpg");
            AndroidJavaClass unity = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
            AndroidJavaObject currentActivity = unity.GetStatic<AndroidJavaObject>("currentActivity");

            currentActivity.Call ("startActivity", intentObject);
        }
        yield return null;
    }
        
	/// <summary>
	/// Sets the link before sharing, since screenShareLink stays null until a share method assigns
	/// it.
	/// </summary>
	public void OnAndroidTextSharingClick() {
		screenShareLink=screenShareLinkAndroid;
		StartCoroutine (ShareAndroidText ());
	}

	/// <summary>
	/// Sends the subject and the localized text as text/plain and lets the user pick an app through
	/// a chooser titled Share Via.
	/// </summary>
	private IEnumerator ShareAndroidText() {
		yield return new WaitForEndOfFrame ();
		AndroidJavaClass intentClass = new AndroidJavaClass ("android.content.Intent");
		AndroidJavaObject intentObject = new AndroidJavaObject ("android.content.Intent");
		intentObject.Call<AndroidJavaObject> ("setAction", intentClass.GetStatic<string> ("ACTION_SEND"));
		intentObject.Call<AndroidJavaObject> ("setType", "text/plain");
		intentObject.Call<AndroidJavaObject> ("putExtra", intentClass.GetStatic<string> ("EXTRA_SUBJECT"), screenShareSubject);
        if(AppStruct.lenguaje==SystemLanguage.Spanish) intentObject.Call<AndroidJavaObject> ("putExtra", intentClass.GetStatic<string> ("EXTRA_TEXT"), screenTextToShareSPA + "\n" + screenShareLink);
        else intentObject.Call<AndroidJavaObject> ("putExtra", intentClass.GetStatic<string> ("EXTRA_TEXT"), screenTextToShare + "\n" + screenShareLink);

		AndroidJavaClass unity = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
		AndroidJavaObject currentActivity = unity.GetStatic<AndroidJavaObject>("currentActivity");

		AndroidJavaObject jChooser = intentClass.CallStatic<AndroidJavaObject>("createChooser", intentObject, "Share Via");
		currentActivity.Call ("startActivity", jChooser);
	}

    public void OniOSTextSharingClick() {
    }

	/// <summary>
	/// Opens the store page for IdGooglePlayValorate and grants rateRrecompensa straight away, then
	/// stores RATE_KEY as true and hides the show-video button.
	/// </summary>
	public void RateUs() {
        AppStruct.respSonido(AppStruct.game.button);
        Application.OpenURL ("market://details?id=" + IdGooglePlayValorate);

        // The reward goes into historyCars, the same total that permitirVerVideo compares with
        // continuar, and the menu animates it.
        AppStruct.historyCars+=AppStruct.rateRrecompensa;
        StartCoroutine(AppStruct.game.menu.AgregarCopitas(AppStruct.rateRrecompensa, 0, false));
        AppStruct.saveKey(AppStruct.RATE_KEY, AppStruct.rate=true, -1);
        AppStruct.game.menu.btnShowVideo.gameObject.SetActive(false);
    }

}
