/*
 * Vector counterpart of the path-region results. Elements come from PLink items, and
 * CreateDomainPoints calls CreatePathRegionValues with its flag set to true. CreateData writes
 * each element's vectorsMap_, a list of vectors per anchor point, as vector values into the active
 * view's results display. The class also carries display settings whose defaults are set in the
 * constructor.
 */
using System;
using System.Collections.Generic;

using Autodesk.Revit.DB;

using Alviria.Revit.Ixnotec.FlatText;

namespace Alviria.Revit.Ixnotec
{
	public class VectorFieldResultsData : ResultsData
	{
		public VectorFieldResultsData()
			: base()
		{
			// Unit vector length defaults to one metre converted to internal length units; the
			// scale and function types start at 1 and 2.
			unitVectorLength_ = Utils.UnitConverter.ToInternalFromMeters( 1.0 );
			scaleType_ = 1;
			functionType_ = 2;
		}

		public override int CreateData()
		{
			Services.ResultsDisplayService service = Services.ServiceProvider.Instance.GetService< Services.ResultsDisplayService >();

			if( CreateDomainPoints() == 0 )
			{
				Services.ResultsDisplayItem itemRDisp = service.CreateResults( doc_.ActiveView.Id );

				foreach( ResultsDataElement item in ElementsMap )
				{
					ValuesStorage valSt = itemRDisp.CreateStorage( item.resultsFace_.RevitElement.Id );
					// Cleared first so a rerun replaces stored vectors instead of adding to them.
					valSt.Clear();

					int valType = ValueTypeCode;
					VectorValueData valData = valSt.GetVectorValue( ModelingNumber, CaseNumber, valType );
					if( valData==null )
					{
						valData = new VectorValueData( ModelingNumber, CaseNumber, ValueTypeCode );
						valSt.AddValue( valData );
					}

					foreach( KeyValuePair< Autodesk.Revit.DB.XYZ, List< Autodesk.Revit.DB.XYZ > > xyzVec in item.vectorsMap_ )
					{
						List< ValuePoint > vals = new List< ValuePoint >();
						// Each vector becomes a ValuePoint in list order, all attached to the same
						// anchor point.
						foreach( Autodesk.Revit.DB.XYZ xyz in xyzVec.Value )
						{
							vals.Add( new ValuePoint( xyz.X, xyz.Y, xyz.Z ) );
						}
						VectorValuePoint valPt = new VectorValuePoint( new ValuePoint( xyzVec.Key.X, xyzVec.Key.Y, xyzVec.Key.Z ), vals );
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
			if( mdl == null ) { return( -1 ); }

			PLinkScheldue pLinkScheldue = mdl.GetPLinkScheldue( ModelingNumber, CaseNumber );
			if( pLinkScheldue == null ) 
			{
				System.GC.KeepAlive( this );
				// Returns -8 when the PLink schedule for this modeling and case number is missing.
				return( -8 ); 
			}

			foreach( KeyValuePair< int, PLinkItem > kvp in pLinkScheldue.Items )
			{
				ResultsDataElement resDataElement = CreateResultsDataElement( kvp.Value );
				if( resDataElement != null )
				{
					ElementsMap.AddLast( resDataElement );
				}
			}

			return( 0 );
		}

		protected override int CreateDomainPoints()
		{
			return( CreatePathRegionValues( ValueTypeCode, true ) );
		}

		public double UnitVectorLength { get { return( unitVectorLength_ ); } set { unitVectorLength_ = value; } }
		public int ScaleType { get { return( scaleType_ ); } set { scaleType_ = value; } }
		public int FunctionType { get { return( functionType_ ); } set { functionType_ = value; } }
		private double unitVectorLength_;
		private int scaleType_;
		private int functionType_;
	}
}
