/*
 * Reads and writes several sections of a whitespace-separated text format. Each schedule class
 * holds one named section, and each item class holds one line of it. A schedule's Parse splits its
 * text into lines, skips empty lines and lines starting with "//", and hands each remaining line
 * to a fresh item's Parse. It keeps the items that parse in a SortedDictionary keyed by item
 * Number. A schedule's AsString writes a line break, the section name, then every item's AsString
 * on its own line in ascending key order, or nothing when it has no items. Items write and read
 * fractional values with the en-US culture, so the text does not depend on the machine's regional
 * settings.
 */
using System;
using System.Collections.Generic;

using System.IO;




namespace Alviria.Revit.Ixnotec.FlatText
{



/// <summary>
/// One fire case line: number, objects group, the two case numbers, then a trailing list of
/// integers.
/// </summary>
public class FireCaseItem : IObjectBase
{



    /// <summary>
    /// Protected so instances come from the Create factories; the list starts empty so AsString and
    /// Parse can use it without a null check.
    /// </summary>
    protected FireCaseItem() : base() {
        m_lCaseNum = -1;
        m_vCaseNum = 0;
        m_objectsGroup = 0;
        m_fireNums = new List<int>();
    }

    /// <summary>
    /// Builds "Number group lCase vCase n1 n2 …" with a space after each token, lets
    /// AppendNameComment add its part, then Trim drops the outer whitespace. Example: Number 4,
    /// group 2, lCase 1, vCase 3 and list [7, 9] give "4 2 1 3 7 9" before the name part.
    /// </summary>
    public override string AsString( ) {
        string result = null;

        result = string.Format("{0} {1} {2} {3} ", Number , m_objectsGroup , m_lCaseNum , m_vCaseNum );
        foreach ( int fireNum in m_fireNums ) {
            string tmp = string.Format("{0} ", fireNum);
            result += tmp;
        }




        AppendNameComment( ref result );
        string temp = result.Trim();

        // GC.KeepAlive only keeps this instance reachable up to this call; it does not affect the
        // returned text.
        GC.KeepAlive(this);
        return temp;
    }

    /// <summary>
    /// ParseNameComment gets the raw line by ref before the split, so it can change what is
    /// tokenized. Tokens are split on spaces and tabs with empties removed. Five tokens are
    /// required, so a line needs at least one list value to be accepted.
    /// </summary>
    public override bool Parse( string input ) {
        ParseNameComment( ref input );

        int state;
        var words = input.Split(new[] { " ", "\t" }, StringSplitOptions.RemoveEmptyEntries);
        if (words.Length >= 5) {
            // A token that is not a valid Int32 throws into the empty catch and the method returns
            // false; fields assigned before the bad token keep their new values.
            try {
                state = 0;
                Number = Int32.Parse(words[0]);

                state = 1;
                m_objectsGroup = Int32.Parse(words[1]);

                state = 2;
                m_lCaseNum = Int32.Parse(words[2]);

                state = 3;
                m_vCaseNum = Int32.Parse(words[3]);

                // state doubles as the token index: tokens 0 to 3 fill the fixed fields and every
                // token from 4 on is appended. The list is cleared first, so a second Parse
                // replaces its contents rather than extending them.
                state = 4;
                m_fireNums.Clear();
                while (state < words.Length) {
                    int fireNum;

                    fireNum = Int32.Parse(words[state]);
                    m_fireNums.Add(fireNum);
                    ++state;
                }

                GC.KeepAlive(this);
                return true;
            }
            catch (Exception) { }
        }

        return false;
    }



    /// <summary>
    /// Keeps the caller's list by reference, so later changes to that list show up in this item;
    /// Number is not set here.
    /// </summary>
    public static FireCaseItem Create( int lCase, int vCase, int objectsGroup, List<int> burnNums ) {
        var item = new FireCaseItem( );


        item.m_objectsGroup = objectsGroup;
        item.m_lCaseNum = lCase;
        item.m_vCaseNum = vCase;
        item.m_fireNums = burnNums;


        return item;
    }

