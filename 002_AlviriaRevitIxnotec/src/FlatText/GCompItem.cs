/*
 * Describes one sub-zone of a room as lists of indices into the parent model's point table: an
 * outer contour, hole loops for the floor and ceiling, and a triangle or face mesh for each.
 * CreateGeometry fills these from a Revit spatial-element solid and also registers horizontal vent
 * openings on the model. InitGeometry reads them back from an existing analytical room and its
 * ceiling. AsString and Parse store the same data as one space-separated line with negative marker
 * tokens. ToRevitObject turns the indices back into analytical room, ceiling and shell objects.
 * The geometry and Revit methods resolve every index through the parent IxnotecModel, so Parent
 * must be set before they are called.
 */
using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;
using Alviria.Revit.Analysis;
using Alviria.Revit.Utils;
using System;
using System.Collections.Generic;

namespace Alviria.Revit.Ixnotec.FlatText
{
    /// <summary>
    /// Item, представляющий подзону
    /// </summary>
    public class GCompItem : IObjectBase
    {

        // Фрагмент основного контура помещения для построени пола
        // или потолка
        private Boolean hasFloor;
        /// <summary>
        /// Both flags start true. Parse resets them to true and then clears one only when it meets
        /// the -11 or -21 marker.
        /// </summary>
        private Boolean hasCeiling;
        /// <summary>
        /// Each entry is a key into the parent model's Points.Items. The loop is kept open:
        /// ToRevitObject adds the closing edge from the last index back to the first.
        /// </summary>
        private List<Int32> contour;

        // Вырезы пола (помещения)
        private List<List<Int32>> floorHoles;

        // Вырезы потолка (помещения)
        private List<List<Int32>> ceilingHoles;
        /// <summary>
        /// Triangles from Face.Triangulate, or polygons loaded elsewhere. AsString writes them
        /// after the hole markers. Parse skips their tokens and leaves these meshes as they are.
        /// </summary>
        private Mesh floorPolygons;
        private Mesh ceilingPolygons;

        /// <summary>
        /// Protected, so callers go through the static Create overloads. Every collection starts
        /// empty rather than null, which lets AsString and the geometry methods append without null
        /// checks.
        /// </summary>
        protected GCompItem() : base()
        {
            this.hasFloor = true;
            this.hasCeiling = true;
            this.contour = new List<Int32>();
            this.floorHoles = new List<List<Int32>>();
            this.ceilingHoles = new List<List<Int32>>();
            this.floorPolygons = new Mesh();
            this.ceilingPolygons = new Mesh();
        }

        /// <summary>
        /// Ищем наиболее удалённую пару точек, принадлежащих этой подзоне,
        /// возвращаем индексы
        /// </summary>
        /// <returns>Пара индексов</returns>
        public Tuple<Int32, Int32> getMidLinePointNums()
        {
            // Compares every ordered pair of distinct contour indices, so the cost grows with the
            // square of the contour length. For points 1(0,0), 2(3,0) and 3(0,4), the distances
            // are 3, 4 and 5, and the result is (2,3).
            Int32 nP1;
            Int32 nP2;
            Double tMaxLen;
            IxnotecModel pm;
            // This is an exact type match, so a parent derived from IxnotecModel fails here and
            // the method returns null.
            if (this.Parent.GetType() == typeof(IxnotecModel))
            {
                pm = (IxnotecModel)this.Parent;
                // Starting at Double.MinValue means the first distinct pair always becomes the
                // current best, even when its distance is zero.
                tMaxLen = Double.MinValue;
                nP1 = -1;
                nP2 = -1;
                foreach (Int32 nP1t in this.contour)
                {
                    XYZ ptP1 = pm.Points.Items[nP1t].ToRevitObject();
                    foreach (Int32 nP2t in this.contour)
                    {
                        // Only the indices are compared. Two different indices at the same
                        // location still count, and give a distance of 0.
                        if (nP1t != nP2t)
                        {
                            XYZ ptP2 = pm.Points.Items[nP2t].ToRevitObject();
                            Double dValTemp = ptP1.DistanceTo(ptP2);
                            // The comparison is strict, so among equal distances the first pair
                            // found is kept. Because (a,b) is met before (b,a), nP1 is whichever
                            // of the two comes earlier in the contour.
                            if (dValTemp > tMaxLen)
                            {
                                tMaxLen = dValTemp;
                                nP1 = nP1t;
                                nP2 = nP2t;
                            }
                        }
                    }
                }
                // Returns null when fewer than two distinct indices were found, so both stay -1.
                // It also returns null when either chosen index is 0.
                if (nP1 > 0 && nP2 > 0)
                {
                    return Tuple.Create(nP1, nP2);
                }
            }
            return null;
        }

