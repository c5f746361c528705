/*
 * Defines a numbered record of two integers, a tag and a type, and a schedule that keeps these
 * records in a dictionary sorted by number. The schedule's Parse creates one item per usable line,
 * makes itself the item's parent and stores the item under the number the item read. Its AsString
 * writes a header line and then each item's own AsString line in ascending number order.
 */
using System;
using System.IO;


namespace Alviria.Revit.Ixnotec.FlatText
{
	public class DocSetItem : IObjectBase
	{
		private int tag_;
		private int type_;

		protected DocSetItem ()
		{
		}

		public override string AsString ()
		{
			string retVal = null;

			retVal = string.Format ("{0} {1} {2} ", this.Number, this.tag_, this.type_);
			
			AppendNameComment (ref retVal);
			
			string retValue = retVal.Trim ();
			GC.KeepAlive (this);
			return retValue;
		}
		
		public override bool Parse (string input)
		{
			this.ParseNameComment (ref input);
			
			string[] ss = input.Split (new string[] { " ", "\t" }, StringSplitOptions.RemoveEmptyEntries);
			// The number, tag and type are all required, and any tokens after them are ignored.
			if (ss.Length >= 3) {
				try {
					int k = 0;
					this.Number = int.Parse (ss [k]);
					++k;
					
					this.Tag = int.Parse (ss [k]);
					++k;
					
					this.Type = int.Parse (ss [k]);
					++k;

					GC.KeepAlive (this);
					return true;
				} catch (Exception) {
					;
				}
			}
			
			return false;
		}
		
		public static DocSetItem Create ()
		{
			return new DocSetItem ();
		}
		
		/// <summary>
		/// Only Number is compared, so tag and type play no part in equality.
		/// </summary>
		public static bool operator == (DocSetItem a, DocSetItem b)
		{
			return a.Number == b.Number;
		}

		public static bool operator != (DocSetItem a, DocSetItem b)
		{
			return !(a == b);
		}

		
		public int Tag {
			get { return tag_; }
			set { tag_ = value;}
		}
		
		public int Type {
			get { return type_; }
			set { type_ = value;}
		}
	}
	
	public class DocSetScheldue : IScheldueBase
	{
		private System.Collections.Generic.SortedDictionary <int, DocSetItem> items_;
		protected DocSetScheldue (IxnotecModel parent) : this ()
		{
			this.Parent = parent;
		}

		private string alias_ = "DOCSET";
		private string prefix_ = "A";
		protected DocSetScheldue ()
		{
			this.Name = string.Format ("@{0}-{1}", prefix_, alias_);
			items_ = new System.Collections.Generic.SortedDictionary <int, DocSetItem> ();
		}
		/// <summary>
		/// Scans upward from 1 and returns the first number with no item. For example, keys {1, 2,
		/// 4} give 3 and keys {2, 3} give 1.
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
			// An empty schedule produces no header, so it adds nothing to the output.
			if (items_.Count == 0) {
				GC.KeepAlive (this);
				return string.Empty;
			}
			
			string retVal, content, s;
			retVal = string.Format ("\r\n{0}\r\n", this.Name);
			foreach (System.Collections.Generic.KeyValuePair <int, DocSetItem> pair in items_) {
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
			DocSetItem item;
			StringReader sr = new StringReader (input);
			
			line = sr.ReadLine ();
			if (line != null) {
				do {
					string trimmed_line = line.Trim ();
					// Lines whose trimmed text starts with "//" are skipped. The empty test uses
					// the untrimmed line, so a line of only spaces still goes on to item parsing.
					if (!trimmed_line.StartsWith ("//") && !string.IsNullOrEmpty (line)) {
						item = DocSetItem.Create ();
						item.Parent = this;
						if (item.Parse (line.Trim())) {
							// Lines that fail to parse are dropped silently. A number already
							// present makes Add throw ArgumentException, which this method does
							// not catch. Items are added to whatever the schedule already holds.
							this.items_.Add (item.Number, item);
						}
					}
					line = sr.ReadLine ();
				} while (line != null);
			}
			GC.KeepAlive (this);
			return true;
		}
		
		public static DocSetScheldue Create (IxnotecModel parent)
		{
			return new DocSetScheldue (parent);
		}
		
		public static DocSetScheldue Create ()
		{
			return new DocSetScheldue ();
		}

		
		public System.Collections.Generic.SortedDictionary <int, DocSetItem> Items {
			get { return items_; }
			set { items_ = value;}
		}
	}
}
