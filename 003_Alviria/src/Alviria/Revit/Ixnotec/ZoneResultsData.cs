/*
 * Builds time-dependent, two-layer zone results for display in a Revit view. First,
 * CreateElementsMap picks a zone-height schedule and two layer schedules from the loaded model. It
 * then builds one vertical section face for each zone component. Next, CreateData calls
 * CreateDomainPoints, which samples a value series over simulation time for each face point,
 * choosing the upper or lower layer by height. Finally, CreateData writes these series into the
 * active view's results storage. CreateElementsMap must run first, because it fills ElementsMap
 * and the three schedule fields that CreateDomainPoints reads.
 */
using System;
using System.Collections.Generic;

using Autodesk.Revit.DB;

using Alviria.Revit.Ixnotec.FlatText;
using Alviria.Revit.Services;
using Alviria.Revit.Utils;


// ========================================================== Alviria.Revit.Ixnotec ==/====/====/====/====/====/====/====/====/====/====/==80
namespace Alviria.Revit.Ixnotec {
    /// <summary>
    /// Zone result source whose three schedule fields are assigned together by
    /// DefineRelativeValueScheldues and then read for every element in CreateDomainPoints.
    /// </summary>
    public class ZoneResultsData : ResultsData {
        /// <summary>
        /// Stays null until DefineRelativeValueScheldues succeeds; its items also decide which
        /// components get elements in CreateElementsMap.
        /// </summary>
        protected OValueScheldue zoneHeightScheldue_ = null;        // Частная схема значений для высот зоны (границы или заполнения) 
        protected OValueScheldue lowerValueScheldue_ = null;        // Частная схема значений для нижнего слоя зоны 
        protected OValueScheldue upperValueScheldue_ = null;        // Частная схема значений для верхнего слоя зоны 

        // ------------------------------------------------------ CreateData() ------/--/--/--/--/--/--/--/--/--/--/--/--/--/--/--/--/--/--/--/--/--/--80
        public override int CreateData() {
            // The results display service owns the per-view result items that the computed series
            // are written into.
            var rd_ds = ServiceProvider.Instance.GetService<ResultsDisplayService>();
            // Point series are computed first; a non-zero result returns -1 without creating a
            // results item for the view.
            if (CreateDomainPoints() == 0) {
                // Results are attached to the document's active view, so the same data shown in
                // another view needs another call.
                ResultsDisplayItem rdi = rd_ds.CreateResults(doc_.ActiveView.Id);
                foreach (ResultsDataElement rde in ElementsMap) {            // Перебор всех результатов, доступных с одного уровня
                    // One storage per Revit element built for the zone face; clearing it means a
                    // rerun replaces earlier values instead of appending to them.
                    ValuesStorage sps = rdi.CreateStorage(rde.resultsFace_.RevitElement.Id);
                    sps.Clear();
                    int id_object_type = ValueTypeCode;
                    int id_case = CaseNumber;
                    int id_modeling = ModelingNumber;
                    // An existing scalar entry keyed by modeling, case and value type is reused;
                    // one is created and added only when none exists.
                    ScalarValueData sd = sps.GetScalarValue(id_modeling, id_case, id_object_type);
                    if (sd == null) {
                        sd = new ScalarValueData(ModelingNumber, CaseNumber, ValueTypeCode);
                        sps.AddValue(sd);
                    }
                    // Each face point becomes a ValuePoint carrying its full time series, in the
                    // order of the time steps sampled in CreateDomainPoints.
                    foreach (KeyValuePair<XYZ, List<double>> kvp in rde.pointsMap_) {
                        ScalarValuePoint svp = new ScalarValuePoint(new ValuePoint(kvp.Key.X, kvp.Key.Y, kvp.Key.Z), kvp.Value);
                        sd.AddValuePoint(svp);
                    }
                }
                return 0;
            }
            return -1;
        }