        /// <summary>
        /// Создаём элементы аналитической модели помещения
        /// </summary>
        /// <param name="owner">Аналитическая модель</param>
        public virtual DirectShape ToRevitObject(FireAnalyticalModel owner)
        {

            // Returns null on every path. Its results are the room, ceiling and shell objects
            // created through owner and stored by their UpdateEntity calls.
            FireAnalyticalModelRoom analyticalModelRoom = null;
            IxnotecModel pm;
            if (Common.IsInstance(this.Parent, typeof(IxnotecModel)))
            {
                pm = (IxnotecModel)this.Parent;
                // The sub-zone number must also be a key in the model's Comps. Through Comp, then
                // CompType, that key leads to the BorderType whose Height sets the room height.
                if (!pm.Comps.Items.ContainsKey(this.Number))
                    return null;
                // An empty contour creates nothing. An unknown CompType or BorderType key throws
                // from the dictionary lookup.
                if (this.contour.Count > 0)
                {
                    Comp dComp = pm.Comps.Items[this.Number];
                    CompType dCompType = pm.CompTypes.Items[dComp.CompType];
                    // Height is converted from meters to Revit internal units at each use. The
                    // floor, the ceiling offset and every wall share the same value.
                    BorderType dBorderType = pm.BorderTypes.Items[dCompType.BorderType];

                    // Получаем список точек в текущей системе координат
                    List<XYZ> floorContourPoints = new List<XYZ>();

                    // Each index becomes a point through ToRevitObject on the model's point entry.
                    // The floor outline keeps each point's own Z, so the floor is not flattened.
                    foreach (Int32 pointNum in this.contour)
                    {
                        floorContourPoints.Add(pm.Points.Items[pointNum].ToRevitObject());
                    }
                    Double dZ = floorContourPoints[0].Z;
                    // Теперь определим контуры помещения
                    analyticalModelRoom = null;
                    // The room object exists only when the floor is enabled. Without it, the
                    // ceiling and shell below are still created but are not linked to any room.
                    if (this.hasFloor)
                    {
                        // Контур пола
                        List<IList<XYZ>> contourOut = new List<IList<XYZ>>();
                        // The outer contour goes first and each floor hole follows as a further
                        // loop, so index 0 of contourOut is the boundary.
                        contourOut.Add(floorContourPoints);

                        // Вырезы пола
                        List<XYZ> holeFloorContourOut;
                        foreach (List<Int32> holeFloorContour in this.floorHoles)
                        {
                            holeFloorContourOut = new List<XYZ>();
                            foreach (Int32 pointNum in holeFloorContour)
                            {
                                holeFloorContourOut.Add(pm.Points.Items[pointNum].ToRevitObject());
                            }
                            contourOut.Add(holeFloorContourOut);
                        }
                        analyticalModelRoom = new FireAnalyticalModelRoom(contourOut, UnitConverter.ToInternalFromMeters(dBorderType.Height), owner);
                        analyticalModelRoom.UpdateEntity();
                    }

                    if (this.hasCeiling)
                    {
                        List<IList<XYZ>> ceilingContourOut = new List<IList<XYZ>>();
                        List<XYZ> cellingContourOut = new List<XYZ>();
                        foreach (XYZ point in floorContourPoints)
                        {
                            // The ceiling outline is the floor contour raised by the border
                            // height. For a point at Z 0 and a Height of 3 m, the ceiling point
                            // sits 3 m higher in internal units.
                            XYZ newPoint = point.Add(XYZ.BasisZ * UnitConverter.ToInternalFromMeters(dBorderType.Height));
                            cellingContourOut.Add(newPoint);
                        }
                        ceilingContourOut.Add(cellingContourOut);
                        List<XYZ> holeCeilingContourOut;

                        // Ceiling holes come from their own point indices, not from the floor
                        // holes. They are raised by the same height so they lie in the ceiling
                        // plane.
                        foreach (List<Int32> holeCeilingContour in this.ceilingHoles)
                        {
                            holeCeilingContourOut = new List<XYZ>();
                            foreach (Int32 pointNum in holeCeilingContour)
                            {
                                XYZ newPoint = pm.Points.Items[pointNum].ToRevitObject() + XYZ.BasisZ * UnitConverter.ToInternalFromMeters(dBorderType.Height);
                                holeCeilingContourOut.Add(newPoint);
                            }
                            ceilingContourOut.Add(holeCeilingContourOut);
                        }
                        var analyticalRoomCeiling = new FireAnalyticalModelRoomCeiling(ceilingContourOut, owner);
                        // The link runs both ways: the ceiling stores the room id and the room
                        // stores the ceiling id. Both calls come before UpdateEntity on the
                        // ceiling.
                        if (analyticalModelRoom != null)
                        {
                            analyticalRoomCeiling.SetAnalyticalRoomId(analyticalModelRoom.Id);
                            analyticalModelRoom.SetCeilingId(analyticalRoomCeiling.Id);
                        }
                        analyticalRoomCeiling.UpdateEntity();
                    }

                // Builds one wall per contour edge, each paired with the same height. For contour
                // [3,7,9], the edges are 3→7, 7→9 and the closing 9→3.
                List<Tuple<double, Line>> walls = new List<Tuple<double, Line>>();
                for (int i = 0; i < contour.Count; i++)
                {
                    var currentPoint = contour[i];
                    // The last index wraps to contour[0], which closes the loop without a repeated
                    // point in the stored list.
                    int nextPointIndex = (i < contour.Count - 1) ? contour[i + 1] : contour[0];
                    var nextPoint = pm.Points.Items[nextPointIndex].ToRevitObject();
                    var curve = Line.CreateBound(pm.Points.Items[currentPoint].ToRevitObject(), nextPoint);
                        var heigth = UnitConverter.ToInternalFromMeters(dBorderType.Height);
                        walls.Add(Tuple.Create(heigth, curve));
                }

                // The shell is created even when the floor is disabled. Only its link to a room
                // depends on analyticalModelRoom existing.
                var analyticalRoom = new FireAnalyticalModelRoomShell(walls, owner);
                    if (analyticalModelRoom != null)
                    {
                        analyticalRoom.SetAnalyticalRoomId(analyticalModelRoom.Id);
                        analyticalModelRoom.SetShellId(analyticalRoom.Id);
                    }
                    analyticalRoom.UpdateEntity();
                    // UpdateEntity runs on the room a second time, after SetCeilingId and
                    // SetShellId have been called on it.
                    if (analyticalModelRoom != null)
                    {
                        analyticalModelRoom.UpdateEntity();
                    }
                }

            }
            return null;
        }

        #region Данные

