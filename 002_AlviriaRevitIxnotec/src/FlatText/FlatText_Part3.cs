/*
 * Converts text sections into sorted, keyed item collections and back. SValueScheldue and
 * LayoutScheldue each read a multi-line block one line at a time, skip empty lines and lines
 * starting with "//", and pass each remaining trimmed line to a fresh item's Parse; only items
 * whose Parse returns true are stored. AsString writes the section name on its own line, then one
 * line per stored item in key order, or returns an empty string when nothing is stored. LayoutItem
 * is one layout line, whose count of numeric fields depends on its definition type and element
 * type. SValueScheldue also encodes its five settings in its name, reads them back in ParseName,
 * and reports the extreme values of all its items.
 */
namespace Alviria.Revit.Ixnotec.FlatText
{
    /// <summary>
    /// Таблица значений SVALUE
    /// </summary>
    public class SValueScheldue : IScheldueBase
    {
        /// <summary>
        /// Номер варианта проектирования
        /// </summary>
        private int iModeling;

        /// <summary>
        /// Номер сценария
        /// </summary>
        private int iCaseNum;

        /// <summary>
        /// Номер варианта расчетной сетки
        /// </summary>
        private int iMeshNum;

        /// <summary>
        /// Тип значения
        /// </summary>
        private int iType;

        /// <summary>
        /// Position value written as the last field of the name; the parameterless constructor sets
        /// it to 2.
        /// </summary>
        private int iValuePosition;

#pragma warning disable 1591

        /// <summary>
        /// Коллекция элементов
        /// </summary>
        private System.Collections.Generic.SortedDictionary<int, SValueItem> mItems;

        /// <summary>
        /// Chaining to this() creates mItems and a default name first; without it mItems would stay
        /// null and IsEmpty, AsString and Parse would throw.
        /// </summary>
        protected SValueScheldue(int modeling, int caseNum, int meshNum, int type, int valPos, IxnotecModel parent) : this()
        {
            Parent = parent;

            iModeling = modeling;
            iCaseNum = caseNum;
            iMeshNum = meshNum;
            iType = type;
            iValuePosition = valPos;

            // Modeling is padded to two digits: modeling 3, case 1, mesh 2, type 4, position 2
            // gives "@R03-SVALUE-1-2-4-2".
            Name = string.Format("@R{0:00}-SVALUE-{1}-{2}-{3}-{4}", modeling, iCaseNum, iMeshNum, iType, iValuePosition);

        }

        /// <summary>
        /// Конструктор по умолчанию
        /// </summary>
        protected SValueScheldue()
        {
            iModeling = 1;
            iCaseNum = 1;
            iMeshNum = 1;
            iType = 1;
            iValuePosition = 2;

            Name = string.Format("@R{0:00}-SVALUE-{1}-{2}-{3}-{4}", iModeling, iCaseNum, iMeshNum, iType, iValuePosition);

            mItems = new System.Collections.Generic.SortedDictionary<int, SValueItem>();
        }

        public override bool IsEmpty()
        {
            bool ret = mItems.Count == 0;
            return ret;
        }

        public override string AsString()
        {
            // An empty table produces no text at all, not even its name line.
            if (mItems.Count == 0)
            {
                return string.Empty;
            }

            // Result for two items looks like "\r\n@R01-SVALUE-1-1-1-2\r\nitem1\r\nitem2\r\n", so
            // the name starts on a new line after whatever text comes before it.
            string ret = string.Format("\r\n{0}\r\n", Name);

            foreach (var pair in mItems)
            {
                string str = pair.Value.AsString();
                string str2 = "{0}\r\n";
                ret += string.Format(str2, str);
            }
            return ret;
        }

        public override bool Parse(string input)
        {
            string readString = string.Empty;

            System.IO.StringReader stringReader = new System.IO.StringReader(input);

            readString = stringReader.ReadLine();

            while (readString != null)
            {
                // The "//" test is made on the trimmed line, so indented comment lines are skipped
                // too; the empty test is made on the untrimmed line, so a line of spaces still
                // reaches SValueItem.Parse as an empty string.
                if (!readString.Trim().StartsWith("//") && (!string.IsNullOrEmpty(readString)))
                {
                    {
                        SValueItem newItem = SValueItem.Create();
                        newItem.Parent = this;
                        if (newItem.Parse(readString.Trim()))
                        {
                            // Keys are Count + 1, so accepted lines are numbered 1, 2, 3 in input
                            // order and rejected lines use up no number; a second Parse call
                            // continues numbering after the items already held.
                            newItem.Number = mItems.Count + 1;
                            mItems.Add(newItem.Number, newItem);
                        }
                    }
                }
                //читаем следующую строку для проверки наличия данных
                readString = stringReader.ReadLine();
            }

            // Returns true even when no line was accepted.
            return true;
        }

