/*
 * Exports a Revit model two ways: an analytical model goes to a BimML file, and the elements
 * visible in a view go to a glTF file. Both exports use the same geometry path. GetFaces reads an
 * element's geometry, AddTriangles descends into instances and triangulates every solid face, and
 * the result comes back as one triangle list per face. CreateGeometry keeps those per-face lists
 * for BimML, while GetTriangles flattens them for glTF. The helpers CreateGeometry, SetProperties
 * and AddGroup work through bimml_, so they can only run while the BimML export's using block is
 * open.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Autodesk.Revit.DB;
using Alviria.BimML.Objects;
using Alviria.Revit.Analysis;
using G = SharpGLTF.Schema2;

namespace ZenveRix.Ixnotec
{
    unsafe public partial class BimmlExporter
    {
        /// <summary>
        /// Assigned at the start of the BimML export and read by the helper methods. It refers to a
        /// usable model only inside that export's using block.
        /// </summary>
        private BimMLModel bimml_;

        /// <summary>
        /// Writes the model into &lt;output folder&gt;/&lt;view name&gt;.bimml: its levels, every analytical element as one
        /// BimML object (level, faces, properties) and its groups with their member objects.
        /// </summary>
        public void Export(FireAnalyticalModel analyticalModel)
        {
            analyticalView_ = analyticalModel;
            view_ = analyticalModel.Representation;
            document_ = view_.Document;
            using (BimMLModel model = bimml_ = new BimMLModel(view_.Name))
            {
                // Maps each element to the number of its level. Levels are numbered from 1 in map
                // order, and an element listed under several levels keeps the last number it was
                // given.
                Dictionary<ElementId, int> levels = new Dictionary<ElementId, int>();
                int number = 0;
                foreach (Tuple<double, AnalyticalModelLevel> level in analyticalModel.GetAnalyticalLevelsMap())
                {
                    model.AddLevel(++number, level.Item2.Name, level.Item1);
                    foreach (ElementId id in level.Item2.Members.Keys) levels[id] = number;
                }
                // The object pointers are stored as IntPtr because pointer types cannot be generic
                // type arguments, and AddGroup later looks them up by element id.
                Dictionary<ElementId, IntPtr> objects = new Dictionary<ElementId, IntPtr>();
                foreach (KeyValuePair<ElementId, AnalyticalModelElementBase> kvp in analyticalModel.GetElements())
                {
                    // An element that belongs to no level is given level 0.
                    Object_WithGeometry* obj = model.CreateObject(kvp.Value.Representation?.Name, kvp.Value.AnalyticalType.ToString(), levels.TryGetValue(kvp.Key, out int n) ? n : 0);
                    objects[kvp.Key] = (IntPtr)obj;
                    CreateGeometry(obj, kvp.Value);
                    // Geometry is added for every element, but properties are written only for
                    // valid ones.
                    if (!kvp.Value.IsValid) continue;
                    SetProperties(obj, kvp.Value.GetBoolProperties());
                    SetProperties(obj, kvp.Value.GetIntProperties());
                    SetProperties(obj, kvp.Value.GetDoubleProperties());
                    SetProperties(obj, kvp.Value.GetStringProperties());
                }
                foreach (AnalyticalModelElementReferenceGroup group in analyticalModel.GetGroups().Values)
                    AddGroup(group, -1, objects);
                // The save has to happen inside the using block, before the model is disposed.
                model.Save(Path.Combine(outputDir_, view_.Name + ".bimml"));
            }
        }

        // the group, its member objects and its subgroups
        private void AddGroup(AnalyticalModelElementReferenceGroup group, int parent, Dictionary<ElementId, IntPtr> objects)
        {
            int g = bimml_.CreateGroup(group.Name, group.AnalyticalType.ToString(), parent);
            foreach (ElementId id in group.Members.Keys)
                if (objects.TryGetValue(id, out IntPtr obj)) bimml_.AddObjectToGroup(g, (Object_WithGeometry*)obj);
            foreach (AnalyticalModelElementReferenceGroup sub in group.SubGroups.Values)
                AddGroup(sub, g, objects);
        }

        private void SetProperties<T>(Object_WithGeometry* @object, Dictionary<string, T> values)
        {
            // A null property dictionary adds nothing.
            if (values != null)
                foreach (KeyValuePair<string, T> p in values) bimml_.SetProperty(@object, p.Key, p.Value);
        }

        /// <summary>
        /// Writes the elements seen in the view as one glTF mesh each into &lt;output folder&gt;/&lt;view name&gt;.gltf (metres, Y up).
        /// </summary>
        public void Export(View view)
        {
            view_ = view;
            document_ = view.Document;
            G.ModelRoot root = G.ModelRoot.CreateModel();
            G.Scene scene = root.UseScene(view.Name);
            G.Material material = root.CreateMaterial("Default");
            material.InitializePBRMetallicRoughness();
            using (FilteredElementCollector collector = new FilteredElementCollector(document_, view.Id))
            {
                foreach (Element element in collector.WhereElementIsNotElementType().ToElements())
                {
                    List<XYZ[]> triangles = GetTriangles(element);
                    if (triangles.Count == 0) continue;
                    // Converts feet to metres and Revit's Z-up axes to glTF's Y-up by mapping (x,
                    // y, z) to (x, z, -y). For example, (10, 2, 3) ft becomes (3.048, 0.9144,
                    // -0.6096).
                    float[] xyz = triangles.SelectMany(t => t).SelectMany(p => new[] { (float)(p.X * 0.3048), (float)(p.Z * 0.3048), (float)(-p.Y * 0.3048) }).ToArray();
                    // Each float takes 4 bytes, and BlockCopy copies their raw bytes into the
                    // buffer.
                    byte[] bytes = new byte[xyz.Length * 4];
                    Buffer.BlockCopy(xyz, 0, bytes, 0, bytes.Length);
                    G.Accessor positions = root.CreateAccessor();
                    // Every triangle supplies 3 unindexed vertices, so the vertex count is the
                    // float count divided by 3.
                    positions.SetVertexData(root.UseBufferView(bytes), 0, xyz.Length / 3, G.DimensionType.VEC3, G.EncodingType.FLOAT, false);
                    G.Mesh gmesh = root.CreateMesh(element.Name);
                    G.MeshPrimitive primitive = gmesh.CreatePrimitive();
                    primitive.SetVertexAccessor("POSITION", positions);
                    primitive.Material = material;
                    // The element id is appended so that elements sharing a name still get
                    // distinct node names.
                    scene.CreateNode(element.Name + " " + element.Id.IntegerValue).Mesh = gmesh;
                }
            }
            root.SaveGLTF(Path.Combine(outputDir_, view.Name + ".gltf"));
        }

        /// <summary>
        /// Puts the faces of the element's geometry (model units), triangulated, on the BimML object.
        /// </summary>
        private unsafe void CreateGeometry(Object_WithGeometry* @object, Element element)
        {
            if (element == null) return;
            foreach (List<XYZ[]> face in GetFaces(element))
                bimml_.AddFace(@object, face.ConvertAll(t => Array.ConvertAll(t, p => new[] { p.X, p.Y, p.Z })));
        }

        // triangles of the faces of every solid of the element, instances included
        internal static List<XYZ[]> GetTriangles(Element element)
        {
            return GetFaces(element).SelectMany(f => f).ToList();
        }

        // the triangles of each face
        private static List<List<XYZ[]>> GetFaces(Element element)
        {
            List<List<XYZ[]>> result = new List<List<XYZ[]>>();
            // The geometry is read with default Options.
            GeometryElement geometry = element.get_Geometry(new Options());
            if (geometry != null) AddTriangles(geometry, result);
            return result;
        }

        private static void AddTriangles(IEnumerable<GeometryObject> geometry, List<List<XYZ[]>> result)
        {
            foreach (GeometryObject obj in geometry)
            {
                // Only instances and solids contribute triangles, and all other geometry objects
                // are ignored.
                if (obj is GeometryInstance instance)
                {
                    // GetInstanceGeometry returns geometry already transformed into model
                    // coordinates, and the recursion handles instances nested inside instances.
                    AddTriangles(instance.GetInstanceGeometry(), result);
                }
                else if (obj is Solid solid)
                {
                    foreach (Face face in solid.Faces)
                    {
                        Mesh mesh = face.Triangulate();
                        List<XYZ[]> triangles = new List<XYZ[]>();
                        // The list is added before it is filled, so a face that yields no
                        // triangles still leaves an empty entry.
                        result.Add(triangles);
                        for (int i = 0; i < mesh.NumTriangles; i++)
                        {
                            MeshTriangle triangle = mesh.get_Triangle(i);
                            triangles.Add(new[] { triangle.get_Vertex(0), triangle.get_Vertex(1), triangle.get_Vertex(2) });
                        }
                    }
                }
            }
        }
    }
}
