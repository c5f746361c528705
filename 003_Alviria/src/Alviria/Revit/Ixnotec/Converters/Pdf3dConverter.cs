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
    private string _u3dFilepath = null;
    private string _u3dMessage = null;
    private string _attachmentSheetTitle = null;

    public Pdf3dConverter()
    {
      _attachments = new Pdf3dAttachments();
      _description = new List<string>();
      _u3dMessage = "The 3D model is located here. To view it, use Adobe Acrobat Reader or a similar program that supports 3D processing.";
      _attachmentSheetTitle = "Attachments list";
    }

    public void Convert(View3D viewToConvert)
    {

    }

    public void AddDescriptionLine(string descLine)
    {
      if (!String.IsNullOrEmpty(descLine))
      {
        _description.Add(descLine);
      }

      GC.KeepAlive(this);
    }

    public void SetU3dFilepath(string u3dFilepath)
    {
      _u3dFilepath = u3dFilepath;
    }

    public void SetU3dMessage(string message)
    {
      _u3dMessage = message;
    }

    public Pdf3dAttachments Attachments { get { return _attachments; } }

    public IReadOnlyList<string> Description { get { return _description; } }
  }
}