        public virtual bool ParseName(string input)
        {
            Name = input.ToUpper();

            string[] parts = input.Split('-');

            if (parts.Length > 1 && parts[0].StartsWith("@r"))
            {
                iModeling = int.Parse(parts[0].Substring(2));
            }
            if (parts.Length >= 3)
            {
                iCaseNum = int.Parse(parts[2]);
            }
            if (parts.Length >= 4)
            {
                iMeshNum = int.Parse(parts[3]);
            }
            if (parts.Length >= 5)
            {
                iType = int.Parse(parts[4]);
            }
            if (parts.Length >= 6)
            {
                iValuePosition = int.Parse(parts[5]);
            }
            return true;
        }

        /// <summary>
        /// With no items, or items without values, the result is (double.MaxValue,
        /// double.MinValue), so min greater than max means there was nothing to scan; NaN values
        /// fail both comparisons and are never picked.
        /// </summary>
        public System.Tuple<double, double> GetMinMax()
        {
            double min = double.MaxValue;
            double max = double.MinValue;
            foreach(var pair in mItems)
            {
                foreach (var value in pair.Value.Values)
                {
                    if(min > value)
                    {
                        min = value;
                    }
                    if (max < value)
                    {
                        max = value;
                    }
                }
            }
            return new System.Tuple<double, double>(min, max);
        }

        //>>>>>>>>>>>>>>>   Create <<<<<<<<<<<<<<<

        public static SValueScheldue Create(int modeling, int caseNum, int meshType, int type, int valPos, IxnotecModel parent)
        {
            // The meshType argument becomes the mesh number.
            return new SValueScheldue(modeling, caseNum, meshType, type, valPos, parent);
        }

        public static SValueScheldue Create()
        {
            return new SValueScheldue();
        }

        public int Modeling
        { 
            get { return iModeling; }
            set { iModeling = value; }
        }

        public int Case
        {
            get { return iCaseNum; }
            set { iCaseNum = value; }
        }

        public int Mesh
        {
            get { return iMeshNum; }
            set { iMeshNum = value; }
        }

        public int Type
        {
            get { return iType; }
            set { iType = value; }
        }

        public int ValuePosition
        {
            get { return iValuePosition; }
            set { iValuePosition = value; }
        }

        public System.Collections.Generic.SortedDictionary<int, SValueItem> Items
        {
            get { return mItems; }
            set { mItems = value;}
        }
#pragma warning restore 1591
    }

    public class LayoutItem : IObjectBase
    {
        private LayoutElementType iElementType;
        private int iElementNumber;
        private LayoutElementDefinitionType iElementDefinitionType;
        /// <summary>
        /// Numbers that follow the definition type on the line; their count is set by the
        /// definition type during Parse.
        /// </summary>
        private System.Collections.Generic.List<double> iDefinitionParams;
        /// <summary>
        /// Extra numbers written after the definition numbers; Parse fills it only for functional
        /// parts.
        /// </summary>
        private System.Collections.Generic.List<double> iParams;
        protected LayoutItem()
        {
            iElementType = LayoutElementType.FT_LET_FLOOR;
            // -1 marks an element number not set by Create or Parse.
            iElementNumber = -1;
            iElementDefinitionType = LayoutElementDefinitionType.FT_LEDT_DIMENSIONS;
            iDefinitionParams = new System.Collections.Generic.List<double>();
            iParams = new System.Collections.Generic.List<double>();
        }
        public override string AsString()
        {
            string ret = null;

            // Enums are written as their integer codes, so the line starts like "type number
            // definition ".
            ret = string.Format("{0} {1} {2} ", (int)iElementType, iElementNumber, (int)iElementDefinitionType);

            foreach (var item in iDefinitionParams)
            {
                // en-US with "0.###" writes a dot decimal separator and at most three fractional
                // digits: 2.5 gives "2.5", 1.23456 gives "1.235", 4.0 gives "4". Parse reads with
                // InvariantCulture, which uses the same separator.
                ret += string.Format(System.Globalization.CultureInfo.CreateSpecificCulture("en-US"),
                                     "{0:0.###} ", item);
            }
            foreach (var item in iParams)
            {
                ret += string.Format(System.Globalization.CultureInfo.CreateSpecificCulture("en-US"),
                                     "{0:0.###} ", item);
            }
            AppendNameComment(ref ret);

            // Trim removes the space left after the last number.
            return ret.Trim();
        }

