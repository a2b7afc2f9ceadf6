// Stand-in for the Unity engine, not the engine: materials, renderers, the camera and particle
// systems, with only the members that the wallpaper scripts and their host call. Nothing is drawn.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Material : Object
    {
        readonly Dictionary<string, Texture> textures = new Dictionary<string, Texture>();
        readonly Dictionary<string, Color> colors = new Dictionary<string, Color>();
        readonly Dictionary<string, Vector4> vectors = new Dictionary<string, Vector4>();

        public Material(string name)
        {
            this.name = name;
        }

        public Texture GetTexture(string name)
        {
            return textures.TryGetValue(name, out Texture t) ? t : null;
        }

        public void SetTexture(string name, Texture value)
        {
            textures[name] = value;
        }

        public Color GetColor(string name)
        {
            return colors.TryGetValue(name, out Color c) ? c : default;
        }

        public void SetColor(string name, Color value)
        {
            colors[name] = value;
        }

        public Vector4 GetVector(string name)
        {
            return vectors.TryGetValue(name, out Vector4 v) ? v : default;
        }

        public void SetVector(string name, Vector4 value)
        {
            vectors[name] = value;
        }
    }

    public class MeshRenderer : Component
    {
        public Material[] sharedMaterials = new Material[0];
    }

    public class ParticleSystem : Component
    {
        public bool isPlaying { get; private set; }

        public void Play()
        {
            isPlaying = true;
        }

        public void Stop()
        {
            isPlaying = false;
        }

        public void Clear()
        {
        }
    }

    /// <summary>
    /// A perspective camera at its transform, with a vertical field of view, over the Screen's size.
    /// </summary>
    public class Camera : Behaviour
    {
        static readonly List<Camera> cameras = new List<Camera>();
        public float fieldOfView = 60;

        public Camera()
        {
            cameras.Add(this);
        }

        /// <summary>
        /// The newest camera whose object is tagged MainCamera.
        /// </summary>
        public static Camera main
        {
            get { return cameras.FindLast(c => c.gameObject.tag == "MainCamera"); }
        }

        public Ray ScreenPointToRay(Vector3 pos)
        {
            return new Ray(transform.position, Direction(pos));
        }

        /// <summary>
        /// pos.z is the depth in front of the camera, along its forward axis.
        /// </summary>
        public Vector3 ScreenToWorldPoint(Vector3 pos)
        {
            return transform.position + Direction(pos) * pos.z;
        }

        /// <summary>
        /// The world direction through a screen point, scaled so that it moves one unit forward.
        /// </summary>
        Vector3 Direction(Vector3 pos)
        {
            float tan = (float)Math.Tan(fieldOfView * Math.PI / 360);
            float aspect = (float)Screen.width / Screen.height;
            Vector3 local = new Vector3((pos.x / Screen.width * 2 - 1) * tan * aspect, (pos.y / Screen.height * 2 - 1) * tan, 1);
            return Transform.Rotate(transform.localEulerAngles, local);
        }
    }
}
