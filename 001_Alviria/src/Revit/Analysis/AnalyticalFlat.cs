/*
 * Represents a flat in the analytical model. It holds the flat's name, code, type, level, shell
 * and ceiling ids, plus lists of Revit element ids for its rooms, doors, windows and exits. An
 * instance is built in one of two ways: by reading these values back from the int and string
 * properties stored on a DirectShape, or from a native room-splitter group, whose contour becomes
 * new DirectShape geometry. UpdateEntity writes the same values back as properties, with each id
 * list stored as a ';'-joined string that the DirectShape constructor splits again. The
 * GetAssociated methods resolve the stored ids against the owner model's elements, and only do so
 * when the owner is an AnalyticalRoomBasedModel.
 */
using System;
using System.Collections.Generic;
using Autodesk.Revit.DB;

namespace Alviria.Revit.Analysis
{
	public abstract class AnalyticalFlat : AnalyticalModelElementBase
	{
		/// <summary>
		/// Each field keeps its initial value (empty text, -1, InvalidElementId or an empty list)
		/// when the matching property is absent from the DirectShape.
		/// </summary>
		protected string name_ = String.Empty;
		protected string code_ = String.Empty;
		protected int type_ = -1;
		protected ElementId shellId_ = ElementId.InvalidElementId;
		protected ElementId ceilingId_ = ElementId.InvalidElementId;
		protected ElementId levelId_ = ElementId.InvalidElementId;
		/// <summary>
		/// These lists hold Revit element ids that are compared with each analytical element's
		/// ParentId, not with the analytical element's own key.
		/// </summary>
		protected List<ElementId> revitRoomIds_ = new List<ElementId>();
		protected List<ElementId> communicateRoomIds_ = new List<ElementId>();
		protected List<ElementId> revitDoorIds_ = new List<ElementId>();
		protected List<ElementId> revitWindowIds_ = new List<ElementId>();
		protected List<ElementId> exitIds_ = new List<ElementId>();
		protected List<ElementId> flatExitIds_ = new List<ElementId>();

