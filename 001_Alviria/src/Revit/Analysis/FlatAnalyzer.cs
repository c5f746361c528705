/*
 * Holds the Revit document, the door and door-frame geometry maps supplied by the caller, and a
 * pointer to a native level objects graph that Dispose releases.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using Autodesk.Revit.DB;

namespace Alviria.Revit.Analysis
{
	public class FlatAnalyzer : IDisposable
	{
		string classificatorPropertyName_ = String.Empty;
		int roomSeparatorsType_ = 4;

		// Граф уровня
		unsafe RoomSplitter.LevelObjectsGraph* s_LevelObjectsGraph = null;

		// Документ Revit
		Document s_Document;

		// Геометрия дверей
		Dictionary<ElementId, List<GeometryObject>> doorsGeometryMap_ = new Dictionary<ElementId, List<GeometryObject>>();

		// Геометрия дверных проемов
		Dictionary<ElementId, List<GeometryObject>> doorFramesGeometryMap_ = new Dictionary<ElementId, List<GeometryObject>>();

		unsafe public FlatAnalyzer(Document document)
		{
			s_Document = document;
		}

		unsafe private void ReleaseLevelObjectsGraph()
		{
			// The graph is destroyed before its memory is freed. The pointer is then set to null,
			// so a second call does nothing.
			RoomSplitter.LevelObjectsGraph* ptr = s_LevelObjectsGraph;
			if (ptr != null)
			{
				RoomSplitter.LevelObjectsGraph* graph = ptr;
				Module1.DestroyLevelObjectsGraph(graph);
				RoomSplitter.Splitter.Free(graph);
				s_LevelObjectsGraph = null;
			}
		}

		// Входные данные для аналитики получаются заранее
		public void SetDoorsGeometryMap(Dictionary<ElementId, List<GeometryObject>> doorsGeometryMap)
		{
			// Stores the caller's dictionary itself rather than a copy, so later changes made by
			// the caller are seen here.
			doorsGeometryMap_ = doorsGeometryMap;
		}

		public void SetDoorFramesGeometryMap(Dictionary<ElementId, List<GeometryObject>> doorFramesGeometryMap)
		{
			doorFramesGeometryMap_ = doorFramesGeometryMap;
		}

		protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
		{
			// When disposing is false, nothing is released.
			if (disposing)
			{
				ReleaseLevelObjectsGraph();
			}
		}

		public void Dispose()
		{
			Dispose(disposing: true);
			GC.SuppressFinalize(this);
			GC.KeepAlive(this);
		}
	}
}