        /// <summary>
        /// Объявляем об имеющихся этажах и потолках
        /// </summary>
        public Boolean HasFloor
        {
            get
            {
                return this.hasFloor;
            }
            set
            {
                // False makes AsString write -11 in place of floor holes and polygons, and makes
                // ToRevitObject skip the room object.
                this.hasFloor = value;
            }
        }

        /// <summary>
        /// Объявляем об имеющихся этажах и потолках
        /// </summary>
        public Boolean HasCeiling
        {
            get
            {
                return this.hasCeiling;
            }
            set
            {
                // False makes AsString write -21 in place of ceiling holes and polygons, and makes
                // ToRevitObject skip the ceiling object.
                this.hasCeiling = value;
            }
        }

        /// <summary>
        /// Фрагмент основного контура помещения для построени пола
        /// </summary>
        public List<Int32> Contour
        {
            get
            {
                return this.contour;
            }
            set
            {
                // Replaces the list reference itself. The indices must stay valid keys of the
                // parent model's Points, since every geometry method reads points through them.
                this.contour = value;
            }
        }

        /// <summary>
        /// Вырезы пола (помещения)
        /// </summary>
        public List<List<Int32>> FloorHoles
        {
            get
            {
                return this.floorHoles;
            }
            set
            {
                // Each inner list is one closed hole loop. AsString separates the loops with a 0
                // token, so no hole may hold a 0 index and still parse back intact.
                this.floorHoles = value;
            }
        }

        /// <summary>
        /// Вырезы потолка (помещения)
        /// </summary>
        public List<List<Int32>> CeilingHoles
        {
            get
            {
                return this.ceilingHoles;
            }
            set
            {
                // Serialized after the -20 marker, with loops split by 0 tokens like the floor
                // holes. ToRevitObject raises these points to the ceiling height.
                this.ceilingHoles = value;
            }
        }

        /// <summary>
        /// Полигоны пола
        /// </summary>
        public Mesh FloorPolygons
        {
            get
            {
                return this.floorPolygons;
            }
            set
            {
                // AsString writes these only when HasFloor is true and the list holds polygons.
                // The mesh Type picks the -15 or -16 marker.
                this.floorPolygons = value;
            }
        }

        /// <summary>
        /// Полигоны потолка
        /// </summary>
        public Mesh CeilingPolygons
        {
            get
            {
                return this.ceilingPolygons;
            }
            set
            {
                // AsString writes these only when HasCeiling is true and the list holds polygons.
                // The mesh Type picks the -25 or -26 marker.
                this.ceilingPolygons = value;
            }
        }

        #endregion

        #region Функции - конверсии в строки

        /// <summary>
        /// Выполняем преобразование в строку с заменой междустрочных разделителей
        /// </summary>
        /// <returns>Строка имени</returns>
        public override String AsString()
        {
            String _result = null;

            // Builds the number, then the contour indices, each followed by a space. For Number 5,
            // contour [1,2,3], floor holes [[4,5,6],[7,8,9]], no polygons and no ceiling, the
            // result is "5 1 2 3 -10 4 5 6 0 7 8 9 -21" plus the name comment.
            _result = String.Format("{0} ", this.Number);

            foreach (Int32 pointNum in this.contour)
            {
                _result += String.Format("{0} ", pointNum);
            }


            if (this.hasFloor)
            {
                // The -10 marker is written only when at least one floor hole exists. A floor with
                // no holes and no polygons adds nothing after the contour.
                if (this.floorHoles.Count > 0)
                {
                    _result += "-10 ";
                    for (Int32 nHole = 0; nHole < this.floorHoles.Count; nHole++)
                    {
                        foreach (Int32 pointNum in this.floorHoles[nHole])
                        {
                            _result += String.Format("{0} ", pointNum);
                        }
                        // The 0 goes only between holes, never after the last one, because Parse
                        // closes the final hole at the next marker or at the end of input.
                        if (nHole != this.floorHoles.Count - 1)
                        {
                            _result += "0 ";
                        }
                    }
                }

                if (this.floorPolygons.Polygons.Count > 0)
                {
                    // A mesh type other than the two handled here writes no marker and no
                    // polygons.
                    switch (this.floorPolygons.Type)
                    {
                        case MeshType.IndexedFaceSet:
                            _result += "-15 ";
                            // IndexedFaceSet polygons are written back to back with no separator.
                            // TriangleMesh polygons below are separated by 0 tokens.
                            foreach (Polygon polygon in this.floorPolygons.Polygons)
                            {
                                _result += polygon.AsString();
                            }
                            break;
                        case MeshType.TriangleMesh:
                            _result += "-16 ";
                            for (Int32 npol = 0; npol < this.floorPolygons.Polygons.Count; npol++)
                            {
                                _result += this.floorPolygons.Polygons[npol].AsString();
                                if (npol != this.floorPolygons.Polygons.Count - 1)
                                {
                                    _result += "0 ";
                                }
                            }
                            break;
                    }
                }
            }
            else
            {
                _result += "-11 ";
            }
            // The ceiling section mirrors the floor one with markers 20 higher in magnitude: -20
            // for holes, -25 and -26 for meshes, -21 when there is no ceiling.
            if (this.hasCeiling)
            {
                if (this.ceilingHoles.Count > 0)
                {
                    _result += "-20 ";
                    for (Int32 nHole = 0; nHole < this.ceilingHoles.Count; nHole++)
                    {
                        foreach (Int32 pointNum in this.ceilingHoles[nHole])
                        {
                            _result += String.Format("{0} ", pointNum);
                        }
                        if (nHole != this.ceilingHoles.Count - 1)
                        {
                            _result += "0 ";
                        }
                    }
                }

                if (this.ceilingPolygons.Polygons.Count > 0)
                {
                    switch (this.ceilingPolygons.Type)
                    {
                        case MeshType.IndexedFaceSet:
                            _result += "-25 ";
                            foreach (Polygon polygon in this.ceilingPolygons.Polygons)
                            {
                                _result += polygon.AsString();
                            }
                            break;
                        case MeshType.TriangleMesh:
                            _result += "-26 ";
                            for (Int32 npol = 0; npol < this.ceilingPolygons.Polygons.Count; npol++)
                            {
                                _result += this.ceilingPolygons.Polygons[npol].AsString();
                                if (npol != this.ceilingPolygons.Polygons.Count - 1)
                                {
                                    _result += "0 ";
                                }
                            }
                            break;
                    }
                }
            }
            else
            {
                _result += "-21 ";
            }

            // The name comment is appended before Trim, and Trim removes the trailing space left
            // by the last token.
            AppendNameComment(ref _result);

            return _result.Trim();
        }