		/// <summary>
		/// Reads the stored properties of an existing DirectShape. A missing key leaves its field
		/// at the initial value, and a null property dictionary skips that whole group of fields.
		/// </summary>
		public AnalyticalFlat(DirectShape directShape, AnalyticalModel owner) : base(directShape, owner)
		{
			m_AnalyticalType = AnalyticalObjectType.AOT_Flat;

			var intProperties = GetIntProperties(directShape);
			if (intProperties != null)
			{
				if (intProperties.ContainsKey("LevelId"))
				{
					levelId_ = new ElementId(intProperties["LevelId"]);
				}

				if (intProperties.ContainsKey("ShellId"))
				{
					shellId_ = new ElementId(intProperties["ShellId"]);
				}

				if (intProperties.ContainsKey("CeilingId"))
				{
					ceilingId_ = new ElementId(intProperties["CeilingId"]);
				}

				if (intProperties.ContainsKey("Type"))
				{
					// Type is kept as a raw int, so -1 here means no Type property was read.
					type_ = intProperties["Type"];
				}
			}


			var stringProperties = GetStringProperties(directShape);
			if (stringProperties != null)
			{
				if (stringProperties.ContainsKey("Code"))
				{
					code_ = stringProperties["Code"];
				}

				if (stringProperties.ContainsKey("Name"))
				{
					name_ = stringProperties["Name"];
				}

				if (stringProperties.ContainsKey("RevitRoomIds"))
				{
					string m_group = stringProperties["RevitRoomIds"];
					char[] delimiter1 = { ';' };
					// RemoveEmptyEntries makes an empty string give no ids and drops doubled
					// separators, so "12;;40" yields two ids.
					string[] m_string = m_group.Split(delimiter1, StringSplitOptions.RemoveEmptyEntries);
								
					var i = 0;
					for (i = 0; i < m_string.Length; i++)
					{
						int m_integer = -1;
						// The TryParse result is not checked. A token that fails to parse still
						// adds an id, and that id is built from 0, because TryParse sets the out
						// value to 0 on failure and replaces the -1.
						int.TryParse(m_string[i], out m_integer);
						revitRoomIds_.Add(new ElementId(m_integer));
					}
				}

				if (stringProperties.ContainsKey("CommunicateRevitRoomIds"))
				{
					string m_group = stringProperties["CommunicateRevitRoomIds"];
					char[] delimiter1 = { ';' };
					string[] m_string = m_group.Split(delimiter1, StringSplitOptions.RemoveEmptyEntries);

					var i = 0;
					for (i = 0; i < m_string.Length; i++)
					{
						int m_integer = -1;
						int.TryParse(m_string[i], out m_integer);
						communicateRoomIds_.Add(new ElementId(m_integer));
					}
				}


				if (stringProperties.ContainsKey("RevitWindowIds"))
				{
					string m_group = stringProperties["RevitWindowIds"];
					char[] delimiter1 = { ';' };
					string[] m_string = m_group.Split(delimiter1, StringSplitOptions.RemoveEmptyEntries);

					var i = 0;
					for (i = 0; i < m_string.Length; i++)
					{
						int m_integer = -1;
						int.TryParse(m_string[i], out m_integer);
						revitWindowIds_.Add(new ElementId(m_integer));
					}
				}

				if (stringProperties.ContainsKey("RevitDoorIds"))
				{
					string m_group = stringProperties["RevitDoorIds"];
					char[] delimiter1 = { ';' };
					string[] m_string = m_group.Split(delimiter1, StringSplitOptions.RemoveEmptyEntries);

					var i = 0;
					for (i = 0; i < m_string.Length; i++)
					{
						int m_integer = -1;
						int.TryParse(m_string[i], out m_integer);
						revitDoorIds_.Add(new ElementId(m_integer));
					}
				}

				if (stringProperties.ContainsKey("ExitIds"))
				{
					string m_group = stringProperties["ExitIds"];
					char[] delimiter1 = { ';' };
					string[] m_string = m_group.Split(delimiter1, StringSplitOptions.RemoveEmptyEntries);

					var i = 0;
					for (i = 0; i < m_string.Length; i++)
					{
						int m_integer = -1;
						int.TryParse(m_string[i], out m_integer);
						exitIds_.Add(new ElementId(m_integer));
					}
				}

				if (stringProperties.ContainsKey("FlatExitIds"))
				{
					string m_group = stringProperties["FlatExitIds"];
					char[] delimiter1 = { ';' };
					string[] m_string = m_group.Split(delimiter1, StringSplitOptions.RemoveEmptyEntries);

					var i = 0;
					for (i = 0; i < m_string.Length; i++)
					{
						int m_integer = -1;
						int.TryParse(m_string[i], out m_integer);
						flatExitIds_.Add(new ElementId(m_integer));
					}
				}

			}
			
			SetMaterial();
		}

		// A flat found by the room splitter: its floor along the flat's contour, its rooms, level and number on the level.
		public unsafe AnalyticalFlat(RoomSplitter.CGroup* flat, AnalyticalModel owner, ElementId levelId, int levelNum, int flatNum)
		{
			// This constructor does not pass through the base constructor that takes a
			// DirectShape, so the type, document and owner are set here directly.
			m_AnalyticalType = AnalyticalObjectType.AOT_Flat;
			m_Document = owner.ParentView.Document;
			_owner = owner;
			levelId_ = levelId;
			// The name has the form "level.flat", so levelNum 3 and flatNum 7 give "3.7".
			name_ = string.Format("{0}.{1}", levelNum, flatNum);
			// The pointer must reach a group whose rooms and points arrays hold at least roomCount
			// and pointCount entries, because both loops read that many items.
			for (int i = 0; i < flat->roomCount; i++)
				revitRoomIds_.Add(new ElementId(flat->rooms[i]));
			// SetMaterial must run before the geometry is built, because
			// LoopToValidDirectShapeGeometry receives m_MaterialId.
			SetMaterial();
			List<XYZ> contour = new List<XYZ>();
			for (int i = 0; i < flat->pointCount; i++)
				contour.Add(new XYZ(flat->points[i].x, flat->points[i].y, flat->points[i].z));
			List<GeometryObject> geometry = AnalyticalGeometryUtils.LoopToValidDirectShapeGeometry(contour, m_MaterialId);
			// When the contour yields no geometry, CreateDirectShape is not called at all.
			if (geometry.Count > 0)
				CreateDirectShape(geometry);
		}

