/*
 * Exports a Revit 3D view as a PDF with an embedded 3D model. Convert first streams the triangles
 * of every non-type element in the view through U3dConverter into the native Vu3d writer, which
 * produces a U3D file. It then reads that file back and places it as a 3D annotation on page one,
 * below the title, the description lines and the fallback message. When there are attachments,
 * they are listed on a second page and embedded as files. Description lines, the U3D path and the
 * message are read on each Convert call, so they must be set before it.
 */
using System;
using System.Collections.Generic;
using Autodesk.Revit.DB;
using System.Windows;
using System.ComponentModel;

namespace Alviria.Revit.Ixnotec.Converters
{
  class Pdf3dConverter
  {
    private int _titleFontNum       = 1;
    private int _paragraphsFontNum  = 2;
    private int _basicFontNum       = 3;
    private int _u3dMessageFontNum  = 4;
    private Pdf3dAttachments _attachments = null;
    private List<string> _description = null;
    /// <summary>
    /// Null means Convert builds the path in the temp folder from the view name.
    /// </summary>
    private string _u3dFilepath = null;
    private string _u3dMessage = null;
    private string _attachmentSheetTitle = null;

    public Pdf3dConverter()
    {
      _attachments = new Pdf3dAttachments();
      _description = new List<string>();
      // Default text drawn under the 3D area; SetU3dMessage replaces it.
      _u3dMessage = "The 3D model is located here. To view it, use Adobe Acrobat Reader or a similar program that supports 3D processing.";
      _attachmentSheetTitle = "Attachments list";
    }

    /// <summary>
    /// Writes the view's geometry as U3D (to the set path, else beside the temp folder), then a PDF with the same name
    /// holding the title, description, the U3D message and the attachments list, with the U3D and the attachments embedded.
    /// </summary>
    public void Convert(View3D viewToConvert)
    {
      string u3dPath = _u3dFilepath ?? System.IO.Path.Combine(System.IO.Path.GetTempPath(), viewToConvert.Name + ".u3d");
      U3d.Vu3d.vu3dStart(u3dPath, true);
      U3dConverter u3d = new U3dConverter();
      // Collecting with the view id limits the elements to those visible in the view; type
      // elements carry no placed geometry and are skipped.
      using (FilteredElementCollector collector = new FilteredElementCollector(viewToConvert.Document, viewToConvert.Id))
      {
        foreach (Element element in collector.WhereElementIsNotElementType().ToElements())
        {
          List<XYZ[]> triangles = ZenveRix.Ixnotec.BimmlExporter.GetTriangles(element);
          // Elements without triangles are skipped before a brush is requested, so they create no
          // brush.
          if (triangles.Count == 0) continue;
          // A missing material parameter, or an id that isn't a Material, leaves material null.
          Material material = viewToConvert.Document.GetElement(element.get_Parameter(BuiltInParameter.MATERIAL_ID_PARAM)?.AsElementId() ?? ElementId.InvalidElementId) as Material;
          // CreateBrush also makes the brush current, so it must come before the triangles added
          // below. Without a material the colour is gray 192 and fully opaque. Alpha is integer
          // arithmetic on a 0–100 transparency, e.g. 40 gives 255 - 10200/100 = 153.
          u3d.CreateBrush(material?.Color.Red ?? 192, material?.Color.Green ?? 192, material?.Color.Blue ?? 192, 255 - 255 * (material?.Transparency ?? 0) / 100);
          List<int> vertices = new List<int>();
          // Each point is mapped to its shared vertex number, so corners common to neighbouring
          // triangles are written once; the array holds those numbers in triangle order.
          foreach (XYZ[] t in triangles) foreach (XYZ p in t) vertices.Add(u3d.CreateXYZ(p.X, p.Y, p.Z).Number);
          U3d.Vu3d.vu3dAddTriangles(triangles.Count, vertices.ToArray());
        }
      }
      // End calls vu3dSaveU3D, which must finish before ReadAllBytes below reads the file back.
      u3d.End();
      // PdfSharp's resolver is process-wide, so one is installed only when none is set, and an
      // existing one is kept.
      if (PdfSharp.Fonts.GlobalFontSettings.FontResolver == null) PdfSharp.Fonts.GlobalFontSettings.FontResolver = new SystemFontResolver();
      PdfSharp.Pdf.PdfDocument pdf = new PdfSharp.Pdf.PdfDocument();
      pdf.Info.Title = viewToConvert.Name;
      double y = 50;
      PdfSharp.Pdf.PdfPage page = pdf.AddPage();
      PdfSharp.Drawing.XGraphics gfx = PdfSharp.Drawing.XGraphics.FromPdfPage(page);
      gfx.DrawString(viewToConvert.Name, new PdfSharp.Drawing.XFont("Arial", 16), PdfSharp.Drawing.XBrushes.Black, 50, y);
      // y is the running baseline measured from the top of the page; each description line goes 20
      // points lower.
      foreach (string line in _description) gfx.DrawString(line, new PdfSharp.Drawing.XFont("Arial", 11), PdfSharp.Drawing.XBrushes.Black, 50, y += 20);
      // The message sits 30 points below the last line: with two description lines the baselines
      // are 70, 90 and 120.
      gfx.DrawString(_u3dMessage, new PdfSharp.Drawing.XFont("Arial", 8), PdfSharp.Drawing.XBrushes.Black, 50, y += 30);
      // the 3D part covers the message (a reader without 3D shows the message), down to the bottom margin; PDF space runs bottom-up
      PdfSharp.Pdf.PdfRectangle area = new PdfSharp.Pdf.PdfRectangle(new PdfSharp.Drawing.XPoint(50, 50), new PdfSharp.Drawing.XPoint(page.Width.Point - 50, page.Height.Point - y + 20));
      // With the message at y = 120, the area's top edge is Height - 100 in PDF space, 20 points
      // above the message baseline. The bytes are read once and used for both the annotation
      // stream and the embedded copy.
      byte[] u3dData = System.IO.File.ReadAllBytes(u3dPath);
      page.Annotations.Add(new U3dAnnotation(pdf, u3dData, area));
      pdf.AddEmbeddedFile(System.IO.Path.GetFileName(u3dPath), new System.IO.MemoryStream(u3dData));
      // The second page is added only when at least one attachment exists.
      if (_attachments._attachments.Count > 0)
      {
        y = 50;
        gfx = PdfSharp.Drawing.XGraphics.FromPdfPage(pdf.AddPage());
        gfx.DrawString(_attachmentSheetTitle, new PdfSharp.Drawing.XFont("Arial", 14), PdfSharp.Drawing.XBrushes.Black, 50, y);
        foreach (Pdf3dAttachment attachment in _attachments._attachments)
        {
          gfx.DrawString(attachment.Filename + "  " + attachment.Description, new PdfSharp.Drawing.XFont("Arial", 11), PdfSharp.Drawing.XBrushes.Black, 50, y += 20);
          // Each file is read whole from its path at this point and embedded under its bare file
          // name.
          pdf.AddEmbeddedFile(attachment.Filename, new System.IO.MemoryStream(System.IO.File.ReadAllBytes(attachment.Filepath)));
        }
      }
      // The PDF is saved beside the U3D with the same base name, e.g. 3D View.u3d gives 3D
      // View.pdf.
      pdf.Save(System.IO.Path.ChangeExtension(u3dPath, ".pdf"));
    }