        /// <summary>
        /// Разбор входящей строки и наполнение свойств объекта
        /// </summary>
        /// <param name="input">Входящая строка</param>
        public override Boolean Parse(String input)
        {
            // Strips the name comment first, so only space- or tab-separated integer tokens remain
            // for the split.
            ParseNameComment(ref input);

            String[] result = input.Split(new String[] { " ", "\t" }, StringSplitOptions.RemoveEmptyEntries);
            // At least three tokens are required: the number plus two more. A sub-zone number
            // followed by a single index is rejected.
            if (result.Length <= 2)
                return false;

            try
            {

                Int32 nIndex = 0;
                this.Number = Int32.Parse(result[0]);
                nIndex = 1;
                // Resets the contour, the hole lists and both flags before reading, so a
                // successful parse fully replaces them. The floor and ceiling meshes are not
                // cleared.
                this.contour.Clear();
                this.floorHoles.Clear();
                this.ceilingHoles.Clear();
                this.hasFloor = true;
                this.hasCeiling = true;

                Int32 nFlag = -1;

                Int32 newHoleInd;
                // Reads contour indices until the first negative token, which becomes the section
                // marker. A 0 token here is kept as a contour index.
                while (nIndex < result.Length)
                {
                    newHoleInd = Int32.Parse(result[nIndex]);
                    nIndex = nIndex + 1;
                    if (newHoleInd < 0)
                    {
                        nFlag = newHoleInd;
                        break;
                    }
                    this.contour.Add(newHoleInd);
                }

                // Floor holes run until the next negative token. Each 0 closes the current hole,
                // and a non-empty hole left at the end is added as well.
                if (nFlag == -10)
                {
                    List<Int32> oneHole = new List<Int32>();
                    while (nIndex < result.Length)
                    {
                        newHoleInd = Int32.Parse(result[nIndex]);
                        nIndex = nIndex + 1;
                        if (newHoleInd == 0)
                        {
                            this.floorHoles.Add(oneHole);
                            oneHole = new List<Int32>();
                        }
                        else
                        {
                            if (newHoleInd < 0)
                            {
                                nFlag = newHoleInd;
                                break;
                            }
                            oneHole.Add(newHoleInd);
                        }
                    }
                    if (oneHole.Count > 0)
                    {
                        this.floorHoles.Add(oneHole);
                    }
                }

                if (nFlag == -11)
                {
                    this.hasFloor = false;
                }
                // After -11, -15 or -16, tokens are skipped up to the first value of -20 or below,
                // which passes over any floor polygon data without reading it.
                if (nFlag == -11 || nFlag == -15 || nFlag == -16)
                {
                    while (nIndex < result.Length)
                    {
                        newHoleInd = Int32.Parse(result[nIndex]);
                        nIndex = nIndex + 1;
                        // Only a value of -20 or below ends the skip. A -21 reached here therefore
                        // still clears the ceiling flag below.
                        if (newHoleInd <= -20)
                        {
                            nFlag = newHoleInd;
                            break;
                        }
                    }
                }

                // Ceiling holes parse like floor holes. A following -25 or -26 marker stops the
                // loop, and the rest of the line is ignored.
                if (nFlag == -20)
                {
                    List<Int32> oneHole = new List<Int32>();
                    while (nIndex < result.Length)
                    {
                        newHoleInd = Int32.Parse(result[nIndex]);
                        nIndex = nIndex + 1;
                        if (newHoleInd == 0)
                        {
                            this.ceilingHoles.Add(oneHole);
                            oneHole = new List<Int32>();
                        }
                        else
                        {
                            if (newHoleInd < 0)
                            {
                                nFlag = newHoleInd;
                                break;
                            }
                            oneHole.Add(newHoleInd);
                        }
                    }
                    if (oneHole.Count > 0)
                    {
                        this.ceilingHoles.Add(oneHole);
                    }
                }

                if (nFlag == -21)
                {
                    this.hasCeiling = false;
                }

                // Returns true even if the line ended right after the contour. A marker other than
                // those handled above is accepted without reading anything after it.
                return true;

            }
            catch (Exception)
            {
                // Any non-integer token lands here. Number and the cleared lists may already have
                // been partly overwritten.
                return false;
            }

        }

        #endregion

        #region Функции геометрии

