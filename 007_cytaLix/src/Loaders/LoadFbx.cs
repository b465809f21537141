/*
 * Loads a model through the native AdapterFbx library on a background worker. First OpenCADFile
 * reads the file and reports percentages through a callback. It returns a mesh count, or a
 * negative error code. Next the texture paths are read once, and each mesh is copied into
 * caller-allocated arrays together with its own material. CloseCADFile ends the session after
 * success or cancellation.
 */
using UnityEngine;
using System.Collections.Generic;
using System.ComponentModel;
using System;
using System.Runtime.InteropServices;
using System.Text;
using cytaLix.NL;

namespace cytaLix.Loaders
{
    public class LoadFbx : Loader
    {
        const int MAX_PATH = 260;
        /// <summary>
        /// Sizes the native side reports for one mesh. Point and normal counts are in floats (three
        /// per vector) and the UV count is in floats (two per pair).
        /// </summary>
        public struct MeshInfo
        {
            public int m_indicesCount;
            public int m_pointsCount;
            public int m_normalsCount;
            public int m_uvsCount;
        }

        public struct Material
        {
            public uint m_DiffuseColor;
            public uint m_SpecularColor;
            public uint m_EmissionColor;
            public int m_TextureIndex;
        }

        /// <summary>
        /// The native calls work on the file opened by OpenCADFile, so they belong between it and
        /// CloseCADFile.
        /// </summary>
        [DllImport("AdapterFbx")]
        static extern int OpenCADFile(string fName, Action<int> callback);
        [DllImport("AdapterFbx")]
        static extern void GetMeshInfo(int i, ref LoadFbx.MeshInfo m);
        [DllImport("AdapterFbx")]
        static extern void GetMesh(int i, int[] polygonVertices, Vector3[] points, Vector3[] normals, Vector2[] uvs);
        [DllImport("AdapterFbx")]
        static extern void GetMaterial(int i, ref LoadFbx.Material m);
        [DllImport("AdapterFbx")]
        static extern int GetTexturesCount();
        [DllImport("AdapterFbx")]
        static extern void GetTexture(int i, StringBuilder path);
        [DllImport("AdapterFbx")]
        static extern void CloseCADFile();

        protected override void Worker_DoWork(object sender, DoWorkEventArgs e)
        {
            var meshCount = OpenCADFile(Path, fileReadingCallback);

            // Whatever progress the read callback reached becomes the floor for the mesh phase.
            float lowProgressBound = Progress;
            if (meshCount >= 0)
            {
                ModelData model = new ModelData(Path);

                IList<string> textureList = new List<string>();
                for (int t = 0, tCount = GetTexturesCount(); t < tCount; ++t)
                {
                    // Each texture path is written into a buffer of MAX_PATH characters.
                    StringBuilder sb = new StringBuilder(MAX_PATH);
                    GetTexture(t, sb);
                    textureList.Add(sb.ToString());
                }

                for (int i = 0; i < meshCount; ++i)
                {
                    MeshInfo meshInfo = new MeshInfo();
                    GetMeshInfo(i, ref meshInfo);

                    MeshData meshData = new MeshData();
                    {
                        meshData.triangles = new int[meshInfo.m_indicesCount];
                        // Float counts become vector counts; e.g. 30 point floats make 10
                        // vertices. The arrays are allocated here and filled in place by GetMesh.
                        meshData.vertices = new Vector3[meshInfo.m_pointsCount / 3];
                        meshData.normals = new Vector3[meshInfo.m_normalsCount / 3];
                        meshData.uv = new Vector2[meshInfo.m_uvsCount / 2];
                        GetMesh(i, meshData.triangles, meshData.vertices, meshData.normals, meshData.uv);
                        // The mesh index is used as the material name, so each mesh gets its own
                        // material and dictionary keys never collide.
                        meshData.materialName = i.ToString();
                    }
                    model.meshes.Add(meshData);

                    Material m = new Material();
                    GetMaterial(i, ref m);
                    MaterialData materialData = new MaterialData();
                    {
                        materialData.diffuse = ColorData.FromRGBA(m.m_DiffuseColor);
                        materialData.specular = ColorData.FromRGBA(m.m_SpecularColor);
                        materialData.emission = ColorData.FromRGBA(m.m_EmissionColor);
                        // A texture index outside the list leaves the material without a texture.
                        if (m.m_TextureIndex >= 0 && m.m_TextureIndex < textureList.Count)
                            materialData.TexturePath = textureList[m.m_TextureIndex];
                    }
                    model.materials.Add(meshData.materialName, materialData);

                    // E.g. a floor of 0.8 and 4 meshes: after the first mesh, 0.25 · 0.2 + 0.8 =
                    // 0.85.
                    Progress = (float)(i + 1) / meshCount * (1 - lowProgressBound) + lowProgressBound;

                    if (worker.CancellationPending)
                    {
                        CloseCADFile();
                        model = null;
                        e.Cancel = true;
                        return;
                    }
                }

                // The model is turned 180° about the engine's y axis.
                model.rotation = new Vector3(0, 180, 0);
                e.Result = model;
            }
            else
            {
                throw new Exception("File return error: " + -meshCount);
            }

            CloseCADFile();
        }

        private void fileReadingCallback(int progress)
        {
            // The native side reports whole percentages; 100 maps to 1.
            Progress = progress / 100.0f;
        }
    }
}
