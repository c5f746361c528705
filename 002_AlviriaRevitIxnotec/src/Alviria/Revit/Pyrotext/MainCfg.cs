/*
 * Keeps one process-wide set of analysis settings: geometry tolerances and deviations, room
 * filtering switches, value point grid sizes, and working folders placed under the add-in's own
 * folder. The single instance is built when the class is first used, and its private constructor
 * calls Init, so every reader sees the defaults before any setter runs. Callers read and change
 * values through plain properties that store whatever they are given. Calling Init again later
 * resets every value to the defaults, including the folders and the excluded type list.
 */
using System;
using System.IO;
using System.Runtime.InteropServices;
using Alviria.Revit.Utils;

namespace Alviria.Revit.Pyrotext
{
    public class MainCfg
    {
        /// <summary>
        /// Created once by the static field initializer, so Init has already run by the time
        /// Instance first returns.
        /// </summary>
        private static readonly MainCfg instance_ = new MainCfg();
        /// <summary>
        /// Always returns the same object, so a change made through it is seen by every other
        /// caller.
        /// </summary>
        public static MainCfg Instance
        {
            get
            {
                return instance_;
            }
        }

        /// <summary>
        /// Any attempt to build a copy fails with InvalidOperationException, so the shared instance
        /// stays the only one.
        /// </summary>
        private MainCfg(MainCfg other)
        {

            throw new InvalidOperationException("singleton cannot be copy-constructed");
        }

        /// <summary>
        /// Private, so the static field above is the only place a MainCfg is created.
        /// </summary>
        private MainCfg()
        {
            this.Init();
        }

