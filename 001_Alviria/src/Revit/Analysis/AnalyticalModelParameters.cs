/*
 * Holds the descriptive values of one analytical model: its type and type name, parent view, name,
 * text mapping, creation time and creator. All members are plain get/set pairs over private
 * fields, except TypeId, which can be set only from this class or a derived one.
 */
using Autodesk.Revit.DB;

namespace Alviria.Revit.Analysis
{
    public class AnalyticalModelParameters
    {
        /// <summary>
        /// Written through the TypeId property; the constructor starts it at
        /// AMT_UnknownAnalyticalModel.
        /// </summary>
        private AnalyticalModelTypes typeId;

        private string m_TypeName;

        /// <summary>
        /// ElementId.InvalidElementId, not null, marks a model that has no parent view.
        /// </summary>
        private ElementId m_ParentViewId;

        private string m_Name;

        private string m_TextMapping;

        /// <summary>
        /// Kept as a string, with no format checked here.
        /// </summary>
        private string m_CreationDatetime;

        private string m_CreatedBy;

        public AnalyticalModelTypes TypeId
        {
            get
            {
                return typeId;
            }
            protected set
            {
                typeId = value;
            }
        }

        public string TypeName
        {
            get
            {
                return m_TypeName;
            }
            set
            {
                m_TypeName = value;
            }
        }

        public ElementId ParentViewId
        {
            get
            {
                return m_ParentViewId;
            }
            set
            {
                m_ParentViewId = value;
            }
        }

        public string Name
        {
            get
            {
                return m_Name;
            }
            set
            {
                m_Name = value;
            }
        }

        public string TextMapping
        {
            get
            {
                return m_TextMapping;
            }
            set
            {
                m_TextMapping = value;
            }
        }

        public string CreationDatetime
        {
            get
            {
                return m_CreationDatetime;
            }
            set
            {
                m_CreationDatetime = value;
            }
        }

        public string CreatedBy
        {
            get
            {
                return m_CreatedBy;
            }
            set
            {
                m_CreatedBy = value;
            }
        }

        /// <summary>
        /// Every string starts as empty rather than null, and the parent view starts as
        /// InvalidElementId, so readers can use the values without null checks until a caller fills
        /// them in.
        /// </summary>
        public AnalyticalModelParameters()
        {
            typeId = AnalyticalModelTypes.AMT_UnknownAnalyticalModel;
            TypeId = AnalyticalModelTypes.AMT_UnknownAnalyticalModel;
            string empty = string.Empty;
            TypeName = empty;
            ParentViewId = ElementId.InvalidElementId;
            string empty2 = string.Empty;
            Name = empty2;
            string empty3 = string.Empty;
            TextMapping = empty3;
            string empty4 = string.Empty;
            CreationDatetime = empty4;
            string empty5 = string.Empty;
            CreatedBy = empty5;
        }
    }
}