        /// <summary>
        /// Делаем буфферную геометрию
        /// </summary>
        public virtual Boolean InitGeometry(AnalyticalModelElementBase aElement)
        {
            GCompScheldue gcs;
            IxnotecModel pm;
            Int32 indPoint;

            // Requires a two-level ownership chain: this item under a GCompScheldue, which sits
            // under the model whose points receive every added vertex.
            if (!Common.IsInstance(this.Parent, typeof(GCompScheldue)))
            {
                return false;
            }
            gcs = (GCompScheldue)this.Parent;
            if (!Common.IsInstance(gcs.Parent, typeof(IxnotecModel)))
            {
                return false;
            }
            pm = gcs.Parent;

            // Делаем пока два контура

            if ((aElement != null) && aElement.IsValid)
            {
                // aElement must be a FireAnalyticalModelRoom. The cast throws for any other
                // analytical element type.
                FireAnalyticalModelRoom analyticalModelRoom = (FireAnalyticalModelRoom)aElement;
                Options op = new Options();
                GeometryElement geometryElement = aElement.Representation.get_Geometry(op);

                if (geometryElement == null)
                {
                    return false;
                }
                // The lists are appended to and not cleared, so calling this twice adds the same
                // holes and triangles again. Only contour is replaced each time.
                List<Int32> oneHole;

                foreach (GeometryObject geomObj in geometryElement)
                {
                    if ((geomObj.GetType() != typeof(Solid)))
                        continue;
                    Solid solidZone = (Solid)geomObj;

                    foreach (Face f in solidZone.Faces)
                    {
                        // For every face, loop 0 becomes the contour and later loops become floor
                        // holes. With several faces, the contour ends up holding loop 0 of the
                        // last face processed.
                        IList<CurveLoop> curveLoops = f.GetEdgesAsCurveLoops();
                        for (Int32 indCurveLoop = 0; indCurveLoop < curveLoops.Count; indCurveLoop++)
                        {
                            CurveLoop curves = curveLoops[indCurveLoop];
                            oneHole = new List<Int32>();
                            foreach (Curve curve in curves)
                            {
                                foreach (XYZ pt in curve.Tessellate())
                                {
                                    indPoint = pm.AddPoint(pt);
                                    if (oneHole.Count > 0)
                                    {
                                        // Skips an index equal to the previous one, which removes
                                        // the shared endpoint where one tessellated curve ends and
                                        // the next begins.
                                        if (oneHole[oneHole.Count - 1] == indPoint)
                                            continue;
                                    }
                                    oneHole.Add(indPoint);
                                }
                                if (oneHole.Count > 1)
                                {
                                    // Checked after each curve. When the list ends where it
                                    // started, the closing repeat of the first index is dropped so
                                    // the loop stays open.
                                    if (oneHole[oneHole.Count - 1] == oneHole[0])
                                    {
                                        oneHole.RemoveAt(oneHole.Count - 1);
                                    }
                                }
                            }
                            if (indCurveLoop == 0)
                            {
                                this.contour = oneHole;
                            }
                            else
                            {
                                this.floorHoles.Add(oneHole);
                            }
                        }

                        // Every face of the room solid is triangulated into the floor mesh, and
                        // each triangle's vertices are added to the model's points.
                        Autodesk.Revit.DB.Mesh faceMesh = f.Triangulate();
                        for (int i = 0; i < faceMesh.NumTriangles; i++)
                        {
                            MeshTriangle meshTriangle = faceMesh.get_Triangle(i);
                            Polygon newPoly = new Polygon();
                            newPoly.AddVertex(pm.AddPoint(meshTriangle.get_Vertex(0)));
                            newPoly.AddVertex(pm.AddPoint(meshTriangle.get_Vertex(1)));
                            newPoly.AddVertex(pm.AddPoint(meshTriangle.get_Vertex(2)));
                            this.floorPolygons.AddPolygon(newPoly);
                        }
                    }
                }

                // Аналитическая модель
                if (Common.IsInstance(pm.Parent, typeof(FireAnalyticalModel)))
                {
                    FireAnalyticalModel cm = (FireAnalyticalModel)pm.Parent;
                    // The ceiling is found through the id stored on the room, so it can only be
                    // read back when ToRevitObject created it together with a room.
                    AnalyticalModelElementBase analyticalRoomCeiling = cm.GetElement(analyticalModelRoom.CeilingId);
                    if ((analyticalRoomCeiling != null) && analyticalRoomCeiling.IsValid)
                    {
                        GeometryElement geometryRoomCeiling = analyticalRoomCeiling.Representation.get_Geometry(op);

                        if (geometryRoomCeiling != null)
                        {
                            foreach (GeometryObject geomObj in geometryRoomCeiling)
                            {
                                if ((geomObj.GetType() != typeof(Solid)))
                                    continue;
                                Solid solidRoomCeiling = (Solid)geomObj;

                                foreach (Face f in solidRoomCeiling.Faces)
                                {
                                    IList<CurveLoop> curveLoops = f.GetEdgesAsCurveLoops();
                                    for (Int32 indCurveLoop = 0; indCurveLoop < curveLoops.Count; indCurveLoop++)
                                    {
                                        CurveLoop curves = curveLoops[indCurveLoop];
                                        oneHole = new List<Int32>();
                                        foreach (Curve curve in curves)
                                        {
                                            foreach (XYZ pt in curve.Tessellate())
                                            {
                                                // Ceiling outline points are flattened to the room's
                                                // Elevation before they are indexed, while the
                                                // triangle vertices below keep their original
                                                // height.
                                                XYZ newPoint = new XYZ(pt.X, pt.Y, analyticalModelRoom.Elevation);
                                                indPoint = pm.AddPoint(newPoint);
                                                if (oneHole.Count > 0)
                                                {
                                                    if (oneHole[oneHole.Count - 1] == indPoint)
                                                        continue;
                                                }
                                                oneHole.Add(indPoint);
                                            }
                                            if (oneHole.Count > 1)
                                            {
                                                if (oneHole[oneHole.Count - 1] == oneHole[0])
                                                {
                                                    oneHole.RemoveAt(oneHole.Count - 1);
                                                }
                                            }
                                        }
                                        // Loop 0 of each ceiling face is discarded. Only the inner
                                        // loops are kept as ceiling holes, because the contour
                                        // already comes from the room solid.
                                        if (indCurveLoop > 0)
                                        {
                                            this.ceilingHoles.Add(oneHole);
                                        }
                                    }

                                    Autodesk.Revit.DB.Mesh faceMesh = f.Triangulate();
                                    for (int i = 0; i < faceMesh.NumTriangles; i++)
                                    {
                                        MeshTriangle meshTriangle = faceMesh.get_Triangle(i);
                                        Polygon newPoly = new Polygon();
                                        newPoly.AddVertex(pm.AddPoint(meshTriangle.get_Vertex(0)));
                                        newPoly.AddVertex(pm.AddPoint(meshTriangle.get_Vertex(1)));
                                        newPoly.AddVertex(pm.AddPoint(meshTriangle.get_Vertex(2)));
                                        this.ceilingPolygons.AddPolygon(newPoly);
                                    }
                                }
                            }
                        }
                    }
                }

                // Succeeds only when the read-back contour holds at least three indices, enough
                // for a polygon.
                return this.contour.Count >= 3;


            }
            return false;
        }