        /// <summary>
        /// Assigns every default in one pass. assemblyFolder must be set first, because the log,
        /// postprocessor, preprocessor and type text folders are built from it. Running this again
        /// replaces any AssemblyFolder set by a caller with the assembly's folder.
        /// </summary>
        public void Init()
        {
            // Takes the folder part of the loaded assembly file's path, so the subfolders below
            // sit next to the add-in binary.
            this.assemblyFolder = Path.GetDirectoryName(typeof(MainCfg).Assembly.Location);
            // Computed once here, so setting AssemblyFolder later does not move LogFolder or the
            // other derived folders.
            this.logFolder = Path.Combine(this.assemblyFolder, "Log");
            this.normalizeWayoutGeometry = true;
            // The metric defaults go through UnitConverter, so these four fields and
            // loadsHostSearchRange hold the converted values rather than 0.1 or 0.2 as written.
            this.roomVolumeIntersectionTolerance = UnitConverter.ToInternalFromCubicMeters(0.1);
            this.roomAreaIntersectionTolerance = UnitConverter.ToInternalFromSquareMeters(0.1);
            this.additionalStairsRunLength = UnitConverter.ToInternalFromMeters(0.2);
            this.additionalOpeningHeight = UnitConverter.ToInternalFromMeters(0.2);
            // Both room switches default to true.
            this.ignoreUnplacedRooms = true;
            this.ignoreUnboundedRooms = true;
            // Grid defaults are a cell width and height of 1.0, a width cap of 2.0, and at least
            // 10 columns and 10 rows. These values are stored unconverted.
            this.valuePointGridCellSizeH = 1.0;
            this.valuePointGridCellSizeV = 1.0;
            this.valuePointGridMaxCellSizeH = 2.0;
            this.valuePointGridMinColCount = 10;
            this.valuePointGridMinRowCount = 10;
            // Stored as a plain ratio, 0.5 by default.
            this.holeToRoomAreaRatio = 0.5;
            // Unlike the metric lengths above, the magnetic tolerances and edge end deviations are
            // stored as written, without UnitConverter.
            this.doorsMagneticTolerance = 0.01;
            this.windowsMagneticTolerance = 0.01;
            this.stairsMagneticTolerance = 0.01;
            this.doorsEdgeEndsDeviation = 0.1;
            this.windowsEdgeEndsDeviation = 0.1;
            this.stairsEdgeEndsDeviation = 0.1;
            this.postprocessorFolder = Path.Combine(this.assemblyFolder, "Postprocessor");
            this.preprocessorFolder = Path.Combine(this.assemblyFolder, "Preprocessor");
            this.typeTextFolder = Path.Combine(this.assemblyFolder, "TypeText");
            // Converted from 0.001 meters in the same way as the other metric lengths.
            this.loadsHostSearchRange = UnitConverter.ToInternalFromMeters(0.001);
            // Set to empty rather than null, so readers can use these strings without a null check
            // until a caller assigns null.
            this.typeText = string.Empty;
            this.lastExportDirectoryPath = string.Empty;
            // Init creates a new list on every call, so code that still holds the previous list
            // keeps its old contents.
            this.excludedTypeData = new TypeDataExcludingList();
        }
        /// <summary>
        /// This setter and all the setters below store the value as given, with no range or sign
        /// checks.
        /// </summary>
        public double RoomVolumeIntersectionTolerance
        {
            get
            {
                return this.roomVolumeIntersectionTolerance;
            }
            set
            {
                this.roomVolumeIntersectionTolerance = value;
            }
        }
        public double RoomAreaIntersectionTolerance
        {
            get
            {
                return this.roomAreaIntersectionTolerance;
            }
            set
            {
                this.roomAreaIntersectionTolerance = value;
            }
        }
        public double AdditionalStairsRunLength
        {
            get
            {
                return this.additionalStairsRunLength;
            }
            set
            {
                this.additionalStairsRunLength = value;
            }
        }
        public double AdditionalOpeningHeight
        {
            get
            {
                return this.additionalOpeningHeight;
            }
            set
            {
                this.additionalOpeningHeight = value;
            }
        }
        public double DoorsMagneticTolerance
        {
            get
            {
                return this.doorsMagneticTolerance;
            }
            set
            {
                this.doorsMagneticTolerance = value;
            }
        }
        public double WindowsMagneticTolerance
        {
            get
            {
                return this.windowsMagneticTolerance;
            }
            set
            {
                this.windowsMagneticTolerance = value;
            }
        }
        public double StairsMagneticTolerance
        {
            get
            {
                return this.stairsMagneticTolerance;
            }
            set
            {
                this.stairsMagneticTolerance = value;
            }
        }
        public double DoorsEdgeEndsDeviation
        {
            get
            {
                return this.doorsEdgeEndsDeviation;
            }
            set
            {
                this.doorsEdgeEndsDeviation = value;
            }
        }
        public double WindowsEdgeEndsDeviation
        {
            get
            {
                return this.windowsEdgeEndsDeviation;
            }
            set
            {
                this.windowsEdgeEndsDeviation = value;
            }
        }
        public double StairsEdgeEndsDeviation
        {
            get
            {
                return this.stairsEdgeEndsDeviation;
            }
            set
            {
                this.stairsEdgeEndsDeviation = value;
            }
        }
        /// <summary>
        /// MarshalAs U1 makes this bool pass as a single byte when it goes to unmanaged code. The
        /// same applies to IgnoreUnboundedRooms and bNormalizeWayoutGeometry.
        /// </summary>
        public bool IgnoreUnplacedRooms
        {
            [return: MarshalAs(UnmanagedType.U1)]
            get
            {
                return this.ignoreUnplacedRooms;
            }
            [param: MarshalAs(UnmanagedType.U1)]
            set
            {
                this.ignoreUnplacedRooms = value;
            }
        }
        public bool IgnoreUnboundedRooms
        {
            [return: MarshalAs(UnmanagedType.U1)]
            get
            {
                return this.ignoreUnboundedRooms;
            }
            [param: MarshalAs(UnmanagedType.U1)]
            set
            {
                this.ignoreUnboundedRooms = value;
            }
        }
        public double HoleToRoomAreaRatio
        {
            get
            {
                return this.holeToRoomAreaRatio;
            }
            set
            {
                this.holeToRoomAreaRatio = value;
            }
        }
        public double ValuePointGrid_CellSizeH
        {
            get
            {
                return this.valuePointGridCellSizeH;
            }
            set
            {
                this.valuePointGridCellSizeH = value;
            }
        }
        public double ValuePointGrid_CellSizeV
        {
            get
            {
                return this.valuePointGridCellSizeV;
            }
            set
            {
                this.valuePointGridCellSizeV = value;
            }
        }
        public double ValuePointGrid_MaxCellSizeH
        {
            get
            {
                return this.valuePointGridMaxCellSizeH;
            }
            set
            {
                this.valuePointGridMaxCellSizeH = value;
            }
        }
        public int ValuePointGrid_MinColCount
        {
            get
            {
                return this.valuePointGridMinColCount;
            }
            set
            {
                this.valuePointGridMinColCount = value;
            }
        }
        public int ValuePointGrid_MinRowCount
        {
            get
            {
                return this.valuePointGridMinRowCount;
            }
            set
            {
                this.valuePointGridMinRowCount = value;
            }
        }
        /// <summary>
        /// Setting this changes only this value, and the derived folders keep what Init computed.
        /// </summary>
        public string AssemblyFolder
        {
            get
            {
                return this.assemblyFolder;
            }
            set
            {
                this.assemblyFolder = value;
            }
        }
        public string LogFolder
        {
            get
            {
                return this.logFolder;
            }
            set
            {
                this.logFolder = value;
            }
        }
        /// <summary>
        /// Init never assigns animationFolder, so this returns null until a caller sets it.
        /// </summary>
        public string AnimationFolder
        {
            get
            {
                return this.animationFolder;
            }
            set
            {
                this.animationFolder = value;
            }
        }
        public string PostprocessorFolder
        {
            get
            {
                return this.postprocessorFolder;
            }
            set
            {
                this.postprocessorFolder = value;
            }
        }
        public string PreprocessorFolder
        {
            get
            {
                return this.preprocessorFolder;
            }
            set
            {
                this.preprocessorFolder = value;
            }
        }
        public string TypeTextFolder
        {
            get
            {
                return this.typeTextFolder;
            }
            set
            {
                this.typeTextFolder = value;
            }
        }
        public double LoadsHostSearchRange
        {
            get
            {
                return this.loadsHostSearchRange;
            }
            set
            {
                this.loadsHostSearchRange = value;
            }
        }
        /// <summary>
        /// Empty after Init. It is separate from TypeTextFolder, which holds a path.
        /// </summary>
        public string TypeText
        {
            get
            {
                return this.typeText;
            }
            set
            {
                this.typeText = value;
            }
        }
        /// <summary>
        /// Empty after Init, so callers must handle the case where no export directory has been
        /// recorded yet.
        /// </summary>
        public string LastExportDirectoryPath
        {
            get
            {
                return this.lastExportDirectoryPath;
            }
            set
            {
                this.lastExportDirectoryPath = value;
            }
        }
        public bool bNormalizeWayoutGeometry
        {
            [return: MarshalAs(UnmanagedType.U1)]
            get
            {
                return this.normalizeWayoutGeometry;
            }
            [param: MarshalAs(UnmanagedType.U1)]
            set
            {
                this.normalizeWayoutGeometry = value;
            }
        }
        /// <summary>
        /// The setter replaces the whole list object, so earlier references to the old list no
        /// longer follow the configuration.
        /// </summary>
        public TypeDataExcludingList ExcludedTypeData
        {
            get
            {
                return this.excludedTypeData;
            }
            set
            {
                this.excludedTypeData = value;
            }
        }
        /// <summary>
        /// Backing fields for the properties above. Init gives every one of them a value except
        /// animationFolder.
        /// </summary>
        private double roomVolumeIntersectionTolerance;
        private double roomAreaIntersectionTolerance;
        private double additionalStairsRunLength;
        private double additionalOpeningHeight;
        private double doorsMagneticTolerance;
        private double windowsMagneticTolerance;
        private double stairsMagneticTolerance;
        private double doorsEdgeEndsDeviation;
        private double windowsEdgeEndsDeviation;
        private double stairsEdgeEndsDeviation;
        private bool ignoreUnplacedRooms;
        private bool ignoreUnboundedRooms;
        private double holeToRoomAreaRatio;
        private double valuePointGridCellSizeH;
        private double valuePointGridCellSizeV;
        private double valuePointGridMaxCellSizeH;
        private int valuePointGridMinColCount;
        private int valuePointGridMinRowCount;
        private string assemblyFolder;
        private string logFolder;
        private string animationFolder;
        private string postprocessorFolder;
        private string preprocessorFolder;
        private string typeTextFolder;
        private double loadsHostSearchRange;
        private string typeText;
        private string lastExportDirectoryPath;
        private bool normalizeWayoutGeometry;
        private TypeDataExcludingList excludedTypeData;
    }
}
