// Stand-in for Unity's rendering side (Camera, Renderer kinds, Material, Texture, Sprite, ParticleSystem, Terrain, QualitySettings, Screen, Cursor, Gizmos): keeps values, draws nothing.
using System;
using System.Collections.Generic;

namespace UnityEngine {
    public class Camera : Behaviour {
        public float orthographicSize = 5f;
        public float aspect { get { return (float)Screen.width / Screen.height; } }

        // The first enabled camera tagged MainCamera.
        public static Camera main {
            get {
                foreach (Camera c in FindObjectsOfType<Camera>()) if (c.enabled && c.CompareTag("MainCamera")) return c;
                return null;
            }
        }

        // Orthographic projection: the screen's height spans 2 * orthographicSize world units.
        float PixelsPorUnidade { get { return Screen.height / (2f * orthographicSize); } }

        /// <summary>
        /// Always projects orthographically, unlike a Unity camera in perspective mode, which is
        /// the default there.
        /// </summary>
        public Vector3 WorldToScreenPoint(Vector3 position) {
            Vector3 l = transform.InverseTransformPoint(position);
            return new Vector3(l.x * PixelsPorUnidade + Screen.width / 2f, l.y * PixelsPorUnidade + Screen.height / 2f, l.z);
        }

        public Ray ScreenPointToRay(Vector3 pos) {
            var l = new Vector3((pos.x - Screen.width / 2f) / PixelsPorUnidade, (pos.y - Screen.height / 2f) / PixelsPorUnidade, 0f);
            return new Ray(transform.position + transform.rotation * l, transform.forward);
        }
    }

    public class Texture : Object { }
    public class Texture2D : Texture { }
    public class Sprite : Object { }

    public class Material : Object {
        [NonSerialized] Dictionary<string, object> valores = new Dictionary<string, object>();
        [NonSerialized] HashSet<string> palavras = new HashSet<string>();
        public int renderQueue = -1;

        public Material() { }
        public Material(Material source) {
            name = source.name;
            renderQueue = source.renderQueue;
            valores = new Dictionary<string, object>(source.valores);
            palavras = new HashSet<string>(source.palavras);
        }

        public Texture mainTexture { get { return GetTexture("_MainTex"); } set { SetTexture("_MainTex", value); } }
        public void SetFloat(string name, float value) { valores[name] = value; }
        public void SetInt(string name, int value) { valores[name] = value; }
        public void SetColor(string name, Color value) { valores[name] = value; }
        public void SetTexture(string name, Texture value) { valores[name] = value; }
        /// <summary>
        /// A value set with SetInt reads here as 0 through GetFloat, and a SetFloat value reads as
        /// 0 through GetInt. An unset name also gives 0, whereas Unity keeps one float per name and
        /// falls back to the shader's default.
        /// </summary>
        public float GetFloat(string name) { return valores.TryGetValue(name, out object v) && v is float f ? f : 0f; }
        public int GetInt(string name) { return valores.TryGetValue(name, out object v) && v is int i ? i : 0; }
        public Color GetColor(string name) { return valores.TryGetValue(name, out object v) && v is Color c ? c : default; }
        public Texture GetTexture(string name) { return valores.TryGetValue(name, out object v) ? v as Texture : null; }
        public void EnableKeyword(string keyword) { palavras.Add(keyword); }
        public void DisableKeyword(string keyword) { palavras.Remove(keyword); }
        public bool IsKeywordEnabled(string keyword) { return palavras.Contains(keyword); }
    }

    public class Renderer : Component {
        public bool enabled = true;
        public Material sharedMaterial;
        [NonSerialized] bool propria;

        // As in Unity, reading `material` gives this renderer its own copy of the shared material.
        public Material material {
            get {
                if (!propria) { sharedMaterial = sharedMaterial == null ? new Material() : new Material(sharedMaterial); propria = true; }
                return sharedMaterial;
            }
            set { sharedMaterial = value; propria = true; }
        }
    }

    public class MeshRenderer : Renderer { }
    public class SkinnedMeshRenderer : Renderer { }
    public class TrailRenderer : Renderer {
        public void Clear() { }
    }

    public class ParticleSystem : Component {
        public float startSpeed = 5f, startLifetime = 5f;
        /// <summary>
        /// Starts stopped, unlike Unity, where a particle system plays on awake by default.
        /// </summary>
        [NonSerialized] bool tocando;

        public struct MainModule {
            internal ParticleSystem sistema;
            public float startSpeed { get { return sistema.startSpeed; } set { sistema.startSpeed = value; } }
            public float startLifetime { get { return sistema.startLifetime; } set { sistema.startLifetime = value; } }
        }

        public MainModule main { get { return new MainModule { sistema = this }; } }
        public bool isPlaying { get { return tocando; } }
        public void Play() { tocando = true; }
        public void Stop() { tocando = false; }
    }

    public class Terrain : Behaviour {
        public float detailObjectDensity = 1f;
    }

    public enum ShadowQuality { Disable, HardOnly, All }
    public enum ShadowResolution { Low, Medium, High, VeryHigh }

    public static class QualitySettings {
        static int nivel = 2;
        public static int masterTextureLimit, antiAliasing, shadowCascades = 2;
        public static ShadowQuality shadows = ShadowQuality.All;
        public static ShadowResolution shadowResolution = ShadowResolution.Medium;
        public static void SetQualityLevel(int index) { nivel = index; }
        public static int GetQualityLevel() { return nivel; }
    }

    public struct Resolution {
        public int width, height;
    }

    public static class Screen {
        public static int width = 1920, height = 1080;
        public static bool fullScreen = true;
        /// <summary>
        /// A fixed list of three, unlike Unity, which lists the display's supported modes.
        /// </summary>
        public static Resolution[] resolutions {
            get { return new[] { new Resolution { width = 1280, height = 720 }, new Resolution { width = 1600, height = 900 }, new Resolution { width = 1920, height = 1080 } }; }
        }
        public static void SetResolution(int w, int h, bool fullscreen) {
            width = w;
            height = h;
            fullScreen = fullscreen;
        }
    }

    public enum CursorLockMode { None, Locked, Confined }
    public enum CursorMode { Auto, ForceSoftware }

    public static class Cursor {
        public static bool visible = true;
        public static CursorLockMode lockState;
        public static void SetCursor(Texture2D texture, Vector2 hotspot, CursorMode cursorMode) { }
    }

    public static class Gizmos {
        public static Color color;
        public static void DrawSphere(Vector3 center, float radius) { }
    }
}

namespace UnityEngine.Rendering {
    public enum BlendMode { Zero = 0, One = 1, SrcAlpha = 5, OneMinusSrcAlpha = 10 }
}
