// Plain stand-in for the engine's scene objects (UnityEngine): only the members the scripts of 007/011 call.
// Nothing is drawn: Camera.Render fills its target with the background colour. Raycasts test the
// axis-aligned bounds of the colliders. The messages (Awake, Start, Update, ...) are not sent by this
// stand-in: whoever plays the engine's part calls them.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Object
    {
        internal bool destroyed;
        string objectName = "";
        public virtual string name { get { return objectName; } set { objectName = value; } }

        public static bool operator ==(Object a, Object b)
        {
            bool an = ReferenceEquals(a, null) || a.destroyed, bn = ReferenceEquals(b, null) || b.destroyed;
            return an || bn ? an && bn : ReferenceEquals(a, b);
        }
        public static bool operator !=(Object a, Object b) { return !(a == b); }
        public static implicit operator bool(Object o) { return o != null; }
        public override bool Equals(object o) { return ReferenceEquals(this, o); }
        public override int GetHashCode() { return base.GetHashCode(); }

        public static T Instantiate<T>(T original) where T : Object
        {
            var go = original as GameObject;
            // The clone keeps the original's name, where Unity appends (Clone). It copies the
            // local pose and drops the parent, so an original under a moved parent lands elsewhere
            // than in Unity, which keeps the world pose. A component passed in is copied alone and
            // not attached to any object, where Unity clones the whole object.
            return go != null ? (T)(Object)Clone(go.transform, null).gameObject : (T)original.MemberwiseClone();
        }

        static Transform Clone(Transform t, Transform parent)
        {
            var go = new GameObject(t.gameObject.name) { tag = t.gameObject.tag };
            go.SetActive(t.gameObject.activeSelf);
            go.components.Clear();
            foreach (var c in t.gameObject.components)
            {
                var copy = (Component)c.MemberwiseClone();
                copy.gameObject = go;
                go.components.Add(copy);
            }
            var tr = go.transform;
            tr.children = new List<Transform>();
            tr.SetParent(parent);
            foreach (Transform child in t) Clone(child, tr);
            return tr;
        }

        public static void Destroy(Object obj)
        {
            // Destruction is immediate here, so the object reads as null right after the call.
            // Unity defers it to the end of the frame.
            if (obj == null) return;
            var go = obj as GameObject;
            var c = obj as Component;
            if (go != null)
            {
                foreach (Transform child in go.transform) Destroy(child.gameObject);
                go.transform.SetParent(null);
                GameObject.all.Remove(go);
                foreach (var comp in go.components) comp.destroyed = true;
            }
            else if (c != null)
                c.gameObject.components.Remove(c);
            obj.destroyed = true;
        }

        public static void DestroyImmediate(Object obj) { Destroy(obj); }

        public static T[] FindObjectsOfType<T>(bool includeInactive = false) where T : Object
        {
            return GameObject.all.Where(g => includeInactive || g.activeInHierarchy).SelectMany(g => g.components.OfType<T>()).ToArray();
        }

        public static T FindObjectOfType<T>() where T : Object { return FindObjectsOfType<T>().FirstOrDefault(); }
    }

    public sealed class GameObject : Object
    {
        internal static readonly List<GameObject> all = new List<GameObject>();
        internal readonly List<Component> components = new List<Component>();
        bool active = true;

        public GameObject(string name = "New Game Object")
        {
            this.name = name;
            all.Add(this);
            AddComponent<Transform>();
        }

        /// <summary>
        /// Any string is accepted as a tag, and FindGameObjectWithTag gives null for a tag that no
        /// object has. Unity throws for a tag that is not defined in the project.
        /// </summary>
        public string tag { get; set; } = "Untagged";
        public Transform transform { get { return components.OfType<Transform>().FirstOrDefault(); } }
        public bool activeSelf { get { return active; } }
        public bool activeInHierarchy { get { return active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); } }
        public void SetActive(bool value) { active = value; }
        public bool CompareTag(string t) { return tag == t; }

        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

        public Component AddComponent(Type type)
        {
            var c = (Component)Activator.CreateInstance(type, true);
            c.gameObject = this;
            var old = transform;
            if (c is Transform && old != null)
            {
                // A RectTransform takes the place of the plain Transform.
                var t = (Transform)c;
                t.SetParent(old.parent);
                foreach (Transform child in old) child.SetParent(t);
                old.SetParent(null);
                components.Remove(old);
            }
            components.Add(c);
            return c;
        }

        public T GetComponent<T>() { return components.OfType<T>().FirstOrDefault(); }
        public T[] GetComponentsInChildren<T>() { return transform.Walk().Where(t => t.gameObject.activeInHierarchy).SelectMany(t => t.gameObject.components.OfType<T>()).ToArray(); }
        public T GetComponentInChildren<T>() { return GetComponentsInChildren<T>().FirstOrDefault(); }

        public T GetComponentInParent<T>()
        {
            for (var t = transform; t != null; t = t.parent)
            {
                var c = t.gameObject.GetComponent<T>();
                if (c != null) return c;
            }
            return default(T);
        }

        // Stands for a prefab: the object stays as an asset to instantiate, outside the scene.
        public void RemoveFromScene()
        {
            foreach (var t in transform.Walk()) all.Remove(t.gameObject);
        }

        public static GameObject FindGameObjectWithTag(string tag) { return all.FirstOrDefault(g => g.activeInHierarchy && g.tag == tag); }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform { get { return gameObject.transform; } }
        public override string name { get { return gameObject.name; } set { gameObject.name = value; } }
        public string tag { get { return gameObject.tag; } set { gameObject.tag = value; } }
        public bool CompareTag(string t) { return gameObject.CompareTag(t); }
        public T GetComponent<T>() { return gameObject.GetComponent<T>(); }
        public T[] GetComponentsInChildren<T>() { return gameObject.GetComponentsInChildren<T>(); }
        public T GetComponentInChildren<T>() { return gameObject.GetComponentInChildren<T>(); }
        public T GetComponentInParent<T>() { return gameObject.GetComponentInParent<T>(); }
    }

    public class Transform : Component, IEnumerable
    {
        Transform parentTransform;
        internal List<Transform> children = new List<Transform>();
        Vector3 euler;

        protected Transform() { }

        public Vector3 localPosition { get; set; }
        public Quaternion localRotation { get; set; } = Quaternion.identity;
        public Vector3 localScale { get; set; } = Vector3.one;
        /// <summary>
        /// The angles are stored as set and not derived. After localRotation or rotation is
        /// assigned, they still read the last value given here, while Unity computes them from the
        /// current rotation.
        /// </summary>
        public Vector3 localEulerAngles { get { return euler; } set { euler = value; localRotation = Quaternion.Euler(value); } }
        public Transform parent { get { return parentTransform; } set { SetParent(value); } }
        public Transform root { get { return parent == null ? this : parent.root; } }
        public int childCount { get { return children.Count; } }
        public Transform GetChild(int index) { return children[index]; }
        public bool IsChildOf(Transform p) { return this == p || (parent != null && parent.IsChildOf(p)); }

        /// <summary>
        /// Only the hierarchy changes here. The local position, rotation and scale stay as they
        /// are, so the world pose moves, whereas Unity's SetParent(p) keeps the world pose by
        /// default.
        /// </summary>
        public void SetParent(Transform p)
        {
            if (parentTransform != null) parentTransform.children.Remove(this);
            parentTransform = p;
            if (p != null) p.children.Add(this);
        }

        public Matrix4x4 localToWorldMatrix { get { var m = Matrix4x4.TRS(localPosition, localRotation, localScale); return parent == null ? m : parent.localToWorldMatrix * m; } }
        public Matrix4x4 worldToLocalMatrix { get { return localToWorldMatrix.inverse; } }
        public Vector3 position
        {
            get { return localToWorldMatrix.GetColumn(3); }
            set { localPosition = parent == null ? value : parent.worldToLocalMatrix.MultiplyPoint(value); }
        }
        public Quaternion rotation
        {
            get { return parent == null ? localRotation : parent.rotation * localRotation; }
            set { var p = parent == null ? Quaternion.identity : parent.rotation; localRotation = new Quaternion(-p.x, -p.y, -p.z, p.w) * value; }
        }

        internal IEnumerable<Transform> Walk() { return new[] { this }.Concat(children.ToList().SelectMany(c => c.Walk())); }
        public IEnumerator GetEnumerator() { return children.ToList().GetEnumerator(); }
    }

    public class RectTransform : Transform
    {
        public Vector2 anchorMin { get; set; }
        public Vector2 anchorMax { get; set; }
        public Vector2 pivot { get; set; }
        public Vector2 anchoredPosition { get; set; }
        public Vector2 sizeDelta { get; set; }
    }

    public class Behaviour : Component
    {
        public bool enabled { get; set; } = true;
    }

    public class Coroutine { }

    public class MonoBehaviour : Behaviour
    {
        // No frames pass in this stand-in: a coroutine runs to its end at once.
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            // Current is never looked at, so a yielded nested IEnumerator is not run, unlike
            // Unity, which runs it as a sub-coroutine.
            while (routine.MoveNext()) { }
            return new Coroutine();
        }
    }

    public enum CameraClearFlags { Skybox = 1, SolidColor = 2, Depth = 3, Nothing = 4 }

    public class Camera : Behaviour
    {
        Rect? rect;
        Matrix4x4? worldToCamera;

        public static Camera main { get { var go = GameObject.FindGameObjectWithTag("MainCamera"); return go == null ? null : go.GetComponent<Camera>(); } }
        public float nearClipPlane { get; set; } = 0.3f;
        public float farClipPlane { get; set; } = 1000f;
        public float fieldOfView { get; set; } = 60f;
        public float orthographicSize { get; set; } = 5f;
        public bool orthographic { get; set; }
        public CameraClearFlags clearFlags { get; set; } = CameraClearFlags.Skybox;
        public Color backgroundColor { get; set; } = new Color(0.19f, 0.3f, 0.47f, 0);
        public RenderTexture targetTexture { get; set; }
        public Rect pixelRect { get { return rect ?? new Rect(0, 0, Screen.width, Screen.height); } set { rect = value; } }
        public int pixelWidth { get { return (int)pixelRect.width; } }
        public int pixelHeight { get { return (int)pixelRect.height; } }
        public float aspect { get { return pixelRect.width / pixelRect.height; } }
        public Matrix4x4 worldToCameraMatrix
        {
            get { return worldToCamera ?? Matrix4x4.Scale(new Vector3(1, 1, -1)) * transform.worldToLocalMatrix; }
            set { worldToCamera = value; }
        }
        public Matrix4x4 cameraToWorldMatrix { get { return worldToCameraMatrix.inverse; } }
        public void ResetWorldToCameraMatrix() { worldToCamera = null; }

        float HalfHeight(float depth) { return orthographic ? orthographicSize : depth * Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad); }

        public Vector3 ViewportToWorldPoint(Vector3 v)
        {
            float h = HalfHeight(v.z);
            return cameraToWorldMatrix.MultiplyPoint(new Vector3((2 * v.x - 1) * h * aspect, (2 * v.y - 1) * h, -v.z));
        }
        public Vector3 ScreenToViewportPoint(Vector3 s) { var r = pixelRect; return new Vector3((s.x - r.x) / r.width, (s.y - r.y) / r.height, s.z); }
        public Vector3 ScreenToWorldPoint(Vector3 s) { return ViewportToWorldPoint(ScreenToViewportPoint(s)); }
        public Vector3 WorldToScreenPoint(Vector3 w)
        {
            var p = worldToCameraMatrix.MultiplyPoint(w);
            var r = pixelRect;
            float h = HalfHeight(-p.z);
            return new Vector3(r.x + (p.x / (h * aspect) + 1) / 2 * r.width, r.y + (p.y / h + 1) / 2 * r.height, -p.z);
        }
        public Ray ViewportPointToRay(Vector3 v)
        {
            var a = ViewportToWorldPoint(new Vector3(v.x, v.y, nearClipPlane));
            return new Ray(a, ViewportToWorldPoint(new Vector3(v.x, v.y, farClipPlane)) - a);
        }
        public Ray ScreenPointToRay(Vector3 s) { return ViewportPointToRay(ScreenToViewportPoint(s)); }

        // The renderer is not rebuilt: the frame is the background colour.
        public void Render()
        {
            var target = targetTexture ?? RenderTexture.active;
            if (target != null) for (int i = 0; i < target.pixels.Length; i++) target.pixels[i] = backgroundColor;
        }
    }

    public class Mesh : Object
    {
        /// <summary>
        /// The arrays are kept and handed out by reference, so editing one in place changes the
        /// mesh at once. Unity returns a copy from each get.
        /// </summary>
        public Vector3[] vertices { get; set; } = new Vector3[0];
        public Vector3[] normals { get; set; } = new Vector3[0];
        public Vector2[] uv { get; set; } = new Vector2[0];
        public int[] triangles { get; set; } = new int[0];
        public Bounds bounds { get; set; }

        public void RecalculateBounds()
        {
            var b = new Bounds(vertices.Length > 0 ? vertices[0] : Vector3.zero, Vector3.zero);
            foreach (var v in vertices) b.Encapsulate(v);
            bounds = b;
        }

        public void RecalculateNormals()
        {
            var n = new Vector3[vertices.Length];
            for (int i = 0; i + 2 < triangles.Length; i += 3)
            {
                int a = triangles[i], b = triangles[i + 1], c = triangles[i + 2];
                var f = Vector3.Cross(vertices[b] - vertices[a], vertices[c] - vertices[a]);
                n[a] += f; n[b] += f; n[c] += f;
            }
            normals = n.Select(v => v.normalized).ToArray();
        }

        internal Bounds WorldBounds(Transform t)
        {
            var m = t.localToWorldMatrix; var b0 = bounds;
            var b = new Bounds(m.MultiplyPoint(b0.min), Vector3.zero);
            for (int i = 0; i < 8; i++)
                b.Encapsulate(m.MultiplyPoint(new Vector3((i & 1) == 0 ? b0.min.x : b0.max.x, (i & 2) == 0 ? b0.min.y : b0.max.y, (i & 4) == 0 ? b0.min.z : b0.max.z)));
            return b;
        }
    }

    public class MeshFilter : Component
    {
        public Mesh sharedMesh { get; set; }
        public Mesh mesh { get { return sharedMesh; } set { sharedMesh = value; } }
    }

    public class Shader : Object
    {
        static readonly Dictionary<string, Vector4> globals = new Dictionary<string, Vector4>();
        // Every shader of the build is there.
        public static Shader Find(string name) { return new Shader { name = name }; }
        public static void SetGlobalVector(string name, Vector4 value) { globals[name] = value; }
        public static Vector4 GetGlobalVector(string name) { Vector4 v; globals.TryGetValue(name, out v); return v; }
    }

    public class Material : Object
    {
        public Material(Shader shader) { this.shader = shader; }
        public Material(Material source) { shader = source.shader; color = source.color; mainTexture = source.mainTexture; name = source.name; }
        public Shader shader { get; set; }
        public Color color { get; set; } = Color.white;
        public Texture mainTexture { get; set; }
    }

    public class Renderer : Component
    {
        Material instance;
        public Material sharedMaterial { get; set; }
        // As in the engine, the first read gives this renderer its own copy of the material.
        public Material material
        {
            get { return instance ?? (instance = sharedMaterial == null ? null : (sharedMaterial = new Material(sharedMaterial))); }
            set { instance = sharedMaterial = value; }
        }
        public Bounds bounds { get { var f = GetComponent<MeshFilter>(); return f != null && f.sharedMesh != null ? f.sharedMesh.WorldBounds(transform) : new Bounds(transform.position, Vector3.zero); } }
    }

    public class MeshRenderer : Renderer { }

    public class Collider : Component
    {
        public virtual Bounds bounds { get { var r = GetComponent<Renderer>(); return r != null ? r.bounds : new Bounds(transform.position, Vector3.zero); } }
    }

    public class MeshCollider : Collider
    {
        public Mesh sharedMesh { get; set; }
        public override Bounds bounds { get { return sharedMesh != null ? sharedMesh.WorldBounds(transform) : base.bounds; } }
    }

    public struct RaycastHit
    {
        public Vector3 point { get; set; }
        public float distance { get; set; }
        public Collider collider { get; set; }
        public Transform transform { get { return collider == null ? null : collider.transform; } }
    }

    public static class Physics
    {
        public static bool Raycast(Ray ray, out RaycastHit hit) { return BoxCast(ray.origin, Vector3.zero, ray.direction, out hit, Quaternion.identity); }

        // The box sweeps along the direction; it is taken axis-aligned (orientation is not used).
        public static bool BoxCast(Vector3 center, Vector3 halfExtents, Vector3 direction, out RaycastHit hit, Quaternion orientation)
        {
            hit = new RaycastHit { distance = float.MaxValue };
            var d = direction.normalized;
            foreach (var c in Object.FindObjectsOfType<Collider>())
            {
                var b = c.bounds;
                Vector3 min = b.min - halfExtents, max = b.max + halfExtents;
                // near starts at 0, so a ray that starts inside a box hits it at distance 0.
                // Unity's Raycast and BoxCast skip colliders they start inside.
                float near = 0, far = float.MaxValue;
                bool miss = false;
                for (int i = 0; i < 3 && !miss; i++)
                {
                    if (Math.Abs(d[i]) < 1e-8f) { miss = center[i] < min[i] || center[i] > max[i]; continue; }
                    float t1 = (min[i] - center[i]) / d[i], t2 = (max[i] - center[i]) / d[i];
                    near = Math.Max(near, Math.Min(t1, t2));
                    far = Math.Min(far, Math.Max(t1, t2));
                    miss = near > far;
                }
                if (!miss && near < hit.distance)
                    hit = new RaycastHit { distance = near, point = center + d * near, collider = c };
            }
            return hit.collider != null;
        }
    }

    public enum TextureFormat { ARGB32 = 5 }
    public enum RenderTextureFormat { ARGB32 = 0 }

    public class Texture : Object
    {
        internal Color[] pixels;
        protected Texture(int width, int height) { this.width = width; this.height = height; pixels = new Color[width * height]; }
        public int width { get; protected set; }
        public int height { get; protected set; }
    }

    public class RenderTexture : Texture
    {
        public RenderTexture(int width, int height, int depth, RenderTextureFormat format) : base(width, height) { }
        public int antiAliasing { get; set; } = 1;
        public static RenderTexture active { get; set; }
    }

    public class Texture2D : Texture
    {
        public Texture2D(int width, int height, TextureFormat format, bool mipChain) : base(width, height) { }
        /// <summary>
        /// There is no bounds handling. x = width, y = 0 reads the first pixel of row 1, and an
        /// index past the array throws, where Unity clamps or repeats by the texture's wrap mode.
        /// </summary>
        public Color GetPixel(int x, int y) { return pixels[y * width + x]; }
        public void SetPixel(int x, int y, Color c) { pixels[y * width + x] = c; }
        public void Apply() { }

        public void ReadPixels(Rect source, int destX, int destY)
        {
            // With no active render texture this throws on src, where Unity reads from the screen.
            // Pixels outside either texture are skipped silently instead of being reported as out
            // of bounds.
            var src = RenderTexture.active;
            for (int y = 0; y < (int)source.height; y++)
                for (int x = 0; x < (int)source.width; x++)
                {
                    int sx = (int)source.x + x, sy = (int)source.y + y;
                    if (sx >= 0 && sy >= 0 && sx < src.width && sy < src.height && destX + x < width && destY + y < height)
                        SetPixel(destX + x, destY + y, src.pixels[sy * src.width + sx]);
                }
        }

        // Image decoding is handed on to System.Drawing.
        public bool LoadImage(byte[] data)
        {
            // Data that System.Drawing cannot decode makes the Bitmap constructor throw, so this
            // never returns false. Unity's LoadImage returns false for bad data.
            using (var bmp = new System.Drawing.Bitmap(new System.IO.MemoryStream(data)))
            {
                width = bmp.Width; height = bmp.Height; pixels = new Color[width * height];
                for (int y = 0; y < height; y++)
                    for (int x = 0; x < width; x++)
                    {
                        var c = bmp.GetPixel(x, height - 1 - y);
                        SetPixel(x, y, new Color(c.R / 255f, c.G / 255f, c.B / 255f, c.A / 255f));
                    }
            }
            return true;
        }

        // PNG encoding is handed on to System.Drawing; rows are stored top-down there.
        public byte[] EncodeToPNG()
        {
            using (var bmp = new System.Drawing.Bitmap(width, height))
            using (var ms = new System.IO.MemoryStream())
            {
                for (int y = 0; y < height; y++)
                    for (int x = 0; x < width; x++)
                    {
                        var c = GetPixel(x, y);
                        bmp.SetPixel(x, height - 1 - y, System.Drawing.Color.FromArgb((int)(c.a * 255), (int)(c.r * 255), (int)(c.g * 255), (int)(c.b * 255)));
                    }
                bmp.Save(ms, System.Drawing.Imaging.ImageFormat.Png);
                return ms.ToArray();
            }
        }
    }

    public class Sprite : Object { }
    public class Font : Object { }
}
