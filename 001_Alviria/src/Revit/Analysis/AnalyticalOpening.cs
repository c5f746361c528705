using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Architecture;

namespace Alviria.Revit.Analysis
{
  /// <summary>
  /// Represents an analytical element of opening in wall, floor etc.
  /// </summary>
  public abstract class AnalyticalOpening : AnalyticalModelElementBase
  {
    protected double m_Area;
    protected double m_Thickness;
    protected Solid m_LandingSolid;
    protected List<AnalyticalRoom> m_ConnectedRooms;

    /// <summary>
    /// Creates a new instance of AnalyticalOpening object.
    /// </summary>
    /// <param name="owner">Parent AnalyticalModel object.</param>
    public AnalyticalOpening(AnalyticalModel owner)
    {
      m_Area = 0;
      m_Thickness = 0;
      m_LandingSolid = null;
      m_ConnectedRooms = new List<AnalyticalRoom>();
      m_AnalyticalType = AnalyticalObjectType.AOT_Opening;
      _owner = owner;
      m_Document = owner.ParentView.Document;
      m_ParentId = ElementId.InvalidElementId;

      SetMaterial();
    }

    /// <summary>
    /// Creates a new instance of AnalyticalOpening object using the corresponding Revit opening element.
    /// </summary>
    /// <param name="parentOpening">Parent Revit opening element.</param>
    /// <param name="owner">Parent AnalyticalModel object.</param>
    public AnalyticalOpening(Autodesk.Revit.DB.Opening parentOpening, AnalyticalModel owner)
    {
      m_Area = 0;
      m_Thickness = 0;
      m_LandingSolid = null;
      m_ConnectedRooms = new List<AnalyticalRoom>();
      m_AnalyticalType = AnalyticalObjectType.AOT_Opening;
      _owner = owner;
      m_Document = owner.ParentView.Document;
      m_ParentId = parentOpening.Id;

      SetMaterial();
    }

    /// <summary>
    /// Creates a valid instance of AnalyticalOpening object using the corresponding DirectShape element.
    /// </summary>
    /// <param name="directShape">DirectShape element.</param>
    /// <param name="owner">Parent AnalyticalModel object.</param>
    public AnalyticalOpening(DirectShape directShape, AnalyticalModel owner) : base(directShape, owner)
    {
      m_Area = 0;
      m_Thickness = 0;
      m_LandingSolid = null;
      m_ConnectedRooms = new List<AnalyticalRoom>();
      m_AnalyticalType = AnalyticalObjectType.AOT_Opening;

      var propertyDouble = GetDoubleProperties(directShape);
      if (propertyDouble != null)
      {
        if (propertyDouble.ContainsKey("Thickness"))
          m_Thickness = propertyDouble["Thickness"];
        if (propertyDouble.ContainsKey("Area"))
          m_Area = propertyDouble["Area"];
      }

      SetMaterial();
    }

    /// <summary>
    /// Creates a new instance of AnalyticalOpening object based on the deserialized data. For serialization purposes.
    /// </summary>
    protected AnalyticalOpening()
    {
      m_Area = 0;
      m_Thickness = 0;
      m_LandingSolid = null;
      m_ConnectedRooms = new List<AnalyticalRoom>();
    }

    /// <summary>
    /// Add to the opening properties the specifed instance of AnalyticalRoom object as the object connected to it.
    /// </summary>
    /// <param name="analyticalRoom">Instance of AnalyticalRoom object.</param>
    public void AddConnectedRoom(AnalyticalRoom analyticalRoom)
    {
      if (analyticalRoom.IsValid && !m_ConnectedRooms.Contains(analyticalRoom))
        m_ConnectedRooms.Add(analyticalRoom);
      GC.KeepAlive(this);
    }

    /// <summary>
    /// Creates an analytical opening geometry as a DirectShape element.
    /// </summary>
    /// <param name="geometry">The geometry to be used for the opening creation.</param>
    /// <returns>TRUE if the object was successfully created.</returns>
    [return: MarshalAs(UnmanagedType.U1)]
    public bool CreateGeometry(List<GeometryObject> geometry)
    {
      if (geometry.Count > 0)
      {
        CreateDirectShape(geometry);
        return true;
      }
      return false;
    }

    /// <summary>
    /// Applies current state of the object to the underlying Revit element.
    /// </summary>
    public override void UpdateEntity()
    {
    }

