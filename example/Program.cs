// The start: registers the scenes, loads F1_Splash and runs frames in real time, reading typed
// commands between frames. "quit", or the end of the input, ends the program.
using System;
using System.Collections.Concurrent;
using System.Threading;
using UnityEngine;
using UnityEngine.SceneManagement;

public static class Program
{
    public static void Main()
    {
        var lineas = new BlockingCollection<string>();
        new Thread(() =>
        {
            string linea;
            while ((linea = Console.ReadLine()) != null) lineas.Add(linea);
            lineas.CompleteAdding();
        }) { IsBackground = true }.Start();

        Escenas.Registrar();
        SceneManager.LoadScene("F1_Splash");
        while (!lineas.IsCompleted)
        {
            Engine.RunFor(0.016f);
            string linea;
            while (lineas.TryTake(out linea))
            {
                if (linea.Trim() == "quit") return;
                float espera = Comandos.Ejecutar(linea);
                if (espera > 0) Engine.RunFor(espera);
            }
        }
    }
}
