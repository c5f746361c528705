/*
 * Holds one process-wide set of add-in settings: geometry tolerances for rooms, openings and
 * stairs, value-point grid sizes, working folders, and options for showing results, epiures and
 * vector fields. Callers reach it through Instance and read or write plain properties. Nothing
 * checks ranges or keeps values consistent with each other. InitPyrotextCfg pushes a subset of the
 * values into the Alviria.Revit.Pyrotext.MainCfg singleton, so that copy changes only when that
 * method runs.
 */
using Newtonsoft.Json.Linq;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System;

namespace Alviria.Revit.Ixnotec
{
	public partial class MainCfg
	{
		/// <summary>
		/// Tolerances and extra lengths for room intersections, stair runs and openings, stored as
		/// given with no unit conversion here.
		/// </summary>
		private double _roomVolumeIntersectionTolerance;
		private double _roomAreaIntersectionTolerance;
		private double _additionalStairsRunLength;
		private double _additionalOpeningHeight;
		/// <summary>
		/// Per-category tolerances for doors, windows and stairs, each paired with an edge-end
		/// deviation below. The three categories hold separate values, so changing one leaves the
		/// others as they are.
		/// </summary>
		private double _doorsMagneticTolerance;
		private double _windowsMagneticTolerance;
		private double _stairsMagneticTolerance;
		private double _doorsEdgeEndsDeviation;
		private double _windowsEdgeEndsDeviation;
		private double _stairsEdgeEndsDeviation;
		/// <summary>
		/// Room filter flags; InitPyrotextCfg copies both to the Pyrotext settings.
		/// </summary>
		private bool _ignoreUnplacedRooms;
		private bool _ignoreUnboundedRooms;
		private double _holeToRoomAreaRatio;
		/// <summary>
		/// Value-point grid sizing: horizontal and vertical cell sizes, an upper bound on the
		/// horizontal size, and minimum column and row counts. Nothing here checks that the cell
		/// size stays below the bound or that the counts are positive.
		/// </summary>
		private double _valuePointGridCellSizeH;
		private double _valuePointGridCellSizeV;
		private double _valuePointGridMaxCellSizeH;
		private int _valuePointGridMinColCount;
		private int _valuePointGridMinRowCount;
		/// <summary>
		/// Folder paths and file names. Only the postprocessor, preprocessor and type-text folders
		/// reach the Pyrotext settings; the rest stay in this object alone.
		/// </summary>
		private string _assemblyFolder;
		private string _logFolder;
		private string _animationFolder;
		private string _mappingFolder;
		private string _postprocessorFolder;
		private string _preprocessorFolder;
		private string _typeTextDefaultFilename;
		private string _typeTextFolder;
		/// <summary>
		/// Copied to the Pyrotext settings together with the type text and the last export folder.
		/// </summary>
		private double _loadsHostSearchRange;
		private string _typeText;
		private string _lastExportDirectoryPath;
		/// <summary>
		/// Colour for objects without results, held as separate red, green, blue and transparency
		/// integers. No range is enforced, so any int is kept as set.
		/// </summary>
		private int _noResultsObjectColorR;
		private int _noResultsObjectColorG;
		private int _noResultsObjectColorB;
		private int _noResultsObjectColorTransparency;
		/// <summary>
		/// Default value types for graphs, vector fields, elements and epiures, stored as plain
		/// integer codes.
		/// </summary>
		private int _defaultGraphValueTypeNum1;
		private int _defaultGraphValueTypeNum2;
		private int _defaultVectorFieldValueTypeNum;
		private int _defaultElementValueTypeNum;
		private int _defaultEpiureValueTypeNum1;
		private int _defaultEpiureValueTypeNum2;
		/// <summary>
		/// Epiure value types with their scale coefficient, held apart from the two epiure defaults
		/// above.
		/// </summary>
		private int _epiureValueType1;
		private int _epiureValueType2;
		private double _epiureValueScaleCoef;
		/// <summary>
		/// Vector result interval and unit-vector settings, plus the name and coefficient of an
		/// additional value scale and the scale title type.
		/// </summary>
		private double _vectorResultsInterval;
		private double _vectorFieldUnitVectorLength;
		private int _vectorFieldUnitVectorCount;
		private string _additionalValueScaleName;
		private double _additionalValueCoef;
		private int _scaleTitleType;
		/// <summary>
		/// Vector field parameters, read and written only through the VectorField_ properties.
		/// </summary>
		private double _vectorFieldKva;
		private int _vectorFieldNv;
		private int _vectorFieldNm;
		private double _vectorFieldNsw;
		private double _vectorFieldNsl;
		private double _vectorFieldLv;
		/// <summary>
		/// Mapping from double keys to double values behind VectorField_Function. The property
		/// hands out this same dictionary, not a copy.
		/// </summary>
		private Dictionary<double, double> _vectorFieldFunction;
		/// <summary>
		/// Connector parameters exposed as the VectorFieldConnector_ properties.
		/// </summary>
		private double _connectorNcc;
		private double _connectorNcm;
		private double _connectorNcw;
		private double _connectorNcl;
		private double _connectorNca;
		private double _connectorNcb;
		private double _connectorLvm;
		/// <summary>
		/// Flow parameters exposed as the VectorFieldFlow_ properties.
		/// </summary>
		private double _flowAv1;
		private double _flowAv2;
		private int _flowNp;
		/// <summary>
		/// Private and throwing, so no second MainCfg can be built by copying the shared one.
		/// </summary>
		private MainCfg(MainCfg other)
		{
			throw new System.InvalidOperationException("singleton cannot be copy-constructed");
		}

