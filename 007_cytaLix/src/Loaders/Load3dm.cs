/*
 * Converts a 3DM model into the engine's ModelData on a background worker, and reports progress
 * while it runs. Reading the file takes the first half of the progress range. The second half
 * advances once for each mesh source. Objects are flattened into a list first, so the number of
 * progress steps is known before conversion starts. For each object, AddMaterial runs first and
 * stores the resolved name in the shared materialName field. The AddMeshToList overloads then turn
 * Brep faces, meshes and NURBS surfaces into MeshData. AddMesh stamps each result with that
 * material name.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using cytaLix.NL;

namespace cytaLix.Loaders
{
    public class Load3dm : Loader
    {
        /// <summary>
        /// Copies of the file's material and layer tables; the indices in object attributes refer
        /// to positions in these lists.
        /// </summary>
        IList<Rhino.DocObjects.Material> materials;
        IList<Rhino.DocObjects.Layer> layers;
        /// <summary>
        /// meshesCount is the planned number of progress steps; meshIndex counts the steps already
        /// taken by ReportProgress.
        /// </summary>
        int meshesCount;
        int meshIndex;
        /// <summary>
        /// Material name for the object being converted; AddMesh reads it, so it must be set before
        /// that object's meshes are added.
        /// </summary>
        string materialName;
        ModelData model;

        /// <summary>
        /// Fraction of the progress bar reserved for reading the file; mesh conversion fills the
        /// rest, up to 1.
        /// </summary>
        float lowProgressBound = 0.5f;

        /// <summary>
        /// Only these geometry kinds are read; the conversion loop handles Brep and Mesh explicitly
        /// and casts everything else to Surface.
        /// </summary>
        static Rhino.FileIO.File3dm.ObjectTypeFilter objectTypeFilter = Rhino.FileIO.File3dm.ObjectTypeFilter.Surface | Rhino.FileIO.File3dm.ObjectTypeFilter.Brep | Rhino.FileIO.File3dm.ObjectTypeFilter.Mesh | Rhino.FileIO.File3dm.ObjectTypeFilter.Extrusion;
        static Rhino.FileIO.File3dm.TableTypeFilter tableTypeFilter = Rhino.FileIO.File3dm.TableTypeFilter.Material | Rhino.FileIO.File3dm.TableTypeFilter.Layer | Rhino.FileIO.File3dm.TableTypeFilter.ObjectTable;

        protected override void Worker_DoWork(object sender, System.ComponentModel.DoWorkEventArgs e)
        {
            var file = Rhino.FileIO.File3dm.Read(Path, tableTypeFilter, objectTypeFilter);
            if (file == null)
                throw new Exception("File read error: " + Path);

            // Reading the file fills the lower half of the progress range.
            Progress = lowProgressBound;
            materials = new List<Rhino.DocObjects.Material>(file.AllMaterials);
            layers = new List<Rhino.DocObjects.Layer>(file.AllLayers);
            model = new ModelData(Path);

            // The first pass collects every object and counts its progress steps; conversion only
            // starts once the total is known.
            var objects = new List<KeyValuePair<Rhino.DocObjects.ObjectAttributes, Rhino.Geometry.GeometryBase>>();
            foreach (var obj in file.Objects)
            {
                var geometry = obj.Geometry;
                // Extrusions become Breps so that they are counted and meshed face by face, like
                // any other Brep.
                if (geometry is Rhino.Geometry.Extrusion)
                    geometry = ((Rhino.Geometry.Extrusion)geometry).ToBrep();
                var brep = geometry as Rhino.Geometry.Brep;
                // A Brep takes one step per face, because AddMeshToList(Brep) makes one call per
                // face. Any other object takes one step. Each call reports progress exactly once,
                // so meshIndex ends equal to meshesCount.
                meshesCount += brep != null ? brep.Faces.Count : 1;
                objects.Add(new KeyValuePair<Rhino.DocObjects.ObjectAttributes, Rhino.Geometry.GeometryBase>(obj.Attributes, geometry));
            }

            foreach (var obj in objects)
            {
                // Resolve the material before meshing; every mesh added for this object takes this
                // name.
                materialName = AddMaterial(obj.Key.MaterialIndex, obj.Key.LayerIndex);
                // Meshes are copied directly and Breps are split into faces. Whatever remains from
                // the filter is a Surface, which is sampled through its NURBS form.
                if (obj.Value is Rhino.Geometry.Brep)
                    AddMeshToList((Rhino.Geometry.Brep)obj.Value);
                else if (obj.Value is Rhino.Geometry.Mesh)
                    AddMeshToList((Rhino.Geometry.Mesh)obj.Value);
                else
                    AddMeshToList(((Rhino.Geometry.Surface)obj.Value).ToNurbsSurface());

                // Cancellation is checked after each whole object, not after each face; the
                // partial model is dropped and no result is set.
                if (worker.CancellationPending)
                {
                    model = null;
                    e.Cancel = true;
                    return;
                }
            }

            // The file's z axis points up, the engine's y axis does.
            model.rotation = new Vector3(-90, 0, 0);
            e.Result = model;
        }

        private void ReportProgress()
        {
            // Maps step k of N into the upper part of the range, e.g. with a bound of 0.5, step 3
            // of 10 gives 0.3 * 0.5 + 0.5 = 0.65; the last step gives exactly 1.
            Progress = ((float)++meshIndex / (float)meshesCount) * (1 - lowProgressBound) + lowProgressBound;
        }

        private string AddMaterial(int mi, int li)
        {
            // An object material index outside the table falls back to the render material of the
            // object's layer, if the layer index is valid.
            if (mi < 0 || mi >= materials.Count)
            {
                if (li >= 0 && li < layers.Count)
                    mi = layers[li].RenderMaterialIndex;
            }     

            // When neither index is valid, the empty name is returned and no material is
            // registered.
            var name = string.Empty;
            if (mi >= 0 && mi < materials.Count)
            {
                name = materials[mi].Name;
                // Materials are keyed by name, so the first material with a given name wins; later
                // objects that use a different material with the same name reuse it.
                if (!model.materials.ContainsKey(name))
                {
                    MaterialData material = new MaterialData();
                    // Each color goes through its Win32 integer value and ColorData.FromABGR.
                    material.ambient = ColorData.FromABGR(System.Drawing.ColorTranslator.ToWin32(materials[mi].AmbientColor));
                    material.diffuse = ColorData.FromABGR(System.Drawing.ColorTranslator.ToWin32(materials[mi].DiffuseColor));
                    material.specular = ColorData.FromABGR(System.Drawing.ColorTranslator.ToWin32(materials[mi].SpecularColor));
                    material.emission = ColorData.FromABGR(System.Drawing.ColorTranslator.ToWin32(materials[mi].EmissionColor));
                    // Rhino stores transparency, the engine stores opacity; e.g. transparency 0.25
                    // gives alpha 0.75.
                    material.alpha = 1.0f - (float)materials[mi].Transparency;
                    material.shininess = (float)materials[mi].Shine;

                    // Only the file name of the bitmap texture is kept, if the material has one.
                    var texture = materials[mi].GetBitmapTexture();
                    if (texture != null)
                        material.TexturePath = texture.FileName;

                    model.materials.Add(name, material);
                }
            }
            return name;
        }

        private void AddMesh(MeshData mesh)
        {
            // Uses the name set by AddMaterial for the current object, then adds the mesh and
            // takes one progress step.
            mesh.materialName = materialName;
            model.meshes.Add(mesh);
            ReportProgress();
        }

        private void AddMeshToList(Rhino.Geometry.Brep brep)
        {
            // Every face produces exactly one mesh call, matching the per-face count made in the
            // first pass.
            foreach (var face in brep.Faces)
            {
                // Uses the face's existing mesh when the file provides one; otherwise the face's
                // surface is sampled directly.
                var m = face.GetMesh(Rhino.Geometry.MeshType.Any);
                if (m != null)
                    AddMeshToList(m);            
                else
                    AddMeshToList(face.ToNurbsSurface());
            }
        }

        private void AddMeshToList(Rhino.Geometry.Mesh m)
        {
            if (m != null)
            {
                MeshData mesh = new MeshData();
                {
                    // Vertices, normals and UVs are copied one to one, so an index valid in the
                    // Rhino mesh is valid here. Normal or UV arrays are empty when the mesh has
                    // none.
                    mesh.vertices = new Vector3[m.Vertices.Count];
                    for (int i = 0; i < m.Vertices.Count; ++i)
                    {
                        Rhino.Geometry.Point3f point = m.Vertices[i];
                        mesh.vertices[i] = new Vector3(point.X, point.Y, point.Z);
                    }

                    mesh.normals = new Vector3[m.Normals.Count];
                    for (int i = 0; i < m.Normals.Count; ++i)
                    {
                        Rhino.Geometry.Vector3f normal = m.Normals[i];
                        mesh.normals[i] = new Vector3(normal.X, normal.Y, normal.Z);
                    }

                    mesh.uv = new Vector2[m.TextureCoordinates.Count];
                    for (int i = 0; i < m.TextureCoordinates.Count; ++i)
                    {
                        Rhino.Geometry.Point2f textureCoordinate = m.TextureCoordinates[i];
                        mesh.uv[i] = new Vector2(textureCoordinate.X, textureCoordinate.Y);
                    }

                    // Splits quads so that every face has exactly three corners. After this,
                    // TriangleCount covers all faces, and A, B and C are the whole triangle. The
                    // passed mesh is changed in place.
                    m.Faces.ConvertQuadsToTriangles();
                    mesh.triangles = new int[m.Faces.TriangleCount * 3];
                    for (int i = 0; i < m.Faces.TriangleCount; ++i)
                    {
                        Rhino.Geometry.MeshFace face = m.Faces[i];
                        mesh.triangles[i * 3] = face.A;
                        mesh.triangles[i * 3 + 1] = face.B;
                        mesh.triangles[i * 3 + 2] = face.C;
                    }
                }
                AddMesh(mesh);
            }
            else
            {
                // A null mesh adds nothing but still takes its progress step, so the count stays
                // in step with meshesCount.
                ReportProgress();
            }
        }

        private void AddMeshToList(Rhino.Geometry.NurbsSurface ns)
        {
            if (ns != null)
            {
                // Each span between neighbouring Greville points is cut into a 2×2 grid of cells.
                int uv_divisions = 2;
                int uv_divisions2 = uv_divisions * uv_divisions;

                // Number of spans in the Greville grid. For example, 4×3 control points give 3×2 =
                // 6 spans, hence 6·4·4 = 96 vertices and 6·6·4 = 144 indices.
                int n_square = (ns.Points.CountU - 1) * (ns.Points.CountV - 1);

                int n_vertices = n_square * 4 * uv_divisions2;
                int n_indices = n_square * 6 * uv_divisions2;

                MeshData meshData = new MeshData();
                {
                    meshData.vertices = new Vector3[n_vertices];
                    meshData.triangles = new int[n_indices];

                    // Cell counter across all spans; each cell owns 4 vertices and 6 indices, and
                    // vertices are not shared between cells.
                    int iter = 0;
                    for (int i = 0; i < ns.Points.CountU - 1; ++i)
                        for (int j = 0; j < ns.Points.CountV - 1; ++j)
                        {
                            // The span runs in U from the start point to the next point in U, and
                            // in V to the next point in V.
                            Rhino.Geometry.Point2d point_start = ns.Points.GetGrevillePoint(i, j);
                            Rhino.Geometry.Point2d point_uend = ns.Points.GetGrevillePoint(i + 1, j);
                            Rhino.Geometry.Point2d point_vend = ns.Points.GetGrevillePoint(i, j + 1);

                            for (int row = 0; row < uv_divisions; ++row)
                                for (int col = 0; col < uv_divisions; ++col)
                                {
                                    // Corners in the order (row, col), (row, col+1), (row+1, col),
                                    // (row+1, col+1).
                                    meshData.vertices[4 * iter + 0] = GetGrevillePoint(point_start, point_uend.X, point_vend.Y, row, col, uv_divisions, ns);
                                    meshData.vertices[4 * iter + 1] = GetGrevillePoint(point_start, point_uend.X, point_vend.Y, row, col + 1, uv_divisions, ns);
                                    meshData.vertices[4 * iter + 2] = GetGrevillePoint(point_start, point_uend.X, point_vend.Y, row + 1, col, uv_divisions, ns);
                                    meshData.vertices[4 * iter + 3] = GetGrevillePoint(point_start, point_uend.X, point_vend.Y, row + 1, col + 1, uv_divisions, ns);

                                    // Two triangles per cell: corners 0-1-2 and 1-3-2. No normals
                                    // or UVs are set for sampled surfaces.
                                    meshData.triangles[6 * iter + 0] = 4 * iter + 0;
                                    meshData.triangles[6 * iter + 1] = 4 * iter + 1;
                                    meshData.triangles[6 * iter + 2] = 4 * iter + 2;
                                    meshData.triangles[6 * iter + 3] = 4 * iter + 1;
                                    meshData.triangles[6 * iter + 4] = 4 * iter + 3;
                                    meshData.triangles[6 * iter + 5] = 4 * iter + 2;

                                    ++iter;
                                }
                        }
                }
                AddMesh(meshData);
            }
            else
            {
                ReportProgress();
            }
        }

        /// <summary>
        /// Interpolates linearly inside the parameter rectangle and evaluates the surface there:
        /// col moves along U and row along V, each divided into tdCount steps. For example, a start
        /// of (0,0), endPointX 1, endPointY 2 and tdCount 2, with row 1 and col 2, give the
        /// parameter (1, 1).
        /// </summary>
        Vector3 GetGrevillePoint(Rhino.Geometry.Point2d startPoint, double endPointX, double endPointY, int row, int col, int tdCount, Rhino.Geometry.NurbsSurface ns)
        {
            var x = startPoint.X + (endPointX - startPoint.X) * col / tdCount;
            var y = startPoint.Y + (endPointY - startPoint.Y) * row / tdCount;

            Rhino.Geometry.Point3d point;
            Rhino.Geometry.Vector3d[] dermsd;
            // A derivative count of 0 asks only for the point; the derivative array is not used.
            ns.Evaluate(x, y, 0, out point, out dermsd);

            return new Vector3((float)point.X, (float)point.Y, (float)point.Z);
        }
    }
}
