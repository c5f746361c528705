/*
 * Builds output value schedules for one modeling number from the model's parsed tables, and
 * exposes the model's basic properties. Each Create*Values method first appends its value-name
 * items to the schedule returned by GetVNameScheldue, and does nothing when that schedule is
 * missing. It then walks the relevant tables and, for each case, fetches an OValueScheldue or
 * creates one and appends it to oValues_, adding one OValueItem per object with the value pair [0,
 * x]. Every collection numbers new items Count + 1. The LKID property keeps lkid_ in step with an
 * "LKID:" line in the info description.
 */
using System;
using System.IO;
using System.Collections.Generic;

using System.Runtime.InteropServices;

namespace Alviria.Revit.Ixnotec.FlatText
{
	public partial class IxnotecModel:IObjectBase
	{
		/// <summary>
		/// For each comp, writes the tenant-type values of every tenant that includes it, once per
		/// case of that tenant, plus two per-case totals for the comp. The values go into schedules
		/// keyed by case, value type and the tenant type's group number.
		/// </summary>
		public void CreateTentypeValues(int modelingNum)
		{
			VNameScheldue o=this.GetVNameScheldue(modelingNum);
			
			if(o!=null)
			{
				VNameItem a;
				VNameItem b;
				VNameItem c;
				VNameItem d;
				VNameItem y;
				
				// Six per-tenant value names (a, b, c, d, y, h) and two per-comp totals (i, j) are
				// registered first. Their ValueType codes, not their insertion order, are what the
				// schedule lookups below use.
				a=VNameItem.Create();
				(a.ValueType)=8100;
				a.UnitType=0;
				a.MultiplicityBase=0;
				a.MultiplicityRatio=0;
				{
					string comment;
					
					{
						ValueType v0 = a.ValueType;
						string v1 = "Knetto";
						string v2 = "{0}-{1}";
						// Name is the value type formatted with "{0}-{1}" before the short label,
						// and Comment uses the same pattern with the text constant.
						a.Name =string.Format(v2,v0,v1);
					}
					comment=StringConstants.FLAT_TEXT_SOURCE_DATA_VALUETYPE_KNETTO;
					{
						ValueType v3 = a.ValueType;
						string v4 = comment;
						string v5 = "{0}-{1}";
						a.Comment =string.Format(v5,v3,v4);
					}
				}
				// Count + 1 gives the next 1-based number, which is also the item's key in Items.
				// Keys stay unique only while items are added in this way.
				a.Number= (o.Items.Count)+(1);
				(a.Parent)=(o);
				(o.Items).Add((a.Number),( a));
				
				b=VNameItem.Create();
				(b.ValueType)=8101;
				b.UnitType=0;
				b.MultiplicityBase=0;
				b.MultiplicityRatio=0;
				{
					string comment;
					
					{
						ValueType vb0 = b.ValueType;
						string vb1 = "TNbase";
						string vb2 = "{0}-{1}";
						b.Name =string.Format(vb2,vb0,vb1);
					}
					comment=StringConstants.FLAT_TEXT_SOURCE_DATA_VALUETYPE_TNBASE;
					{
						ValueType vc3 = b.ValueType;
						string vc4 = comment;
						string vc5 = "{0}-{1}";
						b.Comment =string.Format(vc5,vc3,vc4);
					}
				}
				b.Number= (o.Items.Count)+(1);
				(b.Parent)=(o);
				(o.Items).Add((b.Number),( b));
				
				c=VNameItem.Create();
				(c.ValueType)=8102;
				c.UnitType=0;
				c.MultiplicityBase=0;
				c.MultiplicityRatio=0;
				{
					string comment;
					
					{
						ValueType vd0 = c.ValueType;
						string vd1 = "TDnetto";
						string vd2 = "{0}-{1}";
						c.Name =string.Format(vd2,vd0,vd1);
					}
					comment=StringConstants.FLAT_TEXT_SOURCE_DATA_VALUETYPE_TDNETTO;
					{
						ValueType ve3 = c.ValueType;
						string ve4 = comment;
						string ve5 = "{0}-{1}";
						c.Comment =string.Format(ve5,ve3,ve4);
					}
				}
				c.Number= (o.Items.Count)+(1);
				(c.Parent)=(o);
				(o.Items).Add((c.Number),( c));
				
				d=VNameItem.Create();
				(d.ValueType)=8103;
				d.UnitType=0;
				d.MultiplicityBase=0;
				d.MultiplicityRatio=0;
				{
					string comment;
					
					{
						ValueType vf0 = d.ValueType;
						string vf1 = "TDbrutto";
						string vf2 = "{0}-{1}";
						d.Name =string.Format(vf2,vf0,vf1);
					}
					comment=StringConstants.FLAT_TEXT_SOURCE_DATA_VALUETYPE_TDBRUTTO;
					{
						ValueType vgg3 = d.ValueType;
						string vgg4 = comment;
						string vgg5 = "{0}-{1}";
						d.Comment =string.Format(vgg5,vgg3,vgg4);
					}
				}
				d.Number= (o.Items.Count)+(1);
				(d.Parent)=(o);
				(o.Items).Add((d.Number),( d));
				
				y=VNameItem.Create();
				(y.ValueType)=81011;
				y.UnitType=0;
				y.MultiplicityBase=0;
				y.MultiplicityRatio=0;
				{
					string comment;
					
					{
						ValueType v10 = y.ValueType;
						string v10_1 = "TN";
						string v10_2 = "{0}-{1}";
						y.Name =string.Format(v10_2,v10,v10_1);
					}
					comment=StringConstants.FLAT_TEXT_SOURCE_DATA_VALUETYPE_TN;
					{
						ValueType v11_3 = y.ValueType;
						string v11_4 = comment;
						string v11_5 = "{0}-{1}";
						y.Comment =string.Format(v11_5,v11_3,v11_4);
					}
				}
				y.Number= (o.Items.Count)+(1);
				(y.Parent)=(o);
				(o.Items).Add((y.Number),( y));
				
				VNameItem h=VNameItem.Create();
				(h.ValueType)=81021;
				h.UnitType=0;
				h.MultiplicityBase=0;
				h.MultiplicityRatio=0;
				{
					string comment;
					
					{
						ValueType v12 = h.ValueType;
						string v12_1 = "TD";
						string v12_2 = "{0}-{1}";
						h.Name =string.Format(v12_2,v12,v12_1);
					}
					comment=StringConstants.FLAT_TEXT_SOURCE_DATA_VALUETYPE_TD;
					{
						ValueType v13_3 = h.ValueType;
						string v13_4 = comment;
						string v13_5 = "{0}-{1}";
						h.Comment =string.Format(v13_5,v13_3,v13_4);
					}
				}
				h.Number= (o.Items.Count)+(1);
				(h.Parent)=(o);
				(o.Items).Add((h.Number),( h));
				
				VNameItem i=VNameItem.Create();
				(i.ValueType)=81015;
				i.UnitType=0;
				i.MultiplicityBase=0;
				i.MultiplicityRatio=0;
				{
					string comment;
					
					{
						ValueType v14 = i.ValueType;
						string v14_1 = "TNS";
						string v14_2 = "{0}-{1}";
						i.Name =string.Format(v14_2,v14,v14_1);
					}
					comment=StringConstants.FLAT_TEXT_SOURCE_DATA_VALUETYPE_TNS;
					{
						ValueType v15_3 = i.ValueType;
						string v15_4 = comment;
						string v15_5 = "{0}-{1}";
						i.Comment =string.Format(v15_5,v15_3,v15_4);
					}
				}
				i.Number= (o.Items.Count)+(1);
				(i.Parent)=(o);
				(o.Items).Add((i.Number),( i));
				
				VNameItem j=VNameItem.Create();
				(j.ValueType)=81025;
				j.UnitType=0;
				j.MultiplicityBase=0;
				j.MultiplicityRatio=0;
				{
					string comment;
					
					{
						ValueType v16 = j.ValueType;
						string v16_1 = "TDS";
						string v16_2 = "{0}-{1}";
						j.Name =string.Format(v16_2,v16,v16_1);
					}
					comment=StringConstants.FLAT_TEXT_SOURCE_DATA_VALUETYPE_TDS;
					{
						ValueType v17 = j.ValueType;
						string v17_1 = comment;
						string v17_2 = "{0}-{1}";
						j.Comment =string.Format(v17_2,v17,v17_1);
					}
				}
				j.Number= (o.Items.Count)+(1);
				(j.Parent)=(o);
				(o.Items).Add((j.Number),( j));
				
				// For each comp, coef comes from the first TNetto item whose CompNums lists the
				// comp, and stays 0 when none does. tdD and tdN collect, per case number, the sums
				// of td and tdl over this comp's tenants.
				foreach(KeyValuePair<int,Comp> kv in this.comps_.Items)
				{
					double coef;
					double area;
					TNettoItem tn;
					coef= 0;
					area=kv.Value.getArea();
					tn=null;
					foreach(KeyValuePair<int,TNettoItem> tv in this.tNetto_.Items)
					{
						if((tv.Value.CompNums).Contains(kv.Key))
						{
							tn=tv.Value;
							
							break;
						}
					}
					if(tn!=null)
					{
						coef=tn.Coef;
					}
					Dictionary<int,double> tdD;
					Dictionary<int,double> tdN;
					tdD=new Dictionary<int, double>();
					tdN=new Dictionary<int, double>();
					
					
					// Only tenants that list the comp and whose TenTypeNum exists in tenTypes_
					// contribute; other tenants are skipped without notice.
					foreach(KeyValuePair<int,TenantItem> tev in this.tenants_.Items)
					{
						if((tev.Value.CompNums).Contains(kv.Key))
						{
							TenantItem ev;
							
							
							ev=tev.Value;
							if((this.tenTypes_.Items).ContainsKey(ev.TenTypeNum))
							{
								TenTypeItem e;
								double pop;
								double netto;
								double brutto;
								int groupType;
								double td;
								double tdl;
								List<int>.Enumerator etor;
								
								
								e=(this.tenTypes_.Items)[ev.TenTypeNum];
								pop=e.Population;
								netto=e.Netto;
								brutto=e.Brutto;
								groupType=e.GroupNum;
								
								// Example: area 20, netto 2, coef 0.5, brutto 1 and pop 10 give td
								// = 20*2*0.5 + (20*1 + 10) = 50 and tdl = 50/20 = 2.5. With coef 0
								// the netto term drops out. With area 0 the double division yields
								// Infinity or NaN, which is stored unchanged.
								td = area*netto*coef+(area*brutto+pop);
								tdl=td/area;
								
								// Stepping the enumerator by hand works like a foreach. A tenant
								// with no cases adds nothing, not even to the totals.
								etor=ev.CaseNums.GetEnumerator();
								if(etor.MoveNext())
								{
									do
									{
										int caseNum;
										OValueScheldue tnBaseValues;
										OValueScheldue tdNettoValues;
										OValueScheldue tdBruttoValues;
										OValueScheldue knettoValues;
										OValueScheldue tnValues;
										OValueScheldue tdValues;
										
										caseNum=etor.Current;
										
										// A case reached from two tenants of this comp adds up: td
										// values of 50 and 30 for case 4 give tdD[4] = 80.
										if(!tdD.ContainsKey(caseNum))
										{
											tdD.Add(caseNum, td);
										}
										else 
										{
											tdD[caseNum]+=(td);
										}
										if(!tdN.ContainsKey(caseNum))
										{
											tdN.Add(caseNum, tdl);
										}
										else 
										{
											tdN[caseNum]+=(tdl);
										}
										// Each of the six schedules is looked up by modeling
										// number, case, value type, 1 and group number. A new one
										// is created, tagged with the group and appended to
										// oValues_ only when the lookup returns null, so a
										// schedule the lookup finds is reused rather than
										// duplicated.
										tnBaseValues=this.GetOValueScheldue(modelingNum, caseNum, b.ValueType, 1,groupType);
										
										if(tnBaseValues==null)
										{
											tnBaseValues=OValueScheldue.Create(1,1,caseNum, b.ValueType, this);
											tnBaseValues.NumberInGroup=groupType;
											(this.oValues_).Add(tnBaseValues);
										}
										tdNettoValues=this.GetOValueScheldue(modelingNum, caseNum, c.ValueType, 1,groupType);
										
										if(tdNettoValues==null)
										{
											tdNettoValues=OValueScheldue.Create(1,1,caseNum, c.ValueType, this);
											tdNettoValues.NumberInGroup=groupType;
											(this.oValues_).Add(tdNettoValues);
										}
										tdBruttoValues=this.GetOValueScheldue(modelingNum, caseNum, d.ValueType, 1,groupType);
										
										if(tdBruttoValues==null)
										{
											tdBruttoValues=OValueScheldue.Create(1,1,caseNum, d.ValueType, this);
											tdBruttoValues.NumberInGroup=groupType;
											(this.oValues_).Add(tdBruttoValues);
										}
										knettoValues=this.GetOValueScheldue(modelingNum, caseNum, a.ValueType, 1,groupType);
										
										if(knettoValues==null)
										{
											knettoValues=OValueScheldue.Create(1,1,caseNum, a.ValueType, this);
											knettoValues.NumberInGroup=groupType;
											(this.oValues_).Add(knettoValues);
										}
										tnValues=this.GetOValueScheldue(modelingNum, caseNum, y.ValueType, 1,groupType);
										
										if(tnValues==null)
										{
											tnValues=OValueScheldue.Create(1,1,caseNum, y.ValueType, this);
											tnValues.NumberInGroup=groupType;
											(this.oValues_).Add(tnValues);
										}
										tdValues=this.GetOValueScheldue(modelingNum, caseNum, h.ValueType, 1,groupType);
										
										if(tdValues==null)
										{
											tdValues=OValueScheldue.Create(1,1,caseNum, h.ValueType, this);
											tdValues.NumberInGroup=groupType;
											(this.oValues_).Add(tdValues);
										}
										
										{
											// Each schedule gets one item for this comp, keyed by
											// the comp number and holding [0, value]: brutto,
											// netto, population, coef, td and tdl in turn. A comp
											// met again for the same case and group gets another
											// item, not a replaced one.
											OValueItem item;
											Double [] vl =
											{
												0
												,(e.Brutto)
											};
											item=OValueItem.Create(kv.Key
											                        ,0
											                        ,new List<double>(vl));
											item.Number=((tdBruttoValues.Items.Count)+(1));
											item.Parent=(tdBruttoValues);
											(tdBruttoValues.Items).Add((item.Number),( item));
										}
										{
											OValueItem item;
											Double [] vl =
											{
												0
												,(e.Netto)
											};
											item=OValueItem.Create(kv.Key
											, 0
											, new List<double>(vl));
											item.Number=((tdNettoValues.Items.Count)+(1));
											item.Parent=(tdNettoValues);
											(tdNettoValues.Items).Add((item.Number),( item));
										}
										{
											OValueItem item;
											Double [] vl =
											{
												0
												,(e.Population)
											};
											item=OValueItem.Create(kv.Key
											, 0
											, new List<double>(vl));
											item.Number=((tnBaseValues.Items.Count)+(1));
											item.Parent=(tnBaseValues);
											(tnBaseValues.Items).Add((item.Number),( item));
										}
										{
											OValueItem item;
											Double [] vl =
											{
												0
												,(coef)
											};
											item=OValueItem.Create(kv.Key
											, 0
											, new List<double>(vl));
											item.Number=((knettoValues.Items.Count)+(1));
											item.Parent=(knettoValues);
											(knettoValues.Items).Add((item.Number),( item));
										}
										{
											OValueItem item;
											Double [] vl =
											{
												0
												,(td)
											};
											item=OValueItem.Create(kv.Key
											, 0
											, new List<double>(vl));
											item.Number=((tnValues.Items.Count)+(1));
											item.Parent=(tnValues);
											(tnValues.Items).Add((item.Number),( item));
										}
										{
											OValueItem item;
											Double [] vl =
											{
												0
												, (tdl)
											};
											item=OValueItem.Create(kv.Key
											, 0
											, new List<double>(vl));
											item.Number=((tdValues.Items.Count)+(1));
											item.Parent=(tdValues);
											(tdValues.Items).Add((item.Number),( item));
										}
									}while(etor.MoveNext());
								}
							}
						}
					}
					{
						// After all tenants, each per-case td sum goes into the i-type schedule
						// with group 0, one item per case keyed by the comp number.
						Dictionary<int,double>.Enumerator etor;
						
						etor=tdD.GetEnumerator();
						if(etor.MoveNext())
						{
							do
							{
								KeyValuePair<int,double> vl;
								OValueScheldue valItem;
								vl=etor.Current;
								valItem=this.GetOValueScheldue(modelingNum, vl.Key, i.ValueType, 1,0);
								
								if(valItem==null)
								{
									valItem=OValueScheldue.Create(1,1,vl.Key, i.ValueType, this);
									valItem.NumberInGroup=0;
									(this.oValues_).Add(valItem);
								}
								
								{
									OValueItem item;
									Double [] vl2 =
									{
										0
										,(vl.Value)
									};
									item=OValueItem.Create(kv.Key
									, 0
									, new List<double>(vl2));
									item.Number=((valItem.Items.Count)+(1));
									item.Parent=(valItem);
									(valItem.Items).Add((item.Number),( item));
								}
							}while(etor.MoveNext());
						}
					
					}
					{
						// Same as above for the tdl sums, using the j value type.
						Dictionary<int,double>.Enumerator etor;
						
						etor=tdN.GetEnumerator();
						if(etor.MoveNext())
						{
							do
							{
								KeyValuePair<int,double> vl;
								OValueScheldue valItem;
								vl=etor.Current;
								valItem=this.GetOValueScheldue(modelingNum, vl.Key, j.ValueType, 1,0);
								
								if(valItem==null)
								{
									valItem=OValueScheldue.Create(1,1,vl.Key, j.ValueType, this);
									valItem.NumberInGroup=0;
									(this.oValues_).Add(valItem);
								}
								{
									OValueItem item;
									Double [] vl2 =
									{
										0
										,(vl.Value)
									};
									item=OValueItem.Create(kv.Key
									, 0
									, new List<double>(vl2));
									item.Number=((valItem.Items.Count)+(1));
									item.Parent=(valItem);
									(valItem.Items).Add((item.Number),( item));
								}
							}while(etor.MoveNext());
						}
					}
				}
			}
			
			// GC.KeepAlive keeps this instance reachable up to this point of the call.
			GC.KeepAlive(this);
		}
		
