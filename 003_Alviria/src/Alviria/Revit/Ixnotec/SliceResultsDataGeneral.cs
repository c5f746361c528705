/*
 * Builds coloured result faces for planar cuts through a fire simulation's meshes. The constructor
 * runs AddSlice for each displayed slice. AddSlice intersects the cut plane with every mesh box to
 * get a rectangular contour. GetValue then finds the grid layer nearest the cut and gathers its
 * values per time moment: one value type for scalar views, or two in-plane components for vector
 * views. Contours and values go into parallel per-slice lists. CreateElementsMap later walks those
 * lists by the same index, creates one ResultsFace per contour, attaches points and time series,
 * updates the value range, and hides the new elements outside the active view.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using ZenveRix.Utils;
using Alviria.Revit.Utils;
using Alviria.Revit.Ixnotec.FlatText;

using static Module1;

namespace Alviria.Revit.Ixnotec
{
    /// <summary>
    /// Holds per-slice results between construction and CreateElementsMap. SECTIONS, FACECONTOURS
    /// and DATA (or DATA_V1 and DATA_V2) are read by the same slice position, so AddSlice appends
    /// to them in the same call.
    /// </summary>
    public class SliceResultsDataGeneral : ResultsData
    {
        /// <summary>
        /// Axis code of each added slice, appended for every displayed slice. CreateElementsMap
        /// reads it by slice index to decide which axis gets the zero component of a vector.
        /// </summary>
        private List<int> SECTIONS = null; // 0 - X0, 1 - Y0, 2 - Z0
        /// <summary>
        /// Scale factor applied to every in-plane vector, and to its length when the vector range
        /// is tracked.
        /// </summary>
        private double UnitVectorLength { get; set; }

        private IxnotecModel MODEL = null;
        /// <summary>
        /// One dictionary per slice, mapping mesh number to the rectangle where the slice cuts that
        /// mesh, in model units. Meshes the plane misses map to null.
        /// </summary>
        private List<Dictionary<int, List<XYZ>>> FACECONTOURS = null;
        /// <summary>
        /// Per vector slice: mesh number, then time moment, then point/value pairs of the first
        /// in-plane component. DATA_V2 holds the second component with the same shape and order.
        /// </summary>
        private List<Dictionary<int, Dictionary<double, List<KeyValuePair<XYZ, double>>>>> DATA_V1 = null;
        private List<Dictionary<int, Dictionary<double, List<KeyValuePair<XYZ, double>>>>> DATA_V2 = null;
        /// <summary>
        /// Per scalar slice, with the same shape as DATA_V1: mesh number, then time moment, then
        /// the points of the cut layer with their values.
        /// </summary>
        private List<Dictionary<int, Dictionary<double, List<KeyValuePair<XYZ, double>>>>> DATA = null;
        private Color SliceColor;
        private Color SliceContourColor;
        private Color MeshContourColor;
        
        /// <summary>
        /// Collects values for every mesh in fc. For each mesh it takes the bounds and cell count
        /// along the cut axis, turns the cut coordinate into a 1-based grid index, and asks
        /// findDataFromSVALUE for that layer. Example: an X cut at 3.2 in a mesh spanning 0 to 10
        /// with U = 5 gives a step of 2 and, with ValuePosition 2, index 3. The result has one
        /// entry per key of fc, and an entry may be null.
        /// </summary>
        private Dictionary<int, Dictionary<double, List<KeyValuePair<XYZ, double>>>> GetValue(Dictionary<int, List<XYZ>> fc, int section, double coord, int caseNum, int ValueType, int ValuePosition, int ModelingNum, int DiscretzationModelNum, int TypeOfFindValue)
        {
            Dictionary<int, Dictionary<double, List<KeyValuePair<XYZ, double>>>> DATA_ = new Dictionary<int, Dictionary<double, List<KeyValuePair<XYZ, double>>>>();
            double pl_coord = 0.0;
            double pr_coord = 0.0;
            int mesh = 0;
            foreach (int key in fc.Keys)
            {
                SMeshItem meshi = this.getMeshByNumber(key);
                // The default cell count of 1 keeps the step division finite when section is not
                // 0, 1 or 2.
                mesh = 1;
                if (section == 0) // X = coord
                {
                    pl_coord = meshi.PointL_X;
                    pr_coord = meshi.PointR_X;
                    mesh = meshi.U;
                }
                else if (section == 1) // Y = coord
                {
                    pl_coord = meshi.PointL_Y;
                    pr_coord = meshi.PointR_Y;
                    mesh = meshi.V;
                }
                else if (section == 2) // Z = coord
                {
                    pl_coord = meshi.PointL_Z;
                    pr_coord = meshi.PointR_Z;
                    mesh = meshi.W;
                }

                // The step is the mesh length on the cut axis divided by the cell count on that
                // axis.
                int cr_num = findSpecificCoordInMesh(coord, pl_coord, pr_coord, (pr_coord - pl_coord) / mesh, ValuePosition);
                Dictionary<double, List<KeyValuePair<XYZ, double>>> fds = findDataFromSVALUE(ModelingNum, caseNum, key, ValueType, ValuePosition, DiscretzationModelNum, section, coord, cr_num, TypeOfFindValue);
                DATA_.Add(key, fds);
            }
            return DATA_;
        }

        /// <summary>
        /// Returns a 1-based index along one axis. ValuePosition 1 gives the cell containing C; any
        /// other value snaps to the nearer grid node, and ties go to the upper node. Example: P1_C
        /// = 0, dC = 2, C = 3.2 gives div 1, nodes 2 and 4, distances 1.2 and 0.8, so div + 1 = 2
        /// and the result is 3. With ValuePosition 1 the result is 2. A coordinate outside [P1_C,
        /// P2_C] returns 1.
        /// </summary>
        private int findSpecificCoordInMesh(double C, double P1_C, double P2_C, double dC, int ValuePosition)
        {
            int foundCoord = 0;
            if (C >= P1_C && C <= P2_C)
            {
                // Truncation toward zero acts as a floor here because C is not below P1_C.
                int div = (int)((C - P1_C) / dC);

                if (ValuePosition == 1)
                {
                    foundCoord = div;
                }
                else
                {
                    double C1_coord = div * dC + P1_C;
                    double C2_coord = (div + 1) * dC + P1_C;
                    if (C >= C1_coord && C <= C2_coord)
                    {
                        double dif1 = Math.Abs(C - C1_coord);
                        if (dif1 < Math.Abs(C2_coord - C))
                        {
                            foundCoord = div;
                        }
                        else
                        {
                            foundCoord = div + 1;
                        }
                    }
                }
            }
            return foundCoord + 1;
        }
        /// <summary>
        /// Gathers the values of one grid layer of one mesh, grouped by time moment. Only
        /// TypeOfFindValue 0 is handled; for other values DATA_ stays null and null is returned.
        /// Null is also returned when the model has no SValues or no schedule matches. Items whose
        /// index on the cut axis equals the layer number from findNearNumber are kept. Each kept
        /// item becomes a point whose cut-axis coordinate is replaced by the slice coordinate, so
        /// all points lie on the slice plane.
        /// </summary>
        private Dictionary<double, List<KeyValuePair<XYZ, double>>> findDataFromSVALUE(int ModelingNum, int CaseNum, int MeshNum, int ValueType, int ValuePosition, int DiscretzationModelNum, int section, double coord, int C, int TypeOfFindValue)
        {
            XYZ H;
            int tn;
            Dictionary<double, List<KeyValuePair<XYZ, double>>> DATA_ = null;
            if (this.MODEL != null && this.MODEL.SValues != null && this.MODEL.SValues.Count > 0)
            {
                SValueScheldue scheldue = MODEL.GetSValueScheldue(ModelingNum, CaseNum, MeshNum, ValueType, ValuePosition);
                if (scheldue != null && scheldue.Items != null)
                {
                    if (TypeOfFindValue == 0)
                    {
                        int nC = ZenveRix.Ixnotec.ScheduleCellSearch.findNearNumber(scheldue, section, C);
                        DATA_ = new Dictionary<double, List<KeyValuePair<XYZ, double>>>();
                        SMeshItem mesh = null;
                        // If the mesh is missing from the discretization schedule, an empty
                        // dictionary is returned rather than null.
                        if (MODEL.GetSMeshScheldue(DiscretzationModelNum, CaseNum).Items.TryGetValue(MeshNum, out mesh))
                        {
                            foreach (KeyValuePair<int, SValueItem> kvp in scheldue.Items)
                            {
                                if ((section == 0 && kvp.Value.UCell == nC) || (section == 1 && kvp.Value.VCell == nC) || (section == 2 && kvp.Value.WCell == nC))
                                {
                                    int U0 = kvp.Value.UCell;
                                    int V0 = kvp.Value.VCell;
                                    int W0 = kvp.Value.WCell;

                                    H = getCoordByNumbers(mesh, U0, V0, W0);
                                    // Items whose indices fall outside the mesh give a null node
                                    // and are skipped.
                                    if (H != null)
                                    {
                                        // Node coordinates come out in meters and are converted to
                                        // model internal units.
                                        double x = UnitConverter.ToInternalFromMeters(H.X);
                                        double y = UnitConverter.ToInternalFromMeters(H.Y);
                                        double z = UnitConverter.ToInternalFromMeters(H.Z);
                                        XYZ nextPoint = null;
                                        if (section == 0)
                                        {
                                            nextPoint = new XYZ(UnitConverter.ToInternalFromMeters(coord), y, z);
                                        }
                                        else if (section == 1)
                                        {
                                            nextPoint = new XYZ(x, UnitConverter.ToInternalFromMeters(coord), z);
                                        }
                                        else if (section == 2)
                                        {
                                            nextPoint = new XYZ(x, y, UnitConverter.ToInternalFromMeters(coord));
                                        }

                                        tn = kvp.Value.Time;

                                        // Items with time row 0 contribute no values.
                                        if (tn != 0)
                                        {
                                            TimeItem timerow = MODEL.GetTimeRow(ModelingNum, tn);
                                            if (timerow != null)
                                            {
                                                // Each item's Values are read by the moment's
                                                // position in the time row, so Values needs at least
                                                // as many entries as Moments. When all kept items
                                                // share one time row, every moment list receives the
                                                // points in the same order. CreateElementsMap relies
                                                // on this when it indexes points by position.
                                                int timeNumber = -1;
                                                foreach (double time in timerow.Moments)
                                                {
                                                    timeNumber++;
                                                    if (DATA_.ContainsKey(time))
                                                    {
                                                        DATA_[time].Add(new KeyValuePair<XYZ, double>(nextPoint, kvp.Value.Values[timeNumber]));
                                                    }
                                                    else
                                                    {
                                                        List<KeyValuePair<XYZ, double>> list = new List<KeyValuePair<XYZ, double>>();
                                                        list.Add(new KeyValuePair<XYZ, double>(nextPoint, kvp.Value.Values[timeNumber]));
                                                        DATA_.Add(time, list);
                                                    }
                                                }
                                            }
                                        }


                                    }
                                }
                            }
                        }
                    }
                    return DATA_;
                }
            }
            return null;
        }
        /// <summary>
        /// Returns the position of a 1-based grid node: the lower corner plus (index − 1) steps,
        /// where the step is box length over cell count. Example: X from 0 to 10 with U = 5 and U0
        /// = 3 gives x = 4. Indices above cell count plus one give null; lower indices are not
        /// checked.
        /// </summary>
        private static XYZ getCoordByNumbers(SMeshItem mesh, int U0, int V0, int W0)
        {
            if (U0 <= mesh.U + 1 && V0 <= mesh.V + 1 && W0 <= mesh.W + 1)
            {
                double x1 = mesh.PointL_X;
                double y1 = mesh.PointL_Y;
                double z1 = mesh.PointL_Z;

                double x2 = mesh.PointR_X;
                double y2 = mesh.PointR_Y;
                double z2 = mesh.PointR_Z;

                int u0 = mesh.U;
                int v0 = mesh.V;
                double W0_R = (z2 - z1) / (mesh.W);

                XYZ H = new XYZ(((x2 - x1) / u0) * (U0 - 1) + (x1), ((y2 - y1) / v0) * (V0 - 1) + (y1), (W0 - 1) * W0_R + (z1));
                return H;
            }
            return null;
        }
        /// <summary>
        /// Lists all meshes of the given discretization model for CaseNumber. Returns null when the
        /// model has no meshes.
        /// </summary>
        private List<SMeshItem> getMeshes(int discretizationModelNumber)
        {
            List<SMeshItem> meshes = new List<SMeshItem>();
            if (this.MODEL != null && this.MODEL.SMeshs != null && this.MODEL.SMeshs.Count > 0)
            {
                foreach (SMeshItem mesh in MODEL.GetSMeshScheldue(discretizationModelNumber, CaseNumber).Items.Values)
                {
                    meshes.Add(mesh);
                }
                return meshes;
            }
            return null;
        }
        /// <summary>
        /// Reads the discretization model number as the first parameter of the simulation item
        /// registered under ModelingNumber, when that item has Type 1. Otherwise returns -1.
        /// </summary>
        private int getsDiscretizationModelNumber()
        {
            SSimItem item = null;
            if (this.MODEL != null && this.MODEL.SSims != null && this.MODEL.SSims.Items != null)
            {
                item = null;
                if (MODEL.SSims.Items.TryGetValue(ModelingNumber, out item))
                {
                    if (item.Type == 1 && item.Params.Count > 0)
                    {
                        int dsolvNumber = (int)item.Params[0];
                        return dsolvNumber;
                    }
                }
            }
            return -1;
        }
        /// <summary>
        /// Looks up the same simulation item and returns the TimeMultiplicityOfResult of the solver
        /// entry named by its first parameter, or 0. CreateElementsMap repeats every stored value
        /// this many times, so 0 yields empty time series.
        /// </summary>
        private int getKr()
        {
            SSimItem item = null;
            int KR = 0;
            if (this.MODEL != null && this.MODEL.SSims != null && this.MODEL.SSims.Items != null)
            {
                item = null;
                if (MODEL.SSims.Items.TryGetValue(ModelingNumber, out item))
                {
                    if (item.Type == 1 && item.Params.Count > 0)
                    {
                        int dsolvNumber = (int)item.Params[0];
                        KR = this.MODEL.DSolv.Items[dsolvNumber].TimeMultiplicityOfResult;
                    }
                }
            }
            return KR;
        }
        /// <summary>
        /// Finds a mesh by number in the current discretization model for CaseNumber. Returns null
        /// when the model has no meshes or the number is absent.
        /// </summary>
        private SMeshItem getMeshByNumber(int meshNumber)
        {
            int discretizationModelNumber = getsDiscretizationModelNumber();
            SMeshItem springN = null;
            if (this.MODEL != null && this.MODEL.SMeshs != null && this.MODEL.SMeshs.Count > 0)
            {
                SMeshScheldue row = MODEL.GetSMeshScheldue(discretizationModelNumber, CaseNumber);
                springN = null;
                if (row.Items.TryGetValue(meshNumber, out springN))
                {
                    return springN;
                }
            }
            return null;
        }
        /// <summary>
        /// Bounds are inclusive, so a plane lying exactly on a shared mesh face counts as inside
        /// both meshes. An unknown section code gives false.
        /// </summary>
        private bool isSliceInMesh(int section, double coord, SMeshItem meshi)
        {
            if (section == 0) // X = coord
            {
                if (coord >= meshi.PointL_X && coord <= meshi.PointR_X)
                {
                    return true;
                }
            }
            else if (section == 1) // Y = coord
            {
                if (coord >= meshi.PointL_Y && coord <= meshi.PointR_Y)
                {
                    return true;
                }
            }
            else if (section == 2) // Z = coord
            {
                if (coord >= meshi.PointL_Z && coord <= meshi.PointR_Z)
                {
                    return true;
                }
            }
            return false;
        }
        /// <summary>
        /// Returns the four corners of the rectangle where the cut plane crosses the mesh box,
        /// converted from meters. The corners are ordered around the rectangle so they form a
        /// closed loop for ResultsFace. Returns null when the plane misses the mesh.
        /// </summary>
        private List<XYZ> CreateContour(int section, double coord, SMeshItem meshi)
        {
            if (this.isSliceInMesh(section, coord, meshi))
            {
                // coord is converted only here, after the in-mesh test, because that test compares
                // values in meters.
                coord = ZenveRix.Utils.Convert.FromMeters(coord);
                List<XYZ> XYZS = new List<XYZ>();
                XYZ pl = new XYZ(ZenveRix.Utils.Convert.FromMeters(meshi.PointL_X), ZenveRix.Utils.Convert.FromMeters(meshi.PointL_Y), ZenveRix.Utils.Convert.FromMeters(meshi.PointL_Z));
                XYZ pr = new XYZ(ZenveRix.Utils.Convert.FromMeters(meshi.PointR_X), ZenveRix.Utils.Convert.FromMeters(meshi.PointR_Y), ZenveRix.Utils.Convert.FromMeters(meshi.PointR_Z));

                if (section == 0)
                {
                    XYZS.Add(new XYZ(coord, pl.Y, pl.Z));
                    XYZS.Add(new XYZ(coord, pr.Y, pl.Z));
                    XYZS.Add(new XYZ(coord, pr.Y, pr.Z));
                    XYZS.Add(new XYZ(coord, pl.Y, pr.Z));
                }
                else if (section == 1)
                {
                    XYZS.Add(new XYZ(pl.X, coord, pl.Z));
                    XYZS.Add(new XYZ(pl.X, coord, pr.Z));
                    XYZS.Add(new XYZ(pr.X, coord, pr.Z));
                    XYZS.Add(new XYZ(pr.X, coord, pl.Z));
                }
                else if (section == 2)
                {
                    XYZS.Add(new XYZ(pl.X, pl.Y, coord));
                    XYZS.Add(new XYZ(pr.X, pl.Y, coord));
                    XYZS.Add(new XYZ(pr.X, pr.Y, coord));
                    XYZS.Add(new XYZ(pl.X, pr.Y, coord));
                }
                return XYZS;
            }
            return null;
        }
        /// <summary>
        /// Registers one slice. It records the slice's axis, builds a contour for every mesh (null
        /// where the plane misses), and loads values by view type. Code 12 loads two component
        /// value types into DATA_V1 and DATA_V2; codes 10 and 11 load ValueType into DATA. Any
        /// other code records the section but adds no contour or data.
        /// </summary>
        private void AddSlice( 
            int viewTypeCode,
            SliceInfo slice, 
            int CaseNum, int ModelingNum, int TypeOfFindValue, int ValueType)
        {
            int section = slice.SliceSection;
            if (this.SECTIONS == null)
            {
                this.SECTIONS = new List<int>();
            }
            this.SECTIONS.Add(section);

            Dictionary<int, Dictionary<double, List<KeyValuePair<XYZ, double>>>> DATA;

            Dictionary<int, List<XYZ>> Dict_ = new Dictionary<int, List<XYZ>>();

            double sliceCoord = slice.SliceCoord;

            int discretizationModelNumber = getsDiscretizationModelNumber();
            // Dictionary.Add throws if two meshes share a Number, so mesh numbers must be unique
            // within the discretization model.
            foreach (SMeshItem mesh in this.getMeshes(discretizationModelNumber))
            {
                List<XYZ> XYZS = this.CreateContour(section, sliceCoord, mesh);
                Dict_.Add(mesh.Number, XYZS);
            }
            switch (viewTypeCode)
            {
                // The pair of value types depends on the cut axis. In CreateElementsMap the V1
                // values become the lower-numbered in-plane axis component and the V2 values the
                // higher one; for an X cut they become Y and Z.
                case 12:
                    {
                        int V1 = 0;
                        int V2 = 0;
                        if (section == 0)
                        {
                            V1 = 622;
                            V2 = 623;
                        }
                        else if (section == 1)
                        {
                            V1 = 621;
                            V2 = 623;
                        }
                        else if (section == 2)
                        {
                            V1 = 621;
                            V2 = 622;
                        }
                        // Value position 2 makes findSpecificCoordInMesh snap to the nearest grid
                        // node rather than to the containing cell.
                        Dictionary<int, Dictionary<double, List<KeyValuePair<XYZ, double>>>> DATA1 = GetValue(Dict_, section, slice.SliceCoord, CaseNum, V1, 2, ModelingNum, discretizationModelNumber, TypeOfFindValue);
                        Dictionary<int, Dictionary<double, List<KeyValuePair<XYZ, double>>>> DATA2 = GetValue(Dict_, section, slice.SliceCoord, CaseNum, V2, 2, ModelingNum, discretizationModelNumber, TypeOfFindValue);


                        // The contours are appended in the same step as both component lists, so
                        // FACECONTOURS stays index-aligned with DATA_V1 and DATA_V2.
                        if (this.FACECONTOURS == null) { this.FACECONTOURS = new List<Dictionary<int, List<XYZ>>>(); } this.FACECONTOURS.Add(Dict_);
                        if (this.DATA_V1 == null) { this.DATA_V1 = new List<Dictionary<int, Dictionary<double, List<KeyValuePair<XYZ, double>>>>>(); }
                        if (this.DATA_V2 == null) { this.DATA_V2 = new List<Dictionary<int, Dictionary<double, List<KeyValuePair<XYZ, double>>>>>(); }
                        this.DATA_V1.Add(DATA1);
                        this.DATA_V2.Add(DATA2);

                        break;
                    }
                    
                case 10:
                case 11:
                    {
                        DATA = GetValue(Dict_, section, slice.SliceCoord, CaseNum, ValueType, 2, ModelingNum, discretizationModelNumber, TypeOfFindValue);

                        
                        // The contours are appended in the same step as DATA, keeping the two
                        // lists index-aligned for the scalar branch.
                        if (this.FACECONTOURS == null) { this.FACECONTOURS = new List<Dictionary<int, List<XYZ>>>(); } this.FACECONTOURS.Add(Dict_);
                        if (this.DATA == null) { this.DATA = new List<Dictionary<int, Dictionary<double, List<KeyValuePair<XYZ, double>>>>>(); } this.DATA.Add(DATA);
                        break;
                    }
            }
        }
        private ResultsFace CreateResultsFace(KeyValuePair<int, List<XYZ>> kvp)
        {
            List<XYZ> XYZS = kvp.Value;
            List<XYZ> Points = new List<XYZ>();
            foreach (XYZ xyz in XYZS)
            {
                Points.Add(xyz);
            }

            ResultsFace fASD_ResultsFace0 = new ResultsFace();
            fASD_ResultsFace0.Loops = new List<IList<XYZ>>();
            fASD_ResultsFace0.ValuePoints = new List<XYZ>();
            fASD_ResultsFace0.Loops.Add(Points);
            fASD_ResultsFace0.Build(doc_, false);

            return fASD_ResultsFace0;
        }

        /// <summary>
        /// Stores the colours, document, model and vector scale. Then it adds every slice whose
        /// SliceDisplay is set, in list order, with TypeOfFindValue 0, the only mode
        /// findDataFromSVALUE handles.
        /// </summary>
        public SliceResultsDataGeneral(Document doc, IxnotecModel model, List<SliceInfo> list, int viewTypeCode, int valueTypeCode, int caseNum, int modelingNum, double UnitVectorLength, Color SliceColor0, Color SliceContourColor0, Color MeshContourColor0) : base()
        {
            SliceColor = SliceColor0;
            SliceContourColor = SliceContourColor0;
            MeshContourColor = MeshContourColor0;
            doc_ = doc;
            MODEL = model;
            this.UnitVectorLength = UnitVectorLength;
            foreach (SliceInfo slice in list)
            {
                if (slice.SliceDisplay)
                {
                    this.AddSlice(viewTypeCode, slice, caseNum, modelingNum, 0, valueTypeCode);
                }
            }
        }

        /// <summary>
        /// CreateDomainPoints does no work in this class, so this always returns -1.
        /// </summary>
        public override int CreateData()
        {
            this.CreateDomainPoints();
            return -1;
        }

        /// <summary>
        /// Creates the result elements from the stored slices. Scalar data takes precedence; the
        /// vector branch runs only when no scalar data exists and the contours and both component
        /// lists have equal counts. In both branches i walks FACECONTOURS and the data lists in
        /// step. The range accumulates over all faces, so the last MinValue and MaxValue written
        /// cover every face processed. Always returns 0.
        /// </summary>
        public override int CreateElementsMap()
        {
            int i = 0;
            double maxValue = double.MinValue;
            double minValue = double.MaxValue;

            Dictionary<double, List<KeyValuePair<XYZ, double>>> DATA_val = null;
            Dictionary<double, List<KeyValuePair<XYZ, double>>> DATA_vec = null;

            List<ElementId> ids = new List<ElementId>();
            if (FACECONTOURS != null && FACECONTOURS.Count > 0 && DATA != null && DATA.Count > 0)
            {
                foreach (Dictionary<int, List<XYZ>> contours in FACECONTOURS)
                {
                    foreach (KeyValuePair<int, List<XYZ>> keyValuePair in contours)
                    {
                        // The face is built in the document before the data lookup. A mesh without
                        // data still gets an element, but its id is not collected for hiding.
                        if (keyValuePair.Value == null) continue;
                        ResultsFace resultsFace = CreateResultsFace(keyValuePair);
                        List<List<double>> valueVectorsGrid = new List<List<double>>();
                        if (DATA[i].TryGetValue(keyValuePair.Key, out DATA_val) && DATA_val != null)
                        {
                            // Value points come from the first time moment only; later moments
                            // must list the same points in the same order.
                            foreach (KeyValuePair<double, List<KeyValuePair<XYZ, double>>> kvp in DATA_val)
                            {
                                foreach (KeyValuePair<XYZ, double> point in kvp.Value)
                                {
                                    resultsFace.ValuePoints.Add(point.Key);
                                }
                                break;
                            }

                            int KR = getKr();
                            // For each point the series holds every moment's value repeated KR
                            // times. Example: moments with values 5, 7, 9 and KR = 2 give 5, 5, 7,
                            // 7, 9, 9.
                            for (int count = 0; count < resultsFace.ValuePoints.Count; count++)
                            {
                                List<double> list = new List<double>();
                                foreach (List<KeyValuePair<XYZ, double>> VALS in DATA_val.Values)
                                {
                                    for (int j = 0; j < KR; j++)
                                    {
                                        KeyValuePair<XYZ, double> VAL = VALS[count];
                                        list.Add(VAL.Value);
                                    }
                                    if (VALS[count].Value > maxValue) maxValue = VALS[count].Value;
                                    if (VALS[count].Value < minValue) minValue = VALS[count].Value;
                                }
                                valueVectorsGrid.Add(list);
                            }

                            // An empty time dictionary with no range yet sets the range to 0 to 1
                            // so it has a non-zero span; later faces keep extending it from there.
                            if (DATA_val.Count == 0 && minValue > maxValue) { minValue = 0; maxValue = 1; }

                            MinValue = minValue;
                            MaxValue = maxValue;
                            resultsFace.AddValue(ModelingNumber, CaseNumber, ValueTypeCode, resultsFace.ValuePoints, valueVectorsGrid);
                            ids.Add(resultsFace.RevitElement.Id);
                        }
                    }
                    ++i;
                }
            }
            else if (FACECONTOURS != null && DATA_V1 != null && DATA_V2 != null && FACECONTOURS.Count > 0 && DATA_V1.Count > 0 && DATA_V2.Count > 0
                && FACECONTOURS.Count == DATA_V1.Count && DATA_V1.Count == DATA_V2.Count)
            {
                i = 0;
                // The vector range is tracked separately from the scalar one and measures scaled
                // vector lengths.
                double minValueVector = double.MaxValue;
                double maxValueVector = double.MinValue;

                foreach (Dictionary<int, List<XYZ>> contours in FACECONTOURS)
                {
                    foreach (KeyValuePair<int, List<XYZ>> keyValuePair in contours)
                    {
                        int num = keyValuePair.Key;
                        if (keyValuePair.Value == null) continue;
                        ResultsFace resultsFace = CreateResultsFace(keyValuePair);
                        List<List<XYZ>> valueVectorsGrid = new List<List<XYZ>>();
                        DATA_val = null;
                        DATA_vec = null;

                        if (DATA_V1[i].TryGetValue(num, out DATA_val) && DATA_val != null)
                        {
                            if (DATA_V2[i].TryGetValue(num, out DATA_vec) && DATA_vec != null)
                            {
                                foreach (KeyValuePair<double, List<KeyValuePair<XYZ, double>>> kvp in DATA_val)
                                {
                                    foreach (KeyValuePair<XYZ, double> point in kvp.Value)
                                    {
                                        resultsFace.ValuePoints.Add(point.Key);
                                    }
                                    break;
                                }

                                int KR = getKr();


                                for (int j = 0; j < resultsFace.ValuePoints.Count; j++)
                                {
                                    List<XYZ> list = new List<XYZ>();
                                    // The k-th moment of each component is taken by position, so
                                    // both dictionaries must enumerate their moments in the same
                                    // order.
                                    for (int k = 0; k < DATA_val.Values.Count; k++)
                                    {
                                        List<KeyValuePair<XYZ, double>> VALS = DATA_val.Values.ToList<List<KeyValuePair<XYZ, double>>>()[k];
                                        List<KeyValuePair<XYZ, double>> VECS = DATA_vec.Values.ToList<List<KeyValuePair<XYZ, double>>>()[k];

                                        KeyValuePair<XYZ, double> VAL = VALS[j];
                                        // Both components are converted from meters to model units
                                        // before the in-plane vector is formed.
                                        double vL = ZenveRix.Utils.Convert.FromMeters(VAL.Value);

                                        KeyValuePair<XYZ, double> VEC = VECS[j];
                                        double vC = ZenveRix.Utils.Convert.FromMeters(VEC.Value);


                                        XYZ ds = null;
                                        // The cut axis gets a zero component; the V1 value goes to
                                        // the lower remaining axis and the V2 value to the higher
                                        // one. Example: an X cut with components 1 and 2 gives (0,
                                        // 1, 2) before scaling.
                                        if (SECTIONS[i] == 0) // x = const
                                        {
                                            ds = new XYZ(0, vL, vC);
                                        }
                                        if (SECTIONS[i] == 1) // y = const
                                        {
                                            ds = new XYZ(vL, 0, vC);
                                        }
                                        if (SECTIONS[i] == 2) // z = const
                                        {
                                            ds = new XYZ(vL, vC, 0);
                                        }

                                        // Example: converted components 3 and 4 with
                                        // UnitVectorLength 0.5 give a tracked length of 2.5.
                                        double length = ds.GetLength() * this.UnitVectorLength;
                                        if (length > maxValueVector) maxValueVector = length;
                                        if (length < minValueVector) minValueVector = length;

                                        // Each vector is scaled and repeated KR times, matching
                                        // the layout of the scalar series.
                                        for (int l = 0; l < KR; l++)
                                        {
                                            list.Add(ds * this.UnitVectorLength);
                                        }
                                    }
                                    valueVectorsGrid.Add(list);
                                }

                                if (DATA_val.Count == 0 && minValueVector > maxValueVector) { minValueVector = 0; maxValueVector = 1; }

                                MinValue = minValueVector;
                                MaxValue = maxValueVector;
                                resultsFace.AddValue(ModelingNumber, CaseNumber, ValueTypeCode, resultsFace.ValuePoints, valueVectorsGrid);
                                ids.Add(resultsFace.RevitElement.Id);
                            }
                        }
                    }
                    ++i;
                }
            }


            // Every view whose name differs from the active view's name gets the new elements
            // hidden, so the results stay visible only in the active view. Elements that cannot be
            // hidden in a given view are left out for that view.
            using (var viewCollector = new FilteredElementCollector(doc_))
            {
                var views = viewCollector.OfClass(typeof(View)).ToElements();
                foreach (View view in views)
                {
                    // Views are compared by name, so any other view that shares the active view's
                    // name is also left unchanged.
                    if (view.Name != doc_.ActiveView.Name)
                    {
                        List<ElementId> elems = new List<ElementId>();
                        foreach (ElementId id in ids)
                        {
                            Element element = doc_.GetElement(id);
                            if (element.CanBeHidden(view))
                            {
                                elems.Add(id);
                            }
                        }
                        if (elems.Count > 0)
                        {
                            view.HideElements(elems);
                        }
                    }

                }
            }
            return 0;
        }


        public void SetFaceContoursAndResultsData(List<List<XYZ>> contours, List<Dictionary<double, List<KeyValuePair<XYZ, double>>>> data)
        {
        }
        protected override int CreateDomainPoints()
        { return 0; }
    }
}
