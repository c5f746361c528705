using System;
using System.IO;
using System.Text;
using System.Collections.Generic;

using Autodesk.Revit;
using Autodesk.Revit.DB;
using Alviria.Revit.Utils;
using Alviria.Revit.Analysis;

namespace Alviria.Revit.Ixnotec.FlatText
{
  public partial class IxnotecModel : IObjectBase
  {
    /// <inheritdoc/>
    public virtual bool Parse(Dictionary<string, string> blocks)
    {
      string key;
      foreach (var keyValue in blocks)
      {
        key = keyValue.Key.ToLower();
        if (key.StartsWith("@a-info"))
           dwy.Parse(keyValue.Key + "\r\n" + keyValue.Value);
        else if (key.StartsWith("@_datatype"))
           dwz.Parse(keyValue.Key + "\r\n" + keyValue.Value);
        else if (key.Contains("@a-point"))
           dxa.Parse(keyValue.Value); 
        else if (key.Contains("@a-levaxis"))
           dxb.Parse(keyValue.Value); 
        else if (key.Contains("@a-ventv"))
           dxc.Parse(keyValue.Value); 
        else if (key.Contains("@a-venth"))
           dxd.Parse(keyValue.Value); 
        else if (key.Contains("@a-venttype"))
           dxe.Parse(keyValue.Value); 
        else if (key.Contains("@a-comptype"))
           dxf.Parse(keyValue.Value); 
        else if (key.Contains("@a-comp"))
           dxg.Parse(keyValue.Value); 
        else if (key.Contains("@a-gcomp"))
           dxh.Parse(keyValue.Value); 
        else if (key.Contains("@a-mcomp"))
           dxi.Parse(keyValue.Value); 
        else if (key.Contains("@a-passtype"))
           dxj.Parse(keyValue.Value); 
        else if (key.Contains("@a-passdata"))
           dxk.Parse(keyValue.Value); 
        else if (key.Contains("@a-passcase"))
           dxl.Parse(keyValue.Value); 
        else if (key.Contains("@a-pass"))
           dxm.Parse(keyValue.Value); 
        else if (key.Contains("@a-wayout"))
           dxn.Parse(keyValue.Value); 
        else if (key.Contains("@a-boardertype"))
           dxo.Parse(keyValue.Value); 
        else if (key.Contains("@a-outlinetype"))
           dxp.Parse(keyValue.Value); 
        else if (key.Contains("@a-walltype"))
           dxq.Parse(keyValue.Value); 
        else if (key.Contains("@a-voltype"))
           dxr.Parse(keyValue.Value); 
        else if (key.Contains("@a-link"))
           dxs.Parse(keyValue.Value); 
        else if (key.Contains("@a-stairtype"))
           dxt.Parse(keyValue.Value); 
        else if (key.Contains("@a-stair"))
           dxu.Parse(keyValue.Value); 
        else if (key.Contains("@a-obsttype"))
           dxv.Parse(keyValue.Value); 
        else if (key.Contains("@a-railing"))
           dxw.Parse(keyValue.Value); 
        else if (key.Contains("@a-tentype"))
           dxx.Parse(keyValue.Value); 
        else if (key.Contains("@a-tenant"))
           dxy.Parse(keyValue.Value); 
        else if (key.Contains("@a-ecase"))
           dxz.Parse(keyValue.Value); 
        else if (key.Contains("@p-job"))
           dya.Parse(keyValue.Value); 
        else if (key.Contains("@a-movcase"))
           dyb.Parse(keyValue.Value); 
        else if (key.Contains("@a-obstcase"))
           dyc.Parse(keyValue.Value); 
        else if (key.Contains("@a-obstdata"))
           dyd.Parse(keyValue.Value); 
        else if (key.Contains("@a-outcase"))
           dye.Parse(keyValue.Value); 
        else if (key.Contains("@a-ref"))
           dyf.Parse(keyValue.Value); 
        else if (key.Contains("@a-dspace"))
           dyg.Parse(keyValue.Value); 
        else if (key.Contains("@a-dtime"))
           dyh.Parse(keyValue.Value); 
        else if (key.Contains("@a-dsolv"))
           dyi.Parse(keyValue.Value); 
        else if (key.Contains("@a-punkt"))
           dyj.Parse(keyValue.Value); 
        else if (key.Contains("@a-tspan"))
           dyk.Parse(keyValue.Value); 
        else if (key.Contains("@a-burn"))
           dyl.Parse(keyValue.Value); 
        else if (key.Contains("@a-lcasedata"))
           dym.Parse(keyValue.Value); 
        else if (key.Contains("@a-lcase"))
           dyn.Parse(keyValue.Value); 
        else if (key.Contains("@a-color"))
           dyo.Parse(keyValue.Value); 
        else if (key.Contains("@a-sview"))
           dyp.Parse(keyValue.Value); 
        else if (key.Contains("@a-mfcase"))
           dyq.Parse(keyValue.Value); 
        else if (key.Contains("@a-tcase"))
           dyr.Parse(keyValue.Value); 
        else if (key.Contains("@q-sim"))
           dys.Parse(keyValue.Value); 
        else if (key.Contains("@p-proc"))
           dyt.Parse(keyValue.Value); 
        else if (key.Contains("@p-prog"))
           dyu.Parse(keyValue.Value); 
        else if (key.Contains("@a-firecase"))
           dyv.Parse(keyValue.Value); 
        else if (key.Contains("@a-recap"))
           dyw.Parse(keyValue.Value); 
        else if (key.Contains("@a-imgset"))
           dyx.Parse(keyValue.Value); 
        else if(keyValue.Key.ToLower().StartsWith("@d") && keyValue.Key.ToLower().Contains("imgset"))
           dyy.Parse(keyValue.Value); 
        else if(keyValue.Key.ToLower().StartsWith("@r") && keyValue.Key.ToLower().Contains("imgset"))
           dyz.Parse(keyValue.Value); 
        else if(keyValue.Key.ToLower().StartsWith("@j") && keyValue.Key.ToLower().Contains("imgset"))
           dza.Parse(keyValue.Value); 
        else if (key.Contains("@a-tmacro"))
           dzb.Parse(keyValue.Value); 
        else if (key.Contains("@a-tag"))
           dzc.Parse(keyValue.Value); 
        else if (key.Contains("@p-report"))
           dzd.Parse(keyValue.Value); 
        else if (key.Contains("@a-docset"))
           dze.Parse(keyValue.Value); 
        else if (key.Contains("@a-vcam"))
           dzf.Parse(keyValue.Value); 
        else if (key.Contains("@a-vdata"))
           dzg.Parse(keyValue.Value); 
        else if (key.Contains("@a-vshot"))
           dzh.Parse(keyValue.Value); 
        else if (key.Contains("@a-tnetto"))
           dzi.Parse(keyValue.Value); 
        else if (key.Contains("@a-grouptype"))
           dzj.Parse(keyValue.Value); 
        else if (key.Contains("@a-group"))
           dzk.Parse(keyValue.Value); 
        else if (key.Contains("@a-oclass"))
           dzl.Parse(keyValue.Value); 
        else if (key.Contains("@a-layout"))
           dzm.Parse(keyValue.Value); 
        else if (key.Contains("@a-titul"))
           dzn.Parse(keyValue.Value);
          
        else if (key.Contains("@a-img"))
        {
          AImgScheldue item = AImgScheldue.Create(this);
          item.ParseName(key);
          item.Parse(keyValue.Value);
          dzo.Add(item);
        }
        else if(keyValue.Key.ToLower().StartsWith("@d") && keyValue.Key.ToLower().Contains("img"))
        {
          AImgScheldue item = AImgScheldue.Create(this);
          item.ParseName(key);
          item.Parse(keyValue.Value);
          dzo.Add(item);
        }
        else if(keyValue.Key.ToLower().StartsWith("@r") && keyValue.Key.ToLower().Contains("img"))
        {
          AImgScheldue item = AImgScheldue.Create(this);
          item.ParseName(key);
          item.Parse(keyValue.Value);
          dzo.Add(item);
        }
        else if(keyValue.Key.ToLower().StartsWith("@j") && keyValue.Key.ToLower().Contains("img"))
        {
          AImgScheldue item = AImgScheldue.Create(this);
          item.ParseName(key);
          item.Parse(keyValue.Value);
          dzo.Add(item);
        }
          
        else if (key.Contains("@p-template"))
        {
          TemplateScheldue item = TemplateScheldue.Create(this);
          item.ParseName(key);
          item.Parse(keyValue.Value);
          dzp.Add(item);
        }
        else if (key.Contains("mfdata"))
        {
          MFDataScheldue item = MFDataScheldue.Create();
          item.Parent = this;
          item.ParseName(key);
          item.Parse(keyValue.Value);
          dzw.Add(item);
        }
        else if (key.Contains("@a-doc"))
        {
          DocScheldue item = DocScheldue.Create(this);
          item.ParseName(key);
          item.Parse(keyValue.Value);
          dzq.Add(item);
        }
        else if (keyValue.Key.ToLower().Contains("plink"))
        {
          PLinkScheldue item = PLinkScheldue.Create();
          item.Parent = this;
          item.ParseName(keyValue.Key.ToLower());
          item.Parse(keyValue.Value);
          dzr.Add(item);
        }
        else if (keyValue.Key.ToLower().Contains("nlink"))
        {
          NLinkScheldue item = NLinkScheldue.Create();
          item.Parent = this;
          item.ParseName(keyValue.Key.ToLower());
          item.Parse(keyValue.Value);
          dzs.Add(item);
        }
        else if (keyValue.Key.ToLower().Contains("mvalue"))
        {
          MValueScheldue item = MValueScheldue.Create();
          item.Parent = this;
          item.ParseName(keyValue.Key.ToLower());
          item.Parse(keyValue.Value);
          dzt.Add(item);
        }
        else if (keyValue.Key.ToLower().Contains("rpoint"))
        {
          RPointScheldue item = RPointScheldue.Create();
          item.Parent = this;
          item.ParseName(keyValue.Key.ToLower());
          item.Parse(keyValue.Value);
          dzu.Add(item);
        }
        else if (keyValue.Key.ToLower().Contains("fpoint"))
        {
          FPointScheldue item = FPointScheldue.Create();
          item.Parent = this;
          item.ParseName(keyValue.Key.ToLower());
          item.Parse(keyValue.Value);
          dzv.Add(item);
        }
        else if (keyValue.Key.ToLower().Contains("pathreg"))
        {
          PathRegScheldue item = PathRegScheldue.Create();
          item.Parent = this;
          item.ParseName(keyValue.Key.ToLower());
          item.Parse(keyValue.Value);
          dzy.Add(item);
        }
        else if (keyValue.Key.ToLower().Contains("tgraph"))
        {
          TGraphScheldue item = TGraphScheldue.Create();
          item.Parent = this;
          item.ParseName(keyValue.Key.ToLower());
          item.Parse(keyValue.Value);
          eaf.Add(item);
        }
        else if (keyValue.Key.ToLower().Contains("fgraph"))
        {
          FGraphScheldue item = FGraphScheldue.Create();
          item.Parent = this;
          item.ParseName(keyValue.Key.ToLower());
          item.Parse(keyValue.Value);
          eag.Add(item);
        }
        else if (keyValue.Key.ToLower().Contains("pvalue"))
        {
          PValueScheldue item = PValueScheldue.Create();
          item.Parent = this;
          item.ParseName(keyValue.Key.ToLower());
          item.Parse(keyValue.Value);
          eaa.Add(item);
        }
        else if (keyValue.Key.ToLower().Contains("ovalue"))
        {
          OValueScheldue item = OValueScheldue.Create();
          item.Parent = this;
          item.ParseName(keyValue.Key.ToLower());
          item.Parse(keyValue.Value);
          dzz.Add(item);
        }
        else if (keyValue.Key.ToLower().Contains("svalue"))
        {
          SValueScheldue item = SValueScheldue.Create();
          item.Parent = this;
          item.ParseName(keyValue.Key.ToLower());
          item.Parse(keyValue.Value);
          eai.Add(item);
        }
        else if (keyValue.Key.ToLower().Contains("smesh"))
        {
          SMeshScheldue item = SMeshScheldue.Create();
          item.Parent = this;
          item.ParseName(keyValue.Key.ToLower());
          item.Parse(keyValue.Value);
          eah.Add(item);
        }
        else if (keyValue.Key.ToLower().Contains("vtset"))
        {
          VTSetScheldue item = VTSetScheldue.Create();
          item.Parent = this;
          item.ParseName(keyValue.Key.ToLower());
          item.Parse(keyValue.Value);
          eab.Add(item);
        }
        else if (keyValue.Key.ToLower().Contains("ovset"))
        {
          OVSetScheldue item = OVSetScheldue.Create();
          item.Parent = this;
          item.ParseName(keyValue.Key.ToLower());
          item.Parse(keyValue.Value);
          eac.Add(item);
        }
        else if(keyValue.Key.ToLower().StartsWith("@r") && keyValue.Key.ToLower().Contains("vgroup"))
        {
          VGroupScheldue item = VGroupScheldue.Create();
          item.Parent = this;
          item.ParseName(keyValue.Key.ToLower());
          item.Parse(keyValue.Value);
          eae.Add(item);
        }
        else if(keyValue.Key.ToLower().StartsWith("@r") && keyValue.Key.ToLower().Contains("vname"))
        {
          VNameScheldue item = VNameScheldue.Create();
          item.Parent = this;
          item.ParseName(keyValue.Key.ToLower());
          item.Parse(keyValue.Value);
          ead.Add(item);
        }
        else if (keyValue.Key.ToLower().Contains("time"))
        {
          if (!keyValue.Key.ToLower().Contains("dtime"))
          {
            if (!keyValue.Key.ToLower().Contains("stime"))
            {
              TimeScheldue item = TimeScheldue.Create();
              item.Parent = this;
              item.ParseName(keyValue.Key.ToLower());
              item.Parse(keyValue.Value);
              dzx.Add(item);
            }
          }
        }
        else
        {
          UndefinedScheldue item = UndefinedScheldue.Create(keyValue.Key, this);
          if (item.Parse(keyValue.Value))
            eaj.Add(item);
        }
      }
      GC.KeepAlive(this);
      return true;
    }

