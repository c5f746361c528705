/*
 * Describes one line of the @A-OBSTTYPE section: a style index, a border type, a symbol for the
 * obstacle's shape kind, and a list of double parameters. AsString writes Number, style, border
 * type and symbol, followed by the parameters. Parse reads tokens in the same order and takes a
 * number of parameters that depends on the symbol. CreateArbitraryPrism builds an arbitrary-prism
 * type, and Parse reads no parameters for that symbol.
 */
using System;
using System.Collections.Generic;

namespace Alviria.Revit.Ixnotec.FlatText
{
    public class ObstType : IObjectBase
    {
        private int style;                            // стиль элемента из таблицы стилей
        private ObstTypeSymbol symbolType;            // символ типа препятствия 
        private int borderType;                       // тип границы препятствия 
        private List<double> param;					  // параметры препятствия

        /// <summary>
        /// The defaults are style 0, border type -1 and the arbitrary-prism symbol, with no
        /// parameters.
        /// </summary>
        protected ObstType()
        {
            this.style = 0;
            this.borderType = -1;
            this.symbolType = ObstTypeSymbol.OTS_ARBITRARY_PRISM;
            this.param = new List<double>();
        }

        /// <summary>
        /// The border type is written before the symbol. For Number 1, style 3, border 2 and params
        /// 1200 and 600.5, the line starts "1 3 2 ", continues with the symbol's integer, and ends
        /// with "1200 600.5".
        /// </summary>
        public override string AsString()
        {
            string line = null;
            line = string.Format(
                "{0} {1} {2} {3} ",
                this.Number,
                this.style,
                this.borderType,
                (int)this.symbolType);
            foreach (var p in this.param)
            {
                // Uses the en-US culture so the decimal separator is a dot, with at most three
                // decimals. For example, 0.12345 is written as 0.123.
                line += string.Format(System.Globalization.CultureInfo.CreateSpecificCulture("en-US"), "{0:0.###} ", p);
            }
            this.AppendNameComment(ref line);
            return line.Trim();
        }

        public override bool Parse(string input)
        {
            // ParseNameComment may rewrite the input by reference before it is split.
            this.ParseNameComment(ref input);
            string[] args;
            var delimeters = new string[] { " ", "\t" };
            args = input.Split(delimeters, StringSplitOptions.RemoveEmptyEntries);
            if (args.Length > 2)
            {
                // Four tokens are read before any parameter. A shorter line throws
                // IndexOutOfRangeException inside the try, and Parse returns false. Fields
                // assigned from earlier tokens keep their new values.
                try
                {
                    int curArg = 0;

                    this.Number = int.Parse(args[curArg]);
                    curArg++;
                    int st = int.Parse(args[curArg]);
                    this.style = st;
                    curArg++;
                    int bt = int.Parse(args[curArg]);
                    this.borderType = bt;
                    curArg++;
                    // The cast accepts any integer, whether or not it is a defined ObstTypeSymbol
                    // member.
                    var symType = (ObstTypeSymbol)(int.Parse(args[curArg]));
                    this.symbolType = symType;
                    curArg++;

                    int argsN = 0;
                    // Only the two rectangular-prism symbols read two doubles. Every other symbol,
                    // the arbitrary prism included, reads none and ignores any further tokens.
                    switch (symType)
                    {
                        // Elementary primitives
                        case ObstTypeSymbol.OTS_RECT_PRISM_BOTTOM_LEFT_CORNER:
                        case ObstTypeSymbol.OTS_RECT_PRISM_CENTER:
                            argsN = 2;
                            break;
                    }

                    for (int i = 0; i < argsN; i++)
                    {
                        // Parses with the Float style and en-US culture, so "600.5" and "6e2" are
                        // accepted but "1,200" is not.
                        var f1 = double.Parse(args[curArg], System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.CreateSpecificCulture("en-US"));
                        this.param.Add(f1);
                        curArg++;
                    }

                    return true;
                }
                catch (Exception)
                {

                }
            }
            return false;
        }

        /// <summary>
        /// Создание типа препятствия с символом неопределенного типа
        /// </summary>
        /// <returns></returns>
        public static ObstType Create()
        {
            return new ObstType();
        }

        /// <summary>
        /// Создание типа препятствия с символом "Произвольная призма"
        /// </summary>
        /// <returns></returns>
        public static ObstType CreateArbitraryPrism(int style, int bordertype)
        {
            // Leaves param empty, matching the zero parameters that Parse reads for this symbol.
            var newInst = new ObstType();
            newInst.style = style;
            newInst.symbolType = ObstTypeSymbol.OTS_ARBITRARY_PRISM;
            newInst.borderType = bordertype;

            return newInst;
        }

        public int Style
        {
            get
            {
                return this.style;
            }
            set
            {
                this.style = value;
            }
        }

        public ObstTypeSymbol Type
        {
            get
            {
                return this.symbolType;
            }
            set
            {
                this.symbolType = value;
            }
        }

        public int BorderType
        {
            get
            {
                return this.borderType;
            }
            set
            {
                this.borderType = value;
            }
        }

        public List<double> Params
        {
            get
            {
                return this.param;
            }
            set
            {
                this.param = value;
            }
        }
    }
}
