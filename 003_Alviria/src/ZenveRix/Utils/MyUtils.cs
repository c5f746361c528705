/*
 * Converts values between Revit's internal units and metric length, area and volume through
 * UnitUtils. It also offers two string helpers: one finds a free file name by appending a counter,
 * and one formats a byte count with a binary unit suffix.
 */
using Autodesk.Revit.DB;
using System;
using System.IO;

namespace ZenveRix.Utils
{
    public class Convert
    {
        /// <summary>
        /// Takes a value in Revit internal length units and returns millimeters; the other
        /// plain-named methods work the same way for their units.
        /// </summary>
        public static double Millimeters(double _Value)
        {
            double _imperial = UnitUtils.ConvertFromInternalUnits(_Value, UnitTypeId.Millimeters); 
            return _imperial;
        }

        public static double Meters(double _Value)
        {
            double _imperial = UnitUtils.ConvertFromInternalUnits(_Value, UnitTypeId.Meters);
            return _imperial;
        }
        public static double SquareMeters(double value)
        {
            double _imperial = UnitUtils.ConvertFromInternalUnits(value, UnitTypeId.SquareMeters);
            return _imperial;
        }
        public static double CubicMeters(double value)
        {
            double _imperial = UnitUtils.ConvertFromInternalUnits(value, UnitTypeId.CubicMeters);
            return _imperial;
        }

        /// <summary>
        /// The From methods are the inverse: they take a metric value and return internal units, so
        /// FromMillimeters(Millimeters(x)) gives back x up to rounding.
        /// </summary>
        public static double FromMillimeters(double _Value)
        {
            double _imperial = UnitUtils.ConvertToInternalUnits(_Value, UnitTypeId.Millimeters);
            return _imperial;
        }

        public static double FromMeters(double _Value)
        {
            double _imperial = UnitUtils.ConvertToInternalUnits(_Value, UnitTypeId.Meters);
            return _imperial;
        }
        public static double FromSquareMeters(double value)
        {
            double _imperial = UnitUtils.ConvertToInternalUnits(value, UnitTypeId.SquareMeters);
            return _imperial;
        }
        public static double FromCubicMeters(double value)
        {
            double _imperial = UnitUtils.ConvertToInternalUnits(value, UnitTypeId.CubicMeters);
            return _imperial;
        }
    }
    class StringUtils
    {
        /// <summary>
        /// Returns the input unchanged when no file is there. Otherwise it tries name(1).ext,
        /// name(2).ext and so on in the same folder, always building from the original name, until
        /// a path is free. For example, if report.txt and report(1).txt exist, the result is
        /// report(2).txt.
        /// </summary>
        public static string GetUniqueFilename(string inputFilename)
        {

            string uniqueName = inputFilename;

            if( File.Exists(inputFilename))
            {
                int counter = 1;
                do
                {
                    string extension = Path.GetExtension(inputFilename);
                    string name = Path.GetFileNameWithoutExtension(inputFilename);
                    string newName = string.Format("{0}({1}){2}", name, counter, extension);
                    uniqueName = Path.Combine(Path.GetDirectoryName(inputFilename), newName);

                    ++counter;
                } while (File.Exists(uniqueName));
            }

            return uniqueName;
        }

        /// <summary>
        /// Picks the unit as the floor of the base-1024 logarithm of the absolute size, then rounds
        /// to one decimal and restores the sign. Example: 1536 gives a log of about 1.06, so place
        /// is 1 and 1536 / 1024 = 1.5, which prints as "1.5 KB". The decimal separator follows the
        /// current culture.
        /// </summary>
        public static string BytesToString(int byteCount)
        {
            string[] suf = { "B", "KB", "MB", "GB", "TB", "PB", "EB" };
            // Zero is handled first because the logarithm of 0 is negative infinity.
            if (byteCount == 0)
                return "0 " + suf[0];
            long bytes = Math.Abs(byteCount);
            int place = System.Convert.ToInt32(Math.Floor(Math.Log(bytes, 1024)));
            double num = Math.Round(bytes / Math.Pow(1024, place), 1);
            return (Math.Sign(byteCount) * num).ToString() + " " + suf[place];
        }
    }
}
