/*
 * Builds and extends the model's blocks from code. ParseObjectJobProperties turns properties named
 * "job" into Job items, and each Add method creates one item, fills it from its arguments, sets
 * its Parent to the target block and stores it. Most Add methods first search the block for a
 * matching item and return its number; otherwise they store the new item under Count + 1 and
 * return that. The returned numbers act as references passed into later calls, as CreateCompType
 * does when it feeds volume, outline, border and wall type numbers into AddCompType. Most return
 * paths call GC.KeepAlive(this), which keeps the model reachable by the garbage collector up to
 * that point.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using System.Runtime.InteropServices;
using Autodesk.Revit.DB;

using Alviria.Revit.Utils;

namespace Alviria.Revit.Ixnotec.FlatText
{
    /// <summary>
    /// Модель данных Ixnotec
    /// </summary>    
    public partial class IxnotecModel : IObjectBase
    {
        /// <summary>
        /// Парсинг параметров здания
        /// </summary>
        /// <returns>Успех операции</returns>
        [return: MarshalAs(UnmanagedType.U1)]
        public Boolean ParseObjectJobProperties(PropertiesHandler handler)
        {
            // Maps a job number to all of that job's properties keyed by Index, so that several
            // rows for one job reduce to a single Job.
            var propDict = new Dictionary<int, SortedDictionary<string, PropertyItem>>();

            foreach (PropertyItem prop in handler.GetItemsByName(typeof(Job).Name.ToLower()))
            {
                if (prop.Params.Count < 3) continue;//должен быть как минимум номер, тип дыма, тип проема

                int? number = prop.Params[0].AsInteger();
                // A row whose first parameter is not an integer is skipped rather than failing the
                // whole parse.
                if (number == null)
                    continue;
                if (!propDict.ContainsKey(number.Value))
                {
                    var propList = new SortedDictionary<string, PropertyItem>();
                    propDict.Add(number.Value, propList);
                }
                // Throws ArgumentException when two rows for the same job number share an Index.
                propDict[number.Value].Add(prop.Index, prop);
            }



            foreach (var propGroup in propDict)
            {
                //пытается получить свойство с пустым индексом, иначе берется последнее
                PropertyItem prop;
                // Values come in the dictionary's sorted order of Index. For job 4 with rows
                // indexed "1" and "2" and none empty, the "2" row is used.
                if (propGroup.Value.ContainsKey(String.Empty))
                    prop = propGroup.Value[String.Empty];
                else
                    prop = propGroup.Value.Values.LastOrDefault();

                // Jobs already stored under other numbers stay in place because pJob_ is not
                // cleared; only the same number is replaced.
                Job job = Job.Create();
                job.Parent = this.pJob_;

                // Parameter 0 was checked in the grouping loop, but parameters 1 and 2 are not.
                // .Value throws InvalidOperationException when AsInteger gives null, which ends
                // the whole parse. The enum casts accept any integer, even one with no named
                // member.
                job.Number = prop.Params[0].AsInteger().Value;//0 - номер
                job.DumpType = (JobDumpType)prop.Params[1].AsInteger().Value;//1 - тип дыма
                job.Type = (JobType)prop.Params[2].AsInteger().Value;//2 - тип проема

                // добавление расчетных параметров (негерметичности и геометрии проема)
                for (int i = 3; i < prop.Params.Count; i++)
                {
                    // AsDouble().Value throws in the same way for a non-numeric extra parameter.
                    job.Params.Add(prop.Params[i].AsDouble().Value);
                }


                //добавление реквизита в коллекцию
                if (pJob_.Items.ContainsKey(job.Number))
                    pJob_.Items[job.Number] = job;
                else
                    pJob_.Items.Add(job.Number, job);
            }
            GC.KeepAlive(this);
            // Returns true whenever no exception was thrown, even if no rows qualified.
            return true;
        }

        // Добавляет изображение в схему образов
        public ImgSetItem AddImage(
            int dataType,
            int imgNumber,
            int imgType,
            int imgTag,
            AImgFormat format,
            String imgName,
            String imgDescription,
            Byte[] data,
            [MarshalAs(UnmanagedType.U1)] Boolean overwrite)
        {
            // A data type with no image set returns null and leaves the model unchanged.
            ImgSetScheldue imgSetScheldue = GetImageSetByDataType(dataType);
            if (imgSetScheldue == null)
                return null;
            ImgSetItem img = ImgSetItem.Create();
            if (imgSetScheldue.Items.ContainsKey(imgNumber))
            {
                // When the number is taken and overwrite is false, null is returned and the set is
                // unchanged. With overwrite the stored item is reused and the item just created is
                // discarded.
                if (!overwrite)
                {
                    GC.KeepAlive(this);
                    return null;
                }
                img = imgSetScheldue.Items[imgNumber];
            }
            else
                imgSetScheldue.Items.Add(imgNumber, img);

            // All fields are reset for both new and overwritten items: PartNumber 0, MediaType 1,
            // ParamsType 0 and an emptied Params list.
            img.Number = imgNumber;
            img.Type = imgType;
            img.Tag = imgTag;
            img.PartNumber = 0;
            img.MediaType = 1;
            img.Parent = imgSetScheldue;
            img.ParamsType = 0;
            img.Params.Clear();
            img.Name = imgName;
            img.Comment = imgDescription;

            // The bytes go into a separate AImgScheldue, tied to the set item only through Number,
            // DataType and the set's Modeling.
            var newData = AImgScheldue.Create(this);
            newData.DataType = dataType;
            newData.Format = format;
            newData.Number = imgNumber;
            newData.Parent = this;
            newData.Content = data;
            newData.Modeling = imgSetScheldue.Modeling;
            // A new entry is appended even when overwriting, so an earlier AImages entry with the
            // same number stays in the list.
            aImages_.Add(newData);

            GC.KeepAlive(this);
            return img;
        }

        // Добавляет декомпозицию в схему декомпозиций
        public Int32 AddDSolv(
            Int32 DSpaceNum,
            Int32 DTimeNum,
            Int32 spaceMultiplicityOfResult,
            Int32 timeMultiplicityOfResult)
        {
            DSolvItem item = DSolvItem.Create(DSpaceNum, DTimeNum, spaceMultiplicityOfResult, timeMultiplicityOfResult);
            item.Parent = dSolv_;

            // Поиск вхождения
            foreach (var i in dSolv_.Items)
            {
                // == decides reuse. The first match in ascending key order returns its number, and
                // the new item is discarded.
                if (item == i.Value)
                {
                    Int32 result = i.Value.Number;
                    GC.KeepAlive(this);
                    return result;
                }
            }

            // Count + 1 is a free key only while numbers run 1..Count without gaps. With keys 1
            // and 3 it gives 3, and Items.Add throws ArgumentException. The Add methods below
            // number items the same way.
            item.Number = dSolv_.Items.Count + 1;
            dSolv_.Items.Add(item.Number, item);

            Int32 outVal = item.Number;
            GC.KeepAlive(this);
            return outVal;
        }

        // Добавляет стиль заливки в схему стилей заливок
        public Int32 AddStyle(
            Int32 brushNum,
            Int32 penNum)
        {
            // Each brush and pen pair maps to one style number through the same search-then-append
            // steps as AddDSolv.
            SViewItem item = SViewItem.Create(brushNum, penNum);
            item.Parent = sViews_;

            // Поиск вхождения
            foreach (var i in sViews_.Items)
            {
                if (item == i.Value)
                {
                    Int32 result = i.Value.Number;
                    GC.KeepAlive(this);
                    return result;
                }
            }

            item.Number = sViews_.Items.Count + 1;
            sViews_.Items.Add(item.Number, item);

            Int32 outVal = item.Number;
            GC.KeepAlive(this);
            return outVal;
        }

        // Добавляет цвет в схему цветов
        public Int32 AddColor(
            Int32 red,
            Int32 greem,
            Int32 blue,
            Int32 alpha)
        {
            // Uses the same search-then-append steps over colors_, so a repeated color returns the
            // number it was first given.
            ColorItem item = ColorItem.Create(red, greem, blue, alpha);
            item.Parent = colors_;

            // Поиск вхождения
            foreach (var i in colors_.Items)
            {
                if (item == i.Value)
                {
                    Int32 result = i.Value.Number;
                    GC.KeepAlive(this);
                    return result;
                }
            }

            item.Number = colors_.Items.Count + 1;
            colors_.Items.Add(item.Number, item);

            Int32 outVal = item.Number;
            GC.KeepAlive(this);
            return outVal;
        }

        // Добавляет точку в схему точек
        public Int32 AddPoint(XYZ xyz)
        {
            // Passes the XYZ coordinates through unchanged.
            Int32 num = AddPoint(xyz.X, xyz.Y, xyz.Z);
            GC.KeepAlive(this);
            return num;
        }

        // Добавляет точку в схему точек
        public Int32 AddPoint(
            Double x,
            Double y,
            Double z)
        {
            Point item = Point.Create(x, y, z);
            item.Parent = points_;

            // Поиск вхождения
            foreach (var i in points_.Items)
            {
                // Points within 0.001 on every axis count as one point. (1.0, 2.0, 3.0) and
                // (1.0004, 2.0, 3.0) get the same number, but a difference of 0.001 or more on any
                // axis gives a new point.
                if (Math.Abs(item.X - i.Value.X) < 0.001 && Math.Abs(item.Y - i.Value.Y) < 0.001 && Math.Abs(item.Z - i.Value.Z) < 0.001)
                {
                    Int32 result = i.Value.Number;
                    GC.KeepAlive(this);
                    return result;
                }
            }

            item.Number = points_.Items.Count + 1;
            points_.Items.Add(item.Number, item);

            Int32 outVal = item.Number;
            GC.KeepAlive(this);
            return outVal;
        }

        // Добавляет тип контура в схему типов контура
        public Int32 AddOutlineType(
            Double elevation,
            Double wallHeight,
            Double height)
        {
            OutlineTypeItem item = OutlineTypeItem.Create();
            item.Elevation = elevation;
            item.WallHeight = wallHeight;
            item.Height = height;
            item.Parent = outlineTypes_;

            // Поиск вхождения
            foreach (var i in outlineTypes_.Items)
            {
                if (item == i.Value)
                {
                    Int32 result = i.Value.Number;
                    GC.KeepAlive(this);
                    return result;
                }
            }

            item.Number = outlineTypes_.Items.Count + 1;
            outlineTypes_.Items.Add(item.Number, item);

            Int32 outVal = item.Number;
            GC.KeepAlive(this);
            return outVal;
        }

        // Добавляет тип объемов в схему типов объемов
        public Int32 AddVolumeType(VolumeSymbol type, List<Double> @params)
        {
            VolumeType item = VolumeType.Create();
            item.Type = type;
            item.Params = @params;
            item.Parent = volumeTypes_;

            // Поиск вхождения
            foreach (var i in volumeTypes_.Items)
            {
                // Compares Type and then Params element by element in order. {0, 1, 3, 1} matches
                // {0, 1, 3, 1} but not {1, 0, 3, 1}.
                if (item.Type == i.Value.Type && item.Params.SequenceEqual(i.Value.Params))
                {
                    Int32 result = i.Value.Number;
                    GC.KeepAlive(this);
                    return result;
                }
            }

            item.Number = volumeTypes_.Items.Count + 1;
            volumeTypes_.Items.Add(item.Number, item);

            Int32 outVal = item.Number;
            GC.KeepAlive(this);
            return outVal;
        }

        // Добавляет тип ограждения в схему типов ограждений
        public Int32 AddBorderType(BorderSymbol type,
            Double elevation,
            Double height,
            Double thickness,
            List<Double> @params)
        {
            BorderType item = BorderType.Create();
            item.Type = type;
            item.Elevation = elevation;
            item.Height = height;
            item.Thickness = thickness;
            item.Params = @params;
            item.Parent = borderTypes_;
            // Поиск вхождения
            foreach (var i in borderTypes_.Items)
            {
                if (item == i.Value)
                {
                    Int32 result = i.Value.Number;
                    GC.KeepAlive(this);
                    return result;
                }

            }

            item.Number = borderTypes_.Items.Count + 1;

            borderTypes_.Items.Add(item.Number, item);

            Int32 outVal = item.Number;
            GC.KeepAlive(this);
            return outVal;
        }

        // Добавляет тип стен в схему типов стен
        public Int32 AddWallType(
            WallSymbol type,
            Double elevation,
            Double height,
            List<Double> @params)
        {
            WallType item = WallType.Create();
            item.Type = type;
            item.Elevation = elevation;
            item.Height = height;
            item.Params = @params;
            item.Parent = wallTypes_;

            // Поиск вхождения
            foreach (var i in wallTypes_.Items)
            {
                if (item == i.Value)
                {
                    Int32 result = i.Value.Number;
                    GC.KeepAlive(this);
                    return result;
                }
            }

            item.Number = wallTypes_.Items.Count + 1;
            wallTypes_.Items.Add(item.Number, item);

            Int32 outVal = item.Number;
            GC.KeepAlive(this);
            return outVal;
        }

        // Добавляет тип помещения в схему типов помещений 
        public Int32 AddCompType(
            Int32 style,
            Int32 outlineType,
            Int32 borderType,
            Int32 wallType,
            Int32 floorSlabType,
            Int32 ceilingSlabType,
            Int32 volumeType)
        {
            // The arguments are numbers returned by the other Add methods. CreateCompType passes 0
            // for the floor and ceiling slab types.
            CompType item = CompType.Create(style, outlineType, borderType, wallType, floorSlabType, ceilingSlabType, volumeType);
            item.Parent = compTypes_;

            // Поиск вхождения
            foreach (var i in compTypes_.Items)
            {
                if (item == i.Value)
                {
                    Int32 result = i.Value.Number;
                    GC.KeepAlive(this);
                    return result;
                }
            }

            item.Number = compTypes_.Items.Count + 1;
            compTypes_.Items.Add(item.Number, item);

            Int32 outVal = item.Number;
            GC.KeepAlive(this);
            return outVal;
        }

        // Добавляет тип прохода/проема в схему типов проходов/проемов
        public Int32 AddPassType(
            Int32 style,
            PassTypeSymbol type,
            Double height,
            Double borderWidth,
            Double width,
            Int32 deck = 0)
        {
            PassType item = PassType.Create();
            item.Style = style;
            item.Type = type;
            item.Height = height;
            item.BorderWidth = borderWidth;
            item.Width = width;
            // Deck is 0 when the caller omits it, and it takes part in the comparison below like
            // the other fields.
            item.Deck = deck;
            item.Parent = passTypes_;

            // Поиск вхождения
            foreach (var i in passTypes_.Items)
            {
                if (item == i.Value)
                {
                    Int32 result = i.Value.Number;
                    GC.KeepAlive(this);
                    return result;
                }
            }

            item.Number = passTypes_.Items.Count + 1;
            passTypes_.Items.Add(item.Number, item);

            Int32 outVal = item.Number;
            GC.KeepAlive(this);
            return outVal;
        }

        //Добавляет тип лестничной площадки в схему типа лестниц
        public Int32 AddLandingStairType(
            Int32 style,
            Int32 borderType)
        {
            StairType item = StairType.Create();
            item.Style = style;
            // The type is always STS_LANDING, and the number comes from the same stairTypes_
            // sequence that run types use.
            item.Type = StairTypeSymbol.STS_LANDING;
            item.BorderType = borderType;
            item.Parent = stairTypes_;

            // Поиск вхождения
            foreach (var i in stairTypes_.Items)
            {
                if (item == i.Value)
                {
                    Int32 result = i.Value.Number;
                    GC.KeepAlive(this);
                    return result;
                }
            }

            item.Number = stairTypes_.Items.Count + 1;
            stairTypes_.Items.Add(item.Number, item);

            Int32 outVal = item.Number;
            GC.KeepAlive(this);
            return outVal;
        }

        //Добавляет тип лестничного марша в схему типа лестниц
        public Int32 AddRunStairType(Int32 style,
            Int32 borderType,
            StairRunParamsType type,
            Double param)
        {
            StairType item;
            // Only SRPT_RISER_SIZE selects a riser-size run; every other value of type creates a
            // tread-size run.
            if (type == StairRunParamsType.SRPT_RISER_SIZE)
                item = StairType.CreateRunWithRiserSize(style, borderType, param);
            else
                item = StairType.CreateRunWithTreadSize(style, borderType, param);
            item.Parent = stairTypes_;

            // Поиск вхождения
            foreach (var i in stairTypes_.Items)
            {
                if (item == i.Value)
                {
                    Int32 result = i.Value.Number;
                    GC.KeepAlive(this);
                    return result;
                }
            }

            item.Number = stairTypes_.Items.Count + 1;
            stairTypes_.Items.Add(item.Number, item);

            Int32 outVal = item.Number;
            GC.KeepAlive(this);
            return outVal;
        }

        // Добавляет тип компонента воздуховода в схему типов компонентов воздуховодов
        public Int32 AddVentType(
            Int32 style,
            VentHoleType holeType,
            VentGeometryType geometryType,
            Int32 deckNum,
            List<Double> @params)
        {
            VentTypeItem item = VentTypeItem.Create(style, holeType, geometryType, deckNum);
            item.Parent = ventTypes_;
            // Params are appended before the search, so the item being compared is already
            // complete.
            item.Params.AddRange(@params);
            // Поиск вхождения
            foreach (var i in ventTypes_.Items)
            {
                if (item == i.Value)
                {
                    Int32 result = i.Value.Number;
                    GC.KeepAlive(this);
                    return result;
                }
            }

            item.Number = ventTypes_.Items.Count + 1;
            ventTypes_.Items.Add(item.Number, item);

            Int32 outVal = item.Number;
            GC.KeepAlive(this);
            return outVal;
        }

        //Добавляет связь в схему связей
        public Int32 AddLink(
            IObjectBase @object, 
            Int32 id)
        {
            LinkObjectType ot = LinkObjectType.LOT_UNKNOWN;
            // The first matching check wins, in the order comp, pass, vertical vent, horizontal
            // vent, stair, railing; anything else stays LOT_UNKNOWN.
            if (Utils.Common.IsInstance(@object, typeof(Comp)))
                ot = LinkObjectType.LOT_COMP;
            else if (Utils.Common.IsInstance(@object, typeof(Pass)))
                ot = LinkObjectType.LOT_PASS;
            else if (Utils.Common.IsInstance(@object, typeof(VentVItem)))
                ot = LinkObjectType.LOT_VENTV;
            else if (Utils.Common.IsInstance(@object, typeof(VentHItem)))
                ot = LinkObjectType.LOT_VENTH;
            else if (Utils.Common.IsInstance(@object, typeof(Stair)))
                ot = LinkObjectType.LOT_STAIR;
            else if (Utils.Common.IsInstance(@object, typeof(Railing)))
                ot = LinkObjectType.LOT_RAILING;

            // There is no search here: each call appends a new link, even for the same object and
            // id.
            Link item = Link.Create();
            item.Parent = links_;
            item.Type = ot;
            item.Number = links_.Items.Count + 1;
            // @object must not be null, since its Number is read.
            item.ObjectNum = @object.Number;
            item.ObjectId = id;
            links_.Items.Add(item.Number, item);

            Int32 outVal = item.Number;
            GC.KeepAlive(this);
            return outVal;
        }

        //Добавляет точку выборки в схему выборки
        public Int32 AddPunkt(
            IObjectBase @object,
            PunktType type,
            PunktAxisDirection axisDirection,
            PunktOriginType originType,
            Double x,
            Double y,
            List<Double> @params)
        {
            PunktItem item = PunktItem.Create();
            item.Parent = punkt_;
            item.Type = type;
            // A null object is allowed and is recorded as LOT_UNKNOWN with object number 0.
            item.ObjectType = (@object == null) ? LinkObjectType.LOT_UNKNOWN : @object.GetLinkObjectType();
            item.ObjectNum = (@object == null) ? 0 : @object.Number;
            item.AxisDirection = axisDirection;
            item.OriginType = originType;
            item.X = x;
            item.Y = y;

            // Поиск вхождения
            foreach (var i in punkt_.Items)
            {
                // Matching uses Equals rather than ==.
                if (i.Value.Equals(item))
                {
                    Int32 result = i.Value.Number;
                    GC.KeepAlive(this);
                    return result;
                }
            }

            item.Number = punkt_.Items.Count + 1;
            punkt_.Items.Add(item.Number, item);

            Int32 outVal = item.Number;
            GC.KeepAlive(this);
            return outVal;
        }

        //Добавляет исходные данные нагрузочной комбинации
        public Int32 AddCompToLCase(
            Int32 number,
            Int32 type,
            Int32 compNum)
        {
            LCaseDataItem lcaseData = null;
            // The scan never stops early, so when several entries share the type, the last one in
            // key order is used.
            SortedDictionary<int, LCaseDataItem>.Enumerator en = lCaseData_.Items.GetEnumerator();
            if (en.MoveNext())
                do
                {
                    KeyValuePair<int, LCaseDataItem> i = en.Current;
                    if (i.Value.Type == type)
                        lcaseData = i.Value;
                }
                while (en.MoveNext());

            if (lcaseData == null)
            {
                // If no entry has this type, a new one is made under Count + 1.
                lcaseData = LCaseDataItem.Create();
                lcaseData.Parent = lCaseData_;
                lcaseData.Number = lCaseData_.Items.Count + 1;
                lcaseData.Type = type;
                int num = lcaseData.Number;
                lCaseData_.Items.Add(num, lcaseData);
            }

            // Cases and CompNums stay free of duplicates, so repeating a call changes nothing.
            if (!lcaseData.Cases.Contains(number))
                lcaseData.Cases.Add(number);

            if (!lcaseData.CompNums.Contains(compNum))
                lcaseData.CompNums.Add(compNum);

            // Also makes sure the combination number exists in lCase_.
            AddLCase(number);

            int num1 = lcaseData.Number;
            GC.KeepAlive(this);
            // Returns the data entry's number, not the combination number. For example, with type
            // 2 stored as entry 1, the call (5, 2, 10) adds 5 and 10 to entry 1, registers
            // combination 5 and returns 1.
            return num1;
        }

        // Добавляет модель горения в схему горения
        public Int32 AddBurn(LinkObjectType objectType,
            Int32 objectNum,
            Double time,
            Double x,
            Double y,
            BurningType type,
            List<Double> @params)
        {
            BCaseItem item = BCaseItem.Create();
            item.Parent = bCase_;
            // Number is set before the search and again after it, where it gets the same Count +
            // 1.
            item.Number = bCase_.Items.Count + 1;
            item.ObjectType = objectType;
            item.ObjectNum = objectNum;
            item.Time = time;
            item.X = x;
            item.Y = y;
            item.Type =  type;
            item.Params = @params;

            // Поиск вхождения
            foreach (var i in bCase_.Items)
            {
                if (item == i.Value)
                {
                    Int32 result = i.Value.Number;
                    GC.KeepAlive(this);
                    return result;
                }
            }

            item.Number = bCase_.Items.Count + 1;
            bCase_.Items.Add(item.Number, item);

            Int32 outVal = item.Number;
            GC.KeepAlive(this);
            return outVal;
        }

        //Добавляет проем в схему проемов
        public Int32 AddWayout(
            Int32 passNum)
        {
            Wayout item = Wayout.Create();
            item.Parent = wayouts_;
            item.Pass = passNum;

            // Поиск вхождения
            foreach (var i in wayouts_.Items)
            {
                // Entries are matched on Pass alone, so one passage yields one way-out number.
                if (item.Pass == i.Value.Pass)
                {
                    Int32 result = i.Value.Number;
                    GC.KeepAlive(this);
                    return result;
                }
            }

            item.Number = wayouts_.Items.Count + 1;
            wayouts_.Items.Add(item.Number, item);

            Int32 outVal = item.Number;
            GC.KeepAlive(this);
            return outVal;
        }

        // Добавляет номер нагрузочной комбинации в схему нагрузочных комбинаций
        public Int32 AddLCase(
            Int32 num)
        {
            // The search looks at stored Number values. A new entry is keyed by num itself, and
            // num is returned in both cases.
            foreach (var i in lCase_.Items)
                if (i.Value.Number == num)
                {
                    GC.KeepAlive(this);
                    return num;
                }

            LCaseItem item = LCaseItem.Create();
            item.Parent = lCase_;
            item.Number = num;
            lCase_.Items.Add(item.Number, item);

            GC.KeepAlive(this);
            return num;
        }

        public Int32 AddBurnToFireCase(
            Int32 lcaseNum,
            Int32 burnNum)
        {
            // Returns 1 when a fire case has this number, adding burnNum to it only once. Returns
            // 0 when none has it, and no fire case is created.
            FireCaseItem item = null;
            foreach (var i in fireCase_.Items)
                if (i.Value.Number == lcaseNum)
                {
                    item = i.Value;
                    if (item != null)
                        if (!item.BurnNums.Contains(burnNum))
                            item.BurnNums.Add(burnNum);

                    GC.KeepAlive(this);
                    return 1;
                }

            return 0;
        }

        // Добавляет тип помещения в схему типов помещений (новый интерфейс)
        public Int32 CreateCompType(
            Int32 sviewNum,
            Double roomElevation,
            Double roomHeight,
            BorderSymbol borderSymbol,
            WallSymbol wallSymbol,
            VolumeSymbol volumeSymbol)
        {
            // The component types are always built with VS_COEF, BS_WALL and WS_CUSTOM_WALL.
            // Because each helper reuses matching entries, repeated calls with the same elevation
            // and height return the same numbers.
            List<Double> volumeParams = new List<double> { 0, 1, roomHeight, 1 };
            Int32 volump = AddVolumeType(VolumeSymbol.VS_COEF, volumeParams);
            // roomHeight is given both as the wall height and as the height.
            Int32 contourp = AddOutlineType(roomElevation, roomHeight, roomHeight);
            // The border is created with thickness 0 and no parameters.
            Int32 borderp = AddBorderType(BorderSymbol.BS_WALL, roomElevation, roomHeight, 0, new List<Double>());
            Int32 wallp = AddWallType(WallSymbol.WS_CUSTOM_WALL, roomElevation, roomHeight, new List<Double>());

            return AddCompType(sviewNum, contourp, borderp, wallp, 0, 0, volump);
        }

        // С учетом порядка точек
        public Int32 GetPassNumByContour(IList<Int32> contourList)
        {
            foreach (var i in passes_.Items)
            {
                // Duplicate point numbers collapse, so {1, 2, 3} matches {1, 2, 3, 3}.
                // SequenceEqual then compares the two sets element by element in their enumeration
                // order. The first match in ascending key order is returned, and 0 means no
                // passage matched.
                HashSet<Int32> s1 = new HashSet<Int32>(i.Value.Contour);
                HashSet<Int32> s2 = new HashSet<Int32>(contourList);
                if (s1.SequenceEqual(s2))
                {
                    Int32 val = i.Key;
                    GC.KeepAlive(this);
                    return val;
                }
            }
            GC.KeepAlive(this);
            return 0;
        }
    }
}
