/*
 * Holds native pointers to room type masks and light classifiers for an analytical model and frees
 * them on disposal. Both constructors start with the pointers null and append ".RoomBased" to the
 * inherited type string. The getters return the raw pointers, so callers must not use them after
 * Dispose.
 */
using System;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Analysis;
using System.Runtime.InteropServices;
namespace Alviria.Revit.Analysis
{

	public partial class AnalyticalRoomBasedModel : AnalyticalModel, System.IDisposable
	{
		protected unsafe RoomSplitter.CRoomTypeMasks* roomTypeMasks;

		protected unsafe RoomSplitter.LightClassificators* lightClassificators;

		protected unsafe AnalyticalRoomBasedModel(View3D view)
			: base(view)
		{
			roomTypeMasks = null;
			lightClassificators = null;
			typeString_ += ".RoomBased";
			GC.KeepAlive(this);
		}

		protected unsafe AnalyticalRoomBasedModel()
		{
			roomTypeMasks = null;
			lightClassificators = null;
			typeString_ += ".RoomBased";
			GC.KeepAlive(this);
		}

		public unsafe RoomSplitter.CRoomTypeMasks* GetRoomTypeMasks()
		{
			return roomTypeMasks;
		}

		public unsafe RoomSplitter.LightClassificators* GetLightClassificators()
		{
			return lightClassificators;
		}

		// Frees the native room type masks and classifiers the model holds.
		protected unsafe void ReleaseResources()
		{
			RoomSplitter.Splitter.ReleaseMasks(roomTypeMasks);
			// Nulling after each release means a repeated Dispose hands null pointers onward.
			roomTypeMasks = null;
			if (lightClassificators != null)
				RoomSplitter.Splitter.Free(lightClassificators);
			lightClassificators = null;
		}

		protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
		{
			// The native data is freed only on the explicit Dispose path.
			if (disposing)
			{
				ReleaseResources();
			}
		}

		public void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
			GC.KeepAlive(this);
		}
	}
}
