/*
 * Decides which kind of boundary a curve forms for a room and returns a small integer code.
 * GetBoundaryType reads the room's boundary segments at the finish face. It looks for the first
 * segment whose curve compares to the given curve as Equal, then Subset, then Superset, then
 * Overlap; the first segment whose element exists ends the search with that element's code. If no
 * pass finds one, every stairs element in the document is checked for a run edge lying along the
 * curve (code 1). Then every opening is checked for a solid the curve passes through (code 2), and
 * 1 is the default.
 */
using System.Collections.Generic;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Architecture;
using Convert = ZenveRix.Utils.Convert;

internal static partial class Module1
{
	/// <summary>
	/// Returns true only when every tessellated point of the edge lies within minDistance of the
	/// curve; the first point farther away gives false, e.g. with a limit of 0.1 a point 0.15 away
	/// rejects the edge.
	/// </summary>
	internal static bool EdgeCheck(Edge edge, Curve curve, double minDistance)
	{
		foreach (XYZ xyz in edge.AsCurve().Tessellate())
		{
			double num = curve.Distance(xyz);
			if (num > minDistance)
			{
				return false;
			}
		}
		return true;
	}

	internal static int GetIntersectionOfCurveAndStairs(Curve curve, Stairs stairs)
	{
		Options options = new Options();
		options.IncludeNonVisibleObjects = true;
		foreach (ElementId elementId in stairs.GetStairsRuns())
		{
			foreach (GeometryObject geometryObject in stairs.Document.GetElement(elementId).get_Geometry(options))
			{
				// The type test is exact, so only objects whose runtime type is Solid or
				// GeometryInstance are examined, and instances are opened one level deep.
				if (geometryObject.GetType() == typeof(Solid))
				{
					foreach (Edge edge in ((Solid)geometryObject).Edges)
					{
						// The tolerance is 0.1 passed through Convert.FromMeters; the first run
						// edge within it ends the search with 1, otherwise the result is -1.
						if (EdgeCheck(edge, curve, Convert.FromMeters(0.1)))
						{
							return 1;
						}
					}
				}
				else if (geometryObject.GetType() == typeof(GeometryInstance))
				{
					foreach (GeometryObject instanceObject in ((GeometryInstance)geometryObject).GetInstanceGeometry())
					{
						if (instanceObject.GetType() != typeof(Solid))
						{
							continue;
						}
						foreach (Edge edge in ((Solid)instanceObject).Edges)
						{
							if (EdgeCheck(edge, curve, Convert.FromMeters(0.1)))
							{
								return 1;
							}
						}
					}
				}
			}
		}
		return -1;
	}

	internal static int GetIntersectionOfCurveAndOpening(Curve curve, Opening opening)
	{
		Options options = new Options();
		options.IncludeNonVisibleObjects = true;
		SolidCurveIntersectionOptions solidCurveIntersectionOptions = new SolidCurveIntersectionOptions();
		// Only the parts of the curve inside a solid are reported, so any nonzero segment count
		// means the curve passes through the opening.
		solidCurveIntersectionOptions.ResultType = SolidCurveIntersectionMode.CurveSegmentsInside;
		GeometryElement geometryElement = opening.get_Geometry(options);
		// A null geometry leaves the result at -1.
		if (geometryElement != null)
		{
			foreach (GeometryObject geometryObject in geometryElement)
			{
				if (geometryObject.GetType() == typeof(Solid))
				{
					if (((Solid)geometryObject).IntersectWithCurve(curve, solidCurveIntersectionOptions).SegmentCount > 0)
					{
						return 2;
					}
				}
				else if (geometryObject.GetType() == typeof(GeometryInstance))
				{
					foreach (GeometryObject instanceObject in ((GeometryInstance)geometryObject).GetInstanceGeometry())
					{
						if (instanceObject.GetType() == typeof(Solid) && ((Solid)instanceObject).IntersectWithCurve(curve, solidCurveIntersectionOptions).SegmentCount > 0)
						{
							return 2;
						}
					}
				}
			}
		}
		return -1;
	}

