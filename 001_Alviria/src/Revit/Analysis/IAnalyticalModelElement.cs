/*
 * Base for analytical items that wrap one Revit element and belong to an AnalyticalModel. The
 * constructor leaves both references null, so Id and IsValid report an invalid element until a
 * derived class assigns _element.
 */
using System;
using System.Runtime.InteropServices;
using Autodesk.Revit.DB;

namespace Alviria.Revit.Analysis
{
    public abstract class IAnalyticalModelElement : IAnalyticalBase
    {
        protected Autodesk.Revit.DB.Element _element;

        protected AnalyticalModel _owner;

        public ElementId Id
        {
            get
            {
                Autodesk.Revit.DB.Element element = _element;
                ElementId result;
                if (element != null)
                {
                    result = element.Id;
                }
                else
                {
                    result = ElementId.InvalidElementId;
                }

                GC.KeepAlive(this);
                return result;
            }
        }

        public Autodesk.Revit.DB.Element Element => _element;

        public AnalyticalModel Owner => _owner;

        /// <summary>
        /// False when no element is wrapped, or when Revit reports the element object as no longer
        /// valid, for example after it was deleted.
        /// </summary>
        public bool IsValid
        {
            [return: MarshalAs(UnmanagedType.U1)]
            get
            {
                Autodesk.Revit.DB.Element element = _element;
                bool result = element != null && element.IsValidObject;
                GC.KeepAlive(this);
                return result;
            }
        }

        public IAnalyticalModelElement()
        {
            _element = null;
            _owner = null;
        }
    }
}