    public static FireCaseItem Create( ) {
        return new FireCaseItem();
    }

    public int LCaseNum {
        get { return m_lCaseNum; }
        set { m_lCaseNum = value;}
    }

    public int ObjectsGroup {
        get { return m_objectsGroup; }
        set { m_objectsGroup = value;}
    }

    public int VCaseNum {
        get { return m_vCaseNum; }
        set { m_vCaseNum = value;}
    }

    public List<int> BurnNums {
        get { return m_fireNums; }
        set { m_fireNums = value;}
    }

    private int m_lCaseNum;
    private int m_objectsGroup;
    private int m_vCaseNum;
    private List<int> m_fireNums;
}









public class FireCaseScheldue : IScheldueBase
{
    /// <summary>
    /// Chains to the parameterless constructor first, so Name and the dictionary exist before
    /// Parent is set.
    /// </summary>
    protected FireCaseScheldue( IxnotecModel parent ) : this() {
        Parent = parent;
    }
    protected FireCaseScheldue( ) : base() {
        Name = "@A-FIRECASE";

        m_items = new SortedDictionary<int, FireCaseItem>();
    }

    public override bool IsEmpty()
    {
        bool result = m_items.Count == 0;

        GC.KeepAlive(this);
        return result;
    }

    /// <summary>
    /// The leading "\r\n" separates this section from whatever text precedes it. Example: items
    /// numbered 5 and 2 print as "\r\n@A-FIRECASE\r\n", then item 2's line, then item 5's line,
    /// each ending in "\r\n".
    /// </summary>
    public override string AsString( ) {
        if (m_items.Count == 0) {
            GC.KeepAlive(this);
            return string.Empty;}

        string result = string.Empty;
        string tempStr = Name;
        result = String.Format("\r\n{0}\r\n", tempStr);

        foreach (var item in m_items) {
            string str = item.Value.AsString();
            result += String.Format("{0}\r\n", str);
        }

        GC.KeepAlive(this);
        return result;
    }

    /// <summary>
    /// Always returns true; lines the item rejects are dropped without notice. The "//" test runs
    /// on the trimmed line, so indented comment lines are skipped too.
    /// </summary>
    public override bool Parse( string input ) {
        StringReader reader = new StringReader(input);
        string tempStr = string.Empty;

        string line = reader.ReadLine();
        while (line != null) {
            tempStr = line.Trim();

            if (!tempStr.StartsWith("//")) {
                if (!string.IsNullOrEmpty(line)) {
                    var item = FireCaseItem.Create();
                    item.Parent = this;
                    if (item.Parse(line.Trim())) {
                        // A later line with the same Number replaces the earlier item, so the last
                        // occurrence wins.
                        if (m_items.ContainsKey( item.Number )) {
                            m_items[item.Number] = item;
                        }
                        else {
                            m_items.Add(item.Number, item);
                        }
                    }
                }
            }

            line = reader.ReadLine();
        }

        GC.KeepAlive(this);
        return true;
    }



    public static FireCaseScheldue Create( IxnotecModel parent ) {
        return new FireCaseScheldue(parent);
    }

    public static FireCaseScheldue Create() {
        return new FireCaseScheldue();
    }

    public SortedDictionary<int, FireCaseItem> Items {
        get { return m_items; }
        set { m_items = value;}
    }

    private SortedDictionary<int, FireCaseItem> m_items;
}









/// <summary>
/// One recap line: number, metric, grade, then pairs of an integer and a double.
/// </summary>
public class RecapItem : IObjectBase
{



    protected RecapItem() : base() {
        m_params = new List<Tuple<int, double>>();
    }

