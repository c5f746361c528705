/*
 * Holds process-wide static state for result colouring and pattern mapping: the valid and invalid
 * colours, colour scales read from text files in a Palette folder, and named pattern lists parsed
 * from text. Scale loaders return an empty dictionary when the folder or file is missing. Parse
 * first reloads the map colours from the Palette folder next to the assembly, then rebuilds the
 * pattern dictionary and stores the raw content. Since all state is static, each call to Parse or
 * LoadMapScale replaces the values every caller sees.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Runtime.InteropServices;
using Autodesk.Revit.DB;

namespace Alviria.Revit.Analysis
{
    public class MappingDictionary
    {
        static string content;
        public static string Content
        {
            get { return content; }
            set { content = value; }
        }


        /// <summary>
        /// Defaults used until LoadMapScale reads mapscale.txt successfully.
        /// </summary>
        static Color m_ColorValid = new Color(0, 255, 0); // Green
        public static Color ColorValid
        {
            get { return m_ColorValid; }
        }

        static Color m_ColorInvalid = new Color(255, 0, 0); // Red
        public static Color ColorInvalid
        {
            get { return m_ColorInvalid; }
        }

        /// <summary>
        /// Each line needs five space- or tab-separated fields: key, red, green, blue and an
        /// integer flag, so "0.5 255 128 0 1" maps 0.5 to colour (255,128,0) with flag 1. Lines
        /// with another field count are skipped. A bad number or duplicate key throws in the inner
        /// try, is written to debug output and skips the line, so the first occurrence of a key
        /// wins.
        /// </summary>
        private static Dictionary<double, Tuple<Color, int>> LoadScale(string rootFolder, string scaleFilename)
        {
            Dictionary<double, Tuple<Color, int>> ret = new Dictionary<double, Tuple<Color, int>>();
            string dir = System.IO.Path.Combine(rootFolder, "Palette");
            if (!System.IO.Directory.Exists(dir))
                return ret;

            string filepath = System.IO.Path.Combine(dir, scaleFilename);
            if (!System.IO.File.Exists(filepath))
                return ret;

            try
            {
                string[] lines = System.IO.File.ReadAllLines(filepath);
                for (int i = 0; i < lines.Length; i++)
                {
                    string line = lines[i];
                    // No empty entries are removed, so a double space between fields adds an empty
                    // field, giving six fields, and the line is skipped.
                    string[] textPair = line.Split(new char[] { ' ', '\t' });
                    try
                    {
                        if (textPair.Length == 5)
                        {
                            // The key is parsed with en-US rules, so '.' is the decimal separator
                            // whatever the system locale; byte.Parse rejects colour values above
                            // 255.
                            var cultureInfo = CultureInfo.CreateSpecificCulture("en-US");
                            double key = Double.Parse(textPair[0], NumberStyles.Float, cultureInfo);
                            Color color = new Color(byte.Parse(textPair[1]), byte.Parse(textPair[2]), byte.Parse(textPair[3]));
                            int flag = int.Parse(textPair[4]);
                            ret.Add(key, new Tuple<Color, int>(color, flag));
                        }
                    }
                    catch (Exception ex)
                    {
                        System.Diagnostics.Debug.WriteLine(ex.Message);
                    }
                }
            }
            catch (Exception ex)
            {
                // Covers a failed file read, returning whatever was collected, which is empty in
                // that case.
                System.Diagnostics.Debug.WriteLine(ex.Message);
            }
            return ret;
        }
        /// <summary>
        /// Resolves the Palette folder next to the loaded assembly.
        /// </summary>
        private static Dictionary<double, Tuple<Color, int>> LoadScale(string scaleFilename)
        {
            var assemblyPath = System.IO.Path.GetDirectoryName(typeof(MappingDictionary).Assembly.Location);
            return LoadScale(assemblyPath, scaleFilename);
        }

        public static Dictionary<double, Tuple<Color, int>> LoadDiffuseScale(string rootFolder)
        {
            return LoadScale(rootFolder, "diffusescale.txt");
        }

        public static Dictionary<double, Tuple<Color, int>> LoadDiffuseScale()
        {
            return LoadScale("diffusescale.txt");
        }

        public static Dictionary<double, Tuple<Color, int>> LoadDirectScale(string rootFolder)
        {
            return LoadScale(rootFolder, "directscale.txt");
        }

        public static Dictionary<double, Tuple<Color, int>> LoadDirectScale()
        {
            return LoadScale("directscale.txt");
        }

        public static Dictionary<double, Tuple<Color, int>> LoadDiffuseScatteringScale(string rootFolder)
        {
            return LoadScale(rootFolder, "diffusescatteringscale.txt");
        }

        public static Dictionary<double, Tuple<Color, int>> LoadTransmittanceScale(string rootFolder)
        {
            return LoadScale(rootFolder, "transmittancescale.txt");
        }

        /// <summary>
        /// The return is marshalled as a one-byte bool for interop callers.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        public static bool LoadMapScale(string rootFolder)
        {
            string dir = System.IO.Path.Combine(rootFolder, "Palette");
            if (!System.IO.Directory.Exists(dir))
                return false;

            string filepath = System.IO.Path.Combine(dir, "mapscale.txt");
            if (!System.IO.File.Exists(filepath))
                return false;

            try
            {
                string[] lines = File.ReadAllLines(filepath);
                if (lines.Length >= 2)
                {
                    string[] firstLine = lines[0].Split(new char[] { ' ', '\t' });
                    string[] secondLine = lines[1].Split(new char[] { ' ', '\t' });
                    if (firstLine.Length >= 4 && secondLine.Length >= 4)
                    {
                        m_ColorValid = new Color(byte.Parse(firstLine[0]), byte.Parse(firstLine[1]), byte.Parse(firstLine[2]));
                        m_ColorInvalid = new Color(byte.Parse(secondLine[0]), byte.Parse(secondLine[1]), byte.Parse(secondLine[2]));
                        return true;

                    }
                }
            }
            catch (Exception ex)
            {
                System.Diagnostics.Debug.WriteLine(ex.Message);
            }
            return false;
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public static bool LoadMapScale()
        {
            var assemblyPath = System.IO.Path.GetDirectoryName(typeof(MappingDictionary).Assembly.Location);
            return LoadMapScale(assemblyPath);
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public static bool Read(string filePath)
        {
            // A missing file returns false without touching the patterns or stored content.
            if (!System.IO.File.Exists(filePath))
                return false;
            string strText = System.IO.File.ReadAllText(filePath);
            return Parse(strText);
        }

        /// <summary>
        /// Pattern lists keyed by section name, replaced as a whole by each Parse.
        /// </summary>
        static Dictionary<string, List<string>> m_Patterns = null;

        [return: MarshalAs(UnmanagedType.U1)]
        public static bool Parse(string content)
        {
            // The result is ignored, so when mapscale.txt is absent the colours keep their
            // previous values.
            MappingDictionary.LoadMapScale();

            m_Patterns = new Dictionary<string, List<string>>();
            string name = string.Empty;
            string line;
            int endPos;
            string s = " \t";
            System.IO.StringReader sr = new System.IO.StringReader(content);
            line = sr.ReadLine();
            while (line != null)
            {
                line = line.Trim();
                if (line.StartsWith("@"))
                {
                    // The name is the first whitespace-separated token without its '@', so "@Walls
                    // extra" gives "Walls". A repeated header reuses the existing list, so its
                    // entries accumulate. A lone "@" or "@ Walls" gives an empty name, and the
                    // lines after it are ignored until the next header.
                    name = line.Split(s.ToCharArray(), System.StringSplitOptions.RemoveEmptyEntries)[0].Substring(1).Trim();
                    if (!m_Patterns.ContainsKey(name))
                    {
                        List<string> pattern = new List<string>();
                        m_Patterns.Add(name, pattern);
                    }
                }
                else if ((!line.StartsWith("/")) && (!string.IsNullOrEmpty(name)) && (!string.IsNullOrEmpty(line))
                    && (!string.IsNullOrWhiteSpace(line)))
                {
                    // Everything from the first '/' onward is dropped, so "wall* // note" becomes
                    // "wall*", including any '/' that belongs to the pattern itself.
                    endPos = line.IndexOf("/");
                    if (endPos > 0)
                        line = line.Substring(0, endPos).Trim();
                    m_Patterns[name].Add(line);
                }
                line = sr.ReadLine();
            }
            // Content is stored only after parsing completes, and the method then returns true.
            MappingDictionary.content = content;

            return true;
        }
    }
}
