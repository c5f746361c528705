/*
 * Holds one downloaded file as a name, its raw bytes and a type tag. The fields are exposed
 * through plain get/set properties with no checks.
 */
using System;

namespace Alviria.Revit.Ixnotec
{
    class HttpClientRecivedFile
    {
        public HttpClientRecivedFile()
        {
            // A new instance starts with an empty name, null data and the undefined type, so
            // callers can tell an unfilled instance apart from one that holds data.
            var name = string.Empty;
            this.Filename = name;
            this.BinaryData = null;
            this.Type = HttpClientRecivedFileType.HCRF_UNDF;
        }

        String filename;
        byte[] binaryData;
        HttpClientRecivedFileType type;

        /// <summary>
        /// Accessors
        /// </summary>
        public string Filename 
        { 
            get { return filename; }
            set { filename = value; }
        }
        public byte[] BinaryData 
        { 
            get { return binaryData; }
            set { binaryData = value; }
        }
        public HttpClientRecivedFileType Type
        {
            get { return type; }
            set { type = value; }
        }
    }
}