		/// <summary>
		/// Registers two value names and fills two kinds of 0/1 tables, using schedules looked up
		/// with 2 as the fourth argument. One table is made per out case across all wayouts, and
		/// one per pass case of each pass-data item across all passes.
		/// </summary>
		public void CreatePassValues(int modelingNum )
		{
			VNameScheldue v=this.GetVNameScheldue(modelingNum);
			
			if(v!=null)
			{
				VNameItem a;
				VNameItem b;
				a=VNameItem.Create();
				(a.ValueType)=8106;
				a.UnitType=0;
				a.MultiplicityBase=0;
				a.MultiplicityRatio=0;
				{
					string comment;
					
					{
						ValueType v10 = a.ValueType;
						string v10_1 = "EXT";
						string v10_2 = "{0}-{1}";
						a.Name =string.Format(v10_2,v10,v10_1);
					}
					comment=StringConstants.FLAT_TEXT_SOURCE_DATA_VALUETYPE_EXT;
					{
						ValueType v11_3 = a.ValueType;
						string v11_4 = comment;
						string v11_5 = "{0}-{1}";
						a.Comment =string.Format(v11_5,v11_3,v11_4);
					}
				}
				a.Number= (v.Items.Count)+(1);
				(a.Parent)=(v);
				(v.Items).Add((a.Number),( a));
				
				b=VNameItem.Create();
				(b.ValueType)=8107;
				b.UnitType=0;
				b.MultiplicityBase=0;
				b.MultiplicityRatio=0;
				{
					string comment;
					
					{
						ValueType v13 = b.ValueType;
						string v13_1 = "PS";
						string v13_2 = "{0}-{1}";
						b.Name =string.Format(v13_2,v13,v13_1);
					}
					comment=StringConstants.FLAT_TEXT_SOURCE_DATA_VALUETYPE_PS;
					{
						ValueType v14_2 = b.ValueType;
						string v14_3 = comment;
						string v14_4 = "{0}-{1}";
						b.Comment =string.Format(v14_4,v14_2,v14_3);
					}
				}
				b.Number= (v.Items.Count)+(1);
				(b.Parent)=(v);
				(v.Items).Add((b.Number),( b));
				
				foreach(KeyValuePair<int,OutCaseItem> c in this.outCases_.Items)
				{
					OValueScheldue valItem;
					valItem= this.GetOValueScheldue(modelingNum, c.Value.Number, a.ValueType, 2);
					
					if(valItem==null)
					{
						valItem=OValueScheldue.Create(1,2,c.Value.Number,  a.ValueType, this);
						valItem.NumberInGroup=(0);
						(this.oValues_).Add(valItem);
					}
					
					// Every wayout gets an item keyed by its Pass number, valued 1 when this out
					// case lists the wayout key and 0 otherwise. For example, wayouts 1..3 with
					// {2} listed give 0, 1, 0.
					foreach(KeyValuePair<int,Wayout> w in this.wayouts_.Items)
					{
						OValueItem item;
						Double [] vl =
						{
							0
							,((c.Value.Wayouts).Contains(w.Key)?(1):(0))
						};
						item=OValueItem.Create(w.Value.Pass
						, 0
						, new List<double>(vl));
						item.Number=((valItem.Items.Count)+(1));
						item.Parent=(valItem);
						(valItem.Items).Add((item.Number),( item));
					}
				}
				
				// When the lookup returns an existing schedule for a pass case, a further full set
				// of pass items is appended to it.
				foreach(KeyValuePair<int,PassDataItem> p in this.passDatas_.Items)
				{
					foreach(int pc in p.Value.PassCases)
					{
						OValueScheldue valItem;
						
						valItem=this.GetOValueScheldue(modelingNum, pc, b.ValueType, 2);
						
						if(valItem==null)
						{
							valItem=OValueScheldue.Create(1,2,pc, b.ValueType, this);
							valItem.NumberInGroup=(0);
							(this.oValues_).Add(valItem);
						}
						
						foreach(KeyValuePair<int,Pass> pv in this.passes_.Items)
						{
							OValueItem item;
							// Here the flag is reversed: 0 when the pass-data item lists the pass
							// and 1 otherwise, so passes 1..3 with {2} listed give 1, 0, 1. Items
							// are keyed by the pass key itself.
							Double [] vl =
							{
								0
								,((p.Value.Passes).Contains(pv.Key)?(0):(1))
							};
							item=OValueItem.Create(pv.Key
							, 0
							, new List<double>(vl));
							item.Number=((valItem.Items.Count)+(1));
							item.Parent=(valItem);
							(valItem.Items).Add((item.Number),( item));
						}
					}
				}
			}
			
			GC.KeepAlive(this);
		}
		
