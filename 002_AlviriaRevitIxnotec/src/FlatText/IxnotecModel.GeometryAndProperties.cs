/*
 * Post-processes the point lists of passes, vents and stairs after the model objects exist, and
 * turns the property text in object comments into model tables. The normalize steps drop pass and
 * vertical-vent contour points that are not shared with any comp contour, comp floor hole or stair
 * point. Passes left with a point count other than 2 or 4 are removed together with their link.
 * The extend steps splice the comp contour points that lie between two neighbouring pass or vent
 * points into AllPoints, and copy matching comp floor and ceiling holes into the point lists of
 * horizontal vents. ParseObjectProperties parses an object's comment once and hands the parsed
 * items to the keyword parsers, then fills cpassMap_, wayouts and outCases_.
 */
using Autodesk.Revit.DB;
using Alviria.Revit.Pyrotext;
using Alviria.Revit.Utils;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

namespace Alviria.Revit.Ixnotec.FlatText
{
    public partial class IxnotecModel : IObjectBase
    {
        /// <summary>
        /// When bNormalizeWayoutGeometry is set, a pass used by any wayout is left untouched. Every
        /// other pass keeps only the contour points found in some comp contour, comp floor hole or
        /// stair. Removal of passes is deferred until the loop over passes_.Items has finished.
        /// </summary>
        protected Boolean NormalizePassGeometry()
        {
            List<int> list = new List<int>();
            foreach (KeyValuePair<int, Pass> keyValuePair in this.passes_.Items)
            {
                bool flag = false;
                if (Pyrotext.MainCfg.Instance.bNormalizeWayoutGeometry)
                {
                    foreach (KeyValuePair<Int32, Wayout> current in this.wayouts_.Items)
                    {
                        // The flag is OR-ed over all wayouts, so it ends true if any wayout's Pass
                        // equals this pass's number.
                        flag = current.Value.Pass == keyValuePair.Value.Number || flag;
                    }
                    if (flag)
                    {
                        continue;
                    }
                }
                List<int> list2 = new List<int>();
                foreach (int num in keyValuePair.Value.Contour)
                {
                    bool flag2 = false;
                    foreach (KeyValuePair<int, Comp> keyValuePair2 in this.comps_.Items)
                    {
                        if (keyValuePair2.Value.Contour.Contains(num) || keyValuePair2.Value.FloorHoles.Any(hole => hole.Contains(num)))
                        {
                            flag2 = true;
                            break;
                        }
                    }
                    bool onStair = false;
                    foreach (KeyValuePair<int, Stair> keyValuePair3 in this.stairs_.Items)
                    {
                        if (keyValuePair3.Value.Points.Contains(num))
                        {
                            onStair = true;
                            break;
                        }
                    }
                    if (!onStair && !flag2)
                    {
                        list2.Add(num);
                    }
                }
                foreach (int item in list2)
                {
                    keyValuePair.Value.Contour.Remove(item);
                }
                // For example, a contour of five points with one point outside every comp and
                // stair keeps four points and survives. If two such points are dropped, the three
                // that remain cause the pass to be removed.
                if (keyValuePair.Value.Contour.Count != 2 && keyValuePair.Value.Contour.Count != 4 && !list.Contains(keyValuePair.Key))
                {
                    list.Add(keyValuePair.Key);
                }
            }
            foreach (int num2 in list)
            {
                // The pass's LOT_PASS link, if any, is removed along with the pass, so no link is
                // left pointing at a missing pass number.
                Link link = this.GetLink(num2, LinkObjectType.LOT_PASS);
                if (link != null)
                {
                    this.links_.Items.Remove(link.Number);
                }
                this.passes_.Items.Remove(num2);
            }
            return true;
        }

