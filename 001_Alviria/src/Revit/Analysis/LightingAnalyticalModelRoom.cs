/*
 * Wraps a Revit spatial element as a lighting analytical room with two flags, Normalizing (0 or 1)
 * and YearRound. When built from a room, the flags come from Module1 checks on the room type; when
 * rebuilt from a DirectShape, they are read from the shape's int properties, which UpdateEntity
 * writes, so the pair round-trips through the shape. GetSurroundingElements gathers face
 * references of nearby walls and floors, and SetParameters copies tag, title, type and phase
 * values onto the shape.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Architecture;
using RoomSplitter;

namespace Alviria.Revit.Analysis;

public class LightingAnalyticalModelRoom : AnalyticalRoom
{
	/// <summary>
	/// Held as an int rather than a bool: 1 when the room type passes either habitable check in
	/// DefineProperties, otherwise 0.
	/// </summary>
	private int normalizing_;

	private bool yearRound_;

	public int Normalizing => normalizing_;

	public bool YearRound
	{
		[return: MarshalAs(UnmanagedType.U1)]
		get
		{
			return yearRound_;
		}
	}

	/// <summary>
	/// Defaults are set first and then replaced by DefineProperties, which reads m_RoomType as the
	/// base constructor left it.
	/// </summary>
	public LightingAnalyticalModelRoom(SpatialElement parentRoom, SpatialElementGeometryResults spatialElementGeometryResults, LightingAnalyticalModel owner)
		: base(parentRoom, spatialElementGeometryResults, owner)
	{
		normalizing_ = 0;
		yearRound_ = false;
		DefineProperties();
	}

	public LightingAnalyticalModelRoom(DirectShape directShape, LightingAnalyticalModel owner)
		: base(directShape, owner)
	{
		normalizing_ = 0;
		yearRound_ = false;
		// A missing dictionary or missing keys leave the defaults of 0 and false; a stored
		// YearRound of 2, like any nonzero value, reads as true.
		Dictionary<string, int> intProperties = AnalyticalModelElementBase.GetIntProperties(directShape);
		if (intProperties != null)
		{
			if (intProperties.ContainsKey("Normalizing"))
			{
				normalizing_ = intProperties["Normalizing"];
			}
			if (intProperties.ContainsKey("YearRound"))
			{
				yearRound_ = intProperties["YearRound"] != 0;
			}
		}
		GC.KeepAlive(this);
	}

	private void DefineProperties()
	{
		// Example: a type that passes the KEO check but fails the insolation check still gives 1;
		// only failing both checks gives 0.
		normalizing_ = (Module1.IsHabitableForKEOTypeRoom(m_RoomType) || Module1.IsHabitableForInsolationTypeRoom(m_RoomType)) ? 1 : 0;
		int roomType = m_RoomType;
		yearRound_ = Module1.IsYearRoundTypeRoom(roomType);
		GC.KeepAlive(this);
	}

	public Room GetRevitRoom()
	{
		// Null comes back both when this element is invalid and when the parent id resolves to
		// something other than a Room, including no element at all.
		if (IsValid)
		{
			if (DirectShape.Document.GetElement(m_ParentId) is Room result)
			{
				return result;
			}
			GC.KeepAlive(this);
			return null;
		}
		GC.KeepAlive(this);
		return null;
	}

	public Dictionary<ElementId, HashSet<Reference>> GetSurroundingElements()
	{
		// Maps each wall or floor id to the references of its faces; an id enters the map only
		// once it yields a face, and a missing parent gives an empty map.
		Dictionary<ElementId, HashSet<Reference>> dictionary = new Dictionary<ElementId, HashSet<Reference>>();
		Options options = new Options();
		// Without ComputeReferences, Revit leaves Face.Reference null, so the sets would hold null
		// instead of usable references.
		options.ComputeReferences = true;
		Element element = DirectShape.Document.GetElement(m_ParentId);
		if (element != null)
		{
			// The cast to Room sits outside the try, so a parent of any other element type throws
			// to the caller instead of being caught below.
			BoundingBoxXYZ boundingBox = ((Room)element).ClosedShell.GetBoundingBox();
			try
			{
				Outline outline = new Outline(boundingBox.Min, boundingBox.Max);
				// Enlarges the room's box by a factor of 1.3 so that walls and floors at or just
				// past its boundary still intersect; both collectors share this filter.
				outline.Scale(1.3);
				BoundingBoxIntersectsFilter boundingBoxFilter = new BoundingBoxIntersectsFilter(outline);
				ICollection<ElementId> wallIds;
				using (FilteredElementCollector wallCollector = new FilteredElementCollector(DirectShape.Document))
				{
					wallIds = wallCollector.WherePasses(boundingBoxFilter).WhereElementIsNotElementType()
						.OfClass(typeof(Wall))
						.ToElementIds();
				}
				ICollection<ElementId> floorIds;
				using (FilteredElementCollector floorCollector = new FilteredElementCollector(DirectShape.Document))
				{
					floorIds = floorCollector.WherePasses(boundingBoxFilter).WhereElementIsNotElementType()
						.OfClass(typeof(Floor))
						.ToElementIds();
				}
				foreach (ElementId wallId in wallIds)
				{
					Element wall = DirectShape.Document.GetElement(wallId);
					if (wall.GetType() != typeof(Wall))
					{
						continue;
					}
					// Faces come from a bare Face, from the faces of a Solid, or from faces and
					// solid faces one level inside a GeometryInstance; curves, deeper instances
					// and other objects are skipped.
					foreach (GeometryObject geometryObject in wall.get_Geometry(options))
					{
						// Accepts Face itself or a class derived directly from it, such as
						// PlanarFace.
						if (geometryObject.GetType() != typeof(Face) && geometryObject.GetType().BaseType != typeof(Face))
						{
							if (geometryObject.GetType() == typeof(Solid))
							{
								foreach (Face face in ((Solid)geometryObject).Faces)
								{
									if (!dictionary.ContainsKey(wallId))
									{
										dictionary.Add(wallId, new HashSet<Reference>());
									}
									dictionary[wallId].Add(face.Reference);
								}
							}
							else
							{
								if (geometryObject.GetType() != typeof(GeometryInstance))
								{
									continue;
								}
								foreach (GeometryObject instanceObject in ((GeometryInstance)geometryObject).GetInstanceGeometry())
								{
									if (instanceObject.GetType() != typeof(Face) && instanceObject.GetType().BaseType != typeof(Face))
									{
										if (instanceObject.GetType() != typeof(Solid))
										{
											continue;
										}
										foreach (Face face in ((Solid)instanceObject).Faces)
										{
											if (!dictionary.ContainsKey(wallId))
											{
												dictionary.Add(wallId, new HashSet<Reference>());
											}
											dictionary[wallId].Add(face.Reference);
										}
									}
									else
									{
										if (!dictionary.ContainsKey(wallId))
										{
											dictionary.Add(wallId, new HashSet<Reference>());
										}
										dictionary[wallId].Add(((Face)instanceObject).Reference);
									}
								}
							}
						}
						else
						{
							if (!dictionary.ContainsKey(wallId))
							{
								dictionary.Add(wallId, new HashSet<Reference>());
							}
							dictionary[wallId].Add(((Face)geometryObject).Reference);
						}
					}
				}
				// Floors go through the same traversal as walls; since the map is keyed by element
				// id and its values are sets, a face reached twice adds nothing.
				foreach (ElementId floorId in floorIds)
				{
					Element floor = DirectShape.Document.GetElement(floorId);
					if (floor.GetType() != typeof(Floor))
					{
						continue;
					}
					foreach (GeometryObject geometryObject in floor.get_Geometry(options))
					{
						if (geometryObject.GetType() != typeof(Face) && geometryObject.GetType().BaseType != typeof(Face))
						{
							if (geometryObject.GetType() == typeof(Solid))
							{
								foreach (Face face in ((Solid)geometryObject).Faces)
								{
									if (!dictionary.ContainsKey(floorId))
									{
										dictionary.Add(floorId, new HashSet<Reference>());
									}
									dictionary[floorId].Add(face.Reference);
								}
							}
							else
							{
								if (geometryObject.GetType() != typeof(GeometryInstance))
								{
									continue;
								}
								foreach (GeometryObject instanceObject in ((GeometryInstance)geometryObject).GetInstanceGeometry())
								{
									if (instanceObject.GetType() != typeof(Face) && instanceObject.GetType().BaseType != typeof(Face))
									{
										if (instanceObject.GetType() != typeof(Solid))
										{
											continue;
										}
										foreach (Face face in ((Solid)instanceObject).Faces)
										{
											if (!dictionary.ContainsKey(floorId))
											{
												dictionary.Add(floorId, new HashSet<Reference>());
											}
											dictionary[floorId].Add(face.Reference);
										}
									}
									else
									{
										if (!dictionary.ContainsKey(floorId))
										{
											dictionary.Add(floorId, new HashSet<Reference>());
										}
										dictionary[floorId].Add(((Face)instanceObject).Reference);
									}
								}
							}
						}
						else
						{
							if (!dictionary.ContainsKey(floorId))
							{
								dictionary.Add(floorId, new HashSet<Reference>());
							}
							dictionary[floorId].Add(((Face)geometryObject).Reference);
						}
					}
				}
			}
			catch (Exception ex)
			{
				// The error is only printed, so the caller receives whatever entries were
				// collected before it occurred.
				Console.WriteLine(ex.Message);
			}
		}
		GC.KeepAlive(this);
		return dictionary;
	}

	public void SetParameters()
	{
		LightingModelParameters parameters = ((LightingAnalyticalModel)_owner).GetParameters();
		Element element = m_Document.GetElement(m_ParentId);
		if (element != null)
		{
			// The tag is copied only when the parent exists and carries this built-in parameter;
			// the values written below do not depend on that check.
			Parameter parameter = element.get_Parameter((BuiltInParameter)(-1001203));
			if (parameter != null)
			{
				string value = parameter.AsString();
				string paramName = StringConstants.SolarisTagParameterName;
				SetParameter(paramName, value);
			}
		}
		string value2 = name_;
		string paramName2 = StringConstants.SolarisTitleParameterName;
		SetParameter(paramName2, value2);
		string @string = AnalyticalObjectTypeString.GetString(m_AnalyticalType);
		string paramName3 = StringConstants.SolarisObjectTypeParameterName;
		SetParameter(paramName3, @string);
		SetParameter(StringConstants.LAMatParameterName, "50,0,0,0");
		// The creation phase is always set, while a DemolitionPhaseId of -1 skips the demolished
		// phase.
		SetParameter(BuiltInParameter.PHASE_CREATED, new ElementId(parameters.CreationPhaseId));
		if (parameters.DemolitionPhaseId != -1)
		{
			SetParameter(BuiltInParameter.PHASE_DEMOLISHED, new ElementId(parameters.DemolitionPhaseId));
		}
		GC.KeepAlive(this);
	}

	public override void UpdateEntity()
	{
		base.UpdateEntity();
		// Written after the base update; YearRound is stored as 1 or 0, which the DirectShape
		// constructor reads back with nonzero meaning true.
		AnalyticalModelElementBase.SetIntProperty(_element, "Normalizing", normalizing_);
		AnalyticalModelElementBase.SetIntProperty(_element, "YearRound", yearRound_ ? 1 : 0);
		GC.KeepAlive(this);
	}
}
