/*
 * A pass is stored as a loop of point indices into the owning model's point table, a type index
 * into the model's pass types, and an optional second index list. AsString and Parse turn it into
 * one line of integers and back. InitGeometry fills the loop from the bottom face of a Revit
 * element. ToRevitObject builds a door-frame in a fire analytical model and records the new
 * element id as the pass's link, and SetSimpleGeometry and SetOriginalGeometry later reshape that
 * linked DirectShape. Every geometry method first walks Parent to a PassScheldue and its Parent to
 * an IxnotecModel, and gives up when either step fails.
 */
using System.Collections.Generic;
using System;
using System.Linq;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.ExtensibleStorage;

namespace Alviria.Revit.Ixnotec.FlatText
{
    /// <summary>
    /// The constructor is protected, so instances come from the static Create overloads;
    /// PassScheldue.Parse uses the parameterless one and then sets Parent.
    /// </summary>
    public class Pass : IObjectBase
    {
        /// <summary>
        /// pass thickness
        /// </summary>
        int PType;
        /// <summary>
        /// contour point numbers
        /// </summary>
        List<int> PContour;
        /// <summary>
        /// all points sorted
        /// </summary>
        List<int> PAllPoints;
        /// <summary>
        /// the type (thickness) of pass
        /// </summary>
        public int PassType { get { return PType; } set { PType = value; } }
        /// <summary>
        /// pass contour point numbers
        /// </summary>
        public List<int> Contour { get { return PContour; } set { PContour = value; } }
        /// <summary>
        /// all points sorted
        /// </summary>
        public List<int> AllPoints
        {
            // AsString writes these after a 0 marker, and only when the list is non-empty.
            get { return PAllPoints; }
            set { PAllPoints = value; }
        }
        /// <summary>
        /// constructor
        /// </summary>
        protected Pass() : base()
        {
            // -1 marks a pass with no type yet, and the empty lists let AsString and Parse run on
            // a fresh instance without null checks.
            PType = -1;
            PContour = new List<int>();
            PAllPoints = new List<int>();
        }
        /// <summary>
        /// makes shape as in model
        /// </summary>
        /// <param name="doc">parent document</param>
        public virtual void SetSimpleGeometry(Autodesk.Revit.DB.Document doc)
        {
            // The Pass to PassScheldue to IxnotecModel chain supplies the point table and the link
            // registry; a detached pass returns without changing the document.
            if (!Alviria.Revit.Utils.Common.IsInstance(Parent, typeof(PassScheldue)))
            {
                GC.KeepAlive(this);
                return;
            }
            PassScheldue lSch = (PassScheldue)Parent;
            if (!Alviria.Revit.Utils.Common.IsInstance(lSch.Parent, typeof(IxnotecModel)))
            {
                GC.KeepAlive(this);
                return;
            }
            IxnotecModel lModel = lSch.Parent;
            // Only a pass that already has a link, for example one set by ToRevitObject, is
            // reshaped; nothing is created here.
            Link j = lModel.GetLink(this);
            if (j != null)
            {
                Autodesk.Revit.DB.Element lElement = doc.GetElement(new ElementId(j.ObjectId));
                if (lElement != null)
                {
                    if (Alviria.Revit.Utils.Common.IsInstance(lElement, typeof(Autodesk.Revit.DB.DirectShape)))
                    {
                        List<Autodesk.Revit.DB.XYZ> lRevPoints = new List<XYZ>();
                        // Each contour index is resolved to its Revit point in loop order.
                        foreach (int pi in PContour)
                            lRevPoints.Add(lModel.Points.Items[pi].ToRevitObject());
                        // The shape is rebuilt from the loop with no owner id and replaces the
                        // DirectShape's current geometry.
                        var lNewGeom = Alviria.Revit.Analysis.AnalyticalGeometryUtils.LoopToValidDirectShapeGeometry(lRevPoints, Autodesk.Revit.DB.ElementId.InvalidElementId);
                        ((DirectShape)lElement).SetShape(lNewGeom);
                    }
                }
            }
            GC.KeepAlive(this);
            return;
        }
        /// <summary>
        /// makes line door-frame as in ixnotec
        /// </summary>
        /// <param name="doc">parent document</param>
        public virtual void SetOriginalGeometry(Autodesk.Revit.DB.Document doc)
        {
            if (!Alviria.Revit.Utils.Common.IsInstance(Parent, typeof(PassScheldue)))
            {
                GC.KeepAlive(this);
                return;
            }
            // A frame needs at least four contour points; with fewer, the linked shape is left as
            // it is.
            if (PContour.Count < 4)
            {
                GC.KeepAlive(this);
                return;
            }
            PassScheldue lSch = (PassScheldue)Parent;
            if (!Alviria.Revit.Utils.Common.IsInstance(lSch.Parent, typeof(IxnotecModel)))
            {
                GC.KeepAlive(this);
                return;
            }
            IxnotecModel lModel = lSch.Parent;
            Link j = lModel.GetLink(this);
            if(j != null)
            {
                Autodesk.Revit.DB.Element lElement = doc.GetElement(new ElementId(j.ObjectId));
                if (lElement != null)
                {
                    if (Alviria.Revit.Utils.Common.IsInstance(lElement, typeof(Autodesk.Revit.DB.DirectShape)))
                    {
                        // Maps each component key to the contour points lying on that component's
                        // outline or on any of its floor holes, without duplicates. Example:
                        // contour [10,11,12,13] with 10 and 11 on component 3 and 12 and 13 on
                        // component 7 gives {3:[10,11], 7:[12,13]}.
                        Dictionary<int, List<int>> lWalls = new Dictionary<int, List<int>>();
                        foreach (int pi in PContour)
                        {
                            foreach (var item in lModel.Comps.Items)
                            {
                                if (item.Value.Contour.Contains(pi))
                                {
                                    if (!lWalls.ContainsKey(item.Key))
                                        lWalls.Add(item.Key, new List<int>());
                                    if (!lWalls[item.Key].Contains(pi))
                                        lWalls[item.Key].Add(pi);
                                }
                                foreach (List<int> hole in item.Value.FloorHoles)
                                {
                                    if (hole.Contains(pi))
                                    {
                                        if (!lWalls.ContainsKey(item.Key))
                                            lWalls.Add(item.Key, new List<int>());
                                        if (!lWalls[item.Key].Contains(pi))
                                            lWalls[item.Key].Add(pi);
                                    }
                                }
                            }
                        }
                        // The pass must touch exactly two components; zero, one, or three or more
                        // leave the shape unchanged.
                        if (lWalls.Count != 2)
                        {
                            GC.KeepAlive(this);
                            return;
                        }

                        List<XYZ> lRevPoints = new List<XYZ>();
                        foreach (int pi in PContour)
                            lRevPoints.Add(lModel.Points.Items[pi].ToRevitObject());

                        PassType lType = lModel.PassTypes.Items[PType];
                        List<XYZ> lWallPoints = new List<XYZ>();
                        foreach (var item in lWalls)
                            foreach (int pi in item.Value)
                                lWallPoints.Add(lModel.Points.Items[pi].ToRevitObject());

                        // The frame normal comes from a plane through the first two wall points
                        // and a point 10 units above the second, so the plane is vertical and its
                        // normal horizontal. Example: (0,0,0), (1,0,0) and (1,0,10) give a normal
                        // along ±Y. With fewer than two wall points it stays BasisX.
                        XYZ lNor = XYZ.BasisX;
                        if (lWallPoints.Count >= 2)
                            lNor = Plane.CreateByThreePoints(lWallPoints[0], lWallPoints[1], lWallPoints[1] + XYZ.BasisZ.Multiply(10)).Normal;
                        // The contour must be horizontal: the normal through its first three
                        // points has to be +Z or -Z, otherwise nothing is changed.
                        if (lRevPoints.Count >= 3)
                        {
                            XYZ lVec = Plane.CreateByThreePoints(lRevPoints[0], lRevPoints[1], lRevPoints[2]).Normal;
                            if (!(lVec.IsAlmostEqualTo(XYZ.BasisZ) || lVec.IsAlmostEqualTo(XYZ.BasisZ.Negate())))
                            {
                                GC.KeepAlive(this);
                                return;
                            }
                        }
                        var lOwnerId = Autodesk.Revit.DB.ElementId.InvalidElementId;
                        // The pass type height is in meters and is converted to Revit internal
                        // units before the frame geometry is built.
                        double h = Alviria.Revit.Utils.UnitConverter.ToInternalFromMeters(lType.Height);
                        var lNewGemoetry = Alviria.Revit.Analysis.FireAnalyticalModelDoorFrame.CreateFireAnalyticalGeometry(h, lNor, lRevPoints, lOwnerId);
                        ((Autodesk.Revit.DB.DirectShape)lElement).SetShape(lNewGemoetry);
                    }
                }
            }
            GC.KeepAlive(this);
            return;
        }

