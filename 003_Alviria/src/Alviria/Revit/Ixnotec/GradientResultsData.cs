/*
 * Produces scalar results per PLink item for the active view's results display. CreateElementsMap
 * adds one element per PLink item that CreateResultsDataElement accepts. CreateDomainPoints fills
 * their point values through CreatePathRegionValues with its flag set to false. CreateData writes
 * each element's pointsMap_ as scalar points, so it only has data once the map has been built.
 */
using System;
using System.Collections.Generic;

using Autodesk.Revit.DB;

using Alviria.Revit.Ixnotec.FlatText;

namespace Alviria.Revit.Ixnotec
{
	public class GradientResultsData : ResultsData
	{
		public override int CreateData()
		{
			Services.ResultsDisplayService service = Services.ServiceProvider.Instance.GetService< Services.ResultsDisplayService >();

			if( CreateDomainPoints() == 0 )
			{
				Services.ResultsDisplayItem itemRDisp = service.CreateResults( doc_.ActiveView.Id );

				foreach( ResultsDataElement item in ElementsMap )
				{
					ValuesStorage valSt = itemRDisp.CreateStorage( item.resultsFace_.RevitElement.Id );
					// Old values are cleared before the fresh points are written, so a rerun
					// replaces them rather than appending.
					valSt.Clear();

					int valType = ValueTypeCode;
					ScalarValueData valData = valSt.GetScalarValue( ModelingNumber, CaseNumber, valType );
					if( valData==null )
					{
						valData = new ScalarValueData( ModelingNumber, CaseNumber, ValueTypeCode );
						valSt.AddValue( valData );
					}

					List< Autodesk.Revit.DB.XYZ > listXYZ = new List< Autodesk.Revit.DB.XYZ >();
					List< List< double > > listValues = new List< List< double > >();
					foreach( KeyValuePair< Autodesk.Revit.DB.XYZ, List< double > > xyzVal in item.pointsMap_ )
					{
						ScalarValuePoint valPt = new ScalarValuePoint( new ValuePoint( xyzVal.Key.X, xyzVal.Key.Y, xyzVal.Key.Z ), xyzVal.Value );
						valData.AddValuePoint( valPt );
					}
				}

				System.GC.KeepAlive( this );

				return( 0 );
			}

			// Any failure of CreateDomainPoints is reported as -1.
			return( -1 );
		}

		public override int CreateElementsMap()
		{
			IxnotecModel mdl = pyrotextModel_;
			if( mdl == null ) 
			{
				return( -1 );
			}

			PLinkScheldue pLinkScheldue = mdl.GetPLinkScheldue( ModelingNumber, CaseNumber );
			if( pLinkScheldue == null ) 
			{
				System.GC.KeepAlive( this );
				return( -8 ); 
			}

			foreach( KeyValuePair< int, PLinkItem > kvp in pLinkScheldue.Items )
			{
				ResultsDataElement newItem = CreateResultsDataElement( kvp.Value );
				if( newItem != null )
				{
					ElementsMap.AddLast( newItem );
				}
			}

			return( 0 );
		}

		protected override int CreateDomainPoints()
		{
			return( CreatePathRegionValues( ValueTypeCode, false ) );
		}
	}
}
