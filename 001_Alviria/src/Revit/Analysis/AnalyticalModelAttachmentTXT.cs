/*
 * Holds a text file as an analytical-model attachment, kept as one string rather than bytes.
 * CreateFromFile reads the whole file and its creation time into the inherited fields and then
 * calls CreateEntity. WriteToFile writes the string back out, and GetTextData returns it. Both
 * constructors set the content type to "TXT".
 */
using System;
using System.IO;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Analysis;
using Autodesk.Revit.DB.ExtensibleStorage;
using Autodesk.Revit.UI;

namespace Alviria.Revit.Analysis
{
    public class AnalyticalModelAttachmentTXT : AnalyticalModelAttachmentBase
    {
        public AnalyticalModelAttachmentTXT(Entity entity) : base(entity)
        {
            this.contentType_ = "TXT";
        }

        public AnalyticalModelAttachmentTXT()
        {
            this.contentType_ = "TXT";
        }

        /// <summary>
        /// Returns false for a path that does not exist. Otherwise the text and the
        /// culture-formatted creation time are both set before CreateEntity runs.
        /// </summary>
        public override bool CreateFromFile(string filePath)
        {
            bool result;
            if (File.Exists(filePath))
            {
                this.textData_ = File.ReadAllText(filePath);
                DateTime creationTime = new FileInfo(filePath).CreationTime;
                this.creationDatetime_ = creationTime.ToString();
                this.CreateEntity();
                result = true;
            }
            else
            {
                result = false;
            }
            return result;
        }

        public override bool WriteToFile(string filePath)
        {
            bool result;
            // Both null and empty text return false, so an empty file loaded here cannot be
            // written back out. Exceptions from the write are printed to the console and also
            // return false.
            if (string.IsNullOrEmpty(this.textData_))
            {
                GC.KeepAlive(this);
                result = false;
            }
            else
            {
                try
                {
                    File.WriteAllText(filePath, this.textData_);
                    GC.KeepAlive(this);
                    result = true;
                }
                catch (Exception ex)
                {
                    Console.WriteLine(ex.Message);
                    result = false;
                }
            }
            return result;
        }

        public string GetTextData()
        {
            return this.textData_;
        }
    }
}
