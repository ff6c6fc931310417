// Stand-in for the Unity engine: the frame loop that the host drives. Messages by reflection,
// coroutines, trigger contacts, queued callbacks and scene loading.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Reflection;
using System.Threading;

namespace UnityEngine
{
    /// <summary>
    /// Each Step drives the behaviours through one frame: Start, Update, resumed coroutines, box
    /// contacts, queued callbacks, end-of-frame coroutines, queued destroys, then any pending scene
    /// load. Unlike Unity, Coroutine here does not derive from YieldInstruction.
    /// </summary>
    public class Coroutine
    {
        internal MonoBehaviour dueno;
        internal IEnumerator rutina;
        internal object espera;
        internal float hasta;
        internal bool terminada;
        internal int cuadro;
        internal string nombre;
    }

    public class YieldInstruction { }

    public class WaitForSeconds : YieldInstruction
    {
        internal float segundos;
        public WaitForSeconds(float seconds) { segundos = seconds; }
    }

    public class WaitForEndOfFrame : YieldInstruction { }

    /// <summary>The host's part: scene builders, one frame at a time, or frames in real time.</summary>
    public static class Engine
    {
        internal static List<Transform> raices = new List<Transform>();
        internal static List<Object> porDestruir = new List<Object>();
        static List<Coroutine> corrutinas = new List<Coroutine>();
        static List<Action> llamadas = new List<Action>();
        static HashSet<(BoxCollider, BoxCollider)> contactos = new HashSet<(BoxCollider, BoxCollider)>();
        static Dictionary<string, Action> escenas = new Dictionary<string, Action>();
        static string escenaPendiente;
        static bool construyendo;
        internal static float tiempo;
        static int cuadro;
        internal static HashSet<KeyCode> teclas = new HashSet<KeyCode>(), teclasPendientes = new HashSet<KeyCode>();

        public static void RegisterScene(string nombre, Action constructor) { escenas[nombre] = constructor; }

        /// <summary>Root objects of the loaded scenes, in the order they were made.</summary>
        public static IEnumerable<GameObject> Roots { get { return raices.Select(t => t.gameObject).ToList(); } }

        /// <summary>Holds a key down during the next frame.</summary>
        public static void PressKey(KeyCode tecla) { teclasPendientes.Add(tecla); }

        /// <summary>Runs frames in real time for the given seconds.</summary>
        public static void RunFor(float segundos)
        {
            var reloj = Stopwatch.StartNew();
            double anterior = 0;
            do
            {
                Thread.Sleep(16);
                double ahora = reloj.Elapsed.TotalSeconds;
                Step((float)(ahora - anterior));
                anterior = ahora;
            } while (reloj.Elapsed.TotalSeconds < segundos);
        }

        /// <summary>Runs one frame of the given real duration.</summary>
        public static void Step(float dt)
        {
            Time.deltaTime = dt * Time.timeScale;
            tiempo += Time.deltaTime;
            teclas = teclasPendientes;
            teclasPendientes = new HashSet<KeyCode>();
            cuadro++;
            var pendientes = llamadas;
            llamadas = new List<Action>();

            var activos = Comportamientos();
            foreach (var b in activos.Where(b => !b.iniciado))
            {
                b.iniciado = true;
                Mensaje(b, "Start");
            }
            foreach (var b in activos.Where(b => b.iniciado && b.isActiveAndEnabled)) Mensaje(b, "Update");
            foreach (var c in corrutinas.ToList())
                if (!c.terminada && c.cuadro < cuadro && !(c.espera is WaitForEndOfFrame) && Lista(c)) Avanzar(c);
            Contactos();
            // Audio time grows with the frame length and ignores pitch, whereas Unity's playback
            // position moves faster at a higher pitch.
            foreach (var a in Componentes<AudioSource>()) if (a.isPlaying) a.time += dt;
            foreach (var llamada in pendientes) Proteger(llamada);
            foreach (var c in corrutinas.ToList()) if (!c.terminada && c.espera is WaitForEndOfFrame) Avanzar(c);
            foreach (var o in porDestruir.ToList()) Object.DestroyImmediate(o);
            porDestruir.Clear();
            if (escenaPendiente != null) CargarEscena();
        }

        internal static void LoadScene(string nombre) { escenaPendiente = nombre; }

        static void CargarEscena()
        {
            string nombre = escenaPendiente;
            escenaPendiente = null;
            foreach (var t in raices.ToList()) if (!t.gameObject.conservar) t.gameObject.Destruir();
            construyendo = true;
            try { escenas[nombre](); }
            finally { construyendo = false; }
            foreach (var t in raices.ToList()) Despertar(t.gameObject);
        }

