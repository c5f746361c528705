/*
 * Represents a shading element in the fire analytical model, built either from a Revit family
 * instance or from a DirectShape. The DirectShape constructor sets nothing, so SetParameters must
 * be called afterwards. It writes the analytical object type string and copies the parent
 * element's Mark into the tag parameter. UpdateEntity does no work because both parameters are
 * already written by SetParameters.
 */
using System.Text;

using Autodesk.Revit.UI;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Mechanical;


namespace Alviria.Revit.Analysis
{
    public class FireAnalyticalShadingObject : AnalyticalShadingObject
    {
        public FireAnalyticalShadingObject(FamilyInstance parentShadingObject, FireAnalyticalModel owner)
            : base(parentShadingObject, owner)
        {
            // нет доп. параметров
        }

        public FireAnalyticalShadingObject(DirectShape directShape, FireAnalyticalModel owner)
            : base(directShape, owner)
        {
            // параметры задаются в SetParameters вне конструктора
        } 


        // Обновление элемента в Revit  при обратной связи 
        public override void UpdateEntity()
        {
            // параметры SOLARiS_Object_Type и SOLARiS Tag заданы на уровне SetParameters
        }


        // Установка параметров в Revit
        public void SetParameters()
        {
            // --- параметры элемента
            string value;
            string parameterName;

            value = AnalyticalObjectTypeString.GetString(m_AnalyticalType);
            parameterName = StringConstants.SolarisObjectTypeParameterName;
            SetParameter(parameterName, value);

            // If the parent id no longer resolves to an element, or that element has no Mark
            // parameter, the tag is skipped and only the object type is written.
            ElementId parentElementId = m_ParentId;
            Element parentElement = m_Document.GetElement(parentElementId);
            if (parentElement != null)
            {
                Parameter parameter = parentElement.get_Parameter(BuiltInParameter.ALL_MODEL_MARK);
                if (parameter != null)
                {
                    value = parameter.AsString();
                    parameterName = StringConstants.SolarisTagParameterName;
                    SetParameter(parameterName, value);
                }
            }
        }
    }
}
