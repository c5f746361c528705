/*
 * Wraps a door family instance or an existing DirectShape as a fire-analysis door, handing all
 * construction and entity updating to the AnalyticalDoor base. SetParameters copies the parent
 * instance's type mark into the tag parameter and writes the analytical-type string into the
 * object-type parameter.
 */
using System;
using System.Collections.Generic;

using Autodesk.Revit.DB;
using Autodesk.Revit.UI;

namespace Alviria.Revit.Analysis
{
	public class FireAnalyticalModelDoor : AnalyticalDoor
	{
		public FireAnalyticalModelDoor( FamilyInstance parentDoor, FireAnalyticalModel owner, List<GeometryObject> panelsGeometry )
			: base( parentDoor, owner, panelsGeometry )
		{
			
		}
		public FireAnalyticalModelDoor( DirectShape directShape, FireAnalyticalModel owner )
			: base( directShape, owner )
		{
		}
		public override void UpdateEntity()
		{
			base.UpdateEntity();
		}
		public void SetParameters()
		{
			Document document = m_Document;
			Element element = document.GetElement( m_ParentId );
			if ( null != element )
			{
				Type windowType = typeof( FamilyInstance );
				// The runtime type must be exactly FamilyInstance, so a derived type skips the
				// type mark, while the object-type parameter below is written either way.
				if ( element.GetType() == windowType )
				{
					Parameter typeMark = ( element as FamilyInstance ).get_Parameter( BuiltInParameter.ALL_MODEL_TYPE_MARK );
					if ( null != typeMark )
					{
						String markStr = typeMark.AsString();
						String paramName = StringConstants.SolarisTagParameterName;
						this.SetParameter( paramName, markStr );
					}
				}
			}
			String modelParamValue = AnalyticalObjectTypeString.GetString( m_AnalyticalType );
			String modelParamName = StringConstants.SolarisObjectTypeParameterName;
			this.SetParameter( modelParamName, modelParamValue );
		}
	}
}
