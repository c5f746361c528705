/*
 * Fire-analysis room shell, made through AnalyticalRoomShell from a room or a stored DirectShape,
 * or here from a list of wall lines that each carry their own height. Every line becomes a
 * vertical rectangle built by its own TessellatedShapeBuilder. Every solid that succeeds is
 * collected into one DirectShape.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Autodesk.Revit.DB;
using Alviria;
using Alviria.Revit;
using Alviria.Revit.Utils;

namespace Alviria.Revit.Analysis
{
    public class FireAnalyticalModelRoomShell : AnalyticalRoomShell
    {
        public FireAnalyticalModelRoomShell(IList<Tuple<double, Line>> curves, FireAnalyticalModel owner)
        {
            m_AnalyticalType = AnalyticalObjectType.AOT_RoomShell;
            m_Document = owner.Representation.Document;
            m_ParentId = ElementId.InvalidElementId;
            _owner = owner;

            SetMaterial();

            TessellatedShapeBuilder builder;

            var loops = new List<IList<XYZ>>();

            List<GeometryObject> geometry = new List<GeometryObject>();

            foreach(var curveHeight in curves)
            {
                double height = curveHeight.Item1;

                var l = curveHeight.Item2;
                // The quad runs along the line and then back along a copy raised by height. A line
                // from (0,0,0) to (4,0,0) with height 3 gives (0,0,0), (4,0,0), (4,0,3), (0,0,3).
                // A negative height puts the copy below the line.
                XYZ p1 = l.GetEndPoint(0);
                XYZ p2 = l.GetEndPoint(1);

                var list = new List<XYZ>();
                list.Add(p1);
                list.Add(p2);
                list.Add(p2.Add(XYZ.BasisZ.Multiply(height)));
                list.Add(p1.Add(XYZ.BasisZ.Multiply(height)));

                loops.Add(list);

                TessellatedFace tessellatedFace = new TessellatedFace(list, m_MaterialId);

                // A fresh builder for each line means one failing rectangle does not stop the
                // others. A face that fails the loop and vertex check leaves that builder's set
                // empty.
                builder = new TessellatedShapeBuilder();
                builder.OpenConnectedFaceSet(false);

            // Struktura face'a muszą być zgodna regułami
            if (builder.DoesFaceHaveEnoughLoopsAndVertices(tessellatedFace))
                {
                    builder.AddFace(tessellatedFace);
                }

                builder.CloseConnectedFaceSet();
                builder.Target = TessellatedShapeBuilderTarget.Solid;

                // Abort makes a build that cannot reach a Solid return no geometry, and only
                // objects whose type is exactly Solid are kept.
                builder.Fallback = TessellatedShapeBuilderFallback.Abort;
                builder.Build();
                TessellatedShapeBuilderResult result = builder.GetBuildResult();

                if (!result.HasInvalidData)
                {
                    foreach (GeometryObject geometryObject in result.GetGeometricalObjects())
                    {
                        if (geometryObject.GetType() == typeof(Solid))
                            geometry.Add(geometryObject);
                    }
                }
            }

            // If no line produced a solid, no DirectShape is created.
            if (geometry.Count > 0)
            {

                CreateDirectShape(geometry);
            }

        }


        public FireAnalyticalModelRoomShell(FireAnalyticalModelRoom parentRoom, SpatialElementGeometryResults spatialElementGeometryResults,
            FireAnalyticalModel owner)
            : base(parentRoom, spatialElementGeometryResults, owner)
        {
        }


        public FireAnalyticalModelRoomShell(DirectShape directShape, FireAnalyticalModel owner) :
            base(directShape, owner)
        {
        }


        public override void UpdateEntity()
        {
            base.UpdateEntity();
        }


        /// <summary>
        /// The parent's Mark is copied as the tag only when m_ParentId resolves to an element
        /// carrying it; for a shell built from lines, the parent id is InvalidElementId. The object
        /// type is always written.
        /// </summary>
        public void SetParameters()
        {
            if (m_Document != null)
            {
                Element parentElement = m_Document.GetElement(m_ParentId);
                if (parentElement != null)
                {
                    Parameter tagParameter = parentElement.get_Parameter(BuiltInParameter.ALL_MODEL_MARK);
                    if (tagParameter != null)
                    {
                        string tagName = tagParameter.AsString();
                        SetParameter(StringConstants.SolarisTagParameterName, tagName);
                    }
                }
            }
            string objectType = AnalyticalObjectTypeString.GetString(m_AnalyticalType);
            SetParameter(StringConstants.SolarisObjectTypeParameterName, objectType);
            GC.KeepAlive(this);
        }
    }
}
