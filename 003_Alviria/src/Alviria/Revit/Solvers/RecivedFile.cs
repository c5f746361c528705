/*
 * A plain container for one file exchanged with a solver: its name, raw bytes and type tag.
 * SolverBase keeps lists of these for both sent and received files.
 */
using System;

namespace Alviria.Revit.Solvers
{
    public class RecivedFile
    {
        /// <summary>
        /// For received files, CalculationService joins this name to its work directory, so it may
        /// include subfolders.
        /// </summary>
        string filename_;
        byte[] binaryData_;
        RecivedFileType type_;

        public RecivedFile()
        {
            filename_ = string.Empty;
            // BinaryData stays null until set; CalculationService passes it to File.WriteAllBytes,
            // which throws on null.
            binaryData_ = null;
            type_ = RecivedFileType.EAPICRFT_UNDF;
        }

        public string Filename
        {
            get { return filename_; }
            set { filename_ = value; }
        }

        public byte[] BinaryData
        {
            get { return binaryData_; }
            set { binaryData_ = value; }
        }

        public RecivedFileType Type
        {
            get { return type_; }
            set { type_ = value; }
        }
    }
}
