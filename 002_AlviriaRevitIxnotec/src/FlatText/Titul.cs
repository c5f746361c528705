/*
 * Defines the typed entries of a title section. Each entry keeps a numeric TitulItemType and reads
 * or writes itself as one line of whitespace-separated tokens. The identifier and name variants
 * keep their values in the inherited Name and Comment fields and hand that part of the line to the
 * shared ParseNameComment and AppendNameComment helpers. The version variant carries two integers
 * instead. Each Parse returns false rather than throwing when required tokens are missing or a
 * number does not parse.
 */
using System;
using System.Xml.Serialization;
using System.Windows.Forms;

namespace Alviria.Revit.Ixnotec.FlatText
{
    public abstract class TitulItem : IObjectBase
    {
        protected TitulItem()
        {
            // Entries start as FT_TTT_UNKNOWN until Parse or a caller sets Type.
            this.type = TitulItemType.FT_TTT_UNKNOWN;
        }

        public override abstract string AsString();

        public override abstract bool Parse(string input);

        public TitulItemType Type
        {
            get { return this.type; }
            set { this.type = value; }
        }

        private TitulItemType type;
    }

    public partial class IdTitulItem : TitulItem
    {
        private IdTitulItem(string id) : this()
        {
            Name = id;
        }

        public static IdTitulItem Create(string id)
        {
            return new IdTitulItem(id);
        }

        public static IdTitulItem Create()
        {
            return new IdTitulItem();
        }

        public override string AsString()
        {
            string output = null;

            // The type is written as its integer value, so it reads back through the int.Parse in
            // Parse.
            output += String.Format("{0} ", (int)Type);

            AppendNameComment(ref output);

            return output;
        }

        public override bool Parse(string input)
        {
            // ParseNameComment runs first and may rewrite input before it is split into tokens.
            ParseNameComment(ref input);

            string[] values = input.Split(new string[] { " ", "\t" }, StringSplitOptions.RemoveEmptyEntries);
            if (values.Length >= 1)
            {
                try
                {
                    // The integer is cast without a range check, so an undefined number is kept as
                    // is. Only a non-numeric or overflowing first token lands in the catch and
                    // yields false.
                    this.Type = (TitulItemType)(int.Parse(values[0]));
                    // A missing second token keeps the current Name. For input 5 the type becomes
                    // 5, and the identifier given to Create survives.
                    string val1 = values.Length > 1 ? values[1] : Name;
                    this.Name = val1;
                    return true;
                }
                catch (Exception)
                {
                }
            }
            return false;
        }

        public string Id
        {
            get { return Name; }
            set { Name = value; }
        }
    }

    public partial class NameTitulItem : TitulItem
    {
        private NameTitulItem(string langCode, string title) : this()
        {
            Name = langCode;
            Comment = title;
        }

        public static NameTitulItem Create(string langCode, string title)
        {
            return new NameTitulItem(langCode, title);
        }

        public static NameTitulItem Create()
        {
            return new NameTitulItem();
        }
        public override string AsString()
        {
            string output = null;

            output += String.Format("{0} ", (int)Type);

            AppendNameComment(ref output);

            return output;
        }

        public override bool Parse(string input)
        {
            ParseNameComment(ref input);

            string[] values = input.Split(new string[] { " ", "\t" }, StringSplitOptions.RemoveEmptyEntries);
            if (values.Length >= 1)
            {
                try
                {
                    this.Type = (TitulItemType)(int.Parse(values[0]));
                    string val1 = values.Length > 1 ? values[1] : Name;
                    this.Name = val1;
                    // Only the third token is taken as Comment, and later tokens are ignored. If
                    // the third token is missing, the current value is kept.
                    string val2 = values.Length > 2 ? values[2] : Comment;
                    this.Comment = val2;
                    return true;
                }
                catch (Exception)
                {
                }
            }
            return false;
        }

        public string LangCode
        {
            get { return Name; }
            set { Name = value; }
        }

        public string Title
        {
            get { return Comment; }
            set { Comment = value; }
        }
    }

    public partial class VersionTitulItem : TitulItem
    {
        public static VersionTitulItem Create(int version, int subversion)
        {
            return new VersionTitulItem(version, subversion);
        }

        public static VersionTitulItem Create()
        {
            return new VersionTitulItem();
        }
        public override string AsString()
        {
            string output;

            // Writes the type, version and subversion, each followed by a space. For example, Type
            // 3, Version 2 and SubVersion 1 give "3 2 1 ". No name or comment is written.
            output = String.Format("{0} {1} {2} ", (int)Type, Version, SubVersion);
            return output;
        }

        public override bool Parse(string input)
        {
            ParseNameComment(ref input);

            string[] values = input.Split(new string[] { " ", "\t" }, StringSplitOptions.RemoveEmptyEntries);
            // Fewer than three tokens fail without changing anything.
            if (values.Length >= 3)
            {
                try
                {
                    this.Type = (TitulItemType)(int.Parse(values[0]));
                    int ver = int.Parse(values[1]);
                    this.Version = ver;
                    // Type and Version are already assigned by this point, so a bad third token
                    // returns false with those two fields changed.
                    int sub = int.Parse(values[2]);
                    this.SubVersion = sub;
                    return true;
                }
                catch (Exception)
                {
                }
            }
            return false;
        }

        public int Version
        {
            get { return this.version; }
            set { this.version = value; }
        }

        public int SubVersion
        {
            get { return this.subversion; }
            set { this.subversion = value; }
        }

        private int version;
        private int subversion;
    }
}
