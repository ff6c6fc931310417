// Stand-in for the Unity engine: value types, time, random, input, the application, saved
// settings (PlayerPrefs in a file) and placeholder assets (no art ships).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    /// <summary>
    /// Value types and engine services are reduced to fixed or environment-driven answers. Where
    /// Unity would query the device, this stub returns set values.
    /// </summary>
    public struct Vector3
    {
        public float x, y, z;
        public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
        public void Set(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
        public static Vector3 operator +(Vector3 a, Vector3 b) { return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z); }
        public static Vector3 operator -(Vector3 a, Vector3 b) { return new Vector3(a.x - b.x, a.y - b.y, a.z - b.z); }
        public static Vector3 operator *(Vector3 a, float f) { return new Vector3(a.x * f, a.y * f, a.z * f); }
        public float magnitude { get { return (float)Math.Sqrt(x * x + y * y + z * z); } }

        public static Vector3 MoveTowards(Vector3 actual, Vector3 destino, float paso)
        {
            Vector3 d = destino - actual;
            float dist = d.magnitude;
            return dist <= paso || dist == 0f ? destino : actual + d * (paso / dist);
        }

        public static Vector3 Lerp(Vector3 a, Vector3 b, float t) { return a + (b - a) * Mathf.Clamp01(t); }
    }

    public struct Vector2
    {
        public float x, y;
        public Vector2(float x, float y) { this.x = x; this.y = y; }
    }

    public struct Quaternion
    {
        public static Quaternion identity { get { return new Quaternion(); } }
    }

    public struct Color
    {
        public float r, g, b, a;
        public Color(float r, float g, float b, float a) { this.r = r; this.g = g; this.b = b; this.a = a; }
        public static Color red { get { return new Color(1, 0, 0, 1); } }
        public static Color white { get { return new Color(1, 1, 1, 1); } }
    }

    public struct Rect
    {
        public float x, y, width, height;
        public Rect(float x, float y, float width, float height) { this.x = x; this.y = y; this.width = width; this.height = height; }
    }

    public enum KeyCode { None, Escape }
    public enum SystemLanguage { English, Spanish }
    public enum NetworkReachability { NotReachable, ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork }
    public enum TextAnchor { UpperLeft, UpperCenter, UpperRight, MiddleLeft, MiddleCenter, MiddleRight, LowerLeft, LowerCenter, LowerRight }

    public static class Mathf
    {
        public static float Round(float f) { return (float)Math.Round(f, MidpointRounding.ToEven); }
        public static float Clamp01(float f) { return f < 0 ? 0 : f > 1 ? 1 : f; }
    }

    public static class Random
    {
        static System.Random azar = new System.Random();
        /// <summary>The int max is exclusive.</summary>
        public static int Range(int min, int max) { return max <= min ? min : azar.Next(min, max); }
        public static float Range(float min, float max) { return min + (float)azar.NextDouble() * (max - min); }
    }

    public static class Time
    {
        public static float deltaTime;
        public static float timeScale = 1f;
    }

    public static class Debug
    {
        public static void Log(object mensaje) { Console.WriteLine(mensaje); }
        public static void LogException(Exception e) { Console.Error.WriteLine(e.GetType().Name + ": " + e.Message + " " + e.StackTrace?.Split('\n').FirstOrDefault()?.Trim()); }
        public static void DrawRay(Vector3 inicio, Vector3 direccion, Color color) { }
    }

    public static class Screen
    {
        /// <summary>
        /// The size is fixed in portrait, whereas Unity reports the real screen or window.
        /// </summary>
        public static int width { get { return 720; } }
        public static int height { get { return 1280; } }
        public static int sleepTimeout;
    }

    public static class Input
    {
        /// <summary>Keys that the host holds down for one frame (Engine.PressKey).</summary>
        public static bool GetKey(KeyCode tecla) { return Engine.teclas.Contains(tecla); }
    }

    public static class Application
    {
        public static SystemLanguage systemLanguage
        {
            get
            {
                // The language comes from the LC_ALL or LANG environment variable: Spanish when it
                // starts with es, English otherwise. Unity asks the operating system instead.
                string idioma = Environment.GetEnvironmentVariable("LC_ALL");
                if (string.IsNullOrEmpty(idioma)) idioma = Environment.GetEnvironmentVariable("LANG") ?? "";
                return idioma.StartsWith("es") ? SystemLanguage.Spanish : SystemLanguage.English;
            }
        }

        public static bool isEditor { get { return false; } }
        /// <summary>
        /// Unity reports the editor state and the device's real network reachability, while here
        /// both are fixed.
        /// </summary>
        public static NetworkReachability internetReachability { get { return NetworkReachability.ReachableViaLocalAreaNetwork; } }
        /// <summary>
        /// Unity picks a platform folder, while here the path is the PERSISTENT_DATA_PATH variable,
        /// or a save folder under the working directory.
        /// </summary>
        public static string persistentDataPath { get { return Path.GetFullPath(Environment.GetEnvironmentVariable("PERSISTENT_DATA_PATH") ?? "save"); } }
        public static void OpenURL(string url) { Console.WriteLine("Abrir URL: " + url); }
    }

    /// <summary>Settings kept in a file under Application.persistentDataPath.</summary>
    public static class PlayerPrefs
    {
        static string Archivo() { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.txt"); }

        static Dictionary<string, string> Valores()
        {
            return File.Exists(Archivo())
                ? File.ReadAllLines(Archivo()).Select(l => l.Split('\t')).Where(p => p.Length == 2).ToDictionary(p => p[0], p => p[1])
                : new Dictionary<string, string>();
        }

        /// <summary>
        /// Each set rereads and rewrites the whole file at once, whereas Unity keeps values in
        /// memory until PlayerPrefs.Save or quit.
        /// </summary>
        static void Poner(string key, string valor)
        {
            var valores = Valores();
            valores[key] = valor;
            Directory.CreateDirectory(Application.persistentDataPath);
            File.WriteAllLines(Archivo(), valores.Select(p => p.Key + "\t" + p.Value));
        }

        static string Leer(string key) { string v; return Valores().TryGetValue(key, out v) ? v : null; }

        public static int GetInt(string key, int defaultValue) { string v = Leer(key); return v == null ? defaultValue : int.Parse(v, CultureInfo.InvariantCulture); }
        public static float GetFloat(string key, float defaultValue) { string v = Leer(key); return v == null ? defaultValue : float.Parse(v, CultureInfo.InvariantCulture); }
        public static string GetString(string key, string defaultValue) { return Leer(key) ?? defaultValue; }
        public static void SetInt(string key, int value) { Poner(key, value.ToString(CultureInfo.InvariantCulture)); }
        public static void SetFloat(string key, float value) { Poner(key, value.ToString("R", CultureInfo.InvariantCulture)); }
        public static void SetString(string key, string value) { Poner(key, value); }
    }

    /// <summary>No art ships: a load gives a blank placeholder of the asked type, named after the path.</summary>
    public static class Resources
    {
        static Dictionary<string, Object> cargados = new Dictionary<string, Object>();

        public static Object Load(string path)
        {
            return Load(path, path.StartsWith("Animator/") ? typeof(RuntimeAnimatorController) : typeof(Object));
        }

        public static Object Load(string path, Type systemTypeInstance)
        {
            string clave = systemTypeInstance.Name + ":" + path;
            if (!cargados.ContainsKey(clave))
            {
                var recurso = (Object)Activator.CreateInstance(systemTypeInstance);
                recurso.name = path;
                cargados[clave] = recurso;
            }
            return cargados[clave];
        }
    }
}
