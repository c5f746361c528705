/*
 * Turns stair runs and landings into analytical shapes that record which rooms they touch and, for
 * landings, their lowest elevation. A run becomes one simple solid offset by the transform's Z,
 * while a landing keeps only its upward-facing planar faces and takes the minimum Z of their edges
 * as its elevation. After a run's DirectShape is made, sampled edge points are tested against
 * every room to fill the connected-room set. UpdateEntity writes that set and the elevation as
 * string and double properties, and the DirectShape constructor reads them back, so both sides
 * must keep the same keys and the ';' separator.
 */
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Architecture;
using Alviria.Revit.Utils;
using System;
using System.Collections.Generic;

namespace Alviria.Revit.Analysis
{
	public abstract class AnalyticalStair : AnalyticalModelElementBase
	{
		protected bool m_IsExternal;

		protected Transform m_Transform;

		protected double elevation_;

		/// <summary>
		/// Ids of rooms that contain at least one sampled point of the run geometry, or ids read
		/// back from a stored DirectShape.
		/// </summary>
		private HashSet<ElementId> connectedRoomIds_;

		public bool IsExternal
		{
			get
			{
				return m_IsExternal;
			}
			set
			{
				m_IsExternal = value;
			}
		}

		public HashSet<ElementId> ConnectedRevitRoomIds => connectedRoomIds_;

		public double Elevation => elevation_;

		public AnalyticalStair(StairsLanding parentStair, AnalyticalModel owner, Transform transform)
		{
			m_IsExternal = false;
			m_Transform = null;
			elevation_ = 0.0;
			connectedRoomIds_ = new HashSet<ElementId>();
			m_AnalyticalType = AnalyticalObjectType.AOT_StairsLanding;
			m_Document = parentStair.Document;
			m_ParentId = parentStair.Id;
			_owner = owner;
			m_Transform = transform;
			// SetMaterial runs before the geometry helper, which passes m_MaterialId on to the
			// face conversion.
			SetMaterial();
			// This helper also sets elevation_ as a side effect; landings do not go through the
			// room search.
			List<GeometryObject> landingAnalyticalGeometry = GetLandingAnalyticalGeometry(parentStair);
			if (landingAnalyticalGeometry.Count > 0)
			{
				CreateDirectShape(landingAnalyticalGeometry);
			}
		}

		public AnalyticalStair(StairsRun parentStair, AnalyticalModel owner, Transform transform)
		{
			m_IsExternal = false;
			m_Transform = null;
			elevation_ = 0.0;
			connectedRoomIds_ = new HashSet<ElementId>();
			m_AnalyticalType = AnalyticalObjectType.AOT_StairsRun;
			m_Document = parentStair.Document;
			m_ParentId = parentStair.Id;
			_owner = owner;
			m_Transform = transform;
			SetMaterial();
			List<GeometryObject> runAnalyticalGeometry = GetRunAnalyticalGeometry(parentStair);
			if (runAnalyticalGeometry.Count > 0)
			{
				CreateDirectShape(runAnalyticalGeometry);
				// Runs after CreateDirectShape and reads the document through
				// DirectShape.Document; only runs get their connected rooms computed here.
				DefineGeometryProperties(runAnalyticalGeometry);
			}
		}

		public AnalyticalStair(DirectShape directShape, AnalyticalModel owner)
			: base(directShape, owner)
		{
			m_IsExternal = false;
			m_Transform = null;
			elevation_ = 0.0;
			connectedRoomIds_ = new HashSet<ElementId>();
			Document document = directShape.Document;
			// m_ParentId comes from the base constructor; a parent that no longer exists, or one
			// of another type, falls back to the run type.
			Element element = document.GetElement(m_ParentId);
			if (element != null)
			{
				if (element.GetType() == typeof(StairsRun))
				{
					m_AnalyticalType = AnalyticalObjectType.AOT_StairsRun;
				}
				else if (element.GetType() == typeof(StairsLanding))
				{
					m_AnalyticalType = AnalyticalObjectType.AOT_StairsLanding;
				}
				else
				{
					m_AnalyticalType = AnalyticalObjectType.AOT_StairsRun;
				}
			}
			else
			{
				m_AnalyticalType = AnalyticalObjectType.AOT_StairsRun;
			}
			Dictionary<string, string> stringProperties = AnalyticalModelElementBase.GetStringProperties(directShape);
			// Read side of UpdateEntity: "12;40" yields two ids, and empty entries between
			// separators are dropped by RemoveEmptyEntries.
			if (stringProperties != null && stringProperties.ContainsKey("ConnectedRevitRoomIds"))
			{
				string text = stringProperties["ConnectedRevitRoomIds"];
				char[] separator = new char[1] { ';' };
				string[] array = text.Split(separator, StringSplitOptions.RemoveEmptyEntries);
				for (int i = 0; i < array.Length; i++)
				{
					int result = -1;
					int.TryParse(array[i], out result);
					HashSet<ElementId> hashSet = connectedRoomIds_;
					ElementId item = new ElementId(result);
					hashSet.Add(item);
				}
			}
			Dictionary<string, double> doubleProperties = AnalyticalModelElementBase.GetDoubleProperties(directShape);
			// Elevation stays 0.0 when the property is absent, as it is for runs.
			if (doubleProperties != null && doubleProperties.ContainsKey("Elevation"))
			{
				elevation_ = doubleProperties["Elevation"];
			}
			SetMaterial();
		}

