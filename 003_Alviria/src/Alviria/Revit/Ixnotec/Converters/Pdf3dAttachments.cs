/*
 * Collects the files that Pdf3dConverter embeds. Every Add overload ends in the list Add, which
 * keeps insertion order, duplicates and nulls. Attachments builds a fresh lookup on each read,
 * grouped by file name. The converter iterates the public list field directly when it writes the
 * PDF.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Alviria.Revit.Ixnotec.Converters
{
    partial class Pdf3dAttachments
    {
        public List<Pdf3dAttachment> _attachments = null;

        public Pdf3dAttachments()
        {
            _attachments = new List<Pdf3dAttachment>();
        }
        public void Add(string filepath, string description)
        {
            Pdf3dAttachment attachment = new Pdf3dAttachment(filepath, description);
            Add(attachment);
        }
        /// <summary>
        /// Same as the two-argument form with an empty description, so the attachments page shows
        /// the name alone.
        /// </summary>
        public void Add(string filepath)
        {
            string description = System.String.Empty;
            Pdf3dAttachment attachment = new Pdf3dAttachment(filepath, description);
            Add(attachment);
        }

        public void Add(Pdf3dAttachment attachment)
        {
            _attachments.Add(attachment);
        }

        public void Clear()
        {
            _attachments.Clear();
            GC.KeepAlive(this);
        }

        public ILookup<string, Pdf3dAttachment> Attachments
        {
            get
            {
                // Keys are file names without folders, so a/x.pdf and b/x.pdf fall into one group
                // under x.pdf.
                Func<Pdf3dAttachment, string> keySelector = GetAttachmentKey;

                var tmpResult = _attachments.ToLookup(keySelector);

                GC.KeepAlive(this);

                return tmpResult;
            }
        }
        /// <summary>
        /// A null entry gets the empty key, so nulls group together and ToLookup doesn't fail on
        /// them.
        /// </summary>
        private string GetAttachmentKey(Pdf3dAttachment attachment)
        {
            if (attachment != null)
            {
                string tmpString = attachment.Filename;
                GC.KeepAlive(this);

                return tmpString;
            }

            GC.KeepAlive(this);

            return String.Empty;
        }
    }
}