        /// <summary>
        /// Trims vertical vent contours by the same rule as passes, but never removes a vent. A
        /// vent can therefore end up with any number of points, including none.
        /// </summary>
        protected Boolean NormalizeVentGeometry()
        {
            foreach (KeyValuePair<int, VentVItem> keyValuePair in this.ventsV_.Items)
            {
                List<int> list = new List<int>();
                foreach (int num in keyValuePair.Value.Contour)
                {
                    bool flag = false;
                    foreach (KeyValuePair<int, Comp> keyValuePair2 in this.comps_.Items)
                    {
                        if (keyValuePair2.Value.Contour.Contains(num) || keyValuePair2.Value.FloorHoles.Any(hole => hole.Contains(num)))
                        {
                            flag = true;
                            break;
                        }
                    }
                    bool onStair = false;
                    foreach (KeyValuePair<int, Stair> keyValuePair3 in this.stairs_.Items)
                    {
                        if (keyValuePair3.Value.Points.Contains(num))
                        {
                            onStair = true;
                            break;
                        }
                    }
                    if (!onStair && !flag)
                    {
                        list.Add(num);
                    }
                }
                foreach (int item in list)
                {
                    keyValuePair.Value.Contour.Remove(item);
                }
            }
            return true;
        }

        /// <summary>
        /// Each contour edge of a pass, including the closing edge from the last point back to the
        /// first, is compared with every comp contour that contains both endpoints. When the
        /// endpoints are not neighbours there, the comp points between them are inserted into
        /// AllPoints right after the edge's start point.
        /// </summary>
        protected Boolean ExtendPassGeometry()
        {
            foreach (KeyValuePair<int, Pass> keyValuePair in this.passes_.Items)
            {
                int offset = -1;
                for (int num = 0; num < keyValuePair.Value.Contour.Count; num++)
                {
                    int num2 = keyValuePair.Value.Contour[num];
                    int num3;
                    if (num < keyValuePair.Value.Contour.Count - 1)
                    {
                        num3 = keyValuePair.Value.Contour[num + 1];
                    }
                    else
                    {
                        num3 = keyValuePair.Value.Contour[0];
                    }
                    foreach (KeyValuePair<int, Comp> keyValuePair2 in this.comps_.Items)
                    {
                        if (keyValuePair2.Value.Contour.Contains(num2) && keyValuePair2.Value.Contour.Contains(num3))
                        {
                            int num4 = keyValuePair2.Value.Contour.IndexOf(num2);
                            int num5 = keyValuePair2.Value.Contour.IndexOf(num3);
                            // num6 is the index distance between the two endpoints in the comp
                            // contour, and num8 starts at the number of points strictly between
                            // them. The walk runs from num4 toward num5 and never wraps past
                            // either end of the list.
                            int num6 = Math.Abs(num4 - num5);
                            if (num6 > 1)
                            {
                                bool flag = num4 > num5;
                                int num7 = num4 + 1;
                                if (flag)
                                {
                                    num7 = num4 - 1;
                                }
                                List<int> list = new List<int>();
                                int num8 = num6 - 1;
                                do
                                {
                                    List<int> contour = keyValuePair2.Value.Contour;
                                    list.Add(contour[num7]);
                                    if (flag)
                                    {
                                        num7--;
                                    }
                                    else
                                    {
                                        num7++;
                                    }
                                    num8--;
                                }
                                while (num8 > 0);
                                List<int> allPoints = keyValuePair.Value.AllPoints;
                                List<int> contour2 = keyValuePair.Value.Contour;
                                // On the first insertion the pass's whole contour is appended to
                                // AllPoints and offset records where it starts. A pass with no
                                // such edge leaves AllPoints unchanged.
                                if (offset < 0)
                                {
                                    offset = allPoints.Count;
                                    allPoints.AddRange(contour2);
                                }
                                // offset + num + 1 is the slot after the edge's start point.
                                // offset then grows by the inserted count so later edges land
                                // correctly. For example, pass [10, 20] on comp [10, 11, 12, 20]
                                // with an empty AllPoints becomes [10, 11, 12, 20].
                                keyValuePair.Value.AllPoints.InsertRange(offset + num + 1, list);
                                offset += list.Count;
                            }
                        }
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// Extends vertical vents exactly as passes are extended. Horizontal vents instead receive
        /// a whole comp hole: a floor hole for the top contour and a ceiling hole for the bottom.
        /// </summary>
        protected Boolean ExtendVentGeometry()
        {
            foreach (KeyValuePair<int, VentVItem> keyValuePair in this.ventsV_.Items)
            {
                int offset = -1;
                for (int num = 0; num < keyValuePair.Value.Contour.Count; num++)
                {
                    int num2 = keyValuePair.Value.Contour[num];
                    int num3;
                    if (num < keyValuePair.Value.Contour.Count - 1)
                    {
                        num3 = keyValuePair.Value.Contour[num + 1];
                    }
                    else
                    {
                        num3 = keyValuePair.Value.Contour[0];
                    }
                    foreach (KeyValuePair<int, Comp> keyValuePair2 in this.comps_.Items)
                    {
                        if (keyValuePair2.Value.Contour.Contains(num2) && keyValuePair2.Value.Contour.Contains(num3))
                        {
                            int num4 = keyValuePair2.Value.Contour.IndexOf(num2);
                            int num5 = keyValuePair2.Value.Contour.IndexOf(num3);
                            int num6 = Math.Abs(num4 - num5);
                            if (num6 > 1)
                            {
                                bool flag = num4 > num5;
                                int num7 = num4 + 1;
                                if (flag)
                                {
                                    num7 = num4 - 1;
                                }
                                List<int> list = new List<int>();
                                int num8 = num6 - 1;
                                do
                                {
                                    List<int> contour = keyValuePair2.Value.Contour;
                                    list.Add(contour[num7]);
                                    if (flag)
                                    {
                                        num7--;
                                    }
                                    else
                                    {
                                        num7++;
                                    }
                                    num8--;
                                }
                                while (num8 > 0);
                                List<int> allPoints = keyValuePair.Value.AllPoints;
                                List<int> contour2 = keyValuePair.Value.Contour;
                                if (offset < 0)
                                {
                                    offset = allPoints.Count;
                                    allPoints.AddRange(contour2);
                                }
                                keyValuePair.Value.AllPoints.InsertRange(offset + num + 1, list);
                                offset += list.Count;
                            }
                        }
                    }
                }
            }
            foreach (KeyValuePair<int, VentHItem> keyValuePair3 in this.ventsH_.Items)
            {
                List<int> topHole = null;
                // The search stops at the first floor hole that contains both endpoints of any
                // top-contour edge. That hole's points are appended as they are, in the hole's own
                // order.
                for (int num9 = 0; num9 < keyValuePair3.Value.TopContour.Count && topHole == null; num9++)
                {
                    int num10 = keyValuePair3.Value.TopContour[num9];
                    int num11;
                    if (num9 < keyValuePair3.Value.TopContour.Count - 1)
                    {
                        num11 = keyValuePair3.Value.TopContour[num9 + 1];
                    }
                    else
                    {
                        num11 = keyValuePair3.Value.TopContour[0];
                    }
                    foreach (KeyValuePair<int, Comp> keyValuePair4 in this.comps_.Items)
                    {
                        foreach (List<int> list2 in keyValuePair4.Value.FloorHoles)
                        {
                            if (list2.Contains(num10) && list2.Contains(num11))
                            {
                                topHole = list2;
                                break;
                            }
                        }
                        if (topHole != null)
                        {
                            break;
                        }
                    }
                }
                if (topHole != null)
                {
                    keyValuePair3.Value.AllTopPoints.AddRange(topHole);
                }
                List<int> bottomHole = null;
                // Same search for the bottom contour, but among comp ceiling holes, with the
                // result appended to AllBottomPoints.
                for (int num12 = 0; num12 < keyValuePair3.Value.BottomContour.Count && bottomHole == null; num12++)
                {
                    int num13 = keyValuePair3.Value.BottomContour[num12];
                    int num14;
                    if (num12 < keyValuePair3.Value.BottomContour.Count - 1)
                    {
                        num14 = keyValuePair3.Value.BottomContour[num12 + 1];
                    }
                    else
                    {
                        num14 = keyValuePair3.Value.BottomContour[0];
                    }
                    foreach (KeyValuePair<int, Comp> keyValuePair5 in this.comps_.Items)
                    {
                        foreach (List<int> list3 in keyValuePair5.Value.CeilingHoles)
                        {
                            if (list3.Contains(num13) && list3.Contains(num14))
                            {
                                bottomHole = list3;
                                break;
                            }
                        }
                        if (bottomHole != null)
                        {
                            break;
                        }
                    }
                }
                if (bottomHole != null)
                {
                    keyValuePair3.Value.AllBottomPoints.AddRange(bottomHole);
                }
            }
            return true;
        }

        protected Boolean ExtendStairGeometry()
        {
            return true;
        }

        /// <summary>
        /// Returns false only for a null object. Otherwise the comment is parsed once, and the same
        /// parsed items are passed to each keyword parser in turn, so each parser reads only the
        /// keywords it looks up by name.
        /// </summary>
        public Boolean ParseObjectProperties(IObjectBase @object)
        {
            if (@object == null)
            {
                return false;
            }
            PropertiesHandler propertiesHandler = new PropertiesHandler();
            propertiesHandler.Parse(@object.Comment);
            this.ParseObjectMRefProperties(@object, propertiesHandler);
            this.ParseObjectORefProperties(@object, propertiesHandler);
            this.ParseObjectTenantProperties(@object, propertiesHandler);
            this.ParseObjectNettoProperties(@object, propertiesHandler);
            this.ParseObjectFloadProperties(@object, propertiesHandler);
            this.ParseObjectFireProperties(@object, propertiesHandler);
            this.ParseObjectMscProperties(@object, propertiesHandler);
            // Applies only to Pass objects. Each integer parameter is a key in cpassMap_ whose
            // list gains this pass's number once. For example, "cpass" with 2 and 5 on pass 7 adds
            // 7 under keys 2 and 5, and non-integer parameters are skipped.
            foreach (PropertyItem propertyItem in propertiesHandler.GetItemsByName("cpass"))
            {
                if (propertyItem.Params.Count >= 1 && Common.IsInstance(@object, typeof(Pass)))
                {
                    foreach (PropertyItemParam param in propertyItem.Params)
                    {
                        int? num10 = param.AsInteger();
                        if (num10 != null)
                        {
                            if (!this.cpassMap_.ContainsKey(num10.Value))
                            {
                                this.cpassMap_.Add(num10.Value, new List<int>());
                            }
                            if (!this.cpassMap_[num10.Value].Contains(@object.Number))
                            {
                                this.cpassMap_[num10.Value].Add(@object.Number);
                            }
                        }
                    }
                }
            }
            foreach (PropertyItem propertyItem2 in propertiesHandler.GetItemsByName("cway"))
            {
                if (Common.IsInstance(@object, typeof(Pass)))
                {
                    // A wayout is added for the pass once per "cway" item, even when none of its
                    // parameters parse as an integer.
                    int wayoutNum = this.AddWayout(@object.Number);
                    foreach (PropertyItemParam param in propertyItem2.Params)
                    {
                        int? num9 = param.AsInteger();
                        if (num9 != null)
                        {
                            OutCaseItem outCaseItem = OutCaseItem.Create();
                            outCaseItem.Parent = this.outCases_;
                            outCaseItem.Number = num9.Value;
                            // Each integer parameter names an out case. A fresh OutCaseItem is
                            // used only when that number is new; otherwise the stored one is
                            // reused, and the wayout is added to it once.
                            if (!this.outCases_.Items.ContainsKey(num9.Value))
                            {
                                this.outCases_.Items.Add(outCaseItem.Number, outCaseItem);
                            }
                            else
                            {
                                outCaseItem = this.outCases_.Items[outCaseItem.Number];
                            }
                            if (!outCaseItem.Wayouts.Contains(wayoutNum))
                            {
                                outCaseItem.Wayouts.Add(wayoutNum);
                            }
                        }
                    }
                }
            }
            // Applies only to Comp objects. For each connected pass, a wayout is created only when
            // the pass's type is PTS_ROOM_PASSABLE_BORDER, no other comp is connected to it and no
            // stair is connected to it.
            foreach (PropertyItem propertyItem3 in propertiesHandler.GetItemsByName("rway"))
            {
                if (Common.IsInstance(@object, typeof(Comp)))
                {
                    Comp comp = (Comp)@object;
                    foreach (Pass pass in comp.getConnectedPasses())
                    {
                        int passType = pass.PassType;
                        if (this.passTypes_.Items.ContainsKey(passType) && this.passTypes_.Items[passType].Type == PassTypeSymbol.PTS_ROOM_PASSABLE_BORDER)
                        {
                            bool flag = true;
                            foreach (KeyValuePair<int, Comp> keyValuePair in this.comps_.Items)
                            {
                                if (keyValuePair.Key != comp.Number && keyValuePair.Value.getConnectedPasses().Any(pass2 => pass.Number == pass2.Number))
                                {
                                    flag = false;
                                    break;
                                }
                            }
                            bool stairPass = false;
                            foreach (KeyValuePair<int, Stair> keyValuePair2 in this.stairs_.Items)
                            {
                                if (keyValuePair2.Value.getConnectedPasses().Any(pass3 => pass.Number == pass3.Number))
                                {
                                    stairPass = true;
                                    break;
                                }
                            }
                            if (flag && !stairPass)
                            {
                                int wayoutNum2 = this.AddWayout(pass.Number);
                                foreach (PropertyItemParam param in propertyItem3.Params)
                                {
                                    int? num8 = param.AsInteger();
                                    if (num8 != null)
                                    {
                                        OutCaseItem outCaseItem = OutCaseItem.Create();
                                        outCaseItem.Parent = this.outCases_;
                                        outCaseItem.Number = num8.Value;
                                        if (!this.outCases_.Items.ContainsKey(num8.Value))
                                        {
                                            this.outCases_.Items.Add(outCaseItem.Number, outCaseItem);
                                        }
                                        else
                                        {
                                            outCaseItem = this.outCases_.Items[outCaseItem.Number];
                                        }
                                        if (!outCaseItem.Wayouts.Contains(wayoutNum2))
                                        {
                                            outCaseItem.Wayouts.Add(wayoutNum2);
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// Groups the "tenant" items of a Comp by the pair (parameter 0, parameter 4 or 1 when
        /// absent), keyed inside each group by Index. A second item with the same Index under the
        /// same pair makes SortedDictionary.Add throw. Items whose parameter 0 is not an integer
        /// are ignored.
        /// </summary>
        public Boolean ParseObjectTenantProperties(IObjectBase @object, PropertiesHandler handler)
        {
            Dictionary<Tuple<int, int>, SortedDictionary<string, PropertyItem>> dictionary = new Dictionary<Tuple<int, int>, SortedDictionary<string, PropertyItem>>();
            foreach (PropertyItem propertyItem in handler.GetItemsByName("tenant"))
            {
                propertyItem.GetSortedParams();
                if (propertyItem.Params.Count >= 1 && Common.IsInstance(@object, typeof(Comp)))
                {
                    int? num = propertyItem.Params[0].AsInteger();
                    int item = 1;
                    if (propertyItem.Params.Count >= 5)
                    {
                        int? num2 = propertyItem.Params[4].AsInteger();
                        if (num2 != null)
                        {
                            item = num2.Value;
                        }
                    }
                    if (num != null)
                    {
                        Tuple<int, int> key = Tuple.Create<int, int>(num.Value, item);
                        if (!dictionary.ContainsKey(key))
                        {
                            dictionary.Add(key, new SortedDictionary<string, PropertyItem>());
                        }
                        dictionary[key].Add(propertyItem.Index, propertyItem);
                    }
                }
            }
            foreach (KeyValuePair<Tuple<int, int>, SortedDictionary<string, PropertyItem>> keyValuePair in dictionary)
            {
                // A tenant case numbered by parameter 0 is created when it does not exist yet.
                if (!this.tCases_.Items.ContainsKey(keyValuePair.Key.Item1))
                {
                    TCaseItem tcaseItem = TCaseItem.Create();
                    tcaseItem.Number = keyValuePair.Key.Item1;
                    tcaseItem.Parent = this.tCases_;
                    this.tCases_.Items.Add(tcaseItem.Number, tcaseItem);
                }
                PropertyItem propertyItem2;
                // The item with an empty Index takes precedence. Otherwise the one whose Index
                // sorts last is used.
                if (keyValuePair.Value.ContainsKey(string.Empty))
                {
                    propertyItem2 = keyValuePair.Value[string.Empty];
                }
                else
                {
                    propertyItem2 = keyValuePair.Value.Values.LastOrDefault<PropertyItem>();
                }
                // The defaults are population 5, netto 0.0, brutto 0.2 and group 1, and each is
                // overridden only by a non-empty, parseable parameter 1 to 4. For example,
                // parameters "3", "12", "", "0.3" give population 12, netto 0.0, brutto 0.3 and
                // group 1.
                int num3 = 5;
                double num4 = 0.0;
                double num5 = 0.2;
                int num6 = 1;
                if (propertyItem2.Params.Count >= 2 && !String.IsNullOrEmpty(propertyItem2.Params[1].ValueString))
                {
                    int? num7 = propertyItem2.Params[1].AsInteger();
                    if (num7 != null)
                    {
                        num3 = num7.Value;
                    }
                }
                if (propertyItem2.Params.Count >= 3 && !String.IsNullOrEmpty(propertyItem2.Params[2].ValueString))
                {
                    double? num8 = propertyItem2.Params[2].AsDouble();
                    if (num8 != null)
                    {
                        num4 = num8.Value;
                    }
                }
                if (propertyItem2.Params.Count >= 4 && !String.IsNullOrEmpty(propertyItem2.Params[3].ValueString))
                {
                    double? num9 = propertyItem2.Params[3].AsDouble();
                    if (num9 != null)
                    {
                        num5 = num9.Value;
                    }
                }
                if (propertyItem2.Params.Count >= 5 && !String.IsNullOrEmpty(propertyItem2.Params[4].ValueString))
                {
                    int? num10 = propertyItem2.Params[4].AsInteger();
                    if (num10 != null)
                    {
                        num6 = num10.Value;
                    }
                }
                // An existing tenant type is reused only when population, netto, brutto and group
                // number all match exactly, with the doubles compared by ==. Otherwise a new type
                // is added with number Items.Count + 1.
                int num12 = -1;
                foreach (KeyValuePair<int, TenTypeItem> keyValuePair2 in this.tenTypes_.Items)
                {
                    if (keyValuePair2.Value.Population == num3 && keyValuePair2.Value.Netto == num4 && keyValuePair2.Value.Brutto == num5 && keyValuePair2.Value.GroupNum == num6)
                    {
                        num12 = keyValuePair2.Key;
                        break;
                    }
                }
                if (num12 == -1)
                {
                    num12 = this.tenTypes_.Items.Count + 1;
                    TenTypeItem tenTypeItem = TenTypeItem.Create();
                    tenTypeItem.GroupNum = num6;
                    tenTypeItem.Population = num3;
                    tenTypeItem.Netto = num4;
                    tenTypeItem.Brutto = num5;
                    tenTypeItem.Parent = this.tenTypes_;
                    tenTypeItem.Number = num12;
                    tenTypeItem.GroupNum = keyValuePair.Key.Item2;
                    this.tenTypes_.Items.Add(tenTypeItem.Number, tenTypeItem);
                }
                // tenantsMap_ is keyed by (tenant type number, tenant case number) and lists the
                // comp numbers under each key, each added once.
                Tuple<int, int> key3 = Tuple.Create<int, int>(num12, keyValuePair.Key.Item1);
                if (!this.tenantsMap_.ContainsKey(key3))
                {
                    this.tenantsMap_.Add(key3, new List<int>());
                }
                if (!this.tenantsMap_[key3].Contains(@object.Number))
                {
                    this.tenantsMap_[key3].Add(@object.Number);
                }
            }
            return true;
        }

        /// <summary>
        /// Only Comp objects are handled, and only the first "netto" item whose parameter 0 parses
        /// as a double is applied before returning true. The method returns false for non-Comp
        /// objects or when no item qualifies.
        /// </summary>
        public Boolean ParseObjectNettoProperties(IObjectBase @object, PropertiesHandler handler)
        {
            if (Common.IsInstance(@object, typeof(Comp)))
            {
                foreach (PropertyItem propertyItem in handler.GetItemsByName("netto"))
                {
                    if (propertyItem.Params.Count < 1)
                    {
                        continue;
                    }
                    double? num = propertyItem.Params[0].AsDouble();
                    if (num == null)
                    {
                        continue;
                    }
                    // An existing netto entry is looked up through GetTNetto. When none is found,
                    // a new one is created with this coefficient and number Items.Count + 1, and
                    // the comp number is then added to it once.
                    TNettoItem tnettoItem = this.GetTNetto(num.Value);
                    if (tnettoItem == null)
                    {
                        tnettoItem = TNettoItem.Create();
                        tnettoItem.Coef = num.Value;
                        tnettoItem.Parent = this.tNetto_;
                        TNettoScheldue tnettoScheldue = this.tNetto_;
                        tnettoItem.Number = tnettoScheldue.Items.Count + 1;
                        this.tNetto_.Items.Add(tnettoItem.Number, tnettoItem);
                    }
                    if (!tnettoItem.CompNums.Contains(@object.Number))
                    {
                        tnettoItem.CompNums.Add(@object.Number);
                    }
                    return true;
                }
            }
            return false;
        }
    }
}
