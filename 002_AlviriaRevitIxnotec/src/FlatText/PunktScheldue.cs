/*
 * Converts the @A-PUNKT block between text and objects. PunktScheldue holds PunktItem records in a
 * SortedDictionary keyed by Number, writes them under a header line and reads them back line by
 * line. An item line holds, in order: Number, the point type, the linked object type, the object
 * number, one token joining axis direction and origin type, X, Y, and then any number of further
 * doubles kept in Params. Enum values travel as their integer values, and doubles use the en-US
 * culture.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;

namespace Alviria.Revit.Ixnotec.FlatText
{
    public class PunktItem : IObjectBase
    {
        /// <summary>
        /// ObjectNum starts at -1 and Params starts empty, so a default item writes nothing after
        /// Y.
        /// </summary>
        protected PunktItem()
        {
            this.punktType = PunktType.PT_OBJECT;
            this.objectType = LinkObjectType.LOT_UNKNOWN;
            this.objectNum = -1;
            this.axisDirection = PunktAxisDirection.AD_GLOBAL;
            this.originType = PunktOriginType.OT_BBOX_CENTER;
            this.x = 0.0;
            this.y = 0.0;
            this.parameters = new List<double>();
        }

        public override string AsString()
        {
            string res = null;
            // Axis direction and origin type are written with no space between them, so 2 and 3
            // give the token "23", which Parse splits with /10 and %10. When axis direction is 0,
            // "03" parses as 3 and still gives 0 and 3. The round trip holds only while origin
            // type is 0 to 9 and both values are non-negative.
            res = string.Format(CultureInfo.CreateSpecificCulture("en-US"),
                                "{0} {1} {2} {3} {4}{5} {6:0.###} {7:0.###} ",
                                this.Number, (int)this.Type, (int)this.ObjectType, this.ObjectNum,
                                (int)this.AxisDirection, (int)this.OriginType,
                                this.X, this.Y);
            // Each extra parameter follows Y in list order, with at most three decimals.
            foreach (double v in this.Params)
            {
                string val = string.Format(CultureInfo.CreateSpecificCulture("en-US"), "{0:0.###} ", v);
                res += val;
            }
            this.AppendNameComment(ref res);

            string vaval = res.Trim();
            GC.KeepAlive(this);
            return vaval;
        }

        public override bool Parse(string input)
        {
            this.ParseNameComment(ref input);

            string[] parts = input.Split(new string[] { " ", "\t" }, StringSplitOptions.RemoveEmptyEntries);
            // Seven tokens, Number through Y, are required; any further tokens become Params.
            if (parts.Length >= 7)
            {
                try
                {
                    int cpi = 0;
                    this.Number = Int32.Parse(parts[cpi]);
                    ++cpi;

                    // These casts accept any integer, whether or not it names a defined enum
                    // member.
                    PunktType type = (PunktType)Int32.Parse(parts[cpi]);
                    this.Type = type;
                    ++cpi;


                    LinkObjectType obt = (LinkObjectType)Int32.Parse(parts[cpi]);
                    this.ObjectType = obt;
                    ++cpi;

                    int id = Int32.Parse(parts[cpi]);
                    this.ObjectNum = id;
                    ++cpi;

                    // The same token is parsed twice. The value divided by ten gives the axis
                    // direction and the remainder gives the origin type, so 14 gives 1 and 4.
                    PunktAxisDirection ad = (PunktAxisDirection)(Int32.Parse(parts[cpi]) / 10);
                    this.AxisDirection = ad;
                    PunktOriginType ot = (PunktOriginType)(Int32.Parse(parts[cpi]) % 10);
                    this.OriginType = ot;
                    ++cpi;

                    this.X = Double.Parse(parts[cpi], NumberStyles.Float, CultureInfo.CreateSpecificCulture("en-US"));
                    ++cpi;

                    this.Y = Double.Parse(parts[cpi], NumberStyles.Float, CultureInfo.CreateSpecificCulture("en-US"));
                    ++cpi;

                    // Params is appended to, not cleared, so an item that already has parameters
                    // keeps them in front. A token that fails here returns false with the earlier
                    // fields and parameters already set.
                    while (cpi < parts.Length)
                    {
                        double v = Double.Parse(parts[cpi], NumberStyles.Float, CultureInfo.CreateSpecificCulture("en-US"));
                        this.Params.Add(v);
                        ++cpi;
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

        public static PunktItem Create()
        {
            return new PunktItem();
        }

        // Свойства
        public PunktType Type
        {
            get { return punktType; }
            set { punktType = value; }
        }

        public LinkObjectType ObjectType
        {
            get { return objectType; }
            set { objectType = value; }
        }

        public int ObjectNum
        {
            get { return objectNum; }
            set { objectNum = value; }
        }

        public PunktAxisDirection AxisDirection
        {
            get { return axisDirection; }
            set { axisDirection = value; }
        }

        public PunktOriginType OriginType
        {
            get { return originType; }
            set { originType = value; }
        }

        public double X
        {
            get { return x; }
            set { x = value; }
        }

        public double Y
        {
            get { return y; }
            set { y = value; }
        }

        public List<double> Params
        {
            get { return parameters; }
            set { parameters = value; }
        }

        PunktType punktType;
        LinkObjectType objectType;
        int objectNum;
        PunktAxisDirection axisDirection;
        PunktOriginType originType;
        double x;
        double y;
        List<double> parameters;
    }



    public class PunktScheldue : IScheldueBase
    {
        protected PunktScheldue(IxnotecModel parent) : this()
        {
            this.Parent = parent;
        }

        protected PunktScheldue()
        {
            this.Name = "@A-PUNKT";
            this.items = new SortedDictionary<int, PunktItem>();
        }

        public override bool IsEmpty()
        {
            bool val = this.items.Count == 0;
            GC.KeepAlive(this);
            return val;
        }

        public override string AsString()
        {
            if (this.items.Count == 0)
            {
                GC.KeepAlive(this);
                return string.Empty;
            }

            // Items are written in ascending Number order. An empty block returns an empty string
            // with no header.
            string res = string.Format("\r\n{0}\r\n", this.Name);
            foreach (KeyValuePair<int, PunktItem> pair in this.items)
            {
                string s = pair.Value.AsString();
                res += string.Format("{0}\r\n", s);
            }

            GC.KeepAlive(this);
            return res;
        }

        public override bool Parse(string input)
        {
            // Existing items are not cleared, so Parse merges the input into the block.
            StringReader reader = new StringReader(input);
            string str = string.Empty;

            str = reader.ReadLine();
            if (str != null)
            {
                do
                {
                    string tstr = str.Trim();

                    // Lines starting with "//" are skipped. Blank lines and an "@A-PUNKT" header
                    // line fail item parsing and are dropped.
                    if (!tstr.StartsWith("//") && !string.IsNullOrEmpty(str))
                    {
                        PunktItem item = PunktItem.Create();
                        item.Parent = this;
                        // The indexer overwrites, so for a Number repeated within this input or
                        // from an earlier Parse, the last line read wins.
                        if (item.Parse(str.Trim()))
                            this.items[item.Number] = item;
                    }

                    str = reader.ReadLine();
                }
                while (str != null);
            }

            GC.KeepAlive(this);
            return true;
        }

        public static PunktScheldue Create(IxnotecModel parent)
        {
            return new PunktScheldue(parent);
        }

        public static PunktScheldue Create()
        {
            return new PunktScheldue();
        }

        // Свойства
        public SortedDictionary<int, PunktItem> Items
        {
            get { return items; }
            set { items = value; }
        }

        SortedDictionary<int, PunktItem> items;
    }
}