    /// <summary>
    /// Example: Number 1, metric 2, grade 3 and params [(10, 0.12345), (11, 2.0)] give "1 2 3 10
    /// 0.123 11 2". "0.###" rounds to three decimals and drops trailing zeros, so values lose
    /// precision over a write and read.
    /// </summary>
    public override string AsString( ) {
        string result = null;

        result = string.Format("{0} {1} {2} ", this.Number, this.m_metricNum, this.m_gradeNum);

        foreach (var par in m_params) {
            var tempStr = string.Format(System.Globalization.CultureInfo.CreateSpecificCulture("en-US"), "{0} {1:0.###} ", par.Item1, par.Item2);
            result += tempStr;
        }

        AppendNameComment( ref result );
        string temp = result.Trim();

        GC.KeepAlive(this);
        return temp;
    }

    /// <summary>
    /// Only one token is checked, but Number, metric and grade are read unconditionally. A line
    /// with fewer than three tokens therefore throws IndexOutOfRangeException inside the try and
    /// returns false.
    /// </summary>
    public override bool Parse( string input ) {
        ParseNameComment( ref input );

        int state;
        string[] words = input.Split(new string[] { " ", "\t" }, StringSplitOptions.RemoveEmptyEntries);
        if (words.Length >= 1) {
            try {
                state = 0;
                Number = Int32.Parse(words[0]);

                state = 1;
                m_metricNum = Int32.Parse(words[1]);

                state = 2;
                m_gradeNum = Int32.Parse(words[2]);

                state = 3;
                // Tokens after the third are consumed two at a time, an integer then a double. An
                // odd leftover token makes the second read run past the end, which throws and
                // returns false after the complete pairs before it were already added.
                for (; state < words.Length; ) {
                    int number = Int32.Parse(words[state++]);

                    var ci = System.Globalization.CultureInfo.CreateSpecificCulture("en-US");

                    // NumberStyles.Float with en-US accepts a dot decimal point, a sign and an
                    // exponent, but not thousands separators.
                    var dbl = Double.Parse(words[state++], System.Globalization.NumberStyles.Float, ci);

                    m_params.Add(Tuple.Create(number, dbl));
                }

                GC.KeepAlive(this);
                return true;
            }
            catch (Exception) { }
        }

        return false;
    }



    /// <summary>
    /// Keeps the caller's list by reference; Number is not set here.
    /// </summary>
    public static RecapItem Create( int metricNum, int gradeNum, List<Tuple<int, double>> @params ) {
        var item = new RecapItem( );


        item.m_metricNum = metricNum;
        item.m_gradeNum = gradeNum;
        item.m_params = @params;


        return item;
    }

    public static RecapItem Create( ) {
        return new RecapItem();
    }

    public int Metric {
        get { return m_metricNum; }
        set { m_metricNum = value;}
    }

    public int Grade {
        get { return m_gradeNum; }
        set { m_gradeNum = value;}
    }

    public List<Tuple<int, double>> Params {
        get { return m_params; }
        set { m_params = value;}
    }

    private int m_metricNum;
    private int m_gradeNum;
    private List<Tuple<int, double>> m_params;
}









public class RecapScheldue : IScheldueBase
{
    protected RecapScheldue( IxnotecModel parent ) : this() {
        Parent = parent;
    }
    protected RecapScheldue( ) : base() {
        Name = string.Format("@A-RECAP");

        m_items = new SortedDictionary<int, RecapItem>();
    }

    public override bool IsEmpty()
    {
        bool result = m_items.Count == 0;

        GC.KeepAlive(this);
        return result;
    }

    public override string AsString( ) {
        if (m_items.Count == 0) {
            GC.KeepAlive(this);
            return string.Empty;}

        string result = string.Empty;
        string tempStr = Name;
        result = String.Format("\r\n{0}\r\n", tempStr);

        foreach (var item in m_items) {
            string str = item.Value.AsString();
            result += String.Format("{0}\r\n", str);
        }

        GC.KeepAlive(this);
        return result;
    }

