// The host's part: a typed command taps the button that the scene would wire to a handler.
using System;
using System.Globalization;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Maps the first word of a typed line to one call on the running game, its menu or the objects
/// Escenas keeps; other words after the first are read only by "wait" and "item".
/// </summary>
public static class Comandos
{
    /// <summary>Runs one command; for "wait S" it gives the seconds to let pass, else 0.</summary>
    public static float Ejecutar(string linea)
    {
        // RemoveEmptyEntries lets extra spaces pass, so "  wait   2 " still gives two parts, and
        // an empty or blank line gives none and returns 0 at once.
        string[] partes = linea.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
        if (partes.Length == 0) return 0;
        // game is read outside the try but only dereferenced inside it, so when AppStruct.game is
        // null, a command that uses it ends in the catch message instead of escaping to the frame
        // loop.
        DesplazarPista game = AppStruct.game;
        try
        {
            switch (partes[0])
            {
                // InvariantCulture makes "wait 0.5" mean half a second whatever the machine's
                // locale; a missing or unreadable number throws, is caught below, and the line
                // returns 0.
                case "wait": return float.Parse(partes[1], CultureInfo.InvariantCulture);
                case "screen": Pantalla(); break;
                case "back": Engine.PressKey(KeyCode.Escape); break;
                case "play": game.menu.PlayGame(); break;
                case "shop": game.menu.showShop(1); break;
                case "close": game.menu.showShop(0); break;
                case "item": game.menu.shopSelectItem(int.Parse(partes[1])); break;
                case "buy": game.menu.buyConsumable(true); break;
                case "noads": game.menu.buyNoAds(); break;
                case "coins10": game.menu.buyCoins10(); break;
                case "coins25": game.menu.buyCoins25(); break;
                case "sound": game.menu.soundOnOff(true); break;
                case "km": game.menu.klmMillas(true); break;
                case "left": Escenas.seleccion.selectCar(0); break;
                case "right": Escenas.seleccion.selectCar(1); break;
                case "video": game.menu.verVideo(); break;
                case "continue": game.usarCoins(); break;
                case "rate": Escenas.compartir.RateUs(); break;
                case "share": Escenas.compartir.shareScreenShot(); break;
                case "sharetext": Escenas.compartir.OnAndroidTextSharingClick(); break;
                case "achievements": game.menu.gpgShowAchivement(); break;
                case "ranking": game.menu.gpgShowLeaderboardSpeed(); break;
                case "rankingcars": game.menu.gpgShowLeaderboardCars(); break;
                case "fblogin": Escenas.facebook.FBLogin(); break;
                case "fbshare": Escenas.facebook.Share(); break;
                case "fbinvite": Escenas.facebook.Invite(); break;
                case "fbshareuser": Escenas.facebook.SharedWithUser(); break;
                case "fblogout": Escenas.facebook.FBLogOut(); break;
                case "log": game.showLog(); break;
                case "god": game.GodMode(); break;
                case "addcoins": game.agregarCoins(); break;
                case "logro": game.forceLogro(); break;
                case "crash": game.forceGameOver(); break;
                case "reset": game.restart(); break;
                case "hidedebug": game.hideDebug(); break;
                // An unknown word is printed and counts as a command that takes no time.
                default: Console.WriteLine("Comando desconocido: " + partes[0]); break;
            }
        }
        catch (Exception e)
        {
            // Any exception from a handler, including a missing argument for "item", stops only
            // this line; the method still returns 0, so the caller runs no extra frames.
            Console.WriteLine("No se puede ahora (" + partes[0] + "): " + e.Message);
        }
        return 0;
    }

    /// <summary>Prints each active text and each shown sprite.</summary>
    public static void Pantalla()
    {
        Console.WriteLine("--- pantalla ---");
        // Walks every root object depth-first.
        foreach (var go in Engine.Roots) Mostrar(go.transform);
        Console.WriteLine("----------------");
    }

    /// <summary>
    /// An inactive object is skipped together with its whole subtree, so a descendant prints only
    /// when every object on its path from the root is active.
    /// </summary>
    static void Mostrar(Transform t)
    {
        if (!t.gameObject.activeSelf) return;
        var texto = t.GetComponent<Text>();
        // Blank texts are skipped, so labels created with the default "" in Escenas stay silent
        // until a script fills them.
        if (texto && texto.enabled && texto.text != "") Console.WriteLine(t.name + ": " + texto.text);
        var imagen = t.GetComponent<Image>();
        // overrideSprite is checked before sprite, so a swapped icon prints under its new name.
        if (imagen && imagen.enabled && (imagen.overrideSprite ?? imagen.sprite) != null) Console.WriteLine(t.name + ": [" + (imagen.overrideSprite ?? imagen.sprite).name + "]");
        var sprite = t.GetComponent<SpriteRenderer>();
        if (sprite && sprite.sprite != null) Console.WriteLine(t.name + ": [" + sprite.sprite.name + "]");
        // Children are visited in hierarchy order, so the printout follows the order in which
        // Escenas created them.
        foreach (Transform hijo in t) Mostrar(hijo);
    }
}
