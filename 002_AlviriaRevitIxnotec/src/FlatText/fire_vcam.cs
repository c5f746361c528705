/*
 * Defines a numbered camera record of eleven values and a schedule that keeps these records by
 * number under the "@A-VCAM" header. The eleven values are origin, direction and view-up
 * coordinates plus HVF and ratio. Item text is written and read with en-US number formatting, so
 * the decimal separator is a period on any machine culture. Values are written rounded to three
 * decimals and compared with a 0.001 tolerance, so a value passed through AsString and then Parse
 * still matches the original. The schedule reads items from text line by line and writes them back
 * in ascending number order.
 */
using System;
using System.Globalization;
using System.IO;


namespace Alviria.Revit.Ixnotec.FlatText
{
	public class VCamItem : IObjectBase
	{
		/// <summary>
		/// These are the origin coordinates. The next two groups hold the direction and view-up
		/// vectors, and the Origin, Direction and ViewUp properties expose all three.
		/// </summary>
		private double x1_;
		private double y1_;
		private double z1_;

		private double x2_;
		private double y2_;
		private double z2_;

		private double x3_;
		private double y3_;
		private double z3_;

		/// <summary>
		/// HVF and ratio occupy the last two of the twelve tokens on an item line.
		/// </summary>
		private double hvf_;
		private double ratio_;

		protected VCamItem ()
		{
			this.x1_ = 0;
			this.y1_ = 0;
			this.z1_ = 0;

			this.x2_ = 0;
			this.y2_ = 0;
			this.z2_ = 0;

			this.x3_ = 0;
			this.y3_ = 0;
			this.z3_ = 0;

			this.hvf_ = 0;
			this.ratio_ = 0;
		}

		public override string AsString ()
		{
			string retVal = null;

			// The "0.###" pattern keeps at most three decimals and drops trailing zeros, so
			// 1.23456 becomes "1.235" and 2.5 stays "2.5". Number goes through the same pattern
			// and prints as a plain integer.
			string s = "{0:0.###} {1:0.###} {2:0.###} {3:0.###} {4:0.###} {5:0.###} {6:0.###} {7:0.###} {8:0.###} {9:0.###} {10:0.###} {11:0.###} ";
			retVal = string.Format (CultureInfo.CreateSpecificCulture ("en-US"), s,
			                        this.Number, x1_, y1_, z1_,
			                        x2_, y2_, z2_,
			                        x3_, y3_, z3_,
			                        hvf_, ratio_);
			
			AppendNameComment (ref retVal);
			
			string retValue = retVal.Trim ();
			GC.KeepAlive (this);
			return retValue;
		}
		
		public override bool Parse (string input)
		{
			this.ParseNameComment (ref input);
			
			string[] ss = input.Split (new string[] { " ", "\t" }, StringSplitOptions.RemoveEmptyEntries);
			// All twelve tokens are required: the number, nine coordinates, HVF and ratio. Any
			// extra tokens are ignored.
			if (ss.Length >= 12) {
				try {
					int k = 0;
					this.Number = int.Parse (ss [k]);
					++k;
					
			CultureInfo provider = CultureInfo.CreateSpecificCulture ("en-US");
					// NumberStyles.Float allows a sign, a decimal point, an exponent and
					// surrounding white space, but no thousands separators.
					this.x1_ = double.Parse (ss [k], NumberStyles.Float, provider);
					++k;
					provider = CultureInfo.CreateSpecificCulture ("en-US");
					this.y1_ = double.Parse (ss [k], NumberStyles.Float, provider);
					++k;
					provider = CultureInfo.CreateSpecificCulture ("en-US");
					this.z1_ = double.Parse (ss [k], NumberStyles.Float, provider);
					++k;

					provider = CultureInfo.CreateSpecificCulture ("en-US");
					this.x2_ = double.Parse (ss [k], NumberStyles.Float, provider);
					++k;
					provider = CultureInfo.CreateSpecificCulture ("en-US");
					this.y2_ = double.Parse (ss [k], NumberStyles.Float, provider);
					++k;
					provider = CultureInfo.CreateSpecificCulture ("en-US");
					this.z2_ = double.Parse (ss [k], NumberStyles.Float, provider);
					++k;
					

					provider = CultureInfo.CreateSpecificCulture ("en-US");
					this.x3_ = double.Parse (ss [k], NumberStyles.Float, provider);
					++k;
					provider = CultureInfo.CreateSpecificCulture ("en-US");
					this.y3_ = double.Parse (ss [k], NumberStyles.Float, provider);
					++k;
					provider = CultureInfo.CreateSpecificCulture ("en-US");
					this.z3_ = double.Parse (ss [k], NumberStyles.Float, provider);
					++k;

					provider = CultureInfo.CreateSpecificCulture ("en-US");
					this.hvf_ = double.Parse (ss [k], NumberStyles.Float, provider);
					++k;
					provider = CultureInfo.CreateSpecificCulture ("en-US");
					this.ratio_ = double.Parse (ss [k], NumberStyles.Float, provider);
					++k;
					
					GC.KeepAlive (this);
					return true;
				} catch (Exception) {
					;
				}
			}
			
			return false;
		}
		public static VCamItem Create ()
		{
			return new VCamItem ();
		}
		/// <summary>
		/// Compares every value within 0.001 but not Number. For example, 1.23456 written as
		/// "1.235" and read back differs by 0.00044 and still counts as equal.
		/// </summary>
		public static bool operator == (VCamItem a, VCamItem b)
		{
		
			return Math.Abs (a.x1_ - b.x1_) < 0.001 &&
				Math.Abs (a.y1_ - b.y1_) < 0.001 &&
				Math.Abs (a.z1_ - b.z1_) < 0.001 &&

				Math.Abs (a.x2_ - b.x2_) < 0.001 &&
				Math.Abs (a.y2_ - b.y2_) < 0.001 &&
				Math.Abs (a.z2_ - b.z2_) < 0.001 &&

				Math.Abs (a.x3_ - b.x3_) < 0.001 &&
				Math.Abs (a.y3_ - b.y3_) < 0.001 &&
				Math.Abs (a.z3_ - b.z3_) < 0.001 &&

				Math.Abs (a.hvf_ - b.hvf_) < 0.001 &&
				Math.Abs (a.ratio_ - b.ratio_) < 0.001;
		}