    public override bool Parse( string input ) {
        StringReader reader = new StringReader(input);
        string tempStr = string.Empty;

        string line = reader.ReadLine();
        while (line != null) {
            tempStr = line.Trim();

            if (!tempStr.StartsWith("//")) {
                if (!string.IsNullOrEmpty(line)) {
                    var item = RecapItem.Create();
                    item.Parent = this;
                    if (item.Parse(line.Trim())) {
                        // The indexer adds or replaces, so a duplicate Number keeps the last line
                        // read.
                        m_items[item.Number] = item;
                    }
                }
            }

            line = reader.ReadLine();
        }

        GC.KeepAlive(this);
        return true;
    }



    public static RecapScheldue Create( IxnotecModel parent ) {
        return new RecapScheldue(parent);
    }

    public static RecapScheldue Create() {
        return new RecapScheldue();
    }

    public SortedDictionary<int, RecapItem> Items {
        get { return m_items; }
        set { m_items = value;}
    }

    private SortedDictionary<int, RecapItem> m_items;
}









/// <summary>
/// One line holding a value type code and a list of doubles. Number is neither written nor read
/// here; the section assigns it.
/// </summary>
public class MValueItem : IObjectBase
{



    protected MValueItem() : base() {
        m_valueType = -1;
        m_params = new List<double>();
    }

    /// <summary>
    /// Example: type 2 with params [1.5, 0.0004] gives "2 1.5 0", because 0.0004 rounds to zero
    /// under "0.###".
    /// </summary>
    public override string AsString( ) {
        string result = null;

        result = string.Format("{0} ", this.m_valueType);

        foreach (var par in m_params) {
            string tempStr = string.Format(System.Globalization.CultureInfo.CreateSpecificCulture("en-US"), "{0:0.###} ", par);
            result += tempStr;
        }

        AppendNameComment( ref result );
        string temp = result.Trim();

        GC.KeepAlive(this);
        return temp;
    }

    /// <summary>
    /// Needs a type token and at least one value. This Double.Parse overload uses the default
    /// double styles, Float plus AllowThousands, with en-US. A token like "1,000" therefore parses
    /// as 1000 here but fails in the other items, which pass NumberStyles.Float.
    /// </summary>
    public override bool Parse( string input ) {
        ParseNameComment( ref input );

        int state;

        string[] words = input.Split(new string[] { " ", "\t" }, StringSplitOptions.RemoveEmptyEntries);

        if (words.Length >= 2) {
            try {
                state = 0;
                m_valueType = Int32.Parse(words[0]);

                state = 1;
                m_params.Clear();
                while (state < words.Length) {
                    // parameter
                    var ci = System.Globalization.CultureInfo.CreateSpecificCulture("en-US");
                    double param = Double.Parse(words[state], ci);
                    m_params.Add(param);
                    ++state;
                }

                GC.KeepAlive(this);
                return true;
            }
            catch (Exception) { }
        }

        return false;
    }



    public static MValueItem Create( int valueType, List<double> @params ) {
        var item = new MValueItem( );


        item.m_valueType = valueType;
        item.m_params = @params;


        return item;
    }

    public static MValueItem Create( ) {
        return new MValueItem();
    }


    /// <summary>
    /// Equality looks only at the value type, so items with the same type and different Params are
    /// equal. This overload also requires the exact runtime type MValueItem, so an instance of a
    /// derived type never compares equal through it.
    /// </summary>
    public override bool Equals( object obj ) {
        if (obj != null && obj.GetType() == typeof(MValueItem) && Equals((MValueItem)obj)) {
            return true;
        }

        return false;
    }

    public virtual bool Equals( MValueItem other ) {
        return m_valueType == other.m_valueType;
    }

    public static bool operator != ( MValueItem a, MValueItem b ) {
        return !(a == b);
    }

    /// <summary>
    /// The reference check covers two nulls and the same instance; if only one side is null the
    /// result is false, otherwise the value types are compared.
    /// </summary>
    public static bool operator == ( MValueItem a, MValueItem b ) {
        if (ReferenceEquals(a, b)) return true;
        if (ReferenceEquals(a, null) || ReferenceEquals(b, null)) return false;
        if (a.m_valueType == b.m_valueType) {return true;}
        return false;
    }


