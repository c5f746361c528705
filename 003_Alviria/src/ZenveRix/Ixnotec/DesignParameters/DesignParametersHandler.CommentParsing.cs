/*
 * Turns element comment strings into lists of Scenario objects. It also builds up, across every
 * call, the list of distinct scenario numbers it has seen. A comment holds three kinds of tagged
 * groups, "@@n=a,b", "$$n=t,x,y" and "&&n=o,p", each keyed by scenario number n. Groups that share
 * a number are merged into the same Scenario. The constructor reads a mapping file located next to
 * the plug-in assembly. The getters hand out the live internal collections, so changes made by a
 * caller show up inside the handler.
 */
using System;
using System.Collections.Generic;
using System.Data.OleDb;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using System.Windows;

namespace ZenveRix.Ixnotec.DesignParameters
{
    public partial class DesignParametersHandler
    {
        // Константы

        private static string s_DefaultClassificatorFileRelativePath = "Mapping\\default_db.txt";

        // Поля
        public static string s_FireEngineeringTypePropertyName = "Пиро.ПТ";
        public static string s_PopulationTypePropertyName = "Пиро.ТН";
        public static string s_FireLoadTypePropertyName = "Пиро.ТПН";
        public static string s_StartTimeOfBurningPropertyName = "Пиро.ВНГ";
        public static string s_FirePointPropertyName = "Пиро.ТВ";
        public static string s_OpennessCoefPropertyName = "Пиро.КО";
        public static string s_PassabilityCoefPropertyName = "Пиро.КП";

        // Поля
        private int scenarioCount_;
        private List<int> scenarioNums_;
        private String fileContent_;
        private Dictionary<string, List<Scenario>> typesMap_;

        // Методы

        public DesignParametersHandler()
        {
            scenarioCount_ = 0;
            scenarioNums_ = new List<int>();
            fileContent_ = String.Empty;
            typesMap_ = new Dictionary<string, List<Scenario>>();

            string path = DesignParametersHandler.s_DefaultClassificatorFileRelativePath;

            // The file is resolved against the folder of the executing assembly, not the process
            // working directory. This lets the mapping be found wherever the host application was
            // started from.
            path = Path.Combine(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location), path);