		/// <summary>
		/// This constructor is for subclasses. It sets nothing, so the fields keep their
		/// initializers and m_AnalyticalType is not assigned here.
		/// </summary>
		protected AnalyticalFlat()
		{
		}
		
		/// <summary>
		/// Changes only the in-memory id. The stored CeilingId property changes the next time
		/// UpdateEntity runs.
		/// </summary>
		public void SetCeilingId(ElementId ceilingId)
		{
			ceilingId_ = ceilingId;
		}

		public void SetShellId(ElementId shellId)
		{
			shellId_ = shellId;
		}

		// Получение потолка среди квартиры
		public AnalyticalFlatCeiling GetAssociatedRoomsGroupCeiling()
		{
			AnalyticalFlatCeiling result = null;
			// The ceiling is found by using ceilingId_ directly as a key into the owner's element
			// map, whereas rooms and frames are matched by ParentId. The method returns null if
			// the owner is not room-based, the key is absent, or the element is invalid or of
			// another type.
			if (_owner != null && _owner.isInstance(typeof(AnalyticalRoomBasedModel)))
			{
				var elements = _owner.GetElements();
				if (elements.ContainsKey(ceilingId_))
				{
					ElementId elementId = ceilingId_;
					var element = elements[elementId];
					if (element.IsValid && element.isInstance(typeof(AnalyticalFlatCeiling)))
					{
						result = (AnalyticalFlatCeiling)element;
					}
				}
			}
			// KeepAlive keeps this object reachable until the lookup has finished.
			GC.KeepAlive(this);
			return result;
		}
		// Получение стены среди квартиры
		public AnalyticalFlatShell GetAssociatedRoomsGroupShell()
		{
			// Works the same way as the ceiling lookup, but uses shellId_ as the key and expects
			// an AnalyticalFlatShell.
			AnalyticalFlatShell result = null;
			if (_owner != null && _owner.isInstance(typeof(AnalyticalRoomBasedModel)))
			{
				var elements = _owner.GetElements();
				if (elements.ContainsKey(shellId_))
				{
					ElementId elementId = shellId_;
					var element = elements[elementId];
					if (element.IsValid && element.isInstance(typeof(AnalyticalFlatShell)))
					{
						result = (AnalyticalFlatShell)element;
					}
				}
			}
			GC.KeepAlive(this);
			return result;
		}
		// Получение помещений внутри квартиры
		public List<AnalyticalRoom> GetAssociatedAnalyticalRoomsList()
		{
			List<AnalyticalRoom> resultList = new List<AnalyticalRoom>();

			if (_owner != null && _owner.isInstance(typeof(AnalyticalRoomBasedModel)))
			{
				// Scans every element of the owner and keeps the valid AnalyticalRoom items whose
				// ParentId is in revitRoomIds_. List.Contains is linear, so the cost grows with
				// the number of elements times the number of room ids. The result follows the
				// order of the owner's map, not the order of the id list.
				foreach (var pair in _owner.GetElements())
				{
					AnalyticalModelElementBase analyticalElement = pair.Value;
					if (analyticalElement.IsValid && analyticalElement.isInstance(typeof(AnalyticalRoom)))
					{
						if (revitRoomIds_.Contains(analyticalElement.ParentId))
						  resultList.Add((AnalyticalRoom)analyticalElement);
					}
				}
			}
			GC.KeepAlive(this);
			return resultList;
		}

		// Получение продуваемых помещений внутри квартиры
		public List<AnalyticalRoom> GetAssociatedCommunicateAnalyticalRoomsList()
		{
			List<AnalyticalRoom> resultList = new List<AnalyticalRoom>();

			if (_owner != null && _owner.isInstance(typeof(AnalyticalRoomBasedModel)))
			{
				// Uses the same scan as the room list, filtered by communicateRoomIds_ instead.
				foreach (var pair in _owner.GetElements())
				{

					AnalyticalModelElementBase analyticalElement = pair.Value;
					if (analyticalElement.IsValid && analyticalElement.isInstance(typeof(AnalyticalRoom)))
					{
						if (communicateRoomIds_.Contains(analyticalElement.ParentId))
							resultList.Add((AnalyticalRoom)analyticalElement);
					}
				}
			}
			GC.KeepAlive(this);
			return resultList;
		}