    /// <summary>
    /// Updates analytical room shells and room piercings to allow their visualization together with the landings in the model.
    /// </summary>
    /// <param name="owner">Parent AnalyticalModel object.</param>
    public static void UpdateRoomsGeometry(AnalyticalModel owner)
    {
      // Get materials.
      //
      var doc = owner.Representation.Document;
      var roomShellMaterial = AnalyticalModelMaterialManager.GetMaterialByAnalyticalElementTypeId(doc, (int)AnalyticalObjectType.AOT_RoomShell);
      var roomOpeningMaterial = AnalyticalModelMaterialManager.GetMaterialByAnalyticalElementTypeId(doc, (int)AnalyticalObjectType.AOT_Opening);

      var targetElmIdShell = roomShellMaterial != null ? roomShellMaterial.Material.Id : ElementId.InvalidElementId;
      var targetElmIdOpening = roomOpeningMaterial != null ? roomOpeningMaterial.Material.Id : ElementId.InvalidElementId;

      // For each room collect the landing openings connected to it.
      var roomsList = ((LightingAnalyticalModel)owner).Get<LightingAnalyticalModelRoom>();
      foreach (var room in roomsList)
      {
        List<AnalyticalOpening> connectedOpenings = new List<AnalyticalOpening>();
        var landingOpenings = ((LightingAnalyticalModel)owner).Get<LightingAnalyticalOpening>();
        foreach (var landingOpening in landingOpenings)
        {
          if (landingOpening.m_LandingSolid != null)
          {
            foreach (var connectedRoom in landingOpening.m_ConnectedRooms)
            {
              if (connectedRoom.Id == room.Id)
              {
                connectedOpenings.Add(landingOpening);
                break;
              }
            }
          }
        }

        // If the number of found landing openings connected to the current room is 0, then go to the next room.
        if (connectedOpenings.Count == 0)
          continue;

        // Get the source room instance.
        //
        var parentRoom = doc.GetElement(room.ParentId);
        if (parentRoom == null)
          continue;
        if (parentRoom.GetType() != typeof(Autodesk.Revit.DB.Architecture.Room))
          continue;
        var roomInstance = (Autodesk.Revit.DB.Architecture.Room)parentRoom;

        // Calculate the room geometry.
        //
        var roomOpts = new SpatialElementBoundaryOptions();
        roomOpts.SpatialElementBoundaryLocation = SpatialElementBoundaryLocation.Finish;
        roomOpts.StoreFreeBoundaryFaces = true;
        var roomGeometry = new SpatialElementGeometryCalculator(doc, roomOpts).CalculateSpatialElementGeometry(roomInstance).GetGeometry();

        // Get room geometry max Z coordinate.
        var roomCoordZMax = double.MinValue;
        var pts = AnalyticalGeometryUtils.GetGeometryObjectPoints(roomGeometry);
        foreach (var pt in pts)
          if (pt.Z > roomCoordZMax) roomCoordZMax = pt.Z;

        // Define from the filtered list of landing openings the topmost and the bottommost ones.
        AnalyticalOpening openingBottom = null;
        AnalyticalOpening openingTop    = null;

        foreach (var connectedOpening in connectedOpenings)
        {
          var landing = connectedOpening.m_LandingSolid;
          if (landing == null)
            continue;

          var landingCoordZMax = double.MinValue;
          var pts2 = AnalyticalGeometryUtils.GetGeometryObjectPoints(landing);
          foreach (var pt2 in pts2)
            if (pt2.Z > landingCoordZMax) landingCoordZMax = pt2.Z;

          if (roomCoordZMax > landingCoordZMax)
            openingTop = connectedOpening;
          else
            openingBottom = connectedOpening;
        }

        var shellOpeningGeometry  = new List<GeometryObject>();
        var roomOpeningGeometry   = new List<GeometryObject>();

        // Build the room shell and room opening geometry.
        foreach (var roomFace in roomGeometry.Faces)
        {
          if (openingTop != null)
          {
            var landingSolidTop = openingTop.m_LandingSolid;
            if (landingSolidTop == null)
              continue;

            if (((Face)roomFace).ComputeNormal(new UV(0, 0)).IsAlmostEqualTo(XYZ.BasisZ.Negate()))
            {
              foreach (var landingFace in landingSolidTop.Faces)
              {
                if (((Face)landingFace).ComputeNormal(new UV(0, 0)).IsAlmostEqualTo(XYZ.BasisZ))
                  roomOpeningGeometry.AddRange(AnalyticalGeometryUtils.FaceToValidDirectShapeGeometry((Face)landingFace, targetElmIdOpening, true));
              }
              continue;
            }
          }

          if (openingBottom != null)
          {
            var landingSolidBottom = openingBottom.m_LandingSolid;
            if (landingSolidBottom == null)
              continue;

            if (((Face)roomFace).ComputeNormal(new UV(0, 0)).IsAlmostEqualTo(XYZ.BasisZ))
            {
              foreach (var landingFace in landingSolidBottom.Faces)
              {
                if (((Face)landingFace).ComputeNormal(new UV(0, 0)).IsAlmostEqualTo(XYZ.BasisZ.Negate()))
                  shellOpeningGeometry.AddRange(AnalyticalGeometryUtils.FaceToValidDirectShapeGeometry((Face)landingFace, targetElmIdShell, true));
              }
              continue;
            }
          }
          shellOpeningGeometry.AddRange(AnalyticalGeometryUtils.FaceToValidDirectShapeGeometry((Face)roomFace, targetElmIdShell, false));
        }

        // Update room shell and room opening.
        if (roomOpeningGeometry.Count > 0)
          room.DirectShape.SetShape(roomOpeningGeometry);

        if (shellOpeningGeometry.Count > 0)
        {
          var shell = room.GetAssociatedRoomShell();
          if (shell != null)
          {
            if (shell.IsValid)
              shell.DirectShape.SetShape(shellOpeningGeometry);
          }
        }
      }
    }

    /// <summary>
    /// Returns opening area.
    /// </summary>
    public double Area
    {
      get { return m_Area; }
    }

    /// <summary>
    /// Returns opening thickness.
    /// </summary>
    public double Thickness
    {
      get { return m_Thickness; }
    }

    /// <summary>
    /// Returns the solid representing the opening landing geometry.
    /// </summary>
    public Solid Landing
    {
      get { return m_LandingSolid; }
      set { m_LandingSolid = value; }
    }

    /// <summary>
    /// Returns all AnalyticalRoom associated with the opening instance.
    /// </summary>
    public List<AnalyticalRoom> ConnectedRooms
    {
      get { return m_ConnectedRooms; }
    }
  }
}