		/// <summary>
		/// Registers one value name and, for each fire case, a schedule with group number 1 that
		/// holds a 1 for the object of every listed burn case.
		/// </summary>
		public void CreateFireValues(int modelingNum)
		{
			VNameScheldue v=this.GetVNameScheldue(modelingNum);
			
			if(v!=null)
			{
				VNameItem a;
				a=VNameItem.Create();
				(a.ValueType)=8105;
				a.UnitType=0;
				a.MultiplicityBase=0;
				a.MultiplicityRatio=0;
				{
					string comment;
					
					{
						ValueType v14 = a.ValueType;
						string v14_1 = "BN";
						string v14_2 = "{0}-{1}";
						a.Name =string.Format(v14_2,v14,v14_1);
					}
					comment=StringConstants.FLAT_TEXT_SOURCE_DATA_VALUETYPE_BN;
					{
						ValueType v15_3 = a.ValueType;
						string v15_4 = comment;
						string v15_5 = "{0}-{1}";
						a.Comment =string.Format(v15_5,v15_3,v15_4);
					}
				}
				a.Number= (v.Items.Count)+(1);
				(a.Parent)=(v);
				(v.Items).Add((a.Number),( a));
				
				foreach(KeyValuePair<int,FireCaseItem> kv in this.fireCase_.Items)
				{
					OValueScheldue valItem;
					valItem=this.GetOValueScheldue(modelingNum, kv.Value.Number, a.ValueType, 1);
					
					if(valItem==null)
					{
						valItem=OValueScheldue.Create(1,1,kv.Value.Number, a.ValueType, this);
						valItem.NumberInGroup=1;
						(this.oValues_).Add(valItem);
					}
					
					// BurnNums missing from bCase_ are skipped. Each one present adds an item
					// keyed by its ObjectNum with value 1, so a number repeated in BurnNums gives
					// repeated items.
					foreach(int blv in kv.Value.BurnNums)
					{
						if((this.bCase_.Items).ContainsKey(blv))
						{
							BCaseItem bl;
							
							
							bl=(this.bCase_.Items)[blv];
							OValueItem item;
							Double [] vl =
							{
								0
								,1
							};
							item=OValueItem.Create(bl.ObjectNum
							, 0
							, new List<double>(vl));
							item.Number=((valItem.Items.Count)+(1));
							item.Parent=(valItem);
							(valItem.Items).Add((item.Number),( item));
						}
					}
				}
			}
			
			GC.KeepAlive(this);
		}
		
