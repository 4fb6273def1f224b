// Stand-in for Unity's built-in components and assets the game uses: Camera, 2D physics,
// sprites, meshes, audio, Animator, CanvasGroup. Art and sound are placeholders with a name.
using System;
using System.Collections.Generic;
using UnityEngine.Events;

namespace UnityEngine
{
    /// <summary>Orthographic camera over a 1080 x 1920 screen.</summary>
    public class Camera : Behaviour
    {
        static Camera _main;
        public static Camera main { get { return _main; } set { _main = value; } }
        public float orthographicSize = 5f;

        float UnitsPerPixel { get { return 2 * orthographicSize / Screen.height; } }

        public Vector3 ScreenToWorldPoint(Vector3 p)
        {
            Vector3 c = transform.position;
            return new Vector3(c.x + (p.x - Screen.width / 2f) * UnitsPerPixel, c.y + (p.y - Screen.height / 2f) * UnitsPerPixel, c.z + p.z);
        }

        public Vector3 WorldToScreenPoint(Vector3 p)
        {
            Vector3 c = transform.position;
            return new Vector3((p.x - c.x) / UnitsPerPixel + Screen.width / 2f, (p.y - c.y) / UnitsPerPixel + Screen.height / 2f, p.z - c.z);
        }
    }

    public class Collider2D : Behaviour { }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size = new Vector2(1, 1);

        internal bool Contains(Vector2 point)
        {
            Vector3 s = transform.lossyScale;
            Vector3 c = transform.position;
            float hw = Math.Abs(size.x * s.x) / 2, hh = Math.Abs(size.y * s.y) / 2;
            return point.x >= c.x - hw && point.x <= c.x + hw && point.y >= c.y - hh && point.y <= c.y + hh;
        }
    }

    public static class Physics2D
    {
        /// <summary>The first active BoxCollider2D whose world bounds hold the point.</summary>
        public static Collider2D OverlapPoint(Vector2 point)
        {
            foreach (GameObject go in Engine.objects.ToArray())
                foreach (BoxCollider2D box in go.GetComponents<BoxCollider2D>())
                    if (box.isActiveAndEnabled && box.Contains(point)) return box;
            return null;
        }
    }

    public static class Physics
    {
        public static Vector3 gravity = new Vector3(0, -9.81f, 0);
    }

    public static class LayerMask
    {
        static readonly string[] layers = { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI", "", "", "ObjToClick" };
        public static int NameToLayer(string name) { return Array.IndexOf(layers, name); }
    }

    public class Texture2D : Object
    {
        public Texture2D(string name) { this.name = name; }
    }

    /// <summary>Placeholder art: a sprite with a name only.</summary>
    public class Sprite : Object
    {
        public Sprite(string name) { this.name = name; }
    }

    public class SpriteRenderer : Behaviour
    {
        public Sprite sprite;
        public Color color = Color.white;
    }

    public class TextMesh : Component
    {
        public string text = "";
    }

    public class Shader : Object
    {
        public static void SetGlobalTexture(string name, Texture2D value) { }
    }

    public class Material : Object
    {
        readonly Dictionary<string, float> floats = new Dictionary<string, float>();
        public Material(string name = "Material") { this.name = name; }
        public void SetFloat(string property, float value) { floats[property] = value; }
        public float GetFloat(string property) { float v; return floats.TryGetValue(property, out v) ? v : 0; }
    }

    public class Mesh : Object
    {
        public Vector3[] vertices = new Vector3[0];
        public int[] triangles = new int[0];
        public Vector2[] uv = new Vector2[0];
        public Color[] colors = new Color[0];
        public void Clear() { vertices = new Vector3[0]; triangles = new int[0]; uv = new Vector2[0]; colors = new Color[0]; }
        public void MarkDynamic() { }
        public void RecalculateNormals() { }
        public void RecalculateBounds() { }
    }

    public class MeshFilter : Component
    {
        public Mesh mesh;
    }

    public class MeshRenderer : Behaviour
    {
        public Material material;
        public Rendering.ShadowCastingMode shadowCastingMode;
        public bool receiveShadows = true;
        public bool useLightProbes = true;
        public Rendering.ReflectionProbeUsage reflectionProbeUsage;
    }

    public class CanvasGroup : Behaviour
    {
        public float alpha = 1;
    }

    /// <summary>Placeholder sound: a name and a length in seconds.</summary>
    public class AudioClip : Object
    {
        internal float length;
        public AudioClip(string name, float length) { this.name = name; this.length = length; }
    }

    public class AudioListener : Behaviour { }

    /// <summary>Plays for its clip's length unless it loops; prints what it starts.</summary>
    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1;
        public bool loop;
        bool playing;
        double startTime;

        public bool isPlaying { get { return playing; } }

        public void Play()
        {
            if (clip == null) return;
            playing = true;
            startTime = Engine.TimeNow;
            Debug.Log("[Audio] play " + clip.name + (loop ? " (loop)" : ""));
        }

        public void Stop() { playing = false; }
        public void Pause() { playing = false; }

        internal void Tick()
        {
            if (playing && !loop && clip != null && Engine.TimeNow - startTime >= clip.length) playing = false;
        }
    }

    /// <summary>Triggers, and the events the scene ties to a trigger (a clip's animation event).</summary>
    public class Animator : Behaviour
    {
        public class TriggerEvent { public string trigger; public float seconds; public UnityEvent action = new UnityEvent(); }
        public List<TriggerEvent> events = new List<TriggerEvent>();
        public List<string> fired = new List<string>();
        readonly List<KeyValuePair<double, TriggerEvent>> pending = new List<KeyValuePair<double, TriggerEvent>>();

        public void SetTrigger(string name)
        {
            fired.Add(name);
            foreach (TriggerEvent e in events)
                if (e.trigger == name) pending.Add(new KeyValuePair<double, TriggerEvent>(Engine.TimeNow + e.seconds - 1e-4, e));
        }

        public void ResetTrigger(string name)
        {
            pending.RemoveAll(p => p.Value.trigger == name);
        }

        internal void Tick()
        {
            foreach (KeyValuePair<double, TriggerEvent> p in pending.ToArray())
                if (Engine.TimeNow >= p.Key)
                {
                    pending.Remove(p);
                    p.Value.action.Invoke();
                }
        }
    }
}

namespace UnityEngine.Rendering
{
    public enum ShadowCastingMode { Off, On, TwoSided, ShadowsOnly }
    public enum ReflectionProbeUsage { Off, BlendProbes, BlendProbesAndSkybox, Simple }
}

namespace UnityEngine.SceneManagement
{
    internal static class SceneManager { }
}
