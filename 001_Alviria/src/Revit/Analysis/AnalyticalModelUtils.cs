/*
 * Reads analytical-model properties of a Revit view through AnalyticalModel. Each query first
 * checks that the view is analytical and falls back to a fixed value otherwise: -1 for integer
 * properties, 0 for the group count and an empty string for text.
 */
using System.Collections.Generic;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;

namespace Alviria.Revit.Analysis
{
    public class AnalyticalModelUtils
    {
        public static bool IsAnalytical(View view)
        {
            return AnalyticalModel.IsAnalytical(view);
        }

        /// <summary>
        /// Returns -1 both for a non-analytical view and for an analytical view that lacks the
        /// "TypeId" property.
        /// </summary>
        public static int GetModelTypeId(View view)
        {
            if (AnalyticalModel.IsAnalytical(view))
            {
                int? intProperty = AnalyticalModel.GetIntProperty(view, "TypeId");
                if (intProperty.HasValue)
                {
                    return intProperty.GetValueOrDefault();
                }
            }

            return -1;
        }

        public static int GetModelSubTypeId(View view)
        {
            if (AnalyticalModel.IsAnalytical(view))
            {
                int? intProperty = AnalyticalModel.GetIntProperty(view, "SubTypeId");
                if (intProperty.HasValue)
                {
                    return intProperty.GetValueOrDefault();
                }
            }

            return -1;
        }

        /// <summary>
        /// Returns the parent id as a raw integer; -1 marks either no parent or a non-analytical
        /// view.
        /// </summary>
        public static int GetParentViewId(View view)
        {
            if (AnalyticalModel.IsAnalytical(view))
            {
                int? intProperty = AnalyticalModel.GetIntProperty(view, "ParentId");
                if (intProperty.HasValue)
                {
                    return intProperty.GetValueOrDefault();
                }
            }

            return -1;
        }

        /// <summary>
        /// Counts the DataStorage elements in the view's document whose "TargetView" property
        /// equals this view's integer id. Only a view whose runtime type is exactly View3D is
        /// counted for, and any other view yields 0. Every DataStorage element in the document is
        /// checked, so the cost grows with the number of storage elements.
        /// </summary>
        public static int GetGroupsCount(View view)
        {
            int num = 0;
            if (AnalyticalModel.IsAnalytical(view) && view.GetType() == typeof(View3D))
            {
                using (FilteredElementCollector filteredElementCollector = new FilteredElementCollector(view.Document))
                {
                    foreach (Element item in filteredElementCollector.OfClass(typeof(Autodesk.Revit.DB.ExtensibleStorage.DataStorage))
                                 .WhereElementIsNotElementType().ToElements())
                    {
                        int? intProperty = AnalyticalModelElementReferenceGroup.GetIntProperty(item, "TargetView");
                        if (intProperty.HasValue && intProperty == view.Id.IntegerValue)
                        {
                            num++;
                        }
                    }
                }
            }

            return num;
        }

        public static string GetCreatorName(View view)
        {
            if (AnalyticalModel.IsAnalytical(view))
            {
                return AnalyticalModel.GetStringProperty(view, "CreatedBy");
            }

            return string.Empty;
        }

        public static string GetModelTypeName(View view)
        {
            return string.Empty;
        }
    }
}