        // ------------------------------------------------- CreateElementsMap() ------/--/--/--/--/--/--/--/--/--/--/--/--/--/--/--/--/--/--/--/--/--80
        public override int CreateElementsMap() {
            // Without a loaded model there is nothing to map and -1 signals failure.
            if (pyrotextModel_ == null) { return -1; }
            // When no schedule set is found, ElementsMap is left unchanged and 0 is still
            // returned.
            if (DefineRelativeValueScheldues()) {

                // One element is attempted per zone-height item, so an object number appearing in
                // several items yields several elements.
                foreach (KeyValuePair<int, OValueItem> kvp in zoneHeightScheldue_.Items) {
                    ResultsDataElement res_data = CreateResultsDataElement(LinkObjectType.OBJ_COMP, kvp.Value.ObjectNum);
                    // Components that give no geometry (null) are skipped rather than added.
                    if (res_data != null) { ElementsMap.AddLast(res_data); }
                }
            }
            return 0;
        }

        // ------------------------------------ DefineRelativeValueScheldues() ------/--/--/--/--/--/--/--/--/--/--/--/--/--/--/--/--/--/--/--/--/--/--80
        protected virtual bool DefineRelativeValueScheldues() {
            VNameScheldue vns = null;                             // Схема имен колонок
            // The first column-name schedule for this modeling number is used; without one no
            // selection is possible.
            foreach (VNameScheldue tvns in pyrotextModel_.VNames) { if (tvns.Modeling == ModelingNumber) { vns = tvns; break; } }
            if (vns == null) { return false; }
            VGroupScheldue vgs = null;                            // Схема групп колонок
            // The group schedule may stay null, in which case the zone path below is never taken.
            foreach (VGroupScheldue tvgs in pyrotextModel_.VGroups) { if (tvgs.Modeling == ModelingNumber) { vgs = tvgs; break; } }
            // Попробуем выбрать одну ячеечную и одну точечную схему, подходящие для данного типа значений 
            LinkedList<OValueScheldue> os_set = new LinkedList<OValueScheldue>();                       // Список подходящих ячеечных или точечных схем
            // Collects schedules whose case, modeling and type all match exactly.
            foreach (OValueScheldue tos in pyrotextModel_.OValues) {                                    // Сбор всех подходящих ячеечных или точечных схем
                if (tos.Case == CaseNumber && tos.Modeling == ModelingNumber && tos.Type == ValueTypeCode) {
                    os_set.AddLast(tos);
                }
            }
            // Only name items whose value type equals ValueTypeCode are considered.
            foreach (KeyValuePair<int, VNameItem> kvp in vns.Items) {           // Перебор всех элементов схемы имен колонок
                VNameItem vni = kvp.Value; if (kvp.Value.ValueType != ValueTypeCode) { continue; }
                // The zone path is tried only when no schedule matches the value type exactly; if
                // any such schedule exists, nothing is selected here and the method ends with
                // false.
                if (os_set.Count == 0) {                            // Если нет схем для выбора

                    // Предварительно определим группу, которой соответствует столбец с текущим count
                    VGroupItem vgi = null;
                    if (vgs != null) {
                        foreach (KeyValuePair<int, VGroupItem> kvp2 in vgs.Items) { 
                            // Takes the first group item of type 1 that has at least one value
                            // code; its first code drives the height schedule search.
                            if (kvp2.Value.ValueCodes.Count > 0 && kvp2.Value.Type == 1) { vgi = kvp2.Value; break; }
                        }
                    }
                    if (vgi != null) {
                        OValueScheldue zone_height_sched = null;                    // Схему значений для высоты зоны
                        foreach (OValueScheldue tos in pyrotextModel_.OValues) {    // 1. Сначала пойдем по типам значений
                            // Matching is by string containment, so value code 123 matches
                            // schedule types 12, 23, 3 and 123; the first schedule in OValues
                            // order wins.
                            if (tos.Case == CaseNumber && tos.Modeling == ModelingNumber && (vgi.ValueCodes[0]).ToString().Contains(tos.Type.ToString())) {
                                zone_height_sched = tos; break;
                            }
                        }
                        if (zone_height_sched != null) {
                            List<OValueScheldue> os_list = new List<OValueScheldue>();
                                                                                    // Соберем список всех схем значения в каждой строке
                            foreach (OValueScheldue tos in pyrotextModel_.OValues) {    // Загрузка всех подходящих ячеечных или точечных схем
                                // Integer division drops the last digit: a name item of value type
                                // 125 selects schedules of type 12 that carry a positive
                                // NumberInGroup.
                                if (tos.Case == CaseNumber && tos.Modeling == ModelingNumber &&
                                                vni.ValueType / 10 == tos.Type && tos.NumberInGroup > 0) { os_list.Add(tos); }
                            }
                            // Exactly two layer schedules are required; the first in OValues order
                            // becomes the lower layer and the second the upper one.
                            if (os_list.Count == 2) {
                                zoneHeightScheldue_ = zone_height_sched;                    // Схему значений для высоты зоны
                                lowerValueScheldue_ = os_list[0]; upperValueScheldue_ = os_list[1];
                                // The display range spans both layers but not the height schedule:
                                // lower (20, 80) and upper (25, 300) give MinValue 20 and MaxValue
                                // 300.
                                Tuple<double, double> t1 = lowerValueScheldue_.GetMinMax();
                                Tuple<double, double> t2 = upperValueScheldue_.GetMinMax();
                                MinValue = t1.Item1 < t2.Item1 ? t1.Item1 : t2.Item1;
                                MaxValue = t1.Item2 > t2.Item2 ? t1.Item2 : t2.Item2;
                                return true;
                            }
                        }
                    }
                }
            }
            return false;
        }