	/// <summary>
	/// Loops and their segments are scanned in order, and the first segment whose comparison with
	/// the curve equals intersectionResult is returned; the result is null when none does.
	/// </summary>
	internal static BoundarySegment CheckIntersectionType(Document doc, Curve curve, IList<IList<BoundarySegment>> boundarySegments, SetComparisonResult intersectionResult)
	{
		foreach (IList<BoundarySegment> loop in boundarySegments)
		{
			foreach (BoundarySegment boundarySegment in loop)
			{
				if (curve.Intersect(boundarySegment.GetCurve()) == intersectionResult)
				{
					return boundarySegment;
				}
			}
		}
		return null;
	}

	/// <summary>
	/// Maps the segment's element to a code: -1 when the segment or its element is missing, 3, 4 or
	/// 1 for the three listed category ids, and 2 for any other element, including one with no
	/// category.
	/// </summary>
	internal static int GetBoundarySegmentType(Document doc, BoundarySegment segment)
	{
		if (segment != null)
		{
			Element element = doc.GetElement(segment.ElementId);
			if (element != null)
			{
				if (element.Category != null)
				{
					if (element.Category.Id.IntegerValue == -2000011)
					{
						return 3;
					}
					if (element.Category.Id.IntegerValue == -2001330)
					{
						return 4;
					}
					if (element.Category.Id.IntegerValue == -2000066)
					{
						return 1;
					}
				}
				return 2;
			}
		}
		return -1;
	}

	internal static int GetBoundaryType(Curve curve, SpatialElement room)
	{
		int num;
		BoundarySegment boundarySegment;
		IList<Element> stairsElements;
		IList<Element> openingElements;
		IList<IList<BoundarySegment>> list;
		SpatialElementBoundaryOptions spatialElementBoundaryOptions = new SpatialElementBoundaryOptions();
		// Segments are measured at the finish face, and free boundary faces are stored as well.
		spatialElementBoundaryOptions.SpatialElementBoundaryLocation = SpatialElementBoundaryLocation.Finish;
		spatialElementBoundaryOptions.StoreFreeBoundaryFaces = true;
		list = room.GetBoundarySegments(spatialElementBoundaryOptions);
		// Each pass stops on a result above zero. Only -1, from a missing segment or element,
		// falls through to the next comparison, so an element of an unlisted category ends the
		// search here with 2.
		boundarySegment = Module1.CheckIntersectionType(room.Document, curve, list, SetComparisonResult.Equal);
		num = Module1.GetBoundarySegmentType(room.Document, boundarySegment);
		if (num > 0)
		{
			return num;
		}
		boundarySegment = Module1.CheckIntersectionType(room.Document, curve, list, SetComparisonResult.Subset);
		num = Module1.GetBoundarySegmentType(room.Document, boundarySegment);
		if (num > 0)
		{
			return num;
		}
		boundarySegment = Module1.CheckIntersectionType(room.Document, curve, list, SetComparisonResult.Superset);
		num = Module1.GetBoundarySegmentType(room.Document, boundarySegment);
		if (num > 0)
		{
			return num;
		}
		boundarySegment = Module1.CheckIntersectionType(room.Document, curve, list, SetComparisonResult.Overlap);
		num = Module1.GetBoundarySegmentType(room.Document, boundarySegment);
		if (num > 0)
		{
			return num;
		}
		// The stairs list is taken before the using block disposes the collector, and it holds
		// instances only, not types.
		using (FilteredElementCollector filteredElementCollector = new FilteredElementCollector(room.Document))
		{
			stairsElements = filteredElementCollector.WhereElementIsNotElementType().OfClass(typeof(Stairs)).ToElements();
		}
		foreach (Element element in stairsElements)
		{
			Stairs stairs = (Stairs)element;
			num = Module1.GetIntersectionOfCurveAndStairs(curve, stairs);
			if (num > 0)
			{
				return num;
			}
		}
		// Openings are tried only after every stairs element has failed, so a curve matching both
		// is reported as 1.
		using (FilteredElementCollector filteredElementCollector = new FilteredElementCollector(room.Document))
		{
			openingElements = filteredElementCollector.WhereElementIsNotElementType().OfClass(typeof(Opening)).ToElements();
		}
		foreach (Element element in openingElements)
		{
			Opening opening = (Opening)element;
			num = Module1.GetIntersectionOfCurveAndOpening(curve, opening);
			if (num > 0)
			{
				return num;
			}
		}
		// No segment, stairs run or opening matched, so the curve is reported as 1.
		return 1;
	}
}
