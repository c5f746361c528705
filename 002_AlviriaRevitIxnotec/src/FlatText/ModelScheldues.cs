/*
 * Defines the row types of the model's item blocks and the blocks that hold them, plus whole-text
 * and image blocks. The IObjectBase item classes write themselves as one row of space-separated
 * words with AsString. They read such a row back with Parse, which returns false when the row has
 * too few words or a word fails to convert. ParamsItem-based items only supply their head words
 * through Head and ReadHead. Each ItemScheldue subclass passes its block name to the base and
 * returns a fresh item from NewItem; only the titul block looks at the row to choose the item
 * class. TextScheldue and AImgScheldue hold a whole block as text or bytes, rebuild Name through
 * UpdateName whenever a name field changes, write nothing when empty, and can read their number
 * back from a block name.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;

namespace Alviria.Revit.Ixnotec.FlatText
{
    // @A-WAYOUT: N pass
    public class Wayout : IObjectBase
    {
        public int Pass { get; set; }
        protected Wayout() { }
        public static Wayout Create() { return new Wayout(); }
        /// <summary>
        /// Writes "Number Pass " and lets AppendNameComment add to it, then trims, so with nothing
        /// appended the trailing space goes: Number 3 and Pass 2 give "3 2".
        /// </summary>
        public override string AsString() { string r = string.Format("{0} {1} ", Number, Pass); AppendNameComment(ref r); return r.Trim(); }
        public override bool Parse(string input)
        {
            // ParseNameComment runs first and can change input through ref, so the two-word check
            // below counts only the words it leaves.
            ParseNameComment(ref input);
            string[] w = FlatRow.Words(input);
            if (w.Length < 2) return false;
            // Any exception while converting a word makes Parse return false; a Number assigned
            // before the failing word keeps its new value.
            try { Number = FlatRow.I(w[0]); Pass = FlatRow.I(w[1]); return true; }
            catch (Exception) { return false; }
        }
    }

    public class WayoutScheldue : ItemScheldue<Wayout>
    {
        protected WayoutScheldue(IxnotecModel parent) : base("@A-WAYOUT", parent) { }
        /// <summary>
        /// The row text is ignored; every row of this block gets a new blank Wayout.
        /// </summary>
        protected override Wayout NewItem(string row) { return Wayout.Create(); }
        public static WayoutScheldue Create(IxnotecModel parent) { return new WayoutScheldue(parent); }
        /// <summary>
        /// The parameterless Create builds a block with no parent model; the other blocks below
        /// follow the same pattern.
        /// </summary>
        public static WayoutScheldue Create() { return new WayoutScheldue(null); }
    }

    // @A-STAIRTYPE: N style type border paramsType params (a run: the riser or tread size)
    public class StairType : ParamsItem
    {
        public int Style { get; set; }
        public StairTypeSymbol Type { get; set; }
        public int BorderType { get; set; }
        public StairRunParamsType ParamsType { get; set; }
        /// <summary>
        /// A new stair type starts as a landing; only the run factories below switch Type to
        /// STS_RUN.
        /// </summary>
        protected StairType() { Type = StairTypeSymbol.STS_LANDING; }
        public static StairType Create() { return new StairType(); }
        /// <summary>
        /// Builds a run whose single parameter is the given size; ParamsType records whether that
        /// size is a riser size or a tread size.
        /// </summary>
        private static StairType CreateRun(int style, int borderType, StairRunParamsType type, double size)
        {
            var r = new StairType { Style = style, Type = StairTypeSymbol.STS_RUN, BorderType = borderType, ParamsType = type };
            r.Params.Add(size);
            return r;
        }
        public static StairType CreateRunWithRiserSize(int style, int borderType, double size) { return CreateRun(style, borderType, StairRunParamsType.SRPT_RISER_SIZE, size); }
        public static StairType CreateRunWithTreadSize(int style, int borderType, double size) { return CreateRun(style, borderType, StairRunParamsType.SRPT_TREAD_SIZE, size); }
        /// <summary>
        /// Writes Number, Style, Type, BorderType and ParamsType, the enums as integers, in the
        /// same order ReadHead reads them back.
        /// </summary>
        protected override string Head() { return string.Format("{0} {1} {2} {3} {4}", Number, Style, (int)Type, BorderType, (int)ParamsType); }
        protected override int ReadHead(string[] w)
        {
            // Indexes w[0] to w[4] directly, so it relies on the row having at least five words;
            // it returns 5, the count of words it used.
            Number = FlatRow.I(w[0]); Style = FlatRow.I(w[1]); Type = (StairTypeSymbol)FlatRow.I(w[2]); BorderType = FlatRow.I(w[3]);
            ParamsType = (StairRunParamsType)FlatRow.I(w[4]);
            return 5;
        }
        /// <summary>
        /// Equality is by content: Number is not compared, so two rows with different numbers but
        /// the same style, type, border, params type and params are equal.
        /// </summary>
        public static bool operator ==(StairType a, StairType b)
        {
            // The reference check covers two nulls and the same instance; after it, one null alone
            // makes the pair unequal.
            if (ReferenceEquals(a, b)) return true;
            if (ReferenceEquals(a, null) || ReferenceEquals(b, null)) return false;
            // Params must match element by element in order, so the same sizes in another order
            // are not equal.
            return a.Style == b.Style && a.Type == b.Type && a.BorderType == b.BorderType && a.ParamsType == b.ParamsType && a.Params.SequenceEqual(b.Params);
        }
        public static bool operator !=(StairType a, StairType b) { return !(a == b); }
        /// <summary>
        /// Defers to the operator, so Equals follows the same content rule and is false for null or
        /// for an object of another type.
        /// </summary>
        public override bool Equals(object obj) { return obj is StairType && this == (StairType)obj; }
        /// <summary>
        /// Uses only fields that equality also compares, so equal types hash alike; Params and
        /// ParamsType are left out. With Style 2, Type value 1 and BorderType 3 the hash is 2^1^3 =
        /// 0.
        /// </summary>
        public override int GetHashCode() { return Style ^ (int)Type ^ BorderType; }
    }

    public class StairTypeScheldue : ItemScheldue<StairType>
    {
        protected StairTypeScheldue(IxnotecModel parent) : base("@A-STAIRTYPE", parent) { }
        protected override StairType NewItem(string row) { return StairType.Create(); }
        public static StairTypeScheldue Create(IxnotecModel parent) { return new StairTypeScheldue(parent); }
        public static StairTypeScheldue Create() { return new StairTypeScheldue(null); }
    }

    public class StairScheldue : ItemScheldue<Stair>
    {
        protected StairScheldue(IxnotecModel parent) : base("@A-STAIR", parent) { }
        protected override Stair NewItem(string row) { return Stair.Create(); }
        public static StairScheldue Create(IxnotecModel parent) { return new StairScheldue(parent); }
        public static StairScheldue Create() { return new StairScheldue(null); }
    }

    // @A-TENTYPE: N population netto brutto group
    public class TenTypeItem : IObjectBase
    {
        public int Population { get; set; }
        public double Netto { get; set; }
        public double Brutto { get; set; }
        public int GroupNum { get; set; }
        /// <summary>
        /// GroupNum starts at 1, so a type built in code without a group still writes a group
        /// number of 1.
        /// </summary>
        protected TenTypeItem() { GroupNum = 1; }
        public static TenTypeItem Create() { return new TenTypeItem(); }
        public override string AsString()
        {
            // Five words: Number, Population, Netto, Brutto and GroupNum; Netto and Brutto go
            // through FlatRow.F, and the integers are written as they are.
            string r = string.Format("{0} {1} {2} {3} {4} ", Number, Population, FlatRow.F(Netto), FlatRow.F(Brutto), GroupNum);
            AppendNameComment(ref r);
            return r.Trim();
        }
        public override bool Parse(string input)
        {
            ParseNameComment(ref input);
            string[] w = FlatRow.Words(input);
            // All five words are required, so a row without the group number is rejected rather
            // than keeping the default of 1.
            if (w.Length < 5) return false;
            try
            {
                Number = FlatRow.I(w[0]); Population = FlatRow.I(w[1]); Netto = FlatRow.D(w[2]); Brutto = FlatRow.D(w[3]); GroupNum = FlatRow.I(w[4]);
                return true;
            }
            catch (Exception) { return false; }
        }
    }

    public class TenTypeScheldue : ItemScheldue<TenTypeItem>
    {
        protected TenTypeScheldue(IxnotecModel parent) : base("@A-TENTYPE", parent) { }
        protected override TenTypeItem NewItem(string row) { return TenTypeItem.Create(); }
        public static TenTypeScheldue Create(IxnotecModel parent) { return new TenTypeScheldue(parent); }
        public static TenTypeScheldue Create() { return new TenTypeScheldue(null); }
    }

    // @A-TENANTS: N tentype casesCount cases... comps...
    public class TenantItem : IObjectBase
    {
        public int TenTypeNum { get; set; }
        public List<int> CaseNums { get; set; }
        public List<int> CompNums { get; set; }
        /// <summary>
        /// Both lists start empty so AsString works on a fresh item.
        /// </summary>
        protected TenantItem() { CaseNums = new List<int>(); CompNums = new List<int>(); }
        public static TenantItem Create() { return new TenantItem(); }
        public override string AsString()
        {
            // Only the case count is written, not the comp count: Number 7, TenTypeNum 2, CaseNums
            // [10, 11] and CompNums [5] give "7 2 2 10 11 5", and Parse uses that third word to
            // find where the comps begin.
            string r = string.Format("{0} {1} {2} ", Number, TenTypeNum, CaseNums.Count);
            foreach (int v in CaseNums.Concat(CompNums)) r += v + " ";
            AppendNameComment(ref r);
            return r.Trim();
        }
        public override bool Parse(string input)
        {
            ParseNameComment(ref input);
            string[] w = FlatRow.Words(input);
            if (w.Length < 3) return false;
            try
            {
                Number = FlatRow.I(w[0]); TenTypeNum = FlatRow.I(w[1]);
                // n is the case count from the third word; cases are read from index 3 and comps
                // from index 3 + n to the end, so in "7 2 2 10 11 5" the comps start at index 5.
                int n = FlatRow.I(w[2]);
                CaseNums = FlatRow.Ints(w, 3, n);
                CompNums = FlatRow.Ints(w, 3 + n, int.MaxValue);
                return true;
            }
            catch (Exception) { return false; }
        }
    }

    // @A-OUTCASE: N wayouts...
    public class OutCaseItem : IObjectBase
    {
        public List<int> Wayouts { get; set; }
        /// <summary>
        /// Starts with an empty list, so a row with only its number writes just that number.
        /// </summary>
        protected OutCaseItem() { Wayouts = new List<int>(); }
        public static OutCaseItem Create() { return new OutCaseItem(); }
        public override string AsString() { string r = Number + " " + FlatRow.Join(Wayouts) + " "; AppendNameComment(ref r); return r.Trim(); }
        public override bool Parse(string input)
        {
            ParseNameComment(ref input);
            string[] w = FlatRow.Words(input);
            // One word is enough: the number alone is a valid row with no wayouts.
            if (w.Length < 1) return false;
            // Every word after the number is taken as a wayout.
            try { Number = FlatRow.I(w[0]); Wayouts = FlatRow.Ints(w, 1, int.MaxValue); return true; }
            catch (Exception) { return false; }
        }
    }

    public class OutCaseScheldue : ItemScheldue<OutCaseItem>
    {
        protected OutCaseScheldue(IxnotecModel parent) : base("@A-OUTCASE", parent) { }
        protected override OutCaseItem NewItem(string row) { return OutCaseItem.Create(); }
        public static OutCaseScheldue Create(IxnotecModel parent) { return new OutCaseScheldue(parent); }
        public static OutCaseScheldue Create() { return new OutCaseScheldue(null); }
    }

    // @A-MFCASE: N params...
    public class MFCaseItem : ParamsItem
    {
        protected MFCaseItem() { }
        public static MFCaseItem Create() { return new MFCaseItem(); }
    }

    public class MFCaseScheldue : ItemScheldue<MFCaseItem>
    {
        protected MFCaseScheldue(IxnotecModel parent) : base("@A-MFCASE", parent) { }
        protected override MFCaseItem NewItem(string row) { return MFCaseItem.Create(); }
        public static MFCaseScheldue Create(IxnotecModel parent) { return new MFCaseScheldue(parent); }
        public static MFCaseScheldue Create() { return new MFCaseScheldue(null); }
    }

    // @A-TCASE: N params...
    public class TCaseItem : ParamsItem
    {
        /// <summary>
        /// Like MFCaseItem, adds nothing to ParamsItem; only the block name differs.
        /// </summary>
        protected TCaseItem() { }
        public static TCaseItem Create() { return new TCaseItem(); }
    }

    public class TCaseScheldue : ItemScheldue<TCaseItem>
    {
        protected TCaseScheldue(IxnotecModel parent) : base("@A-TCASE", parent) { }
        protected override TCaseItem NewItem(string row) { return TCaseItem.Create(); }
        public static TCaseScheldue Create(IxnotecModel parent) { return new TCaseScheldue(parent); }
        public static TCaseScheldue Create() { return new TCaseScheldue(null); }
    }

    // @Q-SIM: N type solver params...
    public class SSimItem : ParamsItem
    {
        public int Type { get; set; }
        public int Solver { get; set; }
        protected SSimItem() { }
        public static SSimItem Create() { return new SSimItem(); }
        /// <summary>
        /// Three head words, Number, Type and Solver, which ReadHead reads in the same order before
        /// returning 3.
        /// </summary>
        protected override string Head() { return string.Format("{0} {1} {2}", Number, Type, Solver); }
        protected override int ReadHead(string[] w) { Number = FlatRow.I(w[0]); Type = FlatRow.I(w[1]); Solver = FlatRow.I(w[2]); return 3; }
    }

    public class SSimScheldue : ItemScheldue<SSimItem>
    {
        protected SSimScheldue(IxnotecModel parent) : base("@Q-SIM", parent) { }
        protected override SSimItem NewItem(string row) { return SSimItem.Create(); }
        public static SSimScheldue Create(IxnotecModel parent) { return new SSimScheldue(parent); }
        public static SSimScheldue Create() { return new SSimScheldue(null); }
    }

    // @P-PROC: N type params...
    public class ProcItem : ParamsItem
    {
        public int Type { get; set; }
        protected ProcItem() { }
        public static ProcItem Create() { return new ProcItem(); }
        /// <summary>
        /// Two head words here, Number and Type, so ReadHead returns 2.
        /// </summary>
        protected override string Head() { return string.Format("{0} {1}", Number, Type); }
        protected override int ReadHead(string[] w) { Number = FlatRow.I(w[0]); Type = FlatRow.I(w[1]); return 2; }
    }

    public class ProcScheldue : ItemScheldue<ProcItem>
    {
        protected ProcScheldue(IxnotecModel parent) : base("@P-PROC", parent) { }
        protected override ProcItem NewItem(string row) { return ProcItem.Create(); }
        public static ProcScheldue Create(IxnotecModel parent) { return new ProcScheldue(parent); }
        public static ProcScheldue Create() { return new ProcScheldue(null); }
    }

    // @A-IMGSET (data type 0) or @D01-IMGSET, @R01-IMGSET, @J01-IMGSET: N type tag part media paramsType params...
    public class ImgSetItem : ParamsItem
    {
        public int Type { get; set; }
        public int Tag { get; set; }
        public int PartNumber { get; set; }
        public int MediaType { get; set; }
        public int ParamsType { get; set; }
        /// <summary>
        /// MediaType starts at 1 for items built in code.
        /// </summary>
        protected ImgSetItem() { MediaType = 1; }
        public static ImgSetItem Create() { return new ImgSetItem(); }
        /// <summary>
        /// Six head words in the order ReadHead reads them; ReadHead returns 6.
        /// </summary>
        protected override string Head() { return string.Format("{0} {1} {2} {3} {4} {5}", Number, Type, Tag, PartNumber, MediaType, ParamsType); }
        protected override int ReadHead(string[] w)
        {
            Number = FlatRow.I(w[0]); Type = FlatRow.I(w[1]); Tag = FlatRow.I(w[2]);
            PartNumber = FlatRow.I(w[3]); MediaType = FlatRow.I(w[4]); ParamsType = FlatRow.I(w[5]);
            return 6;
        }
    }

    public class ImgSetScheldue : ItemScheldue<ImgSetItem>
    {
        /// <summary>
        /// _dataType and _mdl make up the block name; the constructor and both setters below call
        /// UpdateName, so Name is rebuilt whenever either changes through them.
        /// </summary>
        private int _dataType;
        private int _mdl = 1;
        /// <summary>
        /// The base gets a null name, which UpdateName replaces at once from the data type.
        /// </summary>
        protected ImgSetScheldue(int dataType, IxnotecModel parent) : base(null, parent) { _dataType = dataType; UpdateName(); }
        private void UpdateName() { Name = _dataType == 0 ? "@A-IMGSET" : string.Format("@{0}{1:00}-IMGSET", "ADRJ"[_dataType], _mdl); }
        protected override ImgSetItem NewItem(string row) { return ImgSetItem.Create(); }
        public int DataType { get { return _dataType; } set { _dataType = value; UpdateName(); } }
        public int Modeling { get { return _mdl; } set { _mdl = value; UpdateName(); } }
        public static ImgSetScheldue Create(IxnotecModel parent) { return new ImgSetScheldue(0, parent); }
        public static ImgSetScheldue Create(int dataType, IxnotecModel parent) { return new ImgSetScheldue(dataType, parent); }
        public static ImgSetScheldue Create() { return new ImgSetScheldue(0, null); }
    }

    // @A-TMACRO: N variable value...
    public class TMacroItem : IObjectBase
    {
        public string VariableName { get; set; }
        public string VariableValue { get; set; }
        protected TMacroItem() { VariableName = string.Empty; VariableValue = string.Empty; }
        public static TMacroItem Create() { return new TMacroItem(); }
        public static TMacroItem Create(string name, string value) { return new TMacroItem { VariableName = name, VariableValue = value }; }
        public override string AsString() { string r = string.Format("{0} {1} {2} ", Number, VariableName, VariableValue); AppendNameComment(ref r); return r.Trim(); }
        public override bool Parse(string input)
        {
            ParseNameComment(ref input);
            string[] w = FlatRow.Words(input);
            if (w.Length < 2) return false;
            // The second word is the variable name, and every later word is joined back with
            // single spaces as the value, so a value of several words returns as one string; with
            // exactly two words the value is empty.
            try { Number = FlatRow.I(w[0]); VariableName = w[1]; VariableValue = string.Join(" ", w.Skip(2)); return true; }
            catch (Exception) { return false; }
        }
    }

    public class TMacroScheldue : ItemScheldue<TMacroItem>
    {
        protected TMacroScheldue(IxnotecModel parent) : base("@A-TMACRO", parent) { }
        protected override TMacroItem NewItem(string row) { return TMacroItem.Create(); }
        public static TMacroScheldue Create(IxnotecModel parent) { return new TMacroScheldue(parent); }
        public static TMacroScheldue Create() { return new TMacroScheldue(null); }
    }

    // @A-TAG: N "name" comment
    public class TagItem : ParamsItem
    {
        protected TagItem() { }
        public static TagItem Create() { return new TagItem(); }
    }

    public class TagScheldue : ItemScheldue<TagItem>
    {
        protected TagScheldue(IxnotecModel parent) : base("@A-TAG", parent) { }
        protected override TagItem NewItem(string row) { return TagItem.Create(); }
        public static TagScheldue Create(IxnotecModel parent) { return new TagScheldue(parent); }
        public static TagScheldue Create() { return new TagScheldue(null); }
    }

    // @A-TITUL: rows of id, name and version items, told apart by their first number (the item type)
    public class TitulScheldue : ItemScheldue<TitulItem>
    {
        protected TitulScheldue(IxnotecModel parent) : base("@A-TITUL", parent) { }
        /// <summary>
        /// Unlike the other blocks, here the row decides the item class: its first word is the
        /// titul item type.
        /// </summary>
        protected override TitulItem NewItem(string row)
        {
            int type;
            string[] w = FlatRow.Words(row);
            // An empty row, or a first word that is not an integer, yields null instead of an
            // item.
            if (w.Length == 0 || !int.TryParse(w[0], out type)) return null;
            switch ((TitulItemType)type)
            {
                case TitulItemType.FT_TTT_ID: return IdTitulItem.Create();
                case TitulItemType.FT_TTT_NAME: return NameTitulItem.Create();
                case TitulItemType.FT_TTT_VERSION: return VersionTitulItem.Create();
            }
            // A number that matches none of the three types also yields null.
            return null;
        }
        /// <summary>
        /// The key ignores any number read from the row: each item is numbered one past the current
        /// count and its Number is overwritten to match, so with two items stored the next gets 3.
        /// </summary>
        protected override int KeyOf(TitulItem item) { item.Number = Items.Count + 1; return item.Number; }
        public static TitulScheldue Create(IxnotecModel parent) { return new TitulScheldue(parent); }
        public static TitulScheldue Create() { return new TitulScheldue(null); }
    }

    // Base of a block that holds free text (a template, a document): @P-TEMPLATE-n, @A-DOC-n.
    public abstract class TextScheldue : IScheldueBase
    {
        /// <summary>
        /// _prefix is fixed at construction; _number, starting at 1, is the only part of the name
        /// that changes.
        /// </summary>
        private readonly string _prefix;
        private int _number = 1;
        protected TextScheldue(string prefix, IxnotecModel parent) { _prefix = prefix; Parent = parent; Content = string.Empty; UpdateName(); }
        private void UpdateName() { Name = string.Format("{0}-{1}", _prefix, _number); }
        public int Number { get { return _number; } set { _number = value; UpdateName(); } }
        public string Content { get; set; }
        public override bool IsEmpty() { return string.IsNullOrEmpty(Content); }
        /// <summary>
        /// An empty block writes nothing; otherwise it writes the name line, then the content with
        /// trailing whitespace removed, each wrapped in CRLF.
        /// </summary>
        public override string AsString() { return IsEmpty() ? string.Empty : string.Format("\r\n{0}\r\n{1}\r\n", Name, Content.TrimEnd()); }
        /// <summary>
        /// Stores the whole text, trimmed only at the end, and returns true.
        /// </summary>
        public override bool Parse(string input) { Content = input.TrimEnd(); return true; }
        public virtual bool ParseName(string input)
        {
            // The number is the last dash-separated part and is taken only when there are more
            // than two parts: "@P-TEMPLATE-3" sets 3, while "@P-TEMPLATE" or a non-numeric last
            // part leaves Number unchanged. Returns true in every case.
            string[] parts = input.Split('-');
            int n;
            if (parts.Length > 2 && int.TryParse(parts[parts.Length - 1], out n)) Number = n;
            return true;
        }
    }

    public class TemplateScheldue : TextScheldue
    {
        protected TemplateScheldue(IxnotecModel parent) : base("@P-TEMPLATE", parent) { }
        public static TemplateScheldue Create(IxnotecModel parent) { return new TemplateScheldue(parent); }
        /// <summary>
        /// Parse fills Content from the given text; the number stays at 1.
        /// </summary>
        public static TemplateScheldue Create(string content, IxnotecModel parent) { var r = new TemplateScheldue(parent); r.Parse(content); return r; }
    }

    public class DocScheldue : TextScheldue
    {
        protected DocScheldue(IxnotecModel parent) : base("@A-DOC", parent) { }
        public static DocScheldue Create(IxnotecModel parent) { return new DocScheldue(parent); }
        /// <summary>
        /// Sets the number, which renames the block, then stores the content; Parse does not touch
        /// the number.
        /// </summary>
        public static DocScheldue Create(int number, string content, IxnotecModel parent) { var r = new DocScheldue(parent); r.Number = number; r.Parse(content); return r; }
    }

    // An image: @A-IMG-n-FMT (data type 0) or @D01-IMG-n-FMT ...; the content is written as base64 rows.
    public class AImgScheldue : IScheldueBase
    {
        /// <summary>
        /// These fields build the block name; every setter below calls UpdateName, while ParseName
        /// sets the fields directly and calls UpdateName once at the end.
        /// </summary>
        private int _dataType, _mdl = 1, _number = 1;
        private AImgFormat _format = AImgFormat.PNG;
        protected AImgScheldue(IxnotecModel parent) { Parent = parent; Content = new byte[0]; UpdateName(); }
        private void UpdateName()
        {
            // Data type 0 writes only "@A" and leaves out the modeling; other data types take the
            // letter at that index of "ADRJ" plus two digits, so data type 1, modeling 1, number 2
            // and PNG give "@D01-IMG-2-PNG".
            string head = _dataType == 0 ? "@A" : string.Format("@{0}{1:00}", "ADRJ"[_dataType], _mdl);
            Name = string.Format("{0}-IMG-{1}-{2}", head, _number, _format);
        }
        public int DataType { get { return _dataType; } set { _dataType = value; UpdateName(); } }
        public int Modeling { get { return _mdl; } set { _mdl = value; UpdateName(); } }
        public int Number { get { return _number; } set { _number = value; UpdateName(); } }
        public AImgFormat Format { get { return _format; } set { _format = value; UpdateName(); } }
        public byte[] Content { get; set; }
        public string GetDataFilename() { return string.Format("{0}.{1}", Name.Substring(1), _format.ToString().ToLower()); }
        /// <summary>
        /// Null content also counts as empty, so AsString writes nothing for it.
        /// </summary>
        public override bool IsEmpty() { return Content == null || Content.Length == 0; }
        public override string AsString()
        {
            if (IsEmpty()) return string.Empty;
            string data = Convert.ToBase64String(Content);
            var sb = new StringBuilder();
            sb.AppendFormat("\r\n{0}\r\n", Name);
            // The base64 text is cut into lines of at most 76 characters; 100 bytes give 136
            // characters, written as one line of 76 and one of 60.
            for (int i = 0; i < data.Length; i += 76)
                sb.AppendFormat("{0}\r\n", data.Substring(i, Math.Min(76, data.Length - i)));
            return sb.ToString();
        }
        public override bool Parse(string input)
        {
            // Blank lines are dropped, each line is trimmed, and lines starting with "//" are
            // skipped before the rest is joined and decoded.
            var rows = input.Split(new[] { '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries).Select(r => r.Trim()).Where(r => !r.StartsWith("//"));
            // Text that is not valid base64 makes Parse return false and leaves Content as it was.
            try { Content = Convert.FromBase64String(string.Concat(rows)); return true; }
            catch (FormatException) { return false; }
        }
        public virtual bool ParseName(string input)
        {
            string[] parts = input.Split('-');
            // The second character of the first part chooses the data type from "adrj", ignoring
            // case; a one-character first part or an unknown letter gives 0.
            int idx = "adrj".IndexOf(char.ToLower(parts[0].Length > 1 ? parts[0][1] : 'a'));
            _dataType = idx < 0 ? 0 : idx;
            // Anything after the first two characters is the modeling number, so "@D01" gives 1;
            // int.Parse throws on a non-number, and neither here nor for the number part below is
            // that caught.
            if (parts[0].Length > 2) _mdl = int.Parse(parts[0].Substring(2));
            // The third part is the image number: "@A-IMG-2-PNG" gives 2.
            if (parts.Length > 2) _number = int.Parse(parts[2]);
            AImgFormat f;
            // The fourth part is matched to AImgFormat ignoring case; an unknown name keeps the
            // current format.
            if (parts.Length > 3 && Enum.TryParse(parts[3], true, out f)) _format = f;
            UpdateName();
            return true;
        }
        public static AImgScheldue Create(IxnotecModel parent) { return new AImgScheldue(parent); }
        /// <summary>
        /// The initializer goes through the Format setter, so the name already shows the given
        /// format.
        /// </summary>
        public static AImgScheldue Create(AImgFormat format, byte[] content, IxnotecModel parent) { return new AImgScheldue(parent) { Format = format, Content = content }; }
    }
}
