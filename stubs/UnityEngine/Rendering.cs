// Stand-ins for Unity's Renderer, Material, LineRenderer, ParticleSystem, Camera, RenderSettings and Application,
// written for this project (Unity is not available here). Nothing is drawn; each keeps what it is told so a host can read it.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Material : Object
    {
        public Color color = Color.white;

        internal Renderer owner; // the renderer this copy was made for by Renderer.material

        internal Material(string name) { this.name = name; }
        public Material(Material source)
        {
            name = source.name;
            color = source.color;
        }
    }

    public class Renderer : Component
    {
        public bool enabled { get; set; } = true;
        Material materialValue = new Material("Default-Material");

        public Material sharedMaterial { get => materialValue; set => materialValue = value; }

        // As in Unity: the first read gives this renderer its own copy of the shared material.
        public Material material
        {
            get
            {
                if (materialValue != null && materialValue.owner != this)
                    materialValue = new Material(materialValue) { name = materialValue.name + " (Instance)", owner = this };
                return materialValue;
            }
            set
            {
                materialValue = value;
                if (value != null) value.owner = this;
            }
        }
    }

    public class MeshRenderer : Renderer { }

    public class LineRenderer : Renderer
    {
        public float startWidth = 1f, endWidth = 1f;
        public Color startColor = Color.white, endColor = Color.white;
        public bool useWorldSpace = true;
        Vector3[] positions = { Vector3.zero, Vector3.forward };

        public int positionCount
        {
            get => positions.Length;
            set => System.Array.Resize(ref positions, Mathf.Max(0, value));
        }

        public void SetPosition(int index, Vector3 position)
        {
            if (index < 0 || index >= positions.Length)
            {
                Debug.LogError("LineRenderer.SetPosition index out of bounds!");
                return;
            }
            positions[index] = position;
        }
        public Vector3 GetPosition(int index) => index >= 0 && index < positions.Length ? positions[index] : Vector3.zero;
    }

    public class ParticleSystem : Component
    {
        // Host-facing: how many particles Emit was asked for in all.
        public int EmittedCount;
        public bool isPlaying { get; private set; }

        public void Emit(int count) { EmittedCount += count; }
        public void Play() { isPlaying = true; }
        public void Stop() { isPlaying = false; }
    }

    public class Camera : Behaviour
    {
        public float fieldOfView = 60f;
        public float nearClipPlane = 0.3f, farClipPlane = 1000f;

        // The first enabled Camera on an active object tagged "MainCamera", looked up on each call.
        public static Camera main
        {
            get
            {
                foreach (Camera c in FindObjectsOfType<Camera>())
                    if (c.enabled && c.CompareTag("MainCamera")) return c;
                return null;
            }
        }
    }

    public static class RenderSettings
    {
        public static bool fog;
        public static Color fogColor;
        public static float fogDensity;

        static RenderSettings() { OnEngineReset(); }

        // Unity's defaults for a new scene; called by EngineLoop.Reset.
        static void OnEngineReset()
        {
            fog = false;
            fogColor = new Color(0.5f, 0.5f, 0.5f, 1f);
            fogDensity = 0.01f;
        }
    }

    public static class Application
    {
        public static bool isPlaying => true;
        public static int targetFrameRate = -1;
        public static void Quit() { }
    }
}