    /// <inheritdoc/>
    public virtual bool Parse(Stream stream)
    {
      Dictionary<string, string> blocks;
      StreamReader reader = new StreamReader(new BufferedStream(stream));

      blocks = ExtractDataBlocks(reader);
      return Parse(blocks);
    }

    /// <inheritdoc/>
    public override bool Parse(string input)
    {
      Dictionary<string, string> blocks;
      StringReader reader = new StringReader(input);

      blocks = ExtractDataBlocks(reader);
      return this.Parse(blocks);
    }

    /// <inheritdoc/>
    public virtual bool ParseFromFolder(string folderPath)
    {
      if (Directory.Exists(folderPath) == true)
      {
        string  key;
        var dict = new Dictionary<string, string>();
        foreach (string file in Directory.EnumerateFiles(folderPath, "*.txt", SearchOption.TopDirectoryOnly))
        {
          key = Path.GetFileNameWithoutExtension(file).ToLower();
          if (!key.StartsWith("@"))
            key = "@" + key;
          string text = File.ReadAllText(file).Trim();
          if (text.StartsWith("@"))
            foreach (var block in ExtractDataBlocks(text)) dict[block.Key] = block.Value;
          else
            dict.Add(key, text);
        }
        GC.KeepAlive(this);
        return Parse(dict);
      }
      return false;
    }

