/*
 * Writes a fire-safety model built for one view to disk, either as a single text file or as a
 * folder, or returns it as UTF-8 bytes. Callers set the output directory first, then export; each
 * file or folder export stores its name on the instance and the full path on the model. Static
 * state is shared by all instances, so export names keep counting across instances.
 */
using System;
using System.Text;
using System.IO;
using System.Windows.Forms;

using Autodesk.Revit.DB;
using View = Autodesk.Revit.DB.View;


using Alviria.Revit.Ixnotec.FlatText;

namespace Alviria.Revit.Ixnotec
{
    public partial class FlatTextExporter
    {
        /// <summary>
        /// Appears in each export name and rises by one after each file or folder export. For
        /// example, LKID X, number 3 and view id 120 give X#1=A3-Model-120.txt.
        /// </summary>
        static int MODEL_NUMBER = 1;

        static string LAST_EXPORT_FOLDER = string.Empty;

        Document doc_ = null;
        View view_ = null;

        /// <summary>
        /// Empty until SetOutputDir is called, and Path.Combine then yields a path relative to the
        /// process's current directory.
        /// </summary>
        string outputDir_ = string.Empty;

        string outputFilename_ = string.Empty;

        public FlatTextExporter(Document doc, View view)
        {
            this.doc_ = doc;
            this.view_ = view;
        }

        public void ExportAsMonolithFile(IxnotecModel flatTextModel)
        {
            if (flatTextModel == null)
                return;

            int? revitId = this.view_.Id.IntegerValue;
            string filename = $"{flatTextModel.LKID}#1=A{MODEL_NUMBER}-Model-{revitId}.txt";

            this.outputFilename_ = filename;

            string m_outputFile = Path.Combine(this.outputDir_, filename);
            LAST_EXPORT_FOLDER = this.outputDir_;
            // The counter and last folder change before the write, so they stay changed if the
            // write throws.
            MODEL_NUMBER++;

            File.WriteAllText(m_outputFile, ExportAsString(flatTextModel));

            flatTextModel.Filepath = m_outputFile;

            GC.KeepAlive(this);
        }

        /// <summary>
        /// Leaves the counter, last folder and output filename untouched.
        /// </summary>
        public byte[] ExportAsBytes(IxnotecModel flatTextModel)
        {
            var jsonModel = ExportAsString(flatTextModel);
            var bytes = Encoding.UTF8.GetBytes(jsonModel);

            GC.KeepAlive(this);

            return bytes;
        }

        public void ExportAsFolder(IxnotecModel flatTextModel)
        {
            if (flatTextModel == null)
                return;

            flatTextModel.UpdateComments();

            int? revitId = this.view_.Id.IntegerValue;

            string filename = $"{flatTextModel.LKID}#1=A{MODEL_NUMBER}-Model-{revitId}";

            this.outputFilename_ = filename;

            string outputFile = Path.Combine(this.outputDir_, filename);


            // If this throws, the counter and last folder below stay unchanged.
            flatTextModel.WriteAsFolder(outputFile);

            flatTextModel.Filepath = outputFile;

            LAST_EXPORT_FOLDER = this.outputDir_;
            MODEL_NUMBER++;
        }

        public string ExportAsString(IxnotecModel flatTextModel)
        {
            flatTextModel.UpdateComments();
            return flatTextModel.AsString();
        }

        public string GetOutputFilename()
        {
            return this.outputFilename_;
        }

        public string GetOutputDir()
        {
            return this.outputDir_;
        }

        public void SetOutputDir(string outputDir)
        {
            this.outputDir_ = outputDir;
        }



        public static int ModelNumber
        {
            get { return MODEL_NUMBER; }
        }

        public static string LastExportFolder
        {
            get { return LAST_EXPORT_FOLDER; }
        }
    }
}
