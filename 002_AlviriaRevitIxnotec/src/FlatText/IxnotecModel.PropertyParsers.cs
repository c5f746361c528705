/*
 * Turns named property entries from a PropertiesHandler into model items: references, burn
 * sources, load-case membership, sub-component groups, evacuation cases, fire cases and movement
 * cases. The per-object parsers take the object the entries describe, and several of them act only
 * when it is a Comp. When entries share a number, they are gathered into a SortedDictionary keyed
 * by each entry's Index. The entry with an empty Index is used if there is one; otherwise the
 * entry whose Index sorts last is used. Each parsed item replaces any item with the same number in
 * its target collection.
 */
using System;
using System.Collections.Generic;
using Alviria.Revit.Utils;
using System.Windows.Forms;
using System.Linq;

namespace Alviria.Revit.Ixnotec.FlatText
{
    /// <summary>
    /// Ixnotec модель.
    /// </summary>
    public partial class IxnotecModel : IObjectBase
    {
        /// <summary>
        /// Разбор отдельного свойства M Reference.
        /// </summary>
        /// <param name="object">Объект.</param>
        /// <param name="handler">Обработчик.</param>
        /// <returns>Признак разбора.</returns>
        public bool ParseObjectMRefProperties(IObjectBase @object, PropertiesHandler handler)
        {
            // Anything but a Comp returns false. A Comp returns true even when no entries match.
            if (!Common.IsInstance(@object, typeof(Comp)))
                return false;
            // "mref" entries need at least five parameters: reference number, value type, volume
            // type, time type and time period, with an optional name as the sixth. Shorter entries
            // are skipped. If AsInteger or AsDouble returns null, .Value throws
            // InvalidOperationException.
            List<PropertyItem> mrefList = handler.GetItemsByName("mref");
            foreach (PropertyItem pItem in mrefList)
            {
                if (pItem.Params.Count >= 5)
                {
                    int refIdx = pItem.Params[0].AsInteger().Value;
                    int valueType = pItem.Params[1].AsInteger().Value;
                    int volumeType = pItem.Params[2].AsInteger().Value;
                    int timeType = pItem.Params[3].AsInteger().Value;
                    double timePeriod = pItem.Params[4].AsDouble().Value;

                    // Without a name, the reference is called "Ref-" plus the number padded to two
                    // digits. For example, 7 gives "Ref-07" and 123 gives "Ref-123".
                    string refName = string.Format(@"Ref-{0:00}", refIdx);
                    if (pItem.Params.Count >= 6)
                    {
                        refName = pItem.Params[5].AsString();
                    }

                    RefItem refItem = RefItem.Create();
                    refItem.Parent = references_;
                    refItem.Number = refIdx;
                    // Plain model references carry no control value, fire type FCT_ALL and case 0.
                    refItem.Type = ReferenceType.RT_NO_CONTROL_VALUE_ONE;
                    refItem.FireType = FireCalculationType.FCT_ALL;
                    refItem.Case = 0;
                    refItem.ValueTypes.Add(valueType);
                    refItem.VolumeType = (VolumeCalculationType)volumeType;
                    refItem.TimeType = (TimeCalculationType)timeType;
                    // The point is a model-level point at the bounding-box centre, with global
                    // axes and zero offsets. It is not tied to any object.
                    refItem.Punkt = AddPunkt(null, PunktType.PT_MODEL, PunktAxisDirection.AD_GLOBAL,
                        PunktOriginType.OT_BBOX_CENTER, 0.0, 0.0, new List<double>());
                    
                    // The time period is truncated to whole units, so 12.7 becomes 12.
                    refItem.TimePeriod = (int)timePeriod;
                    refItem.ControlValueSymbol = 0;
                    refItem.ControlValues.Clear();
                    refItem.Name = refName;
                    
                    // Removing before adding lets a later entry with the same number replace an
                    // earlier reference, whichever object defined it.
                    if (references_.Items.ContainsKey(refIdx))
                        references_.Items.Remove(refIdx);
                    references_.Items.Add(refItem.Number, refItem);
                }
            }
            // "mrefc" entries add a control value as the sixth parameter. They therefore need six
            // parameters and take the name from the seventh.
            List<PropertyItem> mrefcList = handler.GetItemsByName("mrefc");
            foreach (PropertyItem pItem in mrefcList)
            {
                if (pItem.Params.Count >= 6)
                {
                    int refIdx = pItem.Params[0].AsInteger().Value;
                    int valueType = pItem.Params[1].AsInteger().Value;
                    int volumeType = pItem.Params[2].AsInteger().Value;
                    int timeType = pItem.Params[3].AsInteger().Value;
                    double timePeriod = pItem.Params[4].AsDouble().Value;
                    double controlValue = pItem.Params[5].AsDouble().Value;
                    
                    string refName = string.Format(@"Ref-{0:00}", refIdx);
                    if (pItem.Params.Count >= 7)
                        refName = pItem.Params[6].AsString();

                    RefItem refItem = RefItem.Create();
                    refItem.Parent = references_;
                    refItem.Number = refIdx;
                    refItem.Type = ReferenceType.RT_WITH_CONTROL_VALUE_ONE;
                    refItem.FireType = FireCalculationType.FCT_ALL;
                    refItem.Case = 0;
                    refItem.ValueTypes.Add(valueType);
                    refItem.VolumeType = (VolumeCalculationType)volumeType;
                    refItem.TimeType = (TimeCalculationType)timeType;
                    refItem.Punkt = AddPunkt(null, PunktType.PT_MODEL, PunktAxisDirection.AD_GLOBAL, PunktOriginType.OT_BBOX_CENTER, 0.0, 0.0, new List<double>());
                    refItem.TimePeriod = (int)timePeriod;
                    refItem.ControlValueSymbol = 0;
                    refItem.ControlValues.Clear();
                    // The control value from this entry is the only one the reference holds.
                    refItem.ControlValues.Add(controlValue);
                    refItem.Name = refName;

                    if (references_.Items.ContainsKey(refIdx))
                        references_.Items.Remove(refIdx);
                    references_.Items.Add(refItem.Number, refItem);
                }
            }
            return true;
        }