    /// <inheritdoc/>
    protected bool ParseModelProperties()
    {
      var modelElement = parentModel_;
      
      if (modelElement == null)
        return false;

      var propertyElement = modelElement.GetModelPropertyElement();
      if (propertyElement == null)
      {
        GC.KeepAlive(this);
        return false;
      }

      DTimeItem timeItem;
      DSpaceItem spaceItem;
      string value = propertyElement.GetComment();
      PropertiesHandler handler = new PropertiesHandler();
      handler.Parse(value);

      ParseObjectECaseProperties(handler);
      ParseObjectFCaseProperties(handler);
      ParseObjectJobProperties(handler);

      foreach (PropertyItem spaceProperty in handler.GetItemsByName("ds"))
      {
        double? regionSize;
        if (spaceProperty.Params.Count < 1)
          continue;
        regionSize = spaceProperty.Params[0].AsDouble();
        if (!regionSize.HasValue)
          continue;
        spaceItem = DSpaceItem.Create();
        spaceItem.Parent = dyg;
        spaceItem.Number = dyg.Items.Count + 1;
        spaceItem.RegionSize = regionSize.Value;
        if (!dyg.Items.ContainsKey(spaceItem.Number))
        {
          dyg.Items.Add(spaceItem.Number, spaceItem);
          continue;
        }
        dyg.Items[spaceItem.Number] = spaceItem;
      }
      foreach (PropertyItem timeProperty in handler.GetItemsByName("dt"))
      {
        double? step;
        if (timeProperty.Params.Count < 1)
          continue;
        step = timeProperty.Params[0].AsDouble();
        if (!step.HasValue)
          continue;
        timeItem = DTimeItem.Create();
        timeItem.Parent = dyh;
        timeItem.Number = dyh.Items.Count + 1;
        timeItem.Step = step.Value;
        if (!dyh.Items.ContainsKey(timeItem.Number))
        {
          dyh.Items.Add(timeItem.Number, timeItem);
          continue;
        }
        dyh.Items[timeItem.Number] = timeItem;
      }
      foreach (var space in dyg.Items)
      {
        foreach (var time in dyh.Items)
        {
          AddDSolv(space.Key, time.Key, 1, 1);
        }
      }
      GC.KeepAlive(this);
      return true;
    }

