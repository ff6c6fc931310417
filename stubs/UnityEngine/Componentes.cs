// Stand-in for the Unity engine: the components and assets that the scripts use. Silent audio,
// blank images, state-only animation; the Android bridge prints the intent it starts.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Sprite : Object
    {
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) { return new Sprite { name = texture.name }; }
    }

    public class RuntimeAnimatorController : Object { }

    public class Animator : Behaviour
    {
        public RuntimeAnimatorController runtimeAnimatorController;
    }

    public class ParticleSystem : Component
    {
        public bool isPlaying;
        public void Play() { isPlaying = true; }
    }

    public class Camera : Behaviour { }

    public class Renderer : Component { }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite;
        public Color color = Color.white;
        public bool flipX;
    }

    public class AudioSource : Behaviour
    {
        public float pitch = 1f;
        /// <summary>Seconds played; it advances while the source plays.</summary>
        public float time;
        public bool isPlaying { get; private set; }
        public void Play() { isPlaying = true; time = 0f; }
        public void Stop() { isPlaying = false; time = 0f; }
        public void Pause() { isPlaying = false; }
    }

    public class Collision { }

    public class Collider : Component
    {
        public bool enabled = true;
    }

    public class BoxCollider : Collider
    {
        public Vector3 center;
        public Vector3 size = new Vector3(1, 1, 1);

        // Boxes overlap in x and y; z is left aside as in the 2D scenes.
        internal bool Toca(BoxCollider otro)
        {
            Vector3 a = transform.position + center, b = otro.transform.position + otro.center;
            return Math.Abs(a.x - b.x) * 2 < size.x + otro.size.x && Math.Abs(a.y - b.y) * 2 < size.y + otro.size.y;
        }
    }

    /// <summary>A blank mid-grey image.</summary>
    public class Texture2D : Object
    {
        public int width, height;
        public Texture2D(int width, int height) { this.width = width; this.height = height; name = "Texture2D"; }
        public void ReadPixels(Rect source, int destX, int destY) { }
        public void Apply() { }

        /// <summary>A baseline greyscale JPEG: every 8x8 block is flat grey, so each codes as two bits.</summary>
        public byte[] EncodeToJPG()
        {
            var j = new List<byte> { 0xFF, 0xD8, 0xFF, 0xDB, 0, 67, 0 };
            j.AddRange(Enumerable.Repeat((byte)1, 64));
            j.AddRange(new byte[] { 0xFF, 0xC0, 0, 11, 8, (byte)(height >> 8), (byte)height, (byte)(width >> 8), (byte)width, 1, 1, 0x11, 0 });
            foreach (byte tabla in new byte[] { 0x00, 0x10 })
            {
                j.AddRange(new byte[] { 0xFF, 0xC4, 0, 20, tabla, 1 });
                j.AddRange(new byte[16]);
            }
            j.AddRange(new byte[] { 0xFF, 0xDA, 0, 8, 1, 1, 0, 0, 63, 0 });
            int bits = ((width + 7) / 8) * ((height + 7) / 8) * 2;
            j.AddRange(new byte[bits / 8]);
            if (bits % 8 != 0) j.Add((byte)(0xFF >> (bits % 8)));
            j.AddRange(new byte[] { 0xFF, 0xD9 });
            return j.ToArray();
        }
    }

    /// <summary>The device's stand-in: records the calls made on a Java object.</summary>
    public class AndroidJavaObject
    {
        internal string clase;
        List<string> llamadas = new List<string>();

        public AndroidJavaObject(string className, params object[] args) { clase = className; }

        public T Call<T>(string metodo, params object[] args)
        {
            llamadas.Add(metodo + "(" + string.Join(", ", args) + ")");
            return this is T propio ? propio : default(T);
        }

        public void Call(string metodo, params object[] args)
        {
            if (metodo == "startActivity") Console.WriteLine("Android " + clase + ".startActivity: " + args[0]);
            else llamadas.Add(metodo + "(" + string.Join(", ", args) + ")");
        }

        public override string ToString() { return clase + (llamadas.Count > 0 ? " { " + string.Join("; ", llamadas) + " }" : ""); }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className) { }

        public T GetStatic<T>(string campo)
        {
            return (T)(typeof(T) == typeof(string) ? (object)(clase + "." + campo) : new AndroidJavaObject(clase + "." + campo));
        }

        public T CallStatic<T>(string metodo, params object[] args)
        {
            return (T)(object)new AndroidJavaObject(clase + "." + metodo + "(" + string.Join(", ", args) + ")");
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        /// <summary>At the end of the frame the scene's objects go and the host's builder makes the new one.</summary>
        public static void LoadScene(string sceneName) { Engine.LoadScene(sceneName); }
    }
}

namespace UnityEngine.UI
{
    public class Text : Behaviour
    {
        public string text = "";
        public TextAnchor alignment;
    }

    public class Image : Behaviour
    {
        public Sprite sprite, overrideSprite;
        public float fillAmount = 1f;
    }

    public class Button : Behaviour { }
}

// Namespaces that the scripts import without using a member of them.
namespace UnityEngine.Analytics { internal class Espacio { } }
namespace UnityEngine.Assertions { internal class Espacio { } }
