// Stand-in for the Revit API (not the host's code): unit and spec ids, conversions from the internal units (feet) and back.
using System;
using System.Collections.Generic;
namespace Autodesk.Revit.DB
{
	public class ForgeTypeId : IEquatable<ForgeTypeId>
	{
		public ForgeTypeId(string typeId) { TypeId = typeId ?? ""; }
		public string TypeId { get; }
		public bool Empty() => TypeId.Length == 0;
		public bool Equals(ForgeTypeId o) => !(o is null) && o.TypeId == TypeId;
		public override bool Equals(object o) => Equals(o as ForgeTypeId);
		public override int GetHashCode() => TypeId.GetHashCode();
		public static bool operator ==(ForgeTypeId a, ForgeTypeId b) => a is null ? b is null : a.Equals(b);
		public static bool operator !=(ForgeTypeId a, ForgeTypeId b) => !(a == b);
		public override string ToString() => TypeId;
	}
	public static class UnitTypeId
	{
		public static ForgeTypeId Feet { get; } = new ForgeTypeId("unit:feet");
		public static ForgeTypeId Millimeters { get; } = new ForgeTypeId("unit:millimeters");
		public static ForgeTypeId Centimeters { get; } = new ForgeTypeId("unit:centimeters");
		public static ForgeTypeId Meters { get; } = new ForgeTypeId("unit:meters");
		public static ForgeTypeId SquareMeters { get; } = new ForgeTypeId("unit:squareMeters");
		public static ForgeTypeId CubicMeters { get; } = new ForgeTypeId("unit:cubicMeters");
		public static ForgeTypeId Custom { get; } = new ForgeTypeId("unit:custom");
	}
	public static class SpecTypeId
	{
		public static ForgeTypeId Custom { get; } = new ForgeTypeId("spec:custom");
		public static ForgeTypeId Number { get; } = new ForgeTypeId("spec:number");
		public static ForgeTypeId Length { get; } = new ForgeTypeId("spec:length");
		public static class String { public static ForgeTypeId Text { get; } = new ForgeTypeId("spec:string.text"); }
	}
	public static class UnitUtils
	{
		const double Foot = 0.3048;
		static readonly Dictionary<string, double> perFoot = new Dictionary<string, double>
		{
			[UnitTypeId.Feet.TypeId] = 1, [UnitTypeId.Custom.TypeId] = 1, [UnitTypeId.Millimeters.TypeId] = Foot * 1000, [UnitTypeId.Centimeters.TypeId] = Foot * 100,
			[UnitTypeId.Meters.TypeId] = Foot, [UnitTypeId.SquareMeters.TypeId] = Foot * Foot, [UnitTypeId.CubicMeters.TypeId] = Foot * Foot * Foot,
		};
		/// <summary>
		/// Only the seven listed units are known here, and any other unit throws, while Revit
		/// converts every unit it defines.
		/// </summary>
		static double Factor(ForgeTypeId u) => u != null && perFoot.TryGetValue(u.TypeId, out var f) ? f : throw new Exceptions.ArgumentException("Unknown unit " + u);
		public static double ConvertFromInternalUnits(double value, ForgeTypeId unit) => value * Factor(unit);
		public static double ConvertToInternalUnits(double value, ForgeTypeId unit) => value / Factor(unit);
	}
}
