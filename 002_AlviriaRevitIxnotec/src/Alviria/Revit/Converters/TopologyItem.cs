/*
 * Holds an element id and the rooms it links, each keyed by room id with an XYZ normal.
 */
using System;
using System.Collections.Generic;
using Autodesk.Revit.DB;

namespace Alviria.Revit.Converters
{
	internal class TopologyItem
	{
		protected ElementId _elementId;

		protected Dictionary<ElementId, XYZ> _connectingRooms;

		public ElementId Id => _elementId;

		/// <summary>
		/// Exposes the live dictionary, so rooms added later still appear.
		/// </summary>
		public IReadOnlyDictionary<ElementId, XYZ> Connections => _connectingRooms;

		public TopologyItem(ElementId id)
		{
			_elementId = ElementId.InvalidElementId;
			_connectingRooms = null;
			_elementId = id;
			_connectingRooms = new Dictionary<ElementId, XYZ>();
		}

		public void AddConnectedRoom(ElementId roomId, XYZ normal)
		{
			// A repeated room keeps its first normal.
			if (!_connectingRooms.ContainsKey(roomId))
			{
				_connectingRooms.Add(roomId, normal);
			}
			GC.KeepAlive(this);
		}
	}
}