        // -------------------------------------------------- CreateDomainPoints() ------/--/--/--/--/--/--/--/--/--/--/--/--/--/--/--/--/--/--/--/--/--80
        protected override int CreateDomainPoints() {
            IxnotecModel ixnotec_model = pyrotextModel_;           // Расчетные данные IXNOTEC
            // Simulation end time bounds the sampling loop below; the time step sets the spacing
            // of samples.
            double max_time_value = ixnotec_model.GetModelingTime(ModelingNumber, CaseNumber);     // Время моделирования
            double time_step_val = pyrotextModel_.GetDTimeStep(ModelingNumber);                    // Шаг по времени
            foreach (ResultsDataElement rd in ElementsMap) {                    // Перебор всех результатов, доступных с одного уровня
                // Each dictionary maps a time moment to the schedule value at that moment for this
                // element.
                Dictionary<double, double> dick_teplrezz = new Dictionary<double, double>();        // Словарь значений нижнего слоя
                Dictionary<double, double> dick_teprsamaz = new Dictionary<double, double>();       // Словарь значений верхнего слоя
                Dictionary<double, double> dick_trz = new Dictionary<double, double>();             // Словарь значений высоты зоны
                OValueItem zone_height_value = null;
                // Takes the first item for this object whose time row exists and has as many
                // moments as values; items failing that check still leave zone_height_value set,
                // with an empty dictionary.
                foreach (KeyValuePair<int, OValueItem> kvp in zoneHeightScheldue_.Items) {
                    if (kvp.Value.ObjectNum == rd.objectNum_) {
                        zone_height_value = kvp.Value;
                        TimeItem sched_time = pyrotextModel_.GetTimeRow(ModelingNumber, kvp.Value.Time);
                        if (sched_time != null && kvp.Value.Values.Count == sched_time.Moments.Count) {
                            for (int i = 0; i < zone_height_value.Values.Count; i++) {
                                // For a repeated moment only its first value is kept, since later
                                // duplicates are skipped.
                                if (!dick_trz.ContainsKey(sched_time.Moments[i])) { dick_trz.Add(sched_time.Moments[i], zone_height_value.Values[i]); }
                            }
                            break;
                        }
                    }
                }

                OValueItem teplrezz_value = null;
                // Same lookup as for the height schedule, applied to the lower-layer schedule.
                foreach (KeyValuePair<int, OValueItem> kvp in lowerValueScheldue_.Items) {
                    if (kvp.Value.ObjectNum == rd.objectNum_) {
                        teplrezz_value = kvp.Value;
                        TimeItem sched_time = pyrotextModel_.GetTimeRow(ModelingNumber, kvp.Value.Time);
                        if (sched_time != null && kvp.Value.Values.Count == sched_time.Moments.Count) {
                            for (int i = 0; i < teplrezz_value.Values.Count; i++) {
                                if (!dick_teplrezz.ContainsKey(sched_time.Moments[i])) { dick_teplrezz.Add(sched_time.Moments[i], teplrezz_value.Values[i]); }
                            }
                            break;
                        }
                    }
                }

                OValueItem teprsamaz_value = null;
                // Same lookup again, for the upper-layer schedule.
                foreach (KeyValuePair<int, OValueItem> kvp in upperValueScheldue_.Items) {
                    if (kvp.Value.ObjectNum == rd.objectNum_) {
                        teprsamaz_value = kvp.Value;
                        TimeItem sched_time = pyrotextModel_.GetTimeRow(ModelingNumber, kvp.Value.Time);
                        if (sched_time != null && kvp.Value.Values.Count == sched_time.Moments.Count) {
                            for (int i = 0; i < teprsamaz_value.Values.Count; i++) {
                                if (!dick_teprsamaz.ContainsKey(sched_time.Moments[i])) { dick_teprsamaz.Add(sched_time.Moments[i], teprsamaz_value.Values[i]); }
                            }
                            break;
                        }
                    }
                }

                // An element missing any of the three series keeps an empty point map and produces
                // no values.
                if (zone_height_value == null || teplrezz_value == null || teprsamaz_value == null ||
                    zone_height_value.Values.Count == 0 || teplrezz_value.Values.Count == 0 || teprsamaz_value.Values.Count == 0) { continue; }
                foreach (XYZ pnt in rd.resultsFace_.ValuePoints) {
                    List<double> new_values = new List<double>();
                    // Initial values come from the first entry of each series; trz is the top
                    // elevation in meters minus the height value, e.g. top 3.0 and height value
                    // 1.2 give 1.8.
                    int ind_z = 0; double trz = UnitConverter.Meters(rd.params_["elevation"]) - zone_height_value.Values[0]; double teplrezz = teplrezz_value.Values[0]; double teprsamaz = teprsamaz_value.Values[0];
                    // Times run 0, step, 2·step and so on, each rounded to two decimals: step 0.5
                    // and end 2 give 0, 0.5, 1, 1.5, 2, that is, five values per point.
                    for (double time = 0; time <= max_time_value; time = Math.Round(ind_z * time_step_val, 2)) {
                        double new_trz = trz;
                        // Keys are matched exactly, so only moments that equal a rounded sample
                        // time update a value; between them the last value is held.
                        if (dick_trz.ContainsKey(time)) {                       // Если есть зависимость - берем новое значение
                            new_trz = UnitConverter.Meters(rd.params_["elevation"]) - dick_trz[time];
                            trz = new_trz;
                        }
                        double new_teplrezz = teplrezz;
                        if (dick_teplrezz.ContainsKey(time)) {                  // Если есть зависимость - берем новое значение
                            new_teplrezz = dick_teplrezz[time];
                            teplrezz = new_teplrezz;
                        }
                        double new_teprsamaz = teprsamaz;
                        if (dick_teprsamaz.ContainsKey(time)) {                 // Если есть зависимость - берем новое значение
                            new_teprsamaz = dick_teprsamaz[time];
                            teprsamaz = new_teprsamaz;
                        }
                        // The depth of the point below the top, in meters, is compared with trz:
                        // with trz 1.8, a point 0.5 below the top takes the upper value and one
                        // 2.0 below takes the lower.
                        if (UnitConverter.Meters(rd.params_["elevation"] - pnt.Z) < new_trz) {
                            new_values.Add(new_teprsamaz);
                        } else {
                            new_values.Add(new_teplrezz);
                        }
                        ind_z++;
                    }
                    // Each face point gets one list with one value per sampled time step.
                    rd.pointsMap_.Add(pnt, new_values);
                }
            }
            return 0;
        }

