/*
 * Defines a record of an integer type and a list of decimal parameters, and a schedule that keeps
 * these records under the "@A-VDATA" header. An item's line carries no number, so the schedule
 * assigns numbers by position while parsing. Parameters are written rounded to three decimals and
 * read with en-US formatting. Equality allows a difference of up to 0.001 per parameter.
 */
using System;
using System.Globalization;
using System.IO;


namespace Alviria.Revit.Ixnotec.FlatText
{
	public class VDataItem : IObjectBase
	{
		private int type_;
		private System.Collections.Generic.List <double> params_;

		protected VDataItem ()
		{
			this.type_ = -1;
			this.params_ = new System.Collections.Generic.List <double> ();
		}

		public override string AsString ()
		{
			string retVal = null;

			string s, buffer;
			CultureInfo provider;
			// Number is not written, so the line starts with the type.
			retVal = string.Format ("{0} ", type_);
			foreach (double t in this.params_) {
				// The en-US culture keeps a period as the decimal separator, and "0.###" rounds
				// values such as 0.12345 to "0.123".
				provider = CultureInfo.CreateSpecificCulture ("en-US");
				s = "{0:0.###} ";
				buffer = string.Format (provider, s, t);
				retVal = retVal + buffer;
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
			// A line holding only a type gives an item with no parameters.
			if (ss.Length >= 1) {
				try {
					int k = 0;
					
					this.type_ = int.Parse (ss [k]);
					++k;

					// Clearing first makes a re-parse replace the parameters rather than append to
					// them. A bad token partway through leaves the earlier values in the list, and
					// the method returns false.
					params_.Clear ();
					while (k < ss.Length) {
						CultureInfo provider = CultureInfo.CreateSpecificCulture ("en-US");
						double t = double.Parse (ss [k], NumberStyles.Float, provider);
						++k;
						params_.Add (t);
					}
					
					GC.KeepAlive (this);
					return true;
				} catch (Exception) {
					;
				}
			}
			
			return false;
		}
		
		public static VDataItem Create ()
		{
			return new VDataItem ();
		}
		
		/// <summary>
		/// Handles null operands and compares the type and each parameter within 0.001, but not
		/// Number. For example, [1.0, 2.0004] equals [1.0, 2.0].
		/// </summary>
		public static bool operator == (VDataItem a, VDataItem b)
		{
			if (ReferenceEquals(a, b)) return true;
			if (ReferenceEquals(a, null) || ReferenceEquals(b, null)) return false;
			bool retVal = a.type_ == b.type_ && a.params_.Count == b.params_.Count;
			if (retVal) {
				if (0 < a.params_.Count) {
					int k = 0;
					do {
						retVal = Math.Abs (a.params_ [k] - b.params_ [k]) < 0.001;
						if (!retVal)
							break;
						++k;
					} while (k < a.params_.Count);
				}
			}
			return retVal;
		}

		public static bool operator != (VDataItem a, VDataItem b)
		{
			return !(a == b);
		}

		
		public int DataType {
			get { return type_; }
			set { type_ = value;}
		}
		public System.Collections.Generic.List <double> Params {
			get { return params_; }	
			set { params_ = value;}
		}
	}
	
	public class VDataScheldue : IScheldueBase
	{
		private System.Collections.Generic.SortedDictionary <int, VDataItem> items_;
		protected VDataScheldue (IxnotecModel parent) : this ()
		{
			this.Parent = parent;
		}

		private string alias_ = "VDATA";
		private string prefix_ = "A";
		protected VDataScheldue ()
		{
			this.Name = string.Format ("@{0}-{1}", prefix_, alias_);
			items_ = new System.Collections.Generic.SortedDictionary <int, VDataItem> ();
		}
		public override bool IsEmpty ()
		{
			bool retVal = items_.Count == 0;
			GC.KeepAlive (this);
			return retVal;
		}

		public override string AsString ()
		{
			if (this.IsEmpty ())
				return string.Empty;
			
			string retVal, content, s;
			retVal = string.Format ("\r\n{0}\r\n", this.Name);
			foreach (System.Collections.Generic.KeyValuePair <int, VDataItem> pair in items_) {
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
			VDataItem item;
			StringReader sr = new StringReader (input);
			line = sr.ReadLine ();
			if (line != null) {
				do {
					string trimmed_line = line.Trim ();
					if (!trimmed_line.StartsWith ("//") && !string.IsNullOrEmpty (line)) {
						item = VDataItem.Create ();
						item.Parent = this;
						// Numbers come from the count of items already added, so a line that fails
						// to parse uses up no number. In an empty schedule the good lines get 1,
						// 2, 3 in order. When the schedule already holds items, numbering
						// continues from Count + 1.
						item.Number = items_.Count + 1;
						if (item.Parse (line.Trim())) {
							// Lines that fail to parse are dropped, and the schedule does not
							// catch an exception thrown by Add.
							this.items_.Add (item.Number, item);
						}
					}
					
					line = sr.ReadLine ();
				} while (line != null);
			}
			GC.KeepAlive (this);
			return true;
		}
		
		public static VDataScheldue Create (IxnotecModel parent)
		{
			return new VDataScheldue (parent);
		}
		
		public static VDataScheldue Create ()
		{
			return new VDataScheldue ();
		}

		
		public System.Collections.Generic.SortedDictionary <int, VDataItem> Items {
			get { return items_; }
			set { items_ = value;}
		}
	}
}