        /// <summary>
        /// Разбор отдельного свойства O Reference.
        /// </summary>
        /// <param name="object">Объект.</param>
        /// <param name="handler">Обработчик.</param>
        /// <returns>Признак разбора.</returns>
        public bool ParseObjectORefProperties(IObjectBase @object, PropertiesHandler handler)
        {
            // Unlike the model variant, this method does not check for Comp and always returns
            // true.
            List<PropertyItem> orefList = handler.GetItemsByName("oref");
            foreach (PropertyItem pItem in orefList)
            {
                if (pItem.Params.Count >= 5)
                {
                    int refIdx = pItem.Params[0].AsInteger().Value;
                    int valueType = pItem.Params[1].AsInteger().Value;
                    int volumeType = pItem.Params[2].AsInteger().Value;
                    int timeType = pItem.Params[3].AsInteger().Value;
                    double timePeriod = pItem.Params[4].AsDouble().Value;

                    string refName = string.Format(@"Ref-{0:00}", refIdx);
                    if (pItem.Params.Count >= 6)
                        refName = pItem.Params[5].AsString();
                    
                    RefItem refItem = RefItem.Create();
                    refItem.Parent = references_;
                    refItem.Number = refIdx;
                    refItem.Type = ReferenceType.RT_NO_CONTROL_VALUE_ONE;
                    refItem.FireType = FireCalculationType.FCT_ALL;
                    refItem.Case = 0;
                    refItem.ValueTypes.Add(valueType);
                    refItem.VolumeType = (VolumeCalculationType)volumeType;
                    refItem.TimeType = (TimeCalculationType)timeType;
                    refItem.TimePeriod = (int)timePeriod;
                    refItem.ControlValueSymbol = 0;
                    refItem.ControlValues.Clear();
                    // The point is bound to the given object (PT_OBJECT) at its bounding-box
                    // centre, so the reference is located on that object.
                    refItem.Punkt = AddPunkt(@object, PunktType.PT_OBJECT, PunktAxisDirection.AD_GLOBAL,
                        PunktOriginType.OT_BBOX_CENTER, 0.0, 0.0, new List<double>());
                    refItem.Name = refName;

                    if (references_.Items.ContainsKey(refIdx))
                        references_.Items.Remove(refIdx);
                    references_.Items.Add(refItem.Number, refItem);
                }
            }
            // "orefc" uses the "mrefc" layout: control value sixth, optional name seventh.
            List<PropertyItem> orefcList = handler.GetItemsByName("orefc");
            foreach (PropertyItem pItem in orefcList)
            {
                if (pItem.Params.Count >= 6)
                {
                    int refIdx = pItem.Params[0].AsInteger().Value;
                    int valueType = pItem.Params[1].AsInteger().Value;
                    int volumeType = pItem.Params[2].AsInteger().Value;
                    int timeType = pItem.Params[3].AsInteger().Value;
                    double timePeriod = pItem.Params[4].AsDouble().Value;
                    double controlValue = pItem.Params[5].AsDouble().Value;

                    string refName = string.Format(@"Ref-{0:00}", refIdx);
                    if (pItem.Params.Count >= 7)
                        refName = pItem.Params[6].AsString();

                    RefItem refItem = RefItem.Create();
                    refItem.Parent = references_;
                    refItem.Number = refIdx;
                    refItem.Type = ReferenceType.RT_WITH_CONTROL_VALUE_ONE;
                    refItem.FireType = FireCalculationType.FCT_ALL;
                    refItem.Case = 0;
                    refItem.ValueTypes.Add(valueType);
                    refItem.VolumeType = (VolumeCalculationType)volumeType;
                    refItem.TimeType = (TimeCalculationType)timeType;
                    refItem.TimePeriod = (int)timePeriod;
                    refItem.ControlValueSymbol = 0;
                    refItem.ControlValues.Clear();
                    refItem.ControlValues.Add(controlValue);
                    refItem.Punkt = AddPunkt(@object, PunktType.PT_OBJECT, PunktAxisDirection.AD_GLOBAL,
                        PunktOriginType.OT_BBOX_CENTER, 0.0, 0.0, new List<double>());
                    refItem.Name = refName;

                    if (references_.Items.ContainsKey(refIdx))
                        references_.Items.Remove(refIdx);
                    references_.Items.Add(refItem.Number, refItem);
                }
            }
            return true;
        }

