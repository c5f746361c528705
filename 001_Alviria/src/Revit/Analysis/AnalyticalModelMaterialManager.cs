/*
 * Caches the document's analytical materials in a static list and reads a material table from a
 * text file. Init must run before the lookups. It collects every non-type Material element, wraps
 * each one in AnalyticalModelMaterial, keeps those whose Material is non-null and replaces the
 * cached list. The two lookup methods read only that cache.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Alviria.Revit.Utils;

namespace Alviria.Revit.Analysis
{
    public class AnalyticalModelMaterialManager
    {
        /// <summary>
        /// Both constructors are private and empty, so the class is used only through its static
        /// members.
        /// </summary>
        private AnalyticalModelMaterialManager(AnalyticalModelMaterialManager other)
        {
        }

        private AnalyticalModelMaterialManager()
        {
        }

        public static void Init(Document document)
        {
            List<AnalyticalModelMaterial> list = new List<AnalyticalModelMaterial>();
            using (FilteredElementCollector collector = new FilteredElementCollector(document))
            {
                foreach (Element item in collector.OfClass(typeof(Autodesk.Revit.DB.Material)).WhereElementIsNotElementType()
                             .ToElements())
                {
                    AnalyticalModelMaterial analyticalModelMaterial = new AnalyticalModelMaterial(item as Autodesk.Revit.DB.Material);
                    if (analyticalModelMaterial.Material != null)
                    {
                        list.Add(analyticalModelMaterial);
                    }
                }

                // The list is swapped in whole, so a second Init on another document drops the
                // first document's materials.
                s_AnalyticalMaterials = list;
            }
        }

        public static AnalyticalModelMaterial GetMaterialByAnalyticalElementTypeId(Document document, int analyticalElementTypeId)
        {
            // Linear scan that returns the first material with a matching type id, or null when
            // none matches or Init has not yet filled the cache.
            foreach (AnalyticalModelMaterial current in s_AnalyticalMaterials)
            {
                if (current.AnalyticalElementTypeId == analyticalElementTypeId)
                {
                    return current;
                }
            }

            return null;
        }

        public static List<AnalyticalModelMaterial> GetAnalyticalMaterials(Document document)
        {
            // Returns the cached list itself, not a copy, so changes the caller makes affect later
            // lookups.
            return s_AnalyticalMaterials;
        }

        /// <summary>
        /// Each line must hold exactly six tokens separated by spaces or tabs: a name and five
        /// integers. For example, "Steel 1 2 3 4 5" maps "Steel" to (1, 2, 3, 4, 5). Lines with any
        /// other token count are skipped, and a missing file yields an empty dictionary.
        /// </summary>
        public static Dictionary<string, Tuple<int, int, int, int, int>> GetMaterialsFromConfigFile()
        {
            Dictionary<string, Tuple<int, int, int, int, int>> dictionary = new Dictionary<string, Tuple<int, int, int, int, int>>();
            if (File.Exists(Configuration.MaterialsFilepath))
            {
                string[] array = File.ReadAllLines(Configuration.MaterialsFilepath);
                for (int i = 0; i < array.Length; i++)
                {
                    string[] array2 = array[i].Split(new char[2] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
                    if (array2.Length != 6)
                    {
                        continue;
                    }

                    string text = array2[0].Trim();
                    string s = array2[1].Trim();
                    string s2 = array2[2].Trim();
                    string s3 = array2[3].Trim();
                    string s4 = array2[4].Trim();
                    string s5 = array2[5].Trim();
                    try
                    {
                        int item = int.Parse(s);
                        int item2 = int.Parse(s2);
                        int item3 = int.Parse(s3);
                        int item4 = int.Parse(s4);
                        int item5 = int.Parse(s5);
                        dictionary.Add(text, Tuple.Create(item, item2, item3, item4, item5));
                    }
                    catch (Exception)
                    {
                        // An unparsable number or a name that was already added throws here, and
                        // the whole result becomes null instead of a partial table.
                        return null;
                    }
                }
            }

            return dictionary;
        }

        private static List<AnalyticalModelMaterial> s_AnalyticalMaterials =
            new List<AnalyticalModelMaterial>();
    }
}
