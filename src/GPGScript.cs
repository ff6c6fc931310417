/*
 * Holds Google Play Games helpers: setting up the platform, authenticating the local user, and
 * reporting achievements and scores. Every static helper does nothing unless the local user is
 * already authenticated, and the outcome is reported only through AppStruct.Log.
 */
using GooglePlayGames;
using GooglePlayGames.BasicApi;
using UnityEngine;

using UnityEngine.SocialPlatforms;
using UnityEngine.UI;

using Text = UnityEngine.UI.Text;


public class GPGScript : MonoBehaviour {

    /// <summary>
    /// Start2 is not one of Unity's message names, so Unity does not call it by itself. It builds a
    /// default client configuration and makes Play Games the active Social platform.
    /// </summary>
    void Start2()
    {
        PlayGamesClientConfiguration config = new
            PlayGamesClientConfiguration.Builder()
            .Build();

        PlayGamesPlatform.InitializeInstance(config);
        PlayGamesPlatform.Activate();
    }

    public void gpglogIn()
    {
        Social.localUser.Authenticate((bool success) => {
            if (success)
            {
                AppStruct.Log("You've successfully logged in");
              
            }
            else
            {
                AppStruct.Log("Login failed for some reason " + Social.Active + "  " +Social.localUser);
                
            }
        });
    }

    public static void gpgUnlockAchivement(string achievement,int puntos)
    {
        if (Social.localUser.authenticated)
        {
            // Reporting 100.0 marks the achievement fully complete; the puntos argument is not
            // used here.
            Social.ReportProgress(achievement, 100.0, (bool success) => {

                if (success)
                {
                    AppStruct.Log("You've successfully logged in");



                }
                else
                {
                    AppStruct.Log("AppStruct.Log(Login failed for some reason");
                    
                }
            });
        }
    }
    public static void gpgincrementalAchivement(string incremental,int puntos)
    {
        if (Social.localUser.authenticated)
        { 
            PlayGamesPlatform.Instance.IncrementAchievement(incremental, puntos, (bool success) => {
               
                  
          
            });
        }
    }

    public static void gpgShowAchivement()
    {
        if (Social.localUser.authenticated)
        {
            Social.ShowAchievementsUI();
        }
    }

    public static void gpgPostSpeed(int speed)
    {
        if (Social.localUser.authenticated)
        {
            // The score is sent exactly as given, and on success the leaderboard UI opens straight
            // away.
            Social.ReportScore(speed, AppStruct.GPG_ID_LEADERBOARD, (bool success) => {
                if (success)
                {
                    Social.ShowLeaderboardUI();
                    AppStruct.Log("Vel guardada");

                }
                else
                {
                    AppStruct.Log("ERROR");
                }
            });
        }
    }
}
