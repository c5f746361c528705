/*
 * Defines a numbered record of a style and a list of section template numbers, and a schedule that
 * stores these records by number. The schedule turns its records into a text block and back. Each
 * item line reads as number, then style, then zero or more template numbers. The schedule's Parse
 * makes one item per non-comment line and files it under its parsed number. Its AsString writes
 * the "@P-REPORT" header and then each item's line in ascending number order.
 */
using System;
using System.IO;


namespace Alviria.Revit.Ixnotec.FlatText
{
	public class ReportItem : IObjectBase
	{
		private int style_;
		private System.Collections.Generic.List <int> sectionTemplates_;

		protected ReportItem ()
		{
			this.style_ = 0;
			this.sectionTemplates_ = new System.Collections.Generic.List <int> ();
		}

		public override string AsString ()
		{
			string retVal = null;
			
			string s;
			retVal = string.Format ("{0} {1} ", this.Number, this.style_);
			foreach (int t in this.sectionTemplates_) {
				s = string.Format ("{0} ", t);
				retVal = retVal + s;
			}
			
			AppendNameComment (ref retVal);
			
			string retValue = retVal.Trim ();
			GC.KeepAlive (this);
			return retValue;
		}
		
		public override bool Parse (string input)
		{
			this.ParseNameComment (ref input);
			
			string[] ss = input.Split (new string[] { " ", "\t" }, StringSplitOptions.RemoveEmptyEntries);
			// The number and style are required. A line with only those two tokens gives an empty
			// template list.
			if (ss.Length >= 2) {
				try {
					int k = 0;
					this.Number = int.Parse (ss [k]);
					++k;
					
					this.Style = int.Parse (ss [k]);
					++k;
					
					// The list is not cleared first, so parsing into an item that already holds
					// templates appends to them. A bad token partway through leaves the earlier
					// templates added, and the method returns false.
					while (k < ss.Length) {
						int t = int.Parse (ss [k]);
						this.sectionTemplates_.Add (t);
						++k;
					}
					
					GC.KeepAlive (this);
					return true;
				} catch (Exception) {
					;
				}
			}
			
			return false;
		}
		
		public static ReportItem Create ()
		{
			return new ReportItem ();
		}
		
		/// <summary>
		/// Handles null operands, but compares only Number; style and templates are ignored.
		/// </summary>
		public static bool operator == (ReportItem a, ReportItem b)
		{
			if (ReferenceEquals(a, b)) return true;
			if (ReferenceEquals(a, null) || ReferenceEquals(b, null)) return false;
			return a.Number == b.Number;
		}

		public static bool operator != (ReportItem a, ReportItem b)
		{
			return !(a == b);
		}

		
		public int Style {
			get { return style_; }
			set { style_ = value;}
		}
		public System.Collections.Generic.List <int> SectionTemplates {
			get { return sectionTemplates_; }	
			set { sectionTemplates_ = value;}
		}
	}
	
	public class ReportScheldue : IScheldueBase
	{
		private System.Collections.Generic.SortedDictionary <int, ReportItem> items_;
		protected ReportScheldue (IxnotecModel parent) : this ()
		{
			this.Parent = parent;
		}

		private string alias_ = "REPORT";
		private string prefix_ = "P";
		protected ReportScheldue ()
		{
			this.Name = string.Format ("@{0}-{1}", prefix_, alias_);
			items_ = new System.Collections.Generic.SortedDictionary <int, ReportItem> ();
		}
		/// <summary>
		/// Returns the lowest number from 1 upward that is not yet a key. For example, keys {1, 2,
		/// 3} give 4.
		/// </summary>
		public int GetFirstFreeNumber ()
		{
			int number = 1;
			if (this.items_.ContainsKey (1)) {
				do {
					++number;
					;
				} while (this.items_.ContainsKey (number));
			}
			GC.KeepAlive (this);
			return number;
		}

		public override bool IsEmpty ()
		{
			bool retVal = items_.Count == 0;
			GC.KeepAlive (this);
			return retVal;
		}

		public override string AsString ()
		{
			// No header is written when there are no items, so an empty schedule contributes
			// nothing to the output.
			if (items_.Count == 0) {
				GC.KeepAlive (this);
				return string.Empty;
			}
			
			string retVal, content, s;
			retVal = string.Format ("\r\n{0}\r\n", this.Name);
			foreach (System.Collections.Generic.KeyValuePair <int, ReportItem> pair in items_) {
				content = pair.Value.AsString ();
				s = "{0}\r\n";
				retVal = retVal + string.Format (s, content);
			}
			GC.KeepAlive (this);
			return retVal;
		}
		public override bool Parse (string input)
		{
			string line;
			ReportItem item;
			StringReader sr = new StringReader (input);
			line = sr.ReadLine ();
			if (line != null) {
				do {
					string trimmed_line = line.Trim ();
					// Skips empty lines and lines whose trimmed text starts with "//".
					if (!trimmed_line.StartsWith ("//") && !string.IsNullOrEmpty (line)) {
						item = ReportItem.Create ();
						item.Parent = this;
						if (item.Parse (line.Trim())) {
							// Lines that fail to parse are dropped. A duplicate number makes
							// SortedDictionary.Add throw, and that exception leaves this method.
							this.items_.Add (item.Number, item);
						}
					}
					
					line = sr.ReadLine ();
				} while (line != null);
			}
			GC.KeepAlive (this);
			// Returns true however many lines were accepted.
			return true;
		}
		
		public static ReportScheldue Create (IxnotecModel parent)
		{
			return new ReportScheldue (parent);
		}
		
		public static ReportScheldue Create ()
		{
			return new ReportScheldue ();
		}

		
		public System.Collections.Generic.SortedDictionary <int, ReportItem> Items {
			get { return items_; }
			set { items_ = value;}
		}
	}
}
