/*
 * Builds an analysis shading object from a family instance's geometry, or rebuilds one from an
 * existing DirectShape. The family-instance constructor flattens nested instance geometry. It
 * turns every face of each solid into DirectShape-ready geometry, tagged with a material looked up
 * by analytical type id. It calls CreateDirectShape only when that yields something.
 */
using Autodesk.Revit.DB;
using System.Collections.Generic;
using System.Linq;

namespace Alviria.Revit.Analysis
{
	public abstract class AnalyticalShadingObject : AnalyticalModelElementBase
	{
		public AnalyticalShadingObject(FamilyInstance parentShadingObject, AnalyticalModel owner)
		{
			m_AnalyticalType = AnalyticalObjectType.AOT_ShadingObject;
			m_Document = parentShadingObject.Document;
			m_ParentId = parentShadingObject.Id;
			_owner = owner;
			SetMaterial();
			Options options = new Options();
			GeometryElement geometry = parentShadingObject.get_Geometry(options);
			if (geometry != null)
			{
				AnalyticalModelMaterial material = AnalyticalModelMaterialManager.GetMaterialByAnalyticalElementTypeId(m_Document, 17);
				ElementId materialId = ((material != null) ? material.Material.Id : ElementId.InvalidElementId);
				List<GeometryObject> list = new List<GeometryObject>();
				// an instance of an unmodified family gives its solids inside a GeometryInstance
				foreach (GeometryObject current in geometry.SelectMany(o => o is GeometryInstance instance ? instance.GetInstanceGeometry() : (IEnumerable<GeometryObject>)new[] { o }))
				{
					// The exact type test keeps plain solids only; meshes, curves and any other
					// geometry objects add nothing.
					if (current.GetType() == typeof(Solid))
					{
						Solid solid = (Solid)current;
						foreach (Face face in solid.Faces)
						{
							list.AddRange(AnalyticalGeometryUtils.FaceToValidDirectShapeGeometry(face, materialId, false));
						}
					}
				}
				// A parent with no usable solid faces gets no DirectShape at all.
				if (list.Count > 0)
				{
					CreateDirectShape(list);
				}
			}
		}

		public AnalyticalShadingObject(DirectShape directShape, AnalyticalModel owner)
			: base(directShape, owner)
		{
			m_AnalyticalType = AnalyticalObjectType.AOT_ShadingObject;
			SetMaterial();
		}

		protected AnalyticalShadingObject()
		{
		}

		public override void UpdateEntity()
		{
		}

		protected void SetParameters()
		{
		}
	}
}