        /// <summary>
        /// Разбор отдельного свойства F Load.
        /// </summary>
        /// <param name="object">Объект.</param>
        /// <param name="handler">Обработчик.</param>
        /// <returns>Признак разбора.</returns>
        public bool ParseObjectFloadProperties(IObjectBase @object, PropertiesHandler handler)
        {
            // Entries are grouped by load-case number, their first parameter. Within a group each
            // Index may appear only once, because SortedDictionary.Add throws ArgumentException on
            // a duplicate key.
            Dictionary<int, SortedDictionary<string, PropertyItem>> floadDict =
                new Dictionary<int, SortedDictionary<string, PropertyItem>>();
            List<PropertyItem> fireList = handler.GetItemsByName("fload");
            foreach (PropertyItem pItem in fireList)
            {
                /// Фильтр на группы и проверка, если это объект Comp
                if (pItem.Params.Count >= 2 && Common.IsInstance(@object, typeof(Comp)))
                {
                    // Only a Comp with entries of at least two parameters takes part. For other
                    // objects the dictionary stays empty and nothing is added.
                    int? group = pItem.Params[0].AsInteger();
                    if (group.HasValue && (!floadDict.ContainsKey(group.Value)))
                        floadDict.Add(group.Value, new SortedDictionary<string, PropertyItem>());
                    if (group.HasValue)
                        floadDict[group.Value].Add(pItem.Index, pItem);
                }
            }
            foreach (var group in floadDict)
            {
                PropertyItem pItemDef;
                // The entry with an empty Index is preferred. Otherwise the entry whose Index
                // sorts last is used; with Index values "a" and "b", the "b" entry wins.
                if (group.Value.ContainsKey(string.Empty))  // Группа по умолчанию
                    pItemDef = group.Value[string.Empty];
                else
                    pItemDef = group.Value.Values.LastOrDefault();  // Последняя группа
                // The group key is the first parameter, so lNum always equals the group number.
                // cNum is the second parameter.
                int lNum = pItemDef.Params[0].AsInteger().Value;
                int cNum = pItemDef.Params[1].AsInteger().Value;
                // A load-case number of 0 or below leaves the object out. Parameters 0, 1 add
                // nothing, while parameters 3, 2 call AddCompToLCase(3, 2, object number).
                if (lNum > 0)  // 0 - не добавлять объект в список
                    AddCompToLCase(lNum, cNum, @object.Number);
            }
            return true;
        }