        /// <summary>
        /// makes pass frame for fire model
        /// </summary>
        /// <param name="owner">owner model</param>
        /// <returns>added direct shape or null</returns>
        public virtual Autodesk.Revit.DB.DirectShape ToRevitObject(Alviria.Revit.Analysis.FireAnalyticalModel owner, bool buildDegenerateGeometry)
        {
            if (!Alviria.Revit.Utils.Common.IsInstance(Parent, typeof(PassScheldue)))
            {
                GC.KeepAlive(this);
                return null;
            }
            PassScheldue lSch = (PassScheldue)Parent;
            if (!Alviria.Revit.Utils.Common.IsInstance(lSch.Parent, typeof(IxnotecModel)))
            {
                GC.KeepAlive(this);
                return null;
            }

            if (PContour.Count < 4)
            {
                GC.KeepAlive(this);
                return null;
            }
            IxnotecModel lModel = lSch.Parent;
            // Same component grouping as SetOriginalGeometry: component key to the contour points
            // on its outline or floor holes.
            Dictionary<int, List<int>> lWalls = new Dictionary<int, List<int>>();
            foreach (int pi in PContour)
            {
                foreach (var item in lModel.Comps.Items)
                {
                    if (item.Value.Contour.Contains(pi))
                    {
                        if (!lWalls.ContainsKey(item.Key))
                            lWalls.Add(item.Key, new List<int>());
                        if (!lWalls[item.Key].Contains(pi))
                            lWalls[item.Key].Add(pi);
                    }
                    foreach (List<int> hole in item.Value.FloorHoles)
                    {
                        if (hole.Contains(pi))
                        {
                            if (!lWalls.ContainsKey(item.Key))
                                lWalls.Add(item.Key, new List<int>());
                            if (!lWalls[item.Key].Contains(pi))
                                lWalls[item.Key].Add(pi);
                        }
                    }
                }
            }
            // With buildDegenerateGeometry set, a pass touching other than two components still
            // gets a frame; its normal then comes from whatever wall points exist, or stays BasisX
            // when there are fewer than two.
            if (lWalls.Count != 2 && !buildDegenerateGeometry)
            {
                GC.KeepAlive(this);
                return null;
            }
            List<XYZ> lRevPoints = new List<XYZ>();
            foreach (int pi in PContour)
                lRevPoints.Add(lModel.Points.Items[pi].ToRevitObject());

            PassType lType = lModel.PassTypes.Items[PType];
            List<XYZ> lWallPoints = new List<XYZ>();
            foreach (var item in lWalls)
                foreach (int pi in item.Value)
                    lWallPoints.Add(lModel.Points.Items[pi].ToRevitObject());

            XYZ lNor = XYZ.BasisX;
            if (lWallPoints.Count >= 2)
                lNor = Plane.CreateByThreePoints(lWallPoints[0], lWallPoints[1], lWallPoints[1] + XYZ.BasisZ.Multiply(10)).Normal;
            if (lRevPoints.Count >= 3)
            {
                XYZ lVec = Plane.CreateByThreePoints(lRevPoints[0], lRevPoints[1], lRevPoints[2]).Normal;
                if (!(lVec.IsAlmostEqualTo(XYZ.BasisZ) || lVec.IsAlmostEqualTo(XYZ.BasisZ.Negate())))
                {
                    GC.KeepAlive(this);
                    return null;
                }
            }

            // The new frame is added to the model's IXNOTEC_FRAME group, and that group's entity
            // is refreshed once the frame is in it.
            var group = owner.GetGroupByType(Alviria.Revit.Analysis.AnalyticalModelElementReferenceGroup.GroupType.IXNOTEC_FRAME);

            var lNewFrame = new Alviria.Revit.Analysis.FireAnalyticalModelDoorFrame(
                lNor,
                lRevPoints,
                Alviria.Revit.Utils.UnitConverter.ToInternalFromMeters(lType.Height), 
                owner
            );

            // The pass number goes first. Example: Number 5 gives "(5) " followed by the pass
            // label constant.
            var lTitle = String.Format(
                "({1}) {0}", 
                FlatText.StringConstants.FLAT_TEXT_MODEL_OBJECT_TYPE_PASS,
                Number
            );
            lNewFrame.Representation.Name = lTitle;
            lNewFrame.UpdateEntity();

            // Stores the new element id against this pass and overwrites any older link, so later
            // SetSimpleGeometry or SetOriginalGeometry calls reach this frame.
            Link j = lModel.GetLink(this);
            if (j != null)
            {
                j.ObjectId = lNewFrame.Id.IntegerValue;
            }
            else
                lModel.AddLink(this, lNewFrame.Id.IntegerValue);


            // The schema is initialized before the entity is created from it; the attached entity
            // starts with generated set to false and an empty byte list.
            ResultsFace.InitSchema();

            Entity lResultFaceEntity = new Entity(ResultsFace.s_ResultsFaceEntitySchema);
            lResultFaceEntity.Set<bool>("generated", false);
            List<byte> lValueBytesStorage = new List<byte>();
            lResultFaceEntity.Set<IList<byte>>("values_storage", lValueBytesStorage);
            lNewFrame.Representation.SetEntity(lResultFaceEntity);

            lNewFrame.SetComment(Comment);
            owner.AddObject(lNewFrame, group);

            group.UpdateEntity();

            GC.KeepAlive(this);
            // The caller gets the DirectShape itself, not the frame wrapper.
            return lNewFrame.Representation;
        }
        /// <summary>
        /// unique string with number
        /// </summary>
        /// <returns>self as string</returns>
        public override string AsString()
        {
            string lString = null;
            // Layout: number, type, the contour indices, then a 0 marker and the AllPoints indices
            // only when AllPoints is non-empty. Example: Number 5, type 2, contour [10,11,12,13]
            // and AllPoints [14,15] give "5 2 10 11 12 13 0 14 15 " before AppendNameComment runs
            // and the whole string is trimmed.
            lString = string.Format("{0} {1} ", Number, PType);
            {
                int iCnt = 0;
                while (iCnt < PContour.Count)
                {
                    lString += string.Format("{0} ", PContour[iCnt]);
                    iCnt++;
                }
            }
            if (PAllPoints.Count > 0)
            {
                lString += "0 ";
                foreach (int i in PAllPoints)
                    lString += string.Format("{0} ", i);
            }
            AppendNameComment(ref lString);
            string lResult = lString.Trim();
            GC.KeepAlive(this);
            return lResult;
        }
        /// <summary>
        /// from string with number
        /// </summary>
        /// <param name="input">input string with number</param>
        /// <returns>success</returns>
        public override bool Parse(string input)
        {
            ParseNameComment(ref input);
            string[] t = input.Split(new string[] { " ", "\t" }, StringSplitOptions.RemoveEmptyEntries);
            // At least three tokens are required: the number, the type and one more index.
            if (t.Length > 2)
            {
                try
                {
                    int i = 0;
                    Number = int.Parse(t[i++]);
                    int type = int.Parse(t[i++]);
                    PType = type;
                    // Both lists are cleared before reading. A non-integer token throws into the
                    // catch, which returns false and keeps whatever was read up to that point.
                    PContour.Clear();
                    PAllPoints.Clear();
                    // pass contour
                    bool lFirst = true;
                    while (i < t.Length)
                    {
                        int p = int.Parse(t[i]);
                        // The first 0 ends the contour and is dropped; any later 0 is kept in
                        // AllPoints, so index 0 can never be a contour point. Example: "5 2 10 11
                        // 12 13 0 14 15" gives contour [10,11,12,13] and AllPoints [14,15].
                        if (p == 0 && lFirst)
                        {
                            lFirst = false;
                            i++;
                            continue;
                        }
                        else if (lFirst)
                        {
                            PContour.Add(p);
                            i++;
                            continue;
                        }
                        PAllPoints.Add(p);
                        i++;
                    }
                    GC.KeepAlive(this);
                    return true;
                }
                catch (Exception) { }
            }
            return false;
        }
        /// <summary>
        /// fills contour from the bottom face of the element
        /// </summary>
        /// <param name="aElement">wall</param>
        /// <param name="elevation">elevation</param>
        /// <returns>success</returns>
        public virtual bool InitGeometry(Analysis.AnalyticalModelElementBase aElement, double elevation)
        {
            if (!Alviria.Revit.Utils.Common.IsInstance(Parent, typeof(PassScheldue)))
            {
                GC.KeepAlive(this);
                return false;
            }
            PassScheldue lSch = (PassScheldue)Parent;
            if (!Alviria.Revit.Utils.Common.IsInstance(lSch.Parent, typeof(IxnotecModel)))
            {
                GC.KeepAlive(this);
                return false;
            }
            IxnotecModel lModel = lSch.Parent;
            // A null or invalid element returns false and leaves the contour untouched.
            if (aElement != null && aElement.IsValid)
            {
                Options o = new Options();
                GeometryElement a = aElement.Representation.get_Geometry(o);
                if (a == null)
                {
                    GC.KeepAlive(this);
                    return false;
                }

                foreach (GeometryObject g in a)
                {
                    if (g.GetType() != typeof(Solid))
                        continue;
                    Solid s = (Solid)g;
                    for (int iCnt = 0; iCnt < s.Faces.Size; iCnt++)
                    {
                        Face f = s.Faces[iCnt];
                        XYZ fNormal = f.ComputeNormal(UV.Zero);
                        // Only faces whose normal at UV (0,0) points straight down are used, which
                        // means bottom faces.
                        if (!fNormal.IsAlmostEqualTo(XYZ.BasisZ.Negate()))
                            continue;
                        // Create txtPassage
                        IList<CurveLoop> boundaryLoops = f.GetEdgesAsCurveLoops();
                        if (0 < boundaryLoops.Count)
                        {
                            // Only the first curve loop of such a face becomes the contour.
                            CurveLoop l = boundaryLoops[0];
                            List<int> points = new List<int>();
                            foreach (Curve c in l)
                            {

                                using (IEnumerator<XYZ> j = c.Tessellate().GetEnumerator())
                                {
                                    while (j.MoveNext())
                                    {
                                        XYZ p = j.Current;
                                        // Each tessellated point is flattened to the given
                                        // elevation and registered in the model. An index equal to
                                        // the previous one is skipped, so an endpoint shared by
                                        // consecutive curves is stored once.
                                        int pi = lModel.AddPoint(new XYZ(p.X, p.Y, elevation));
                                        if (points.Count > 0)
                                        {
                                            if (points[points.Count - 1] == pi)
                                                continue;
                                        }
                                        points.Add(pi);
                                    }
                                }
                                // When the loop has come back to its first index, the repeated
                                // last index is removed, so the contour is stored open.
                                if (points.Count > 1)
                                    if (points[points.Count - 1] == points[0])
                                        points.RemoveAt(points.Count - 1);
                            }
                            // Each bottom face found replaces the contour, so when there are
                            // several, the last one wins.
                            PContour = points;
                        }
                    }
                }
                GC.KeepAlive(this);
                // Success needs at least three indices, the smallest polygon.
                return PContour.Count > 2;
            }
            GC.KeepAlive(this);
            return false;
        }
        public override LinkObjectType GetLinkObjectType()
        {
            return LinkObjectType.LOT_PASS;
        }

        public static Pass Create(
            int passtype,
            List<int> contour,
            List<int> allPoints

        )
        {
            Pass lNew = new Pass();
            lNew.PType = passtype;
            // The caller's lists are stored, not copied, so the caller's later changes to them
            // also change this pass.
            lNew.PContour = contour;
            lNew.PAllPoints = allPoints;
            return lNew;
        }

        public static Pass Create(
            int passtype,
            List<int> contour

        )
        {
            Pass lNew = new Pass();
            lNew.PType = passtype;
            // AllPoints keeps the empty list from the constructor.
            lNew.PContour = contour;
            return lNew;
        }

        public static Pass Create()
        {
            return new Pass();
        }

    }
}
