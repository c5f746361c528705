/*
 * Wraps one planar result face stored in a Revit model as a DirectShape element. BuildGeometry
 * tessellates the outline loops, Build creates the DirectShape, assigns that geometry and attaches
 * an extensible-storage entity, and the BuildValuePoints methods sample positions on the geometry.
 * Result values live in one serialized byte blob in the entity's values_storage field. Every
 * AddValue overload deserializes the blob, appends to the record keyed by modeling number, case
 * number and value type, then serializes it and writes it back; the Get methods deserialize it and
 * read one time segment. The schema is held in static fields and resolved lazily by InitSchema.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using System.Windows.Forms;

using Autodesk.Revit.DB;
using Autodesk.Revit.ApplicationServices;
using Autodesk.Revit.DB.ExtensibleStorage;

using Autodesk.Revit.DB.Structure;

namespace Alviria.Revit.Ixnotec
{
    public partial class ResultsFace
    {
        /// <summary>
        /// Schema shared by every instance; it stays null until InitSchema runs, which each
        /// constructor and Build trigger.
        /// </summary>
        public static Schema s_ResultsFaceEntitySchema = null;

        /// <summary>
        /// Fixed identifier used both to look up an existing schema in the session and to build a
        /// new one, so entities written earlier are found again.
        /// </summary>
        public static Guid s_ResultsFaceEntitySchemaGUID = new Guid("{92A5B8A7-72D6-429F-9642-6D54CA754983}");

        /// <summary>
        /// Model points sampled by the BuildValuePoints methods; they are only collected here, and
        /// results are stored separately through AddValue.
        /// </summary>
        private List<XYZ> m_ValuePoints;
        /// <summary>
        /// Outline loops of the face, each a vertex list treated as closed. BuildGeometry uses them
        /// as the loops of a single tessellated face.
        /// </summary>
        private List<IList<XYZ>> m_Loops;
        /// <summary>
        /// Element holding the geometry and the entity. When it is null, every AddValue call does
        /// nothing and every Get call returns null or an empty list.
        /// </summary>
        private DirectShape m_DirectShape;

        /// <summary>
        /// Adopts an existing element only if it already carries a valid entity of this schema;
        /// otherwise the instance keeps no element. The loop and point lists are not created here.
        /// </summary>
        public ResultsFace(DirectShape element)
        {
            if (s_ResultsFaceEntitySchema == null)
                ResultsFace.InitSchema();

            if (element != null)
            {
                // GetEntity returns an invalid entity rather than a usable one when nothing is
                // stored, hence the IsValid check below.
                Entity schema_entity = element.GetEntity(s_ResultsFaceEntitySchema);
                
                if (schema_entity != null && schema_entity.IsValid())
                {
                    m_DirectShape = element;
                }
            }
        }

        /// <summary>
        /// Fresh instance for a face that is not yet in the model: empty loops and points, no
        /// element until Build is called.
        /// </summary>
        public ResultsFace()
        {
            if (s_ResultsFaceEntitySchema == null)
                ResultsFace.InitSchema();

            m_Loops = new List<IList<XYZ>>();
            m_ValuePoints = new List<XYZ>();
            m_DirectShape = null;
        }

        /// <summary>
        /// Tests the point against this instance's own loops through the overload below.
        /// </summary>
        public bool IsPointOnBorder(XYZ xyz)
        {
            List<IList<XYZ>> loops = m_Loops;

            return IsPointOnBorder(loops, xyz);
        }

        /// <summary>
        /// Walks every edge of every loop, closing each loop by pairing the last vertex with the
        /// first. For a four-vertex loop the segments are 0-1, 1-2, 2-3 and 3-0. Returns true on
        /// the first segment that GeometryHelpers.IsPointOnSegment accepts; empty loops contribute
        /// no segments.
        /// </summary>
        public bool IsPointOnBorder(List<IList<XYZ>> loops, XYZ xyz)
        {
            foreach (IList<XYZ> xyz_list in loops)
            {
                for (int i = 0; i < xyz_list.Count; i++)
                {
                    XYZ begin = xyz_list[i];
                    XYZ end = null;

                    // Wrap-around step that yields the closing edge of the loop.
                    if (i == xyz_list.Count - 1)
                        end = xyz_list[0];
                    else
                        end = xyz_list[i + 1];

                    if (GeometryHelpers.IsPointOnSegment(begin, end, xyz))
                        return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Turns all loops into one tessellated face with no material and runs Revit's
        /// TessellatedShapeBuilder on it. The result is whatever geometry objects the builder
        /// produced, or an empty list when the build reports invalid data.
        /// </summary>
        public List<GeometryObject> BuildGeometry()
        {
            List<TessellatedFace> faces = new List<TessellatedFace>();

            IList<IList<XYZ>> ilist = m_Loops;
            // All loops go into one face, so the first loop acts as the outer boundary and any
            // further loops as openings of the same face.
            faces.Add(new TessellatedFace(ilist, ElementId.InvalidElementId));

            TessellatedShapeBuilder tsb = new TessellatedShapeBuilder();
            // The face set is opened as not solid, since a single flat face cannot enclose a
            // volume.
            tsb.OpenConnectedFaceSet(false);

            foreach (TessellatedFace face in faces)
            {
                // A face lacking enough loops or vertices is skipped; the set may then be empty,
                // and the build result decides what comes back.
                if (tsb.DoesFaceHaveEnoughLoopsAndVertices(face) == true)
                {
                    tsb.AddFace(face);
                }
            }

            tsb.CloseConnectedFaceSet();
            // A solid is requested, and with the Salvage fallback the builder may return mesh-type
            // geometry instead. That is why BuildValuePoints handles both Solid and Mesh.
            tsb.Target = TessellatedShapeBuilderTarget.Solid;
            tsb.Fallback = TessellatedShapeBuilderFallback.Salvage;
           

            tsb.Build();
            TessellatedShapeBuilderResult outcome = tsb.GetBuildResult();

            if (outcome.HasInvalidData == false)
            {
                List<GeometryObject> result = (List<GeometryObject>)outcome.GetGeometricalObjects();
                // Keeps this instance reachable until this point; the same call ends every other
                // method here.
                GC.KeepAlive(this);

                return result;
            }

            GC.KeepAlive(this);

            return new List<GeometryObject>();
        }

        /// <summary>
        /// Appends sample points for each geometry object. For a solid, only its first face is
        /// sampled on a UV grid over that face's bounding box; for a mesh, every triangle vertex is
        /// added, so vertices shared by triangles appear several times. Other geometry types are
        /// ignored.
        /// </summary>
        public void BuildValuePoints(List<GeometryObject> geometry)
        {
            foreach (GeometryObject geo in geometry)
            {
                if (geo.GetType() == typeof(Solid))
                {
                    System.Collections.IEnumerator faces = ((Solid)geo).Faces.GetEnumerator();

                    try
                    {
                        if (faces.MoveNext())
                        {
                            Face face = (Face)faces.Current;

                            BoundingBoxUV aabb = face.GetBoundingBox();
                            // Extent of the face in its own parameter space, which the configured
                            // cell sizes divide.
                            var width = aabb.Max.U - aabb.Min.U;
                            var height = aabb.Max.V - aabb.Min.V;
                            // Default step of one meter in Revit internal units; it stays in force
                            // when the configured cell size is not positive or yields zero
                            // columns.
                            var uStep = Alviria.Revit.Utils.UnitConverter.ToInternalFromMeters(1.0);
					        {
						        if (Pyrotext.MainCfg.Instance.ValuePointGrid_CellSizeH > 0.0)
						        {
							        // Column count is truncated. For example, width 10 and cell
							        // size 3 give 3 columns; with a minimum of 5 the step becomes
							        // 10/5 = 2, otherwise 10/3.
							        var cols = (int)(width / Pyrotext.MainCfg.Instance.ValuePointGrid_CellSizeH);
							        if (cols > 0)
							        {
								        if (cols < Pyrotext.MainCfg.Instance.ValuePointGrid_MinColCount)
								        {
									        uStep = width / Pyrotext.MainCfg.Instance.ValuePointGrid_MinColCount;
								        }
								        else
								        {
									        uStep = width / cols;
								        }
							        }
						        }
					        }
                            // Row step follows the same rule as the column step, using the
                            // vertical cell size and the minimum row count.
                            var vStep = Alviria.Revit.Utils.UnitConverter.ToInternalFromMeters(1.0);
					        {
						        if (Pyrotext.MainCfg.Instance.ValuePointGrid_CellSizeV > 0.0)
						        {
							        var rows = (int)(height / Pyrotext.MainCfg.Instance.ValuePointGrid_CellSizeV);
							        if (rows > 0)
							        {
								        if (rows < Pyrotext.MainCfg.Instance.ValuePointGrid_MinRowCount)
								        {
									        vStep = height / Pyrotext.MainCfg.Instance.ValuePointGrid_MinRowCount;
								        }
								        else
								        {
									        vStep = height / rows;
								        }
							        }
						        }
					        }

                            // The grid starts at the minimum corner and stops before the maximum,
                            // so the far U and V edges are added by the extra evaluations below.
                            // With min U 0, max U 4 and step 2, the grid U values are 0 and 2, and
                            // the last column adds U = 4.
                            for (var u = aabb.Min.U; u < aabb.Max.U; u = u + uStep)
                            {
                                for (var v = aabb.Min.V; v < aabb.Max.V; v = v + vStep)
                                {
                                    UV uv = new UV(u, v);
                                    m_ValuePoints.Add(face.Evaluate(uv));

                                    double next_u = u + uStep;

                                    // Last column but not last row: adds the matching point on the
                                    // max-U edge.
                                    if (next_u >= aabb.Max.U && v + vStep < aabb.Max.V)
                                    {
                                        UV uv2 = new UV(aabb.Max.U, v);
                                        m_ValuePoints.Add(face.Evaluate(uv2));
                                    }
                                    else if (next_u < aabb.Max.U && v + vStep >= aabb.Max.V)
                                    {
                                        UV uv2 = new UV(u, aabb.Max.V);
                                        m_ValuePoints.Add(face.Evaluate(uv2));
                                    }
                                    else if (next_u >= aabb.Max.U && v + vStep >= aabb.Max.V)
                                    {
                                        UV uv2 = new UV(aabb.Max.U, aabb.Max.V);
                                        m_ValuePoints.Add(face.Evaluate(uv2));
                                    }
                                }
                            }
                        }
                    }
                    finally
                    {
                        // The non-generic enumerator is disposed only if it implements
                        // IDisposable, mirroring what a foreach loop would do.
                        IDisposable disposable = faces as IDisposable;
                        if (disposable != null)
                            disposable.Dispose();
                    }
                }
                else if (geo.GetType() == typeof(Mesh))
                {
                    Mesh mesh = (Mesh)geo;

                    // Vertices are taken per triangle, three at a time, without removing
                    // duplicates.
                    for (int i = 0; i < mesh.NumTriangles; i++)
                    {
                        MeshTriangle triangle = mesh.get_Triangle(i);
                        m_ValuePoints.Add(triangle.get_Vertex(0));
                        m_ValuePoints.Add(triangle.get_Vertex(1));
                        m_ValuePoints.Add(triangle.get_Vertex(2));
                    }
                }
            }

            GC.KeepAlive(this);
        }

        /// <summary>
        /// Forwards to the three-argument overload with true as the last argument.
        /// </summary>
        public void BuildValuePoints2(List<GeometryObject> geometry, double meshSize)
        {
            BuildValuePoints2(geometry, meshSize, true);
        }

        /// <summary>
        /// Adds exactly one point, the start of the first curve of the first edge loop found on a
        /// solid's faces, then returns at once. Nothing is added when no solid contributes an edge
        /// curve.
        /// </summary>
        public void BuildSingleValuePoint(List<GeometryObject> geometry)
        {
            foreach (GeometryObject geo in geometry)
            {
                if (geo.GetType() == typeof(Solid))
                {
                    System.Collections.IEnumerator faces = ((Solid)geo).Faces.GetEnumerator();

                    try
                    {
                        while (faces.MoveNext())
                        {
                            Face face = (Face)faces.Current;

                            // Faces and loops with no curves are skipped, so the search moves on
                            // to the next loop or face.
                            using (IEnumerator<CurveLoop> eloops = face.GetEdgesAsCurveLoops().GetEnumerator())
                            {
                                while (eloops.MoveNext())
                                {
                                    CurveLoop eloop = eloops.Current;

                                    using (IEnumerator<Curve> ecurves = eloop.GetEnumerator())
                                    {
                                        if (ecurves.MoveNext())
                                        {
                                            Curve curve = ecurves.Current;
                                            m_ValuePoints.Add(curve.GetEndPoint(0));
                                            GC.KeepAlive(this);
                                            return;
                                        }
                                    }
                                }
                            }
                        }
                    }
                    finally
                    {
                        IDisposable disposable = faces as IDisposable;
                        if (disposable != null)
                            disposable.Dispose();
                    }
                }
            }

            GC.KeepAlive(this);
            return;
        }

        /// <summary>
        /// Creates a generic-model DirectShape in the document and names it after its element id.
        /// It then builds the geometry and, if requested, samples value points from it. Like any
        /// element creation, this needs an open transaction on the document.
        /// </summary>
        public void Build(Autodesk.Revit.DB.Document document, bool buildValuePoints)
        {
            BuiltInCategory category = BuiltInCategory.OST_GenericModel;
            DirectShape geometry = DirectShape.CreateElement(document, new ElementId(category));
            // Stored before the geometry is built, so the element reference is kept even when the
            // build yields nothing.
            m_DirectShape = geometry;

            string name = string.Format("Импортированный объект id({0})", geometry.Id.IntegerValue);
            geometry.Name = name;
            m_DirectShape.ApplicationId = "alviria_ixnotec_flat_text_importer";
            m_DirectShape.ApplicationDataId = "alviria_ixnotec";
            // Value points are sampled from the freshly built geometry before it is handed to the
            // element.
            List<GeometryObject> geometries = BuildGeometry();

            if (buildValuePoints)
            {
                BuildValuePoints(geometries);
            }

            // Shape and entity are attached only when geometry was produced. With empty geometry
            // the element is left without a shape or entity, and later AddValue calls find no
            // valid entity.
            if (geometries.Count > 0)
            {
                m_DirectShape.SetShape(geometries);

                // Refreshes the static schema before the entity is created from it.
                ResultsFace.InitSchema();

                Entity entity = new Entity(s_ResultsFaceEntitySchema);
                entity.Set<bool>("generated", true);

                // Starts the entity with an empty blob; the read side treats an empty blob as
                // empty storage and skips deserialization.
                List<byte> bytes = new List<byte>();

                entity.Set<IList<byte>>("values_storage", bytes);

                m_DirectShape.SetEntity(entity);
            }

            GC.KeepAlive(this);
        }

        /// <summary>
        /// Appends one vector sample at xyz, made of one vector per time segment, to the record
        /// keyed by the three numbers. The whole blob is read, modified, re-serialized and written
        /// back on each call, so it must run inside a transaction. Writing is limited to the vendor
        /// set on the schema.
        /// </summary>
        public void AddValue(int modelingNum, int caseNum, int valueType, XYZ xyz, List<XYZ> values)
        {
            if (m_DirectShape != null)
            {
                DirectShape geometry = m_DirectShape;
                Entity entity = geometry.GetEntity(s_ResultsFaceEntitySchema);

                if (entity != null && entity.IsValid())
                {
                    ValuesStorage storage = new ValuesStorage();
                    IList<byte> bytes = entity.Get<IList<byte>>("values_storage");

                    // A null or empty blob leaves a new, empty storage, so the first AddValue on a
                    // fresh element starts from nothing.
                    if (bytes != null && bytes.Count > 0)
                    {
                        byte[] data = new byte[bytes.Count];
                        bytes.CopyTo(data, 0);
                        storage.Deserialize(data);
                    }

                    VectorValueData vvdata = storage.GetVectorValue(modelingNum, caseNum, valueType);

                    // Missing record for this key combination: one is created and registered, so
                    // later calls with the same key append to it.
                    if (vvdata == null)
                    {
                        vvdata = new VectorValueData(modelingNum, caseNum, valueType);
                        storage.AddValue(vvdata);
                    }

                    List<ValuePoint> valpoints = new List<ValuePoint>();

                    // Each XYZ is copied into a ValuePoint by its three coordinates; list position
                    // is the time segment read by GetVector.
                    foreach (XYZ point in values)
                        valpoints.Add(new ValuePoint(point.X, point.Y, point.Z));

                    VectorValuePoint vvpoint = new VectorValuePoint(new ValuePoint(xyz.X, xyz.Y, xyz.Z), valpoints);
                    vvdata.AddValuePoint(vvpoint);

                    // Re-serializes everything, including records for other keys, and replaces the
                    // stored array as a whole.
                    List<byte> bytearray = new List<byte>(storage.Serialize());

                    entity.Set<IList<byte>>("values_storage", bytearray);

                    m_DirectShape.SetEntity(entity);
                }
            }

            GC.KeepAlive(this);
        }

        /// <summary>
        /// Batch form of the vector AddValue. Each position in xyzList pairs with the list at the
        /// same index in values. If the two counts differ, no point is added, but the record may
        /// still be created and the blob is rewritten.
        /// </summary>
        public void AddValue(int modelingNum, int caseNum, int valueType, List<XYZ> xyzList, List<List<XYZ>> values)
        {
            if (m_DirectShape != null)
            {
                DirectShape geometry = m_DirectShape;
                Entity entity = geometry.GetEntity(s_ResultsFaceEntitySchema);

                if (entity != null && entity.IsValid())
                {
                    ValuesStorage storage = new ValuesStorage();
                    IList<byte> bytes = entity.Get<IList<byte>>("values_storage");

                    if (bytes != null && bytes.Count > 0)
                    {
                        byte[] data = new byte[bytes.Count];
                        bytes.CopyTo(data, 0);
                        storage.Deserialize(data);
                    }

                    VectorValueData vvdata = storage.GetVectorValue(modelingNum, caseNum, valueType);

                    if (vvdata == null)
                    {
                        vvdata = new VectorValueData(modelingNum, caseNum, valueType);
                        storage.AddValue(vvdata);
                    }

                    // Pairing is by index only, so both lists must be in matching order.
                    if (xyzList.Count == values.Count)
                    {
                        for (int i = 0; i < xyzList.Count; i++)
                        {
                            XYZ vp = xyzList[i];
                            List<XYZ> varray = values[i];

                            List<ValuePoint> valpoints = new List<ValuePoint>();

                            foreach (XYZ point in varray)
                                valpoints.Add(new ValuePoint(point.X, point.Y, point.Z));

                            VectorValuePoint vvpoint = new VectorValuePoint(new ValuePoint(vp.X, vp.Y, vp.Z), valpoints);
                            vvdata.AddValuePoint(vvpoint);
                        }
                    }

                    List<byte> bytearray = new List<byte>(storage.Serialize());

                    entity.Set<IList<byte>>("values_storage", bytearray);

                    m_DirectShape.SetEntity(entity);
                }
            }

            GC.KeepAlive(this);
        }

        /// <summary>
        /// Scalar counterpart of the single-point vector AddValue. values holds one number per time
        /// segment for the point xyz, and the list is passed to ScalarValuePoint as given.
        /// </summary>
        public void AddValue(int modelingNum, int caseNum, int valueType, XYZ xyz, List<double> values)
        {
            if (m_DirectShape != null)
            {
                DirectShape geometry = m_DirectShape;
                Entity entity = geometry.GetEntity(s_ResultsFaceEntitySchema);

                if (entity != null && entity.IsValid())
                {
                    ValuesStorage storage = new ValuesStorage();
                    IList<byte> bytes = entity.Get<IList<byte>>("values_storage");

                    if (bytes != null && bytes.Count > 0)
                    {
                        byte[] data = new byte[bytes.Count];
                        bytes.CopyTo(data, 0);
                        storage.Deserialize(data);
                    }

                    // Scalar and vector records are looked up through separate calls,
                    // GetScalarValue and GetVectorValue, on the same storage.
                    ScalarValueData svdata = storage.GetScalarValue(modelingNum, caseNum, valueType);

                    if (svdata == null)
                    {
                        svdata = new ScalarValueData(modelingNum, caseNum, valueType);
                        storage.AddValue(svdata);
                    }

                    ScalarValuePoint svpoint = new ScalarValuePoint(new ValuePoint(xyz.X, xyz.Y, xyz.Z), values);
                    svdata.AddValuePoint(svpoint);

                    List<byte> bytearray = new List<byte>(storage.Serialize());

                    entity.Set<IList<byte>>("values_storage", bytearray);

                    m_DirectShape.SetEntity(entity);
                }
            }

            GC.KeepAlive(this);
        }

        /// <summary>
        /// Batch scalar form. Points and value lists pair by index, and nothing is appended unless
        /// both counts are equal.
        /// </summary>
        public void AddValue(int modelingNum, int caseNum, int valueType, List<XYZ> xyzList, List<List<double>> values)
        {
            if (m_DirectShape != null)
            {
                DirectShape geometry = m_DirectShape;
                Entity entity = geometry.GetEntity(s_ResultsFaceEntitySchema);

                if (entity != null && entity.IsValid())
                {
                    ValuesStorage storage = new ValuesStorage();
                    IList<byte> bytes = entity.Get<IList<byte>>("values_storage");

                    if (bytes != null && bytes.Count > 0)
                    {
                        byte[] data = new byte[bytes.Count];
                        bytes.CopyTo(data, 0);
                        storage.Deserialize(data);
                    }

                    ScalarValueData svdata = storage.GetScalarValue(modelingNum, caseNum, valueType);

                    if (svdata == null)
                    {
                        svdata = new ScalarValueData(modelingNum, caseNum, valueType);
                        storage.AddValue(svdata);
                    }

                    if (xyzList.Count == values.Count)
                    {
                        for (int i = 0; i < xyzList.Count; i++)
                        {
                            XYZ vp = xyzList[i];
                            List<double> varray = values[i];

                            ScalarValuePoint svpoint = new ScalarValuePoint(new ValuePoint(vp.X, vp.Y, vp.Z), varray);
                            svdata.AddValuePoint(svpoint);
                        }
                    }

                    List<byte> bytearray = new List<byte>(storage.Serialize());

                    entity.Set<IList<byte>>("values_storage", bytearray);

                    m_DirectShape.SetEntity(entity);
                }
            }

            GC.KeepAlive(this);
        }

        /// <summary>
        /// Returns a single scalar for the key and time segment, taken from the first stored point
        /// that yields a value. A segment past the end falls back to the last value: with 3 values,
        /// segment 5 returns the value at index 2. A negative segment or a missing element, entity
        /// or record gives null.
        /// </summary>
        public double? GetValue(int modelingNum, int caseNum, int valueType, int timeSegment)
        {
            if (m_DirectShape != null)
            {
                DirectShape geometry = m_DirectShape;
                Entity entity = geometry.GetEntity(s_ResultsFaceEntitySchema);

                if (entity != null && entity.IsValid())
                {
                    ValuesStorage storage = new ValuesStorage();
                    IList<byte> bytes = entity.Get<IList<byte>>("values_storage");

                    if (bytes != null && bytes.Count > 0)
                    {
                        byte[] data = new byte[bytes.Count];
                        bytes.CopyTo(data, 0);
                        storage.Deserialize(data);
                    }

                    ScalarValueData svdata = storage.GetScalarValue(modelingNum, caseNum, valueType);

                    if (svdata != null)
                    {
                        foreach (ScalarValuePoint point in svdata.GetValuePoints())
                        {
                            // In-range segment: the value for that segment.
                            if (timeSegment >= 0 && timeSegment < point.Values.Count)
                            {
                                var res = point.Values[timeSegment];
                                GC.KeepAlive(this);
                                return res;
                            }
                            // Segment beyond the stored range: the value is clamped to the last
                            // one.
                            if (timeSegment >= 0 && timeSegment >= point.Values.Count)
                            {
                                var res = point.Values[point.Values.Count - 1];
                                GC.KeepAlive(this);
                                return res;
                            }
                        }
                    }
                }
            }

            GC.KeepAlive(this);
            return null;
        }

        /// <summary>
        /// Collects one (position, value) pair per stored point for the key, applying the same
        /// clamp to the last value for segments past the end. Points with no values, and every
        /// point when the segment is negative, are skipped; an empty list means nothing matched.
        /// </summary>
        public List<Tuple<XYZ, double>> GetValues(int modelingNum, int caseNum, int valueType, int timeSegment)
        {
            List<Tuple<XYZ, double>> result = new List<Tuple<XYZ, double>>();

            if (m_DirectShape != null)
            {
                DirectShape geometry = m_DirectShape;
                Entity entity = geometry.GetEntity(s_ResultsFaceEntitySchema);

                if (entity != null && entity.IsValid())
                {
                    ValuesStorage storage = new ValuesStorage();
                    IList<byte> bytes = entity.Get<IList<byte>>("values_storage");

                    if (bytes != null && bytes.Count > 0)
                    {
                        byte[] data = new byte[bytes.Count];
                        bytes.CopyTo(data, 0);
                        storage.Deserialize(data);
                    }

                    ScalarValueData svdata = storage.GetScalarValue(modelingNum, caseNum, valueType);

                    if (svdata != null)
                    {
                        foreach (ScalarValuePoint point in svdata.GetValuePoints())
                        {
                            if (point.Values.Count > 0 && timeSegment >= 0 && timeSegment < point.Values.Count)
                            {
                                double value = point.Values[timeSegment];
                                XYZ xyz = new XYZ(point.X, point.Y, point.Z);
                                result.Add(Tuple.Create(xyz, value));
                            }
                            else if (point.Values.Count > 0 && timeSegment >= 0 && timeSegment >= point.Values.Count)
                            {
                                double value = point.Values[point.Values.Count - 1];
                                XYZ xyz = new XYZ(point.X, point.Y, point.Z);
                                result.Add(Tuple.Create(xyz, value));
                            }
                        }
                    }
                }
            }

            GC.KeepAlive(this);
            return result;
        }

        /// <summary>
        /// Vector counterpart of GetValue. It returns the vector of the first stored point for the
        /// segment, clamped to the last vector when the segment is too large, or null.
        /// </summary>
        public XYZ GetVector(int modelingNum, int caseNum, int valueType, int timeSegment)
        {
            if (m_DirectShape != null)
            {
                DirectShape geometry = m_DirectShape;
                Entity entity = geometry.GetEntity(s_ResultsFaceEntitySchema);

                if (entity != null && entity.IsValid())
                {
                    geometry = m_DirectShape;
                    entity = geometry.GetEntity(s_ResultsFaceEntitySchema);

                    if (entity != null && entity.IsValid())
                    {
                        ValuesStorage storage = new ValuesStorage();
                        IList<byte> bytes = entity.Get<IList<byte>>("values_storage");

                        if (bytes != null && bytes.Count > 0)
                        {
                            byte[] data = new byte[bytes.Count];
                            bytes.CopyTo(data, 0);
                            storage.Deserialize(data);
                        }

                        VectorValueData vvdata = storage.GetVectorValue(modelingNum, caseNum, valueType);

                        if (vvdata != null)
                        {
                            foreach (VectorValuePoint point in vvdata.GetValuePoints())
                            {
                                if (timeSegment >= 0 && timeSegment < point.Values.Count)
                                {
                                    ValuePoint vp = point.Values[timeSegment];
                                    XYZ res = new XYZ(vp.X, vp.Y, vp.Z);
                                    GC.KeepAlive(this);
                                    return res;
                                }

                                if (timeSegment >= 0 && timeSegment >= point.Values.Count)
                                {
                                    ValuePoint vp = point.Values[point.Values.Count - 1];
                                    XYZ res = new XYZ(vp.X, vp.Y, vp.Z);
                                    GC.KeepAlive(this);
                                    return res;
                                }
                            }
                        }
                    }
                }
            }

            GC.KeepAlive(this);
            return null;
        }

        /// <summary>
        /// Vector counterpart of GetValues. Each pair holds the point's position and its vector for
        /// the segment, with the same clamping and the same skipping of empty or negative cases.
        /// </summary>
        public List<Tuple<XYZ, XYZ>> GetVectors(int modelingNum, int caseNum, int valueType, int timeSegment)
        {
            List<Tuple<XYZ, XYZ>> result = new List<Tuple<XYZ, XYZ>>();

            if (m_DirectShape != null)
            {
                DirectShape geometry = m_DirectShape;
                Entity entity = geometry.GetEntity(s_ResultsFaceEntitySchema);

                if (entity != null && entity.IsValid())
                {
                    ValuesStorage storage = new ValuesStorage();
                    IList<byte> bytes = entity.Get<IList<byte>>("values_storage");

                    if (bytes != null && bytes.Count > 0)
                    {
                        byte[] data = new byte[bytes.Count];
                        bytes.CopyTo(data, 0);
                        storage.Deserialize(data);
                    }

                    VectorValueData vvdata = storage.GetVectorValue(modelingNum, caseNum, valueType);

                    if (vvdata != null)
                    {
                        foreach (VectorValuePoint point in vvdata.GetValuePoints())
                        {
                            if (point.Values.Count > 0 && timeSegment >= 0 && timeSegment < point.Values.Count)
                            {
                                ValuePoint vp = point.Values[timeSegment];
                                XYZ vectorValue = new XYZ(vp.X, vp.Y, vp.Z);
                                XYZ origin = new XYZ(point.X, point.Y, point.Z);
                                result.Add(Tuple.Create(origin, vectorValue));
                            }
                            else if (point.Values.Count > 0 && timeSegment >= 0 && timeSegment >= point.Values.Count)
                            {
                                ValuePoint vp = point.Values[point.Values.Count - 1];
                                XYZ vectorValue = new XYZ(vp.X, vp.Y, vp.Z);
                                XYZ origin = new XYZ(point.X, point.Y, point.Z);
                                result.Add(Tuple.Create(origin, vectorValue));
                            }
                        }
                    }
                }
            }

            GC.KeepAlive(this);
            return result;
        }

        /// <summary>
        /// Direct access to the sampled point list; the setter replaces the list reference itself.
        /// </summary>
        public List<XYZ> ValuePoints
        {
            get { return m_ValuePoints; }
            set { m_ValuePoints = value; }
        }
        /// <summary>
        /// Loops used by BuildGeometry and IsPointOnBorder; assign them before calling Build.
        /// </summary>
        public List<IList<XYZ>> Loops
        {
            get { return m_Loops; }
            set { m_Loops = value; }
        }
        /// <summary>
        /// Lets callers attach or detach the element that AddValue and the Get methods read and
        /// write. No schema check is made here, unlike in the element constructor.
        /// </summary>
        public DirectShape RevitElement
        {
            get { return m_DirectShape; }
            set { m_DirectShape = value; }
        }

        /// <summary>
        /// Reuses a schema already registered under the fixed GUID; otherwise it defines one with a
        /// bool flag and a byte array field. The field names must match the strings used by Build,
        /// AddValue and the Get methods.
        /// </summary>
        public static void InitSchema()
        {
            s_ResultsFaceEntitySchema = Schema.Lookup(s_ResultsFaceEntitySchemaGUID);

            if (s_ResultsFaceEntitySchema == null)
            {
                SchemaBuilder builder = new SchemaBuilder(s_ResultsFaceEntitySchemaGUID);

                // Any add-in may read the data, but writes are limited to the vendor id set below.
                builder.SetReadAccessLevel(AccessLevel.Public);
                builder.SetWriteAccessLevel(AccessLevel.Vendor);
                builder.SetVendorId("YOUR_VENDOR_ID");
                builder.SetSchemaName("ResultsFaceData");
                builder.AddSimpleField("generated", typeof(bool));
                builder.AddArrayField("values_storage", typeof(byte));
                s_ResultsFaceEntitySchema = builder.Finish();
            }
        }

        /// <summary>
        /// Combines the key numbers and coordinates by XOR of their hash codes. offset takes part
        /// only when it is positive; zero or a negative offset gives the same result as no offset.
        /// For int arguments the hash code is the value itself, so 1, 2 and 3 contribute 1 ^ 2 ^ 3
        /// = 0.
        /// </summary>
        protected static int GetHashSumm(int modelingNum, int caseNum, int valueType, double x, double y, double z, int offset)
        {
            int hash1 = modelingNum.GetHashCode();
            int hash2 = caseNum.GetHashCode();
            int hash3 = valueType.GetHashCode();
            int hash4 = x.GetHashCode();
            int hash5 = y.GetHashCode();
            int hash6 = z.GetHashCode();

            if (offset > 0)
                return hash6 ^ hash5 ^ hash4 ^ hash3 ^ hash2 ^ hash1 ^ offset;
            else
                return hash6 ^ hash5 ^ hash4 ^ hash3 ^ hash2 ^ hash1;
        }
    }
}