		// Получение проемов внутри квартиры
		public List<AnalyticalWindowFrame> GetAssociatedAnalyticalWindowFramesList()
		{
			List<AnalyticalWindowFrame> resultList = new List<AnalyticalWindowFrame>();

			if (_owner != null && _owner.isInstance(typeof(AnalyticalRoomBasedModel)))
			{
				// Keeps the valid window frames whose ParentId is in revitWindowIds_.
				foreach (var pair in _owner.GetElements())
				{
					AnalyticalModelElementBase analyticalElement = pair.Value;
					if (analyticalElement.IsValid && analyticalElement.isInstance(typeof(AnalyticalWindowFrame)))
					{
						if (revitWindowIds_.Contains(analyticalElement.ParentId))
							resultList.Add((AnalyticalWindowFrame)analyticalElement);
					}
				}
			}
			GC.KeepAlive(this);
			return resultList;
		}


		// Получение проемов внутри квартиры
		public List<AnalyticalDoorFrame> GetAssociatedAnalyticalDoorFramesList()
		{
			List<AnalyticalDoorFrame> resultList = new List<AnalyticalDoorFrame>();
			if (_owner != null && _owner.isInstance(typeof(AnalyticalRoomBasedModel)))
			{
				// Keeps the valid door frames whose ParentId is in revitDoorIds_.
				foreach (var pair in _owner.GetElements())
				{
					AnalyticalModelElementBase analyticalElement = pair.Value;
					if (analyticalElement.IsValid && analyticalElement.isInstance(typeof(AnalyticalDoorFrame)))
					{
						if (revitDoorIds_.Contains(analyticalElement.ParentId))
							resultList.Add((AnalyticalDoorFrame)analyticalElement);
					}
				}
			}
			GC.KeepAlive(this);
			return resultList;
		}


		// Получение выходов в квартиру
		public List<AnalyticalModelElementBase> GetAssociatedExitsList()
		{
			List<AnalyticalModelElementBase> resultList = new List<AnalyticalModelElementBase>();

			if (_owner != null && _owner.isInstance(typeof(AnalyticalRoomBasedModel)))
			{
				foreach (var pair in _owner.GetElements())
				{
					AnalyticalModelElementBase analyticalElement = pair.Value;
					// An exit may be a door frame or a window frame. Both are accepted and
					// returned as the base type.
					if (analyticalElement.IsValid)
						if (analyticalElement.isInstance(typeof(AnalyticalDoorFrame)) || analyticalElement.isInstance(typeof(AnalyticalWindowFrame)))
						{
							if (exitIds_.Contains(analyticalElement.ParentId))
								resultList.Add(analyticalElement);
						}
				}
			}
			GC.KeepAlive(this);
			return resultList;
		}


		public List<AnalyticalModelElementBase> GetAssociatedFlatExitsList()
		{
			List<AnalyticalModelElementBase> resultList = new List<AnalyticalModelElementBase>();

			if (_owner != null && _owner.isInstance(typeof(AnalyticalRoomBasedModel)))
			{
				foreach (var pair in _owner.GetElements())
				{
					AnalyticalModelElementBase analyticalElement = pair.Value;
					// Same scan as GetAssociatedExitsList, but matched against flatExitIds_.
					if (analyticalElement.IsValid)
						if (analyticalElement.isInstance(typeof(AnalyticalDoorFrame)) || analyticalElement.isInstance(typeof(AnalyticalWindowFrame)))
						{
							if (flatExitIds_.Contains(analyticalElement.ParentId))
								resultList.Add(analyticalElement);
						}
				}
			}
			GC.KeepAlive(this);
			return resultList;
		}