        // -------------------------------------------- CreateResultsDataElement() ------/--/--/--/--/--/--/--/--/--/--/--/--/--/--/--/--/--/--/--/--/--80
        protected override ResultsDataElement CreateResultsDataElement(LinkObjectType objectType, int objectNum) {
            IxnotecModel ixnotec_model = pyrotextModel_;           // Расчетные данные IXNOTEC
            // Only component objects that exist in the model's component table produce geometry;
            // any other request returns null.
            if (ixnotec_model != null && objectType == LinkObjectType.OBJ_COMP && ixnotec_model.Comps.Items.ContainsKey(objectNum)) {
                Comp comp = pyrotextModel_.Comps.Items[objectNum];
                if (comp != null) {
                    // Height and elevation come from the outline type reached through the
                    // component type, so both lookups must succeed.
                    if (pyrotextModel_.CompTypes.Items.ContainsKey(comp.CompType)) {             // Есть заданный тип компоненты
                        CompType ct = pyrotextModel_.CompTypes.Items[comp.CompType];
                        if (pyrotextModel_.OutlineTypes.Items.ContainsKey(ct.OutlineType)) {     // Есть тип наружной линии компоненты Zone
                            OutlineTypeItem oti = pyrotextModel_.OutlineTypes.Items[ct.OutlineType];
                            // Meters from the model are converted to Revit internal units before
                            // building geometry.
                            double height = UnitConverter.ToInternalFromMeters(oti.Height);                 // Высота зоны с учетом elevation
                            double elevation = UnitConverter.ToInternalFromMeters(oti.Elevation);           // Отметка elevation пола зоны в м абсолютной системы координат
                            List<CurveLoop> curves = new List<CurveLoop>();                             // Набор линий-контуров
                            List<Curve> curves_outside = new List<Curve>();                             // Набор линий внешнего контура
                            // The contour is closed by joining the last point back to the first,
                            // so n points give n lines.
                            for (int i = 0; i < comp.Contour.Count; i++) {
                                XYZ xyz_1 = pyrotextModel_.Points.Items[comp.Contour[i]].ToRevitObject();
                                XYZ xyz_2 = pyrotextModel_.Points.Items[i == comp.Contour.Count - 1 ? comp.Contour[0] : comp.Contour[i + 1]].ToRevitObject();
                                curves_outside.Add(Line.CreateBound(xyz_1, xyz_2));
                            }
                            curves.Add(CurveLoop.Create(curves_outside));
                            // Each floor hole becomes an extra loop, which the extrusion treats as
                            // an opening in the outer contour.
                            foreach (List<int> floor_hole in comp.FloorHoles) {
                                List<Curve> curves_floor_hole = new List<Curve>();                      // Набор линий контура отверстия пола
                                for (int i = 0; i < floor_hole.Count; i++) {
                                    XYZ xyz_1 = pyrotextModel_.Points.Items[floor_hole[i]].ToRevitObject();
                                    XYZ xyz_2 = pyrotextModel_.Points.Items[i == floor_hole.Count - 1 ? floor_hole[0] : floor_hole[i + 1]].ToRevitObject();
                                    curves_floor_hole.Add(Line.CreateBound(xyz_1, xyz_2));
                                }
                                curves.Add(CurveLoop.Create(curves_floor_hole));
                            }
                            List<Face> side_faces = new List<Face>();                                   // Набор боковых граней
                            // The contour is extruded straight up along Z by the zone height.
                            Solid sld_extrude = GeometryCreationUtilities.CreateExtrusionGeometry(curves, XYZ.BasisZ, height);
                            if (sld_extrude != null) {
                                Tuple<int, int> t = comp.getMidLinePointNums();     // Пара точек, между которыми лежит средняя линия
                                // Point number 0 is treated as missing, so both mid-line points
                                // must be positive.
                                if (t != null && t.Item1 > 0 && t.Item2 > 0) {                      // Нашли коллинеарные точки x_line_1 и x_line_2
                                    XYZ middle_ray_p1 = pyrotextModel_.Points.Items[t.Item1].ToRevitObject();
                                    XYZ middle_ray_p2 = pyrotextModel_.Points.Items[t.Item2].ToRevitObject();
                                    // The cut plane passes through the midpoint of the two
                                    // mid-line points.
                                    XYZ middle_point = middle_ray_p1.Add(middle_ray_p2).Multiply(0.5);
                                    // ViewOption 1 cuts across Y; any other value cuts across X.
                                    XYZ normal = ViewOption == 1 ? XYZ.BasisY : XYZ.BasisX;
                                    Plane blocking_plane = Plane.CreateByNormalAndOrigin(normal, middle_point);
                                    // The solid is modified in place, so the faces read below
                                    // belong to the cut solid.
                                    BooleanOperationsUtils.CutWithHalfSpaceModifyingOriginalSolid(sld_extrude, blocking_plane);
                                    foreach (PlanarFace face in sld_extrude.Faces)
                                    {                       // Нашли разрез, проходимый по средней линии
                                        // Only planar faces whose normal is opposite to the plane
                                        // normal can be the cut face.
                                        if (face.FaceNormal.IsAlmostEqualTo(blocking_plane.Normal.Negate()))
                                        {                       // Нашли разрез, проходимый по средней линии
                                            List<XYZ> xyz = new List<XYZ>();        // Если максимальное отклонение найденной точки от заданных слишком велико - отбрасывается
                                            IList<CurveLoop> face_loops = face.GetEdgesAsCurveLoops();
                                            // Only the vertices of the face's first loop are
                                            // tested.
                                            if (face_loops.Count > 0)
                                            { foreach (Curve curve in face_loops[0]) { xyz.Add(curve.GetEndPoint(0)); } }
                                            bool match = false;
                                            foreach (XYZ pnt in xyz)
                                            {
                                                UV uv = null; double dist_to_plane = double.MaxValue;
                                                blocking_plane.Project(pnt, out uv, out dist_to_plane);
                                                // A face is accepted when any vertex lies within 0.1
                                                // internal units of the cut plane.
                                                if (uv != null && Math.Abs(dist_to_plane - 0) < 0.1) { match = true; break; }
                                            }
                                            if (!match) { continue; }

                                            // Нашли разрез, проходимый по средней линии
                                            side_faces.Add(face);
                                        }
                                    }
                                } else {
                                    // Without a mid line no section can be placed, so the
                                    // component yields no element.
                                    return null;            // Спасительное погашение распознавания плоскости среза - нет средней линии
                                }
                            }
                            // Only the first matching face is used, and only its outer loop
                            // vertices become the results face.
                            if (side_faces.Count > 0) {                         // Список всех найденных граней
                                ResultsFace rf;
                                List<XYZ> loop = new List<XYZ>();
                                IList<CurveLoop> side_loops = side_faces[0].GetEdgesAsCurveLoops();
                                if (side_loops.Count > 0) {
                                    foreach (Curve edge in side_loops[0]) { loop.Add(edge.GetEndPoint(0)); }
                                }
                                rf = new ResultsFace();                                         // Наружные поверхности зоны в виде одного ResultsFace
                                rf.Loops.Add(loop);
                                // The face is built in the document so that its Revit element id
                                // can key the results storage in CreateData.
                                rf.Build(doc_, true);
                                ResultsDataElement rde = new ResultsDataElement();
                                rde.resultsFace_ = rf;
                                rde.type_ = objectType;
                                rde.objectNum_ = objectNum;
                                // The stored elevation is the zone top in internal units;
                                // CreateDomainPoints converts it to meters for its layer test.
                                rde.params_.Add("elevation", elevation + height);
                                return rde;
                            } else {                                            // Если боковая грань не найдена - создаем ее вручную
                                // When no cut face is found, for example when the extrusion
                                // returned null, a vertical rectangle spanning the mid line and
                                // the zone height is built instead.
                                Tuple<int, int> t = comp.getMidLinePointNums(); // Пара точек, между которыми лежит средняя линия
                                if (t != null && t.Item1 > 0 && t.Item2 > 0) {                      // Нашли коллинеарные точки x_line_1 и x_line_2
                                    XYZ p1 = pyrotextModel_.Points.Items[t.Item1].ToRevitObject();
                                    XYZ p2 = pyrotextModel_.Points.Items[t.Item2].ToRevitObject();
                                    // Создается QRectangularPatch вместо Prism
                                    ResultsFace f = new ResultsFace(); XYZ[] pts = { p1, p2, p2.Add(XYZ.BasisZ.Multiply(height)),
                                                                                     p1.Add(XYZ.BasisZ.Multiply(height)) };
                                    // The rectangle runs p1, p2, p2 raised by the height, then p1
                                    // raised, so its base lies at the mid-line points' own Z.
                                    f.Loops.Add(new List<XYZ>(pts)); f.Build(doc_, true);
                                    ResultsDataElement rde = new ResultsDataElement();
                                    rde.resultsFace_ = f;
                                    rde.type_ = objectType;
                                    rde.objectNum_ = objectNum;
                                    rde.params_.Add("elevation", elevation + height);
                                    return rde;
                                }
                            }
                        }
                    }
                }
            }
            // Reached when any lookup fails or when the fallback finds no mid line.
            return null;
        }
    }
}
