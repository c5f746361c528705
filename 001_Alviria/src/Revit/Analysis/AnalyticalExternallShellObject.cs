/*
 * Builds an analysis-model shell object either from the planar faces a caller picked on a Revit
 * element or from an existing DirectShape. The first constructor keeps the references that resolve
 * to planar faces. It matches them against the faces extracted from the element's view geometry
 * and converts each match into direct-shape geometry, moving solids by the instance transform
 * where there is one. Only when some geometry results does it create the shape, classify the
 * parent element and write the properties. The second constructor reads the same four property
 * keys back, so the key names in SetParameters and in that constructor must stay in step.
 */
using Autodesk.Revit.DB;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Alviria.Revit.Analysis
{
    /// <summary>
    /// Represents the external shell in an analysis model.
    /// </summary>
    public abstract class AnalyticalExternallShellObject : AnalyticalModelElementBase
    {
        /// <summary>
        /// Defaults that stay in place when no geometry is produced or a stored property is
        /// missing.
        /// </summary>
        protected AnalyticalExternallShellObjectSubType subtype_ = AnalyticalExternallShellObjectSubType.AESOST_Custom;
        protected string parentElementClass_ = string.Empty;
        protected string parentElementCategory_ = string.Empty;
        protected double thickness_ = 0;

        public AnalyticalExternallShellObject(Element parentElement, AnalyticalModel owner, HashSet<Reference> references)
        {
            m_AnalyticalType = AnalyticalObjectType.AOT_ExternalShellObject;
            m_Document = parentElement.Document;
            m_ParentId = parentElement.Id;
            _owner = owner;
            // Determine the corresponding material.
            this.SetMaterial();

            // With a null reference set the object keeps only its type, document, parent and
            // owner, and no shape or properties are created.
            if (references != null)
            {
                // Get the corrsponding face out of the view geometry.
                List<GeometryObject> validGeometryList = new List<GeometryObject>();
                // Distinct planar faces chosen by the caller, used below as a filter on the
                // extracted faces, so a match depends on Contains finding the object retrieved
                // here among the objects extracted later.
                List<GeometryObject> selectedGeometryList = new List<GeometryObject>();

                foreach (Reference reference in references)
                {
                    if (reference == null)
                        continue;
                    if (reference.ElementReferenceType != ElementReferenceType.REFERENCE_TYPE_SURFACE)
                        continue;
                    var geometryObject = parentElement.GetGeometryObjectFromReference(reference);
                    if (geometryObject == null)
                        continue;
                    // The exact type check drops every face kind other than PlanarFace, for
                    // example cylindrical faces.
                    if (geometryObject.GetType() != typeof(PlanarFace))
                        continue;
                    if (!selectedGeometryList.Contains(geometryObject))
                        selectedGeometryList.Add(geometryObject);
                }

                // Geometry is taken in the owner's parent view and includes non-visible objects.
                var options = new Options()
                {
                    IncludeNonVisibleObjects = true,
                    View = _owner.ParentView
                };
                var parentElementGeometryElement = parentElement.get_Geometry(options);
                // Each entry pairs a face with a transform; a null transform marks non-instance
                // geometry, which the branch below adds unchanged.
                var parentElementFaceTransformTupleList = Module1.ExtractFacesWithTransforms(parentElement, parentElementGeometryElement, null);

                List<GeometryObject> geometryObjectList = new List<GeometryObject>();
                foreach (var entry in parentElementFaceTransformTupleList)
                {
                    if (!selectedGeometryList.Contains(entry.Item1))
                        continue;
                    if (entry.Item2 == null)
                    {
                        // Non-Instance
                        ElementId materialId = m_MaterialId;
                        PlanarFace face = (PlanarFace)entry.Item1;
                        geometryObjectList.AddRange(AnalyticalGeometryUtils.FaceToValidDirectShapeGeometry(face, materialId, false));
                    }
                    else
                    {
                        // Instance
                        ElementId materialId = m_MaterialId;

                        PlanarFace face = (PlanarFace)entry.Item1;

                        // For instance geometry only solids are moved by the instance transform,
                        // and any other geometry object is added as produced.
                        foreach (GeometryObject element in AnalyticalGeometryUtils.FaceToValidDirectShapeGeometry(face, materialId, false))
                        {
                            if (element.GetType() == typeof(Solid))
                            {
                                Transform transform = entry.Item2;
                                Solid solid = (Solid)element;
                                geometryObjectList.Add(SolidUtils.CreateTransformed(solid, transform));
                            }
                            else
                            geometryObjectList.Add(element);
                        }
                    }
                }
                // If nothing was produced, for example because every reference was non-surface or
                // non-planar, the object has no shape and keeps its default properties.
                if (geometryObjectList.Count > 0)
                {
                    // The order matters: classification reads the parent through m_Document and
                    // m_ParentId, and SetParameters then writes the values that classification
                    // set.
                    this.CreateDirectShape(geometryObjectList);
                    this.DefineExternallShellObjectProperties();
                    this.SetParameters();
                }
            }
        }

        /// <summary>
        /// Each stored key is optional, and a missing dictionary or key leaves that field at its
        /// default; the material is determined last, after the base constructor has run.
        /// </summary>
        public AnalyticalExternallShellObject(DirectShape directShape, AnalyticalModel owner)
            : base(directShape, owner)
        {
            m_AnalyticalType = AnalyticalObjectType.AOT_ExternalShellObject;
            Dictionary<string, int> intProperties = GetIntProperties(directShape);
            if (intProperties != null)
            {
                if (intProperties.ContainsKey("ExternalShellSubType"))
                    subtype_ = (AnalyticalExternallShellObjectSubType)intProperties["ExternalShellSubType"];
            }

            Dictionary<string, double> doubleParameters = GetDoubleProperties(directShape);
            if (doubleParameters != null)
            {
                if (doubleParameters.ContainsKey("ExternalShellThickness"))
                    thickness_ = doubleParameters["ExternalShellThickness"];
            }

            Dictionary<string, string> stringParameters = GetStringProperties(directShape);
            if (stringParameters != null)
            {
                if (stringParameters.ContainsKey("ExternalShellParentElementClass"))
                    parentElementClass_ = stringParameters["ExternalShellParentElementClass"];
                if (stringParameters.ContainsKey("ExternalShellParentElementCategory"))
                    parentElementCategory_ = stringParameters["ExternalShellParentElementCategory"];
            }
            // Determine the corresponding material.
            this.SetMaterial();
        }

        protected AnalyticalExternallShellObject() { }

        /// <summary>
        /// Sets the corresponding parameters of the analytical model in Revit.
        /// </summary>
        protected void SetParameters()
        {
            this.SetIntProperty("ExternalShellSubType", (int)subtype_);
            this.SetStringProperty("ExternalShellParentElementClass", parentElementClass_);
            this.SetStringProperty("ExternalShellParentElementCategory", parentElementCategory_);
            this.SetDoubleProperty("ExternalShellThickness", thickness_);
        }

        /// <summary>
        /// Analyses the parent element properties to determine if it is e.g. an exterior wall..
        /// </summary>
        private void DefineExternallShellObjectProperties()
        {
            // Resets to Custom; only an element of exact type Wall in the walls category changes
            // the subtype and thickness below, so any other element stays Custom with thickness
            // unchanged.
            subtype_ = AnalyticalExternallShellObjectSubType.AESOST_Custom;


            var parentElement = m_Document.GetElement(m_ParentId);
            
            if (parentElement != null)
            {
                parentElementClass_ = parentElement.GetType().Name;
                if (parentElement.Category != null)
                {
                    if (parentElement.GetType() == typeof(Wall) && parentElement.Category.Id.IntegerValue == (int)BuiltInCategory.OST_Walls)
                    {
                        var wall = (Wall)parentElement;
                        this.thickness_ = wall.Width;
                        // Orientation is the wall's facing normal, so a vertical wall gives an
                        // angle of pi/2 to Z and a deviation of 0. A normal tilted 10 degrees from
                        // horizontal gives 80 degrees, a deviation of 10 degrees, and with a
                        // configured limit of 5 that wall becomes SlopedWall.
                        var value = wall.Orientation.AngleTo(XYZ.BasisZ) - Math.PI / 2;
                        var valueAngle = Math.Abs(value);
                        if (valueAngle > Alviria.Revit.Utils.Configuration.SlopedWallDetection_dZ * Math.PI / 180.0)
                            subtype_ = AnalyticalExternallShellObjectSubType.AESOST_SlopedWall;
                        else
                            subtype_ = AnalyticalExternallShellObjectSubType.AESOST_VerticalWall;
                    }

                    // Linear scan of all BuiltInCategory values, storing the enum name of the
                    // first one that matches. If none matches, the category string keeps its
                    // previous value, which is empty on the first constructor.
                    foreach (var value in Enum.GetValues(typeof(BuiltInCategory)))
                    {
                        if (parentElement.Category.Id.IntegerValue == (int)value)
                        {
                            this.parentElementCategory_ = value.ToString();
                            break;
                        }
                    }
                }
            }
            GC.KeepAlive(this);
        }

        /// <summary>
        /// The type (e.g. exterior wall) of the external shell object.
        /// </summary>
        public AnalyticalExternallShellObjectSubType SubType
        {
            get { return subtype_; }
        }

        /// <summary>
        /// The thickness of the external shell object.
        /// </summary>
        public double Thickness
        {
            get { return thickness_; }
        }

        /// <summary>
        /// An optional string describing the class of the original element from that the analytical model was created.
        /// </summary>
        public string ParentElementClass
        {
            get { return parentElementClass_; }
        }

        /// <summary>
        /// An optional string describing the category of the original element from that the analytical model was created.
        /// </summary>
        public string ParentElementCategory
        {
            get { return parentElementCategory_; }
        }

        /// <summary>
        /// Subclasses must supply how the entity is updated.
        /// </summary>
        public override abstract void UpdateEntity();
    }
}