        /// <summary>
        /// Делаем буфферную геометрию
        /// </summary>
        public virtual Boolean CreateGeometry(Document document, SpatialElementGeometryResults calculationResults)
        {
            GCompScheldue gcs;
            IxnotecModel pm;
            Int32 indPoint;

            if (!Common.IsInstance(this.Parent, typeof(GCompScheldue)))
            {
                return false;
            }
            gcs = (GCompScheldue)this.Parent;
            if (!Common.IsInstance(gcs.Parent, typeof(IxnotecModel)))
            {
                return false;
            }
            pm = gcs.Parent;

            // The solid is the spatial element's computed volume. Each of its faces is checked
            // against its boundary subfaces to find open areas in the floor and the slab above.
            Solid solidZone = calculationResults.GetGeometry();
            if (solidZone == null)
            {
                return false;
            }

            foreach (Face face in solidZone.Faces)
            {
                IList<SpatialElementBoundarySubface> boundaryFaceInfo = calculationResults.GetBoundaryFaceInfo(face);

                Double? floorHight = null;
                Solid vents = null;
                foreach (SpatialElementBoundarySubface aInfo in boundaryFaceInfo)
                {
                    // First pass, over bottom subfaces only: it records the highest floor-height
                    // parameter among Floor hosts and unions the covered areas.
                    if (aInfo.SubfaceType != SubfaceType.Bottom)
                    {
                        continue;
                    }

                    Face aFace = aInfo.GetSpatialElementFace();
                    Face aSubface = aInfo.GetSubface();

                    Element elementOwner = document.GetElement(aInfo.SpatialBoundaryElement.HostElementId);
                    if (elementOwner != null)
                    {
                        if (elementOwner.GetType() == typeof(Autodesk.Revit.DB.Floor))
                        {
                            Parameter aParameter = elementOwner.get_Parameter(BuiltInParameter.FLOOR_HEIGHTABOVELEVEL_PARAM);
                            if (aParameter != null)
                            {
                                if (!floorHight.HasValue)
                                {
                                    // Keeps the largest FLOOR_HEIGHTABOVELEVEL_PARAM value among
                                    // the bottom hosts. With hosts reading 0.5 and 1.2, floorHight
                                    // ends at 1.2 in internal units.
                                    floorHight = aParameter.AsDouble();
                                }
                                else if (floorHight.HasValue && floorHight.Value < aParameter.AsDouble())
                                {
                                    floorHight = aParameter.AsDouble();
                                }
                            }
                        }
                    }

                    XYZ aDir = XYZ.BasisZ;
                    // Each covered subface is extruded one internal unit upward. Their union is a
                    // thin solid showing the part of the face that a host element covers.
                    Solid subface = GeometryCreationUtilities.CreateExtrusionGeometry(aSubface.GetEdgesAsCurveLoops(), aDir, 1);
                    if (vents == null)
                    {
                        vents = subface;
                    }
                    else
                    {
                        vents = BooleanOperationsUtils.ExecuteBooleanOperation(vents, subface, BooleanOperationsType.Union);
                    }
                }


                if (vents != null)
                {
                    XYZ aDir1 = XYZ.BasisZ;
                    Solid subface = GeometryCreationUtilities.CreateExtrusionGeometry(face.GetEdgesAsCurveLoops(), aDir1, 1);
                    Solid vents2 = null;
                    try
                    {
                        // Subtracts the covered part from the extruded face. What remains are the
                        // uncovered areas, which become vent holes. A failed Boolean leaves vents2
                        // null, and the face is skipped.
                        vents2 = BooleanOperationsUtils.ExecuteBooleanOperation(subface,
                                                       vents,
                                                       BooleanOperationsType.Difference);
                    }
                    catch (Autodesk.Revit.Exceptions.InvalidOperationException)
                    {
                    }


                    if (vents2 != null)
                    {
                        foreach (Face ventFace in vents2.Faces)
                        {
                            // Keeps only the downward-facing faces of the remainder, which lie in
                            // the original face plane, and only loops counter-clockwise about -Z.
                            if (ventFace.ComputeNormal(UV.Zero).IsAlmostEqualTo(XYZ.BasisZ.Negate()))
                            {
                                foreach (CurveLoop curveLoop in ventFace.GetEdgesAsCurveLoops())
                                {
                                    if (curveLoop.IsCounterclockwise(XYZ.BasisZ.Negate()))
                                    {
                                        List<Int32> ventsBottomHole = new List<Int32>();
                                        foreach (Curve curve in curveLoop)
                                        {
                                            foreach (XYZ pt in curve.Tessellate())
                                            {
                                                indPoint = pm.AddPoint(pt);
                                                // Here any repeated index is skipped, not only
                                                // consecutive ones, so a point visited twice along
                                                // the loop appears once.
                                                if (!ventsBottomHole.Contains(indPoint))
                                                {
                                                    ventsBottomHole.Add(indPoint);
                                                }
                                            }
                                        }

                                        // The hole is recorded even when no Floor host gave a
                                        // height. The vent object itself is created only once that
                                        // height is known.
                                        this.ceilingHoles.Add(ventsBottomHole);
                                        if (!floorHight.HasValue)
                                        {
                                            continue;
                                        }

                                        List<Double> ventTypeParameters = new List<Double>();
                                        // The vent type stores the height in meters, while the top
                                        // contour below is offset by the raw internal-unit value.
                                        ventTypeParameters.Add(UnitConverter.Meters(floorHight.Value));
                                        Int32 ventTypeNumber = pm.AddVentType(0,
                                            VentHoleType.VHT_OPEN_FRAME,
                                            VentGeometryType.VGT_FLOOR_HOLE,
                                            0,
                                            ventTypeParameters);

                                        VentHItem newVent = VentHItem.Create();
                                        newVent.Parent = pm.VentsH;
                                        newVent.VentType = ventTypeNumber;
                                        newVent.BottomContour.AddRange(ventsBottomHole);

                                        foreach (Curve curve in curveLoop)
                                        {
                                            foreach (var pt in curve.Tessellate())
                                            {
                                                // The top contour is the same loop raised by the
                                                // floor height, so the vent spans from the room's
                                                // bottom face up to the host floor's height.
                                                Int32 indPointVH = pm.AddPoint(pt + XYZ.BasisZ * floorHight.Value);
                                                if (!newVent.TopContour.Contains(indPointVH))
                                                {
                                                    newVent.TopContour.Add(indPointVH);
                                                }
                                            }
                                        }

                                        Boolean isDublicate = false;
                                        // Compares geometry against every existing horizontal
                                        // vent. A match discards the new vent, but the vent type
                                        // added above is kept.
                                        foreach (KeyValuePair<Int32, VentHItem> pair in pm.VentsH.Items)
                                        {
                                            isDublicate = newVent.GeometryComparsion(pair.Value);
                                            if (isDublicate)
                                                break;
                                        }

                                        if (!isDublicate)
                                        {
                                            // Numbers follow the dictionary count, so 3 stored
                                            // vents give number 4. If the existing numbers are not
                                            // 1 to Count, this key can collide.
                                            newVent.Number = pm.VentsH.Items.Count + 1;
                                            pm.VentsH.Items.Add(newVent.Number, newVent);
                                        }

                                    }
                                }


                            }
                        }
                    }
                }

                Double? celingHight = null;
                Solid slab = null;

                // Second pass, over top subfaces only, mirroring the first with the slab extruded
                // downward and the highest Floor parameter stored in celingHight.
                foreach (SpatialElementBoundarySubface aInfo in boundaryFaceInfo)
                {
                    if (aInfo.SubfaceType != SubfaceType.Top)
                    {
                        continue;
                    }

                    Face aFace = aInfo.GetSpatialElementFace();
                    Face aSubface = aInfo.GetSubface();

                    Element elementOwner = document.GetElement(aInfo.SpatialBoundaryElement.HostElementId);
                    if (elementOwner != null)
                    {
                        if (elementOwner.GetType() == typeof(Autodesk.Revit.DB.Floor))
                        {
                            Parameter aParameter = elementOwner.get_Parameter(BuiltInParameter.FLOOR_HEIGHTABOVELEVEL_PARAM);
                            if (aParameter != null)
                            {
                                if (!celingHight.HasValue)
                                {
                                    celingHight = aParameter.AsDouble();
                                }
                                else if (celingHight.HasValue && celingHight.Value < aParameter.AsDouble())
                                {
                                    celingHight = aParameter.AsDouble();
                                }
                            }
                        }
                    }

                    XYZ aDir = XYZ.BasisZ.Negate();
                    Solid subface = GeometryCreationUtilities.CreateExtrusionGeometry(aSubface.GetEdgesAsCurveLoops(), aDir, 1);
                    if (slab == null)
                    {
                        slab = subface;
                    }
                    else
                    {
                        slab = BooleanOperationsUtils.ExecuteBooleanOperation(slab, subface, BooleanOperationsType.Union);
                    }
                }

                if (slab != null)
                {
                    // The contour is built only from the first face that has top subfaces. Later
                    // faces leave it alone.
                    if (this.contour.Count == 0)
                    {
                        foreach (CurveLoop curveLoop in face.GetEdgesAsCurveLoops())
                        {
                            var hole = new List<Int32>();
                            foreach (Curve curve in curveLoop)
                            {
                                foreach (XYZ pt in curve.Tessellate())
                                {
                                    BoundingBoxXYZ zoneBox = solidZone.GetBoundingBox();
                                    indPoint = pm.AddPoint(new XYZ(pt.X, pt.Y, zoneBox.Transform.OfPoint(zoneBox.Min).Z)); // the floor contour (at the room's bottom)
                                    if (!hole.Contains(indPoint))
                                    {
                                        hole.Add(indPoint);
                                    }
                                }
                            }
                            // Loops counter-clockwise about the face normal are appended to the
                            // contour, so several such loops are joined into one list. All other
                            // loops become floor holes.
                            if (curveLoop.IsCounterclockwise(face.ComputeNormal(UV.Zero)))
                            {
                                this.contour.AddRange(hole);
                            }
                            else
                            {
                                this.floorHoles.Add(hole);
                            }
                        }

                        // Only non-convex faces are triangulated into the floor mesh. A convex
                        // face leaves floorPolygons empty, and AsString then writes no polygon
                        // section.
                        if (!GeometryUtils.isConvex(face))
                        {
                            Autodesk.Revit.DB.Mesh faceMesh = face.Triangulate();
                            for (int i = 0; i < faceMesh.NumTriangles; i++)
                            {
                                MeshTriangle meshTriangle = faceMesh.get_Triangle(i);
                                Polygon newPoly = new Polygon();
                                newPoly.AddVertex(pm.AddPoint(meshTriangle.get_Vertex(0)));
                                newPoly.AddVertex(pm.AddPoint(meshTriangle.get_Vertex(1)));
                                newPoly.AddVertex(pm.AddPoint(meshTriangle.get_Vertex(2)));
                                this.floorPolygons.AddPolygon(newPoly);
                            }
                        }
                    }


                    XYZ aDir = XYZ.BasisZ.Negate();
                    Solid subface = GeometryCreationUtilities.CreateExtrusionGeometry(face.GetEdgesAsCurveLoops(), aDir, 1);

                    Solid cutVents = null;
                    try
                    {
                        // Subtracts the slab-covered area from the downward extrusion of the face.
                        // The remainder marks openings in the ceiling. A failed Boolean leaves
                        // cutVents null.
                        cutVents = BooleanOperationsUtils.ExecuteBooleanOperation(subface,
                                                slab,
                                                BooleanOperationsType.Difference);
                    }
                    catch (Autodesk.Revit.Exceptions.InvalidOperationException) {
                    }
                    

                    if (cutVents != null)
                    {
                        foreach (Face ventFace in cutVents.Faces)
                        {
                            // Keeps only the upward-facing faces of the remainder, which lie in
                            // the original face plane, and only loops counter-clockwise about +Z.
                            if (ventFace.ComputeNormal(UV.Zero).IsAlmostEqualTo(XYZ.BasisZ))
                            {
                                foreach (CurveLoop curveLoop in ventFace.GetEdgesAsCurveLoops())
                                {
                                    if (curveLoop.IsCounterclockwise(XYZ.BasisZ))
                                    {
                                        var ceilingHole = new List<Int32>();
                                        foreach (Curve curve in curveLoop)
                                        {
                                            foreach (XYZ pt in curve.Tessellate())
                                            {
                                                indPoint = pm.AddPoint(pt);
                                                if (!ceilingHole.Contains(indPoint))
                                                {
                                                    ceilingHole.Add(indPoint);
                                                }
                                            }
                                        }

                                        // This opening goes to floorHoles, and its points keep the
                                        // top face's height, not the bottom Z used for the contour
                                        // above.
                                        this.floorHoles.Add(ceilingHole);
                                        if (!celingHight.HasValue)
                                        {
                                            continue;
                                        }

                                        List<Double> ventTypeParameters = new List<Double>();
                                        ventTypeParameters.Add(UnitConverter.Meters(celingHight.Value));
                                        Int32 ventTypeNumber = pm.AddVentType(0,
                                            VentHoleType.VHT_OPEN_FRAME,
                                            VentGeometryType.VGT_FLOOR_HOLE,
                                            0,
                                            ventTypeParameters);

                                        VentHItem newVent = VentHItem.Create();
                                        newVent.Parent = pm.VentsH;
                                        newVent.VentType = ventTypeNumber;
                                        newVent.TopContour.AddRange(ceilingHole);

                                        foreach (Curve curve in curveLoop)
                                        {
                                            foreach (var pt in curve.Tessellate())
                                            {
                                                // The bottom contour is the opening lowered by the
                                                // slab host's height parameter, mirroring the raised
                                                // top contour of the bottom pass.
                                                Int32 indPointVH = pm.AddPoint(pt + XYZ.BasisZ.Negate() * celingHight.Value);
                                                if (!newVent.BottomContour.Contains(indPointVH))
                                                {
                                                    newVent.BottomContour.Add(indPointVH);
                                                }
                                            }
                                        }

                                        Boolean isDublicate = false;
                                        foreach (KeyValuePair<Int32, VentHItem> pair in pm.VentsH.Items)
                                        {
                                            isDublicate = newVent.GeometryComparsion(pair.Value);
                                            if (isDublicate)
                                                break;
                                        }

                                        if (!isDublicate)
                                        {
                                            newVent.Number = pm.VentsH.Items.Count + 1;
                                            pm.VentsH.Items.Add(newVent.Number, newVent);
                                        }

                                    }
                                }


                            }
                        }
                    }

                }

            }

            // The result depends only on the contour length, not on whether any vents or holes
            // were found.
            return this.contour.Count >= 3;
        }

        #endregion

        #region Создание

        /// <summary>
        /// Создаём подзону по контуру и вырезам пола и потолка
        /// </summary>
        public static GCompItem Create(List<Int32> contour, List<List<Int32>> floorHoles, List<List<Int32>> ceilingHoles)
        {
            // The given lists are stored by reference, so later changes by the caller show up in
            // this item. A null hole list keeps the empty list from the constructor.
            GCompItem item = new GCompItem();
            item.contour = contour;
            if (floorHoles != null)
            {
                item.floorHoles = floorHoles;
            }
            if (ceilingHoles != null)
            {
                item.ceilingHoles = ceilingHoles;
            }
            return item;
        }

        /// <summary>
        /// Создаём подзону по контуру
        /// </summary>
        public static GCompItem Create(List<Int32> contour)
        {
            // The contour is stored as given, with empty hole lists, both flags true and empty
            // meshes.
            GCompItem item = new GCompItem();
            item.contour = contour;
            return item;
        }

        /// <summary>
        /// Создаём пустую подзону
        /// </summary>
        public static GCompItem Create()
        {
            return new GCompItem();
        }

        #endregion


    }
}
