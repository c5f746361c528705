/*
 * Holds the info schedule block: a name built from a fixed prefix and alias plus data-set and
 * file-set numbers, followed by free description lines. The numeric setters rebuild the name each
 * time they are set. Parsing reads a name line and then description lines, and AsString writes
 * them back in the same layout.
 */
using System;
using System.Collections.Generic;
using System.Text;

namespace Alviria.Revit.Ixnotec.FlatText
{
    public class Info : IScheldueBase
    {
        private int _dataSet;
        private int _fileSet;
        private System.String _prefix;
        private List<System.String> _description;

        private System.String _alias;

        protected Info()
        {
            _dataSet = 1;
            _fileSet = 1;
            _prefix = "A";
            _description = null;
            _alias = "INFO";
            // Each setter rebuilds Name from the current fields, so after DataSet the name reads
            // "@A-INFO-2-1" and after FileSet it reads "@A-INFO-2-2".
            this.DataSet = 2;
            this.FileSet = 2;
            this.Name = "@A-INFO-2-2";
            _description = new System.Collections.Generic.List<System.String>();
        }

        public void AppendDescriptionString(string descString)
        {
            _description.Add(descString);
            GC.KeepAlive(this);
        }

        public override string AsString()
        {
            var output = this.Name;
            // Output is a blank line, the name line, then each description line, all ending in
            // CRLF.
            var result = new System.Text.StringBuilder(string.Format("\r\n{0}\r\n", output));

            foreach (var curr in _description)
            {
                result.Append(string.Format("{0}\r\n", curr));
            }
            GC.KeepAlive(this);
            return result.ToString();
        }

        public override bool Parse(string input)
        {
            string lineString;

            // Lines are trimmed and blank ones skipped. The first remaining line goes to ParseName
            // and the rest are appended to the description, which is not cleared first.
            using (var sr = new System.IO.StringReader(input))
            {
                lineString = sr.ReadLine();

                int lineCount = 0;

                if (lineString != null)
                {
                    do
                    {
                        lineString = lineString.Trim();                   // 行頭、行末のスペースとタブを削除

                        // 入力が有効のときのみ
                        if (string.IsNullOrEmpty(lineString) == false)
                        {
                            // @INFO名
                            if (lineCount == 0)
                            {
                                this.ParseName(lineString);
                            }
                            else
                            {
                                _description.Add(lineString);
                            }

                            lineCount++;
                        }

                        lineString = sr.ReadLine();
                    } while (lineString != null);
                }
            }

            GC.KeepAlive(this);
            return true;
        }

        public virtual bool ParseName(string input)
        {
            // The upper-cased input is kept as Name only when it has fewer than four
            // dash-separated parts. Otherwise the parsed numbers go through the setters, which
            // rebuild Name from the fixed prefix and alias, so "@a-info-3-1" gives "@A-INFO-3-1"
            // and so would "@X-FOO-3-1". Non-numeric third or fourth parts make int.Parse throw
            // FormatException.
            this.Name = input.ToUpper();

            var tokens = input.Split('-');
            if (tokens.Length >= 4)
            {
                this.DataSet = int.Parse(tokens[2]);
                this.FileSet = int.Parse(tokens[3]);
            }

            GC.KeepAlive(this);
            return true;
        }


        public static Info Create(int dataset, int fileset, System.String content)
        {
            var result = Info.Create();
            result.DataSet = dataset;
            result.FileSet = fileset;

            // Unlike Parse, this stores content lines exactly as they are, untrimmed and including
            // blank ones.
            string lineString;
            using (var sr = new System.IO.StringReader(content))
            {
                lineString = sr.ReadLine();

                if (lineString != null)
                {
                    do
                    {
                        result._description.Add(lineString);

                        lineString = sr.ReadLine();
                    } while (lineString != null);
                }
            }

            return result;
        }

        public static Info Create()
        {
            var result = new Info();
            result.DataSet = 2;
            result.FileSet = 2;

            return result;
        }

        public int DataSet
        {
            get
            {
                return _dataSet;
            }
            set
            {
                _dataSet = value;
                this.Name = string.Format("@{0}-{1}-{2}-{3}", _prefix, _alias, _dataSet, _fileSet);
                GC.KeepAlive(this);
            }
        }

        public int FileSet
        {
            get
            {
                return _fileSet;
            }
            set
            {
                _fileSet = value;
                this.Name = string.Format("@{0}-{1}-{2}-{3}", _prefix, _alias, _dataSet, _fileSet);
                GC.KeepAlive(this);
            }
        }

        public List<System.String> Description
        {
            get
            {
                // Returns the live list, so changes made by callers show up in AsString.
                return _description;
            }
        }
    }
}
