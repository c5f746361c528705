/*
 * Fire-analysis stair landing, made through AnalyticalStair from a StairsLanding with a transform
 * or from a stored DirectShape, or here from a single outline of points. The outline is
 * tessellated into one face and, when the builder yields a Solid, stored as the element's
 * DirectShape. SetParameters then writes the tag and object type.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Architecture;
using Alviria;
using Alviria.Revit;
using Alviria.Revit.Utils;

namespace Alviria.Revit.Analysis
{
	public class FireAnalyticalStairLanding : AnalyticalStair
    {
        public FireAnalyticalStairLanding(StairsLanding parentStair, 
            FireAnalyticalModel owner, Transform transform)
            : base(parentStair, owner, transform)
        {
        }

        public FireAnalyticalStairLanding(DirectShape directShape, FireAnalyticalModel owner) : 
            base(directShape, owner)
        {
        }

        /// <summary>
        /// Built without a Revit parent, so m_ParentId is InvalidElementId. The face takes
        /// m_MaterialId as it stands after SetMaterial, which therefore runs before the
        /// TessellatedFace is made.
        /// </summary>
        public FireAnalyticalStairLanding(IList<XYZ> loop, FireAnalyticalModel owner)
        {
            m_AnalyticalType = AnalyticalObjectType.AOT_StairsLanding;
            m_Document = owner.Representation.Document;
            m_ParentId = ElementId.InvalidElementId;
            _owner = owner;

            SetMaterial();

            TessellatedShapeBuilder builder;

            List<GeometryObject> geometry = new List<GeometryObject>();

            {
                TessellatedFace topFace = new TessellatedFace(loop, m_MaterialId);

                builder = new TessellatedShapeBuilder();
                builder.OpenConnectedFaceSet(false);

                // Struktura face'a muszą być zgodna regułami
                if (builder.DoesFaceHaveEnoughLoopsAndVertices(topFace))
                {
                    builder.AddFace(topFace);
                }

                builder.CloseConnectedFaceSet();
                builder.Target = TessellatedShapeBuilderTarget.Solid;

                // With Abort, a build that cannot reach a Solid returns no geometry, and only
                // objects whose type is exactly Solid are kept. An outline that fails the loop and
                // vertex check leaves the face set empty.
                builder.Fallback = TessellatedShapeBuilderFallback.Abort;
                builder.Build();
                TessellatedShapeBuilderResult result = builder.GetBuildResult();

                if (!result.HasInvalidData)
                {
                    foreach (GeometryObject geometryObject in result.GetGeometricalObjects())
                    {
                        if (geometryObject.GetType() == typeof(Solid))
                        {
                            geometry.Add(geometryObject);
                        }
                    }
                }
            }

            // No DirectShape is created when nothing was built.
            if (geometry.Count > 0)
            {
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
                    // element with that parameter. The object type is written in every case.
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
