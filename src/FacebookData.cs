/*
 * Drives the Facebook login panel: on startup it hands sharing and invite picture URLs to
 * FacebookManager, starts the SDK through it, and polls for an automatic login. Login, share,
 * invite and logout come in through the public methods. Once logged in, the panel waits until
 * FacebookManager holds both a profile name and a picture before showing them with the share,
 * invite and logout buttons and hiding the login button. FacebookManager.Instance is the shared
 * state read and written throughout, and FB.IsLoggedIn is checked again at each step rather than
 * cached.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using Facebook.Unity;
using System.Collections;

public class FacebookData : MonoBehaviour
{
    //Facebook vars
    public Image userPic;
    public Text userName;
    public GameObject buttonLogIn;

    public GameObject buttonShare;
    public GameObject buttonInvite;
    public GameObject buttonLogOut;


    public string tituloShare; 
    public string captionShare;
    public string msjShare;
    public string urlPicShare;
    public string urlPicInvite;
    public string urlAlternative;

    public Text debug;

    /// <summary>
    /// Starts in the logged-out look: the picture and the share, invite and logout buttons are
    /// hidden until DealWithFBMenu confirms a session.
    /// </summary>
    void Awake()
    {
        if (userPic) userPic.enabled = false;
        if (buttonShare) buttonShare.SetActive(false);
        if (buttonInvite) buttonInvite.SetActive(false);
        if (buttonLogOut) buttonLogOut.SetActive(false);

        // The URLs are set before InitFB is called, so they are already on the manager when it
        // runs.
        FacebookManager.Instance.urlPicGameShare = urlPicShare;
        FacebookManager.Instance.urlPicInvite = urlPicInvite;
        FacebookManager.Instance.urlPicGameAlternative = urlAlternative;
        FacebookManager.Instance.InitFB();
        // Coroutines here are started by their method name as a string, so renaming a coroutine
        // method also means changing the string.
        StartCoroutine("whaitForAutolog");
    }



    /// <summary>
    /// Polls for a login restored by the SDK: up to 100 checks 0.4 seconds apart, about 40 seconds
    /// in all, stopping early once FB.IsLoggedIn is true.
    /// </summary>
    IEnumerator whaitForAutolog()
    {
        for (int i = 0; i < 100; i++)
        {


            yield return new WaitForSeconds(0.4f);
            if (FB.IsLoggedIn)
                break;
        }

        // Runs whether or not the wait succeeded; with false, DealWithFBMenu leaves the panel in
        // its logged-out state.
        DealWithFBMenu(FB.IsLoggedIn);
    }


    /// <summary>
    /// If a session already exists, this goes straight to sharing; otherwise it asks for the
    /// public_profile read permission, and the result arrives later in AuthCallBack.
    /// </summary>
    public void FBLogin()
    {

        if (FB.IsLoggedIn)
        {
            debug.text += FacebookManager.Instance.debug;
            Share();
        }
        else
        {
            debug.text += "result:  FB PIDO LOGIN USUARIO \n";


            List<string> perms = new List<string>() { "public_profile" };
            FB.LogInWithReadPermissions(perms, AuthCallBack);
        }
        debug.text += "result:  FB PIDO LOGIN USUARIO SALI \n";


    }

    /// <summary>
    /// On an error it only logs, and the menu stays as it was. On success it marks the manager as
    /// logged in and requests the profile before updating the menu, which then waits for that
    /// profile to arrive.
    /// </summary>
    void AuthCallBack(IResult result)
    {
        debug.text += "result: " + result.Error + " FB PIDO AUTHCALL USUARIO \n";
        if (result.Error != null)
        {
            Debug.Log(result.Error);
        }
        else
        {
            if (FB.IsLoggedIn)
            {
                debug.text += " FB Is LOG \n";

                FacebookManager.Instance.IsLoggedIn = true;
                FacebookManager.Instance.getProfile();
            }

            DealWithFBMenu(FB.IsLoggedIn);
        }
    }


    /// <summary>
    /// Does nothing for false. For true it fills the panel only when both profile name and picture
    /// are set; otherwise it starts whaitForProfileName, which calls back here once both exist.
    /// </summary>
    void DealWithFBMenu(bool isLoggedIn)
    {
        if (isLoggedIn)
        {
            
            if ((FacebookManager.Instance.profileName != null) &&( FacebookManager.Instance.profilePicture !=  null)) {
                userName.text = FacebookManager.Instance.profileName;
                userPic.sprite = FacebookManager.Instance.profilePicture;
                userPic.enabled = true;

                buttonInvite.SetActive(true);
                buttonLogOut.SetActive(true);
                buttonShare.SetActive(true);

                buttonLogIn.SetActive(false);
                debug.text +="\nFacebookManager.Instance.profilePicture vale: "+ FacebookManager.Instance.profilePicture+ " \nEs igual a null: "+ (FacebookManager.Instance.profilePicture == null);
                
            }
            else
            {
                try
                {


                    StartCoroutine("whaitForProfileName");
                }
                catch(System.Exception e)
                {
                    StartCoroutine("whaitForProfileName");
                    Debug.Log("Error Corrutina" + e);
                }

            }                 

        }
    }


    /// <summary>
    /// Checks once per frame until the manager holds both name and picture, then repeats the menu
    /// update using the manager's own login flag.
    /// </summary>
    IEnumerator whaitForProfileName()
    {

        while ((FacebookManager.Instance.profileName == null) || (FacebookManager.Instance.profilePicture == null))
        {
            yield return null;
            
        }
     

        DealWithFBMenu(FacebookManager.Instance.IsLoggedIn);
    }

    /// <summary>
    /// When not logged in, it starts the login and polls so the share still happens if the login
    /// completes shortly after.
    /// </summary>
    public void Share()
    {
        if (FB.IsLoggedIn) {
            FacebookManager.Instance.FBShare(tituloShare, captionShare, msjShare);
        }
        else
        {
            FBLogin();
            try
            {
               
                StartCoroutine("whaitForLogToShare");
            }
            catch(System.Exception e)
            {      
                Debug.Log("Error Corrutina: " + e);
            }
        }
    }

    IEnumerator whaitForLogToShare()
    {
        // The counter is tested before it is decremented, so the loop waits at most 30 times at
        // 0.2 seconds, about 6 seconds. When already logged in, the && stops evaluation before the
        // counter is touched.
        int cantidad = 30;
        while(!FB.IsLoggedIn && (cantidad-- > 0))
        {
            yield return new WaitForSeconds(0.2f);
        }

        if(FB.IsLoggedIn)
            FacebookManager.Instance.FBShare(tituloShare, captionShare, msjShare);

    }

    public void Invite()
    {
        FacebookManager.Instance.Invite();

    }

    public void SharedWithUser()
    {
        FacebookManager.Instance.SharedWhitUser();      
    }

    /// <summary>
    /// Reverses what DealWithFBMenu shows and clears the manager's flag, so later checks of
    /// FacebookManager.Instance.IsLoggedIn read false.
    /// </summary>
    public void FBLogOut()
    {
        FB.LogOut();
        userPic.enabled = false;
        userName.text = string.Empty;

        buttonInvite.SetActive(false);
        buttonLogOut.SetActive(false);
        buttonShare.SetActive(false);
        buttonLogIn.SetActive(true);

        FacebookManager.Instance.IsLoggedIn = false;
    }
}
