/*
 * Builds fire-analysis door frames in three ways: through the AnalyticalDoorFrame base from a door
 * instance with its analytical door, from an existing DirectShape, or from a four-point footprint
 * that is extruded upward. The static geometry builder keeps only the extruded faces that are not
 * parallel to the door, so the frame covers the opening's sides, top and bottom. The footprint
 * constructor turns that geometry into a DirectShape. SetParameters then stamps the type mark and
 * the object-type string.
 */
using System;
using System.Collections.Generic;

using Autodesk.Revit.DB;
using Autodesk.Revit.UI;

namespace Alviria.Revit.Analysis
{
	public class FireAnalyticalModelDoorFrame : AnalyticalDoorFrame
	{
		public FireAnalyticalModelDoorFrame( FamilyInstance parentDoor, FireAnalyticalModelDoor analyticalDoor, List<GeometryObject> analyticalGeometry, FireAnalyticalModel owner )
			: base( parentDoor, analyticalDoor, analyticalGeometry, owner )
		{
		}

		public FireAnalyticalModelDoorFrame( DirectShape directShape, FireAnalyticalModel owner )
			: base( directShape, owner )
		{
		}
		/// <summary>
		/// This frame has no parent element, so SetMaterial must run before geometry creation to
		/// fill m_MaterialId, and no DirectShape is made when no face survives the filter.
		/// </summary>
		public FireAnalyticalModelDoorFrame( XYZ doorNormal, IList<XYZ> baseLoop, double height, FireAnalyticalModel owner )
		{
			m_AnalyticalType = AnalyticalObjectType.AOT_DoorFrame;
			m_Document = owner.Representation.Document;
			m_ParentId = ElementId.InvalidElementId;
			_owner = owner;

			SetMaterial();
			
			List<GeometryObject> geomObjs = CreateFireAnalyticalGeometry( height, doorNormal, baseLoop, m_MaterialId );

			if ( geomObjs.Count > 0 )
			{
				this.CreateDirectShape( geomObjs );
			}
		}

		/// <summary>
		/// Only baseLoop[0] to [3] are used, joined in order into a closed loop and extruded up the
		/// Z axis by height. Example: a rectangular footprint with doorDirection along X gives six
		/// faces; the two with normals +X and -X are dropped, leaving the top, the bottom and the
		/// two Y-facing sides.
		/// </summary>
		public static List<GeometryObject> CreateFireAnalyticalGeometry( double height, XYZ doorDirection, IList<XYZ> baseLoop, ElementId materialId )
		{
			List<GeometryObject> geomObjs = new List<GeometryObject>();
			
		
			List<Curve> loop = new List<Curve>();
			loop.Add( Line.CreateBound( baseLoop[0], baseLoop[1] ) );
			loop.Add( Line.CreateBound( baseLoop[1], baseLoop[2] ) );
			loop.Add( Line.CreateBound( baseLoop[2], baseLoop[3] ) );
			loop.Add( Line.CreateBound( baseLoop[3], baseLoop[0] ) );

			List<CurveLoop> loopSet = new List<CurveLoop>();
			loopSet.Add( CurveLoop.Create( loop ) );

			Solid extruded = GeometryCreationUtilities.CreateExtrusionGeometry( loopSet, XYZ.BasisZ, height );
			foreach ( Face face in extruded.Faces )
			{
				XYZ normal = face.ComputeNormal( UV.Zero );
				if ( false == normal.IsAlmostEqualTo( doorDirection ) )
				{
					if ( false == normal.IsAlmostEqualTo( doorDirection.Negate() ) )
					{
						geomObjs.AddRange( AnalyticalGeometryUtils.FaceToValidDirectShapeGeometry( face, materialId, false ) );
					}
				}
			}
			return geomObjs;
		}

		public override void UpdateEntity()
		{
			base.UpdateEntity();
		}
		public void SetParameters()
		{
			Document document = m_Document;
			Element element = document.GetElement( m_ParentId );
			if ( null != element )
			{
				Type windowType = typeof( FamilyInstance );
				if ( element.GetType() == windowType )
				{
					Parameter typeMark = ( element as FamilyInstance ).get_Parameter( BuiltInParameter.ALL_MODEL_TYPE_MARK );
					if ( null != typeMark )
					{
						String markStr = typeMark.AsString();
						String paramName = StringConstants.SolarisTagParameterName;
						this.SetParameter( paramName, markStr );
					}
				}
			}
			String modelParamValue = AnalyticalObjectTypeString.GetString( m_AnalyticalType );
			String modelParamName = StringConstants.SolarisObjectTypeParameterName;
			this.SetParameter( modelParamName, modelParamValue );
		}
	}
}