    /// <inheritdoc/>
    protected Dictionary<string, string> ExtractDataBlocks(TextReader reader)
    {
      string block, key;
      StringBuilder sb;
      var retVal = new Dictionary<string, string>();

      key = string.Empty;
      block = reader.ReadLine();
      sb = new StringBuilder();
      while (block != null)
      {
        if (block.StartsWith("@"))
        {
          if (!string.IsNullOrEmpty(key))
            retVal.Add(key, sb.ToString());
          key = block.Trim();
          sb.Clear();
        }
        else if(!string.IsNullOrEmpty(key) && !string.IsNullOrEmpty(block))
          sb.AppendFormat("{0}\r\n", block);

        block = reader.ReadLine();
      }
      if (!string.IsNullOrEmpty(key))
        retVal.Add(key, sb.ToString());
      GC.KeepAlive(this);
      return retVal;
    }

    /// <inheritdoc/>
    protected Dictionary<string, string> ExtractDataBlocks(Stream stream)
    {
      StreamReader reader = new StreamReader(new BufferedStream(stream));
      return ExtractDataBlocks(reader);
    }

    /// <inheritdoc/>
    protected Dictionary<string, string> ExtractDataBlocks(string content)
    {
      StringReader reader = new StringReader(content);
      return ExtractDataBlocks(reader);
    }

    protected int CreateStyleByParentElementMaterial(AnalyticalModelElementBase aElement)
    {
      // Prepare element's representation and extract it's material.
      if ((aElement != null) && (aElement.IsValid == true))
      {
        Autodesk.Revit.DB.Element material = aElement.Representation.Document.GetElement(aElement.MaterialId);
        if (Common.IsInstance(material, typeof(Autodesk.Revit.DB.Material)) == true)
        {
          Autodesk.Revit.DB.Material revitMaterial = (Autodesk.Revit.DB.Material)material;
          var revitMaterialAlpha = (int)((100 - revitMaterial.Transparency) * 2.55);
          var colorIndex = AddColor(
            revitMaterial.Color.Red,
            revitMaterial.Color.Green,
            revitMaterial.Color.Blue,
            revitMaterialAlpha);
          var strokeIndex = AddColor(0, 0, 0, 255);
          return AddStyle(colorIndex, strokeIndex);
        }
      }
      return 0;
    }
  }
}
