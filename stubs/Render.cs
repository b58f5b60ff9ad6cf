// Stand-in for Unity's rendering, particles and animation: they keep the values set on them and draw nothing.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Camera : Behaviour
    {
        public float fieldOfView = 60f;
        public float farClipPlane = 1000f;
        [NonSerialized]
        public float[] layerCullDistances = new float[32];
    }

    public class Texture : Object
    {
    }

    public class Sprite : Object
    {
    }

    public class Font : Object
    {
    }

    public class Material : Object
    {
        public Texture mainTexture;
        readonly Dictionary<string, float> floats = new Dictionary<string, float>();

        public Material()
        {
        }

        public Material(Material source)
        {
            name = source.name;
            mainTexture = source.mainTexture;
            floats = new Dictionary<string, float>(source.floats);
        }

        public void SetFloat(string name, float value) => floats[name] = value;

    }

    public class MaterialPropertyBlock
    {
        internal Dictionary<string, object> values = new Dictionary<string, object>();

        public void SetColor(string name, Color value) => values[name] = value;

    }

    public class Renderer : Component
    {
        public Material sharedMaterial;
        Dictionary<string, object> block = new Dictionary<string, object>();

        public void GetPropertyBlock(MaterialPropertyBlock properties) => properties.values = new Dictionary<string, object>(block);

        public void SetPropertyBlock(MaterialPropertyBlock properties) => block = new Dictionary<string, object>(properties.values);
    }

    public class MeshRenderer : Renderer
    {
    }

    public static class RenderSettings
    {
        public static bool fog;
        public static float fogStartDistance, fogEndDistance = 300f;
    }

    public class ParticleSystem : Component
    {
        public Vector3 shapeScale = new Vector3(1f, 1f, 1f);
        public float startSpeed = 5f, startLifetime = 5f;

        public ShapeModule shape => new ShapeModule { system = this };

        public MainModule main => new MainModule { system = this };

        public struct ShapeModule
        {
            internal ParticleSystem system;

            public Vector3 scale { set => system.shapeScale = value; }
        }

        public struct MainModule
        {
            internal ParticleSystem system;

            public MinMaxCurve startSpeed { set => system.startSpeed = value.constant; }

            public MinMaxCurve startLifetime { set => system.startLifetime = value.constant; }
        }

        public struct MinMaxCurve
        {
            public float constant;

            public static implicit operator MinMaxCurve(float constant) => new MinMaxCurve { constant = constant };
        }
    }

    public class Animator : Behaviour
    {
        [NonSerialized]
        public List<string> triggers = new List<string>();
        internal readonly Dictionary<string, object> parameters = new Dictionary<string, object>();

        public void SetTrigger(string name) => triggers.Add(name);

        public void SetBool(string name, bool value) => parameters[name] = value;

        public void SetInteger(string name, int value) => parameters[name] = value;

        public void SetFloat(string name, float value) => parameters[name] = value;
    }

    public struct LayerMask
    {
        /// <summary>
        /// Only Unity's built-in layer names resolve here; any layer a project defines of its own
        /// gives -1, which Unity returns only for a name that is not defined.
        /// </summary>
        public static int NameToLayer(string layerName)
        {
            switch (layerName)
            {
                case "Default": return 0;
                case "TransparentFX": return 1;
                case "Ignore Raycast": return 2;
                case "Water": return 4;
                case "UI": return 5;
                default: return -1;
            }
        }
    }

    public static class Resources
    {
        /// <summary>
        /// Always gives null in this stub, whatever the path and type, where Unity returns the
        /// asset stored at that path under a Resources folder, or null when none matches.
        /// </summary>
        public static Object Load(string path, Type systemTypeInstance) => null;
    }
}