		/// <summary>
		/// Private, so the only instance is the static one. Init runs once, when that instance is
		/// created, no later than the first read of Instance.
		/// </summary>
		private MainCfg()
		{
			Init();
		}
		
		/// <summary>
		/// Pushes 24 of the values into the Alviria.Revit.Pyrotext.MainCfg singleton, overwriting
		/// what it held. Later edits here are not seen there until this runs again. Display,
		/// colour, vector-field, default type-text file name and the assembly, log, animation and
		/// mapping folder settings are not copied.
		/// </summary>
		private void InitPyrotextCfg()
		{
			Alviria.Revit.Pyrotext.MainCfg.Instance.RoomVolumeIntersectionTolerance = _roomVolumeIntersectionTolerance;
			Alviria.Revit.Pyrotext.MainCfg.Instance.RoomAreaIntersectionTolerance = _roomAreaIntersectionTolerance;
			Alviria.Revit.Pyrotext.MainCfg.Instance.AdditionalStairsRunLength = _additionalStairsRunLength;
			Alviria.Revit.Pyrotext.MainCfg.Instance.AdditionalOpeningHeight = _additionalOpeningHeight;
			Alviria.Revit.Pyrotext.MainCfg.Instance.IgnoreUnplacedRooms = _ignoreUnplacedRooms;
			Alviria.Revit.Pyrotext.MainCfg.Instance.IgnoreUnboundedRooms = _ignoreUnboundedRooms;
			Alviria.Revit.Pyrotext.MainCfg.Instance.ValuePointGrid_CellSizeH = _valuePointGridCellSizeH;
			Alviria.Revit.Pyrotext.MainCfg.Instance.ValuePointGrid_CellSizeV = _valuePointGridCellSizeV;
			Alviria.Revit.Pyrotext.MainCfg.Instance.ValuePointGrid_MaxCellSizeH = _valuePointGridMaxCellSizeH;
			Alviria.Revit.Pyrotext.MainCfg.Instance.ValuePointGrid_MinColCount = _valuePointGridMinColCount;
			Alviria.Revit.Pyrotext.MainCfg.Instance.ValuePointGrid_MinRowCount = _valuePointGridMinRowCount;
			Alviria.Revit.Pyrotext.MainCfg.Instance.HoleToRoomAreaRatio = _holeToRoomAreaRatio;
			Alviria.Revit.Pyrotext.MainCfg.Instance.DoorsMagneticTolerance = _doorsMagneticTolerance;
			Alviria.Revit.Pyrotext.MainCfg.Instance.WindowsMagneticTolerance = _windowsMagneticTolerance;
			Alviria.Revit.Pyrotext.MainCfg.Instance.StairsMagneticTolerance = _stairsMagneticTolerance;
			Alviria.Revit.Pyrotext.MainCfg.Instance.DoorsEdgeEndsDeviation = _doorsEdgeEndsDeviation;
			Alviria.Revit.Pyrotext.MainCfg.Instance.WindowsEdgeEndsDeviation = _windowsEdgeEndsDeviation;
			Alviria.Revit.Pyrotext.MainCfg.Instance.StairsEdgeEndsDeviation = _stairsEdgeEndsDeviation;
			Alviria.Revit.Pyrotext.MainCfg.Instance.LastExportDirectoryPath = _lastExportDirectoryPath;
			Alviria.Revit.Pyrotext.MainCfg.Instance.TypeTextFolder = _typeTextFolder;
			Alviria.Revit.Pyrotext.MainCfg.Instance.PostprocessorFolder = _postprocessorFolder;
			Alviria.Revit.Pyrotext.MainCfg.Instance.PreprocessorFolder = _preprocessorFolder;
			Alviria.Revit.Pyrotext.MainCfg.Instance.LoadsHostSearchRange = _loadsHostSearchRange;
			Alviria.Revit.Pyrotext.MainCfg.Instance.TypeText = _typeText;
			// Keeps this instance reachable until the copy ends; it does not affect the copied
			// values.
			GC.KeepAlive(this);
		}
		