        /// <summary>
        /// Разбор отдельного свойства F Burn.
        /// </summary>
        /// <param name="object">Объект.</param>
        /// <param name="handler">Обработчик.</param>
        /// <returns>Признак разбора.</returns>
        public bool ParseObjectFireProperties(IObjectBase @object, PropertiesHandler handler)
        {
            // "fire" entries need five parameters: burn number, time, X, Y and burning type. They
            // are grouped by burn number, and only for Comp objects.
            Dictionary<int, SortedDictionary<string, PropertyItem>> fireDict =
                new Dictionary<int, SortedDictionary<string, PropertyItem>>();
            List<PropertyItem> fireList = handler.GetItemsByName("fire");
            foreach (PropertyItem pItem in fireList)
            {
                /// Фильтр на группы и проверка, если это объект Comp
                if (pItem.Params.Count >= 5 && Common.IsInstance(@object, typeof(Comp)))
                {
                    int? group = pItem.Params[0].AsInteger();
                    if (group.HasValue && (!fireDict.ContainsKey(group.Value)))
                        fireDict.Add(group.Value, new SortedDictionary<string, PropertyItem>());
                    if (group.HasValue)
                        fireDict[group.Value].Add(pItem.Index, pItem);
                }
            }
            foreach (var group in fireDict)
            {
                PropertyItem pItemDef;
                if (group.Value.ContainsKey(string.Empty))  // Группа по умолчанию
                    pItemDef = group.Value[string.Empty];
                else
                    pItemDef = group.Value.Values.LastOrDefault();  // Последняя группа
                /// Основное содержание
                int fNum = pItemDef.Params[0].AsInteger().Value;
                // After selection, the first five parameters are read as number, time, X, Y and
                // type. A null from any of them makes .Value throw.
                double fTime = pItemDef.Params[1].AsDouble().Value;
                double fX = pItemDef.Params[2].AsDouble().Value;
                double fY = pItemDef.Params[3].AsDouble().Value;
                int fType = pItemDef.Params[4].AsInteger().Value;
                string fName = string.Empty;
                int paramIdx = 5;
		        List<double> fParams = new List<double> { };
                // A sixth parameter is always read as the name, so numeric extras start at the
                // seventh. For example, parameters 2, 120, 1.5, 3.0, 1, Main, 0.5, 0.8 give the
                // name "Main" and Params [0.5, 0.8].
                if (pItemDef.Params.Count >= 6)
                {
                    fName = pItemDef.Params[5].AsString();
                    ++paramIdx;
                }
                // Every parameter after the name is read as a double. With exactly five or six
                // parameters, the list stays empty.
                if (paramIdx < pItemDef.Params.Count)
                {
                    do
                    {
                        double par = pItemDef.Params[paramIdx].AsDouble().Value;
                        fParams.Add(par);
                        ++paramIdx;
                    } while (paramIdx < pItemDef.Params.Count);
                }
                // Создание нового в дереве
                BCaseItem burnItem = BCaseItem.Create();
                // The burn item lives in bCase_ and is keyed by the burn number, not by the
                // object.
                burnItem.Parent = bCase_;
                burnItem.Number = fNum;
                // The object's link type and number are recorded, which ties the burn source to
                // the object whose entries were parsed.
                burnItem.ObjectType = @object.GetLinkObjectType();
                burnItem.ObjectNum = @object.Number;
                burnItem.Time = fTime;
                burnItem.X = fX;
                burnItem.Y = fY;
                burnItem.Type = (BurningType)fType;
                burnItem.Params = fParams;
                // An empty name falls back to "Burn-" plus the two-digit number, for example
                // "Burn-02".
                if (string.IsNullOrEmpty(fName))
                    fName = string.Format(@"Burn-{0:00}", fNum);
                burnItem.Name = fName;
                // An existing burn item with the same number is replaced, so the last object
                // parsed with that number defines it.
                if (bCase_.Items.ContainsKey(fNum))
                    bCase_.Items.Remove(fNum);
                bCase_.Items.Add(burnItem.Number, burnItem);
            }
            return true;
        }

