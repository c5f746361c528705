using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using Autodesk.Revit.DB;
using System.Resources;

internal class GeometryHelpers
{
	/// <summary>
	/// Tests whether p0 lies on segment p1–p2. The squared cross-product length divided by the
	/// squared segment length equals the squared perpendicular distance from p0 to the line, so a
	/// point within about 0.003 units of the line passes.
	/// </summary>
	[return: MarshalAs(UnmanagedType.U1)]
	internal static bool pointOnSegment(XYZ p1, XYZ p2, XYZ p0)
	{
		XYZ toStart;
		XYZ toEnd;
		XYZ segment;
		bool onSegment;
		toStart = p0.Subtract(p1);
		toEnd = p0.Subtract(p2);
		segment = p2.Subtract(p1);
		onSegment = Math.Pow((toStart.CrossProduct(toEnd)).GetLength(), 2) / Math.Pow(segment.GetLength(), 2) < 1E-05;
		// A positive dot product means p0 lies beyond one endpoint. For p1=(0,0,0), p2=(2,0,0) and
		// p0=(3,0,0), the ratio is 3/4=0.75, so the result is false.
		if (toStart.DotProduct(toEnd) / Math.Pow(segment.GetLength(), 2) > 1E-05)
		{
			onSegment = false;
		}
		return onSegment;
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal static bool IsCollinear(XYZ direction1, XYZ direction2, double tolerance)
	{
		// Parallel and antiparallel directions both pass, because |dot| is compared with 1.
		return Math.Abs(Math.Abs(direction1.DotProduct(direction2)) - 1) < tolerance;
	}

	/// <summary>
	/// Even-odd ray cast toward +U, with previous starting at the last vertex so the closing edge
	/// is tested. An empty list returns false.
	/// </summary>
	[return: MarshalAs(UnmanagedType.U1)]
	internal static bool PointInPolygon(UV point, List<UV> polygonPoints)
	{
		int count;
		bool inside;
		int current;
		count = polygonPoints.Count;
		inside = false;
		current = 0;
		int previous = count - 1;
		if (0 < count)
		{
			do
			{
				bool previousAbove;
				bool currentAbove = polygonPoints[current].V >= point.V;
				previousAbove = polygonPoints[previous].V >= point.V;
				// The two vertices sit on opposite sides of point.V, so the divisor below cannot
				// be zero.
				if (currentAbove != previousAbove)
				{
					double deltaU = polygonPoints[previous].U - polygonPoints[current].U;
					double offsetV = point.V - polygonPoints[current].V;
					double scaled = offsetV * deltaU;
					double crossingOffset = scaled / (polygonPoints[previous].V - polygonPoints[current].V);
					// crossingOffset shifts current.U to the edge's U at point.V. The <= makes
					// points exactly on the edge toggle too.
					if (point.U <= polygonPoints[current].U + crossingOffset)
					{
						inside = !inside;
					}
				}
				previous = current;
				current++;
			}
			while (current < count);
		}
		return inside;
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal static bool IsPointOnSegment(XYZ start, XYZ end, XYZ xyz)
	{
		double pointY;
		double pointZ;
		double startX;
		double startY;
		double startZ;
		double endX;
		double endY;
		double endZ;
		// A null argument returns false.
		if (start != null && end != null && xyz != null)
		{
			double pointX = xyz.X;
			pointY = xyz.Y;
			pointZ = xyz.Z;
			startX = start.X;
			startY = start.Y;
			startZ = start.Z;
			endX = end.X;
			endY = end.Y;
			endZ = end.Z;
			var segmentDy = endY - startY;
			var segmentDx = endX - startX;
			var segmentDz = endZ - startZ;
			var toEndDy = pointY - endY;
			var toEndDx = pointX - endX;
			var toEndDz = pointZ - endZ;
			var toStartDy = pointY - startY;
			var toStartDx = pointX - startX;
			var toStartDz = pointZ - startZ;
			// The point is on the segment when its distances to both ends add up to the segment
			// length within 0.01. For example, with start (0,0,0), end (4,0,0) and point
			// (2,0.1,0), the sum is about 4.005, so the result is true.
			if (Math.Abs(Math.Sqrt(segmentDx * segmentDx + segmentDy * segmentDy + segmentDz * segmentDz) - (Math.Sqrt(toStartDx * toStartDx + toStartDy * toStartDy + toStartDz * toStartDz) + Math.Sqrt(toEndDx * toEndDx + toEndDy * toEndDy + toEndDz * toEndDz))) < 0.01)
			{
				return true;
			}
			return false;
		}
		return false;
	}
}
