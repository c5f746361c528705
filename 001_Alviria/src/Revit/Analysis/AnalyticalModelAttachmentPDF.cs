/*
 * Holds a PDF file as an analytical-model attachment in the form of raw bytes. CreateFromFile
 * copies a file's bytes and creation time into the inherited fields and then calls CreateEntity.
 * WriteToFile saves those bytes to a path, and GetBinaryData hands them out. Both constructors set
 * the content type to "PDF", and the Entity overload also forwards the entity to the base.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Analysis;
using Autodesk.Revit.DB.ExtensibleStorage;
using Autodesk.Revit.UI;

namespace Alviria.Revit.Analysis
{
    public class AnalyticalModelAttachmentPDF : AnalyticalModelAttachmentBase
    {
        public AnalyticalModelAttachmentPDF(Entity entity) : base(entity)
        {
            this.contentType_ = "PDF";
        }

        public AnalyticalModelAttachmentPDF()
        {
            this.contentType_ = "PDF";
        }

        /// <summary>
        /// A missing file returns false and leaves every field unchanged. CreateEntity is called
        /// only once the byte list and the local creation time, formatted by DateTime.ToString in
        /// the current culture, are both set.
        /// </summary>
        public override bool CreateFromFile(string filePath)
        {
            bool result;
            if (File.Exists(filePath))
            {
                this.binaryData_ = new List<byte>(File.ReadAllBytes(filePath));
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
            // Returns false when no bytes have been loaded. An empty list still produces an empty
            // file, and any exception from the write is printed and returns false.
            if (this.binaryData_ == null)
            {
                result = false;
            }
            else
            {
                try
                {
                    File.WriteAllBytes(filePath, this.binaryData_.ToArray());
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

        public List<byte> GetBinaryData()
        {
            return this.binaryData_;
        }
    }
}