		public static bool operator != (VCamItem a, VCamItem b)
		{
			return !(a == b);
		}

		
		public double OriginX {
			get { return x1_; }
			set { x1_ = value;}
		}
		public double OriginY {
			get { return y1_; }
			set { y1_ = value;}
		}
		public double OriginZ {
			get { return z1_; }
			set { z1_ = value;}
		}

		public double DirectionX {
			get { return x2_; }
			set { x2_ = value;}
		}
		public double DirectionY {
			get { return y2_; }
			set { y2_ = value;}
		}
		public double DirectionZ {
			get { return z2_; }
			set { z2_ = value;}
		}

		public double ViewUpX {
			get { return x3_; }
			set { x3_ = value;}
		}
		public double ViewUpY {
			get { return y3_; }
			set { y3_ = value;}
		}
		public double ViewUpZ {
			get { return z3_; }
			set { z3_ = value;}
		}
		
		public double HVF {
			get { return hvf_; }
			set { hvf_ = value;}
		}
		public double Ratio {
			get { return ratio_; }
			set { ratio_ = value;}
		}

	}
	
	public class VCamScheldue : IScheldueBase
	{
		private System.Collections.Generic.SortedDictionary <int, VCamItem> items_;
		protected VCamScheldue (IxnotecModel parent) : this ()
		{
			this.Parent = parent;
		}

		private string alias_ = "VCAM";
		private string prefix_ = "A";
		protected VCamScheldue ()
		{
			this.Name = string.Format ("@{0}-{1}", prefix_, alias_);
			items_ = new System.Collections.Generic.SortedDictionary <int, VCamItem> ();
		}
		public override bool IsEmpty ()
		{
			bool retVal = items_.Count == 0;
			GC.KeepAlive (this);
			return retVal;
		}

		public override string AsString ()
		{
			// An empty schedule writes nothing, not even its header.
			if (this.IsEmpty ())
				return string.Empty;
			
			string retVal, content, s;
			retVal = string.Format ("\r\n{0}\r\n", this.Name);
			foreach (System.Collections.Generic.KeyValuePair <int, VCamItem> pair in items_) {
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
			VCamItem item;
			StringReader sr = new StringReader (input);
			line = sr.ReadLine ();
			if (line != null) {
				do {
					string trimmed_line = line.Trim ();
					// Skips empty lines and lines whose trimmed text starts with "//".
					if (!trimmed_line.StartsWith ("//") && !string.IsNullOrEmpty (line)) {
						item = VCamItem.Create ();
						item.Parent = this;
						if (item.Parse (line.Trim())) {
							// Lines that fail to parse are dropped. A repeated number makes Add
							// throw, and this method does not catch the exception.
							this.items_.Add (item.Number, item);
						}
					}
					
					line = sr.ReadLine ();
				} while (line != null);
			}
			GC.KeepAlive (this);
			return true;
		}
		
		public static VCamScheldue Create (IxnotecModel parent)
		{
			return new VCamScheldue (parent);
		}
		
		public static VCamScheldue Create ()
		{
			return new VCamScheldue ();
		}

		
		public System.Collections.Generic.SortedDictionary <int, VCamItem> Items {
			get { return items_; }
			set { items_ = value;}
		}
	}
}
