/*
 * Holds one numbered record made of a camera index and a list of integer parameters, and converts
 * it to and from one text line of space-separated values. AsString writes the number, the camera
 * and the parameters in that order, then lets the base class add its name comment. Parse lets the
 * base class take that comment off the input first, then reads the tokens back in the same order.
 */
using System;


namespace Alviria.Revit.Ixnotec.FlatText
{
	public class VShotItem : IObjectBase
	{
		private int camera_;
		private System.Collections.Generic.List <int> params_;

		protected VShotItem ()
		{
			this.camera_ = -1;
			this.params_ = new System.Collections.Generic.List <int> ();
		}

		public override string AsString ()
		{
			string retVal = null;

			string s;
			retVal = string.Format ("{0} {1} ", this.Number, this.camera_);
			foreach (int t in this.params_) {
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
			// One token passes this test, but reading the camera from the next index then throws.
			// So a successful parse needs at least two tokens. When parsing fails, any fields
			// already assigned keep their new values.
			if (ss.Length >= 1) {
				try {
					int k = 0;
					this.Number = int.Parse (ss [k]);
					++k;
					
					this.camera_ = int.Parse (ss [k]);
					++k;

					params_.Clear ();
					while (k < ss.Length) {
						int t = int.Parse (ss [k]);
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
		
		public static VShotItem Create ()
		{
			return new VShotItem ();
		}
		
		/// <summary>
		/// Compares the camera and each parameter in turn but never Number. For example, camera 2
		/// with [1, 3] against camera 2 with [1, 4] stops at index 1 and returns false.
		/// </summary>
		public static bool operator == (VShotItem a, VShotItem b)
		{
			if (object.ReferenceEquals (a, b))
				return true;
			if (object.ReferenceEquals (a, null) || object.ReferenceEquals (b, null))
				return false;
			bool retVal = a.camera_ == b.camera_ && a.params_.Count == b.params_.Count;
			if (retVal) {
				if (0 < a.params_.Count) {
					int k = 0;
					do {
						retVal = a.params_ [k] == b.params_ [k];
						if (!retVal)
							break;
						++k;
					} while (k < a.params_.Count);
				}
			}
			return retVal;
		}

		public static bool operator != (VShotItem a, VShotItem b)
		{
			return !(a == b);
		}

		public int Camera {
			get { return camera_; }
			set { camera_ = value;}
		}
		public System.Collections.Generic.List <int> Params {
			get { return params_; }	
			set { params_ = value;}
		}
	}
}
