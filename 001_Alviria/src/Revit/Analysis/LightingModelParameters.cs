using System.Collections.Generic;
using System.Runtime.InteropServices;
using Autodesk.Revit.DB;

namespace Alviria.Revit.Analysis
{
  /// <summary>
  /// Represents lighting analysis settings.
  /// </summary>
  public class LightingModelParameters : AnalyticalModelParameters
  {
    private Dictionary<ElementId, HashSet<Reference>> externalShellObjectsMap;
    private int subTypeId;
    private bool simpleModel;
    private bool hideObjects;
    private bool includeShadingObjects;
    private bool includeRooms;
    private bool includeTopology;
    private bool includeStairs;
    private bool includeExternalShell;
    private bool includeFlats;
    private bool includeRoomWindows;
    private bool includeCornerWindows;
    private bool includeWindowsOfNotNormalizedRoomGroups;
    private bool materialAnalysis;
    private double flatsHeightScale;
    private double rayTraceGridStep;
    private double roomHeightRatio;
    private int flatsHeightType;
    private int flatHeightAndDividerType;
    private int rayTracePrecision;
    private int creationPhaseId;
    private int demolitionPhaseId;

    /// <summary>
    /// Creates a new instance of LightingModelParameters object with default settings.
    /// </summary>
    public LightingModelParameters()
    {
      TypeId = AnalyticalModelTypes.AMT_LightingAnalyticalModel;
      subTypeId = -1;
      simpleModel = false;
      hideObjects = true;
      includeShadingObjects = true;
      includeRooms = true;
      includeTopology = true;
      includeStairs = true;
      includeExternalShell = true;
      includeFlats = true;
      includeRoomWindows = true;
      includeCornerWindows = false;
      includeWindowsOfNotNormalizedRoomGroups = false;
      materialAnalysis = false;
      flatsHeightScale = 1.0;
      rayTraceGridStep = 1000.0;
      roomHeightRatio = 0.9;
      flatsHeightType = 1; // Relative.
      flatHeightAndDividerType = 4;
      rayTracePrecision = 5;
      externalShellObjectsMap = new Dictionary<ElementId, HashSet<Reference>>();
      creationPhaseId = -1;
      demolitionPhaseId = -1;
    }

    /// <summary>
    /// Returns an ExternalShell-to-ShadingObjects map.
    /// </summary>
    public Dictionary<ElementId, HashSet<Reference>> ExternalShellObjectsMap
    {
      get { return externalShellObjectsMap; }
      set { externalShellObjectsMap = value; }
    }

    /// <summary>
    /// Defines the subtype of the lighting model calculation.
    /// </summary>
    public int SubTypeId
    {
      get { return subTypeId; }
      set { subTypeId = value; }
    }

    /// <summary>
    /// Returns true if the simple model settings are used for the lighting analysis.
    /// </summary>
    public bool SimpleModel
    {
      [return: MarshalAs(UnmanagedType.U1)]
      get { return simpleModel; }
      [param: MarshalAs(UnmanagedType.U1)]
      set { simpleModel = value; }
    }

    /// <summary>
    /// Returns true if all elements that are not part of the lighting model will be hidden for the lighting analysis.
    /// </summary>
    public bool HideObjects
    {
      [return: MarshalAs(UnmanagedType.U1)]
      get { return hideObjects; }
      [param: MarshalAs(UnmanagedType.U1)]
      set { hideObjects = value; }
    }

    /// <summary>
    /// Returns true if all shading objects will be used for the lighting analysis.
    /// </summary>
    public bool IncludeShadingObjects
    {
      [return: MarshalAs(UnmanagedType.U1)]
      get { return includeShadingObjects; }
      [param: MarshalAs(UnmanagedType.U1)]
      set { includeShadingObjects = value; }
    }

    /// <summary>
    /// Returns true if rooms will be used for the lighting analysis.
    /// </summary>
    public bool IncludeRooms
    {
      [return: MarshalAs(UnmanagedType.U1)]
      get { return includeRooms; }
      [param: MarshalAs(UnmanagedType.U1)]
      set { includeRooms = value; }
    }

    /// <summary>
    /// Returns true if topology will be used for the lighting analysis.
    /// </summary>
    public bool IncludeTopology
    {
      [return: MarshalAs(UnmanagedType.U1)]
      get { return includeTopology; }
      [param: MarshalAs(UnmanagedType.U1)]
      set { includeTopology = value; }
    }