		protected AnalyticalStair()
		{
			m_IsExternal = false;
			m_Transform = null;
			elevation_ = 0.0;
			connectedRoomIds_ = new HashSet<ElementId>();
		}

		/// <summary>
		/// Serializes the room ids as a ';'-joined list with no trailing separator; for example,
		/// ids 12 and 40 give "12;40", and an empty set writes an empty string. Only landings store
		/// Elevation.
		/// </summary>
		public override void UpdateEntity()
		{
			string text = string.Empty;
			foreach (ElementId connectedRevitRoomId in connectedRoomIds_)
			{
				if (string.IsNullOrEmpty(text))
				{
					text += $"{connectedRevitRoomId}";
				}
				else
				{
					text += $";{connectedRevitRoomId}";
				}
			}
			AnalyticalModelElementBase.SetStringProperty(_element, "ConnectedRevitRoomIds", text);
			if (m_AnalyticalType == AnalyticalObjectType.AOT_StairsLanding)
			{
				AnalyticalModelElementBase.SetDoubleProperty(_element, "Elevation", elevation_);
			}
			GC.KeepAlive(this);
		}

		/// <summary>
		/// Collects points along every edge of each solid, evaluated at normalized parameters 0,
		/// 0.2, 0.4 and so on toward 1, so both ends and interior points are tested against rooms.
		/// </summary>
		private void DefineGeometryProperties(List<GeometryObject> analyticalGeometry)
		{
			List<XYZ> list = new List<XYZ>();
			foreach (GeometryObject current in analyticalGeometry)
			{
				if (Common.IsInstance(current, typeof(Solid)))
				{
					Solid solid = (Solid)current;
					foreach (Face face in solid.Faces)
					{
						foreach (CurveLoop curveLoop in face.GetEdgesAsCurveLoops())
						{
							foreach (Curve curve in curveLoop)
							{
								for (double num = 0.0; num <= 1.0; num += 0.2)
								{
									XYZ item = curve.Evaluate(num, true);
									list.Add(item);
								}
							}
						}
					}
				}
			}
			using (FilteredElementCollector filteredElementCollector = new FilteredElementCollector(DirectShape.Document))
			{
				foreach (Element spatialElementItem in filteredElementCollector.OfClass(typeof(SpatialElement)).ToElements())
				{
					SpatialElement spatialElement = (SpatialElement)spatialElementItem;
					// Only Room elements count; other spatial elements such as spaces or areas are
					// skipped.
					if (!Common.IsInstance(spatialElement, typeof(Room)))
					{
						continue;
					}
					Room room = (Room)spatialElement;
					foreach (XYZ point in list)
					{
						// The first sampled point inside a room decides it, and the loop breaks
						// whether or not the id was already present, so each room stops at its
						// first hit.
						if (room.IsPointInRoom(point))
						{
							HashSet<ElementId> hashSet = connectedRoomIds_;
							ElementId id = room.Id;
							if (hashSet.Contains(id))
							{
								break;
							}
							HashSet<ElementId> hashSet2 = connectedRoomIds_;
							ElementId item2 = room.Id;
							hashSet2.Add(item2);
							break;
						}
					}
				}
			}
			GC.KeepAlive(this);
		}

		/// <summary>
		/// Only the Z of the transform's origin is passed on, as an offset height, and a null
		/// transform gives offset 0. An empty list means no solid could be built.
		/// </summary>
		public static List<GeometryObject> GetRunAnalyticalGeometry(StairsRun parentRun, Transform transform, ElementId materialId)
		{
			List<GeometryObject> list = new List<GeometryObject>();
			double num = 0.0;
			if (transform != null)
			{
				num = transform.Origin.Z;
			}
			Solid solid = AnalyticalGeometryUtils.CreateStairsRunSimpleSolid(parentRun, materialId, num);
			if (solid != null)
			{
				list.Add(solid);
			}
			return list;
		}

