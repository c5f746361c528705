/*
 * Defines the result rows of a modeling and the ModelingScheldue blocks that hold them. Each item
 * writes itself as one row of space-separated words with AsString and reads it back with Parse,
 * which returns false when the row is too short or a word fails to convert. Each block passes 'R',
 * its kind name and a modeling number to the base. The per-case blocks also pass a case number,
 * which their Case property reads and writes as the first key. PathRegItem also reaches through
 * its block to the model to turn its point numbers into Revit points.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;

namespace Alviria.Revit.Ixnotec.FlatText
{
    // @R01-VNAME: N valueType unitType multiplicityBase multiplicityRatio "name" comment
    public class VNameItem : IObjectBase
    {
        public int ValueType { get; set; }
        public int UnitType { get; set; }
        public int MultiplicityBase { get; set; }
        public int MultiplicityRatio { get; set; }
        protected VNameItem() { }
        public static VNameItem Create() { return new VNameItem(); }
        public override string AsString()
        {
            string r = string.Format("{0} {1} {2} {3} {4} ", Number, ValueType, UnitType, MultiplicityBase, MultiplicityRatio);
            AppendNameComment(ref r);
            return r.Trim();
        }
        public override bool Parse(string input)
        {
            ParseNameComment(ref input);
            string[] w = FlatRow.Words(input);
            // All five words are required; if a conversion fails, fields already assigned keep
            // their new values.
            if (w.Length < 5) return false;
            try
            {
                Number = FlatRow.I(w[0]); ValueType = FlatRow.I(w[1]); UnitType = FlatRow.I(w[2]);
                MultiplicityBase = FlatRow.I(w[3]); MultiplicityRatio = FlatRow.I(w[4]);
                return true;
            }
            catch (Exception) { return false; }
        }
    }

    public class VNameScheldue : ModelingScheldue<VNameItem>
    {
        protected VNameScheldue(int modeling, IxnotecModel parent) : base('R', "VNAME", modeling, parent) { }
        protected override VNameItem NewItem(string row) { return VNameItem.Create(); }
        /// <summary>
        /// Returns the first item with that value type in Items.Values order, or null when no item
        /// has it.
        /// </summary>
        public VNameItem Get(int valueType) { return Items.Values.FirstOrDefault(i => i.ValueType == valueType); }
        public static VNameScheldue Create(int modeling, IxnotecModel parent) { return new VNameScheldue(modeling, parent); }
        /// <summary>
        /// The parameterless Create uses modeling 1 and no parent model, as do the other blocks
        /// below.
        /// </summary>
        public static VNameScheldue Create() { return new VNameScheldue(1, null); }
    }

    // @R01-VGROUP: N type valueCodes... "name" comment
    public class VGroupItem : IObjectBase
    {
        public int Type { get; set; }
        public List<int> ValueCodes { get; set; }
        protected VGroupItem() { ValueCodes = new List<int>(); }
        public static VGroupItem Create() { return new VGroupItem(); }
        /// <summary>
        /// Number, Type, then all the value codes; Parse reads every word from the third on back as
        /// codes.
        /// </summary>
        public override string AsString() { string r = string.Format("{0} {1} {2} ", Number, Type, FlatRow.Join(ValueCodes)); AppendNameComment(ref r); return r.Trim(); }
        public override bool Parse(string input)
        {
            ParseNameComment(ref input);
            string[] w = FlatRow.Words(input);
            if (w.Length < 2) return false;
            try { Number = FlatRow.I(w[0]); Type = FlatRow.I(w[1]); ValueCodes = FlatRow.Ints(w, 2, int.MaxValue); return true; }
            catch (Exception) { return false; }
        }
    }

    public class VGroupScheldue : ModelingScheldue<VGroupItem>
    {
        protected VGroupScheldue(int modeling, IxnotecModel parent) : base('R', "VGROUP", modeling, parent) { }
        protected override VGroupItem NewItem(string row) { return VGroupItem.Create(); }
        public static VGroupScheldue Create(int modeling, IxnotecModel parent) { return new VGroupScheldue(modeling, parent); }
        public static VGroupScheldue Create() { return new VGroupScheldue(1, null); }
    }

    // @R01-TIME: N moments...
    public class TimeItem : IObjectBase
    {
        public List<double> Moments { get; set; }
        protected TimeItem() { Moments = new List<double>(); }
        public static TimeItem Create() { return new TimeItem(); }
        /// <summary>
        /// Unlike Parse, this appends no name or comment; the row is only the number and the
        /// moments.
        /// </summary>
        public override string AsString() { return string.Format("{0} {1}", Number, FlatRow.Join(Moments)).Trim(); }
        public override bool Parse(string input)
        {
            ParseNameComment(ref input);
            string[] w = FlatRow.Words(input);
            if (w.Length < 1) return false;
            // Every word after the number is a moment.
            try { Number = FlatRow.I(w[0]); Moments = FlatRow.Doubles(w, 1); return true; }
            catch (Exception) { return false; }
        }
    }

    public class TimeScheldue : ModelingScheldue<TimeItem>
    {
        protected TimeScheldue(int modeling, IxnotecModel parent) : base('R', "TIME", modeling, parent) { }
        protected override TimeItem NewItem(string row) { return TimeItem.Create(); }
        public static TimeScheldue Create(int modeling, IxnotecModel parent) { return new TimeScheldue(modeling, parent); }
        public static TimeScheldue Create() { return new TimeScheldue(1, null); }
    }

    // @R01-PATHREG-case: N type points... (points of the modeling's RPOINT block)
    public class PathRegItem : IObjectBase
    {
        public int Type { get; set; }
        public List<int> Points { get; set; }
        protected PathRegItem() { Points = new List<int>(); }
        public static PathRegItem Create() { return new PathRegItem(); }
        public override string AsString() { string r = string.Format("{0} {1} {2} ", Number, Type, FlatRow.Join(Points)); AppendNameComment(ref r); return r.Trim(); }
        public override bool Parse(string input)
        {
            ParseNameComment(ref input);
            string[] w = FlatRow.Words(input);
            if (w.Length < 2) return false;
            try { Number = FlatRow.I(w[0]); Type = FlatRow.I(w[1]); Points = FlatRow.Ints(w, 2, int.MaxValue); return true; }
            catch (Exception) { return false; }
        }

        // The region's points in Revit units: from the modeling's RPOINT block (fromRPoints) or from @A-POINT.
        public List<XYZ> GetRevitPoints(bool fromRPoints)
        {
            var result = new List<XYZ>();
            // The model is reached through the block that holds this item; an item outside a
            // PathRegScheldue, or a block without a model, gives an empty list.
            var scheldue = Parent as PathRegScheldue;
            IxnotecModel model = scheldue == null ? null : scheldue.Parent;
            if (model == null) return result;
            // By default, point numbers are looked up in the model's point table.
            SortedDictionary<int, Point> points = model.Points.Items;
            if (fromRPoints)
            {
                // With fromRPoints the lookup uses the RPOINT block of this block's modeling; if
                // the model has none, every number misses and the list is empty.
                RPointScheldue rpoints = model.GetRPointScheldue(scheldue.Modeling);
                points = rpoints == null ? new SortedDictionary<int, Point>() : rpoints.Items;
            }
            // The output follows the order of Points, and numbers missing from the chosen table
            // are skipped, so the list can be shorter than Points.
            foreach (int num in Points)
                if (points.ContainsKey(num))
                    result.Add(points[num].ToRevitObject());
            return result;
        }
    }

    public class PathRegScheldue : ModelingScheldue<PathRegItem>
    {
        protected PathRegScheldue(int modeling, int caseNum, IxnotecModel parent) : base('R', "PATHREG", modeling, parent, caseNum) { }
        protected override PathRegItem NewItem(string row) { return PathRegItem.Create(); }
        /// <summary>
        /// Case is the first extra key, set from caseNum at construction; the setter goes through
        /// SetKey.
        /// </summary>
        public int Case { get { return Keys[0]; } set { SetKey(0, value); } }
        public static PathRegScheldue Create(int modeling, int caseNum, IxnotecModel parent) { return new PathRegScheldue(modeling, caseNum, parent); }
        public static PathRegScheldue Create() { return new PathRegScheldue(1, 1, null); }
    }

    // @R01-SMESH-case (R + discretization number): N lx ly lz rx ry rz u v w
    public class SMeshItem : IObjectBase
    {
        public double PointL_X { get; set; }
        public double PointL_Y { get; set; }
        public double PointL_Z { get; set; }
        public double PointR_X { get; set; }
        public double PointR_Y { get; set; }
        public double PointR_Z { get; set; }
        public int U { get; set; }
        public int V { get; set; }
        public int W { get; set; }
        /// <summary>
        /// U, V and W start at 1 for items built in code.
        /// </summary>
        protected SMeshItem() { U = V = W = 1; }
        public static SMeshItem Create() { return new SMeshItem(); }
        public override string AsString()
        {
            // Number, the six corner coordinates through FlatRow.F, then U, V and W: ten words,
            // which Parse requires in the same order.
            string r = string.Format("{0} {1} {2} {3} {4} {5} {6} {7} {8} {9} ", Number, FlatRow.F(PointL_X), FlatRow.F(PointL_Y), FlatRow.F(PointL_Z),
                FlatRow.F(PointR_X), FlatRow.F(PointR_Y), FlatRow.F(PointR_Z), U, V, W);
            AppendNameComment(ref r);
            return r.Trim();
        }
        public override bool Parse(string input)
        {
            ParseNameComment(ref input);
            string[] w = FlatRow.Words(input);
            if (w.Length < 10) return false;
            try
            {
                Number = FlatRow.I(w[0]);
                PointL_X = FlatRow.D(w[1]); PointL_Y = FlatRow.D(w[2]); PointL_Z = FlatRow.D(w[3]);
                PointR_X = FlatRow.D(w[4]); PointR_Y = FlatRow.D(w[5]); PointR_Z = FlatRow.D(w[6]);
                U = FlatRow.I(w[7]); V = FlatRow.I(w[8]); W = FlatRow.I(w[9]);
                return true;
            }
            catch (Exception) { return false; }
        }
    }

    public class SMeshScheldue : ModelingScheldue<SMeshItem>
    {
        /// <summary>
        /// The discretization number goes to the base in the modeling slot.
        /// </summary>
        protected SMeshScheldue(int discretNum, int caseNum, IxnotecModel parent) : base('R', "SMESH", discretNum, parent, caseNum) { }
        protected override SMeshItem NewItem(string row) { return SMeshItem.Create(); }
        /// <summary>
        /// DiscretNumber reads and writes the same Modeling value, so changing either changes the
        /// other.
        /// </summary>
        public int DiscretNumber { get { return Modeling; } set { Modeling = value; } }
        public int Case { get { return Keys[0]; } set { SetKey(0, value); } }
        public static SMeshScheldue Create(int discretNum, int caseNum, IxnotecModel parent) { return new SMeshScheldue(discretNum, caseNum, parent); }
        public static SMeshScheldue Create() { return new SMeshScheldue(1, 1, null); }
    }

    // Row of @R01-SVALUE-...: u v w timeRow values... (the number is the row's place)
    public class SValueItem : IObjectBase
    {
        public int UCell { get; set; }
        public int VCell { get; set; }
        public int WCell { get; set; }
        public int Time { get; set; }
        public List<double> Values { get; set; }
        protected SValueItem() { Values = new List<double>(); }
        public static SValueItem Create() { return new SValueItem(); }
        /// <summary>
        /// Number is neither written nor read: the row starts with the three cell indices and the
        /// time row, then the values.
        /// </summary>
        public override string AsString() { return string.Format("{0} {1} {2} {3} {4}", UCell, VCell, WCell, Time, FlatRow.Join(Values)).Trim(); }
        public override bool Parse(string input)
        {
            ParseNameComment(ref input);
            string[] w = FlatRow.Words(input);
            // Four words are required; the values start at index 4 and may be absent.
            if (w.Length < 4) return false;
            try { UCell = FlatRow.I(w[0]); VCell = FlatRow.I(w[1]); WCell = FlatRow.I(w[2]); Time = FlatRow.I(w[3]); Values = FlatRow.Doubles(w, 4); return true; }
            catch (Exception) { return false; }
        }
    }

    // @R01-VTSET: N params...
    public class VTSetItem : ParamsItem
    {
        /// <summary>
        /// Adds no head fields of its own to ParamsItem.
        /// </summary>
        protected VTSetItem() { }
        public static VTSetItem Create() { return new VTSetItem(); }
    }

    public class VTSetScheldue : ModelingScheldue<VTSetItem>
    {
        protected VTSetScheldue(int modeling, IxnotecModel parent) : base('R', "VTSET", modeling, parent) { }
        protected override VTSetItem NewItem(string row) { return VTSetItem.Create(); }
        public static VTSetScheldue Create(int modeling, IxnotecModel parent) { return new VTSetScheldue(modeling, parent); }
        public static VTSetScheldue Create() { return new VTSetScheldue(1, null); }
    }

    // @R01-OVSET-case: N params...
    public class OVSetItem : ParamsItem
    {
        protected OVSetItem() { }
        public static OVSetItem Create() { return new OVSetItem(); }
    }

    public class OVSetScheldue : ModelingScheldue<OVSetItem>
    {
        protected OVSetScheldue(int modeling, int caseNum, IxnotecModel parent) : base('R', "OVSET", modeling, parent, caseNum) { }
        protected override OVSetItem NewItem(string row) { return OVSetItem.Create(); }
        /// <summary>
        /// Case works as in PathRegScheldue, as the first extra key taken from caseNum.
        /// </summary>
        public int Case { get { return Keys[0]; } set { SetKey(0, value); } }
        public static OVSetScheldue Create(int modeling, int caseNum, IxnotecModel parent) { return new OVSetScheldue(modeling, caseNum, parent); }
        public static OVSetScheldue Create() { return new OVSetScheldue(1, 1, null); }
    }

    // @R01-MFDATA-case: N params...
    public class MFDataItem : ParamsItem
    {
        protected MFDataItem() { }
        public static MFDataItem Create() { return new MFDataItem(); }
    }

    public class MFDataScheldue : ModelingScheldue<MFDataItem>
    {
        protected MFDataScheldue(int modeling, int caseNum, IxnotecModel parent) : base('R', "MFDATA", modeling, parent, caseNum) { }
        protected override MFDataItem NewItem(string row) { return MFDataItem.Create(); }
        /// <summary>
        /// Same Case rule as the other per-case blocks.
        /// </summary>
        public int Case { get { return Keys[0]; } set { SetKey(0, value); } }
        public static MFDataScheldue Create(int modeling, int caseNum, IxnotecModel parent) { return new MFDataScheldue(modeling, caseNum, parent); }
        public static MFDataScheldue Create() { return new MFDataScheldue(1, 1, null); }
    }
}
