/*
 * Defines a color scale (a name, a value range, marks and a map from relative position to color)
 * and a singleton registry that loads the scales from a JSON file when it is built.
 * CreateColorSettings finds a scale by name and turns its colors into Revit analysis display
 * settings, placing each relative position within the data's actual minimum-to-maximum range.
 * GetScale returns a scale by name. Both lookups take the first scale whose name matches and
 * return null when none does.
 */
using System;
using System.Collections.Generic;
using System.Windows.Media;
using Autodesk.Revit.DB.Analysis;
using Autodesk.Revit.DB;
using System.Drawing;

namespace Alviria.Revit.Ixnotec
{
    /// <summary>
    /// Plain data record filled by JSON deserialization; the initializers below supply the value
    /// for any property the JSON leaves out.
    /// </summary>
    public class Scale
    {
        public string Name { get; set; } = string.Empty;

        public string Comment { get; set; } = string.Empty;

        /// <summary>
        /// -1 means unset; Init replaces it with the scale's position in the loaded list.
        /// </summary>
        public int Index
        {
            get;set;
        } = -1;

        public int Type1 //scale tip (palette tip) (Autocell tip)
        {
            get; set;
        } = 1;


        public int Type2  //model value tip
        {
            get; set;
        } = 1; 

        public int MarkType
        {
            get; set;
        } = 1;   //1 - for autocell, 2 - uniform scale, 3 - key scale


        public int ScaleDirection
        {
            get; set;
        } = 1; // 1 - negative to positive, 2 - positive to negative


        //start and end of the scale
        public double Start
        {
            get; set;
        } = 0;

        public double End
        {
            get; set;
        } = 1;

        
        public int NumberOfColorGradations
        {
            get; set;
        } = 25;


#pragma warning disable CA1707
        public int NumberOfUniformScaleMarks
        {
            get; set;
        } = 5;
#pragma warning restore CA1707


        public List<double> ScaleMarks
        {
            get; set;
        } = new List<double>();

      
        public List<int> ValueTypes
        {
            get; set;
        } = new List<int>();


        /// <summary>
        /// Keys are relative positions kept in ascending order, so enumeration runs from the lowest
        /// key to the highest; CreateColorSettings relies on this to treat the first and last
        /// entries as the ends of the scale.
        /// </summary>
        public SortedDictionary<double, System.Windows.Media.Color> Colors
        {
            get; set;
        } = new SortedDictionary<double, System.Windows.Media.Color>();
    }

    public class ScalesCfg
    {
        /// <summary>
        /// Building this field runs the constructor and therefore Init, so the file is read the
        /// first time the type is used.
        /// </summary>
        private static readonly ScalesCfg instance_ = new ScalesCfg();

        private List<Scale> scales_;

        private ScalesCfg()
        {
            scales_ = new List<Scale>();
            Init();
        }

