/*
 * Base for the top-level schedule blocks of a text model. Each block has a name, a comment and the
 * owning model, and must render itself as text and parse that text back. WriteAsFile saves the
 * text to a file named after the block.
 */
using System;

namespace Alviria.Revit.Ixnotec.FlatText
{
    public abstract class IScheldueBase
    {
        private System.String _name;
        private System.String _comment;
        private IxnotecModel _parent;

        public abstract string AsString();

        public abstract bool Parse(string input);

        public IScheldueBase()
        {
            _name = string.Empty;
            _comment = string.Empty;
            _parent = null;
        }

        public string Name
        {
            get
            {
                return _name;
            }
            set
            {
                _name = value;
            }
        }

        public string Comment
        {
            get
            {
                return _comment;
            }
            set
            {
                _comment = value;
            }
        }

        public IxnotecModel Parent
        {
            get
            {
                return _parent;
            }
            set
            {
                _parent = value;
            }
        }

        public virtual bool IsEmpty()
        {
            return false;
        }

        public virtual string AsString(bool includeName)
        {
            // The base version ignores includeName and returns the same text as AsString().
            return AsString();
        }

        public virtual void WriteAsFile(string folderPath)
        {
            if (!IsEmpty())
            {
                // The name's leading character is dropped for the file name, so "@A-INFO-2-2" is
                // written as "A-INFO-2-2.txt". The name must have at least one character or
                // Substring throws.
                string rightString = _name.Substring(1);
                string path = string.Format("{0}.txt", rightString);

                System.IO.File.WriteAllText(System.IO.Path.Combine(folderPath, path), AsString());
            }

            GC.KeepAlive(this);
        }
    }
}