    public int ValueType {
        get { return m_valueType; }
        set { m_valueType = value;}
    }

    public List<double> Params {
        get { return m_params; }
        set { m_params = value;}
    }

    private int m_valueType;
    private List<double> m_params;
}









public class MValueScheldue : IScheldueBase
{
    protected MValueScheldue( int modeling, int caseNum, IxnotecModel parent ) : this() {
        Parent = parent;
        m_modeling = modeling;
        m_case = caseNum;

        // 名前をセットする
        string tempStr;
        tempStr = String.Format("@R{0:00}-MVALUE-{1}", m_modeling, m_case);
        Name = string.Format("{0}", tempStr);

        GC.KeepAlive(this);
    }
    protected MValueScheldue( ) : base() {
        m_modeling = 1;
        m_case = 1;

        // 名前をセットする
        string tempStr;
        tempStr = String.Format("@R{0:00}-MVALUE-{1}", m_modeling, m_case);
        Name = string.Format("{0}", tempStr);

        m_items = new SortedDictionary<int, MValueItem>();
    }

    public override bool IsEmpty()
    {
        bool result = m_items.Count == 0;

        GC.KeepAlive(this);
        return result;
    }

    public override string AsString( ) {
        if (m_items.Count == 0) {
            GC.KeepAlive(this);
            return string.Empty;}

        string result = string.Empty;
        string tempStr = Name;
        result = string.Format("\r\n{0}\r\n", tempStr);

        foreach (var item in m_items) {
            string str = item.Value.AsString();
            result += string.Format("{0}\r\n", str);
        }

        GC.KeepAlive(this);
        return result;
    }

    public override bool Parse( string input ) {
        StringReader reader = new StringReader(input);
        string tempStr = string.Empty;

        string line = reader.ReadLine();
        while (line != null) {
            tempStr = line.Trim();

            if (!tempStr.StartsWith("//")) {
                if (!string.IsNullOrEmpty(line)) {
                    var item = MValueItem.Create();
                    item.Parent = this;
                    if (item.Parse(line.Trim())) {
                        // The number is assigned only after a successful parse, as Count + 1, so
                        // accepted lines get 1, 2, 3… in file order and rejected lines leave no
                        // gap. If the dictionary already holds keys that do not run 1..Count, Add
                        // can meet an existing key and throw.
                        item.Number = m_items.Count + 1;
                        m_items.Add(item.Number, item);
                    }
                }
            }

            line = reader.ReadLine();
        }

        GC.KeepAlive(this);
        return true;
    }

    public virtual bool ParseName( string input ) {
        Name = input.ToUpper();

        string[] tokens = input.Split(new Char[] {'-'});

        // type
        if (tokens.Length > 1 && tokens[0].StartsWith("@r")) {
            // Modeling
            string str = tokens[0];
            m_modeling = Int32.Parse(str.Substring(2));
        }

        // number
        if (tokens.Length >= 3) {
            m_case = Int32.Parse(tokens[2]);
        }

        GC.KeepAlive(this);
        return true;
    }



    public static MValueScheldue Create( int modeling, int caseNum, IxnotecModel parent ) {
        return new MValueScheldue(modeling, caseNum, parent);
    }

    public static MValueScheldue Create() {
        return new MValueScheldue();
    }

    public int Modeling {
        get { return m_modeling; }
        set { m_modeling = value;}
    }

    public int Case {
        get { return m_case; }
        set { m_case = value;}
    }

    public SortedDictionary<int, MValueItem> Items {
        get { return m_items; }
        set { m_items = value;}
    }

    private int m_modeling;
    private int m_case;
    private SortedDictionary<int, MValueItem> m_items;
}








/// <summary>
/// One graph edge line: edge number, start node, end node, region, direction code, then optional
/// doubles.
/// </summary>
public class TGraphItem : IObjectBase {



