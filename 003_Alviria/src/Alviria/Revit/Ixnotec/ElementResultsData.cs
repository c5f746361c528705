/*
 * Turns path-region results into scalar time series attached to Revit faces in the active view's
 * results display. CreateData only runs CreateDomainPoints, which checks that the path-region and
 * PLink schedules exist and sets MinValue and MaxValue. CreateElementsMap builds one ResultsFace
 * per path region referenced by each PLink item, resamples its values onto a fixed time-step grid
 * and stores them under that face's element. Failures come back as negative codes rather than
 * exceptions.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Autodesk.Revit.DB;

using Alviria.Revit.Ixnotec.FlatText;

namespace Alviria.Revit.Ixnotec
{
	public class ElementResultsData : ResultsData
	{

		public override int CreateData()
		{
			int rVal = 0;

			// Any nonzero code from CreateDomainPoints becomes ~0, which is -1, so the caller sees
			// -1 rather than the specific -5, -7 or -8.
			if( CreateDomainPoints() != 0 ) { rVal = ~rVal; }

			return( rVal );
		}

		public override int CreateElementsMap()
		{
			IxnotecModel mdl = pyrotextModel_;
			if( mdl == null ) { return( -1 ); }

			int caseNum = CaseNumber;
			int modelNum = ModelingNumber;

			PLinkScheldue pLinkScheldue = mdl.GetPLinkScheldue( modelNum, caseNum );
			if( pLinkScheldue == null ) 
			{
				System.GC.KeepAlive( this );
				return( -8 ); 
			}

			PathRegScheldue pathRegScheldue = mdl.GetPathRegScheldue( modelNum, caseNum );
			if( pathRegScheldue == null ) 
			{
				System.GC.KeepAlive( this );
				return( -5 ); 
			}

			RPointScheldue rPointScheldue = mdl.GetRPointScheldue( modelNum );
			if(rPointScheldue==null)
			{
				System.GC.KeepAlive( this );
				return( -4 ); 
			}

			int valTypeCode = ValueTypeCode;
			int caseNumber = CaseNumber;
			int modelingNumber = ModelingNumber;

			PValueScheldue pValueScheldue = null;
			// The PValue schedule is fetched and required only when the value type differs from
			// the configured default; for the default type each face shows its path region's Type
			// instead.
			if( MainCfg.Instance.DefaultElementValueTypeNum != valTypeCode )
			{
				pValueScheldue = mdl.GetPValueScheldue(modelingNumber, caseNumber, valTypeCode );
				if( pValueScheldue == null ) 
				{
					System.GC.KeepAlive( this );
					return( -7 ); 
				}
			}

			double modelingTime = mdl.GetModelingTime( modelingNumber, caseNumber );

			double dTimeStep = mdl.GetDTimeStep( modelingNumber );

			Services.ResultsDisplayItem itemRDisp = Services.ServiceProvider.Instance.GetService<Services.ResultsDisplayService>().CreateResults( doc_.ActiveView.Id );

			int pLinkKey;
			PLinkItem item;

			foreach( KeyValuePair< int, PLinkItem > kvp in pLinkScheldue.Items )
			{
				pLinkKey = kvp.Key;
				item = kvp.Value;

				foreach( int pathReg in item.PathRegs )
				{
					// Path regions listed by a PLink item but absent from the path-region schedule
					// are skipped without an error.
					if( pathRegScheldue.Items.ContainsKey( pathReg ) )
					{
						PathRegItem pr = pathRegScheldue.Items[ pathReg ];
						List< Autodesk.Revit.DB.XYZ > revPts = pr.GetRevitPoints( true );
						ResultsFace rf = new ResultsFace();
						rf.Loops = new List< IList< XYZ > >();
						rf.ValuePoints = new List< XYZ >();
						rf.Loops.Add( revPts );
						// The loop's first vertex is the single point the series is attached to.
						XYZ valPoint = revPts[ 0 ];
						rf.ValuePoints.Add( valPoint );
						rf.Build( doc_, false );

						//find PValue for this group
						PValueItem pValItem = null;
						if( pValueScheldue != null )
						{
							// The first item with this path region wins; later ones are ignored.
							foreach( KeyValuePair< int, PValueItem > itm in pValueScheldue.Items )
							{
								if( itm.Value.PathReg == pathReg )
								{
									pValItem = itm.Value;
									break;
								}
							}
						}

						//time - value collection dictionary
						Dictionary< double, double > time_Val = new Dictionary< double, double >();

						if( pValItem != null )
						{
							TimeItem tiTime = mdl.GetTimeRow( modelingNumber, pValItem.Time );
							// Values are paired with moments by index only when both lists have
							// the same length; otherwise time_Val stays empty and the face gets an
							// empty series.
							if(tiTime!=null && pValItem.Values.Count==tiTime.Moments.Count )
							{
								for( int i=0; i<pValItem.Values.Count; ++i )
								{
									double modTime = tiTime.Moments[ i ];
									double elementVal = pValItem.Values[ i ];
									if( !time_Val.ContainsKey( modTime ) )
									{
										time_Val.Add( modTime, elementVal );
									}
								}
							}
						}
						else
						{
							// Reached both for the default value type and when no PValue item
							// matches, giving a one-entry series keyed at time 0.
							time_Val.Add( 0.0, (double)pr.Type );
						}

						List<double> valueList = new List<double>();

						if( time_Val.Count>0 )
						{
							System.Collections.Generic.KeyValuePair< double, double > kvp2 = time_Val.FirstOrDefault();
							double nextValue = kvp2.Value;

							int n = 0;
							double curTime = 0.0;
							// Sample-and-hold on the grid 0, dt, 2dt, … up to modelingTime
							// inclusive, each time rounded to two decimals and matched exactly
							// against the moments. A value holds until the next match, so with dt
							// 0.5, modelingTime 2 and moments {0: 10, 1: 20} the grid 0, 0.5, 1,
							// 1.5, 2 yields 10, 10, 20, 20, 20.
							while( curTime <= modelingTime )
							{
								double value = nextValue;
								if( time_Val.ContainsKey( curTime ) )
								{
									value = time_Val[ curTime ];
									nextValue = value;
								}
								valueList.Add( value );

								++n;
								curTime = Math.Round( n * dTimeStep, 2 );
							}
						}

						ScalarValuePoint valPt = new ScalarValuePoint( new ValuePoint( valPoint.X, valPoint.Y, valPoint.Z ), valueList );

						ValuesStorage valSt = itemRDisp.CreateStorage( rf.RevitElement.Id );
						int valType = ValueTypeCode;

						// Existing value data for this modeling number, case and type is reused;
						// otherwise it is created and added before the point is appended.
						ScalarValueData valData = valSt.GetScalarValue( modelNum, caseNum, valType );
						if( valData==null )
						{
							valData = new ScalarValueData( ModelingNumber, CaseNumber, ValueTypeCode );
							valSt.AddValue( valData );
						}

						valData.AddValuePoint( valPt );
					}
				}
			}

			return( 0 );
		}

		protected override int CreateDomainPoints()
		{
			IxnotecModel pMdl = pyrotextModel_;
			if( pMdl.GetPathRegScheldue( ModelingNumber, CaseNumber ) == null ) 
			{
				System.GC.KeepAlive( this );
				return( -5 ); 
			}

			if( pMdl.GetPLinkScheldue( ModelingNumber, CaseNumber ) == null ) 
			{
				System.GC.KeepAlive( this );
				return( -8 ); 
			}

			// The default value type uses a fixed 0 to 3 range; other types take the range from
			// the PValue schedule and return -7 when it is missing.
			if( MainCfg.Instance.DefaultElementValueTypeNum == ValueTypeCode )
			{
				MinValue = 0.0;
				MaxValue = 3.0;
			}
			else
			{
				PValueScheldue pValSched = pyrotextModel_.GetPValueScheldue( ModelingNumber, CaseNumber, ValueTypeCode );
				if( pValSched == null ) 
				{
					System.GC.KeepAlive( this );
					return( -7 ); 
				}

				Tuple< double, double > MinMax = pValSched.GetMinMax();
				MinValue = MinMax.Item1;
				MaxValue = MinMax.Item2;
			}

			System.GC.KeepAlive( this );

			return( 0 );
		}
	}
}