        /// <summary>
        /// Разбор отдельного свойства M SubComps.
        /// </summary>
        /// <param name="object">Объект.</param>
        /// <param name="handler">Обработчик.</param>
        /// <returns>Признак разбора.</returns>
        public bool ParseObjectMscProperties(IObjectBase @object, PropertiesHandler handler)
        {
            // "msc" entries name sub-component groups by number. Only Comp objects with entries of
            // at least one parameter take part.
            Dictionary<int, SortedDictionary<string, PropertyItem>> mscDict =
                new Dictionary<int, SortedDictionary<string, PropertyItem>>();
            List<PropertyItem> mscList = handler.GetItemsByName("msc");
            foreach (PropertyItem pItem in mscList)
            {
                /// Фильтр на группы и проверка, если это объект Comp
                if (pItem.Params.Count >= 1 && Common.IsInstance(@object, typeof(Comp)))
                {
                    int? group = pItem.Params[0].AsInteger();
                    if (group.HasValue && (!mscDict.ContainsKey(group.Value)))
                        mscDict.Add(group.Value, new SortedDictionary<string, PropertyItem>());
                    if (group.HasValue)
                        mscDict[group.Value].Add(pItem.Index, pItem);
                }
            }
            foreach (var group in mscDict)
            {
                PropertyItem pItemDef;
                if (group.Value.ContainsKey(string.Empty))  // Группа по умолчанию
                    pItemDef = group.Value[string.Empty];
                else
                    pItemDef = group.Value.Values.LastOrDefault();  // Последняя группа
                // The group key comes from this same parameter, so mscNum always has a value here.
                int? mscNum = pItemDef.Params[0].AsInteger();
                if (mscNum.HasValue)
                {
                    // A group that does not exist yet is created with Type 1 before the object is
                    // added to it.
                    if (!mComps_.Items.ContainsKey(mscNum.Value))  // Создание нового в дереве
                    {
                        MCompItem mscItem = MCompItem.Create();
                        mscItem.Parent = mComps_;
                        mscItem.Number = mscNum.Value;
                        mscItem.Type = 1;
                        mComps_.Items.Add(mscNum.Value, mscItem);
                    }
                    MCompItem item = mComps_.Items[mscNum.Value];
                    // The object's number is added only once, so parsing the same object again
                    // leaves the list unchanged.
                    if (!item.CompNums.Contains(@object.Number))
                        item.CompNums.Add(@object.Number);
                }
            }
            return true;
        }

