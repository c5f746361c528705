/*
 * Converts the model's flat text to and from one string. AsString output is UTF-8 encoded,
 * gzip-compressed and base64-coded, and the reverse path decodes that string and hands the text to
 * Parse. The save and load methods move the string through one named string property, and they
 * return false for a null or invalid property object.
 */
using System;
using System.IO;
using System.IO.Compression;
using System.Text;
using Alviria.Revit.Analysis;

namespace Alviria.Revit.Ixnotec.FlatText
{
    public partial class IxnotecModel : IObjectBase
    {
        // Name of the string property of the model's property object that holds the flat text.
        public const string ModelPropertyName = "IxnotecModel";

        // The flat text, gzip-packed and base64-coded, as it is kept in a string property.
        public string ToBinaryString()
        {
            using (var buffer = new MemoryStream())
            {
                using (var zip = new GZipStream(buffer, CompressionMode.Compress))
                {
                    byte[] text = Encoding.UTF8.GetBytes(AsString());
                    zip.Write(text, 0, text.Length);
                }
                // Disposing the GZipStream first flushes the gzip tail into the buffer, and
                // ToArray still works on the MemoryStream that this disposal closes.
                return Convert.ToBase64String(buffer.ToArray());
            }
        }

        public bool FromBinaryString(string value)
        {
            // Null or empty input returns false before anything is parsed.
            if (string.IsNullOrEmpty(value))
                return false;
            using (var zip = new GZipStream(new MemoryStream(Convert.FromBase64String(value)), CompressionMode.Decompress))
            using (var reader = new StreamReader(zip, Encoding.UTF8))
            {
                bool ok = Parse(reader.ReadToEnd());
                // LKID is then taken from a description line such as "LKID: abc", which becomes
                // "abc". The last such line wins, and Parse's result is returned either way.
                foreach (string line in Info.Description)
                    if (line.StartsWith("LKID:", StringComparison.OrdinalIgnoreCase))
                        lkid_ = line.Substring(5).Trim();
                return ok;
            }
        }

        public bool saveToModelPropertyObject(FireAnalyticalPropertyObject propertyObject)
        {
            if (propertyObject == null || !propertyObject.IsValid)
                return false;
            propertyObject.SetStringProperty(ModelPropertyName, ToBinaryString());
            return true;
        }

        public bool loadFromModelPropertyObject(FireAnalyticalPropertyObject propertyObject)
        {
            if (propertyObject == null || !propertyObject.IsValid)
                return false;
            return FromBinaryString(propertyObject.GetStringProperty(ModelPropertyName));
        }

        // A new model identity (a new session is keyed by it).
        public void UpdateLKID()
        {
            LKID = Guid.NewGuid().ToString("N");
        }
    }
}
