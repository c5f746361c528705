/*
 * Converts a link record to and from one text line holding a numeric link type, an object number,
 * then any number of integer path entries, with the base class's name-comment routines applied on
 * both sides. AsString writes the fields space-separated, and Parse reads them back from a line
 * split on spaces and tabs. Equality uses only the link type and the object number.
 */
using System;
using System.Collections.Generic;

namespace Alviria.Revit.Ixnotec.FlatText
{
	public class PLinkItem : IObjectBase
	{
		protected PLinkItem()
		{
			this.linkType = LinkObjectType.LOT_UNKNOWN;
			this.objectNum = -1;
			this.pathRegs = new List<int>();
		}

		public override string AsString()
		{
			string text = null;
			// Example: type 2, object 5 and path [3, 7] give "2 5 3 7 " before the name comment,
			// and Trim drops the trailing space.
			text = string.Format("{0} {1} ", (int)this.linkType, this.objectNum);
			foreach (int num in this.pathRegs)
			{
				string str = string.Format("{0} ", num);
				text += str;
			}
			base.AppendNameComment(ref text);
			string result = text.Trim();
			GC.KeepAlive(this);
			return result;
		}

		public override bool Parse(string input)
		{
			base.ParseNameComment(ref input);
			char[] separator = new char[]
			{
				' ',
				'\t'
			};
			string[] array = input.Split(separator, StringSplitOptions.RemoveEmptyEntries);
			// Fewer than two tokens returns false with no field changed. A non-numeric token is
			// caught and returns false, but fields already parsed keep their new values; for
			// example, "3 5 x" sets the type and object number and clears the path list.
			if (array.Length >= 2)
			{
				try
				{
					int num = 0;
					this.linkType = (LinkObjectType)int.Parse(array[num]);
					num++;
					this.objectNum = int.Parse(array[num]);
					num++;
					this.pathRegs.Clear();
					while (num < array.Length)
					{
						this.pathRegs.Add(int.Parse(array[num]));
						num++;
					}
					GC.KeepAlive(this);
					return true;
				}
				catch (Exception)
				{
				}
			}
			return false;
		}

		public static PLinkItem Create(LinkObjectType type, int objNum, List<int> pathRegs)
		{
			PLinkItem plinkItem = new PLinkItem();
			plinkItem.linkType = type;
			plinkItem.objectNum = objNum;
			// The caller's list is stored as given, so later changes to it show through PathRegs.
			plinkItem.pathRegs = pathRegs;
			return plinkItem;
		}

		public static PLinkItem Create()
		{
			return new PLinkItem();
		}

		public LinkObjectType Type
		{
			get
			{
				return this.linkType;
			}
			set
			{
				this.linkType = value;
			}
		}

		public int ObjectNum
		{
			get
			{
				return this.objectNum;
			}
			set
			{
				this.objectNum = value;
			}
		}

		public List<int> PathRegs
		{
			get
			{
				return this.pathRegs;
			}
			set
			{
				this.pathRegs = value;
			}
		}

		public override bool Equals(object obj)
		{
			// The exact-type check means an instance of a derived class never equals a plain
			// PLinkItem here.
			return obj != null && obj.GetType() == typeof(PLinkItem) && this.Equals((PLinkItem)obj);
		}

		public virtual bool Equals(PLinkItem other)
		{
			return this == other;
		}

		public static bool operator !=(PLinkItem a, PLinkItem b)
		{
			return !(a == b);
		}

		public static bool operator ==(PLinkItem a, PLinkItem b)
		{
			if (object.ReferenceEquals(a, b))
			{
				return true;
			}
			if (object.ReferenceEquals(a, null) || object.ReferenceEquals(b, null))
			{
				return false;
			}
			// Path entries are ignored, so two items that differ only in PathRegs compare equal.
			return a.linkType == b.linkType && a.objectNum == b.objectNum;
		}

		private LinkObjectType linkType;

		private int objectNum;

		private List<int> pathRegs;
	}
}