            this.ReadClassificatorFile(path);
        }
        /// <summary>
        /// Метод, разбирающий строку комментария экземпляра типа элемента с сценариями.
        /// </summary>
        /// <param name="commentString">Строка комментария экземпляра типа элемента с сценариями</param>
        public List<Scenario> ParseCommentString(String commentString)
        {
            // A single exception instance is built up front. Any malformed group aborts the whole
            // parse and no list is returned, but numbers already added to scenarioNums_ during
            // this call stay there.
            Exception ex = new Exception("Invalid string format");

            // This matches population/fire-load groups made only of digits. For example, "@@2=3,5"
            // becomes scenario 2 with PopulationType 3 and FireLoadType 5. Text around a match is
            // ignored.
            var rxPopFireType =
                new Regex(@"@{2}\d+=\d+,\d+",
                          RegexOptions.Singleline);

            // This matches ignition-time and fire-point groups of three comma-separated numbers
            // that may contain a decimal point, for example "$$1=12.5,3.0,4.25".
            var rxCoord =
                new Regex(@"\${2}\d+=(\d+)?.(\d+)?,(\d+)?.(\d+)?,(\d+)?.(\d+)?",
                          RegexOptions.Singleline);

            // This matches coefficient groups. Each side of the comma is a digit run with an
            // optional decimal part, for example "&&1=0.5,2", and both values are then
            // parsed as double.
            var rxKoefs =
                new Regex(@"&{2}\d+=\d+(\.\d+)?,\d+(\.\d+)?",
                          RegexOptions.Singleline);

            MatchCollection matchesPopFireType = rxPopFireType.Matches(commentString);
            MatchCollection matchesCoord = rxCoord.Matches(commentString);
            MatchCollection matchesKoefs = rxKoefs.Matches(commentString);

            List<Scenario> mappedScenarios = new List<Scenario>();

            // Разбор свойств "Пиро.ТН" и "Пиро.ТПН"
            foreach (Match match in matchesPopFireType)
            {
                Scenario scenario;

                // Substring(2) drops the two tag characters. For "@@2=3,5" this leaves "2=3,5",
                // which splits into "2" and "3,5".
                string[] parts0 = match.Value.Substring(2).Split(new string[] { "=" }, StringSplitOptions.RemoveEmptyEntries);
                if (parts0.Length != 2)
                    throw ex;

                int num = -1;
                if (!int.TryParse(parts0[0].Trim(), out num))
                    throw ex;

                scenario = null;
                // The linear search reuses a scenario already created by an earlier group with the
                // same number. If the same group type repeats for one number, the later match
                // overwrites the earlier values.
                foreach (Scenario s in mappedScenarios)
                    if (s.Number == num)
                    {
                        scenario = s;
                        break;
                    }
                if (scenario == null)
                {
                    mappedScenarios.Add(new Scenario(num));
                    scenario = mappedScenarios[mappedScenarios.Count - 1];
                    // scenarioNums_ lives across calls, so it only gains numbers it has not seen,
                    // kept in first-seen order.
                    if (!scenarioNums_.Contains(scenario.Number))
                        scenarioNums_.Add(scenario.Number);
                }

                string[] parts1 = parts0[1].Split(new string[] { "," }, StringSplitOptions.RemoveEmptyEntries);
                if (parts1.Length != 2)
                    throw ex;

                int pt = -1;
                int tn = -1;
                // The first value goes to PopulationType and the second to FireLoadType, despite
                // the local names tn and pt.
                if (!int.TryParse(parts1[0], out tn) ||
                    !int.TryParse(parts1[1], out pt))
                    throw ex;

                scenario.PopulationType = tn;
                scenario.FireLoadType = pt;
            }

            // Разбор свойств "Пиро.ВНГ" и "Пиро.ТВ"
            foreach (Match match in matchesCoord)
            {
                Scenario scenario;
                string[] parts0 = match.Value.Substring(2).Split(new string[] { "=" }, StringSplitOptions.RemoveEmptyEntries);
                if (parts0.Length != 2)
                    throw ex;

                int num = -1;
                if (!int.TryParse(parts0[0].Trim(), out num))
                    throw ex;

                scenario = null;
                foreach (Scenario s in mappedScenarios)
                    if (s.Number == num)
                    {
                        scenario = s;
                        break;
                    }
                if (scenario == null)
                {
                    mappedScenarios.Add(new Scenario(num));
                    scenario = mappedScenarios[mappedScenarios.Count - 1];
                    if (!scenarioNums_.Contains(scenario.Number))
                        scenarioNums_.Add(scenario.Number);
                }

                string[] parts1 = parts0[1].Split(new string[] { "," }, StringSplitOptions.RemoveEmptyEntries);
                if (parts1.Length != 3)
                    throw ex;

                double vNG = -1;
                double vX = 0;
                double vY = 0;

                // Parsing uses the en-US culture, so "." is always the decimal separator
                // regardless of the Windows regional settings. For example, "12.5,3.0,4.25" gives
                // time 12.5, X 3.0 and Y 4.25.
                if (!double.TryParse(parts1[0],
                    NumberStyles.Float,
                    CultureInfo.CreateSpecificCulture("en-US"),
                    out vNG) ||
                    !double.TryParse(parts1[1],
                    NumberStyles.Float,
                    CultureInfo.CreateSpecificCulture("en-US"),
                    out vX) ||
                    !double.TryParse(parts1[2],
                    NumberStyles.Float,
                    CultureInfo.CreateSpecificCulture("en-US"),
                    out vY)
                    )
                    throw ex;

                scenario.StartTimeOfBurning = vNG;
                scenario.FirePointX = vX;
                scenario.FirePointY = vY;
            }

            // Разбор свойств "Пиро.КО" и "Пиро.КП"
            foreach (Match match in matchesKoefs)
            {
                Scenario scenario;
                string[] parts0 = match.Value.Substring(2).Split(new string[] { "=" }, StringSplitOptions.RemoveEmptyEntries);
                if (parts0.Length != 2)
                    throw ex;

                int num = -1;
                if (!int.TryParse(parts0[0].Trim(), out num))
                    throw ex;

                scenario = null;
                foreach (Scenario s in mappedScenarios)
                    if (s.Number == num)
                    {
                        scenario = s;
                        break;
                    }
                if (scenario == null)
                {
                    mappedScenarios.Add(new Scenario(num));
                    scenario = mappedScenarios[mappedScenarios.Count - 1];
                    if (!scenarioNums_.Contains(scenario.Number))
                        scenarioNums_.Add(scenario.Number);
                }

                string[] parts1 = parts0[1].Split(new string[] { "," }, StringSplitOptions.RemoveEmptyEntries);
                if (parts1.Length != 2)
                    throw ex;

                double kO = -1;
                double kP = -1;
                if (!double.TryParse(parts1[0],
                    NumberStyles.Float,
                    CultureInfo.CreateSpecificCulture("en-US"),
                    out kO) ||
                    !double.TryParse(parts1[1],
                    NumberStyles.Float,
                    CultureInfo.CreateSpecificCulture("en-US"),
                    out kP)
                    )
                    throw ex;

                scenario.OpennessCoef = kO;
                scenario.PassabilityCoef = kP;
            }

            // The list holds only scenarios named in this comment. Groups of any kind that are
            // absent leave the matching fields at their sentinel values.
            return mappedScenarios;
        }

        public Dictionary<string, List<Scenario>> GetTypesMap()
        {
            return this.typesMap_;
        }

        public int GetScenarioCount()
        {
            return this.scenarioCount_;
        }

        public List<int> GetScenarioNumbers()
        {
            // This returns the internal list itself, which has grown over every ParseCommentString
            // call made on this instance.
            return this.scenarioNums_;
        }

        public String GetMappingContent()
        {
            return this.fileContent_;
        }

        // The mapping file holds lines "code;pattern;scenarios" as the mapping folder's classifiers do ("//" comments);
        // the scenario groups of a code are parsed like an element comment.
        private void ReadClassificatorFile(string path)
        {
            if (!File.Exists(path))
                return;
            this.fileContent_ = File.ReadAllText(path);
            foreach (string raw in this.fileContent_.Split(new[] { '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries))
            {
                string[] parts = raw.Trim().Split(new[] { ';' }, 3);
                if (raw.Trim().StartsWith("//") || parts.Length < 3 || parts[0].Trim().Length == 0)
                    continue;
                try { this.typesMap_[parts[0].Trim()] = this.ParseCommentString(parts[2]); }
                catch (Exception) { }
            }
            this.scenarioCount_ = this.scenarioNums_.Count;
        }
    }
}