		public override void UpdateEntity()
		{
			// Nothing is written when the element is not valid.
			if (IsValid)
			{				
				SetStringProperty("Name", name_);
				SetStringProperty("Code", code_);


				// Ids are stored through IntegerValue. The DirectShape constructor later turns
				// each stored integer back into an ElementId.
				int m_levelId = levelId_.IntegerValue; SetIntProperty("LevelId", m_levelId);
				int m_shellId = shellId_.IntegerValue; SetIntProperty("ShellId", m_shellId);
				int m_ceilingId = ceilingId_.IntegerValue; SetIntProperty("CeilingId", m_ceilingId);
				SetIntProperty("Type", type_);

				// Builds a ';'-joined list. The first id is added bare and each later one gets a
				// leading ';', so ids 12 and 40 give "12;40". An empty list gives an empty string,
				// which the constructor reads back as no ids.
				string m_roomIdsString = String.Empty;
				foreach (var id in revitRoomIds_)
				{
					if (String.IsNullOrEmpty(m_roomIdsString))
					{
						m_roomIdsString += $"{id}";
					}
					else
					{
						m_roomIdsString += $";{id}";
					}
				}
				
				SetStringProperty(_element,"RevitRoomIds", m_roomIdsString);

				string m_communicateRoomIdsString = String.Empty;
				foreach (var id in communicateRoomIds_)
				{
					if (String.IsNullOrEmpty(m_communicateRoomIdsString))
					{
						m_communicateRoomIdsString += $"{id}";
					}
					else
					{
						m_communicateRoomIdsString += $";{id}";
					}
				}

				SetStringProperty(_element, "CommunicateRevitRoomIds", m_communicateRoomIdsString);


				string m_doorIdsString = String.Empty;
				foreach (var id in revitDoorIds_)
				{
					if (String.IsNullOrEmpty(m_doorIdsString))
					{
						m_doorIdsString += $"{id}";
					}
					else
					{
						m_doorIdsString += $";{id}";
					}
				}
				SetStringProperty(_element, "RevitDoorIds", m_doorIdsString);


				string m_windowIdsString = String.Empty;
				foreach (var id in revitWindowIds_)
				{
					if (String.IsNullOrEmpty(m_windowIdsString))
					{
						m_windowIdsString += $"{id}";
					}
					else
					{
						m_windowIdsString += $";{id}";
					}
				}
				SetStringProperty(_element, "RevitWindowIds", m_windowIdsString);


				// The exit lists use the same join as the room, door and window lists above.
				string m_exitIdsString = String.Empty;
				foreach (var id in exitIds_)
					if (String.IsNullOrEmpty(m_exitIdsString))
					{
						m_exitIdsString += $"{id}";
					}
					else
					{
						m_exitIdsString += $";{id}";
					}

				SetStringProperty(_element, "ExitIds", m_exitIdsString);


				string m_flatExitIdsString = String.Empty;
				foreach (var id in flatExitIds_)
					if (String.IsNullOrEmpty(m_flatExitIdsString))
					{
						m_flatExitIdsString += $"{id}";
					}
					else
					{
						m_flatExitIdsString += $";{id}";
					}

				SetStringProperty(_element, "FlatExitIds", m_flatExitIdsString);
			}
			GC.KeepAlive(this);
		}

		unsafe private void DefineGeometryProperties(RoomSplitter.CGroup* flat)
		{
		}



		public string Name { get { return name_; } }

		public string Code { get { return code_; } }

		public int Type { get { return type_; } }

		public ElementId LevelId { get { return levelId_; } }

		public ElementId ShellId { get { return shellId_; } }

		public ElementId CeilingId { get { return ceilingId_; } }

		/// <summary>
		/// These properties return the field lists themselves, so a caller that changes them also
		/// changes what UpdateEntity writes next.
		/// </summary>
		public List<ElementId> RevitRoomIds { get { return revitRoomIds_; } }

		public List<ElementId> CommunicateRevitRoomIds { get { return communicateRoomIds_; } }

		public List<ElementId> RevitWindowIds { get { return revitWindowIds_; } }

		public List<ElementId> RevitDoorIds { get { return revitDoorIds_; } }

		public List<ElementId> ExitIds { get { return exitIds_; } }

		public List<ElementId> FlatExitIds { get { return flatExitIds_; } }
	}
}
