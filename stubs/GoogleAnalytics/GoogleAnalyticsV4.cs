// Stand-in for the Google Analytics plugin: prints each session, screen and event, and keeps
// itself across scene loads.
using System;
using UnityEngine;

public class GoogleAnalyticsV4 : MonoBehaviour
{
    void Awake() { DontDestroyOnLoad(gameObject); }

    public void StartSession() { Console.WriteLine("Analytics: sesión iniciada"); }
    public void LogScreen(string title) { Console.WriteLine("Analytics: pantalla " + title); }

    public void LogEvent(string eventCategory, string eventAction, string eventLabel, long value)
    {
        Console.WriteLine("Analytics: evento " + eventCategory + " / " + eventAction + " / " + eventLabel + " / " + value);
    }
}
