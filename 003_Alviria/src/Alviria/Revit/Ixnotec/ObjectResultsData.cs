/*
 * Shows per-object scalar time series for objects, holes and materials in one group.
 * CreateElementsMap adds an element for each item of the OValue schedules of those three link
 * types. CreateDomainPoints looks up each element's item again, folds the schedule ranges into
 * MinValue and MaxValue, and assigns the item's time series to the element's value points.
 * CreateData then writes those points to the active view's results display.
 */
using System;
using System.Collections.Generic;

using Autodesk.Revit.DB;

using Alviria.Revit.Ixnotec.FlatText;

namespace Alviria.Revit.Ixnotec
{
	public class ObjectResultsData : ResultsData
	{
		public override int CreateData()
		{
			Services.ResultsDisplayService service = Services.ServiceProvider.Instance.GetService<Services.ResultsDisplayService>();

			if( CreateDomainPoints() == 0 )
			{
				Services.ResultsDisplayItem itemRDisp = service.CreateResults( doc_.ActiveView.Id );

				foreach( ResultsDataElement item in ElementsMap )
				{
					ValuesStorage valSt = itemRDisp.CreateStorage( item.resultsFace_.RevitElement.Id );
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

			return( -1 );
		}

		public override int CreateElementsMap()
		{
			IxnotecModel mdl = pyrotextModel_;
			if( mdl == null )
			{
				return -1;
			}

			int groupNum = GroupNumber;
			int valTypeCode = ValueTypeCode;
			int caseNumber = CaseNumber;
			int modelingNumber = ModelingNumber;

			// A link type with no schedule is skipped, so the method returns 0 even when no
			// element is added.
			OValueScheldue scheldue = mdl.GetOValueScheldue( modelingNumber, caseNumber, valTypeCode, (int)LinkObjectType.OBJECT, groupNum );
			if( scheldue != null )
			{
				foreach( KeyValuePair<int, OValueItem> item in scheldue.Items )
				{
					ResultsDataElement newItem = CreateResultsDataElement( LinkObjectType.OBJECT, item.Value.ObjectNum );
					if( newItem != null )
					{
						ElementsMap.AddLast( newItem );
					}
				}
			}

			scheldue = mdl.GetOValueScheldue( modelingNumber, caseNumber, valTypeCode, (int)LinkObjectType.HOLE, groupNum );
			if( scheldue != null )
			{
				foreach( KeyValuePair<int, OValueItem> item in scheldue.Items )
				{
					ResultsDataElement newItem = CreateResultsDataElement( LinkObjectType.HOLE, item.Value.ObjectNum );
					if( newItem != null )
					{
						ElementsMap.AddLast( newItem );
					}
				}
			}

			scheldue = mdl.GetOValueScheldue( modelingNumber, caseNumber, valTypeCode, (int)LinkObjectType.MATERIAL, groupNum );
			if( scheldue != null )
			{
				foreach( KeyValuePair<int, OValueItem> item in scheldue.Items )
				{
					ResultsDataElement newItem = CreateResultsDataElement( LinkObjectType.MATERIAL, item.Value.ObjectNum );
					if( newItem != null )
					{
						ElementsMap.AddLast( newItem );
					}
				}
			}

			return( 0 );
		}

		protected override int CreateDomainPoints()
		{
			bool found = false;
			foreach( ResultsDataElement item in ElementsMap )
			{
				OValueScheldue scheldue = pyrotextModel_.GetOValueScheldue( ModelingNumber, CaseNumber, ValueTypeCode, (int)item.type_, GroupNumber );
				if( scheldue == null ) { continue; }
				Tuple< double, double > minMax = scheldue.GetMinMax();
				// The range only widens, so the existing MinValue and MaxValue take part: if
				// MinValue starts at 0 and every schedule value is positive, it stays 0.
				MinValue = Math.Min( MinValue, minMax.Item1 );
				MaxValue = Math.Max( MaxValue, minMax.Item2 );
				foreach( KeyValuePair< int, OValueItem > kvp in scheldue.Items )
				{
					// Only the first schedule item for this object number is used; the break skips
					// any others.
					if( kvp.Value.ObjectNum != item.objectNum_ ) { continue; }
					List< double > series = GetTimeSeries( kvp.Value.Time, kvp.Value.Values );
					// A face without value points gets one at the vertex average of its first
					// loop; a square with corners (0,0,0), (2,0,0), (2,2,0), (0,2,0) yields
					// (1,1,0).
					if( item.resultsFace_.ValuePoints.Count == 0 && item.resultsFace_.Loops.Count > 0 && item.resultsFace_.Loops[ 0 ].Count > 0 )
					{
						XYZ sum = XYZ.Zero;
						foreach( XYZ p in item.resultsFace_.Loops[ 0 ] ) { sum = sum.Add( p ); }
						item.resultsFace_.ValuePoints.Add( sum.Divide( item.resultsFace_.Loops[ 0 ].Count ) );
					}
					// All value points of the face share the same series list.
					foreach( XYZ p in item.resultsFace_.ValuePoints ) { item.pointsMap_[ p ] = series; }
					found = true;
					break;
				}
			}
			// Returns -6 only when no element found a matching schedule item; a single match is
			// enough for success.
			return( found ? 0 : -6 );
		}
	}
}
