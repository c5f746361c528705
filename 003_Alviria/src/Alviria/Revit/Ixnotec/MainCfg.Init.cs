/*
 * Loads settings in three stages. Hard-coded defaults come first, with lengths, areas and volumes
 * converted to Revit internal units. Any values in the optional JSON file beside the assembly then
 * replace them. Last, the folder settings are made absolute against the assembly folder. Only
 * after that are the shared values passed on to the Pyrotext settings.
 */
using System.Collections.Generic;
using System.IO;
using Alviria.Revit.Utils;
using Newtonsoft.Json;

namespace Alviria.Revit.Ixnotec
{
	public partial class MainCfg
	{
		/// <summary>
		/// Sets the defaults, then overrides them from main_cfg.txt (JSON, keys = property names) beside the
		/// assembly when it exists; relative folders are taken under the assembly folder. Ends by pushing the
		/// shared values to the Pyrotext settings.
		/// </summary>
		public void Init()
		{
			// Every relative folder and the config file itself are resolved against this folder,
			// so it must be set first.
			_assemblyFolder = Path.GetDirectoryName(typeof(MainCfg).Assembly.Location);
			// These defaults are stored in internal units. For example, 0.2 m passes through
			// ToInternalFromMeters before it reaches the field, so values from the JSON file are
			// presumably read as internal units too.
			_roomVolumeIntersectionTolerance = UnitConverter.ToInternalFromCubicMeters(0.1);
			_roomAreaIntersectionTolerance = UnitConverter.ToInternalFromSquareMeters(0.1);
			_additionalStairsRunLength = UnitConverter.ToInternalFromMeters(0.2);
			_additionalOpeningHeight = UnitConverter.ToInternalFromMeters(0.2);
			_doorsMagneticTolerance = _windowsMagneticTolerance = _stairsMagneticTolerance = 0.01;
			_doorsEdgeEndsDeviation = _windowsEdgeEndsDeviation = _stairsEdgeEndsDeviation = 0.1;
			_ignoreUnplacedRooms = _ignoreUnboundedRooms = true;
			_holeToRoomAreaRatio = 0.5;
			_valuePointGridCellSizeH = _valuePointGridCellSizeV = 1.0;
			_valuePointGridMaxCellSizeH = 2.0;
			_valuePointGridMinColCount = _valuePointGridMinRowCount = 10;
			_logFolder = "Log";
			_animationFolder = "Animation";
			_mappingFolder = "Mapping";
			_postprocessorFolder = "Postprocessor";
			_preprocessorFolder = "Preprocessor";
			_typeTextFolder = "TypeText";
			_typeTextDefaultFilename = "TypeText.txt";
			_loadsHostSearchRange = UnitConverter.ToInternalFromMeters(0.001);
			_typeText = _lastExportDirectoryPath = _additionalValueScaleName = string.Empty;
			_noResultsObjectColorR = _noResultsObjectColorG = _noResultsObjectColorB = 192;
			_noResultsObjectColorTransparency = 50;
			_defaultGraphValueTypeNum1 = _defaultGraphValueTypeNum2 = _defaultVectorFieldValueTypeNum = -1;
			_defaultElementValueTypeNum = _defaultEpiureValueTypeNum1 = _defaultEpiureValueTypeNum2 = -1;
			_epiureValueType1 = _epiureValueType2 = -1;
			_epiureValueScaleCoef = _additionalValueCoef = 1.0;
			_vectorResultsInterval = 1.0;
			_vectorFieldUnitVectorLength = 1.0;
			_vectorFieldUnitVectorCount = 1;
			_scaleTitleType = 1;
			_vectorFieldKva = 1.0;
			_vectorFieldNv = _vectorFieldNm = 1;
			_vectorFieldNsw = _vectorFieldNsl = 0.1;
			_vectorFieldLv = 1.0;
			// An empty dictionary keeps the field non-null when the config file is missing or
			// omits this key.
			_vectorFieldFunction = new Dictionary<double, double>();
			_connectorNcc = _connectorNcm = _connectorNcw = _connectorNcl = _connectorNca = _connectorNcb = 0.1;
			_connectorLvm = 1.0;
			_flowAv1 = _flowAv2 = 1.0;
			_flowNp = 1;
			string file = Path.Combine(_assemblyFolder, "main_cfg.txt");
			if (File.Exists(file))
			{
				// With ObjectCreationHandling.Replace, a collection in the file such as the vector
				// field function replaces the default outright instead of being merged into it.
				// Members the file does not mention keep their defaults.
				JsonConvert.PopulateObject(File.ReadAllText(file), this, new JsonSerializerSettings { ObjectCreationHandling = ObjectCreationHandling.Replace });
			}
			// Path.Combine returns its second argument unchanged when that argument is absolute.
			// So "Log" becomes "<assembly folder>\Log", while an absolute path from the file stays
			// as written.
			_logFolder = Path.Combine(_assemblyFolder, _logFolder);
			_animationFolder = Path.Combine(_assemblyFolder, _animationFolder);
			_mappingFolder = Path.Combine(_assemblyFolder, _mappingFolder);
			_postprocessorFolder = Path.Combine(_assemblyFolder, _postprocessorFolder);
			_preprocessorFolder = Path.Combine(_assemblyFolder, _preprocessorFolder);
			_typeTextFolder = Path.Combine(_assemblyFolder, _typeTextFolder);
			// This runs last, so the Pyrotext settings see the folders already made absolute and
			// any overrides from the file.
			InitPyrotextCfg();
		}
	}
}