        /// <summary>Queues a callback for the next frame, as the services answer.</summary>
        internal static void Later(Action llamada) { llamadas.Add(llamada); }

        internal static IEnumerable<T> Componentes<T>() where T : Component
        {
            var lista = new List<T>();
            foreach (var t in raices.ToList()) Recorrer(t, lista);
            return lista;
        }

        static void Recorrer<T>(Transform t, List<T> lista) where T : Component
        {
            if (!t.gameObject.activeSelf) return;
            lista.AddRange(t.gameObject.componentes.OfType<T>());
            foreach (Transform hijo in t) Recorrer(hijo, lista);
        }

        static List<MonoBehaviour> Comportamientos()
        {
            return Componentes<MonoBehaviour>().Where(b => b.enabled).ToList();
        }

        // Awake goes to the behaviours of an active object once, when the scene is built or the
        // component is added.
        internal static void Despertar(GameObject go)
        {
            if (construyendo || !go.activeInHierarchy) return;
            foreach (var b in go.componentes.OfType<MonoBehaviour>().Where(b => !b.despierto).ToList())
            {
                b.despierto = true;
                Mensaje(b, "Awake");
            }
            foreach (Transform hijo in go.transform) Despertar(hijo.gameObject);
        }

        internal static void Mensaje(Component c, string metodo, params object[] args)
        {
            var m = c.GetType().GetMethod(metodo, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            if (m == null || m.GetParameters().Length != args.Length || c.destruido) return;
            Proteger(() =>
            {
                try { m.Invoke(c, args); }
                catch (TargetInvocationException e) { throw e.InnerException; }
            });
        }

        // An exception is logged and the frame goes on, as in the engine.
        static bool Proteger(Action accion)
        {
            try { accion(); return true; }
            catch (Exception e) { Debug.LogException(e); return false; }
        }

        internal static Coroutine Iniciar(MonoBehaviour dueno, IEnumerator rutina)
        {
            if (!dueno || !dueno.gameObject.activeInHierarchy)
            {
                Debug.Log("Coroutine couldn't be started because the game object is inactive");
                return null;
            }
            var c = new Coroutine { dueno = dueno, rutina = rutina };
            corrutinas.Add(c);
            Avanzar(c);
            return c;
        }

        static bool Lista(Coroutine c)
        {
            if (c.espera is WaitForSeconds) return tiempo >= c.hasta;
            if (c.espera is Coroutine hija) return hija.terminada;
            return true;
        }

        static void Avanzar(Coroutine c)
        {
            bool sigue = false;
            c.cuadro = cuadro;
            if (!Proteger(() => sigue = c.rutina.MoveNext()) || !sigue)
            {
                Terminar(c);
                return;
            }
            c.espera = c.rutina.Current;
            if (c.espera is WaitForSeconds w) c.hasta = tiempo + w.segundos;
        }

        static void Terminar(Coroutine c)
        {
            c.terminada = true;
            corrutinas.Remove(c);
        }

        internal static void DetenerCorrutinas(Object duenoOObjeto, string nombre = null)
        {
            foreach (var c in corrutinas.ToList())
            {
                bool suya = duenoOObjeto is GameObject go ? Dentro(c.dueno.transform, go.transform) : ReferenceEquals(c.dueno, duenoOObjeto);
                if (suya && (nombre == null || c.nombre == nombre)) Terminar(c);
            }
        }

        static bool Dentro(Transform t, Transform raiz) { return t != null && (ReferenceEquals(t, raiz) || Dentro(t.parent, raiz)); }

        // When two box colliders start to overlap, each side's behaviours get OnTriggerEnter once.
        static void Contactos()
        {
            // Unity sends trigger messages only when a collider is a trigger and one side has a
            // Rigidbody. This stub pairs every enabled box without either and never sends
            // OnTriggerStay or OnTriggerExit.
            var cajas = Componentes<BoxCollider>().Where(b => b.enabled).ToList();
            var ahora = new HashSet<(BoxCollider, BoxCollider)>();
            for (int i = 0; i < cajas.Count; i++)
                for (int j = i + 1; j < cajas.Count; j++)
                    if (cajas[i].Toca(cajas[j])) ahora.Add((cajas[i], cajas[j]));
            foreach (var (a, b) in ahora.Where(p => !contactos.Contains(p)).ToList())
            {
                foreach (var m in a.gameObject.componentes.OfType<MonoBehaviour>().ToList()) Mensaje(m, "OnTriggerEnter", b);
                foreach (var m in b.gameObject.componentes.OfType<MonoBehaviour>().ToList()) Mensaje(m, "OnTriggerEnter", a);
            }
            contactos = ahora;
        }
    }
}