		/// <summary>
		/// The properties are plain field accessors with no validation. Everything goes through the
		/// single Instance, so a set here is seen by every reader at once.
		/// </summary>
		public double RoomVolumeIntersectionTolerance
		{
			get => _roomVolumeIntersectionTolerance;
			set => _roomVolumeIntersectionTolerance = value;
		}

		public double RoomAreaIntersectionTolerance
		{
			get => _roomAreaIntersectionTolerance;
			set => _roomAreaIntersectionTolerance = value;
		}

		public double AdditionalStairsRunLength
		{
			get => _additionalStairsRunLength;
			set => _additionalStairsRunLength = value;
		}

		public double AdditionalOpeningHeight
		{
			get => _additionalOpeningHeight;
			set => _additionalOpeningHeight = value;
		}

		public double DoorsMagneticTolerance
		{
			get => _doorsMagneticTolerance;
			set => _doorsMagneticTolerance = value;
		}

		public double WindowsMagneticTolerance
		{
			get => _windowsMagneticTolerance;
			set => _windowsMagneticTolerance = value;
		}

		public double StairsMagneticTolerance
		{
			get => _stairsMagneticTolerance;
			set => _stairsMagneticTolerance = value;
		}

		public double DoorsEdgeEndsDeviation
		{
			get => _doorsEdgeEndsDeviation;
			set => _doorsEdgeEndsDeviation = value;
		}

		public double WindowsEdgeEndsDeviation
		{
			get => _windowsEdgeEndsDeviation;
			set => _windowsEdgeEndsDeviation = value;
		}

		public double StairsEdgeEndsDeviation
		{
			get => _stairsEdgeEndsDeviation;
			set => _stairsEdgeEndsDeviation = value;
		}

		/// <summary>
		/// MarshalAs U1 makes the bool cross to unmanaged code as one byte instead of the default
		/// four-byte form; managed callers see no difference.
		/// </summary>
		public bool IgnoreUnplacedRooms
		{
			[return: MarshalAs(UnmanagedType.U1)]
			get => _ignoreUnplacedRooms;
			[param: MarshalAs(UnmanagedType.U1)]
			set => _ignoreUnplacedRooms = value;
		}

		public bool IgnoreUnboundedRooms
		{
			[return: MarshalAs(UnmanagedType.U1)]
			get => _ignoreUnboundedRooms;
			[param: MarshalAs( UnmanagedType.U1 )]
			set => _ignoreUnboundedRooms = value;
		}

		public double HoleToRoomAreaRatio
		{
			get => _holeToRoomAreaRatio;
			set => _holeToRoomAreaRatio = value;
		}

