/*
 * Loads the Ixnotec model from flat text made of blocks, each a header line starting with "@"
 * followed by data lines. ExtractDataBlocks splits text from a reader, stream or string into a
 * header-to-body dictionary, and ParseFromFolder builds the same dictionary from .txt files.
 * Parse(Dictionary) then routes each body to the member collection whose marker appears in the
 * lower-cased header, and creates one schedule object per block for the repeatable kinds.
 * ParseModelProperties instead reads settings from the comment of the parent model's property
 * element. CreateStyleByParentElementMaterial turns a Revit material's color and transparency into
 * a fill and stroke style.
 */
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
      // Each block goes to the first branch whose marker matches, so a longer marker must be
      // tested before any shorter one it contains: "@a-comptype" reaches compTypes_ only because
      // it is checked before "@a-comp". The same holds for passtype, passdata and passcase before
      // pass, stairtype before stair, lcasedata before lcase, grouptype before group, and imgset
      // before img.
      foreach (var keyValue in blocks)
      {
        // A lower-cased copy of the header is matched, so markers are case-insensitive. Contains
        // accepts a marker anywhere in the header, while StartsWith requires it at the front.
        key = keyValue.Key.ToLower();
        // The info and datatype sections receive the header as written, joined to the body by
        // CRLF. Every other section gets only the body.
        if (key.StartsWith("@a-info"))
           info_.Parse(keyValue.Key + "\r\n" + keyValue.Value);
        else if (key.StartsWith("@_datatype"))
           datatype_.Parse(keyValue.Key + "\r\n" + keyValue.Value);
        else if (key.Contains("@a-point"))
           points_.Parse(keyValue.Value); 
        else if (key.Contains("@a-levaxis"))
           levAxis_.Parse(keyValue.Value); 
        else if (key.Contains("@a-ventv"))
           ventsV_.Parse(keyValue.Value); 
        else if (key.Contains("@a-venth"))
           ventsH_.Parse(keyValue.Value); 
        else if (key.Contains("@a-venttype"))
           ventTypes_.Parse(keyValue.Value); 
        else if (key.Contains("@a-comptype"))
           compTypes_.Parse(keyValue.Value); 
        else if (key.Contains("@a-comp"))
           comps_.Parse(keyValue.Value); 
        else if (key.Contains("@a-gcomp"))
           gComps_.Parse(keyValue.Value); 
        else if (key.Contains("@a-mcomp"))
           mComps_.Parse(keyValue.Value); 
        else if (key.Contains("@a-passtype"))
           passTypes_.Parse(keyValue.Value); 
        else if (key.Contains("@a-passdata"))
           passDatas_.Parse(keyValue.Value); 
        else if (key.Contains("@a-passcase"))
           passCases_.Parse(keyValue.Value); 
        else if (key.Contains("@a-pass"))
           passes_.Parse(keyValue.Value); 
        else if (key.Contains("@a-wayout"))
           wayouts_.Parse(keyValue.Value); 
        else if (key.Contains("@a-boardertype"))
           borderTypes_.Parse(keyValue.Value); 
        else if (key.Contains("@a-outlinetype"))
           outlineTypes_.Parse(keyValue.Value); 
        else if (key.Contains("@a-walltype"))
           wallTypes_.Parse(keyValue.Value); 
        else if (key.Contains("@a-voltype"))
           volumeTypes_.Parse(keyValue.Value); 
        else if (key.Contains("@a-link"))
           links_.Parse(keyValue.Value); 
        else if (key.Contains("@a-stairtype"))
           stairTypes_.Parse(keyValue.Value); 
        else if (key.Contains("@a-stair"))
           stairs_.Parse(keyValue.Value); 
        else if (key.Contains("@a-obsttype"))
           obstTypes_.Parse(keyValue.Value); 
        else if (key.Contains("@a-railing"))
           railings_.Parse(keyValue.Value); 
        else if (key.Contains("@a-tentype"))
           tenTypes_.Parse(keyValue.Value); 
        else if (key.Contains("@a-tenant"))
           tenants_.Parse(keyValue.Value); 
        else if (key.Contains("@a-ecase"))
           eCase_.Parse(keyValue.Value); 
        else if (key.Contains("@p-job"))
           pJob_.Parse(keyValue.Value); 
        else if (key.Contains("@a-movcase"))
           movCases_.Parse(keyValue.Value); 
        else if (key.Contains("@a-obstcase"))
           obstCases_.Parse(keyValue.Value); 
        else if (key.Contains("@a-obstdata"))
           obstDatas_.Parse(keyValue.Value); 
        else if (key.Contains("@a-outcase"))
           outCases_.Parse(keyValue.Value); 
        else if (key.Contains("@a-ref"))
           references_.Parse(keyValue.Value); 
        else if (key.Contains("@a-dspace"))
           dSpace_.Parse(keyValue.Value); 
        else if (key.Contains("@a-dtime"))
           dTime_.Parse(keyValue.Value); 
        else if (key.Contains("@a-dsolv"))
           dSolv_.Parse(keyValue.Value); 
        else if (key.Contains("@a-punkt"))
           punkt_.Parse(keyValue.Value); 
        else if (key.Contains("@a-tspan"))
           tSpan_.Parse(keyValue.Value); 
        else if (key.Contains("@a-burn"))
           bCase_.Parse(keyValue.Value); 
        else if (key.Contains("@a-lcasedata"))
           lCaseData_.Parse(keyValue.Value); 
        else if (key.Contains("@a-lcase"))
           lCase_.Parse(keyValue.Value); 
        else if (key.Contains("@a-color"))
           colors_.Parse(keyValue.Value); 
        else if (key.Contains("@a-sview"))
           sViews_.Parse(keyValue.Value); 
        else if (key.Contains("@a-mfcase"))
           mFCases_.Parse(keyValue.Value); 
        else if (key.Contains("@a-tcase"))
           tCases_.Parse(keyValue.Value); 
        else if (key.Contains("@q-sim"))
           sSims_.Parse(keyValue.Value); 
        else if (key.Contains("@p-proc"))
           sProc_.Parse(keyValue.Value); 
        else if (key.Contains("@p-prog"))
           sProg_.Parse(keyValue.Value); 
        else if (key.Contains("@a-firecase"))
           fireCase_.Parse(keyValue.Value); 
        else if (key.Contains("@a-recap"))
           recaps_.Parse(keyValue.Value); 
        else if (key.Contains("@a-imgset"))
           aImageSet_.Parse(keyValue.Value); 
        else if(keyValue.Key.ToLower().StartsWith("@d") && keyValue.Key.ToLower().Contains("imgset"))
           dImageSet_.Parse(keyValue.Value); 
        else if(keyValue.Key.ToLower().StartsWith("@r") && keyValue.Key.ToLower().Contains("imgset"))
           rImageSet_.Parse(keyValue.Value); 
        else if(keyValue.Key.ToLower().StartsWith("@j") && keyValue.Key.ToLower().Contains("imgset"))
           jImageSet_.Parse(keyValue.Value); 
        else if (key.Contains("@a-tmacro"))
           macro_.Parse(keyValue.Value); 
        else if (key.Contains("@a-tag"))
           tags_.Parse(keyValue.Value); 
        else if (key.Contains("@p-report"))
           reports_.Parse(keyValue.Value); 
        else if (key.Contains("@a-docset"))
           docSet_.Parse(keyValue.Value); 
        else if (key.Contains("@a-vcam"))
           vCams_.Parse(keyValue.Value); 
        else if (key.Contains("@a-vdata"))
           vDatas_.Parse(keyValue.Value); 
        else if (key.Contains("@a-vshot"))
           vShots_.Parse(keyValue.Value); 
        else if (key.Contains("@a-tnetto"))
           tNetto_.Parse(keyValue.Value); 
        else if (key.Contains("@a-grouptype"))
           groupTypes_.Parse(keyValue.Value); 
        else if (key.Contains("@a-group"))
           groups_.Parse(keyValue.Value); 
        else if (key.Contains("@a-oclass"))
           oClasses_.Parse(keyValue.Value); 
        else if (key.Contains("@a-layout"))
           layout_.Parse(keyValue.Value); 
        else if (key.Contains("@a-titul"))
           titul_.Parse(keyValue.Value);
          
        else if (key.Contains("@a-img"))
        {
          // Image headers may repeat, so each one becomes a new AImgScheldue that reads its name
          // from the header and is appended to aImages_. The @d, @r and @j variants below go into
          // the same list. Headers that also contain "imgset" never get here, because the
          // image-set checks come first.
          AImgScheldue item = AImgScheldue.Create(this);
          item.ParseName(key);
          item.Parse(keyValue.Value);
          aImages_.Add(item);
        }
        else if(keyValue.Key.ToLower().StartsWith("@d") && keyValue.Key.ToLower().Contains("img"))
        {
          AImgScheldue item = AImgScheldue.Create(this);
          item.ParseName(key);
          item.Parse(keyValue.Value);
          aImages_.Add(item);
        }
        else if(keyValue.Key.ToLower().StartsWith("@r") && keyValue.Key.ToLower().Contains("img"))
        {
          AImgScheldue item = AImgScheldue.Create(this);
          item.ParseName(key);
          item.Parse(keyValue.Value);
          aImages_.Add(item);
        }
        else if(keyValue.Key.ToLower().StartsWith("@j") && keyValue.Key.ToLower().Contains("img"))
        {
          AImgScheldue item = AImgScheldue.Create(this);
          item.ParseName(key);
          item.Parse(keyValue.Value);
          aImages_.Add(item);
        }
          
        else if (key.Contains("@p-template"))
        {
          TemplateScheldue item = TemplateScheldue.Create(this);
          item.ParseName(key);
          item.Parse(keyValue.Value);
          templates_.Add(item);
        }
        else if (key.Contains("mfdata"))
        {
          // From here on the markers are bare substrings without "@a-", so they are tested only
          // after all the prefixed sections. This kind and the ones below receive their parent
          // through the Parent property instead of a Create argument.
          MFDataScheldue item = MFDataScheldue.Create();
          item.Parent = this;
          item.ParseName(key);
          item.Parse(keyValue.Value);
          mFDatas_.Add(item);
        }
        else if (key.Contains("@a-doc"))
        {
          // A "@a-docset" header has already gone to docSet_, so only other "@a-doc" headers
          // create DocScheldue items.
          DocScheldue item = DocScheldue.Create(this);
          item.ParseName(key);
          item.Parse(keyValue.Value);
          docs_.Add(item);
        }
        else if (keyValue.Key.ToLower().Contains("plink"))
        {
          // This branch and the substring branches below each create one schedule per block, name
          // it from the lower-cased header and append it to their list. The first matching
          // substring wins, so a header containing both "plink" and "nlink" goes to pLinks_.
          PLinkScheldue item = PLinkScheldue.Create();
          item.Parent = this;
          item.ParseName(keyValue.Key.ToLower());
          item.Parse(keyValue.Value);
          pLinks_.Add(item);
        }
        else if (keyValue.Key.ToLower().Contains("nlink"))
        {
          NLinkScheldue item = NLinkScheldue.Create();
          item.Parent = this;
          item.ParseName(keyValue.Key.ToLower());
          item.Parse(keyValue.Value);
          nLinks_.Add(item);
        }
        else if (keyValue.Key.ToLower().Contains("mvalue"))
        {
          MValueScheldue item = MValueScheldue.Create();
          item.Parent = this;
          item.ParseName(keyValue.Key.ToLower());
          item.Parse(keyValue.Value);
          mValues_.Add(item);
        }
        else if (keyValue.Key.ToLower().Contains("rpoint"))
        {
          RPointScheldue item = RPointScheldue.Create();
          item.Parent = this;
          item.ParseName(keyValue.Key.ToLower());
          item.Parse(keyValue.Value);
          rPoints_.Add(item);
        }
        else if (keyValue.Key.ToLower().Contains("fpoint"))
        {
          FPointScheldue item = FPointScheldue.Create();
          item.Parent = this;
          item.ParseName(keyValue.Key.ToLower());
          item.Parse(keyValue.Value);
          fPoints_.Add(item);
        }
        else if (keyValue.Key.ToLower().Contains("pathreg"))
        {
          PathRegScheldue item = PathRegScheldue.Create();
          item.Parent = this;
          item.ParseName(keyValue.Key.ToLower());
          item.Parse(keyValue.Value);
          pathRegs_.Add(item);
        }
        else if (keyValue.Key.ToLower().Contains("tgraph"))
        {
          TGraphScheldue item = TGraphScheldue.Create();
          item.Parent = this;
          item.ParseName(keyValue.Key.ToLower());
          item.Parse(keyValue.Value);
          tGraphs_.Add(item);
        }
        else if (keyValue.Key.ToLower().Contains("fgraph"))
        {
          FGraphScheldue item = FGraphScheldue.Create();
          item.Parent = this;
          item.ParseName(keyValue.Key.ToLower());
          item.Parse(keyValue.Value);
          fGraphs_.Add(item);
        }
        else if (keyValue.Key.ToLower().Contains("pvalue"))
        {
          PValueScheldue item = PValueScheldue.Create();
          item.Parent = this;
          item.ParseName(keyValue.Key.ToLower());
          item.Parse(keyValue.Value);
          pValues_.Add(item);
        }
        else if (keyValue.Key.ToLower().Contains("ovalue"))
        {
          OValueScheldue item = OValueScheldue.Create();
          item.Parent = this;
          item.ParseName(keyValue.Key.ToLower());
          item.Parse(keyValue.Value);
          oValues_.Add(item);
        }
        else if (keyValue.Key.ToLower().Contains("svalue"))
        {
          SValueScheldue item = SValueScheldue.Create();
          item.Parent = this;
          item.ParseName(keyValue.Key.ToLower());
          item.Parse(keyValue.Value);
          sValues_.Add(item);
        }
        else if (keyValue.Key.ToLower().Contains("smesh"))
        {
          SMeshScheldue item = SMeshScheldue.Create();
          item.Parent = this;
          item.ParseName(keyValue.Key.ToLower());
          item.Parse(keyValue.Value);
          sMeshs_.Add(item);
        }
        else if (keyValue.Key.ToLower().Contains("vtset"))
        {
          VTSetScheldue item = VTSetScheldue.Create();
          item.Parent = this;
          item.ParseName(keyValue.Key.ToLower());
          item.Parse(keyValue.Value);
          vTSets_.Add(item);
        }
        else if (keyValue.Key.ToLower().Contains("ovset"))
        {
          OVSetScheldue item = OVSetScheldue.Create();
          item.Parent = this;
          item.ParseName(keyValue.Key.ToLower());
          item.Parse(keyValue.Value);
          oVSets_.Add(item);
        }
        else if(keyValue.Key.ToLower().StartsWith("@r") && keyValue.Key.ToLower().Contains("vgroup"))
        {
          // Value-group and value-name blocks are accepted only when the header starts with "@r".
          // With any other prefix they fall through to the later branches.
          VGroupScheldue item = VGroupScheldue.Create();
          item.Parent = this;
          item.ParseName(keyValue.Key.ToLower());
          item.Parse(keyValue.Value);
          vGroups_.Add(item);
        }
        else if(keyValue.Key.ToLower().StartsWith("@r") && keyValue.Key.ToLower().Contains("vname"))
        {
          VNameScheldue item = VNameScheldue.Create();
          item.Parent = this;
          item.ParseName(keyValue.Key.ToLower());
          item.Parse(keyValue.Value);
          vNames_.Add(item);
        }
        else if (keyValue.Key.ToLower().Contains("time"))
        {
          // A header containing "time" creates a TimeScheldue unless it also contains "dtime" or
          // "stime"; those blocks are dropped without being stored. For example, "@r-time2" is
          // kept and "@r-stime" is discarded. "@a-dtime" never reaches this branch, because dTime_
          // takes it earlier.
          if (!keyValue.Key.ToLower().Contains("dtime"))
          {
            if (!keyValue.Key.ToLower().Contains("stime"))
            {
              TimeScheldue item = TimeScheldue.Create();
              item.Parent = this;
              item.ParseName(keyValue.Key.ToLower());
              item.Parse(keyValue.Value);
              times_.Add(item);
            }
          }
        }
        else
        {
          // Any header not matched above is wrapped in an UndefinedScheldue with its header as
          // written. It is stored only if its Parse returns true.
          UndefinedScheldue item = UndefinedScheldue.Create(keyValue.Key, this);
          if (item.Parse(keyValue.Value))
            undefinedScheldues_.Add(item);
        }
      }
      // True is returned whatever the section parsers reported. GC.KeepAlive only keeps this
      // instance reachable up to this point.
      GC.KeepAlive(this);
      return true;
    }

    /// <inheritdoc/>
    public virtual bool Parse(Stream stream)
    {
      Dictionary<string, string> blocks;
      // StreamReader reads the buffered stream as UTF-8 unless a byte-order mark names another
      // encoding. The blocks then go through the same dispatch as string input.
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
      // A missing folder returns false and leaves the model untouched. Otherwise every top-level
      // .txt file contributes blocks, and the merged set goes through Parse(Dictionary).
      if (Directory.Exists(folderPath) == true)
      {
        string  key;
        var dict = new Dictionary<string, string>();
        foreach (string file in Directory.EnumerateFiles(folderPath, "*.txt", SearchOption.TopDirectoryOnly))
        {
          // Headerless files are keyed by their lower-cased name, with "@" added if it is missing,
          // so "A-Point.txt" supplies the body of an "@a-point" block.
          key = Path.GetFileNameWithoutExtension(file).ToLower();
          if (!key.StartsWith("@"))
            key = "@" + key;
          // Text that begins with "@" is split into blocks and written through the indexer, so a
          // header repeated in a later file replaces the earlier body. Headerless text goes in
          // with Add, which throws ArgumentException if the key already exists. The order in which
          // files are enumerated decides which body wins.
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
      // Settings come from the comment text of the parent model's property element. False is
      // returned when there is no parent model or no property element.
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
      // The comment is parsed once. The same handler then feeds the evacuation-case, fire-case and
      // job parsers and the two loops below.
      string value = propertyElement.GetComment();
      PropertiesHandler handler = new PropertiesHandler();
      handler.Parse(value);

      ParseObjectECaseProperties(handler);
      ParseObjectFCaseProperties(handler);
      ParseObjectJobProperties(handler);

      // Each "ds" entry whose first parameter reads as a number adds a DSpaceItem with that region
      // size. Entries with no parameters, or with a non-numeric first parameter, are skipped.
      foreach (PropertyItem spaceProperty in handler.GetItemsByName("ds"))
      {
        double? regionSize;
        if (spaceProperty.Params.Count < 1)
          continue;
        regionSize = spaceProperty.Params[0].AsDouble();
        if (!regionSize.HasValue)
          continue;
        spaceItem = DSpaceItem.Create();
        spaceItem.Parent = dSpace_;
        // Numbering continues from the current item count, so with keys 1 and 2 present the next
        // item is 3. If the keys have gaps, Count + 1 can hit an existing key: with keys 1 and 3
        // (Count 2) the new item gets 3 and replaces the old item 3.
        spaceItem.Number = dSpace_.Items.Count + 1;
        spaceItem.RegionSize = regionSize.Value;
        if (!dSpace_.Items.ContainsKey(spaceItem.Number))
        {
          dSpace_.Items.Add(spaceItem.Number, spaceItem);
          continue;
        }
        dSpace_.Items[spaceItem.Number] = spaceItem;
      }
      // "dt" entries follow the same rules. They fill dTime_ with Step values numbered by Count +
      // 1.
      foreach (PropertyItem timeProperty in handler.GetItemsByName("dt"))
      {
        double? step;
        if (timeProperty.Params.Count < 1)
          continue;
        step = timeProperty.Params[0].AsDouble();
        if (!step.HasValue)
          continue;
        timeItem = DTimeItem.Create();
        timeItem.Parent = dTime_;
        timeItem.Number = dTime_.Items.Count + 1;
        timeItem.Step = step.Value;
        if (!dTime_.Items.ContainsKey(timeItem.Number))
        {
          dTime_.Items.Add(timeItem.Number, timeItem);
          continue;
        }
        dTime_.Items[timeItem.Number] = timeItem;
      }
      // AddDSolv runs once for every pair of space and time items now held, including items that
      // existed before this call. For example, 2 space items and 3 time items give 6 calls, each
      // with 1 and 1 as the last two arguments.
      foreach (var space in dSpace_.Items)
      {
        foreach (var time in dTime_.Items)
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
      // A line starting with "@" opens a new block keyed by the trimmed line, and the lines after
      // it form that block's body. Lines before the first header are ignored.
      string block, key;
      StringBuilder sb;
      var retVal = new Dictionary<string, string>();

      key = string.Empty;
      block = reader.ReadLine();
      sb = new StringBuilder();
      // Empty data lines are dropped and kept lines end with CRLF. For example, "@A-POINT", "1 2",
      // "", "3 4" yields the body "1 2\r\n3 4\r\n" under the key "@A-POINT".
      while (block != null)
      {
        // Only an "@" in the first column starts a header; a line with leading spaces before "@"
        // counts as data. Keys keep their letter case, and a header that appears twice makes
        // Dictionary.Add throw ArgumentException.
        if (block.StartsWith("@"))
        {
          // The previous block is stored when the next header appears. A header followed directly
          // by another header still gets an entry, with an empty body.
          if (!string.IsNullOrEmpty(key))
            retVal.Add(key, sb.ToString());
          key = block.Trim();
          sb.Clear();
        }
        else if(!string.IsNullOrEmpty(key) && !string.IsNullOrEmpty(block))
          sb.AppendFormat("{0}\r\n", block);

        block = reader.ReadLine();
      }
      // The last block has no header after it, so it is stored after the loop. Input with no
      // header gives an empty dictionary.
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

    /// <summary>
    /// Returns the index of a style whose fill comes from the element's Revit material and whose
    /// stroke is opaque black. Returns 0 when the element is null or invalid, or when its material
    /// is not a Material.
    /// </summary>
    protected int CreateStyleByParentElementMaterial(AnalyticalModelElementBase aElement)
    {
      // Prepare element's representation and extract it's material.
      if ((aElement != null) && (aElement.IsValid == true))
      {
        Autodesk.Revit.DB.Element material = aElement.Representation.Document.GetElement(aElement.MaterialId);
        if (Common.IsInstance(material, typeof(Autodesk.Revit.DB.Material)) == true)
        {
          Autodesk.Revit.DB.Material revitMaterial = (Autodesk.Revit.DB.Material)material;
          // Revit transparency runs from 0 to 100, so it is inverted and scaled toward a 0–255
          // alpha, then truncated. For example, transparency 40 gives 60 * 2.55 = 153.
          var revitMaterialAlpha = (int)((100 - revitMaterial.Transparency) * 2.55);
          var colorIndex = AddColor(
            revitMaterial.Color.Red,
            revitMaterial.Color.Green,
            revitMaterial.Color.Blue,
            revitMaterialAlpha);
          // The stroke is registered as a separate color, opaque black, and paired with the fill
          // in AddStyle.
          var strokeIndex = AddColor(0, 0, 0, 255);
          return AddStyle(colorIndex, strokeIndex);
        }
      }
      return 0;
    }
  }
}
