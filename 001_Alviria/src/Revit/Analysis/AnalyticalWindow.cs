/*
 * Builds an analytical window for a Revit model from one of three sources: a curtain wall's cell
 * group, a window family instance with its glass faces, or a DirectShape that already carries
 * saved properties. The first two constructors record the parent and its connected rooms and
 * resolve materials. They then build full glass geometry plus one simplified glass panel. Only
 * when geometry succeeds do they create a DirectShape from the simple geometry and derive door
 * presence, width and height. UpdateEntity writes the fields as int, double, bool and string
 * properties, and the DirectShape constructor reads them back under the same keys.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using Alviria.Analysis.CurtainWalls;
using Autodesk.Revit.DB.Architecture;
using Alviria.Analysis.Utils;
using Alviria.Revit.Utils;

namespace Alviria.Revit.Analysis
{
    /// <summary>
    /// Holds two geometry sets per window: the full geometry keeps each glass pane, and the simple
    /// geometry is one rectangle standing for the whole glazing. Area, depth and the tau ratio link
    /// the two sets.
    /// </summary>
    public abstract class AnalyticalWindow : AnalyticalModelElementBase
    {
        /// <summary>
        /// Material of the full glass faces. It keeps InvalidElementId when SetMaterial finds no
        /// window-glass material.
        /// </summary>
        protected ElementId glassMaterialId_ = ElementId.InvalidElementId;
        /// <summary>
        /// Persisted through its IntegerValue under the key AnalyticalFrameId.
        /// </summary>
        protected ElementId frameId_ = ElementId.InvalidElementId;

        /// <summary>
        /// For wall-hosted family instances, the area-weighted mean distance from the glass panes
        /// to the host wall face; the simple panel is moved by this amount. It stays 0 for curtain
        /// walls.
        /// </summary>
        protected double glassDepth_;
        protected double glassArea_;
        protected double height_;
        protected double width_;
        /// <summary>
        /// Real glass area divided by the area of a simplified face, so values below 1 mean frames
        /// or mullions cover part of the opening.
        /// </summary>
        protected double tauCoef_;

        /// <summary>
        /// No constructor that builds geometry sets it; it changes only through IsExternal's setter
        /// or when read back from a DirectShape.
        /// </summary>
        protected bool isExternal_;

        protected bool hasDoor_;

        /// <summary>
        /// Saved as one string with ';' between ids, and read back by splitting on ';'.
        /// </summary>
        protected List<ElementId> connectedRevitRoomIds_ = new List<ElementId>();

        protected List<GeometryObject> fullGeometry_ = new List<GeometryObject>();
        protected List<GeometryObject> simpleGeometry_ = new List<GeometryObject>();

        /// <summary>
        /// Curtain wall path: the single room id comes from the group's grid, not from phase data.
        /// </summary>
        public AnalyticalWindow( Wall parentCurtainWall, AnalyticalCurtainCellGroup analyticalCurtainCellGroup, AnalyticalModel owner)
        {
            m_AnalyticalType = AnalyticalObjectType.AOT_Window;
            m_Document = parentCurtainWall.Document;
            m_ParentId = parentCurtainWall.Id;

            _owner = owner;
            connectedRevitRoomIds_.Add( analyticalCurtainCellGroup.getGrid().roomId_);
            // Must run before CreateGeometry, because glassMaterialId_ is handed to the face
            // conversion and to the group's createGeometry.
            SetMaterial();

            // When no simple geometry can be made, no DirectShape is created and the width, height
            // and door flag stay at their defaults.
            if( CreateGeometry( analyticalCurtainCellGroup))
            {
                CreateDirectShape( simpleGeometry_);
                DefineProperties();
            }
        }

        /// <summary>
        /// Family instance path: analyticalGeometry is the list of glass faces, for example from
        /// CreateAnalyticalGeometry, and the rooms come from GetConnectedRooms.
        /// </summary>
        public AnalyticalWindow( FamilyInstance parentWindow, List<GeometryObject> analyticalGeometry, AnalyticalModel owner)
        {
            m_AnalyticalType = AnalyticalObjectType.AOT_Window;
            m_Document = parentWindow.Document;
            m_ParentId = parentWindow.Id;

            _owner = owner;
            // Adds every room found across all phases, each only once.
            foreach(var room in GetConnectedRooms( parentWindow))
            {
                connectedRevitRoomIds_.Add( room.Id);
            }
            SetMaterial();

            if( CreateGeometry( analyticalGeometry))
            {
                CreateDirectShape( simpleGeometry_);
                DefineProperties();
            }
        }

        /// <summary>
        /// Restore path: the base constructor binds the DirectShape, and each property below is
        /// optional, so a missing key leaves the field at its initializer value.
        /// </summary>
        public AnalyticalWindow( DirectShape directShape, AnalyticalModel owner) : base( directShape, owner)
        {
            m_AnalyticalType = AnalyticalObjectType.AOT_Window;

            // Runs before parsing because the restored faces take glassMaterialId_ for full
            // geometry and m_MaterialId for simple geometry.
            SetMaterial();

            var intProperties = GetIntProperties( directShape);
            if( intProperties != null)
            {
                if( intProperties.ContainsKey( "AnalyticalFrameId"))
                {
                    frameId_ = new ElementId( intProperties["AnalyticalFrameId"]);
                }
            }

            var booleanProperties = GetBoolProperties( directShape);
            if( booleanProperties != null)
            {
                if( booleanProperties.ContainsKey( "IsExternal"))
                {
                    isExternal_ = booleanProperties["IsExternal"];
                }                

                if( booleanProperties.ContainsKey( "HasDoor"))
                {
                    hasDoor_ = booleanProperties["HasDoor"];
                }
            }

            var doubleProperties = GetDoubleProperties( directShape);
            if( doubleProperties != null)
            {
                if( doubleProperties.ContainsKey( "GlassDepth"))
                {
                    glassDepth_ = doubleProperties["GlassDepth"];
                }

                if( doubleProperties.ContainsKey( "TotalGlassArea"))
                {
                    glassArea_ = doubleProperties["TotalGlassArea"];
                }

                if( doubleProperties.ContainsKey( "TauCoef"))
                {
                    tauCoef_ = doubleProperties["TauCoef"];
                }

                if( doubleProperties.ContainsKey( "Width"))
                {
                    width_ = doubleProperties["Width"];
                }

                if( doubleProperties.ContainsKey( "Height"))
                {
                    height_ = doubleProperties["Height"];
                }
            }

            var stringProperties = GetStringProperties( directShape);
            if( stringProperties != null)
            {
                if( stringProperties.ContainsKey( "ConnectedRevitRoomIds"))
                {
                    string ids = stringProperties["ConnectedRevitRoomIds"];
                    // RemoveEmptyEntries makes an empty string yield no ids. For example,
                    // "101;205" yields two entries.
                    string[] idArr = ids.Split( new char[] { ';' }, StringSplitOptions.RemoveEmptyEntries);

                    for( int i = 0; i < idArr.Length; i++)
                    {
                        // The TryParse result is not checked; an entry that does not parse leaves
                        // id at 0, and ElementId(0) is still added.
                        int.TryParse( idArr[i], out var id);
                        connectedRevitRoomIds_.Add( new ElementId( id));
                    }

                }
                if( stringProperties.ContainsKey( "FullGeometry"))
                {
                    string geometry = stringProperties["FullGeometry"];

                    // Replaces the list created by the field initializer, so restored geometry is
                    // the only content.
                    fullGeometry_ = ParseGeometryFromString( geometry, glassMaterialId_);
                }
                if( stringProperties.ContainsKey( "SimpleGeometry"))
                {
                    string geometry = stringProperties["SimpleGeometry"];

                    simpleGeometry_ = ParseGeometryFromString( geometry, m_MaterialId);
                }
            }
        }

        /// <summary>
        /// For derived types that fill the fields themselves; nothing is set here.
        /// </summary>
        protected AnalyticalWindow()
        {
        }

        /// <summary>
        /// Builds one rectangle in the host face's UV space. It lifts pane points to the sill, sums
        /// the pane areas and projects the corners onto the host surface. The rectangle keeps the
        /// panes' full U span, gets a V height equal to total area divided by that span measured
        /// down from the top, and grows by the boundary offset. It is turned back into XYZ and
        /// tessellated. Marked unsafe because it receives a pointer from the lighting model. Any
        /// missing parent, host face or level, or no pane above the sill, returns without adding to
        /// simpleGeometry_.
        /// </summary>
        private unsafe void CreateSimpleGeometry( List<GeometryObject> glassFacesGeometry)
        {
            if( glassFacesGeometry == null)
            {
                return;
            }

            // Looks up the same window-glass material as SetMaterial, but keeps the result local.
            var glassMaterial = AnalyticalModelMaterialManager.GetMaterialByAnalyticalElementTypeId( m_Document, ( int)AnalyticalObjectType.AOT_WindowGlass);
            ElementId glassMaterialId = glassMaterial != null ? glassMaterial.Material.Id : ElementId.InvalidElementId;

            var elem = m_Document.GetElement( m_ParentId);
            if( elem == null)
            {
                return;
            }

            XYZ normal = XYZ.Zero;

            // Exact type comparison, so only a plain FamilyInstance takes this branch; walls are
            // matched with is below.
            if( elem.GetType() == typeof( FamilyInstance))
            {
                if( _owner is LightingAnalyticalModel)
                {
                    // The lighting model derives the outward direction from its room type masks;
                    // other models use the family's facing orientation.
                    RoomSplitter.CRoomTypeMasks* roomTypeMasks = ( _owner as LightingAnalyticalModel).GetRoomTypeMasks();
                    normal = AnalyticalGeometryUtils.GetFamilyInstanceDirection( elem as FamilyInstance, roomTypeMasks);
                }
                else
                {
                    normal = ( elem as FamilyInstance).FacingOrientation;
                }
            }
            else if( elem is Wall)
            {
                normal = CurtainWallUtils.GetCurtainWallDirection( elem as Wall);
            }

            // Configuration values are in meters and converted to Revit internal units before use
            // with model coordinates.
            double sillElevation_Lz = UnitConverter.ToInternalFromMeters( Configuration.WindowSillElevation_Lz);
            double boundaryOffSet_B0 = UnitConverter.ToInternalFromMeters( Configuration.WindowBoundaryOffset_B0);
            // The host face is the wall face that all pane corners are projected onto.
            Face hostFace = null;

            if( elem.GetType() == typeof( FamilyInstance))
            {
                hostFace = GetHostFace( elem as FamilyInstance);
            }
            else if( elem is Wall)
            {
                hostFace = CurtainWallUtils.GetCurtainWallHostFace( elem as Wall);
            }

            if( hostFace == null)
            {
                return;
            }

            Level level = m_Document.GetElement( elem.LevelId) as Level;
            if( level == null)
            {
                return;
            }

            // Absolute sill height: level elevation plus the configured offset above that level.
            double sillElevation = level.Elevation + sillElevation_Lz;

            List<List<XYZ>> facePoints = new List<List<XYZ>>();

            foreach( GeometryObject geometryObject in glassFacesGeometry)
            {
                if( geometryObject is PlanarFace)
                {
                    PlanarFace planarFace = geometryObject as PlanarFace;

                    // Only the start point of each edge is kept, so a rectangular pane gives its
                    // four corners in edge order. Points from all loops of a face go into one
                    // list.
                    List<XYZ> pointsLoop = new List<XYZ>();
                    var planarFaceLoops = planarFace.GetEdgesAsCurveLoops();
                    foreach( CurveLoop loop in planarFaceLoops)
                    {
                        foreach( Curve curve in loop)
                        {
                            pointsLoop.Add( curve.GetEndPoint( 0));
                        }
                    }

                    // ищем точку с максимальной высотой по координате Z
                    double maxZ = double.MinValue;
                    foreach( XYZ point in pointsLoop)
                    {
                        if( point.Z > maxZ)
                        {
                            maxZ = point.Z;
                        }
                    }
                    // A pane lying wholly at or below the sill is dropped. For example, with the
                    // sill 0.8 above the level, a pane spanning 0.2 to 0.7 adds nothing.
                    if( maxZ <= sillElevation)
                    {
                        continue;
                    }

                    // точки ниже отметки подоконника поднимаем до этой отметки
                    List<XYZ> facePointLoop = new List<XYZ>();
                    // Clips the pane to the sill. For example, a pane spanning 0.5 to 2.0 with the
                    // sill at 0.8 becomes 0.8 to 2.0, keeping X and Y.
                    foreach( XYZ point in pointsLoop)
                    {
                        if( point.Z >= sillElevation)
                        {
                            facePointLoop.Add( point);
                        }
                        else
                        {
                            facePointLoop.Add( new XYZ( point.X, point.Y, sillElevation));
                        }
                    }

                    facePoints.Add( facePointLoop);
                }
            }

            // если не смогли построить ни один геометрический объект
            if( facePoints.Count == 0)
            {
                return;
            }

            double totalGlassArea = 0;
            UV projectedPoint = null; 
            List<UV> outerBoundaryPoints = new List<UV>();

            foreach( var facePointLoop in facePoints)
            {
                // The first edge's direction decides which side is width: a non-vertical first
                // edge is the width and the second edge the height, otherwise the reverse. The
                // area therefore assumes a rectangle whose first three points are consecutive
                // corners.
                XYZ normal1 = facePointLoop[1].Subtract( facePointLoop[0]).Normalize();
                double height, width;

                if( !normal1.IsAlmostEqualTo( XYZ.BasisZ) && !normal1.IsAlmostEqualTo( XYZ.BasisZ.Negate()))
                {
                    width = facePointLoop[1].DistanceTo( facePointLoop[0]);
                    height = facePointLoop[1].DistanceTo( facePointLoop[2]);
                }
                else
                {
                    height = facePointLoop[1].DistanceTo( facePointLoop[0]);
                    width = facePointLoop[1].DistanceTo( facePointLoop[2]);
                }

                // For example, a clipped 1.2 by 1.2 pane adds 1.44 to the total.
                totalGlassArea += height * width;

                // Every corner of every pane is projected, so the UV box below covers all panes
                // together.
                foreach( var point in facePointLoop)
                {
                    double projectionDistance = 0;
                    projectedPoint = null;
                    hostFace.GetSurface().Project( point, out projectedPoint, out projectionDistance);
                    outerBoundaryPoints.Add( projectedPoint);
                }
            }


            // Start at the opposite extremes so the first point sets all four bounds.
            double minU = double.MaxValue;
            double minV = double.MaxValue;
            double maxU = double.MinValue;
            double maxV = double.MinValue;

            // определяем границы окна/фасада
            foreach( var point in outerBoundaryPoints)
            {
                if( minU > point.U)
                {
                    minU = point.U;
                }
                if( minV > point.V)
                {
                    minV = point.V;
                }
                if( maxU < point.U)
                {
                    maxU = point.U;
                }
                if( maxV < point.V)
                {
                    maxV = point.V;
                }
            }

            // высота остекления по суммарной площади стекла и ширине окна/фасада
            double depth = totalGlassArea / ( maxU - minU);

            double newMinV = maxV - depth;

            // minUVoffset holds the upper corner (maxU + B0, maxV + B0) and maxUVoffset the lower
            // corner (minU − B0, newMinV − B0); each side grows outward by B0.
            UV minUVoffset = new UV( maxU + boundaryOffSet_B0, maxV + boundaryOffSet_B0);
            UV maxUVoffset = new UV( minU - boundaryOffSet_B0, newMinV - boundaryOffSet_B0);

            Tuple<UV, UV> projectedMinMaxOffset;

            projectedMinMaxOffset = Tuple.Create( maxUVoffset, minUVoffset);

            Tuple<XYZ, XYZ> pMinMaxXYZOffset =
                Tuple.Create(
                    hostFace.Evaluate( projectedMinMaxOffset.Item1),
                    hostFace.Evaluate( projectedMinMaxOffset.Item2));

            XYZ q1, q2;
            // Orders the two evaluated corners so q1 is the lower point and q2 the higher one by
            // Z.
            if( pMinMaxXYZOffset.Item1.Z > pMinMaxXYZOffset.Item2.Z)
            {
                q1 = pMinMaxXYZOffset.Item2;
            }
            else
            {
                q1 = pMinMaxXYZOffset.Item1;
            }
            if( pMinMaxXYZOffset.Item1.Z > pMinMaxXYZOffset.Item2.Z)
            {
                q2 = pMinMaxXYZOffset.Item1;
            }
            else
            {
                q2 = pMinMaxXYZOffset.Item2;
            }

            // A vertical rectangle: q1 and q2xyz share q1's plan position, q3xyz and q4xyz share
            // q2's, and the Z values alternate between bottom and top.
            XYZ q1xyz = new XYZ( q1.X, q1.Y, q1.Z);
            XYZ q2xyz = new XYZ( q1.X, q1.Y, q2.Z);
            XYZ q3xyz = new XYZ( q2.X, q2.Y, q2.Z);
            XYZ q4xyz = new XYZ( q2.X, q2.Y, q1.Z);

            {
                List<XYZ> listOfPoints = new List<XYZ>();
                List<Curve> glassCurvesLine = new List<Curve>();

                // Line.CreateBound throws when two corners are too close, for example a zero-width
                // span; the message is printed and no simple geometry is added.
                try
                {
                    glassCurvesLine.Add( Line.CreateBound( q1xyz, q2xyz));
                    glassCurvesLine.Add( Line.CreateBound( q2xyz, q3xyz));
                    glassCurvesLine.Add( Line.CreateBound( q3xyz, q4xyz));
                    glassCurvesLine.Add( Line.CreateBound( q4xyz, q1xyz));

                    if( glassCurvesLine.Count > 0)
                    {
                        CurveLoop glassCurveLoop = CurveLoop.Create( glassCurvesLine);
                        // When the winding normal of the corners matches the facing direction, the
                        // loop is flipped to reverse its orientation before its points are taken.
                        if( ( q3xyz.Subtract( q1xyz).CrossProduct( q2xyz.Subtract( q1xyz)).Normalize())
                            .IsAlmostEqualTo( normal))
                        {
                            glassCurveLoop.Flip();
                        }

                        foreach( Curve curve in glassCurveLoop)
                        {
                            listOfPoints.Add( curve.GetEndPoint( 0));
                        }
                    }
                }
                catch( Exception ex)
                {
                    Console.WriteLine( ex.Message);
                    return;
                }

                // The face carries no material here; FaceToValidDirectShapeGeometry applies the
                // glass material below.
                TessellatedFace tessellatedFace = new TessellatedFace( listOfPoints, ElementId.InvalidElementId);

                TessellatedShapeBuilder builder = new TessellatedShapeBuilder();
                // Abort as the fallback means the builder does not settle for a lower-grade
                // result; the output is used only when HasInvalidData is false.
                builder.OpenConnectedFaceSet( false);
                if( builder.DoesFaceHaveEnoughLoopsAndVertices( tessellatedFace))
                {
                    builder.AddFace( tessellatedFace);
                }
                builder.CloseConnectedFaceSet();
                builder.Target = TessellatedShapeBuilderTarget.Solid;
                builder.Fallback = TessellatedShapeBuilderFallback.Abort;
                builder.Build();

                TessellatedShapeBuilderResult res = builder.GetBuildResult();
                if( !res.HasInvalidData)
                {
                    foreach( GeometryObject geometryObject in res.GetGeometricalObjects())
                    {
                        if( geometryObject is Solid)
                        {
                            foreach( Face geometryObjectFace in ( geometryObject as Solid).Faces)
                            {
                                // Keeps only faces parallel to the facing direction, in either
                                // sense, and drops any others.
                                if(
                                    !( geometryObjectFace as PlanarFace).FaceNormal.IsAlmostEqualTo( normal) &&
                                    !( geometryObjectFace as PlanarFace).FaceNormal.IsAlmostEqualTo( normal.Negate()))
                                {
                                    continue;
                                }

                                simpleGeometry_.AddRange(
                                    AnalyticalGeometryUtils.FaceToValidDirectShapeGeometry( geometryObjectFace, glassMaterialId, true));
                            }
                        }
                    }
                }

                return;
            }
        }

        /// <summary>
        /// Curtain wall path: full geometry comes from each cell's planar glass face, and the
        /// simple geometry and total glass area come from the group. It returns false when the
        /// group is null or creates no geometry, and the constructor then skips DirectShape
        /// creation. Depth is 0 because the group's geometry is used as is.
        /// </summary>
        private bool CreateGeometry( AnalyticalCurtainCellGroup analyticalCurtainCellGroup)
        {
            if( analyticalCurtainCellGroup == null)
            {
                return false;
            }

            // Both lists are emptied before filling, so only this group's faces are held.
            fullGeometry_.Clear();
            simpleGeometry_.Clear();

            foreach( var analyticalCurtainCell in analyticalCurtainCellGroup.getCells())
            {
                var planarFace = analyticalCurtainCell.getGlassFace();
                if( planarFace == null)
                {
                    continue;
                }

                // Cells whose glass face is not planar add nothing to the full geometry.
                if( planarFace is PlanarFace)
                {
                    fullGeometry_.AddRange(
                        AnalyticalGeometryUtils.FaceToValidDirectShapeGeometry( 
                            planarFace as PlanarFace,
                            glassMaterialId_,
                            true));
                }
            }

            var geometryObjects = analyticalCurtainCellGroup.createGeometry( glassMaterialId_);
            if( geometryObjects != null && geometryObjects.Count > 0)
            {
                glassDepth_ = 0;
                double totalGlassArea = analyticalCurtainCellGroup.getTotalGlassArea();
                glassArea_ = totalGlassArea;
                simpleGeometry_ = geometryObjects;
                // With zero glass area, tauCoef_ keeps its previous value instead of being divided
                // out.
                if( totalGlassArea > 0)
                {
                    foreach( var geometryObject in geometryObjects)
                    {
                        if( geometryObject is Solid)
                        {
                            foreach( Face face in ( geometryObject as Solid).Faces)
                            {
                                // Assigned once per face, so the last face visited sets the value.
                                // For example, glass 3.6 over a face of 4.0 gives 0.9.
                                tauCoef_ = glassArea_ / face.Area;
                            }
                        }
                    }
                }
                return true;
            }

            return false;
        }

        /// <summary>
        /// Family instance path: returns false only for no faces or a missing parent, and true even
        /// when simple geometry ends up empty. Full geometry and the simple panel are built first.
        /// Then, for a family instance parent, it sums the glass area, sets tau, computes the mean
        /// depth and moves the simple panel into the wall by that depth. Marked unsafe for the
        /// pointer passed by the lighting model.
        /// </summary>
        private unsafe bool CreateGeometry( List<GeometryObject> glassFacesGeometry)
        {
            if( glassFacesGeometry == null || glassFacesGeometry.Count == 0)
            {
                return false;
            }

            var elem = m_Document.GetElement( m_ParentId);
            if( elem == null)
            {
                return false;
            }

            foreach( var geometryObject in glassFacesGeometry)
            {
                if( geometryObject is PlanarFace)
                {
                    fullGeometry_.AddRange(
                        AnalyticalGeometryUtils.FaceToValidDirectShapeGeometry(
                            geometryObject as PlanarFace,
                            glassMaterialId_,
                            true));
                }
            }

            // Must precede the tau and move steps, which read simpleGeometry_.
            CreateSimpleGeometry( glassFacesGeometry);

            // A curtain wall parent skips area, tau, depth and the move, so glassArea_ stays 0 on
            // this path.
            if( elem.GetType() == typeof( FamilyInstance))
            {
                FamilyInstance window = elem as FamilyInstance;

                XYZ normal = window.FacingOrientation;
                if( _owner is LightingAnalyticalModel)
                {
                    LightingAnalyticalModel lightingModel = _owner as LightingAnalyticalModel;
                    normal = AnalyticalGeometryUtils.GetFamilyInstanceDirection( 
                        window, 
                        lightingModel.GetRoomTypeMasks());
                    // When the room-mask direction cannot be found, the facing orientation is
                    // used, the same fallback as in GetHostFace.
                    if( normal == null)
                    {
                        normal = window.FacingOrientation;
                    }
                }

                // Null when the host is not a wall or no wall face matches the direction;
                // projection then leaves every distance at 0.
                Face hostFace = GetHostFace( window);
                
                List<double> facesGlassAreas = new List<double>();
                List<double> facesPositions = new List<double>();

                foreach( var geometryObject in glassFacesGeometry)
                {
                    if( geometryObject is PlanarFace)
                    {
                        PlanarFace planarFace = geometryObject as PlanarFace;

                        // Every planar pane adds to the area, but distances are recorded only for
                        // wall hosts, so the weighted sum below runs only in that case.
                        glassArea_ += planarFace.Area;

                        if (window.Host is Wall)
                        {
                            UV projectedPoint = null;
                            double projectionDistance = 0;
                            // Samples the pane at its UV origin and measures the distance from
                            // there to the host face's surface.
                            XYZ xyz = planarFace.Evaluate( new UV(0,0));
                            if( hostFace != null)
                            {
                                hostFace.GetSurface().Project( xyz, out projectedPoint, out projectionDistance);
                            }
                            facesGlassAreas.Add( planarFace.Area);
                            facesPositions.Add(projectionDistance);  
                        }

                    }
                }

                // Same ratio as the curtain wall path, with the last face visited deciding the
                // value.
                if( glassArea_ > 0)
                {
                    // расчитываем тау регистров для стандартного окна - c одним стеклом по всей площади без переплетов
                    foreach( var geometryObject in simpleGeometry_)
                    {
                        if( geometryObject is Solid)
                        {
                            foreach( Face face in ( geometryObject as Solid).Faces)
                            {
                                tauCoef_ = glassArea_ / face.Area;
                            }
                        }
                    }
                }

                // Area-weighted mean distance. For example, panes of area 1.0 and 3.0 at distances
                // 0.1 and 0.3 give 0.25 × 0.1 + 0.75 × 0.3 = 0.25.
                for( int j = 0; j < facesGlassAreas.Count; j++)
                {
                    double d = facesGlassAreas[j] / glassArea_ * facesPositions[j];
                    // сумма глубин по всем элементам, которые включает окно
                    // глубина = sum(depth) 
                    glassDepth_ += d;
                }

                // перемещение упрощенной геометрии по глубине окна
                List<GeometryObject> moved = new List<GeometryObject>();
                foreach( GeometryObject geometryObject in simpleGeometry_)
                {
                    if( geometryObject is Solid)
                    {
                        foreach( Face face in ( geometryObject as Solid).Faces)
                        {
                            // перемещение
                            double distance = glassDepth_;
                            // Moves against the facing direction, from the outer face side into
                            // the wall by the computed depth.
                            XYZ vectorDirection = -normal;
                            ElementId materialId = face.MaterialElementId;
                            moved.AddRange( AnalyticalGeometryUtils.MoveFaceByVector( face, materialId, vectorDirection, distance));
                        }
                    }
                }
                // Only faces of solids are carried over; any other geometry objects in
                // simpleGeometry_ are dropped here.
                simpleGeometry_ = moved;
            }

            return true;
        }

        /// <summary>
        /// Sets hasDoor_ when any subcomponent of a family instance parent is itself a family
        /// instance in the Doors category, stopping at the first match; then measures the geometry.
        /// A wall parent never sets the flag here.
        /// </summary>
        private void DefineProperties()
        {
            var element = m_Document != null ? m_Document.GetElement( m_ParentId) : null;
            if( element != null && element.GetType() == typeof( FamilyInstance))
            {
                foreach( var id in ( element as FamilyInstance).GetSubComponentIds())
                {
                    var e = m_Document.GetElement( id);
                    if( e != null && e.GetType() == typeof( FamilyInstance) && e.Category.Id.IntegerValue == ( int)BuiltInCategory.OST_Doors)
                    {
                        hasDoor_ = true;
                        break;
                    }
                }
            }

            DefineGeometryProperties();
        }

        /// <summary>
        /// Finds the two tessellated edge points of the simple geometry that lie farthest apart,
        /// taken as the panel diagonal, and splits that diagonal into a horizontal width and a
        /// vertical height. The pair search compares every point with every other, so its cost
        /// grows with the square of the point count.
        /// </summary>
        private void DefineGeometryProperties()
        {
            if( IsValid)
            {
                //--------------------------------------Вычисление максимальной ширины и высоты окна--------------------//
                List<XYZ> pointsArray = new List<XYZ>();
                foreach( var geometryObject in simpleGeometry_)
                {
                    if( geometryObject is Solid)
                    {
                        Solid solid = geometryObject as Solid;
                        foreach( Face geometryObjectFace in solid.Faces)
                        {
                            var facesLoops = geometryObjectFace.GetEdgesAsCurveLoops(); 
                            foreach( CurveLoop loop in facesLoops)
                            {
                                foreach( Curve curve in loop)
                                {
                                    // тесселируем кривую
                                    pointsArray.AddRange( curve.Tessellate());
                                }
                            }
                        }
                    }
                }

                XYZ max = null, min = null;
                double maxDistance = double.MinValue;

                // Pairs of nearly equal points are skipped, so a degenerate panel with all points
                // coinciding leaves width and height unchanged.
                foreach( var point1 in pointsArray)
                {
                    foreach( var point2 in pointsArray)
                    {
                        if( !point1.IsAlmostEqualTo( point2))
                        {
                            var tempDist = point1.DistanceTo( point2);
                            if( maxDistance < tempDist)
                            {
                                maxDistance = tempDist;
                                max = point1;
                                min = point2;
                            }
                        }
                    }
                }

                if( max != null && min != null)
                {
                    XYZ minPoint = min;
                    XYZ maxPoint = max;

                    // Orders the pair so minPoint is the lower one by Z.
                    if( min.Z > max.Z)
                    {
                        minPoint = max;
                        maxPoint = min;
                    }

                    // For example, a diagonal from (0, 0, 1) to (1.2, 0, 2.5) gives width 1.2 and
                    // height 1.5.
                    width_ = minPoint.DistanceTo( new XYZ( maxPoint.X, maxPoint.Y, minPoint.Z));
                    height_ = minPoint.DistanceTo( new XYZ( minPoint.X, minPoint.Y, maxPoint.Z));
                }
            }
        }

        /// <summary>
        /// Reads the format UpdateEntity writes: faces separated by ';', each a run of
        /// space-separated x y z triplets. A face whose token count is not a positive multiple of
        /// three, or that has fewer than three points, is skipped. Each face is built as its own
        /// shape, and the solids are kept while meshes are converted to DirectShape-ready geometry.
        /// </summary>
        private List<GeometryObject> ParseGeometryFromString( string geometryString, ElementId materialId)
        {
            List<GeometryObject> res = new List<GeometryObject>();
            if( !string.IsNullOrEmpty( geometryString))
            {
                string[] facesStr = geometryString.Split( new char[] { ';'}, StringSplitOptions.RemoveEmptyEntries);

                for( int i = 0; i < facesStr.Length; i++)
                {
                    var faceStr = facesStr[i];

                    List<XYZ> ptsArr = new List<XYZ>();

                    faceStr = faceStr.Trim();
                    var strArr = faceStr.Split( new char[] { ' '}, StringSplitOptions.RemoveEmptyEntries);
                    int len = strArr.Length;
                    if( len > 0 && len % 3 == 0)
                    {
                        for( int j = 0; j < strArr.Length; j += 3)
                        {
                            var xVar = strArr[j];
                            var yVar = strArr[j+ 1];
                            var zVar = strArr[j+ 2];

                            double x = 0;
                            // en-US parsing matches the '.' decimal separator used when writing; a
                            // value that fails to parse becomes 0.
                            double.TryParse( xVar, System.Globalization.NumberStyles.Float,
                                System.Globalization.CultureInfo.CreateSpecificCulture( "en-US"),
                                out x);

                            double y = 0;
                            double.TryParse( yVar, System.Globalization.NumberStyles.Float,
                                System.Globalization.CultureInfo.CreateSpecificCulture( "en-US"),
                                out y);

                            double z = 0;
                            double.TryParse( zVar, System.Globalization.NumberStyles.Float,
                                System.Globalization.CultureInfo.CreateSpecificCulture( "en-US"),
                                out z);

                            ptsArr.Add( new XYZ( x, y, z));
                        }
                    }

                    if( ptsArr.Count >=3)
                    {
                        TessellatedShapeBuilder builder = new TessellatedShapeBuilder();
                        builder.OpenConnectedFaceSet( false);
                        // The given material is assigned per face, because no later conversion
                        // step applies one to solids here.
                        builder.AddFace( new TessellatedFace( ptsArr, materialId));
                        builder.CloseConnectedFaceSet();
                        builder.Target = TessellatedShapeBuilderTarget.Solid;
                        builder.Fallback = TessellatedShapeBuilderFallback.Abort;
                        builder.Build();

                        TessellatedShapeBuilderResult res1 = builder.GetBuildResult();
                        if( !res1.HasInvalidData)
                        {
                            foreach( var geometryObject in res1.GetGeometricalObjects())
                            {
                                if( geometryObject is Solid)
                                {
                                    res.Add( geometryObject);
                                }
                                else if( geometryObject is Mesh)
                                {
                                    res.AddRange(AnalyticalGeometryUtils.MeshToValidDirectShapeGeometry( geometryObject as Mesh, materialId));
                                }
                            }
                        }
                    }
                }
            }
            return res;
        }

        /// <summary>
        /// Sets the base material first, then the glass material. If the glass material cannot be
        /// found, glassMaterialId_ keeps its current value.
        /// </summary>
        override protected void SetMaterial()
        {
            base.SetMaterial();

            var glassMaterial = AnalyticalModelMaterialManager.GetMaterialByAnalyticalElementTypeId( m_Document, ( int)AnalyticalObjectType.AOT_WindowGlass);
            if( glassMaterial == null)
            {
                return;
            }
            glassMaterialId_ = glassMaterial.Material.Id;
        }

        /// <summary>
        /// Stored only in memory until UpdateEntity writes it to the DirectShape.
        /// </summary>
        public void SetFrameId( ElementId accordingAnalyticalWindowFrameId)
        {
            frameId_ = accordingAnalyticalWindowFrameId;
        }

        /// <summary>
        /// Reads the window type's width parameter in Revit internal units, and returns 0 for a
        /// wall parent, a missing parameter or a non-numeric parameter.
        /// </summary>
        public double GetParentWindowWidth()
        {
            var element = m_Document != null ? m_Document.GetElement( m_ParentId) : null;
            if( element != null && element.GetType() == typeof( FamilyInstance))
            {
                Parameter parameter = ( element as FamilyInstance).Symbol.get_Parameter( BuiltInParameter.WINDOW_WIDTH);
                if( parameter != null && parameter.StorageType == StorageType.Double)
                {
                    return parameter.AsDouble();
                }
            }
            return 0;
        }

        /// <summary>
        /// Same lookup as the width, using the type's height parameter.
        /// </summary>
        public double GetParentWindowHeight()
        {
            var element = m_Document != null ? m_Document.GetElement( m_ParentId) : null;
            if( element != null && element.GetType() == typeof( FamilyInstance))
            {
                Parameter parameter = ( element as FamilyInstance).Symbol.get_Parameter( BuiltInParameter.WINDOW_HEIGHT);
                if( parameter != null && parameter.StorageType == StorageType.Double)
                {
                    return parameter.AsDouble();
                }
            }
            return 0;
        }

        /// <summary>
        /// For a room-based owner only, scans all owner elements for room shells whose parent room
        /// is connected to this window. For each map entry listing this window's Id it returns the
        /// shell with that entry's key, so one shell can appear several times with different keys.
        /// Other owners get an empty list.
        /// </summary>
        public List<Tuple<AnalyticalRoomShell, int>> GetAssociatedAnalyticalRoomShells()
        {
            var res = new List<Tuple<AnalyticalRoomShell, int>>();

            if( _owner is AnalyticalRoomBasedModel)
            {
                foreach( var item in _owner.GetElements())
                {
                    if( item.Value is AnalyticalRoomShell)
                    {
                        if( connectedRevitRoomIds_.Contains( item.Value.ParentId))
                        {
                            AnalyticalRoomShell analyticalRoomShell = item.Value as AnalyticalRoomShell;

                            foreach( var kvp in analyticalRoomShell.AnalyticalWindowsMap)
                            {
                                if( kvp.Value.Contains( Id))
                                {
                                    res.Add( Tuple.Create( analyticalRoomShell, kvp.Key));
                                }
                            }
                        }
                    }
                }
            }

            return res;
        }

        /// <summary>
        /// Returns the first planar face of the host wall whose normal matches the window's outward
        /// direction, or null when the host is not a wall or nothing matches. It looks at top-level
        /// solids, at solids and faces inside geometry instances, and at loose faces. Only the
        /// same-sense normal matches, so the wall face on the opposite side is never returned.
        /// </summary>
        public unsafe Face GetHostFace( FamilyInstance parentWindow)
        {
            // если родительское окно размещено в стене
            if( parentWindow.Host is Wall)
            {
                Face hostFace = null;

                // The lighting model's room-based direction replaces the facing orientation,
                // falling back to it when the direction cannot be found.
                XYZ aCorrespondingNormalDirection = parentWindow.FacingOrientation;
                if( _owner is LightingAnalyticalModel)
                {
                    LightingAnalyticalModel lightingModel = _owner as LightingAnalyticalModel;
                    aCorrespondingNormalDirection = AnalyticalGeometryUtils.GetFamilyInstanceDirection(
                        parentWindow, lightingModel.GetRoomTypeMasks());
                    if( aCorrespondingNormalDirection == null)
                    {
                        aCorrespondingNormalDirection = parentWindow.FacingOrientation;
                    }
                }

                Wall hostOfParentWindow = parentWindow.Host as Wall;
                if( hostOfParentWindow != null)
                {
                    foreach( var hostOfParentWindowGeometry in
                        hostOfParentWindow.get_Geometry( new Options()))
                    {
                        // Objects that are neither a Face nor a direct subclass of Face are
                        // searched as solids or instances; anything else goes to the face check in
                        // the else branch.
                        if( !( hostOfParentWindowGeometry is Face) && hostOfParentWindowGeometry.GetType().BaseType != typeof( Face))
                        {
                            if( hostOfParentWindowGeometry is Solid)
                            {
                                foreach( var hostOfParentWindowGeometryFace in ( hostOfParentWindowGeometry as Solid).Faces)
                                {
                                    if( hostOfParentWindowGeometryFace is PlanarFace &&
                                    ( hostOfParentWindowGeometryFace as PlanarFace).FaceNormal.IsAlmostEqualTo( aCorrespondingNormalDirection))
                                    {
                                        hostFace = hostOfParentWindowGeometryFace as Face;
                                        break;
                                    }
                                }

                                if( hostFace != null)
                                {
                                    break;
                                }
                            }
                            else if( hostOfParentWindowGeometry is GeometryInstance)
                            {
                                foreach( GeometryObject hostOfParentWindowGeometryObject in
                                    ( hostOfParentWindowGeometry as GeometryInstance).GetInstanceGeometry())
                                {
                                    if( !( hostOfParentWindowGeometryObject is Face) && hostOfParentWindowGeometryObject.GetType().BaseType != typeof( Face))
                                    {
                                        if( hostOfParentWindowGeometryObject is Solid)
                                        {
                                            foreach( var hostOfParentWindowGeometryFace in ( hostOfParentWindowGeometryObject as Solid).Faces)
                                            {
                                                if( hostOfParentWindowGeometryFace is PlanarFace &&
                                                    ( hostOfParentWindowGeometryFace as PlanarFace).FaceNormal.IsAlmostEqualTo( aCorrespondingNormalDirection))
                                                {
                                                    hostFace = hostOfParentWindowGeometryFace as Face;
                                                    break;
                                                }
                                            }

                                            // Moves to the next instance object when this solid
                                            // has no matching face, and stops once one is found.
                                            if( hostFace == null)
                                            {
                                                continue;
                                            }
                                            break;
                                        }
                                    }
                                    else
                                    {
                                        var hostPlanarFace = hostOfParentWindowGeometryObject as Face;

                                        if( hostPlanarFace is PlanarFace &&
                                        ( hostPlanarFace as PlanarFace).FaceNormal.IsAlmostEqualTo( aCorrespondingNormalDirection))
                                        {
                                            hostFace = hostPlanarFace;
                                            break;
                                        }
                                    }
                                }
                            }

                            // Same pattern at the top level: keep scanning the wall's geometry
                            // until a face is found.
                            if( hostFace == null)
                            {
                                continue;
                            }
                            break;
                        }
                        else
                        {
                            var planarFace = hostOfParentWindowGeometry as Face;
                            if( planarFace is PlanarFace &&
                                ( planarFace as PlanarFace).FaceNormal.IsAlmostEqualTo( aCorrespondingNormalDirection))
                            {
                                hostFace = planarFace;
                                break;
                            }
                        }
                    }
                }

                return hostFace;
            }

            return null;
        }

        /// <summary>
        /// Writes every field as a DirectShape property under the keys the restore constructor
        /// reads, and only while IsValid. Geometry is saved as the start point of every edge of
        /// each planar solid face, with '.' decimals, a space after each coordinate and ';' closing
        /// each face.
        /// </summary>
        override public void UpdateEntity()
        {
            if( IsValid)
            {
                SetIntProperty( _element, "AnalyticalFrameId", frameId_.IntegerValue);
                SetDoubleProperty( _element, "Width", width_);
                SetDoubleProperty( _element, "Height", height_);
                SetDoubleProperty( _element, "GlassDepth", glassDepth_);
                SetDoubleProperty( _element, "TotalGlassArea", glassArea_);
                SetDoubleProperty( _element, "TauCoef", tauCoef_);
                SetBoolProperty( _element, "IsExternal", isExternal_);
                SetBoolProperty( _element, "HasDoor", hasDoor_);

                string ids = string.Empty;
                foreach( var id in connectedRevitRoomIds_)
                {
                    // The first id is written without a separator. For example, ids 101 and 205
                    // give "101;205", matching the split on ';' when reading back.
                    if( string.IsNullOrEmpty( ids))
                    {
                        ids += string.Format( "{0}", id);
                    }
                    else
                    {
                        ids += string.Format( ";{0}", id);
                    }
                }
                SetStringProperty( _element, "ConnectedRevitRoomIds", ids);

                string fullGeom = string.Empty;
                foreach( var geometryObject in fullGeometry_)
                {
                    if( geometryObject is Solid)
                    {
                        foreach( Face face in ( geometryObject as Solid).Faces)
                        {
                            if( face is PlanarFace)
                            {
                                // All loops of a face go into one ';' segment, so when read back
                                // the points of the inner and outer loops are rebuilt as a single
                                // face.
                                foreach( CurveLoop faceLoop in face.GetEdgesAsCurveLoops())
                                {
                                    foreach( Curve curve in faceLoop)
                                    {
                                        var pop = curve.GetEndPoint( 0);
                                        fullGeom += string.Format(
                                            System.Globalization.CultureInfo.CreateSpecificCulture( "en-US"),
                                            "{0} {1} {2} ",
                                            pop.X, pop.Y, pop.Z);
                                    }
                                }
                                // A face with no loops still writes a lone ';', which the reader's
                                // RemoveEmptyEntries discards.
                                fullGeom += ";";
                            }
                        }
                    }
                }
                SetStringProperty( _element, "FullGeometry", fullGeom);

                string geom = string.Empty;
                foreach( var geometryObject in simpleGeometry_)
                {
                    if( geometryObject is Solid)
                    {
                        foreach( Face face in ( geometryObject as Solid).Faces)
                        {
                            if( face is PlanarFace)
                            {
                                foreach( CurveLoop faceLoop in face.GetEdgesAsCurveLoops())
                                {
                                    foreach( Curve curve in faceLoop)
                                    {
                                        var point = curve.GetEndPoint( 0);
                                        geom += string.Format(
                                            System.Globalization.CultureInfo.CreateSpecificCulture( "en-US"),
                                            "{0} {1} {2} ",
                                            point.X, point.Y, point.Z);
                                    }
                                }
                                geom += ";";
                            }
                        }
                    }
                }
                SetStringProperty( _element, "SimpleGeometry", geom);
            }
        }

        /// <summary>
        /// Gathers the window's own room plus its from and to rooms in every phase where the window
        /// is existing or new, adding each room only once. An exception in one phase is printed and
        /// the remaining phases are still checked. A null window or document gives an empty list.
        /// </summary>
        public static List<Room> GetConnectedRooms( FamilyInstance window)
        {
            List<Room> rooms = new List<Room>();
            if( window == null)
            {
                return rooms;
            }

            Document document = window.Document;
            if( document == null)
            {
                return rooms;
            }

            if( window.Room != null)
            {
                rooms.Add( window.Room);
            }

            foreach( Phase phase in document.Phases)
            {
                try
                {
                    ElementOnPhaseStatus status = window.GetPhaseStatus( phase.Id);
                    if( status == ElementOnPhaseStatus.Existing || status == ElementOnPhaseStatus.New)
                    {
                        // Each phase's room getter is called again for the check, the Contains
                        // test and the add.
                        if( window.get_FromRoom( phase) != null && !rooms.Contains( window.get_FromRoom( phase)))
                        {
                            rooms.Add( window.get_FromRoom( phase));
                        }

                        if( window.get_ToRoom( phase) != null && !rooms.Contains( window.get_ToRoom( phase)))
                        {
                            rooms.Add( window.get_ToRoom( phase));
                        }
                    }
                }
                catch( Exception ex)
                {
                    Console.WriteLine( ex.Message);
                }
            }

            return rooms;
        }

        /// <summary>
        /// Supplies the glass faces that the family instance constructor expects as
        /// analyticalGeometry.
        /// </summary>
        public static List<GeometryObject> CreateAnalyticalGeometry( FamilyInstance window)
        {
            return AnalyticalGeometryUtils.GetGlassGeometryFromWindow( window);
        }

        public double Width { get => width_;}
        public double Height { get => height_;}
        public double GlassDepth { get => glassDepth_;}
        public double TotalGlassArea { get => glassArea_;}
        public double TauCoef { get => tauCoef_;}
        public ElementId AnalyticalFrameId { get => frameId_;}
        /// <summary>
        /// The only property with a setter; the value is persisted on the next UpdateEntity.
        /// </summary>
        public bool IsExternal { get => isExternal_; set => isExternal_ = value;}
        /// <summary>
        /// Returns the live lists, so changes made by callers show up in what UpdateEntity writes.
        /// </summary>
        public List<GeometryObject> FullGeometry { get => fullGeometry_;}
        public List<GeometryObject> SimpleGeometry { get => simpleGeometry_;}
        public bool HasDoor { get => hasDoor_; }
        public List<ElementId> ConnectedRevitRoomIds { get => connectedRevitRoomIds_;}
    }
}
