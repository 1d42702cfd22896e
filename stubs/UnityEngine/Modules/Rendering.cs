// Stand-in for UnityEngine renderers, lights, projectors, materials, shaders, textures, sprites and meshes (Unity engine): they draw nothing but keep their state.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Renderer : Component
    {
        Material[] list = new Material[0];

        public bool enabled { get; set; } = true;

        // Box around the drawn mesh in local space; bounds gives it in world space.
        public Bounds localBounds { get; set; }

        /// <summary>
        /// Extents are scaled by lossyScale but not rotated, unlike Unity, whose world bounds
        /// enclose the rotated box. For example, local extents (1,2,3) under scale (2,1,1) give a
        /// size of (4,4,6) at any rotation.
        /// </summary>
        public Bounds bounds
        {
            get
            {
                var scale = transform.lossyScale;
                var e = localBounds.extents;
                var size = new Vector3(Mathf.Abs(e.x * scale.x), Mathf.Abs(e.y * scale.y), Mathf.Abs(e.z * scale.z)) * 2f;
                return new Bounds(transform.TransformPoint(localBounds.center), size);
            }
        }

        public Material sharedMaterial
        {
            get { return list.Length > 0 ? list[0] : null; }
            set
            {
                if (list.Length > 0)
                    list[0] = value;
                else
                    list = new[] { value };
            }
        }

        public Material[] sharedMaterials
        {
            get { return (Material[])list.Clone(); }
            set { list = value != null ? (Material[])value.Clone() : new Material[0]; }
        }

        // Reading material gives this renderer its own copy of the shared material, as Unity does.
        public Material material
        {
            get
            {
                if (list.Length == 0)
                    list = new Material[1];
                return Own(0);
            }
            set { sharedMaterial = value; }
        }

        public Material[] materials
        {
            get
            {
                for (int i = 0; i < list.Length; i++)
                    Own(i);
                return (Material[])list.Clone();
            }
            set { sharedMaterials = value; }
        }

        Material Own(int i)
        {
            var m = list[i];
            if (m == null || m.owner != this)
            {
                m = m != null ? new Material(m) : new Material((Shader)null);
                // The copy keeps the source's name as it is, while Unity adds " (Instance)" to the
                // name of a material copied through Renderer.material.
                m.owner = this;
                list[i] = m;
            }
            return m;
        }
    }

    public class MeshRenderer : Renderer
    {
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite { get; set; }
        public Color color { get; set; } = Color.white;
    }

    public class Light : Behaviour
    {
        public Color color { get; set; } = Color.white;
    }

    public class Projector : Behaviour
    {
    }

    public class Material : Object
    {
        readonly Dictionary<int, Color> colors = new Dictionary<int, Color>();
        static readonly int ColorId = Shader.PropertyToID("_Color");

        // The renderer this material was copied for by Renderer.material, if any.
        internal Renderer owner;

        public Material(Shader shader)
        {
            this.shader = shader;
        }

        public Material(Material source)
        {
            shader = source.shader;
            name = source.name;
            foreach (var pair in source.colors)
                colors[pair.Key] = pair.Value;
        }

        public Shader shader { get; set; }

        public Color color
        {
            get { return GetColor(ColorId); }
            set { SetColor(ColorId, value); }
        }

        public Color GetColor(string name)
        {
            return GetColor(Shader.PropertyToID(name));
        }

        public Color GetColor(int nameID)
        {
            Color c;
            return colors.TryGetValue(nameID, out c) ? c : Color.white;
        }

        public void SetColor(string name, Color value)
        {
            SetColor(Shader.PropertyToID(name), value);
        }

        public void SetColor(int nameID, Color value)
        {
            colors[nameID] = value;
        }
    }

    public class Shader : Object
    {
        static readonly Dictionary<string, int> ids = new Dictionary<string, int>();

        // Each property name gets its own number, handed out in order of first use.
        public static int PropertyToID(string name)
        {
            lock (ids)
            {
                int id;
                if (!ids.TryGetValue(name, out id))
                {
                    id = ids.Count + 1;
                    ids[name] = id;
                }
                return id;
            }
        }
    }

    public class Texture : Object
    {
        public virtual int width { get; set; }
        public virtual int height { get; set; }
    }

    public class Texture2D : Texture
    {
        public Texture2D(int width, int height)
        {
            this.width = width;
            this.height = height;
        }
    }

    public sealed class Sprite : Object
    {
    }

    public sealed class Mesh : Object
    {
    }
}