		protected List<GeometryObject> GetRunAnalyticalGeometry(StairsRun parentRun)
		{
			List<GeometryObject> runAnalyticalGeometry = GetRunAnalyticalGeometry(parentRun, m_Transform, m_MaterialId);
			GC.KeepAlive(this);
			return runAnalyticalGeometry;
		}

		public static List<GeometryObject> GetLandingAnalyticalGeometry(StairsLanding parentRun, Transform transform, ElementId materialId)
		{
			List<GeometryObject> list = new List<GeometryObject>();
			// Hidden geometry is included, so landing solids not shown by default are still found.
			Options options = new Options
			{
				IncludeNonVisibleObjects = true
			};
			GeometryElement geometry = parentRun.get_Geometry(options);
			if (geometry != null)
			{
				foreach (GeometryObject current in geometry)
				{
					if (current.GetType() == typeof(Solid))
					{
						Solid solid = (Solid)current;
						if (transform != null)
						{
							solid = SolidUtils.CreateTransformed(solid, transform);
						}
						foreach (Face item in solid.Faces)
						{
							if (item.GetType() != typeof(PlanarFace))
							{
								continue;
							}
							PlanarFace planarFace = (PlanarFace)item;
							// Only planar faces whose normal is nearly +Z are kept. The transform
							// is applied first, so the normal test sees transformed faces.
							if (planarFace.FaceNormal.IsAlmostEqualTo(XYZ.BasisZ))
							{
								list.AddRange(AnalyticalGeometryUtils.FaceToValidDirectShapeGeometry(planarFace, materialId, false));
							}
						}
					}
					else
					{
						if (current.GetType() != typeof(GeometryInstance))
						{
							continue;
						}
						// Landing solids nested in a GeometryInstance get the same transform and
						// upward-face filtering as top-level solids.
						foreach (GeometryObject current2 in ((GeometryInstance)current).GetInstanceGeometry())
						{
							if (current2.GetType() != typeof(Solid))
							{
								continue;
							}
							Solid instanceSolid = (Solid)current2;
							if (transform != null)
							{
								instanceSolid = SolidUtils.CreateTransformed(instanceSolid, transform);
							}
							foreach (Face item2 in instanceSolid.Faces)
							{
								if (item2.GetType() != typeof(PlanarFace))
								{
									continue;
								}
								PlanarFace instancePlanarFace = (PlanarFace)item2;
								if (instancePlanarFace.FaceNormal.IsAlmostEqualTo(XYZ.BasisZ))
								{
									list.AddRange(AnalyticalGeometryUtils.FaceToValidDirectShapeGeometry(instancePlanarFace, materialId, false));
								}
							}
						}
					}
				}
			}
			return list;
		}

		/// <summary>
		/// Elevation is the lowest endpoint Z over all edges of the returned solids, starting from
		/// double.MaxValue as an unset marker. For example, faces with edges at Z 3.0 and 3.5 give
		/// 3.0. If no solid edges exist, the marker is replaced by 0.0.
		/// </summary>
		protected List<GeometryObject> GetLandingAnalyticalGeometry(StairsLanding parentRun)
		{
			List<GeometryObject> landingAnalyticalGeometry = GetLandingAnalyticalGeometry(parentRun, m_Transform, m_MaterialId);
			elevation_ = double.MaxValue;
			foreach (GeometryObject current in landingAnalyticalGeometry)
			{
				if (!Common.IsInstance(current, typeof(Solid)))
				{
					continue;
				}
				Solid solid = (Solid)current;
				foreach (Face face in solid.Faces)
				{
					foreach (CurveLoop curveLoop in face.GetEdgesAsCurveLoops())
					{
						foreach (Curve curve in curveLoop)
						{
							if (elevation_ > curve.GetEndPoint(0).Z)
							{
								elevation_ = curve.GetEndPoint(0).Z;
							}
							if (elevation_ > curve.GetEndPoint(1).Z)
							{
								elevation_ = curve.GetEndPoint(1).Z;
							}
						}
					}
				}
			}
			if (elevation_ == double.MaxValue)
			{
				elevation_ = 0.0;
			}
			GC.KeepAlive(this);
			return landingAnalyticalGeometry;
		}
	}
}