		public double ValuePointGrid_CellSizeH
		{
			get => _valuePointGridCellSizeH;
			set => _valuePointGridCellSizeH = value;
		}

		public double ValuePointGrid_CellSizeV
		{
			get => _valuePointGridCellSizeV;
			set => _valuePointGridCellSizeV = value;
		}

		public double ValuePointGrid_MaxCellSizeH
		{
			get => _valuePointGridMaxCellSizeH;
			set => _valuePointGridMaxCellSizeH = value;
		}

		public int ValuePointGrid_MinColCount
		{
			get => _valuePointGridMinColCount;
			set => _valuePointGridMinColCount = value;
		}

		public int ValuePointGrid_MinRowCount
		{
			get => _valuePointGridMinRowCount;
			set => _valuePointGridMinRowCount = value;
		}

		/// <summary>
		/// Not sent to the Pyrotext settings; only this object holds it.
		/// </summary>
		public string AssemblyFolder
		{
			get => _assemblyFolder;
			set => _assemblyFolder = value;
		}

		public string LogFolder
		{
			get => _logFolder;
			set => _logFolder = value;
		}

		public string AnimationFolder
		{
			get => _animationFolder;
			set => _animationFolder = value;
		}

		public string MappingFolder
		{
			get => _mappingFolder;
			set => _mappingFolder = value;
		}

		public string PostprocessorFolder
		{
			get => _postprocessorFolder;
			set => _postprocessorFolder = value;
		}

		public string PreprocessorFolder
		{
			get => _preprocessorFolder;
			set => _preprocessorFolder = value;
		}

		/// <summary>
		/// Not copied by InitPyrotextCfg, unlike TypeTextFolder below.
		/// </summary>
		public string TypeTextDefaultFilename
		{
			get => _typeTextDefaultFilename;
			set => _typeTextDefaultFilename = value;
		}

		public string TypeTextFolder
		{
			get => _typeTextFolder;
			set => _typeTextFolder = value;
		}

		public double LoadsHostSearchRange
		{
			get => _loadsHostSearchRange;
			set => _loadsHostSearchRange = value;
		}

		public string TypeText
		{
			get => _typeText;
			set => _typeText = value;
		}
		
		/// <summary>
		/// Copied by InitPyrotextCfg, so a new export path reaches the Pyrotext settings only on
		/// the next call.
		/// </summary>
		public string LastExportDirectoryPath
		{
			get => _lastExportDirectoryPath;
			set => _lastExportDirectoryPath = value;
		}

		/// <summary>
		/// Returns the one shared instance built by the static initializer below; it is never null
		/// once the type is initialised.
		/// </summary>
		public static MainCfg Instance => instance_;
		private static readonly MainCfg instance_ = new MainCfg();

		/// <summary>
		/// Channel values are stored as given; turning them into a colour is left to the reader.
		/// </summary>
		public int NoResultsObjectColorR
		{
			get => _noResultsObjectColorR;
			set => _noResultsObjectColorR = value;
		}

		public int NoResultsObjectColorG
		{
			get => _noResultsObjectColorG;
			set => _noResultsObjectColorG = value;
		}

		public int NoResultsObjectColorB
		{
			get => _noResultsObjectColorB;
			set => _noResultsObjectColorB = value;
		}

		public int NoResultsObjectColorTransparency
		{
			get => _noResultsObjectColorTransparency;
			set => _noResultsObjectColorTransparency = value;
		}

		public int DefaultGraphValueTypeNum1
		{
			get => _defaultGraphValueTypeNum1;
			set => _defaultGraphValueTypeNum1 = value;
		}

		public int DefaultGraphValueTypeNum2
		{
			get => _defaultGraphValueTypeNum2;
			set => _defaultGraphValueTypeNum2 = value;
		}

		public int DefaultVectorFieldValueTypeNum
		{
			get => _defaultVectorFieldValueTypeNum;
			set => _defaultVectorFieldValueTypeNum = value;
		}

		public int DefaultElementValueTypeNum
		{
			get => _defaultElementValueTypeNum;
			set => _defaultElementValueTypeNum = value;
		}

