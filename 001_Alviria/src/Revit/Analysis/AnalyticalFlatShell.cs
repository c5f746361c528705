using System;
using System.Collections.Generic;
using Autodesk.Revit.DB;

namespace Alviria.Revit.Analysis
{
  /// <summary>
  /// Represents an element of external shell on a flat level.
  /// </summary>
  public abstract partial class AnalyticalFlatShell : AnalyticalModelElementBase
  {
    protected ElementId associatedRoomsGroupId_ = ElementId.InvalidElementId;

    /// <summary>
    /// Creates a new instance of AnalyticalFlatShell object.
    /// </summary>
    /// <param name="flat">Pointer to a CGroup object representing the source flat. Warning! Must be valid!</param>
    /// <param name="owner">Parent AnalyticalModel object.</param>
    /// <param name="associatingAnalyticalRoomsGroup">Instance of AnalyticalFlat object, which represents the source flat.</param>
    /// <param name="heightScale">The value of the scaling coefficient used for the external shell generation in the scaled flat mode.</param>
    /// <param name="heightType">The type of the external shell height definition: absolute (heightType == 0) or relative (heightType == 1).</param>
    public unsafe AnalyticalFlatShell(RoomSplitter.CGroup* flat, AnalyticalModel owner, AnalyticalFlat associatingAnalyticalRoomsGroup, double heightScale, int heightType)
    {
      m_AnalyticalType = AnalyticalObjectType.AOT_FlatShell;
      m_Document = owner.ParentView.Document;
      m_ParentId = ElementId.InvalidElementId;
      _owner = owner;
      associatedRoomsGroupId_ = associatingAnalyticalRoomsGroup.Id;

      SetMaterial();

      var geometry = CreateAnalyticalGeometry(flat, heightScale, heightType);

      if (geometry.Count > 0)
      {
        CreateDirectShape(geometry);
        DefineProperties();
      }
    }

    /// <summary>
    /// Creates a valid instance of AnalyticalFlatShell object using the corresponding DirectShape element.
    /// </summary>
    /// <param name="directShape">DirectShape element.</param>
    /// <param name="owner">Parent AnalyticalModel object.</param>
    public AnalyticalFlatShell(DirectShape directShape, AnalyticalModel owner) : base(directShape, owner)
    {
      m_AnalyticalType = AnalyticalObjectType.AOT_FlatShell;

      var propertyInt = GetIntProperties(directShape);
      if (propertyInt != null && propertyInt.ContainsKey("AssociatedRoomsGroupId"))
        associatedRoomsGroupId_ = new ElementId(propertyInt["AssociatedRoomsGroupId"]);

      SetMaterial();
    }

    /// <summary>
    /// Creates a new instance of AnalyticalFlatShell object based on the deserialized data. For serialization purposes.
    /// </summary>
    protected AnalyticalFlatShell()
    {
    }

    /// <summary>
    /// Returns AnalyticalFlat object associated with current shell element.
    /// </summary>
    /// <returns>Instance of AnalyticalFlat object.</returns>
    public AnalyticalFlat GetAssociatedRoomsGroup()
    {
      if (_owner is AnalyticalRoomBasedModel)
      {
        var elements = _owner.GetElements();

        if (elements.ContainsKey(associatedRoomsGroupId_))
        {
          var analyticalElement = elements[associatedRoomsGroupId_];
          if (analyticalElement.IsValid && analyticalElement.isInstance(typeof(AnalyticalFlat)))
          {
            GC.KeepAlive(this);
            return (AnalyticalFlat)analyticalElement;
          }
        }
      }
      return null;
    }

    /// <summary>
    /// Applies current state of the object to the underlying Revit element.
    /// </summary>
    public override void UpdateEntity()
    {
      if (IsValid)
      {
        var associatedRoomsGroupId = associatedRoomsGroupId_.IntegerValue;
        SetIntProperty("AssociatedRoomsGroupId", associatedRoomsGroupId);
      }
      GC.KeepAlive(this);
    }

    /// <summary>
    /// Updates links between analytical elements.
    /// </summary>
    private void DefineProperties()
    {
      if (IsValid)
      {
        var @group = GetAssociatedRoomsGroup();
        if (@group != null)
          @group.SetShellId(Id);
      }
    }

    private void DefineGeometryProperties()
    {
    }

    // Walls along the flat's contour, of the flat's height (relative type: scaled by heightScale).
    private unsafe List<GeometryObject> CreateAnalyticalGeometry(RoomSplitter.CGroup* flat, double heightScale, int heightType)
    {
      var geometry = new List<GeometryObject>();
      double height = heightType == 1 ? flat->height * heightScale : flat->height;
      for (int i = 0; i < flat->pointCount; i++)
      {
        RoomSplitter.CPoint a = flat->points[i], b = flat->points[(i + 1) % flat->pointCount];
        geometry.AddRange(AnalyticalGeometryUtils.LoopToValidDirectShapeGeometry(new List<XYZ> { new XYZ(a.x, a.y, a.z), new XYZ(b.x, b.y, b.z), new XYZ(b.x, b.y, b.z + height), new XYZ(a.x, a.y, a.z + height) }, m_MaterialId));
      }
      return geometry;
    }

    /// <summary>
    /// Id of instance of AnalyticalFlat object, associated with current item.
    /// </summary>
    public ElementId AssociatedRoomsGroupId
    {
      get { return associatedRoomsGroupId_; }
    }
  }
}