    /// <summary>
    /// Returns true if stairs will be used for the lighting analysis.
    /// </summary>
    public bool IncludeStairs
    {
      [return: MarshalAs(UnmanagedType.U1)]
      get { return includeStairs; }
      [param: MarshalAs(UnmanagedType.U1)]
      set { includeStairs = value; }
    }

    /// <summary>
    /// Returns true if external shell elements will be used for the lighting analysis.
    /// </summary>
    public bool IncludeExternalShell
    {
      [return: MarshalAs(UnmanagedType.U1)]
      get { return includeExternalShell; }
      [param: MarshalAs(UnmanagedType.U1)]
      set { includeExternalShell = value; }
    }

    /// <summary>
    /// Returns true if flats will be used for the lighting analysis.
    /// </summary>
    public bool IncludeFlats
    {
      [return: MarshalAs(UnmanagedType.U1)]
      get { return includeFlats; }
      [param: MarshalAs(UnmanagedType.U1)]
      set { includeFlats = value; }
    }

    /// <summary>
    /// Returns true if room window elements will be used for the lighting analysis.
    /// </summary>
    public bool IncludeSummerRoomWindows
    {
      [return: MarshalAs(UnmanagedType.U1)]
      get { return includeRoomWindows; }
      [param: MarshalAs(UnmanagedType.U1)]
      set { includeRoomWindows = value; }
    }

    /// <summary>
    /// Returns true if corner room window elements will be used for the lighting analysis.
    /// </summary>
    public bool IncludeExteriorWallCorners
    {
      [return: MarshalAs(UnmanagedType.U1)]
      get { return includeCornerWindows; }
      [param: MarshalAs(UnmanagedType.U1)]
      set { includeCornerWindows = value; }
    }

    /// <summary>
    /// Returns true if window elements of not normalized room groups will be used for the lighting analysis.
    /// </summary>
    public bool IncludeWindowsOfNotNormalizedRoomGroups
    {
      [return: MarshalAs(UnmanagedType.U1)]
      get { return includeWindowsOfNotNormalizedRoomGroups; }
      [param: MarshalAs(UnmanagedType.U1)]
      set { includeWindowsOfNotNormalizedRoomGroups = value; }
    }

    /// <summary>
    /// Returns true if room element materials will be used for the lighting analysis.
    /// </summary>
    public bool MaterialAnalysis
    {
      [return: MarshalAs(UnmanagedType.U1)]
      get { return materialAnalysis; }
      [param: MarshalAs(UnmanagedType.U1)]
      set { materialAnalysis = value; }
    }

    /// <summary>
    /// Returns the value of the scale factor for the flats height.
    /// </summary>
    public double FlatsHeightScale
    {
      get { return flatsHeightScale; }
      set { flatsHeightScale = value; }
    }

    /// <summary>
    /// Returns the value of the ray tracing step for the lighting analysis.
    /// </summary>
    public double RayTraceGridStep
    {
      get { return rayTraceGridStep; }
      set { rayTraceGridStep = value; }
    }

    /// <summary>
    /// Returns the value of the room relative height.
    /// </summary>
    public double RoomHeightRatio
    {
      get { return roomHeightRatio; }
      set { roomHeightRatio = value; }
    }

    /// <summary>
    /// Returns the value of the flat height type flag for the lighting analysis.
    /// </summary>
    public int FlatsHeightType
    {
      get { return flatsHeightType; }
      set { flatsHeightType = value; }
    }

    /// <summary>
    /// Defines whether height and divider types should be used for the lighting analysis.
    /// </summary>
    public int FlatRoomDividersType
    {
      get { return flatHeightAndDividerType; }
      set { flatHeightAndDividerType = value; }
    }

    /// <summary>
    /// Defines the value of the precision for the lighting analysis ray tracing.
    /// </summary>
    public int RayTracePrecision
    {
      get { return rayTracePrecision; }
      set { rayTracePrecision = value; }
    }

    /// <summary>
    /// Contains the identifier of creation phase.
    /// </summary>
    public int CreationPhaseId
    {
      get { return creationPhaseId; }
      set { creationPhaseId = value; }
    }

    /// <summary>
    /// Contains the identifier of demolition phase.
    /// </summary>
    public int DemolitionPhaseId
    {
      get { return demolitionPhaseId; }
      set { demolitionPhaseId = value; }
    }
  }
}
