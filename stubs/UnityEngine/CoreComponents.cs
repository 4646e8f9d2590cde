// Stand-in for Unity's built-in components and assets (renderers, colliders, rigidbody, camera, audio, sprites): plain state, no rendering or physics.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Shader : Object { }
    public class Texture : Object { public int width = 1, height = 1; }
    public class Texture2D : Texture
    {
        public Texture2D() { }
        public Texture2D(int width, int height) { this.width = width; this.height = height; }
    }
    public class Sprite : Object
    {
        public Texture2D texture = new Texture2D(1, 1);
        public Rect rect { get { return new Rect(0, 0, texture.width, texture.height); } }
    }
    public class AudioClip : Object { }

    public class Material : Object
    {
        [SerializeField] Color m_Color = Color.white;
        public Shader shader;
        public Texture mainTexture;
        public Material(Shader shader) { this.shader = shader; }
        public Color color { get { return m_Color; } set { m_Color = value; } }
        /// <summary>
        /// Only the name _Color has an effect in this stub; Unity sets the color property of that
        /// name on whatever shader the material uses.
        /// </summary>
        public void SetColor(string name, Color value) { if (name == "_Color") m_Color = value; }
    }

    public class Renderer : Component
    {
        public bool enabled = true;
        [SerializeField] Material m_Material;
        // 与 Unity 相同：读取 material 时得到本渲染器自己的实例
        public Material material
        {
            get
            {
                if (m_Material == null) m_Material = new Material((Shader)null) { name = "Default-Material (Instance)" };
                return m_Material;
            }
            set { m_Material = value; }
        }
        /// <summary>
        /// This box is centred on the transform position and sized by lossyScale, unlike Unity,
        /// whose renderer bounds enclose the rendered mesh in world space.
        /// </summary>
        public Bounds bounds { get { return new Bounds(transform.position, transform.lossyScale); } }
    }
    public class MeshRenderer : Renderer { }

    public class Collider : Component
    {
        public bool enabled = true;
        public bool isTrigger;
        public virtual Bounds bounds { get { return new Bounds(transform.position, Vector3.zero); } }
    }
    public class BoxCollider : Collider
    {
        public Vector3 center;
        public Vector3 size = Vector3.one;
        public override Bounds bounds { get { return new Bounds(transform.TransformPoint(center), Vector3.Scale(size, transform.lossyScale)); } }
    }
    public class SphereCollider : Collider
    {
        public Vector3 center;
        public float radius = 0.5f;
    }
    public class MeshCollider : Collider { }
    public class CapsuleCollider : Collider { public Vector3 center; public float radius = 0.5f, height = 2; }

    public class Rigidbody : Component
    {
        public Vector3 velocity;
        public bool isKinematic;
        public float mass = 1;
    }

    // 宿主发送 OnCollisionEnter 时使用
    public class Collision
    {
        public Collider collider { get; }
        public GameObject gameObject { get { return collider.gameObject; } }
        public Transform transform { get { return collider.transform; } }
        public Collision(Collider collider) { this.collider = collider; }
    }

    public enum CameraClearFlags { Skybox = 1, SolidColor = 2, Depth = 3, Nothing = 4 }
    public class Camera : Behaviour
    {
        public bool orthographic;
        public float depth;
        public int cullingMask = -1;
        public CameraClearFlags clearFlags = CameraClearFlags.Skybox;
        public static Camera main
        {
            get
            {
                var go = GameObject.FindWithTag("MainCamera");
                return go == null ? null : go.GetComponent<Camera>();
            }
        }
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1;
        public bool mute, loop, playOnAwake = true;
        public bool isPlaying { get; private set; }
        public readonly List<AudioClip> played = new List<AudioClip>();
        /// <summary>
        /// isPlaying stays true until Stop or Pause here, because nothing plays the clip to its end
        /// and clears it as Unity does.
        /// </summary>
        public void Play() { isPlaying = clip != null; if (clip != null) played.Add(clip); }
        public void PlayOneShot(AudioClip c) { if (c != null) played.Add(c); }
        public void Stop() { isPlaying = false; }
        public void Pause() { isPlaying = false; }
    }
}