		/// <summary>
		/// Records each group member's group number twice: once in a schedule per link object type
		/// with group 0, and once in a schedule for that type and the group type's Number.
		/// </summary>
		public void CreateClassValues(int modelingNum)
		{
			VNameScheldue v=this.GetVNameScheldue(modelingNum);
			
			if(v!=null)
			{
				VNameItem a;
				a=VNameItem.Create();
				(a.ValueType)=8108;
				a.UnitType=0;
				a.MultiplicityBase=0;
				a.MultiplicityRatio=0;
				{
					string comment;
					
					{
						ValueType vl = a.ValueType;
						string vl_1 = "FLR";
						string vl_2 = "{0}-{1}";
						a.Name =string.Format(vl_2,vl,vl_1);
					}
					comment=StringConstants.FLAT_TEXT_SOURCE_DATA_VALUETYPE_FLR;
					{
						ValueType v_3 = a.ValueType;
						string v_4 = comment;
						string v_5 = "{0}-{1}";
						a.Comment =string.Format(v_5,v_3,v_4);
					}
				}
				a.Number= (v.Items.Count)+(1);
				(a.Parent)=(v);
				(v.Items).Add((a.Number),( a));
				
				foreach(KeyValuePair<int,GroupItem> kDv in this.groups_.Items)
				{
					// Groups whose GroupType is absent from groupTypes_ add nothing.
					if((this.groupTypes_.Items).ContainsKey(kDv.Value.GroupType))
					{
						GroupTypeItem dvGt;
						
						
						dvGt=(this.groupTypes_.Items)[kDv.Value.GroupType];
						foreach(KeyValuePair<LinkObjectType,List<int>> dv in kDv.Value.Objects)
						{
							OValueScheldue valItem;
							// The case argument is fixed at 1, and the link object type, cast to
							// int, fills the position that the other methods fill with 1 or 2.
							valItem= this.GetOValueScheldue(modelingNum, 1, a.ValueType, (int)dv.Key,0);
							
							if(valItem==null)
							{
								valItem=OValueScheldue.Create(1,(int)dv.Key,1, a.ValueType, this);
								valItem.NumberInGroup=(0);
								(this.oValues_).Add(valItem);
							}
							OValueScheldue valItemByPlace;
							
							var grNum=dvGt.Number;
							LinkObjectType lot=dv.Key;
							valItemByPlace= this.GetOValueScheldue(modelingNum, 1, a.ValueType, (int)lot, grNum);
							
							
							if(valItemByPlace==null)
							{
								valItemByPlace=OValueScheldue.Create(1,(int)lot,1, a.ValueType, this);
								valItemByPlace.NumberInGroup=(dvGt.Number);
								(this.oValues_).Add(valItemByPlace);
							}
							
							// Both schedules get the same item for each object, keyed by the
							// object number and holding [0, group Number]. For example, object 12
							// in group 3 gives [0, 3] in both.
							foreach(int dvo in dv.Value)
							{
								{
									OValueItem item;
									Double [] vl =
									{
										0
										,(kDv.Value.Number)
									};
									item=OValueItem.Create(dvo
									                        ,0
									                        ,new List<double>(vl));
									item.Number=((valItem.Items.Count)+(1));
									item.Parent=(valItem);
									(valItem.Items).Add((item.Number),( item));
								}
								{
									OValueItem item;
									Double [] vl =
									{
										0
										,(kDv.Value.Number)
									};
									item=OValueItem.Create(dvo
									                        ,0
									                        ,new List<double>(vl));
									item.Number=((valItemByPlace.Items.Count)+(1));
									item.Parent=(valItemByPlace);
									(valItemByPlace.Items).Add((item.Number),( item));
								}
							}
						}
					}
				}
			}
			
			GC.KeepAlive(this);
		}
		
