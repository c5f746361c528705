/*
 * Converts lengths, areas and volumes between Revit's internal units (feet, square feet, cubic
 * feet) and metric units through UnitUtils. The first four methods convert out of internal units
 * and the rest convert into them. For example, Millimeters(1.0) returns 304.8 and
 * ToInternalFromMeters(1.0) returns about 3.2808.
 */
using Autodesk.Revit.DB;

namespace Alviria.Revit.Utils;

public class UnitConverter
{
	public static double Millimeters(double _Value)
	{
		return UnitUtils.ConvertFromInternalUnits(_Value, UnitTypeId.Millimeters);
	}

	public static double Meters(double _Value)
	{
		return UnitUtils.ConvertFromInternalUnits(_Value, UnitTypeId.Meters);
	}

	/// <summary>
	/// Areas scale by the square: one internal unit is 0.09290304 square meters.
	/// </summary>
	public static double SquareMeters(double value)
	{
		return UnitUtils.ConvertFromInternalUnits(value, UnitTypeId.SquareMeters);
	}

	public static double CubicMeters(double value)
	{
		return UnitUtils.ConvertFromInternalUnits(value, UnitTypeId.CubicMeters);
	}

	public static double ToInternalFromMeters(double value)
	{
		return UnitUtils.ConvertToInternalUnits(value, UnitTypeId.Meters);
	}

	public static double ToInternalFromMillimeters(double value)
	{
		return UnitUtils.ConvertToInternalUnits(value, UnitTypeId.Millimeters);
	}

	public static double ToInternalFromCentimeters(double value)
	{
		return UnitUtils.ConvertToInternalUnits(value, UnitTypeId.Centimeters);
	}

	public static double ToInternalFromSquareMeters(double value)
	{
		return UnitUtils.ConvertToInternalUnits(value, UnitTypeId.SquareMeters);
	}

	public static double ToInternalFromCubicMeters(double value)
	{
		return UnitUtils.ConvertToInternalUnits(value, UnitTypeId.CubicMeters);
	}
}
