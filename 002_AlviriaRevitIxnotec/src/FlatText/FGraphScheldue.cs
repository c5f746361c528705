/*
 * Holds the edges of one graph, keyed by a running number, and converts them to and from a text
 * block headed by a name such as "@D03-FGRAPH-7-2". Parse reads one edge per line through
 * FGraphItem.Parse and sets this collection as each edge's Parent, which FGraphItem.GetNeighbours
 * needs. ParseName reads the modeling, case and graph numbers back out of such a name.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;
using Alviria.Revit;
using Alviria.Revit.Ixnotec;
namespace Alviria.Revit.Ixnotec.FlatText
{
	/// <summary>
	/// Коллекция объектов-ориентированных графов
	/// </summary>
	public class FGraphScheldue : IScheldueBase
	{
		private int m_iModeling;
		private int m_iCase;
		private int m_iGraph;
		private SortedDictionary<int, FGraphItem> m_oItems;
		protected FGraphScheldue(int modeling, int caseNum, int graphNum, IxnotecModel parent)
		: this()
		{
			this.Parent = parent;
			this.m_iModeling = modeling;
			this.m_iCase = caseNum;
			this.m_iGraph = graphNum;
			// Argument 2 is the alias, so modeling 3 and case 7 give "@D03-FGRAPH-7"; a graph
			// number above 0 adds a suffix, so graph 2 gives "@D03-FGRAPH-7-2".
			this.Name = string.Format("@D{0:00}-{2}-{1}", this.m_iModeling, this.m_iCase, alias_);
			int rIndex = this.m_iGraph;
			if (rIndex > 0) {
				string rValue = string.Format("-{0}", rIndex);
				this.Name = this.Name + rValue;
			}
			
			GC.KeepAlive(this);
		}
		protected FGraphScheldue()
		{
			this.m_iModeling = 1;
			this.m_iCase = 1;
			this.m_iGraph = 0;
			this.Name = string.Format("@D{0:00}-{2}-{1}", this.m_iModeling, this.m_iCase, alias_);
			this.m_oItems = new SortedDictionary<int, FGraphItem>();
		}
		
		public override bool IsEmpty()
		{
			bool bIsEmpty = this.m_oItems.Count == 0;
			GC.KeepAlive(this);
			return bIsEmpty;
		}
		public override string AsString()
		{
			// An empty graph produces no text at all, not even its name line.
			if (this.m_oItems.Count == 0) {
				GC.KeepAlive(this);
				return string.Empty;
			}
			
			string structValue;
			string objValue;
			string objValueFormat;
			string input = this.Name;
			// The output starts with a blank line, then the name, then one edge per line in key
			// order.
			structValue = string.Format("\r\n{0}\r\n", input);
			SortedDictionary<int, FGraphItem>.Enumerator enumTiles = this.m_oItems.GetEnumerator();
			while (enumTiles.MoveNext()) {
				KeyValuePair<int, FGraphItem> pair = enumTiles.Current;
				objValue = pair.Value.AsString();
				objValueFormat = "{0}\r\n";
				structValue = structValue + string.Format(objValueFormat, objValue);
			}
			GC.KeepAlive(this);
			return structValue;
		}
		public override bool Parse(string input)
		{
			string sLine;
			int iKey;
			FGraphItem oModelingItem;
			StringReader oReader = new StringReader(input);
			
			sLine = oReader.ReadLine();
			while (sLine != null) {
				// A line of only whitespace passes this test but then fails FGraphItem.Parse, so
				// it is skipped as well.
				if (!(sLine.Trim().StartsWith("//") || string.IsNullOrEmpty(sLine))) {
					oModelingItem = FGraphItem.Create();
					oModelingItem.Parent = this;
					// The key is set before parsing, but only lines that parse are added, so the
					// keys continue from the current count without gaps; existing items are kept.
					oModelingItem.Number = this.m_oItems.Count + 1;
					if (oModelingItem.Parse(sLine.Trim())) {
						iKey = oModelingItem.Number;
						this.m_oItems.Add(iKey, oModelingItem);
					}
				}
				sLine = oReader.ReadLine();
			}
			GC.KeepAlive(this);
			// Returns true even when no line produced an edge.
			return true;
		}
		public virtual bool ParseName(string input)
		{
			this.Name = input.ToUpper();
			// Segment 1 holds the alias, so the case and graph numbers come from segments 2 and 3;
			// a non-numeric segment makes int.Parse throw.
			string[] data = input.Split('-');
			if ((data.Length > 1 && data[0].StartsWith("@d"))) {
				this.m_iModeling = int.Parse(data[0].Substring(2));
			}
			if (data.Length >= 3) {
				this.m_iCase = int.Parse(data[2]);
			}
			if (data.Length >= 4) {
				this.m_iGraph = int.Parse(data[3]);
			}
			GC.KeepAlive(this);
			return true;
		}
		
		private static string alias_ = "FGRAPH";
		
		public static FGraphScheldue Create(int modeling, int caseNum, int graphNum, IxnotecModel parent)
		{
			return new FGraphScheldue(modeling, caseNum, graphNum, parent);
		}
		public static FGraphScheldue Create()
		{
			return new FGraphScheldue();
		}
		
		/// <summary>
		/// Gets or sets the идентификатор моделирования
		/// </summary>
		public int Modeling
		{
			get
			{
				return this.m_iModeling;
			}
			set
			{
				this.m_iModeling = value;
			}
		}
		
		/// <summary>
		/// Gets or sets the номер кейса
		/// </summary>
		public int Case
		{
			get
			{
				return this.m_iCase;
			}
			set
			{
				this.m_iCase = value;
			}
		}
		
		/// <summary>
		/// Gets or sets the номер графа
		/// </summary>
		public int Graph
		{
			get
			{
				return this.m_iGraph;
			}
			set
			{
				this.m_iGraph = value;
			}
		}
		
		/// <summary>
		/// Gets or sets the набор ребер графа (участников графовой модели)
		/// </summary>
		public SortedDictionary<int, FGraphItem> Items
		{
			get
			{
				return this.m_oItems;
			}
			set
			{
				this.m_oItems = value;
			}
		}
	}
}