		/// <summary>
		/// The setter writes only on change and has no other effect, so it behaves like a plain
		/// field.
		/// </summary>
		public int Id
		{
			get
			{
				return this.id_;
			}
			set
			{
				if((this.id_)!=value)
				{
					(this.id_)=(value);
				}
			}
		}
		
		public Info Info
		{
			get
			{
				
				return this.info_;
			}
			set
			{
				if((this.info_)!=value)
				{
					(this.info_)=(value);
				}
			}
		}
		
		public Datatype Datatype
		{
			get
			{
				
				return this.datatype_;
			}
			set
			{
				if((this.datatype_)!=value)
				{
					(this.datatype_)=(value);
				}
			}
		}
		
		/// <summary>
		/// The setter keeps the field and the description in step. It drops the first description
		/// line that contains "lkid" in any letter case, then appends "LKID: &lt;value&gt;", the
		/// form FromBinaryString reads back.
		/// </summary>
		public string LKID
		{
			get
			{
				return lkid_;
			}
			set
			{
				lkid_=value;
				
				string vl1;
				string vl;
				
				foreach(string v in (this.info_).Description)
				{
					vl1=v.ToLower();
					
					if(vl1.Contains("lkid"))
					{
						(this.info_).Description.Remove(v);
						
						// Leaving the loop right after Remove stops the foreach from advancing
						// over the changed collection, so only the first match is removed.
						break;
					}
				}
				
				Info info;
				
				
				info=(this.info_);
				vl=string.Format("LKID: {0}", value);
				info.AppendDescriptionString(vl);
				
				GC.KeepAlive(this);
			}
		}
		
		/// <summary>
		/// True only when filepath_ names an existing directory; Directory.Exists returns false for
		/// null, empty or missing paths. The U1 attribute marshals the bool as a single byte.
		/// </summary>
		public bool IsFolder
		{
			[return: MarshalAs(UnmanagedType.U1)]get
			{
				
				bool IsFolder=(System.IO.Directory.Exists((this.filepath_)));
				
				GC.KeepAlive(this);
				return IsFolder;
			}
		}
		
		/// <summary>
		/// Same as IsFolder but checks for an existing file, so at most one of the two is true.
		/// </summary>
		public bool IsFile
		{
			[return: MarshalAs(UnmanagedType.U1)]get
			{
				
				bool IsFile=(System.IO.File.Exists((this.filepath_)));
				
				GC.KeepAlive(this);
				return IsFile;
			}
		}
		
		
		
		public PointsScheldue Points
		{
			get
			{
				
				return this.points_;
			}
			set
			{
				(this.points_)=(value);
			}
		}
		
		public LevAxeScheldue LevAxis
		{
			get
			{
				
				return this.levAxis_;
			}
			set
			{
				(this.levAxis_)=(value);
			}
		}
	}
}
