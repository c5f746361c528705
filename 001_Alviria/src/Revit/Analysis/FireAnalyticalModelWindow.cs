/*
 * Models fire-analysis windows and window frames. The window, the frame built from a window plus
 * its analytical window, and the frame built from a DirectShape defer to their base classes, while
 * the other frame constructors build geometry here. Frames built from an opening or a window
 * instance record the rooms they touch in connectedRevitRoomIds_, then turn the host wall's
 * opening faces into a DirectShape and define its geometry properties. The footprint constructor
 * also derives width and depth before extruding. Each SetParameters writes the type mark and the
 * object-type string, and CompareByElevation orders elevation-level pairs.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Autodesk.Revit.DB;
using Autodesk.Revit.UI;

namespace Alviria.Revit.Analysis
{


	public class FireAnalyticalModelWindow : AnalyticalWindow
	{
		public FireAnalyticalModelWindow( FamilyInstance parentWindow, List<GeometryObject> analyticalGeometry, FireAnalyticalModel owner )
			: base( parentWindow, analyticalGeometry, owner )
		{
		}

		public FireAnalyticalModelWindow( DirectShape directShape, FireAnalyticalModel owner )
			: base( directShape, owner )
		{
		}
		public override void UpdateEntity()
		{
			base.UpdateEntity();
		}
		/// <summary>
		/// The type mark needs a parent that resolves to an element whose exact runtime type is
		/// FamilyInstance; the object-type parameter is written regardless.
		/// </summary>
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
	public class FireAnalyticalModelWindowFrame : AnalyticalWindowFrame
	{
		/// <summary>
		/// Needed for openings.
		/// For opennings, window frames do not have analytical.
		/// </summary>
		public FireAnalyticalModelWindowFrame( Opening parentOpening, FireAnalyticalModel owner )
		{
			m_AnalyticalType = AnalyticalObjectType.AOT_WindowFrame;
			m_Document = parentOpening.Document;
			m_ParentId = parentOpening.Id;
			_owner = owner;

			SetMaterial();
			// Without a host, nothing happens after SetMaterial: no rooms are recorded and no
			// DirectShape is created.
			if ( null != parentOpening.Host )
			{
				if ( null != parentOpening )
				{
					SpatialElementBoundaryOptions options = new SpatialElementBoundaryOptions();
					// Room geometry is measured at the finish faces of bounding elements, and
					// faces that have no bounding element are kept as well.
					options.SpatialElementBoundaryLocation = SpatialElementBoundaryLocation.Finish;
					options.StoreFreeBoundaryFaces = true;
					SpatialElementGeometryCalculator calculator = new SpatialElementGeometryCalculator( m_Document, options );
					FilteredElementCollector collector = new FilteredElementCollector( m_Document );
					using ( collector )
					{
						// Collects every spatial-element instance in the document; the checks
						// below narrow these to rooms and skip any whose geometry Revit reports it
						// cannot calculate.
						IEnumerable<Element> ieRooms1 = collector.WhereElementIsNotElementType().OfClass( typeof( SpatialElement ) ).ToElements();
						foreach ( SpatialElement spatial in ieRooms1 )
						{
							if ( Alviria.Revit.Utils.Common.IsInstance( spatial, typeof( Autodesk.Revit.DB.Architecture.Room ) ) )
							{
								if ( SpatialElementGeometryCalculator.CanCalculateGeometry( spatial ) )
								{
									SpatialElementGeometryResults results = calculator.CalculateSpatialElementGeometry( spatial );

									Solid solid = results.GetGeometry();
									foreach ( Face face in solid.Faces )
									{
										// Rooms might block the view of the door from the outside.
										// Thus we search for related boundaries to see if we can find a face with the openings parent element id.
										// If this is not the case the Room is not considered to be part of the room set.
										foreach ( SpatialElementBoundarySubface subface in results.GetBoundaryFaceInfo( face ) )
										{
											if ( ( subface.SpatialBoundaryElement != null ) && null != parentOpening.Host )
											{
												// A room counts as connected when any of its
												// boundary subfaces comes from the opening's host
												// element, so every room bounded by that wall is
												// recorded, not just the rooms next to the opening
												// itself.
												if ( subface.SpatialBoundaryElement.HostElementId == parentOpening.Host.Id )
												{
													// found the room we are looking for!
													connectedRevitRoomIds_.Add( spatial.Id );
													break;
												}
											}
										}
										// We found the room so there is no point in considering other faces.
										if ( true == connectedRevitRoomIds_.Contains( spatial.Id ) )
										{
											// Leaving the face loop once the room is recorded
											// stops its id from being added more than once here.
											break;
										}
									}
								}
							}
						}
					}


					List<GeometryObject> geomObjs = new List<GeometryObject>();
					// The host wall's faces for this opening become DirectShape geometry with the
					// true flag, as for the window-instance frame and unlike the footprint-built
					// frames.
					foreach ( var face in AnalyticalGeometryUtils.GetWallOpeningFaces( parentOpening.Host as HostObject, parentOpening.Id ) )
					{
						geomObjs.AddRange( AnalyticalGeometryUtils.FaceToValidDirectShapeGeometry( face, m_MaterialId, true ) );
					}
					this.CreateDirectShape( geomObjs );
					DefineGeometryProperties( geomObjs );
				}
			}
		}
		/// <summary>
		/// Needed for families instances instances with embedded analytical window.
		/// In Revit analytical like windows shading blinds and window frames are not exported.
		/// We create fire window frame from regular window face.
		/// </summary>
		public FireAnalyticalModelWindowFrame( FamilyInstance parentWindow, FireAnalyticalModel owner )
		{
			m_AnalyticalType = AnalyticalObjectType.AOT_WindowFrame;
			m_Document = parentWindow.Document;
			m_ParentId = parentWindow.Id;
			_owner = owner;
			SetMaterial();
			if ( null != parentWindow.Host )
			{
				if ( null != parentWindow )
				{
					// The instance's own room is added without a duplicate check; the phase loop
					// below adds only From and To rooms that are not yet in the list.
					if ( null != parentWindow.Room )
					{
						connectedRevitRoomIds_.Add( parentWindow.Room.Id );
					}
					foreach ( Phase elemPhase in m_Document.Phases )
					{
						try
						{
							ElementOnPhaseStatus phaseStatus = parentWindow.GetPhaseStatus( elemPhase.Id );
							// Rooms are read only for phases in which the window is Existing or
							// New, so phases with any other status contribute none.
							if ( phaseStatus == ElementOnPhaseStatus.Existing ||
								phaseStatus == ElementOnPhaseStatus.New )
							{
								if ( null != parentWindow.get_FromRoom( elemPhase ) )
								{
									if ( false == connectedRevitRoomIds_.Contains( parentWindow.get_FromRoom( elemPhase ).Id ) )
									{
										connectedRevitRoomIds_.Add( parentWindow.get_FromRoom( elemPhase ).Id );
									}
								}
								if ( null != parentWindow.get_ToRoom( elemPhase ) )
								{
									if ( false == connectedRevitRoomIds_.Contains( parentWindow.get_ToRoom( elemPhase ).Id ) )
									{
										connectedRevitRoomIds_.Add( parentWindow.get_ToRoom( elemPhase ).Id );
									}
								}
							}
						}
						catch ( Exception exc )
						{
							// A failure on one phase is written to the console, and the loop
							// continues with the next phase, keeping the rooms already found.
							Console.WriteLine( exc.Message );
						}
					}
					List<GeometryObject> geomObjs = new List<GeometryObject>();
					foreach ( var face in AnalyticalGeometryUtils.GetWallOpeningFaces( parentWindow.Host as HostObject, parentWindow.Id ) )
					{
						geomObjs.AddRange( AnalyticalGeometryUtils.FaceToValidDirectShapeGeometry( face, m_MaterialId, true ) );
					}
					this.CreateDirectShape( geomObjs );
					DefineGeometryProperties( geomObjs );
				}
			}
		}
		public FireAnalyticalModelWindowFrame( FamilyInstance parentWindow, FireAnalyticalModelWindow analyticalWindow, FireAnalyticalModel owner )
			: base( parentWindow, analyticalWindow, owner )
		{
		}
		public FireAnalyticalModelWindowFrame( DirectShape directShape, FireAnalyticalModel owner )
			: base( directShape, owner )
		{
		}
		public FireAnalyticalModelWindowFrame( XYZ doorNormal, IList<XYZ> baseLoop, double height, FireAnalyticalModel owner )
		{
			m_AnalyticalType = AnalyticalObjectType.AOT_WindowFrame;
			m_Document = owner.Representation.Document;
			m_ParentId = ElementId.InvalidElementId;
			_owner = owner;

			height_ = height;

			// Picks which footprint edge is the depth. If the first edge, from point 0 to point 1,
			// is not perpendicular to doorNormal (|dot| above 0.001), it is the depth and the next
			// edge is the width; otherwise the reverse. Example: points (0,0,0), (0.5,0,0),
			// (0.5,3,0), (0,3,0) with doorNormal (1,0,0) give a dot of 1, so depth_ is 0.5 and
			// width_ is 3.
			XYZ value = baseLoop[1] - baseLoop[0];
			value = value.Normalize();
			double extremaDistance = doorNormal.DotProduct( value );
			extremaDistance -= 0.0;
			if ( Math.Abs( extremaDistance ) > 0.001 )
			{
				width_ = baseLoop[1].DistanceTo( baseLoop[2] );
				depth_ = baseLoop[0].DistanceTo( baseLoop[1] );
			}
			else
			{
				depth_ = baseLoop[1].DistanceTo( baseLoop[2] );
				width_ = baseLoop[0].DistanceTo( baseLoop[1] );
			}

			SetMaterial();
			List<GeometryObject> faceSet = new List<GeometryObject>();

			List<Curve> loop = new List<Curve>();
			loop.Add( Line.CreateBound( baseLoop[0], baseLoop[1] ) );
			loop.Add( Line.CreateBound( baseLoop[1], baseLoop[2] ) );
			loop.Add( Line.CreateBound( baseLoop[2], baseLoop[3] ) );
			loop.Add( Line.CreateBound( baseLoop[3], baseLoop[0] ) );

			List<CurveLoop> loopSet = new List<CurveLoop>();
			loopSet.Add( CurveLoop.Create( loop ) );

			// Uses the same extrusion and filter as the door frame's static builder: faces whose
			// normal matches doorNormal or its negation are dropped, and the top, the bottom and
			// the two faces running along the normal are kept.
			Solid extruded = GeometryCreationUtilities.CreateExtrusionGeometry( loopSet, XYZ.BasisZ, height );
			foreach ( Face face in extruded.Faces )
			{
				XYZ normal = face.ComputeNormal( UV.Zero );
				if ( false == normal.IsAlmostEqualTo( doorNormal ) )
				{
					if ( false == normal.IsAlmostEqualTo( doorNormal.Negate() ) )
					{
						faceSet.AddRange( AnalyticalGeometryUtils.FaceToValidDirectShapeGeometry( face, m_MaterialId, false ) );
					}
				}
			}
			// An empty face set leaves the frame without a DirectShape; unlike the host-based
			// constructors, this one does not call DefineGeometryProperties.
			if ( faceSet.Count > 0 )
			{
				this.CreateDirectShape( faceSet );
			}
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
				// Only a FamilyInstance parent contributes a type mark; an Opening parent, or the
				// invalid id used by the footprint constructor, leaves just the object-type
				// parameter.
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

	/// <summary>
	/// Orders (elevation, level) pairs by ascending elevation using double.CompareTo. The level is
	/// ignored, so equal elevations compare as 0, and a null tuple throws.
	/// </summary>
	public class CompareByElevation : Comparer<Tuple<double,AnalyticalModelLevel>>
	{
		public override int Compare( Tuple<double, AnalyticalModelLevel> a, Tuple<double, AnalyticalModelLevel> b )
		{
			return a.Item1.CompareTo( b.Item1 );
		}
	}
}
