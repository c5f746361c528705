/*
 * Holds the settings for the masses analytical model: its type id, the flags that choose whether
 * used elements are hidden and whether shading objects, topography, stairs and the external shell
 * of existing buildings are exported, the ray-trace grid step and precision, the creation and
 * demolition phase ids, and a map of references for external shell objects. Every property is a
 * plain get/set over its field with no checks, so values are only as valid as the caller makes
 * them. The constructor supplies the defaults.
 */
using System.Collections.Generic;

using Autodesk.Revit.DB;

namespace Alviria.Revit.Analysis
{
    public class MassesModelParameters : AnalyticalModelParameters
    {
        /// <summary>
        /// Keyed by element id, each entry holds a set of references; an element and such a set are
        /// the two inputs the external shell object constructor takes.
        /// </summary>
        private Dictionary<ElementId, HashSet<Reference>> externalShellObjectsMap_;
        private int subTypeId_;
        private bool hideObjects_;
        private bool includeShadingObjects_;
        private bool includeTopology_;
        private bool includeStairs_;
        private bool includeExternalShell_;
        private double rayTraceGridStep_;
        private int rayTracePrecision_;
        private int creationPhaseId_;
        private int demolitionPhaseId_;

        public MassesModelParameters()
            : base()
        {
            // Set after the base constructor has run, so it overrides any type id assigned there.
            TypeId = AnalyticalModelTypes.AMT_MassesAnalyticalModel;

            subTypeId_ = -1;
            // All five flags default to true, so a fresh instance hides used elements and exports
            // every optional group until a caller clears them.
            hideObjects_ = true;
            includeShadingObjects_ = true;
            includeTopology_ = true;
            includeStairs_ = true;
            includeExternalShell_ = true;
            // Defaults are 1000 for the grid step and 5 for precision; the setters accept zero or
            // negative values unchanged.
            rayTraceGridStep_ = 1000;
            rayTracePrecision_ = 5;
            // The map starts empty rather than null, but the setter can later replace it with
            // null.
            externalShellObjectsMap_ = new Dictionary<ElementId, HashSet<Reference>>();
            creationPhaseId_ = -1;
            demolitionPhaseId_ = -1;
        }


        public Dictionary<ElementId, HashSet<Reference>> ExternalShellObjectsMap
        {
            get
            {
                return externalShellObjectsMap_;
            }
            // Stores the caller's dictionary itself, not a copy, so later changes made through the
            // caller's reference show here too.
            set
            {
                externalShellObjectsMap_ = value;
            }
        }

        /// <summary>
        /// Подтип модели
        /// Управляющая функция
        /// </summary>
        public int SubTypeId
        {
            get
            {
                return subTypeId_;
            }
            set
            {
                subTypeId_ = value;
            }
        }

        /// <summary>
        /// Флаг скрытия используемых элементов
        /// </summary>
        public bool HideObjects
        {
            get
            {
                return hideObjects_;
            }
            set
            {
                hideObjects_ = value;
            }
        }

        /// <summary>
        /// Флаг включения затеняющих объектов
        /// </summary>
        public bool IncludeShadingObjects
        {
            get
            {
                return includeShadingObjects_;
            }
            set
            {
                includeShadingObjects_ = value;
            }
        }

        /// <summary>
        /// Флаг включения экспорта топографии
        /// </summary>
        public bool IncludeTopology
        {
            get
            {
                return includeTopology_;
            }
            set
            {
                includeTopology_ = value;
            }
        }

        /// <summary>
        /// Флаг включения экспорта лестниц
        /// </summary>
        public bool IncludeStairs
        {
            get
            {
                return includeStairs_;
            }
            set
            {
                includeStairs_ = value;
            }
        }

        /// <summary>
        /// Флаг экспорта внешней оболочки существующих зданий
        /// </summary>
        public bool IncludeExternalShell
        {
            get
            {
                return includeExternalShell_;
            }
            set
            {
                includeExternalShell_ = value;
            }
        }

        /// <summary>
        /// Параметр сетки генерации помещений в производной 
        /// модели Block analytical model.
        /// </summary>
        public double RayTraceGridStep
        {
            get
            {
                return rayTraceGridStep_;
            }
            set
            {
                rayTraceGridStep_ = value;
            }
        }

        /// <summary>
        /// Параметр точности трассировки
        /// </summary>
        public int RayTracePrecision
        {
            get
            {
                return rayTracePrecision_;
            }
            set
            {
                rayTracePrecision_ = value;
            }
        }

        /// <summary>
        /// Phase ids are kept as plain ints, not ElementId values, and default to -1 like the
        /// subtype.
        /// </summary>
        public int CreationPhaseId
        {
            get { return creationPhaseId_; }
            set { creationPhaseId_ = value; }
        }

        public int DemolitionPhaseId
        {
            get { return demolitionPhaseId_; }
            set { demolitionPhaseId_ = value; }
        }
    }
}
