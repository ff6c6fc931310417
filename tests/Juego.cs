// Test helper: starts the game the way the example does, on fresh statics, with its own save
// folder and Play Games file, keeps what it prints (errors too), and steps frames of 20 ms.
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class Juego : IDisposable
{
    public readonly string carpeta = Path.Combine(Path.GetTempPath(), "juego-" + Guid.NewGuid().ToString("N"));
    readonly StringWriter salida = new StringWriter();
    readonly TextWriter consola = Console.Out, errores = Console.Error;

    public Juego(string idioma = "en_US.UTF-8", bool alHome = true)
    {
        Environment.SetEnvironmentVariable("LC_ALL", null);
        Environment.SetEnvironmentVariable("LANG", idioma);
        Environment.SetEnvironmentVariable("PLAY_GAMES_FILE", Path.Combine(carpeta, "playgames.txt"));
        Console.SetOut(salida);
        Console.SetError(salida);
        Arrancar(alHome);
    }

    static System.Collections.Generic.Dictionary<FieldInfo, object> inicial;

    // The static fields of the game, the stand-ins and the example, as they are before any start.
    static System.Collections.Generic.IEnumerable<FieldInfo> Campos()
    {
        foreach (var tipo in new[] { typeof(AppStruct), typeof(Engine), typeof(Escenas) }.SelectMany(t => t.Assembly.GetTypes()))
        {
            if (tipo.IsGenericTypeDefinition || tipo.Name.Contains("<")) continue;
            System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(tipo.TypeHandle);
            foreach (var f in tipo.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                if (!f.IsLiteral && !f.IsInitOnly) yield return f;
        }
    }

    public string Salida { get { return salida.ToString(); } }

    /// <summary>A new start of the program: fresh statics and the splash; home comes after 4 s.</summary>
    public void Arrancar(bool alHome = true, string guardado = "save")
    {
        Environment.SetEnvironmentVariable("PERSISTENT_DATA_PATH", Path.Combine(carpeta, guardado));
        if (inicial == null) inicial = Campos().ToDictionary(f => f, f => f.GetValue(null));
        foreach (var par in inicial)
        {
            object v = par.Value;
            if (v is Array a) v = a.Clone();
            else if (v != null && !(v is string) && !v.GetType().IsValueType && v.GetType().GetConstructor(Type.EmptyTypes) != null) v = Activator.CreateInstance(v.GetType());
            par.Key.SetValue(null, v);
        }
        AppStruct.lenguaje = Application.systemLanguage;
        // The same draws each run, so that a race goes the same way every time.
        typeof(UnityEngine.Random).GetField("azar", BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, new System.Random(7));
        Escenas.Registrar();
        SceneManager.LoadScene("F1_Splash");
        Esperar(alHome ? 5 : 0.1f);
    }

    public void Esperar(float segundos)
    {
        for (float t = 0; t < segundos; t += 0.02f) Engine.Step(0.02f);
    }

    /// <summary>Steps frames until the condition holds, for at most the given seconds.</summary>
    public bool Hasta(Func<bool> condicion, float segundos)
    {
        for (float t = 0; t < segundos && !condicion(); t += 0.02f) Engine.Step(0.02f);
        return condicion();
    }

    public void Tocar(params string[] comandos)
    {
        foreach (string c in comandos) Esperar(Comandos.Ejecutar(c) + 0.04f);
    }

    public static GameObject Objeto(string nombre)
    {
        return Engine.Roots.Select(r => Buscar(r.transform, nombre)).FirstOrDefault(t => t != null)?.gameObject;
    }

    static Transform Buscar(Transform t, string nombre)
    {
        if (t.name == nombre) return t;
        foreach (Transform hijo in t)
        {
            var encontrado = Buscar(hijo, nombre);
            if (encontrado != null) return encontrado;
        }
        return null;
    }

    public static string Texto(string nombre) { return Objeto(nombre).GetComponent<Text>().text; }
    public static string Imagen(string nombre) { return Objeto(nombre).GetComponent<Image>().overrideSprite.name; }
    public string Guardado(string clave) { return File.ReadAllLines(Path.Combine(Application.persistentDataPath, "PlayerPrefs.txt")).Select(l => l.Split('\t')).Where(p => p[0] == clave).Select(p => p[1]).FirstOrDefault(); }

    public void Dispose()
    {
        Console.SetOut(consola);
        Console.SetError(errores);
        Time.timeScale = 1;
        try { Directory.Delete(carpeta, true); } catch (IOException) { }
    }
}
