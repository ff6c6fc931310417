// Stand-in for the Unity engine: objects, game objects, components and transforms.
// Plain, but it really runs the scripts (see Engine.cs for the frame loop).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>
    /// Objects follow Unity's lifetime rule. A destroyed object, or a component that was never
    /// attached, compares equal to null and converts to false. Destroy only queues the object for
    /// Engine.Step to remove at the end of the frame.
    /// </summary>
    public class Object
    {
        string nombre;
        internal bool destruido;

        public virtual string name { get { return nombre; } set { nombre = value; } }

        internal virtual bool EsNulo() { return destruido; }

        static bool Nulo(Object o) { return ReferenceEquals(o, null) || o.EsNulo(); }

        public static implicit operator bool(Object o) { return !Nulo(o); }
        public static bool operator ==(Object a, Object b) { return Nulo(a) ? Nulo(b) : !Nulo(b) && ReferenceEquals(a, b); }
        public static bool operator !=(Object a, Object b) { return !(a == b); }
        public override bool Equals(object o) { return o is Object obj ? this == obj : o == null && Nulo(this); }
        public override int GetHashCode() { return base.GetHashCode(); }
        public override string ToString() { return name + " (" + GetType().Name + ")"; }

        /// <summary>Destroys the object or component at the end of the frame.</summary>
        public static void Destroy(Object o) { if (!Nulo(o)) Engine.porDestruir.Add(o); }

        public static void DestroyImmediate(Object o)
        {
            if (Nulo(o)) return;
            if (o is GameObject go) go.Destruir();
            else if (o is Component c) c.gameObject.QuitarComponente(c);
            else o.destruido = true;
        }

        public static void DontDestroyOnLoad(Object o)
        {
            GameObject go = o is Component c ? c.gameObject : o as GameObject;
            // Unity applies DontDestroyOnLoad only to root objects and warns otherwise, while this
            // stub marks the root of the hierarchy as kept.
            if (go) go.transform.Raiz().gameObject.conservar = true;
        }

        /// <summary>Copies the whole hierarchy with its components and their field values.</summary>
        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation, Transform parent)
        {
            GameObject fuente = original is Component c ? c.gameObject : (GameObject)original;
            var mapa = new Dictionary<Object, Object>();
            GameObject copia = Copiar(fuente, parent, mapa);
            foreach (var par in mapa)
                if (par.Value is Component nuevo && !(nuevo is Transform))
                    for (Type t = nuevo.GetType(); t != typeof(Component); t = t.BaseType)
                        foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                            if (f.GetValue(nuevo) is Object valor && mapa.TryGetValue(valor, out Object otro))
                                f.SetValue(nuevo, otro);
            // The rotation argument is ignored here, whereas Unity gives the clone that rotation.
            copia.transform.position = position;
            copia.name = fuente.name + "(Clone)";
            Engine.Despertar(copia);
            return original is Component oc ? mapa[oc] : copia;
        }

        static GameObject Copiar(GameObject fuente, Transform padre, Dictionary<Object, Object> mapa)
        {
            var go = new GameObject(fuente.name) { activo = fuente.activo };
            go.transform.SetParent(padre);
            go.transform.localPosition = fuente.transform.localPosition;
            go.transform.eulerAngles = fuente.transform.eulerAngles;
            mapa[fuente] = go;
            mapa[fuente.transform] = go.transform;
            foreach (var comp in fuente.componentes)
            {
                if (comp is Transform) continue;
                // MemberwiseClone copies every field, private and non-serialized ones included,
                // while Unity's Instantiate copies only serialized fields.
                var nuevo = (Component)comp.MemberwiseClone();
                nuevo.gameObject = go;
                nuevo.iniciado = false;
                nuevo.despierto = false;
                go.componentes.Add(nuevo);
                mapa[comp] = nuevo;
            }
            foreach (Transform hijo in fuente.transform) Copiar(hijo.gameObject, go.transform, mapa);
            return go;
        }
    }

    public class GameObject : Object
    {
        internal List<Component> componentes = new List<Component>();
        internal bool activo = true, conservar;
        public Transform transform { get; private set; }
        public GameObject gameObject { get { return this; } }

        public GameObject() : this("New Game Object") { }

        public GameObject(string name)
        {
            this.name = name;
            transform = new Transform { gameObject = this };
            componentes.Add(transform);
            Engine.raices.Add(transform);
        }

        public bool activeSelf { get { return activo; } }
        public bool activeInHierarchy { get { return activo && !destruido && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); } }

        public void SetActive(bool valor)
        {
            if (activo == valor) return;
            activo = valor;
            // Unity also sends OnDisable and OnEnable here. This stub sends neither and only sends
            // Awake to behaviours not yet woken.
            if (!valor) Engine.DetenerCorrutinas(this);
            else Engine.Despertar(this);
        }

        public T AddComponent<T>() where T : Component, new()
        {
            var c = new T { gameObject = this };
            componentes.Add(c);
            Engine.Despertar(this);
            return c;
        }

        public T GetComponent<T>() { return componentes.Where(c => !c.destruido).OfType<T>().FirstOrDefault(); }
        public T GetComponentInChildren<T>() { return transform.GetComponentInChildren<T>(); }

        internal void QuitarComponente(Component c)
        {
            c.destruido = true;
            componentes.Remove(c);
            Engine.DetenerCorrutinas(c);
        }

        internal void Destruir()
        {
            if (destruido) return;
            foreach (Transform hijo in transform.hijos.ToList()) hijo.gameObject.Destruir();
            Engine.DetenerCorrutinas(this);
            destruido = true;
            foreach (var c in componentes) c.destruido = true;
            transform.SetParent(null);
            Engine.raices.Remove(transform);
        }
    }

    public class Component : Object
    {
        internal bool iniciado, despierto;
        public GameObject gameObject { get; internal set; }
        public Transform transform { get { return gameObject.transform; } }
        public override string name { get { return gameObject.name; } set { gameObject.name = value; } }

        // A component made with new, not attached, compares equal to null.
        internal override bool EsNulo() { return destruido || ReferenceEquals(gameObject, null); }

        public T GetComponent<T>() { return gameObject.GetComponent<T>(); }

        public T GetComponentInChildren<T>()
        {
            T propio = GetComponent<T>();
            if (propio != null) return propio;
            // Inactive children are searched too, unlike Unity's GetComponentInChildren, which
            // skips inactive objects by default.
            foreach (Transform hijo in transform)
            {
                T encontrado = hijo.GetComponentInChildren<T>();
                if (encontrado != null) return encontrado;
            }
            return default(T);
        }
    }

    public class Behaviour : Component
    {
        public bool enabled = true;
        public bool isActiveAndEnabled { get { return enabled && gameObject.activeInHierarchy; } }
    }

    public class MonoBehaviour : Behaviour
    {
        public Coroutine StartCoroutine(IEnumerator rutina) { return Engine.Iniciar(this, rutina); }

        public Coroutine StartCoroutine(string metodo)
        {
            var m = GetType().GetMethod(metodo, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            var c = StartCoroutine((IEnumerator)m.Invoke(this, null));
            if (c != null) c.nombre = metodo;
            return c;
        }

        /// <summary>Stops the coroutines that this behaviour started by that method name.</summary>
        public void StopCoroutine(string metodo) { Engine.DetenerCorrutinas(this, metodo); }

        public void StopAllCoroutines() { Engine.DetenerCorrutinas(this); }
    }

    public enum Space { World, Self }

    public class Transform : Component, IEnumerable
    {
        Transform padre;
        internal List<Transform> hijos = new List<Transform>();
        Vector3 angulos;
        public Vector3 localPosition;

        public Transform parent { get { return padre; } set { SetParent(value); } }
        public int childCount { get { return hijos.Count; } }
        public Transform GetChild(int i) { return hijos[i]; }
        public IEnumerator GetEnumerator() { return hijos.ToList().GetEnumerator(); }

        // World position is the parent's world position plus the local one.
        public Vector3 position
        {
            // Unity also applies the parent's rotation and scale, while this stub only adds
            // positions.
            get { return padre == null ? localPosition : padre.position + localPosition; }
            set { localPosition = padre == null ? value : value - padre.position; }
        }

        public Vector3 eulerAngles
        {
            get { return angulos; }
            set { angulos = new Vector3(Normal(value.x), Normal(value.y), Normal(value.z)); }
        }

        static float Normal(float a) { a %= 360f; return a < 0 ? a + 360f : a; }

        /// <summary>
        /// The relativeTo argument is ignored and the angles simply add, whereas Unity composes
        /// rotations, about local axes for Space.Self.
        /// </summary>
        public void Rotate(float x, float y, float z, Space relativeTo) { eulerAngles = angulos + new Vector3(x, y, z); }

        // Like the engine, the world position stays when the parent changes.
        public void SetParent(Transform nuevo)
        {
            Vector3 mundo = position;
            if (padre != null) padre.hijos.Remove(this); else Engine.raices.Remove(this);
            padre = nuevo;
            if (nuevo != null) nuevo.hijos.Add(this); else if (!gameObject.destruido) Engine.raices.Add(this);
            position = mundo;
        }

        internal Transform Raiz() { return padre == null ? this : padre.Raiz(); }
    }
}