        /// <summary>
        /// Example of the middle-color mapping: with min 10, max 30 and key 0.25, the entry sits at
        /// 10 + 0.25 × 20 = 15. The first color is pinned to the minimum and the last to the
        /// maximum, whatever their keys.
        /// </summary>
        public AnalysisDisplayColorSettings CreateColorSettings(string paletteName, Tuple<double, double> minMax)
        {
            int i = 0;
            List<AnalysisDisplayColorEntry> ranges = new List<AnalysisDisplayColorEntry>();
            AnalysisDisplayColorSettings rangeSettings = new AnalysisDisplayColorSettings();
            foreach (Scale scale in instance_.Scales)
            {
                if (paletteName != scale.Name) continue;

                double delta = minMax.Item2 - minMax.Item1;

                foreach (KeyValuePair<double, System.Windows.Media.Color> color in scale.Colors)
                {
                    // When min equals max, keys cannot be spread over a range, so only the first
                    // and last colors are kept, at values 0 and 1, and the middle colors are
                    // dropped.
                    if (delta == 0)
                    {
                        if (i == 0)
                        {
                            // The 0.8 factor darkens MinColor, and the cast truncates: a channel
                            // of 179 becomes 143.2, stored as 143.
                            rangeSettings.MinColor = new Autodesk.Revit.DB.Color((byte)((double)color.Value.R * 0.8), (byte)((double)color.Value.G * 0.8), (byte)((double)color.Value.B * 0.8));
                            ranges.Add(new AnalysisDisplayColorEntry(new Autodesk.Revit.DB.Color(color.Value.R, color.Value.G, color.Value.B), 0));
                        }
                        else if (i == scale.Colors.Count - 1)
                        {
                            rangeSettings.MaxColor = new Autodesk.Revit.DB.Color(color.Value.R, color.Value.G, color.Value.B);
                            ranges.Add(new AnalysisDisplayColorEntry(new Autodesk.Revit.DB.Color(color.Value.R, color.Value.G, color.Value.B), 1));
                        }

                        i++;
                        continue;
                    }

                    if (i == 0)
                    {
                        rangeSettings.MinColor = new Autodesk.Revit.DB.Color((byte)((double)color.Value.R * 0.8), (byte)((double)color.Value.G * 0.8), (byte)((double)color.Value.B * 0.8));
                        ranges.Add(new AnalysisDisplayColorEntry(new Autodesk.Revit.DB.Color(color.Value.R, color.Value.G, color.Value.B), minMax.Item1));
                    }
                    else if (i == scale.Colors.Count - 1)
                    {
                        rangeSettings.MaxColor = new Autodesk.Revit.DB.Color(color.Value.R, color.Value.G, color.Value.B);
                        ranges.Add(new AnalysisDisplayColorEntry(new Autodesk.Revit.DB.Color(color.Value.R, color.Value.G, color.Value.B), minMax.Item2));
                    }
                    else
                    {
                        double div = color.Key * delta;
                        ranges.Add(new AnalysisDisplayColorEntry(new Autodesk.Revit.DB.Color(color.Value.R, color.Value.G, color.Value.B), minMax.Item1 + div));
                    }
                    i++;
                }
                // The collected entries become the intermediate colors in the order the keys were
                // enumerated.
                rangeSettings.SetIntermediateColors(ranges);

                // Returning inside the loop means only the first scale with a matching name is
                // ever used.
                return rangeSettings;
            }
            return null;
        }

        public Scale GetScale(string name)
        {
            // Linear scan with an exact, case-sensitive name comparison.
            foreach (var scale in instance_.scales_)
            {
                if (scale.Name == name)
                {
                    return scale;
                }
            }
            return null;
        }

#pragma warning disable CA1822
        // Reads the palettes from scales_cfg.txt beside the assembly: a JSON list of scales (property names as keys,
        // Colors: relative position 0..1 -> "#RRGGBB"); a scale without Index gets its place in the list.
        public void Init()
        {
            string file = System.IO.Path.Combine(System.IO.Path.GetDirectoryName(typeof(ScalesCfg).Assembly.Location), "scales_cfg.txt");
            // A missing file, or JSON that deserializes to null, leaves an empty list, so Scales
            // is not null after Init.
            scales_ = (System.IO.File.Exists(file) ? Newtonsoft.Json.JsonConvert.DeserializeObject<List<Scale>>(System.IO.File.ReadAllText(file)) : null) ?? new List<Scale>();
            // An Index given in the file is kept as is, even if it repeats another scale's Index.
            for (int i = 0; i < scales_.Count; i++)
                if (scales_[i].Index < 0) scales_[i].Index = i;
        }
#pragma warning restore CA1822

        public List<Scale> Scales
        {
            get { return scales_; }
            // Replacing the list changes what both lookups see, because they read this same field.
            set { scales_ = value; }
        }

        public static ScalesCfg Instance
        {
            get { return instance_; }
        }
    }
}
