using System.IO;
using UnityEngine;

namespace cytaLix.Loaders
{
    public static class LoaderHelper
    {
        public static Shader GetShader(RenderingType type)
        {
            return Shader.Find("cytaLix/" + type);
        }

        /// <summary>
        /// Builds the model's object, tagged "Model", with one child per mesh, centred on the origin.
        /// </summary>
        public static GameObject CreateGameObject(ModelData data, RenderingType renderingType)
        {
            var model = new GameObject(Path.GetFileNameWithoutExtension(data.path));
            model.tag = "Model";
            model.transform.localEulerAngles = data.rotation;
            var shader = GetShader(renderingType);

            for (int i = 0; i < data.meshes.Count; ++i)
            {
                var meshData = data.meshes[i];
                var mesh = new Mesh();
                mesh.vertices = meshData.vertices;
                mesh.triangles = meshData.triangles;
                mesh.uv = meshData.uv;
                if (meshData.normals != null && meshData.normals.Length == meshData.vertices.Length)
                    mesh.normals = meshData.normals;
                else
                    mesh.RecalculateNormals();
                mesh.RecalculateBounds();

                var part = new GameObject(model.name + "_" + i);
                part.transform.SetParent(model.transform);
                part.AddComponent<MeshFilter>().sharedMesh = mesh;
                part.AddComponent<MeshRenderer>().sharedMaterial = CreateMaterial(meshData.materialName, data, shader);
                part.AddComponent<MeshCollider>().sharedMesh = mesh;
            }

            var renderers = model.GetComponentsInChildren<Renderer>();
            if (renderers.Length > 0)
            {
                var bounds = renderers[0].bounds;
                foreach (var r in renderers)
                    bounds.Encapsulate(r.bounds);
                model.transform.position = -bounds.center;
            }
            return model;
        }

        private static Material CreateMaterial(string name, ModelData data, Shader shader)
        {
            var material = new Material(shader);
            MaterialData materialData;
            if (name != null && data.materials.TryGetValue(name, out materialData))
            {
                material.name = name;
                var color = materialData.diffuse.ToColor();
                color.a = materialData.alpha;
                material.color = color;
                // A relative texture path is relative to the model file.
                var texturePath = materialData.TexturePath;
                if (!string.IsNullOrEmpty(texturePath) && !Path.IsPathRooted(texturePath))
                    texturePath = Path.Combine(Path.GetDirectoryName(data.path), texturePath);
                if (!string.IsNullOrEmpty(texturePath) && File.Exists(texturePath))
                {
                    var texture = new Texture2D(2, 2, TextureFormat.ARGB32, false);
                    if (texture.LoadImage(File.ReadAllBytes(texturePath)))
                        material.mainTexture = texture;
                }
            }
            return material;
        }
    }
}
