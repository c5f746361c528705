/*
 * Holds three record types (passage types, points and railings) and a schedule class for each,
 * which turns blocks of lines in a space-separated text format into records and back. Each
 * schedule's Parse reads its block one line at a time, builds an empty record, makes itself that
 * record's Parent, and keeps the record under its Number only when the record's Parse succeeds.
 * AsString goes the other way, writing a header line with the schedule Name and then one line per
 * record in ascending Number order. Points share two static fields, so points that omit Y or Z
 * inherit them from earlier points. Railings join point ids into Revit railing shapes.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Security.Cryptography;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Alviria.Revit.Analysis;
using Alviria.Revit.Utils;

namespace Alviria.Revit.Ixnotec.FlatText
{
    // Passages data structures
    public class PassType : IObjectBase
    {
        // PASSAGES
        int style;
        /// <summary>
        /// Defaults to PTS_ROOM_PASSABLE_BORDER until Parse or Create sets another symbol; in text
        /// it is written and read as its integer value.
        /// </summary>
        PassTypeSymbol type;
        /// <summary>
        /// In the text line these come in the order height, borderWidth, width, which is not the
        /// order declared here; AsString and Parse both use that same order.
        /// </summary>
        double height, width, borderWidth;
        int deck;
        /// <summary>
        /// Holds every value after the seventh token of a line, so its length varies from record to
        /// record.
        /// </summary>
        List<double> parameters;

        protected PassType()
        {
            style = 0;
            type = PassTypeSymbol.PTS_ROOM_PASSABLE_BORDER;
            height = width = borderWidth = 0.0;
            deck = 0;
            parameters = new List<double>();
        }

        /// <summary>
        /// Builds "Number style type height borderWidth width deck p1 p2 ..." using en-US
        /// formatting, so the decimal separator is always a dot, then adds any name and comment and
        /// trims the trailing space. For example, with Number 3, style 1, type 2, height 2.50,
        /// borderWidth 0.12345, width 1, deck 0 and no parameters, the result is "3 1 2 2.5 0.123 1
        /// 0".
        /// </summary>
        public override string AsString()
        {
            string b = null;
            // The "0.###" format rounds to three decimals and drops trailing zeros, so a value
            // that goes through AsString and then Parse can come back slightly different. The ==
            // operator allows for this only on the parameters.
            b = string.Format(CultureInfo.CreateSpecificCulture("en-US"), "{0} {1} {2} {3:0.###} {4:0.###} {5:0.###} {6} ", Number, style, (int)type, height, borderWidth, width, deck);
            foreach (double param in parameters)
            {
                var convert_param_to_string = string.Format(CultureInfo.CreateSpecificCulture("en-US"), "{0:0.###} ", param);
                b = b + convert_param_to_string;
            }

            // Append Name And Comment If Any Exists
            AppendNameComment(ref b);

            GC.KeepAlive(this);
            return b.Trim();
        }

        /// <summary>
        /// Name and comment are removed first, so only numeric tokens are left; tokens may be
        /// separated by spaces or tabs, and runs of separators count as one.
        /// </summary>
        public override bool Parse(string input)
        {
            // Remove Name And Comment Leaving The Main System Line 
            ParseNameComment(ref input);

            // Parse Line
            string[] vals = input.Split(new string[] { " ", "\t" }, StringSplitOptions.RemoveEmptyEntries);
            // At least seven tokens are needed (Number, style, type, height, borderWidth, width,
            // deck); with six or fewer the method returns false and no field changes.
            if (vals.Length > 6)
            {
                try
                {
                    int index = 0;
                    Number = int.Parse(vals[0]); index++;

                    int iStyle = int.Parse(vals[1]);
                    style = iStyle;

                    PassTypeSymbol iType = (PassTypeSymbol)int.Parse(vals[2]);
                    type = iType;

                    double iHeight = double.Parse(vals[3], NumberStyles.Float, CultureInfo.CreateSpecificCulture("en-US"));
                    height = iHeight;

                    double imin = double.Parse(vals[4], NumberStyles.Float, CultureInfo.CreateSpecificCulture("en-US"));
                    borderWidth = imin;

                    double iWidth = double.Parse(vals[5], NumberStyles.Float, CultureInfo.CreateSpecificCulture("en-US"));
                    width = iWidth;

                    int iDeck = int.Parse(vals[6]);
                    deck = iDeck;

                    // Every token from index 7 onward is read as a parameter. Parameters are
                    // appended to the existing list rather than replacing it, so parsing the same
                    // object twice doubles them.
                    index = 7;   // Change To Final PassParams Index

                    int count = vals.Length - index; int i = 0;
                    while (i < count)
                    {
                        double param = double.Parse(vals[index], NumberStyles.Float, CultureInfo.CreateSpecificCulture("en-US"));
                        parameters.Add(param);

                        index++; i++;
                    }

                    GC.KeepAlive(this);
                    return true;
                }
                catch (Exception)
                {
                }
            }
            // Reached when there are too few tokens or any int.Parse or double.Parse throws;
            // fields assigned before the bad token keep their new values.
            return false;
        }

        /// <summary>
        /// Style, type, height, borderWidth and width must match exactly. Parameters must have the
        /// same count and differ by less than 0.001 at each position, so 1.0004 equals 1.0 but
        /// 1.002 does not. Number and deck are not compared.
        /// </summary>
        public static bool operator ==(PassType a, PassType b)
        {
            bool rc = a.style == b.style && a.type == b.type && a.height == b.height && a.borderWidth == b.borderWidth && a.width == b.width;
            // The count check comes first, so the loop below can safely index b.parameters at
            // every position of a.
            if (a.parameters.Count != b.parameters.Count) return false;
            for (int count = 0; count < a.parameters.Count; count++)
            {
                if (rc == true)
                {
                    // Once rc is false it stays false; later parameters are still visited but no
                    // longer compared.
                    if (System.Math.Abs(a.parameters[count] - b.parameters[count]) < 0.001) rc = true; else rc = false;
                }
            }
            return rc;
        }

        public static bool operator !=(PassType a, PassType b)
        {
            return !(a == b);
        }

        //----------------------------------------------------------------------------------------------
        public static PassType Create(int style, PassTypeSymbol type, double height, double borderWidth, double width, int deck, List<double> @params)
        {
            // The given list is stored as the same reference, so later changes to it by the caller
            // show up in this pass type.
            PassType pass_type = Create(style, type, height, borderWidth, width, deck);
            pass_type.parameters = @params;
            return pass_type;
        }
        public static PassType Create(int style, PassTypeSymbol type, double height, double borderWidth, double width, int deck)
        {
            PassType pass_type = new PassType();
            pass_type.style = style;
            pass_type.type = type;
            pass_type.height = height;
            pass_type.borderWidth = borderWidth;
            pass_type.width = width;
            pass_type.deck = deck;
            return pass_type;
        }
        public static PassType Create()
        {
            return new PassType();
        }


        public int Style { get { return style; } set { style = value; } }
        public PassTypeSymbol Type { get { return type; } set { type = value; } }
        public double Height { get { return height; } set { height = value; } }
        public double Width { get { return width; } set { width = value; } }
        public double BorderWidth { get { return borderWidth; } set { borderWidth = value; } }
        public int Deck { get { return deck; } set { deck = value; } }
        public List<double> Params { get { return parameters; } set { parameters = value; } }
    }

    /// <summary>
    /// Owns the passage-type records of a model and reads and writes the block headed by its Name.
    /// </summary>
    public class PassTypeScheldue : IScheldueBase
    {
        /// <summary>
        /// Keyed by each record's Number; being a SortedDictionary makes AsString emit records in
        /// ascending Number order whatever order they were parsed in.
        /// </summary>
        SortedDictionary<int, PassType> items;

        protected PassTypeScheldue(IxnotecModel parent)
            : this()
        {
            Parent = parent;
        }

        protected PassTypeScheldue()
        {
            Name = "@A-PASSTYPE";
            items = new SortedDictionary<int, PassType>();
        }

        public override bool IsEmpty()
        {
            var rc = (items.Count == 0);

            GC.KeepAlive(this);
            return rc;
        }

        /// <summary>
        /// An empty schedule writes nothing, not even its header, so empty sections disappear from
        /// the output. Otherwise the text is, for example, "\r\n@A-PASSTYPE\r\n3 1 2 2.5 0.1 1
        /// 0\r\n": a leading blank line, the header, then one CRLF-ended line per record.
        /// </summary>
        public override string AsString()
        {
            if (items.Count == 0)
            {
                GC.KeepAlive(this);
                return string.Empty;
            }

            var contents = string.Format("\r\n{0}\r\n", Name);

            foreach (KeyValuePair<int, PassType> pair in items)
            {
                var value_str = pair.Value.AsString();
                var s = string.Format("{0}\r\n", value_str);

                contents = contents + s;
            }

            GC.KeepAlive(this);
            return contents;
        }

        /// <summary>
        /// Each line is a candidate record. Lines whose trimmed text starts with "//", and lines
        /// that are empty, are skipped. Lines that fail to parse (a header line, or one with too
        /// few tokens) are silently dropped.
        /// </summary>
        public override bool Parse(string input)
        {
            var reader = new StringReader(input);
            var line = string.Empty;
            line = reader.ReadLine();
            if (line != null)
            {
                do
                {
                    var trimmed_line = line.Trim();
                    if (!(trimmed_line.StartsWith("//") || string.IsNullOrEmpty(line)))
                    {
                        PassType item = PassType.Create();
                        item.Parent = this;

                        if (item.Parse(line.Trim()))
                        {
                            // Dictionary.Add throws ArgumentException when two lines carry the
                            // same Number; this is not caught here, so the exception leaves Parse
                            // partway through with the earlier records already added.
                            items.Add(item.Number, item);
                        }
                    }

                    line = reader.ReadLine();
                }
                while (line != null);
            }

            GC.KeepAlive(this);
            // Returns true even when every line was skipped or rejected; callers learn what was
            // read only through Items.
            return true;
        }

        //----------------------------------------------------------------------------------------------
        public static PassTypeScheldue Create(IxnotecModel parent)
        {
            return new PassTypeScheldue(parent);
        }
        public static PassTypeScheldue Create()
        {
            return new PassTypeScheldue();
        }


        public SortedDictionary<int, PassType> Items { get { return items; } set { items = value; } }
    }

    // Points data structures
    public partial class Point : IObjectBase
    {
        // GLOBAL COORDINATES
        public static double GLOBAL_Y = 0.0;
        /// <summary>
        /// Shared by all points. When a point line gives Y or Z, Parse records it here, and later
        /// lines that omit those values reuse it. The result therefore depends on the order lines
        /// are parsed in, and on any earlier parse in the same process, because nothing here resets
        /// these fields.
        /// </summary>
        public static double GLOBAL_Z = 0.0;

        double coordX, coordZ, coordY;

        /// <summary>
        /// Arguments pass through UnitConverter.Meters before being stored, so X, Y and Z hold
        /// metres. ToRevitObject turns them back into Revit internal units.
        /// </summary>
        protected Point(double x, double y, double z)
        {
            coordX = UnitConverter.Meters(x);
            coordY = UnitConverter.Meters(y);
            coordZ = UnitConverter.Meters(z);

            GC.KeepAlive(this);
        }

        protected Point()
            : this(0.0, 0.0, 0.0)
        {
        }

        /// <summary>
        /// Builds a new Revit XYZ on each call by converting each stored metre value to internal
        /// units.
        /// </summary>
        public virtual XYZ ToRevitObject()
        {
            var point = new XYZ(UnitConverter.ToInternalFromMeters(coordX), UnitConverter.ToInternalFromMeters(coordY), UnitConverter.ToInternalFromMeters(coordZ));

            GC.KeepAlive(this);
            return point;
        }

        /// <summary>
        /// Writes "Number x y z" with en-US formatting, rounded to three decimals; Z is always
        /// written even when the line it came from left Z out.
        /// </summary>
        public override string AsString()
        {
            var result = string.Format(CultureInfo.CreateSpecificCulture("en-US"), "{0} {1:0.###} {2:0.###} {3:0.###} ", Number, coordX, coordY, coordZ);

            // Append Name And Comment If Any Exists
            AppendNameComment(ref result);

            GC.KeepAlive(this);
            return result.Trim();
        }

        /// <summary>
        /// The number of tokens picks the form: four tokens give Number, X, Y and Z; three give
        /// Number, X and Y; two give Number and X. Any other count, or a token that fails to parse,
        /// returns false.
        /// </summary>
        public override bool Parse(string input)
        {
            // Remove Name And Comment Leaving The Main System Line 
            ParseNameComment(ref input);

            // Parse Line
            string[] vals = input.Split(new string[] { " ", "\t" }, StringSplitOptions.RemoveEmptyEntries);
            int count = vals.Length;
            try
            {
                if (count == 4)
                {
                    Number = int.Parse(vals[0]);

                    coordX = double.Parse(vals[1], NumberStyles.Float, CultureInfo.CreateSpecificCulture("en-US"));
                    coordY = double.Parse(vals[2], NumberStyles.Float, CultureInfo.CreateSpecificCulture("en-US"));
                    coordZ = double.Parse(vals[3], NumberStyles.Float, CultureInfo.CreateSpecificCulture("en-US"));

                    // The full form updates both shared coordinates, so later short lines inherit
                    // this point's Y and Z.
                    double y = coordY; GLOBAL_Y = y;
                    double z = coordZ; GLOBAL_Z = z;

                    return true;
                }

                if (count == 3)
                {
                    Number = int.Parse(vals[0]);

                    coordX = double.Parse(vals[1], NumberStyles.Float, CultureInfo.CreateSpecificCulture("en-US"));
                    coordY = double.Parse(vals[2], NumberStyles.Float, CultureInfo.CreateSpecificCulture("en-US"));
                    // Z comes from the last point that gave one, or 0.0 if none has yet. Y from
                    // this line becomes the new shared Y.
                    coordZ = GLOBAL_Z;

                    double y = this.coordY; GLOBAL_Y = y;

                    return true;
                }

                if (count == 2)
                {
                    Number = int.Parse(vals[0]);
                    coordX = double.Parse(vals[1], NumberStyles.Float, CultureInfo.CreateSpecificCulture("en-US"));
                    // For example, after "1 0 5 2" the line "2 4" gives point 2 the coordinates
                    // (4, 5, 2).
                    coordY = GLOBAL_Y;
                    coordZ = GLOBAL_Z;

                    return true;
                }
            }
            catch (Exception)
            {
            }

            return false;
        }

        //----------------------------------------------------------------------------------------------
        public static Point Create(double x, double y, double z)
        {
            return new Point(x, y, z);
        }
        public static Point Create(XYZ xyz)
        {
            return new Point(xyz);
        }
        public static Point Create()
        {
            return new Point(0.0, 0.0, 0.0);
        }


        public double X { get { return coordX; } set { coordX = value; } }
        public double Y { get { return coordY; } set { coordY = value; } }
        public double Z { get { return coordZ; } set { coordZ = value; } }
    }

    /// <summary>
    /// Points schedule. It works line for line like the passage-type schedule, under its own
    /// header, and Railing.ToRevitObject looks up its Items by point Number.
    /// </summary>
    public class PointsScheldue : IScheldueBase
    {
        SortedDictionary<int, Point> items;

        protected PointsScheldue(IxnotecModel parent)
            : this()
        {
            Parent = parent;
        }

        protected PointsScheldue()
        {
            Name = "@A-POINT";
            items = new SortedDictionary<int, Point>();
        }

        public override bool IsEmpty()
        {
            var rc = (items.Count == 0);

            GC.KeepAlive(this);
            return rc;
        }

        public override string AsString()
        {
            if (items.Count == 0)
            {
                GC.KeepAlive(this);
                return string.Empty;
            }

            var contents = string.Format("\r\n{0}\r\n", Name);

            foreach (KeyValuePair<int, Point> pair in items)
            {
                var value_str = pair.Value.AsString();
                var s = string.Format("{0}\r\n", value_str);

                contents = contents + s;
            }

            GC.KeepAlive(this);
            return contents;
        }

        public override bool Parse(string input)
        {
            var reader = new StringReader(input);
            var line = string.Empty;
            line = reader.ReadLine();
            if (line != null)
            {
                do
                {
                    var trimmed_line = line.Trim();
                    if (!(trimmed_line.StartsWith("//") || string.IsNullOrEmpty(line)))
                    {
                        Point item = Point.Create();
                        item.Parent = this;

                        if (item.Parse(line.Trim()))
                        {
                            items.Add(item.Number, item);
                        }
                    }

                    line = reader.ReadLine();
                }
                while (line != null);
            }

            GC.KeepAlive(this);
            return true;
        }

        //----------------------------------------------------------------------------------------------
        public static PointsScheldue Create(IxnotecModel parent)
        {
            return new PointsScheldue(parent);
        }
        public static PointsScheldue Create()
        {
            return new PointsScheldue();
        }


        public SortedDictionary<int, Point> Items { get { return items; } set { items = value; } }
    }

    // Railings data structures
    public class Railing : IObjectBase
    {
        /// <summary>
        /// Number of the border type whose Height sets the railing height; -1 until Parse or Create
        /// assigns one.
        /// </summary>
        int borderTypeIndex;
        /// <summary>
        /// Point Numbers in path order; each adjacent pair is one straight railing segment.
        /// </summary>
        List<int> pointIds;

        protected Railing()
        {
            borderTypeIndex = -1;
            pointIds = new List<int>();
        }

        public override LinkObjectType GetLinkObjectType()
        {
            return LinkObjectType.LOT_RAILING;
        }
        /// <summary>
        /// Does work only when Parent is a RailingScheldue whose own Parent is an IxnotecModel;
        /// otherwise nothing is created. Any shapes it creates are registered with owner and its
        /// railings group, and the method always returns null.
        /// </summary>
        public virtual DirectShape ToRevitObject(FireAnalyticalModel owner)
        {
            if (typeof(RailingScheldue).IsInstanceOfType(Parent))
            {
                var scheldue = (RailingScheldue)Parent;
                if (typeof(IxnotecModel).IsInstanceOfType(scheldue.Parent))
                {
                    var model = scheldue.Parent;
                    var points = model.Points.Items;
                    var group = owner.GetGroupByType(AnalyticalModelElementReferenceGroup.GroupType.Railings);
                    // With no point ids nothing is built and the railings group is not updated.
                    if (pointIds.Count > 0)
                    {
                        // Both this lookup and the point lookups below use dictionary indexers, so
                        // a border type or point Number that is missing throws
                        // KeyNotFoundException.
                        var border = model.BorderTypes.Items[borderTypeIndex];
                        var lines = new List<Line>();
                        // The loop runs Count - 1 times. Ids [4, 7, 9] give segments 4–7 and 7–9,
                        // and a single id gives no segments.
                        for (int i = 0; i < pointIds.Count - 1; i++)
                        {
                            var a = points[pointIds[i]].ToRevitObject();
                            var b = points[pointIds[i + 1]].ToRevitObject();
                            lines.Add(Line.CreateBound(a, b));
                        }

                        foreach (Line l in lines)
                        {
                            // Each segment becomes its own railing, all with the same border
                            // height converted from metres to internal units; segments that do not
                            // come out valid are skipped without any notice.
                            var obj = new FireAnalyticalRailing(l, UnitConverter.ToInternalFromMeters(border.Height), owner);
                            if (obj.IsValid)
                            {
                                var id = Number.ToString();
                                var type_name = StringConstants.FLAT_TEXT_MODEL_OBJECT_TYPE_RAILING;
                                // The arguments are swapped in the format, so Number 12 gives the
                                // name "(12) " followed by the railing type name.
                                var name = string.Format("({1}) {0}", type_name, id);

                                obj.Representation.Name = name;
                                obj.UpdateEntity();
                                obj.SetComment(Comment);
                                
                                // Each valid segment writes its element id into this railing's
                                // link, by updating an existing link or adding a new one, so the
                                // link refers to one segment element at a time.
                                var link = model.GetLink(this);
                                if (link != null)
                                {
                                    link.ObjectId = obj.Id.IntegerValue;
                                }
                                else
                                {
                                    model.AddLink(this, obj.Id.IntegerValue);
                                }

                                owner.AddObject(obj, group);
                            }
                        }

                        // Runs once after all segments are added, even when none was valid.
                        group.UpdateEntity();
                    }
                }
            }

            GC.KeepAlive(this);
            return null;
        }

        /// <summary>
        /// Writes "Number borderType id1 id2 ..." followed by any name and comment. All values are
        /// integers, so no culture setting is needed.
        /// </summary>
        public override string AsString()
        {
            string b = null;
            b = string.Format("{0} {1} ", Number, borderTypeIndex);
            for (int i = 0; i < pointIds.Count; i++)
            {
                var val = string.Format("{0} ", pointIds[i]);
                b = b + val;
            }

            // Append Name And Comment If Any Exists
            AppendNameComment(ref b);

            GC.KeepAlive(this);
            return b.Trim();
        }

        public override bool Parse(string input)
        {
            // Remove Name And Comment Leaving The Main System Line 
            ParseNameComment(ref input);

            // Parse Line
            string[] vals = input.Split(new string[] { " ", "\t" }, StringSplitOptions.RemoveEmptyEntries);
            // Needs at least three tokens (Number, border type and one point id); shorter lines
            // return false.
            if (vals.Length > 2)
            {
                try
                {
                    int index = 0;
                    Number = int.Parse(vals[0]); index++;

                    int iBorderType = int.Parse(vals[1]);
                    borderTypeIndex = iBorderType;

                    index = 2;  // Change To Next Index

                    // Old ids are cleared so that reparsing replaces the path instead of extending
                    // it. The list is cleared only after Number and border type have been read, so
                    // a bad token before this point leaves the old path in place.
                    pointIds.Clear();
                    while (index < vals.Length)
                    {
                        pointIds.Add(int.Parse(vals[index]));

                        index++;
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

        //----------------------------------------------------------------------------------------------
        public static Railing Create(int bordertype, List<int> points)
        {
            Railing line = new Railing();

            line.borderTypeIndex = bordertype;
            // The caller's list is stored as the same reference, not copied.
            line.pointIds = points;

            return line;
        }
        public static Railing Create()
        {
            return new Railing();
        }


        public int BorderType { get { return borderTypeIndex; } set { borderTypeIndex = value; } }
        public List<int> Points { get { return pointIds; } set { pointIds = value; } }
    }

    /// <summary>
    /// Railing schedule. It follows the same parse and write rules as the other schedules, and
    /// because each Railing's Parent is this object, ToRevitObject can reach the model through it.
    /// </summary>
    public class RailingScheldue : IScheldueBase
    {
        SortedDictionary<int, Railing> items;

        protected RailingScheldue(IxnotecModel parent)
            : this()
        {
            Parent = parent;
        }

        protected RailingScheldue()
        {
            Name = "@A-RAILING";
            items = new SortedDictionary<int, Railing>();
        }

        public override bool IsEmpty()
        {
            var rc = (items.Count == 0);

            GC.KeepAlive(this);
            return rc;
        }

        public override string AsString()
        {
            if (items.Count == 0)
            {
                GC.KeepAlive(this);
                return string.Empty;
            }

            var contents = string.Format("\r\n{0}\r\n", Name);

            foreach (KeyValuePair<int, Railing> pair in items)
            {
                var value_str = pair.Value.AsString();
                var s = string.Format("{0}\r\n", value_str);

                contents = contents + s;
            }

            GC.KeepAlive(this);
            return contents;
        }

        public override bool Parse(string input)
        {
            var reader = new StringReader(input);
            var line = string.Empty;
            line = reader.ReadLine();
            if (line != null)
            {
                do
                {
                    var trimmed_line = line.Trim();
                    if (!(trimmed_line.StartsWith("//") || string.IsNullOrEmpty(line)))
                    {
                        Railing item = Railing.Create();
                        item.Parent = this;

                        if (item.Parse(line.Trim()))
                        {
                            // A duplicate railing Number throws from Add, just as in the other
                            // schedules.
                            items.Add(item.Number, item);
                        }
                    }

                    line = reader.ReadLine();
                }
                while (line != null);
            }

            GC.KeepAlive(this);
            return true;
        }

        //----------------------------------------------------------------------------------------------
        public static RailingScheldue Create(IxnotecModel parent)
        {
            return new RailingScheldue(parent);
        }
        public static RailingScheldue Create()
        {
            return new RailingScheldue();
        }


        public SortedDictionary<int, Railing> Items { get { return items; } set { items = value; } }
    }
}
