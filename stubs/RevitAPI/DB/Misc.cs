// Stand-in for the Revit API (not the host's code): sets, document versions, painting, image export, export format ids.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
namespace Autodesk.Revit.DB
{
	public class CategorySet : IEnumerable<Category>
	{
		readonly List<Category> items = new List<Category>();
		public int Size => items.Count;
		public bool IsEmpty => items.Count == 0;
		public bool Insert(Category c) { if (Contains(c)) return false; items.Add(c); return true; }
		public bool Contains(Category c) => c != null && items.Any(i => i.Id == c.Id);
		public IEnumerator<Category> GetEnumerator() => items.GetEnumerator();
		IEnumerator IEnumerable.GetEnumerator() => items.GetEnumerator();
	}
	public partial class Category { public bool AllowsBoundParameters => true; }
	public class ElementSet : IEnumerable<Element>
	{
		readonly List<Element> items = new List<Element>();
		public int Size => items.Count;
		public bool IsEmpty => items.Count == 0;
		public bool Insert(Element e) { if (items.Contains(e)) return false; items.Add(e); return true; }
		public bool Contains(Element e) => items.Contains(e);
		public IEnumerator<Element> GetEnumerator() => items.GetEnumerator();
		IEnumerator IEnumerable.GetEnumerator() => items.GetEnumerator();
	}
	public class DocumentVersion
	{
		internal DocumentVersion(Guid g) { VersionGUID = g; }
		public Guid VersionGUID { get; }
	}
	public enum ImportExportFileFormat { Unknown = 0, FlatText }
	public enum ImageFileType { BMP, JPEGLossless, JPEGMedium, JPEGSmallest, PNG, TARGA, TIFF }
	public enum ImageResolution { DPI_72, DPI_150, DPI_300, DPI_600 }
	public enum ExportRange { VisibleRegionOfCurrentView, CurrentView, SetOfViews }
	public enum ZoomFitType { FitToPage, Zoom }
	public class ImageExportOptions
	{
		public ExportRange ExportRange { get; set; } = ExportRange.VisibleRegionOfCurrentView;
		public string FilePath { get; set; }
		public ZoomFitType ZoomType { get; set; }
		public int PixelSize { get; set; } = 512;
		public ImageResolution ImageResolution { get; set; } = ImageResolution.DPI_72;
		public ImageFileType HLRandWFViewsFileType { get; set; } = ImageFileType.JPEGMedium;
	}
	public partial class Document
	{
		readonly Guid versionGuid = Guid.NewGuid();
		/// <summary>
		/// The version GUID is fixed for the document's life here, while Revit gives a new one as
		/// the document is saved.
		/// </summary>
		public static DocumentVersion GetDocumentVersion(Document doc) => doc == null ? null : new DocumentVersion(doc.versionGuid);
		public Creation.Document Create => new Creation.Document(this);
		/// <summary>
		/// There is no check here that the face belongs to the element or can be painted, which
		/// Revit's Paint does.
		/// </summary>
		public void Paint(ElementId elementId, Face face, ElementId materialId)
		{
			if (!(GetElement(materialId) is Material)) throw new Exceptions.ArgumentException("materialId is not a material.");
			if (GetElement(elementId) == null) throw new Exceptions.ArgumentException("elementId"); face.MaterialElementId = materialId;
		}
		/// <summary>Draws the active view as a wireframe (edges of the shown elements, projected along the view) into an image file.</summary>
		public void ExportImage(ImageExportOptions o)
		{
			var view = ActiveView ?? throw new Exceptions.InvalidOperationException("There is no active view.");
			if (string.IsNullOrEmpty(o.FilePath)) throw new Exceptions.ArgumentException("FilePath");
			XYZ right = view.RightDirection, up = view.UpDirection;
			var lines = new List<(XYZ, XYZ, System.Drawing.Color)>();
			void Add(GeometryObject g, System.Drawing.Color c)
			{
				switch (g)
				{
					case Solid s: foreach (Edge e in s.Edges) { var p = e.Tessellate(); for (int i = 0; i + 1 < p.Count; i++) lines.Add((p[i], p[i + 1], c)); } break;
					case Curve cv: { var p = cv.Tessellate(); for (int i = 0; i + 1 < p.Count; i++) lines.Add((p[i], p[i + 1], c)); } break;
					case GeometryInstance gi: foreach (var x in gi.GetInstanceGeometry()) Add(x, c); break;
					case GeometryElement ge: foreach (var x in ge) Add(x, c); break;
				}
			}
			foreach (var e in AllElements.Where(e => !(e is View) && view.Shows(e)))
			{
				var m = GetElement(e is DirectShape ds ? ds.MaterialId : ElementId.InvalidElementId) as Material;
				var col = m == null ? System.Drawing.Color.Black : System.Drawing.Color.FromArgb(m.Color.Red, m.Color.Green, m.Color.Blue);
				var g = e.Shape(); if (g != null) foreach (var x in g) Add(x, col);
			}
			int w = Math.Max(16, o.PixelSize), h = w * 3 / 4;
			using (var bmp = new Bitmap(w, h))
			using (var gr = Graphics.FromImage(bmp))
			{
				gr.Clear(System.Drawing.Color.White);
				if (lines.Count > 0)
				{
					var pts = lines.SelectMany(l => new[] { l.Item1, l.Item2 }).Select(p => new PointF((float)p.DotProduct(right), (float)p.DotProduct(up))).ToList();
					float x0 = pts.Min(p => p.X), x1 = pts.Max(p => p.X), y0 = pts.Min(p => p.Y), y1 = pts.Max(p => p.Y);
					float k = 0.9f * Math.Min(w / Math.Max(x1 - x0, 1e-6f), h / Math.Max(y1 - y0, 1e-6f));
					PointF P(XYZ p) => new PointF(w / 2f + k * ((float)p.DotProduct(right) - (x0 + x1) / 2), h / 2f - k * ((float)p.DotProduct(up) - (y0 + y1) / 2));
					foreach (var (a, b, c) in lines) using (var pen = new Pen(c)) gr.DrawLine(pen, P(a), P(b));
				}
				var fmt = o.HLRandWFViewsFileType;
				// TARGA and every JPEG setting are saved as one plain JPEG here, unlike Revit,
				// which writes each chosen format.
				bmp.Save(o.FilePath, fmt == ImageFileType.PNG ? System.Drawing.Imaging.ImageFormat.Png : fmt == ImageFileType.BMP ? System.Drawing.Imaging.ImageFormat.Bmp
					: fmt == ImageFileType.TIFF ? System.Drawing.Imaging.ImageFormat.Tiff : System.Drawing.Imaging.ImageFormat.Jpeg);
			}
		}
	}
}
