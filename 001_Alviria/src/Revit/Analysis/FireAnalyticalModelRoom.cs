/*
 * Builds and restores the fire-analysis version of an analytical room, whose geometry ends up as a
 * DirectShape. A room comes from one of three sources: a Revit SpatialElement with its geometry
 * results, an existing DirectShape whose stored Elevation is read back, or raw point loops that
 * are tessellated into a solid here. UpdateEntity only forwards to the base. SetParameters writes
 * the tag and object-type parameters, and it reads m_Document and m_ParentId, so one of the
 * constructors must have set them first.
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
    public class FireAnalyticalModelRoom : AnalyticalRoom
    {
        public FireAnalyticalModelRoom(SpatialElement parentRoom, SpatialElementGeometryResults spatialElementGeometryResults, 
            FireAnalyticalModel owner)
            : base(parentRoom, spatialElementGeometryResults, owner)
        {
        }

        /// <summary>
        /// Restores a room from a stored DirectShape. A stored Elevation value replaces whatever
        /// the base constructor left in elevation_, and a missing property leaves that value
        /// untouched.
        /// </summary>
        public FireAnalyticalModelRoom(DirectShape directShape, FireAnalyticalModel owner) : 
            base(directShape, owner)
        {
            Dictionary<string, double> doubleProperties = GetDoubleProperties(directShape);
            if (doubleProperties != null)
            {
                if (doubleProperties.ContainsKey("Elevation"))
                {
                    elevation_ = doubleProperties["Elevation"];
                }
            }
            GC.KeepAlive(this);
        }

        /// <summary>
        /// Creates a room from point loops with no Revit parent, so m_ParentId is InvalidElementId.
        /// The height goes into roomMidHeight_ unchanged.
        /// </summary>
        public FireAnalyticalModelRoom(IList<IList<XYZ>> loops, double height, FireAnalyticalModel owner)
        {
            m_AnalyticalType = AnalyticalObjectType.AOT_Room;
            roomMidHeight_ = height;
            m_Document = owner.Representation.Document;
            m_ParentId = ElementId.InvalidElementId;
            _owner = owner;

            SetMaterial();

            TessellatedShapeBuilder builder;

            List<GeometryObject> geometry = new List<GeometryObject>();

            // Liczenie elewacji na podstawie punktów konturów
            elevation_ = double.MaxValue;
            // Elevation starts at double.MaxValue and drops to the lowest Z of any loop point.
            // With points at Z 3.0, 3.0 and 3.2 it becomes 3.0; with no points at all it stays at
            // double.MaxValue.
            foreach (var loop in loops)
            {
                foreach (var point in loop)
                {
                    if (elevation_ > point.Z)
                    {
                        elevation_ = point.Z;
                    }
                }
            }

            TessellatedFace topFace = new TessellatedFace(loops, m_MaterialId);

            builder = new TessellatedShapeBuilder();
            // Passing false opens a face set that need not be closed. The face is added only if
            // the builder accepts its loop and vertex counts; otherwise the set stays empty.
            builder.OpenConnectedFaceSet(false);

            // Struktura face'a muszą być zgodna regułami
            if (builder.DoesFaceHaveEnoughLoopsAndVertices(topFace))
            {
                builder.AddFace(topFace);
            }

            builder.CloseConnectedFaceSet();
            builder.Target = TessellatedShapeBuilderTarget.Solid;

            // With Abort, a build that cannot reach the Solid target gives no geometry, and only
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

            // Edge endpoints of the built solid can only lower elevation_ further. If an edge ends
            // at Z 2.9 after the loops gave 3.0, the elevation becomes 2.9. When nothing was
            // built, no DirectShape is created, but elevation_ keeps the value taken from the
            // loops.
            if (geometry.Count > 0)
            {
                // Elewacja uwzględnia również krawędzie zbudowanej bryły
                foreach (GeometryObject geometryObject in geometry)
                {
                    if (Common.IsInstance(geometryObject, typeof(Solid)))
                    {
                        foreach (Face face in (geometryObject as Solid).Faces)
                        {
                            foreach (CurveLoop curveLoop in face.GetEdgesAsCurveLoops())
                            {
                                foreach (Curve curve in curveLoop)
                                {
                                    if (elevation_ > curve.GetEndPoint(0).Z)
                                    {
                                        elevation_ = curve.GetEndPoint(0).Z;
                                    }
                                    if (elevation_ > curve.GetEndPoint(1).Z)
                                    {
                                        elevation_ = curve.GetEndPoint(1).Z;
                                    }
                                }
                            }
                        }
                    }
                }

                CreateDirectShape(geometry);
            }
        }


        public override void UpdateEntity()
        {
            base.UpdateEntity();
        }


        public void SetParameters()
        {
            if (m_Document != null)
            {
                Element parentElement = m_Document.GetElement(m_ParentId);
                if (parentElement != null)
                {
                    // The parent's Mark is copied as the tag only when m_ParentId resolves to an
                    // element that has this parameter. The object type is written in every case.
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