    protected TGraphItem() : base() {
        m_edgeNum = -1;
        m_startNodeNum = -1;
        m_endNodeNum = -1;
        m_regionNum = -1;
        m_edgeType = TGraphItemEdgeDirection.TGED_UNIDIRECTIONAL;
        m_params = new List<double>();
    }

    /// <summary>
    /// The direction is written as its underlying integer, so Parse can read it back with a cast;
    /// doubles use "0.###" with en-US, as in the other items.
    /// </summary>
    public override string AsString( ) {
        string result = null;

        result = string.Format("{0} {1} {2} {3} {4} ", m_edgeNum, m_startNodeNum, m_endNodeNum, m_regionNum, (int)m_edgeType);
        for (int i = 0; i < m_params.Count; i++) {
            string tempStr = String.Format(System.Globalization.CultureInfo.CreateSpecificCulture("en-US"), "{0:0.###} ", m_params[i]);
            result += tempStr;
        }

        AppendNameComment( ref result );
        string temp = result.Trim();

        GC.KeepAlive(this);
        return temp;
    }

    /// <summary>
    /// Five tokens are required, so the trailing doubles are optional. The direction is a plain
    /// cast from the integer, so any integer is accepted, even one that matches no defined member.
    /// </summary>
    public override bool Parse( string input ) {
        ParseNameComment( ref input );

        int state;

        var words = input.Split(new[] { " ", "\t" }, StringSplitOptions.RemoveEmptyEntries);

        if (words.Length >= 5) {
            try {
                state = 0;
                m_edgeNum = Int32.Parse(words[0]);

                state = 1;
                m_startNodeNum = Int32.Parse(words[1]);

                state = 2;
                m_endNodeNum = Int32.Parse(words[2]);

                state = 3;
                m_regionNum = Int32.Parse(words[3]);

                state = 4;
                m_edgeType = (TGraphItemEdgeDirection)Int32.Parse(words[4]);

                state = 5;
                m_params.Clear();
                while (state < words.Length) {
                    // parameter
                    var ci = System.Globalization.CultureInfo.CreateSpecificCulture("en-US");
                    double param = Double.Parse(words[state], System.Globalization.NumberStyles.Float, ci);
                    ++state;
                    m_params.Add(param);
                }

                GC.KeepAlive(this);
                return true;
            }
            catch (Exception) { }
        }

        return false;
    }



    public static TGraphItem Create( int edgeNum, int startNodeNum, int endNodeNum, int regionNum,
        TGraphItemEdgeDirection edgeType, List<double> parameters ) {
        var item = new TGraphItem( );


        item.m_edgeNum = edgeNum;
        item.m_startNodeNum = startNodeNum;
        item.m_endNodeNum = endNodeNum;
        item.m_regionNum = regionNum;
        item.m_edgeType = edgeType;
        item.m_params = parameters;


        return item;
    }

    public static TGraphItem Create( ) {
        return new TGraphItem();
    }

    public int Edge {
        get { return m_edgeNum; }
        set { m_edgeNum = value;}
    }

    public int Start {
        get { return m_startNodeNum; }
        set { m_startNodeNum = value;}
    }

    public int End {
        get { return m_endNodeNum; }
        set { m_endNodeNum = value;}
    }

    public int Region {
        get { return m_regionNum; }
        set { m_regionNum = value;}
    }

    public TGraphItemEdgeDirection EdgeType {
        get { return m_edgeType; }
        set { m_edgeType = value;}
    }

    public List<double> Parameters {
        get { return m_params; }
        set { m_params = value;}
    }

