/*
 * Keeps one lazily created Facebook session. InitFB initializes the SDK once, copies the login
 * state and, when already logged in, asks for the profile; getProfile fills profileName and
 * profilePicture from two separate graph callbacks, which may arrive in either order. Sharing and
 * inviting build Uris from the three URL fields, so callers must set those first, because new Uri
 * throws on null. Every SDK answer is appended to debug.
 */
using System;
using Facebook.Unity;
using UnityEngine;

/// <summary>
/// Sesion de Facebook: inicia el SDK, lee nombre y foto del perfil, comparte e invita.
/// </summary>
public class FacebookManager
{
    private static FacebookManager instance;
    public static FacebookManager Instance
    {
        get
        {
            if (instance == null)
                instance = new FacebookManager();
            return instance;
        }
    }

    public string urlPicGameShare;
    public string urlPicInvite;
    public string urlPicGameAlternative;
    public string debug = "";
    public bool IsLoggedIn = false;
    public string profileName;
    public Sprite profilePicture;

    public void InitFB()
    {
        if (FB.IsInitialized)
            return;
        FB.Init(() =>
        {
            debug += "FB Init\n";
            // The assignment happens inside the condition: IsLoggedIn takes FB.IsLoggedIn, and the
            // profile is requested only when it is true.
            if (IsLoggedIn = FB.IsLoggedIn)
                getProfile();
        });
    }

    public void getProfile()
    {
        FB.API("/me?fields=name", HttpMethod.GET, (IGraphResult result) =>
        {
            debug += "FB nombre: " + result.Error + "\n";
            if (result.Error == null)
                profileName = "" + result.ResultDictionary["name"];
        });
        FB.API("/me/picture?type=square&height=128&width=128", HttpMethod.GET, (IGraphResult result) =>
        {
            debug += "FB foto: " + result.Error + "\n";
            if (result.Error == null && result.Texture != null)
                profilePicture = Sprite.Create(result.Texture, new Rect(0, 0, result.Texture.width, result.Texture.height), new Vector2(0, 0));
        });
    }

    public void FBShare(string title, string caption, string message)
    {
        // Caption and message are joined with one space into a single description.
        FB.ShareLink(new Uri(urlPicGameAlternative), title, caption + " " + message, new Uri(urlPicGameShare), Resultado);
    }

    public void Invite()
    {
        FB.Mobile.AppInvite(new Uri(urlPicGameAlternative), new Uri(urlPicInvite), Resultado);
    }

    public void SharedWhitUser()
    {
        FB.FeedShare(link: new Uri(urlPicGameAlternative), picture: new Uri(urlPicGameShare), callback: Resultado);
    }

    private void Resultado(IResult result)
    {
        debug += "FB resultado: " + result.Error + "\n";
    }
}
