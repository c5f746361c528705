/*
 * Represents one directed-graph edge as a line of whitespace-separated text: edge number, start
 * node, end node, region, direction code, then any number of double parameters. AsString and Parse
 * convert between that line and the fields, always using en-US number formatting so the decimal
 * separator is a dot. GetNeighbours searches the sibling edges held by a parent FGraphScheldue for
 * those that share a node with this edge.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Windows.Forms;
using Alviria.Revit;
namespace Alviria.Revit.Ixnotec.FlatText
{
	/// <summary>
	/// Описывает свойства одного ребра в ориентированном графе
	/// </summary>
	public class FGraphItem : IObjectBase
	{
		/// <summary>
		/// The four integer fields hold -1 until Create or Parse sets them.
		/// </summary>
		private int m_iEdge;
		private int m_iStart;
		private int m_iEnd;
		private int m_iRegion;
		private FGraphItemEdgeDirection m_iEdgeType;
		private List<double> m_oParameters;
		protected FGraphItem()
		{
			this.m_iEdge = -1;
			this.m_iStart = -1;
			this.m_iEnd = -1;
			this.m_iRegion = -1;
			this.m_iEdgeType = FGraphItemEdgeDirection.TGED_UNIDIRECTIONAL;
			this.m_oParameters = new List<double>();
		}
		
		public override string AsString()
		{
			int iChecker;
			
			string sResult = null;
			// The direction is written as its integer code so that Parse can cast it back.
			sResult = string.Format("{0} {1} {2} {3} {4}", this.m_iEdge, this.m_iStart, this.m_iEnd, this.m_iRegion, (int) this.m_iEdgeType);
			iChecker = 0;
			while (iChecker < this.m_oParameters.Count) {
				string sValue;
				string sIn;
				double rValue;
				rValue = this.m_oParameters[iChecker];
				// Each parameter gets at most three decimals with trailing zeros dropped, so
				// 1.23456 becomes "1.235" and 2.0 becomes "2"; the final Trim removes the last
				// trailing space.
				sIn = "{0:0.###} ";
				sValue = string.Format(CultureInfo.CreateSpecificCulture("en-US"), sIn, rValue);
				sResult += sValue;
				iChecker = iChecker + 1;
			}
			this.AppendNameComment(ref sResult);
			string ret = sResult.Trim();
			GC.KeepAlive(this);
			return ret;
		}
		public override bool Parse(string input)
		{
			this.ParseNameComment(ref input);
			int iChecker;
			string[] oParts = input.Split(new char[] {' ', '\t'}, StringSplitOptions.RemoveEmptyEntries);
			// A line with fewer than five tokens is rejected and no field is changed.
			if (oParts.Length >= 5) {
				// The fields are overwritten one at a time, so if a later token fails to parse,
				// the earlier fields keep their new values and the method still returns false.
				try
				{{
					iChecker = 0;
					this.m_iEdge = int.Parse(oParts[0]);
					iChecker = 1;
					this.m_iStart = int.Parse(oParts[1]);
					iChecker = 2;
					this.m_iEnd = int.Parse(oParts[2]);
					iChecker = 3;
					this.m_iRegion = int.Parse(oParts[3]);
					iChecker = 4;
					// The cast does not check that the code is a defined enum value.
					this.m_iEdgeType = (FGraphItemEdgeDirection) int.Parse(oParts[4]);
					iChecker = 5;
					// The list is cleared only after all five integers have parsed, so a bad
					// parameter token leaves it holding the values read before that token.
					this.m_oParameters.Clear();
					while (iChecker < oParts.Length) {
						CultureInfo provider = CultureInfo.CreateSpecificCulture("en-US");
						double rValue = double.Parse(oParts[iChecker], NumberStyles.Float, provider);
						iChecker = iChecker + 1;
						this.m_oParameters.Add(rValue);
					}
					GC.KeepAlive(this);
					return true;
				}}
				catch (Exception)
				{
					
				}
			}
			return false;
		}
		
		/// <summary>
		/// A parameter of 0 selects edges that touch this edge's start node, and any other value
		/// selects its end node; direction is ignored, so for edge 1→2 with parameter 1, both 2→4
		/// and 5→2 match. The result is empty unless Parent's type is exactly FGraphScheldue.
		/// </summary>
		public LinkedList<FGraphItem> GetNeighbours(int parameter)
		{
			LinkedList<FGraphItem> ret = new LinkedList<FGraphItem>();
			if (this.Parent != null) {
				if (this.Parent.GetType() == typeof(FGraphScheldue)) {
					FGraphScheldue oScheldue = (FGraphScheldue) this.Parent;
					SortedDictionary<int, FGraphItem>.Enumerator enumItems = oScheldue.Items.GetEnumerator();
					while (enumItems.MoveNext()) {
						KeyValuePair<int, FGraphItem> item = enumItems.Current;
						// Edges with the same edge number are skipped, and this edge is one of
						// them.
						if ((this.m_iEdge != item.Value.m_iEdge)) {
							if (parameter == 0) {
								if ((this.m_iStart == item.Value.m_iEnd) || (this.m_iStart == item.Value.m_iStart)) {
									ret.AddLast(item.Value);
								}
							} else {
								if ((this.m_iEnd == item.Value.m_iEnd) || (this.m_iEnd == item.Value.m_iStart)) {
									ret.AddLast(item.Value);
								}
							}
						}
					}
				}
			}
			GC.KeepAlive(this);
			return ret;
		}
		
		public static FGraphItem Create(int edgeNum, int startNodeNum, int endNodeNum, int regionNum, FGraphItemEdgeDirection edgeType, List<double> parameters)
		{
			FGraphItem oItem = new FGraphItem();
			oItem.m_iEdge = edgeNum;
			oItem.m_iStart = startNodeNum;
			oItem.m_iEnd = endNodeNum;
			oItem.m_iRegion = regionNum;
			oItem.m_iEdgeType = edgeType;
			// The caller's list is stored by reference, so later changes to that list show up in
			// Parameters.
			oItem.m_oParameters = parameters;
			return oItem;
		}
		public static FGraphItem Create()
		{
			return new FGraphItem();
		}
		
		/// <summary>
		/// Gets or sets the номер ребра
		/// </summary>
		public int Edge
		{
			get
			{
				return m_iEdge;
			}
			set
			{
				m_iEdge = value;
			}
		}
		
		/// <summary>
		/// Gets or sets the номер исходной вершины
		/// </summary>
		public int Start
		{
			get
			{
				return m_iStart;
			}
			set
			{
				m_iStart = value;
			}
		}
		
		/// <summary>
		/// Gets or sets the номер конечной вершины
		/// </summary>
		public int End
		{
			get
			{
				return m_iEnd;
			}
			set
			{
				m_iEnd = value;
			}
		}
		
		/// <summary>
		/// Gets or sets the регион (конструктив) в энергетической модели
		/// </summary>
		public int Region
		{
			get
			{
				return m_iRegion;
			}
			set
			{
				m_iRegion = value;
			}
		}
		
		/// <summary>
		/// Gets or sets the тип ребра
		/// </summary>
		public FGraphItemEdgeDirection EdgeType
		{
			get
			{
				return m_iEdgeType;
			}
			set
			{
				m_iEdgeType = value;
			}
		}
		
		/// <summary>
		/// Gets or sets the тепловой баланс для ребра (параметры)
		/// </summary>
		public List<double> Parameters
		{
			get
			{
				return m_oParameters;
			}
			set
			{
				m_oParameters = value;
			}
		}
	}
}