        /// <summary>
        /// Разбор свойства Ev Case (ecase).
        /// </summary>
        /// <param name="handler">Обработчик.</param>
        /// <returns>Признак разбора.</returns>
        public bool ParseObjectECaseProperties(PropertiesHandler handler)
        {
            // Model-wide: "ecase" entries with at least eight parameters are grouped by case
            // number, and one ECaseItem is built per number from the chosen entry.
            Dictionary<int, SortedDictionary<string, PropertyItem>> evacDict =
                new Dictionary<int, SortedDictionary<string, PropertyItem>>();
            List<PropertyItem> evacList = handler.GetItemsByName("ecase");
            foreach (PropertyItem pItem in evacList)
            {
                /// Фильтр и проверка
                if (pItem.Params.Count >= 8)
                {
                    int? evacNum = pItem.Params[0].AsInteger();
                    if (evacNum.HasValue)
                    {
                        if (!evacDict.ContainsKey(evacNum.Value))
                            evacDict.Add(evacNum.Value, new SortedDictionary<string, PropertyItem>());
                        evacDict[evacNum.Value].Add(pItem.Index, pItem);
                    }
                }
            }
            foreach (var evac in evacDict)
            {
                PropertyItem pItemDef;
                if (evac.Value.ContainsKey(string.Empty))  // Группа по умолчанию
                    pItemDef = evac.Value[string.Empty];
                else
                    pItemDef = evac.Value.Values.LastOrDefault();  // Последняя группа
                ECaseItem eCaseItem = ECaseItem.Create();
                eCaseItem.Parent = eCase_;
                // The parameters are, in order: number, evacuation type, four case numbers, people
                // location type, another case number and an include flag. A ninth parameter, if
                // present, is the name.
                eCaseItem.Number = pItemDef.Params[0].AsInteger().Value;
                eCaseItem.EvacType = (EvacuationType)pItemDef.Params[1].AsInteger().Value;
                eCaseItem.TCaseNum = pItemDef.Params[2].AsInteger().Value;
                eCaseItem.MovCaseNum = pItemDef.Params[3].AsInteger().Value;
                eCaseItem.MovFuncCaseNum = pItemDef.Params[4].AsInteger().Value;
                eCaseItem.LocationType = (PeopleLocationType)pItemDef.Params[5].AsInteger().Value;
                eCaseItem.MTCaseNum = pItemDef.Params[6].AsInteger().Value;
                int? includeFlag = pItemDef.Params[7].AsInteger();
                // Any non-zero flag is stored as 1, so 5 and 1 both mean include, and only 0 means
                // exclude.
                eCaseItem.IncludeBorderLayer = (byte)((includeFlag.Value == 0) ? 0 : 1);
                if (pItemDef.Params.Count >= 9)
                    eCaseItem.Name = pItemDef.Params[8].AsString();
                // An existing case with the same number is overwritten, not merged.
                if (eCase_.Items.ContainsKey(eCaseItem.Number))
                    eCase_.Items[eCaseItem.Number] = eCaseItem;
                else
                    eCase_.Items.Add(eCaseItem.Number, eCaseItem);
            }
            return true;
        }

        /// <summary>
        /// Разбор свойства F Case (fcase).
        /// </summary>
        /// <param name="handler">Обработчик.</param>
        /// <returns>Признак разбора.</returns>
        public bool ParseObjectFCaseProperties(PropertiesHandler handler)
        {
            // "fcase" entries need at least four parameters: fire-case number, LCase number, VCase
            // number and one or more burn numbers.
            Dictionary<int, SortedDictionary<string, PropertyItem>> fireCaseDict =
                new Dictionary<int, SortedDictionary<string, PropertyItem>>();
            List<PropertyItem> fireCaseList = handler.GetItemsByName("fcase");
            foreach (PropertyItem pItem in fireCaseList)
            {
                /// Фильтр и проверка
                if (pItem.Params.Count >= 4)
                {
                    int? fireCaseNum = pItem.Params[0].AsInteger();
                    if (fireCaseNum.HasValue)
                    {
                        if (!fireCaseDict.ContainsKey(fireCaseNum.Value))
                            fireCaseDict.Add(fireCaseNum.Value, new SortedDictionary<string, PropertyItem>());
                        fireCaseDict[fireCaseNum.Value].Add(pItem.Index, pItem);
                    }
                }
            }
            foreach (var fireCase in fireCaseDict)
            {
                PropertyItem pItemDef;
                if (fireCase.Value.ContainsKey(string.Empty))  // Группа по умолчанию
                    pItemDef = fireCase.Value[string.Empty];
                else
                    pItemDef = fireCase.Value.Values.LastOrDefault();  // Последняя группа
                FireCaseItem fireCaseItem = FireCaseItem.Create();
                fireCaseItem.Parent = fireCase_;
                fireCaseItem.Number = pItemDef.Params[0].AsInteger().Value;
                fireCaseItem.LCaseNum = pItemDef.Params[1].AsInteger().Value;
                fireCaseItem.VCaseNum = pItemDef.Params[2].AsInteger().Value;
                // Every parameter from the fourth on is a burn number, so parameters 1, 2, 3, 5, 6
                // give BurnNums [5, 6]. The four-parameter minimum means the loop runs at least
                // once.
                int paramIdx = 3;
                if (paramIdx < pItemDef.Params.Count)
                {
                    do
                    {
                        int burnNum = pItemDef.Params[paramIdx].AsInteger().Value;
                        fireCaseItem.BurnNums.Add(burnNum);
                        ++paramIdx;
                    } while (paramIdx < pItemDef.Params.Count);
                }
                // Any fire case with the same number is replaced by the new one.
                if (fireCase_.Items.ContainsKey(fireCaseItem.Number))
                    fireCase_.Items[fireCaseItem.Number] = fireCaseItem;
                else
                    fireCase_.Items.Add(fireCaseItem.Number, fireCaseItem);
            }
            return true;
        }

