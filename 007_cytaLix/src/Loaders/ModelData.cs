using System.Collections.Generic;
using UnityEngine;

namespace cytaLix.Loaders
{
    public class ModelData
    {
        public ModelData(string path)
        {
            this.path = path;
        }

        public readonly string path;
        public readonly IList<MeshData> meshes = new List<MeshData>();
        public readonly IDictionary<string, MaterialData> materials = new Dictionary<string, MaterialData>();
        public Vector3 rotation;
    }

    public class MeshData
    {
        public Vector3[] vertices;
        public Vector3[] normals;
        public Vector2[] uv;
        public int[] triangles;
        public string materialName;
    }

    public class MaterialData
    {
        public ColorData ambient;
        public ColorData diffuse = ColorData.FromRGBA(0xFFFFFFFFu);
        public ColorData specular;
        public ColorData emission;
        public float alpha = 1f;
        public float shininess;

        public string TexturePath { get; set; }
    }

    public struct ColorData
    {
        public float r;
        public float g;
        public float b;
        public float a;

        /// <summary>
        /// Red in the highest byte, alpha in the lowest.
        /// </summary>
        public static ColorData FromRGBA(uint rgba)
        {
            return new ColorData { r = (rgba >> 24) / 255f, g = ((rgba >> 16) & 0xFF) / 255f, b = ((rgba >> 8) & 0xFF) / 255f, a = (rgba & 0xFF) / 255f };
        }

        /// <summary>
        /// Red in the lowest byte. The highest byte is not read: it is not an alpha in every file.
        /// </summary>
        public static ColorData FromABGR(int abgr)
        {
            return new ColorData { r = (abgr & 0xFF) / 255f, g = ((abgr >> 8) & 0xFF) / 255f, b = ((abgr >> 16) & 0xFF) / 255f, a = 1f };
        }

        public Color ToColor()
        {
            return new Color(r, g, b, a);
        }
    }
}