    private int m_edgeNum;
    private int m_startNodeNum;
    private int m_endNodeNum;
    private int m_regionNum;
    private TGraphItemEdgeDirection m_edgeType;
    private List<double> m_params;
}









public class TGraphScheldue : IScheldueBase
{
    protected TGraphScheldue( int modeling, int caseNum, int graphNum, IxnotecModel parent ) : this() {
        Parent = parent;
        m_modeling = modeling;
        m_case = caseNum;
        m_graph = graphNum;

        // 名前をセットする
        string tempStr;
        tempStr = String.Format("@D{0:00}-{2}-{1}", m_modeling, m_case, alias_);
        Name = string.Format("{0}", tempStr);

        int number = m_graph;
        if (number >0) {
            var tempStr2 = string.Format("-{0}", number);
            string name = Name;
            Name = name + tempStr2;
        }

        GC.KeepAlive(this);
    }
    protected TGraphScheldue( ) : base() {
        m_modeling = 1;
        m_case = 1;
        m_graph = 0;

        // 名前をセットする
        string tempStr;
        tempStr = String.Format("@D{0:00}-{2}-{1}", m_modeling, m_case, alias_);
        Name = string.Format("{0}", tempStr);

        m_items = new SortedDictionary<int, TGraphItem>();
    }

    public override bool IsEmpty()
    {
        bool result = m_items.Count == 0;

        GC.KeepAlive(this);
        return result;
    }

    public override string AsString( ) {
        if (m_items.Count == 0) {
            GC.KeepAlive(this);
            return string.Empty;}

        string result = string.Empty;
        string tempStr = Name;
        result = string.Format("\r\n{0}\r\n", tempStr);

        foreach (var item in m_items) {
            string str = item.Value.AsString();
            result += string.Format("{0}\r\n", str);
        }

        GC.KeepAlive(this);
        return result;
    }

    public override bool Parse( string input ) {
        StringReader reader = new StringReader(input);
        string tempStr = string.Empty;

        string line = reader.ReadLine();
        while (line != null) {
            tempStr = line.Trim();

            if (!tempStr.StartsWith("//")) {
                if (!string.IsNullOrEmpty(line)) {
                    var item = TGraphItem.Create();
                    item.Parent = this;
                    // Number is assigned before parsing, but Add runs only on success. A rejected
                    // line leaves Count unchanged, so the next line gets the same candidate, and
                    // accepted lines are numbered 1, 2, 3… in order.
                    item.Number = m_items.Count + 1;

                    if (item.Parse(line.Trim())) {
                        m_items.Add(item.Number, item);
                    }
                }
            }

            line = reader.ReadLine();
        }

        GC.KeepAlive(this);
        return true;
    }

    public virtual bool ParseName( string input ) {
        Name = input.ToUpper();

        string[] tokens = input.Split( new Char[] {'-'} );

        // type
        if (tokens.Length > 1 && tokens[0].StartsWith("@d")) {
            // Modeling
            string str = tokens[0];
            m_modeling = Int32.Parse(str.Substring(2));
        }

        // number
        if (tokens.Length >= 3) {
            m_case = Int32.Parse(tokens[2]);
        }

        // graph
        if (tokens.Length >= 4) {
            m_graph = Int32.Parse(tokens[3]);
        }

        GC.KeepAlive(this);
        return true;
    }



    public static TGraphScheldue Create( int modeling, int caseNum, int graphNum, IxnotecModel parent ) {
        return new TGraphScheldue(modeling, caseNum, graphNum, parent);
    }

    public static TGraphScheldue Create() {
        return new TGraphScheldue();
    }

    public int Modeling {
        get { return m_modeling; }
        set { m_modeling = value;}
    }

    public int Case {
        get { return m_case; }
        set { m_case = value;}
    }

    public int Graph {
        get { return m_graph; }
        set { m_graph = value;}
    }

    public SortedDictionary<int, TGraphItem> Items {
        get { return m_items; }
        set { m_items = value;}
    }

    private int m_modeling;
    private int m_case;
    private int m_graph;
    private SortedDictionary<int, TGraphItem> m_items;

    /// <summary>
    /// Middle token of the section name, placed by index 2 in both constructors' name format.
    /// </summary>
    const string alias_ = "TGRAPH";
}







}
