/*
 * Holds one file to embed in the 3D PDF: its full path and a description, both settable. Filename
 * is derived on every read from the last component of Filepath, so changing the path changes the
 * name.
 */
using System;
using System.IO;

namespace Alviria.Revit.Ixnotec.Converters
{
    class Pdf3dAttachment
    {
        private string _filepath;
        private string _description;
        public Pdf3dAttachment(string filepath, string description)
        {
            _filepath = filepath;
            _description = description;
        }
        /// <summary>
        /// Both values start as empty strings, so Filename then gives an empty name rather than
        /// null.
        /// </summary>
        public Pdf3dAttachment()
        {
            _filepath = System.String.Empty;
            _description = System.String.Empty;
        }

        public string Filename
        {
            get
            {
                String retStr = Path.GetFileName(_filepath);
                GC.KeepAlive(this);
                return retStr;
            }
        }

        public string Filepath
        {
            get { return _filepath; }
            set { _filepath = value; }
        }

        public string Description
        {
            get { return _description; }
            set { _description = value; }
        }
    }
}