        /// <summary>
        /// Разбор свойства MovCase (movcase).
        /// </summary>
        /// <param name="handler">Обработчик.</param>
        /// <returns>Признак разбора.</returns>
        public bool ParseObjectMovCaseProperties(PropertiesHandler handler)
        {
            // "movcase" entries need six integer parameters: number, then the group, out, pass,
            // obstacle and move-factor case numbers. They are grouped by number like the other
            // case parsers.
            Dictionary<int, SortedDictionary<string, PropertyItem>> movCaseDict =
                new Dictionary<int, SortedDictionary<string, PropertyItem>>();
            List<PropertyItem> movCaseList = handler.GetItemsByName("movcase");
            foreach (PropertyItem pItem in movCaseList)
            {
                /// Фильтр и проверка
                if (pItem.Params.Count >= 6)
                {
                    int? movCaseNum = pItem.Params[0].AsInteger();
                    if (movCaseNum.HasValue)
                    {
                        if (!movCaseDict.ContainsKey(movCaseNum.Value))
                            movCaseDict.Add(movCaseNum.Value, new SortedDictionary<string, PropertyItem>());
                        movCaseDict[movCaseNum.Value].Add(pItem.Index, pItem);
                    }
                }
            }
            foreach (var movCase in movCaseDict)
            {
                PropertyItem pItemDef;
                if (movCase.Value.ContainsKey(string.Empty))  // Группа по умолчанию
                    pItemDef = movCase.Value[string.Empty];
                else
                    pItemDef = movCase.Value.Values.LastOrDefault();  // Последняя группа
                MovCaseItem movCaseItem = MovCaseItem.Create();
                movCaseItem.Parent = movCases_;
                // Each field is a required integer. If AsInteger returns null for any of them,
                // .Value throws.
                movCaseItem.Number = pItemDef.Params[0].AsInteger().Value;
                movCaseItem.GroupNum = pItemDef.Params[1].AsInteger().Value;
                movCaseItem.OutCase = pItemDef.Params[2].AsInteger().Value;
                movCaseItem.PassCase = pItemDef.Params[3].AsInteger().Value;
                movCaseItem.ObstCase = pItemDef.Params[4].AsInteger().Value;
                movCaseItem.MoveFactorCase = pItemDef.Params[5].AsInteger().Value;
                // Any movement case with the same number is replaced by the new one.
                if (movCases_.Items.ContainsKey(movCaseItem.Number))
                    movCases_.Items[movCaseItem.Number] = movCaseItem;
                else
                    movCases_.Items.Add(movCaseItem.Number, movCaseItem);
            }
            return true;
        }
    }
}