        public override bool Parse(string input)
        {
            // Runs before splitting and gets the input by reference, so the split sees whatever
            // text it leaves.
            ParseNameComment(ref input);

            var parts = input.Split(new string[] { " ", "\t" }, System.StringSplitOptions.RemoveEmptyEntries);

            // Five tokens is only the minimum test; a dimensions line needs nine tokens, and a
            // shorter one fails at a missing index inside the try.
            if (parts.Length >= 5)
            {
                try
                {
                    // partIndex always points at the next unread token.
                    int partIndex = 0;

                    // The integer is cast without a range check, so any number becomes an enum
                    // value.
                    iElementType = (LayoutElementType)int.Parse(parts[0]);
                    partIndex = 1;

                    iElementNumber = int.Parse(parts[1]);
                    partIndex = 2;

                    iElementDefinitionType = (LayoutElementDefinitionType)int.Parse(parts[2]);
                    partIndex = 3;

                    iDefinitionParams.Clear();
                    switch (iElementDefinitionType)
                    {
                        case LayoutElementDefinitionType.FT_LEDT_GROUP:
                            {
                                // A group definition takes one number, token 3.
                                iDefinitionParams.Add(double.Parse(parts[3], System.Globalization.CultureInfo.InvariantCulture));
                                partIndex = 4;
                                break;
                            }
                        case LayoutElementDefinitionType.FT_LEDT_DIMENSIONS:
                            {
                                // A dimensions definition takes six numbers, tokens 3 to 8.
                                for (int i = 0; i < 6; i++)
                                {
                                    iDefinitionParams.Add(double.Parse(parts[partIndex], System.Globalization.CultureInfo.InvariantCulture));
                                    partIndex++;
                                }
                                break;
                            }
                        // Other definition types take no numbers, so partIndex stays at 3.
                        default: break;
                    }

                    if (iElementType == LayoutElementType.FT_LET_FUNCTIONAL_PART)
                    {
                        // A functional part reads one more number right after the definition
                        // numbers: after a group it is token 4, after dimensions token 9. Tokens
                        // past the last one read are ignored.
                        iParams.Add(double.Parse(parts[partIndex], System.Globalization.CultureInfo.InvariantCulture));
                        partIndex++;
                    }
                    return true;
                }
                catch (System.Exception)
                {
                }
            }

            // Reached when there are fewer than five tokens or any parse or index error occurred;
            // fields set before the error keep their new values.
            return false;
        }

        //>>>>>>>>>>>>>>>   Create <<<<<<<<<<<<<<<

        public static LayoutItem Create(LayoutElementType elementType,
                                        int elementNumber,
                                        LayoutElementDefinitionType elementDefinitionType)
        {
            // The parameter lists stay empty until filled through the properties or Parse.
            var newItem = new LayoutItem();
            newItem.iElementType = elementType;
            newItem.iElementNumber = elementNumber;
            newItem.iElementDefinitionType = elementDefinitionType;
            return newItem;
        }

        public static LayoutItem Create()
        {
            return new LayoutItem();
        }
#pragma warning disable 1591

        public LayoutElementType ElementType
        {
            get { return iElementType; }
            set { iElementType = value; }
        }

        public int ElementNumber
        {
            get { return iElementNumber; }
            set { iElementNumber = value; }
        }

        public LayoutElementDefinitionType ElementDefinitionType
        {
            get { return iElementDefinitionType; }
            set { iElementDefinitionType = value; }
        }

        public System.Collections.Generic.List<double> DefinitionParams
        {
            get { return iDefinitionParams; }
            set { iDefinitionParams = value; }
        }

        public System.Collections.Generic.List<double> Params
        {
            get { return iParams; }
            set { iParams = value; }
        }
#pragma warning restore 1591

    }

    public class LayoutScheldue : IScheldueBase
    {
#pragma warning disable 1591
        private System.Collections.Generic.SortedDictionary<int, LayoutItem> mItems;

        protected LayoutScheldue(IxnotecModel parent) : this()
        {
            Parent = parent;
        }
        protected LayoutScheldue() : base()
        {
            // The section name is fixed, unlike SValueScheldue, whose name carries its settings.
            Name = "@A-LAYOUT";
            mItems = new System.Collections.Generic.SortedDictionary<int, LayoutItem>();
        }

        public override bool IsEmpty()
        {
            var ret = mItems.Count == 0;
            return ret;
        }

        public override string AsString()
        {
            if (mItems.Count == 0)
            {
                return string.Empty;
            }

            string ret = string.Format("\r\n{0}\r\n", Name);

            foreach (var pair in mItems)
            {
                string str = pair.Value.AsString();
                string str2 = "{0}\r\n";
                ret += string.Format(str2, str);
            }
            return ret;
        }

        public override bool Parse(string input)
        {
            string readString = string.Empty;

            System.IO.StringReader stringReader = new System.IO.StringReader(input);

            readString = stringReader.ReadLine();

            while (readString != null)
            {
                if (!readString.Trim().StartsWith("//") && (!string.IsNullOrEmpty(readString)))
                {
                    {
                        LayoutItem newItem = LayoutItem.Create();
                        newItem.Parent = this;
                        if (newItem.Parse(readString.Trim()))
                        {
                            // Items are keyed by their own element number through the indexer, so
                            // a later line with the same number replaces the earlier one, and
                            // AsString writes items ordered by element number, not by input order.
                            mItems[newItem.ElementNumber] = newItem;
                        }
                    }
                }
                //читаем следующую строку для проверки наличия данных
                readString = stringReader.ReadLine();
            }

            // Returns true even when every line was rejected.
            return true;
        }


        //>>>>>>>>>>>>>>>   Create <<<<<<<<<<<<<<<

        public static LayoutScheldue Create(IxnotecModel parent)
        {
            return new LayoutScheldue(parent);
        }

        public static LayoutScheldue Create()
        {
            return new LayoutScheldue();
        }


        public System.Collections.Generic.SortedDictionary<int, LayoutItem> Items
        {
            get { return mItems; }
            set { mItems = value; }
        }
#pragma warning restore 1591
    }
}
