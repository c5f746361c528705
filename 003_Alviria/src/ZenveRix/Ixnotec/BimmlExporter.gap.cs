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
        private BimMLModel bimml_;

        /// <summary>
        /// Writes every valid analytical element of the model, one BimML object each, into
        /// &lt;output folder&gt;/&lt;view name&gt;.bimml.
        /// </summary>
        public void Export(FireAnalyticalModel analyticalModel)
        {
            analyticalView_ = analyticalModel;
            view_ = analyticalModel.Representation;
            document_ = view_.Document;
            using (BimMLModel model = bimml_ = new BimMLModel(view_.Name))
            {
                foreach (KeyValuePair<ElementId, AnalyticalModelElementBase> kvp in analyticalModel.GetElements())
                {
                    Object_WithGeometry* obj = model.CreateObject(kvp.Value.Representation?.Name, kvp.Value.AnalyticalType.ToString());
                    CreateGeometry(obj, kvp.Value);
                }
                model.Save(Path.Combine(outputDir_, view_.Name + ".bimml"));
            }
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
                    float[] xyz = triangles.SelectMany(t => t).SelectMany(p => new[] { (float)(p.X * 0.3048), (float)(p.Z * 0.3048), (float)(-p.Y * 0.3048) }).ToArray();
                    byte[] bytes = new byte[xyz.Length * 4];
                    Buffer.BlockCopy(xyz, 0, bytes, 0, bytes.Length);
                    G.Accessor positions = root.CreateAccessor();
                    positions.SetVertexData(root.UseBufferView(bytes), 0, xyz.Length / 3, G.DimensionType.VEC3, G.EncodingType.FLOAT, false);
                    G.Mesh gmesh = root.CreateMesh(element.Name);
                    G.MeshPrimitive primitive = gmesh.CreatePrimitive();
                    primitive.SetVertexAccessor("POSITION", positions);
                    primitive.Material = material;
                    scene.CreateNode(element.Name + " " + element.Id.IntegerValue).Mesh = gmesh;
                }
            }
            root.SaveGLTF(Path.Combine(outputDir_, view.Name + ".gltf"));
        }

        /// <summary>
        /// Puts the triangulated faces of the element's geometry (model units) on the BimML object.
        /// </summary>
        private unsafe void CreateGeometry(Object_WithGeometry* @object, Element element)
        {
            if (element == null) return;
            foreach (XYZ[] t in GetTriangles(element))
            {
                bimml_.AddTriangle(@object, new[] { t[0].X, t[0].Y, t[0].Z }, new[] { t[1].X, t[1].Y, t[1].Z }, new[] { t[2].X, t[2].Y, t[2].Z });
            }
        }

        // triangles of the faces of every solid of the element, instances included
        internal static List<XYZ[]> GetTriangles(Element element)
        {
            List<XYZ[]> result = new List<XYZ[]>();
            GeometryElement geometry = element.get_Geometry(new Options());
            if (geometry != null) AddTriangles(geometry, result);
            return result;
        }

        private static void AddTriangles(IEnumerable<GeometryObject> geometry, List<XYZ[]> result)
        {
            foreach (GeometryObject obj in geometry)
            {
                if (obj is GeometryInstance instance)
                {
                    AddTriangles(instance.GetInstanceGeometry(), result);
                }
                else if (obj is Solid solid)
                {
                    foreach (Face face in solid.Faces)
                    {
                        Mesh mesh = face.Triangulate();
                        for (int i = 0; i < mesh.NumTriangles; i++)
                        {
                            MeshTriangle triangle = mesh.get_Triangle(i);
                            result.Add(new[] { triangle.get_Vertex(0), triangle.get_Vertex(1), triangle.get_Vertex(2) });
                        }
                    }
                }
            }
        }
    }
}