    // A 3D annotation whose 3D stream (3DD) holds the U3D data.
    class U3dAnnotation : PdfSharp.Pdf.Annotations.PdfAnnotation
    {
      /// <summary>
      /// The 3D stream is registered as an indirect object so that the annotation's /3DD entry can
      /// reference it.
      /// </summary>
      public U3dAnnotation(PdfSharp.Pdf.PdfDocument pdf, byte[] u3d, PdfSharp.Pdf.PdfRectangle area) : base(pdf)
      {
        PdfSharp.Pdf.PdfDictionary stream = new PdfSharp.Pdf.PdfDictionary(pdf);
        stream.Elements.SetName("/Type", "/3D");
        stream.Elements.SetName("/Subtype", "/U3D");
        stream.CreateStream(u3d);
        pdf.Internals.AddObject(stream);
        Elements.SetName("/Subtype", "/3D");
        Elements.SetRectangle("/Rect", area);
        Elements.SetReference("/3DD", stream);
      }
    }

    // Fonts of the system's font folder: the file named after the family, else the first TrueType file.
    class SystemFontResolver : PdfSharp.Fonts.IFontResolver
    {
      /// <summary>
      /// Bold and italic don't affect the choice. The fonts folder is searched recursively for .ttf
      /// files, and /usr/share/fonts is searched when that folder doesn't exist. A case-insensitive
      /// match on the file name comes first, e.g. family Arial finds arial.ttf. DejaVuSans comes
      /// next, then the first file found; with no .ttf file at all, files[0] throws.
      /// </summary>
      public PdfSharp.Fonts.FontResolverInfo ResolveTypeface(string familyName, bool isBold, bool isItalic)
      {
        string dir = Environment.GetFolderPath(Environment.SpecialFolder.Fonts);
        string[] files = System.IO.Directory.GetFiles(System.IO.Directory.Exists(dir) ? dir : "/usr/share/fonts", "*.ttf", System.IO.SearchOption.AllDirectories);
        string file = Array.Find(files, f => System.IO.Path.GetFileNameWithoutExtension(f).Equals(familyName, StringComparison.OrdinalIgnoreCase))
          ?? Array.Find(files, f => System.IO.Path.GetFileNameWithoutExtension(f).Equals("DejaVuSans", StringComparison.OrdinalIgnoreCase)) ?? files[0];
        // The full path becomes the face name, and GetFont later receives that name and reads the
        // file.
        return new PdfSharp.Fonts.FontResolverInfo(file);
      }

      public byte[] GetFont(string faceName)
      {
        return System.IO.File.ReadAllBytes(faceName);
      }
    }

    /// <summary>
    /// Null and empty lines are dropped, so they never take a 20-point row in the PDF.
    /// </summary>
    public void AddDescriptionLine(string descLine)
    {
      if (!String.IsNullOrEmpty(descLine))
      {
        _description.Add(descLine);
      }

      GC.KeepAlive(this);
    }

    /// <summary>
    /// Passing null restores the temp-folder default.
    /// </summary>
    public void SetU3dFilepath(string u3dFilepath)
    {
      _u3dFilepath = u3dFilepath;
    }

    public void SetU3dMessage(string message)
    {
      _u3dMessage = message;
    }

    public Pdf3dAttachments Attachments { get { return _attachments; } }

    /// <summary>
    /// Exposes the list itself without copying it, so it reflects later AddDescriptionLine calls.
    /// </summary>
    public IReadOnlyList<string> Description { get { return _description; } }
  }
}