		public int DefaultEpiureValueTypeNum1
		{
			get => _defaultEpiureValueTypeNum1;
			set => _defaultEpiureValueTypeNum1 = value;
		}

		public int DefaultEpiureValueTypeNum2
		{
			get => _defaultEpiureValueTypeNum2;
			set => _defaultEpiureValueTypeNum2 = value;
		}

		public int EpiureValueType1
		{
			get => _epiureValueType1;
			set => _epiureValueType1 = value;
		}

		public int EpiureValueType2
		{
			get => _epiureValueType2;
			set => _epiureValueType2 = value;
		}

		public double EpiureValueScaleCoef
		{
			get => _epiureValueScaleCoef;
			set => _epiureValueScaleCoef = value;
		}

		public double VectorResultsInterval
		{
			get => _vectorResultsInterval;
			set => _vectorResultsInterval = value;
		}

		public double VectorFieldUnitVectorLength
		{
			get => _vectorFieldUnitVectorLength;
			set => _vectorFieldUnitVectorLength = value;
		}

		public int VectorFieldUnitVectorCount
		{
			get => _vectorFieldUnitVectorCount;
			set => _vectorFieldUnitVectorCount = value;
		}
		
		public string AdditionalValueScaleName
		{
			get => _additionalValueScaleName;
			set => _additionalValueScaleName = value;
		}

		public double AdditionalValueCoef
		{
			get => _additionalValueCoef;
			set => _additionalValueCoef = value;
		}

		public int ScaleTitleType
		{
			get => _scaleTitleType;
			set => _scaleTitleType = value;
		}
		
		public double VectorField_Kva
		{
			get => _vectorFieldKva;
			set => _vectorFieldKva = value;
		}

		public int VectorField_Nv
		{
			get => _vectorFieldNv;
			set => _vectorFieldNv = value;
		}

		public int VectorField_Nm
		{
			get => _vectorFieldNm;
			set => _vectorFieldNm = value;
		}

		public double VectorField_Nsw
		{
			get => _vectorFieldNsw;
			set => _vectorFieldNsw = value;
		}

		public double VectorField_Nsl
		{
			get => _vectorFieldNsl;
			set => _vectorFieldNsl = value;
		}

		public double VectorField_Lv
		{
			get => _vectorFieldLv;
			set => _vectorFieldLv = value;
		}

		/// <summary>
		/// Get and set share the reference. A caller that edits the returned dictionary changes the
		/// settings directly, and a set stores the caller's own dictionary.
		/// </summary>
		public Dictionary<double, double> VectorField_Function
		{
			get => _vectorFieldFunction;
			set => _vectorFieldFunction = value;
		}

		public double VectorFieldConnector_Ncc
		{
			get => _connectorNcc;
			set => _connectorNcc = value;
		}

		public double VectorFieldConnector_Ncm
		{
			get => _connectorNcm;
			set => _connectorNcm = value;
		}

		public double VectorFieldConnector_Ncw
		{
			get => _connectorNcw;
			set => _connectorNcw = value;
		}

		public double VectorFieldConnector_Ncl
		{
			get => _connectorNcl;
			set => _connectorNcl = value;
		}

		public double VectorFieldConnector_Nca
		{
			get => _connectorNca;
			set => _connectorNca = value;
		}

		public double VectorFieldConnector_Ncb
		{
			get => _connectorNcb;
			set => _connectorNcb = value;
		}

		public double VectorFieldConnector_Lvm
		{
			get => _connectorLvm;
			set => _connectorLvm = value;
		}

		/// <summary>
		/// Two flow doubles and an integer count end the settings; like the other display values,
		/// they are not copied to the Pyrotext settings.
		/// </summary>
		public double VectorFieldFlow_Av1
		{
			get => _flowAv1;
			set => _flowAv1 = value;
		}

		public double VectorFieldFlow_Av2
		{
			get => _flowAv2;
			set => _flowAv2 = value;
		}

		public int VectorFieldFlow_Np
		{
			get => _flowNp;
			set => _flowNp = value;
		}
	}
}
