/*
 * Reads and writes vent records in a whitespace-separated text format and turns them into Revit
 * analytical openings. VentHScheldue.Parse passes each text line to VentHItem.Parse, and AsString
 * writes the same format back. An item holds point numbers that index the owning IxnotecModel's
 * Points, and a vent type number that indexes the model's VentTypes, whose entries are
 * VentTypeItem records. InitGeometry fills an item's contours from an element's upward face, and
 * ToRevitObject builds a FireAnalyticalOpening from them and records a link. Both geometry methods
 * need the item's Parent to be a VentHScheldue whose Parent is an IxnotecModel; otherwise they
 * give up at once.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Autodesk.Revit.UI;
using Autodesk.Revit.DB;
using Alviria.Revit.Utils;
using Alviria.Revit.Analysis;

namespace Alviria.Revit.Ixnotec.FlatText
{
  //==============================================================================================
  public class VentHItem : IObjectBase
  {
    /// <summary>
    /// Key into the model's VentTypes; stays -1 until Parse or the setter assigns it.
    /// </summary>
    private Int32 _VentType;
    /// <summary>
    /// Point numbers into the model's Points, in outline order; ToRevitObject builds the opening
    /// loop only from this list.
    /// </summary>
    private List<Int32> _BottomContour;
    private List<Int32> _TopContour;
    /// <summary>
    /// The two All lists are only written and read after the -1 marker of the text format; the
    /// geometry methods here do not touch them.
    /// </summary>
    private List<Int32> _AllBottomPoints;
    private List<Int32> _AllTopPoints;
    /// <summary>
    /// Protected, so instances come from Create.
    /// </summary>
    protected VentHItem()
      : base()
    {
      _VentType = -1;
      _BottomContour = new List<Int32>();
      _TopContour = new List<Int32>();
      _AllBottomPoints = new List<Int32>();
      _AllTopPoints = new List<Int32>();
    }
    /// <summary>
    /// Returns null unless the parent chain reaches the model, the vent type exists, the bottom
    /// contour has at least four points, and the type is an open frame with floor-hole geometry and
    /// at least one parameter. In that case it creates the opening, names it, links it to this item
    /// and adds it to the owner's fire group.
    /// </summary>
    public virtual DirectShape ToRevitObject(FireAnalyticalModel owner, Boolean buildDegenerateGeometry)
    {
      if (!Common.IsInstance(Parent, typeof(VentHScheldue)))
      {
        GC.KeepAlive(this);
        return null;
      }
      VentHScheldue thisScheldue = Parent as VentHScheldue;
      if (!Common.IsInstance(thisScheldue.Parent, typeof(IxnotecModel)))
      {
        GC.KeepAlive(this);
        return null;
      }
      IxnotecModel thisModel = thisScheldue.Parent;
      VentTypeScheldue thisVenTypes = thisModel.VentTypes;
      VentTypeItem thisVentType = null;
      // An unknown vent type number leaves thisVentType null, and the method falls through to
      // return null.
      if (thisVenTypes.Items.ContainsKey(_VentType))
        thisVentType = thisVenTypes.Items[_VentType];
      // With buildDegenerateGeometry true this empty-contour exit is skipped, but the four-point
      // bottom requirement below still applies.
      if (!buildDegenerateGeometry)
        if (_BottomContour.Count == 0 || _TopContour.Count == 0)
        {
          GC.KeepAlive(this);
          return null;
        }
      if (thisVentType != null && _BottomContour.Count >= 4)
      {
        Dictionary<Int32, List<Int32>> allCompsPointsContour = new Dictionary<int, List<int>>();
        foreach (Int32 thisPoint in _BottomContour)
          foreach (KeyValuePair<Int32, Comp> item in thisModel.Comps.Items)
          {
            if (item.Value.Contour.Contains(thisPoint))
            {
              if (!allCompsPointsContour.ContainsKey(item.Key))
                allCompsPointsContour.Add(item.Key, new List<Int32>());
              if (!allCompsPointsContour[item.Key].Contains(thisPoint))
                allCompsPointsContour[item.Key].Add(thisPoint);
            }
            foreach (List<Int32> thisHole in item.Value.FloorHoles)
              if (thisHole.Contains(thisPoint))
              {
                if (!allCompsPointsContour.ContainsKey(item.Key))
                  allCompsPointsContour.Add(item.Key, new List<Int32>());
                if (!allCompsPointsContour[item.Key].Contains(thisPoint))
                  allCompsPointsContour[item.Key].Add(thisPoint);
              }
            foreach (List<Int32> thisHole in item.Value.CeilingHoles)
              if (thisHole.Contains(thisPoint))
              {
                if (!allCompsPointsContour.ContainsKey(item.Key))
                  allCompsPointsContour.Add(item.Key, new List<Int32>());
                if (!allCompsPointsContour[item.Key].Contains(thisPoint))
                  allCompsPointsContour[item.Key].Add(thisPoint);
              }
          }
        foreach (Int32 thisPoint in _TopContour)
          foreach (KeyValuePair<Int32, Comp> item in thisModel.Comps.Items)
          {
            if (item.Value.Contour.Contains(thisPoint))
            {
              if (!allCompsPointsContour.ContainsKey(item.Key))
                allCompsPointsContour.Add(item.Key, new List<Int32>());
              if (!allCompsPointsContour[item.Key].Contains(thisPoint))
                allCompsPointsContour[item.Key].Add(thisPoint);
            }
            foreach (List<Int32> thisHole in item.Value.FloorHoles)
              if (thisHole.Contains(thisPoint))
              {
                if (!allCompsPointsContour.ContainsKey(item.Key))
                  allCompsPointsContour.Add(item.Key, new List<Int32>());
                if (!allCompsPointsContour[item.Key].Contains(thisPoint))
                  allCompsPointsContour[item.Key].Add(thisPoint);
              }
            foreach (List<Int32> thisHole in item.Value.CeilingHoles)
              if (thisHole.Contains(thisPoint))
              {
                if (!allCompsPointsContour.ContainsKey(item.Key))
                  allCompsPointsContour.Add(item.Key, new List<Int32>());
                if (!allCompsPointsContour[item.Key].Contains(thisPoint))
                  allCompsPointsContour[item.Key].Add(thisPoint);
              }
          }
        List<XYZ> openingLoop = new List<XYZ>();
        // Every bottom number must be a key in Points; the indexer throws KeyNotFoundException
        // otherwise, and nothing here catches it.
        foreach (Int32 thisBottomPoint in _BottomContour)
        {
          SortedDictionary<Int32, Point> allPoints = thisModel.Points.Items;
          openingLoop.Add(allPoints[thisBottomPoint].ToRevitObject());
        }
        // The loop is taken as horizontal, with the normal always pointing up.
        XYZ openingNormal = XYZ.BasisZ;
        if (thisVentType.Type == VentHoleType.VHT_OPEN_FRAME)
        {
          if (thisVentType.GeometryType == VentGeometryType.VGT_FLOOR_HOLE)
            if (thisVentType.Params.Count >= 1)
            {
              // The first parameter is a frame width in meters, converted to Revit internal units.
              Double frameWidth = UnitConverter.ToInternalFromMeters(thisVentType.Params[0]);
              FireAnalyticalOpening thisOpenings =
                new FireAnalyticalOpening(openingNormal, openingLoop, frameWidth, owner);
              // For Number 7 the name is "(7) " followed by the VENTH type constant.
              String name = String.Format("({1}) {0}", StringConstants.FLAT_TEXT_MODEL_OBJECT_TYPE_VENTH, Number);
              thisOpenings.Representation.Name = name;
              thisOpenings.UpdateEntity();
              // If a link for this item already exists, it is pointed at the new opening's id
              // instead of adding a second link.
              Link thisLink = thisModel.GetLink(this);
              if (thisLink != null)
                thisLink.ObjectId = thisOpenings.Id.IntegerValue;
              else
                thisModel.AddLink(this, thisOpenings.Id.IntegerValue);
              AnalyticalModelElementReferenceGroup fireGroup =
                owner.GetGroupByType(AnalyticalModelElementReferenceGroup.GroupType.GT_FIRE);
              // The opening joins the fire group, and then the group's own entity is updated.
              owner.AddObject(thisOpenings, fireGroup);
              fireGroup.UpdateEntity();
              GC.KeepAlive(this);
              return thisOpenings.Representation;
            }
        }
      }
      GC.KeepAlive(this);
      return null;
    }
    /// <summary>
    /// Writes "Number VentType bottom... 0 top..." and then, if either All list has entries, "-1
    /// allBottom..." and, if AllTopPoints is non-empty, "0 allTop...". For example, type 2, bottom
    /// 10 11 12 13 and top 20 21 22 23 give "7 2 10 11 12 13 0 20 21 22 23".
    /// </summary>
    public override String AsString()
    {
      String str = null;
      str = String.Format("{0} {1} ", Number, _VentType);
      foreach (Int32 item in _BottomContour)
      {
        String strTmp = String.Format("{0} ", item);
        str += strTmp;
      }
      {
        // The 0 separator is written even when the top contour is empty.
        String strTmp = String.Format("{0} ", 0);
        str += strTmp;
      }
      foreach (Int32 item in _TopContour)
      {
        String strTmp = String.Format("{0} ", item);
        str += strTmp;
      }
      if (_AllBottomPoints.Count > 0 || _AllTopPoints.Count > 0)
      {
        str += "-1 ";
        foreach (Int32 item in _AllBottomPoints)
        {
          String strTmp = String.Format("{0} ", item);
          str += strTmp;
        }
        if (_AllTopPoints.Count > 0)
        {
          {
            String strTmp = String.Format("{0} ", 0);
            str += strTmp;
          }
          foreach (Int32 item in _AllTopPoints)
          {
            String strTmp = String.Format("{0} ", item);
            str += strTmp;
          }
        }
      }
      AppendNameComment(ref str);
      String retval = str.Trim();
      GC.KeepAlive(this);
      return retval;
    }
    /// <summary>
    /// Splits on spaces and tabs. After Number and VentType, 0 switches from bottom to top, and -1
    /// switches to the All lists, starting again at bottom. This mirrors AsString.
    /// </summary>
    public override Boolean Parse(String input)
    {
      Int32 index;
      Boolean fillForBOAB;
      Boolean fillForTOAT;
      ParseNameComment(ref input);
      String[] data = input.Split(new String[] { " ", "\t" } , StringSplitOptions.RemoveEmptyEntries);
      // At least three tokens are required, so a record with no point numbers is rejected.
      if (data.Length > 2)
      {
        try
        {
          index = 0;
          Number = Int32.Parse(data[index]);
          index++;
          _VentType = Int32.Parse(data[index]);
          index++;
          // The lists are cleared before reading. A token that fails Int32.Parse is caught and
          // returns false, leaving whatever was read before it in place.
          _BottomContour.Clear();
          _AllBottomPoints.Clear();
          _TopContour.Clear();
          _AllTopPoints.Clear();
          fillForBOAB = false;
          fillForTOAT = false;
          while (index < data.Length)
          {
            Int32 number = Int32.Parse(data[index]);
            index++;
            // Because 0 and -1 are markers, neither can be stored as a point number.
            if (number == 0)
            {
              fillForBOAB = true;
              continue;
            }
            if (number == -1)
            {
              fillForBOAB = false;
              fillForTOAT = true;
              continue;
            }
            // Not top and not All goes to BottomContour; All only goes to AllBottomPoints; top
            // only goes to TopContour; top and All go to AllTopPoints.
            if (!fillForBOAB)
                if (!fillForTOAT)
                    _BottomContour.Add(number);
                else
                    _AllBottomPoints.Add(number);
            else
                if (!fillForTOAT)
                    _TopContour.Add(number);
                else
                    _AllTopPoints.Add(number);
          }
          GC.KeepAlive(this);
          return true;
        }
        catch(Exception)
        {
        }
      }
      return false;
    }
    /// <summary>
    /// Finds an upward (+Z) face on the element's solids and projects its first edge loop onto both
    /// elevations, creating model points for the top and bottom contours. Returns true when the
    /// bottom contour ends with at least three points.
    /// </summary>
    public virtual Boolean InitGeometry(AnalyticalModelElementBase aElement, Double bottomElevation, Double topElevation)
    {
      if (!Common.IsInstance(Parent, typeof(VentHScheldue)))
      {
        GC.KeepAlive(this);
        return false;
      }
      VentHScheldue thisScheldue = Parent as VentHScheldue;
      if (!Common.IsInstance(thisScheldue.Parent, typeof(IxnotecModel)))
      {
        GC.KeepAlive(this);
        return false;
      }
      IxnotecModel thisModel = thisScheldue.Parent;
      if (aElement != null)
        if (aElement.IsValid)
        {
          Options geometryOptions = new Options();
          GeometryElement geometryElement = aElement.Representation.get_Geometry(geometryOptions);
          if (geometryElement == null)
          {
            GC.KeepAlive(this);
            return false;
          }
          foreach (GeometryObject item in geometryElement)
          {
            // Only objects whose runtime type is exactly Solid are examined.
            if (item.GetType() == typeof(Solid))
            {
              Solid solid = (Solid)item;
              for (Int32 i = 0; i < solid.Faces.Size; i++)
              {
                Face face = solid.Faces[i];
                // The normal is sampled at UV.Zero. Faces not along ±Z are skipped, and -Z faces
                // fall through without effect.
                XYZ normal = face.ComputeNormal(UV.Zero);
                if (!normal.IsAlmostEqualTo(XYZ.BasisZ) && !normal.IsAlmostEqualTo(XYZ.BasisZ.Negate()))
                  continue;
                else
                  if (normal.IsAlmostEqualTo(XYZ.BasisZ))
                  {
                    IList<CurveLoop> loops = face.GetEdgesAsCurveLoops();
                    // Only the first loop of the face is used; a face with no loops ends the scan
                    // of this solid's faces.
                    Int32 j = 0;
                    if (j >= loops.Count)
                      break;
                    CurveLoop thisCurveLoop = loops[j];
                    List<Int32> topContour = new List<Int32>();
                    List<Int32> bottomContour = new List<Int32>();

                    foreach (Curve thisCurve in thisCurveLoop)
                    {
                      foreach (XYZ thisPoint in thisCurve.Tessellate())
                      {
                        // Each tessellated point adds two model points with the same X and Y, one
                        // at each elevation.
                        Int32 bottomNumber = thisModel.AddPoint(new XYZ(thisPoint.X, thisPoint.Y, bottomElevation));
                        Int32 topNumber = thisModel.AddPoint(new XYZ(thisPoint.X, thisPoint.Y, topElevation));
                        // A number equal to the last one added is dropped, so shared curve ends
                        // are not repeated. In a square of four lines whose corners come back with
                        // equal numbers p0..p3, the loop collects p0 p1 p2 p3 p0.
                        if (topContour.Count == 0 || topContour.Count > 0 && topContour[topContour.Count - 1] != topNumber)
                          topContour.Add(topNumber);
                        if (bottomContour.Count == 0 || bottomContour.Count > 0 && bottomContour[bottomContour.Count - 1] != bottomNumber)
                          bottomContour.Add(bottomNumber);
                      }
                      // Runs after each curve: if the list has closed back onto its first number,
                      // the closing copy is removed, turning p0 p1 p2 p3 p0 into p0 p1 p2 p3.
                      if (topContour.Count > 1 && topContour[topContour.Count - 1] == topContour[0])
                        topContour.RemoveAt(topContour.Count - 1);
                      if (bottomContour.Count > 1 && bottomContour[bottomContour.Count - 1] == bottomContour[0])
                        bottomContour.RemoveAt(bottomContour.Count - 1);
                    }
                    // The new lists replace the old ones, and break ends the face scan; an upward
                    // face on a later Solid would replace them again.
                    _TopContour = topContour;
                    _BottomContour = bottomContour;
                    break;
                  }
              }
            }
          }
          // If only the top contour was filled, it is moved to the bottom, since the bottom
          // contour decides the result and drives ToRevitObject.
          if (_BottomContour.Count == 0 && _TopContour.Count >= 3)
          {
            _BottomContour.AddRange(_TopContour);
            _TopContour.Clear();
          }
          Boolean retval = _BottomContour.Count >= 3;
          GC.KeepAlive(this);
          return retval;
        }
      GC.KeepAlive(this);
      return false;
    }
    public override LinkObjectType GetLinkObjectType()
    {
      return LinkObjectType.LOT_VENTH;
    }
    /// <summary>
    /// Sorted copies make the test ignore order and starting point. It returns true if either of
    /// this item's contours holds the same numbers as either contour of ventH, so a top matching a
    /// bottom also counts.
    /// </summary>
    public virtual Boolean GeometryComparsion(VentHItem ventH)
    {
      Boolean retval = false;
      List<Int32> thisTC = new List<Int32>(this._TopContour);
      thisTC.Sort();
      List<Int32> thisBC = new List<Int32>(this._BottomContour);
      thisBC.Sort();
      List<Int32> externalTC = new List<Int32>(ventH._TopContour);
      externalTC.Sort();
      List<Int32> externalBC = new List<Int32>(ventH._BottomContour);
      externalBC.Sort();
      // Two empty lists compare as equal, so two items with both contours empty return true.
      if (thisTC.Count == externalTC.Count || thisTC.Count == externalBC.Count)
      {
        if (thisTC.Count == externalTC.Count)
        {
          Boolean isEqual = true;
          for (Int32 i = 0; i < thisTC.Count; i++)
            if (thisTC[i] != externalTC[i])
            {
              isEqual = false;
              break;
            }
          retval = retval || isEqual;
        }
        if (thisTC.Count == externalBC.Count)
        {
          Boolean isEqual = true;
          for (Int32 i = 0; i < thisTC.Count; i++)
            if (thisTC[i] != externalBC[i])
            {
              isEqual = false;
              break;
            }
          retval = retval || isEqual;
        }
      }
      if (thisBC.Count == externalTC.Count || thisBC.Count == externalBC.Count)
      {
        if (thisBC.Count == externalTC.Count)
        {
          Boolean isEqual = true;
          for (Int32 i = 0; i < thisBC.Count; i++)
            if (thisBC[i] != externalTC[i])
            {
              isEqual = false;
              break;
            }
          retval = retval || isEqual;
        }
        if (thisBC.Count == externalBC.Count)
        {
          Boolean isEqual = true;
          for (Int32 i = 0; i < thisBC.Count; i++)
            if (thisBC[i] != externalBC[i])
            {
              isEqual = false;
              break;
            }
          retval = retval || isEqual;
        }
      }
      GC.KeepAlive(this);
      return retval;
    }
    /// <summary>
    /// The only public way to build an item, because the constructor is protected.
    /// </summary>
    public static VentHItem Create()
    {
      return new VentHItem();
    }
    public Int32 VentType
    { get { return _VentType; } set { _VentType = value; } }
    public List<Int32> BottomContour
    { get { return _BottomContour; } set { _BottomContour = value; } }
    public List<Int32> TopContour
    { get { return _TopContour; } set { _TopContour = value; } }
    public List<Int32> AllBottomPoints
    { get { return _AllBottomPoints; } set { _AllBottomPoints = value; } }
    public List<Int32> AllTopPoints
    { get { return _AllTopPoints; } set { _AllTopPoints = value; } }
  }
  //==============================================================================================
  public class VentHScheldue : IScheldueBase
  {
    /// <summary>
    /// Keyed by item Number; the sorted order makes AsString write items in ascending Number.
    /// </summary>
    private SortedDictionary<Int32, VentHItem> _Items;
    protected VentHScheldue(IxnotecModel parent)
        : this()
    {
      Parent = parent;
    }
    protected VentHScheldue()
      : base()
    {
      // Section header written ahead of the items by AsString.
      Name = "@A-VENTH";
      _Items = new SortedDictionary<Int32, VentHItem>();
    }
    public override Boolean IsEmpty()
    {
      Boolean retval = _Items.Count == 0;
      GC.KeepAlive(this);
      return retval;
    }
    /// <summary>
    /// Returns an empty string when there are no items; otherwise returns a CRLF, the header, a
    /// CRLF, then one CRLF-terminated line per item.
    /// </summary>
    public override String AsString()
    {
      if (_Items.Count == 0)
      {
        GC.KeepAlive(this);
        return String.Empty;
      }
      String retval = String.Format("\r\n{0}\r\n", Name);
      {
        foreach (KeyValuePair<Int32, VentHItem> item in _Items)
        {
          String itemTmp = item.Value.AsString();
          String strFormat = "{0}\r\n";
          retval += String.Format(strFormat, itemTmp);
        }
      }
      GC.KeepAlive(this);
      return retval;
    }
    /// <summary>
    /// Each non-comment line becomes an item. Lines whose item Parse fails, including a header
    /// line, are skipped silently, and the method always returns true.
    /// </summary>
    public override Boolean Parse(String input)
    {
      String itemTmp;
      StringReader sr = new StringReader(input);
      itemTmp = sr.ReadLine();
      if (itemTmp != null)
        while (true)
        {
          String inputStr = itemTmp.Trim();
          // A whitespace-only line passes this check but yields no tokens, so the item Parse
          // rejects it.
          if (!inputStr.StartsWith("//") && !String.IsNullOrEmpty(itemTmp))
          {
            VentHItem newObject = VentHItem.Create();
            // The parent is set so that the item's geometry methods can later reach the model.
            newObject.Parent = this;
            // SortedDictionary.Add throws ArgumentException if two lines carry the same Number.
            if (newObject.Parse(itemTmp.Trim()))
              _Items.Add(newObject.Number, newObject);
          }
          itemTmp = sr.ReadLine();
          if (itemTmp == null)
            break;
        }
      GC.KeepAlive(this);
      return true;
    }
    public static VentHScheldue Create(IxnotecModel parent)
    {
      return new VentHScheldue(parent);
    }
    public static VentHScheldue Create()
    {
      return new VentHScheldue();
    }
    public SortedDictionary<Int32, VentHItem> Items
    { get { return _Items; } set { _Items = value; } }
  }
  //==============================================================================================
  public class VentTypeItem : IObjectBase
  {
    /// <summary>
    /// Field order matches the text record: Style, Type, GeometryType and Deck, followed by any
    /// number of parameters.
    /// </summary>
    private Int32 _Style;
    private VentHoleType _Type;
    private VentGeometryType _GeometryType;
    private Int32 _Deck;
    private List<Double> _Params;
    protected VentTypeItem()
      : base()
    {
      _Style = 0;
      _Type = VentHoleType.VHT_GLASSED_WINDOW;
      _GeometryType = VentGeometryType.VGT_VERTICAL_RECTANGLE;
      _Params = new List<Double>();
      _Deck = 0;
    }
    /// <summary>
    /// Writes "Number Style Type GeometryType Deck params...", with the enums written as integers.
    /// </summary>
    public override String AsString()
    {
      String retval = null;
      retval = String.Format("{0} {1} {2} {3} {4} ", Number, 
        _Style, (Int32)_Type, (Int32)_GeometryType, _Deck);
      foreach(Double itemFloat in _Params)
      {
        // en-US formatting always uses a dot, and "0.###" keeps at most three decimals, so 0.12345
        // is written as "0.123" and 2.0 as "2".
        String itemTmp = String.Format(System.Globalization.CultureInfo.CreateSpecificCulture("en-US"), "{0:0.###} ", itemFloat);
        retval += itemTmp;
      }
      AppendNameComment(ref retval);
      retval = retval.Trim();
      GC.KeepAlive(this);
      return retval;
    }
    public override Boolean Parse(String input)
    {
      Int32 index;
      ParseNameComment(ref input);
      String[] data = input.Split(new String[] { " ", "\t" } , StringSplitOptions.RemoveEmptyEntries);
      if (data.Length >= 4)
      {
        try
        {
          index = 0;
          Number = Int32.Parse(data[index]);
          index++;
          _Style = Int32.Parse(data[index]);
          index++;
          // The integer is cast straight to the enum, so any value is accepted.
          _Type = (VentHoleType)Int32.Parse(data[index]);
          index++;
          _GeometryType = (VentGeometryType)Int32.Parse(data[index]);
          index++;
          _Deck = Int32.Parse(data[index]);
          index++;
          while (index < data.Length)
          {
            // Parameters are read with the same en-US culture used by AsString and are appended to
            // the existing Params list.
            Double number = Double.Parse(data[index], System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.CreateSpecificCulture("en-US"));
            _Params.Add(number);
            index++;
          }
          GC.KeepAlive(this);
          return true;
        }
        catch(Exception)
        {
        }
      }
      return false;
    }
    /// <summary>
    /// Params start empty.
    /// </summary>
    public static VentTypeItem Create(Int32 style, VentHoleType holeType, VentGeometryType geometryType, Int32 deckNum)
    {
      VentTypeItem retval = new VentTypeItem
                              {
                                _Style = style,
                                _Type = holeType,
                                _GeometryType = geometryType,
                                _Deck = deckNum
                              };
      return retval;
    }
    public static VentTypeItem Create()
    {
      return new VentTypeItem();
    }
    /// <summary>
    /// Two null references are equal and one null is unequal. Otherwise Style, Type, GeometryType,
    /// Deck and each parameter are compared, while Number is ignored.
    /// </summary>
    public static Boolean operator ==(VentTypeItem a, VentTypeItem b)
    {
        if (ReferenceEquals(a, b)) return true;
        if (ReferenceEquals(a, null) || ReferenceEquals(b, null)) return false;
      Boolean retval = a._Style == b._Style && a._Type == b._Type 
        && a._GeometryType == b._GeometryType &&  a._Deck == b._Deck;
      // Parameter lists of different lengths are unequal; equal lengths are compared element by
      // element with exact double equality.
      if (a._Params.Count != b._Params.Count)
        return false;
      for (Int32 i = 0; i < a._Params.Count; i++)
        retval = retval && a._Params[i] == b._Params[i];
      return retval;
    }
    public static Boolean operator !=(VentTypeItem a, VentTypeItem b)
    {
      return !(a == b);
    }
    public Int32 Style
    { get { return _Style; } set { _Style = value; } }
    public VentHoleType Type
    { get { return _Type; } set { _Type = value; } }
    public VentGeometryType GeometryType
    { get { return _GeometryType; } set { _GeometryType = value; } }
    public Int32 Deck
    { get { return _Deck; } set { _Deck = value; } }
    public List<Double> Params
    { get { return _Params; } set { _Params = value; } }
  }
  //==============================================================================================
}
