using System;
using System.Runtime.InteropServices;
using System.Collections.Generic;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.ExtensibleStorage;
using Autodesk.Revit.DB.Analysis;
using Autodesk.Revit.DB.Mechanical;
using System.Linq;

namespace Alviria.Revit.Analysis
{
    /// <summary>
    /// Abstract class representing an analytical model element that corresponds to a physical element.
    /// </summary>
    public abstract partial class AnalyticalModelElementBase : IAnalyticalModelPhysicalElement
    {
        //Static Fields
        protected static Schema s_AnalyticalObjectEntitySchema;
        protected static System.Guid s_AnalyticalObjectEntitySchemaGUID;
        protected static BuiltInCategory s_AnalyticalObjectsBuiltInCategory;
        protected static ElementId s_AnalyticalObjectsCategory;

        //Fields
        protected int _facesCount;
        protected AnalyticalObjectType m_AnalyticalType;
        protected ElementId m_ParentId;
        protected ElementId m_GroupId;
        protected ElementId m_MaterialId;
        protected Document m_Document;

        static AnalyticalModelElementBase()
        {
            s_AnalyticalObjectEntitySchema = null;
            s_AnalyticalObjectEntitySchemaGUID = new System.Guid("{3E5A9E32-26F4-4A45-91DE-C840CD50EA2C}");
            s_AnalyticalObjectsBuiltInCategory = BuiltInCategory.OST_GenericModel;
            s_AnalyticalObjectsCategory = new ElementId(s_AnalyticalObjectsBuiltInCategory);
        }

        /// <summary>
        /// Returns the number of faces in the direct shape representation.
        /// </summary>
        public int FacesCount
        {
            get
            {
                return _facesCount;
            }
        }

        /// <summary>
        /// Returns the analytical type. <see cref="AnalyticalObjectType"/>
        /// </summary>
        public AnalyticalObjectType AnalyticalType
        {
            get
            {
                return m_AnalyticalType;
            }
        }

        /// <summary>
        /// Returns the id of the parent element.
        /// </summary>
        public ElementId ParentId
        {
            get
            {
                return m_ParentId;
            }
        }

        /// <summary>
        /// Return group id, used to group the duplicated elements from fan coil units or surface elements.
        /// </summary>
        public ElementId GroupId
        {
            get
            {
                return m_GroupId;
            }
        }

        /// <summary>
        /// Returns the id of AnalyticalModelMaterial element used for analytical purposes.
        /// </summary>
        public ElementId MaterialId
        {
            get
            {
                return m_MaterialId;
            }
        }

        /// <summary>
        /// Returns the corresponding DirectShape object used by the analytical model.
        /// </summary>
        public DirectShape Representation
        {
            get
            {
                return DirectShape;
            }
        }

        /// <summary>
        /// Analyticalelements category id.
        /// </summary>
        public static ElementId AnalyticalObjectsCategoryId
        {
            get { return s_AnalyticalObjectsCategory; }
        }

        /// <summary>
        /// Analytical elements built-in category.
        /// </summary>
        public static BuiltInCategory AnalyticalObjectsBuiltInCategory
        {
            get { return s_AnalyticalObjectsBuiltInCategory; }
        }

        /// <summary>
        /// Abstract method required by subclasses that updates the entity of each analytical element.
        /// </summary>
        public abstract void UpdateEntity();

        /// <summary>
        /// Gets the analytical material from <see cref="Alviria.Revit.Analysis.AnalyticalModelMaterialManager"/> and applies it
        /// to the direct shape.
        /// </summary>
        protected virtual void SetMaterial()
        {
            if (m_Document != null)
            {
                AnalyticalModelMaterial analyticalModelMaterial;

                int elementTypeId = (int)_owner.GetParameters().TypeId + (int)m_AnalyticalType;

                analyticalModelMaterial = AnalyticalModelMaterialManager.GetMaterialByAnalyticalElementTypeId(m_Document, elementTypeId);

                if (analyticalModelMaterial == null)
                {
                    GC.KeepAlive(this);
                    return;
                }

                m_MaterialId = analyticalModelMaterial.Material.Id;
                GC.KeepAlive(this);
            }
        }

        /// <summary>
        /// Creates the DirectShape element from analytical solids.
        /// </summary>
        /// <param name="geometryList">The list of geometries that represents the face.</param>
        protected DirectShape CreateDirectShape(List<GeometryObject> geometryList)
        {
            if (m_Document == null)
                return null;

            if (_owner == null)
                return null;

            if (geometryList.Count == 0)
            {
                GC.KeepAlive(this);
                return null;
            }

            _element = DirectShape.CreateElement(m_Document, s_AnalyticalObjectsCategory);
            DirectShape.Name = string.Format("{0} id({1})", AnalyticalObjectTypeString.GetString(m_AnalyticalType), _element.Id.IntegerValue);

            DirectShape.ApplicationId = _owner.GetParameters().CreatedBy;
            DirectShape.ApplicationDataId = _owner.Representation.Id.IntegerValue.ToString();

            DirectShape.SetShape(geometryList);

            _facesCount = 0;
            foreach (GeometryObject geometry in geometryList)
            {
                var validType = typeof(Solid);
                if (geometry.GetType() == validType)
                {
                    int facesNumber = ((Solid)geometry).Faces.Size;
                    _facesCount += facesNumber;
                }
            }
            // Copy the parent element comments to the analytical element comments
            Element parentElem = m_Document.GetElement(m_ParentId);
            if (parentElem != null)
            {
                Parameter commentParameter = parentElem.get_Parameter(BuiltInParameter.ALL_MODEL_INSTANCE_COMMENTS);
                if (commentParameter != null)
                {
                    string comment = commentParameter.AsString();
                    if (!String.IsNullOrEmpty(comment))
                    {
                        _element.get_Parameter(
                            BuiltInParameter.ALL_MODEL_INSTANCE_COMMENTS).Set(comment);
                    }
                }
            }

            CreateEntity();

            return DirectShape;
        }

        /// <summary>
        /// Applies the AnalyticalModelMaterial ot the corresponding direct shape.
        /// </summary>
        /// <returns>True for success, false otherwise.</returns>
        public bool ApplyAnalyticalMaterial()
        {
            if (_element != null && _element.IsValidObject)
            {
                Element mat = m_Document.GetElement(m_MaterialId);

                if (mat == null)
                {
                    GC.KeepAlive(this);
                    return false;
                }

                bool retValue = ElementsPaintingUtils.ApplyMaterial(_element, (Material)mat);

                GC.KeepAlive(this);
                return retValue;
            }

            GC.KeepAlive(this);
            return false;
        }

        /// <summary> Returns the value associated with the key of BOOL type
        /// associated to the element, considering that the element is up to date.
        /// Returns null if the element does not contain any parameter.
        /// </summary>
        /// <param name="element">The element to be read.</param>
        /// <param name="propertyName">The key of the property.</param>
        /// <returns>Value stored in the parameter</returns>
        public static bool? GetBoolProperty(Autodesk.Revit.DB.Element element, string propertyName)
        {
            Dictionary<string, bool> boolProperties = GetProperties<bool>(element, "BoolProperties");
            if (boolProperties != null && boolProperties.Count > 0 && boolProperties.ContainsKey(propertyName))
            {
                bool? outputValue = boolProperties[propertyName];
                return outputValue;
            }
            return null;
        }

        /// <summary>
        /// Returns the value associated with the key of BOOL type
        /// associated to the element, considering that the element is up to date.
        /// Returns null if the element does not contain any parameter.
        /// </summary>
        /// <param name="propertyName">The key of the property.</param>
        /// <returns>Value stored in the parameter</returns>
        public bool? GetBoolProperty(string propertyName)
        {
            Dictionary<string, bool> boolProperties = GetBoolProperties();
            if (boolProperties != null && boolProperties.Count > 0 && boolProperties.ContainsKey(propertyName))
            {
                bool? outputValue = boolProperties[propertyName];
                GC.KeepAlive(this);
                return outputValue;
            }
            GC.KeepAlive(this);
            return null;
        }

        /// <summary> Returns the value associated with the key of INTEGER type
        /// associated to the element, considering that the element is up to date.
        /// Returns null if the element does not contain any parameter.
        /// </summary>
        /// <param name="element">The element to be read.</param>
        /// <param name="propertyName">The key of the property.</param>
        /// <returns>Value stored in the parameter</returns>
        public static int? GetIntProperty(Autodesk.Revit.DB.Element element, string propertyName)
        {
            Dictionary<string, int> intProperties = GetProperties<int>(element, "IntProperties");
            if (intProperties != null && intProperties.Count > 0 && intProperties.ContainsKey(propertyName))
            {
                int? outputValue = intProperties[propertyName];
                return outputValue;
            }
            return null;
        }

        /// <summary> Returns the value associated with the key of INTEGER type
        /// associated to the element, considering that the element is up to date.
        /// Returns null if the element does not contain any parameter.
        /// </summary>
        /// <param name="propertyName">The key of the property.</param>
        /// <returns>Value stored in the parameter</returns>
        public int? GetIntProperty(string propertyName)
        {
            Dictionary<string, int> intProperties = GetIntProperties();
            if (intProperties != null && intProperties.Count > 0 && intProperties.ContainsKey(propertyName))
            {
                int? outputValue = intProperties[propertyName];
                GC.KeepAlive(this);
                return outputValue;
            }
            GC.KeepAlive(this);
            return null;
        }

        /// <summary> Returns the value associated with the key of STRING type
        /// associated to the element, considering that the element is up to date.
        /// Returns string empty if the element does not contain any parameter.
        /// </summary>
        /// <param name="element">The element to be read.</param>
        /// <param name="propertyName">The key of the property.</param>
        /// <returns>Value stored in the parameter</returns>
        public static string GetStringProperty(Autodesk.Revit.DB.Element element, string propertyName)
        {
            Dictionary<string, string> stringProperties = GetProperties<string>(element, "StringProperties");
            if (stringProperties != null && stringProperties.Count > 0 && stringProperties.ContainsKey(propertyName))
            {
                return stringProperties[propertyName];
            }
            return string.Empty;
        }

        /// <summary> Returns the value associated with the key of STRING type
        /// associated to the element, considering that the element is up to date.
        /// Returns string empty if the element does not contain any parameter.
        /// </summary>
        /// <param name="propertyName">The key of the property.</param>
        /// <returns>Value stored in the parameter</returns>
        public string GetStringProperty(string propertyName)
        {
            Dictionary<string, string> stringProperties = GetStringProperties();
            if (stringProperties != null && stringProperties.Count > 0 && stringProperties.ContainsKey(propertyName))
            {
                string outputValue = stringProperties[propertyName];
                GC.KeepAlive(this);
                return outputValue;
            }
            GC.KeepAlive(this);
            return string.Empty;
        }

        /// <summary> Returns the value associated with the key of DOUBLE type
        /// associated to the element, considering that the element is up to date.
        /// Returns null if the element does not contain any parameter.
        /// </summary>
        /// <param name="element">The element to be read.</param>
        /// <param name="propertyName">The key of the property.</param>
        /// <returns>Value stored in the parameter</returns>
        public static double? GetDoubleProperty(Autodesk.Revit.DB.Element element, string propertyName)
        {
            Dictionary<string, double> doubleProperties = GetProperties<double>(element, "DoubleProperties");
            if (doubleProperties != null && doubleProperties.Count > 0 && doubleProperties.ContainsKey(propertyName))
            {
                double? outputValue = doubleProperties[propertyName];
                return outputValue;
            }
            return null;
        }

        /// <summary> Returns the value associated with the key of DOUBLE type
        /// associated to the element, considering that the element is up to date.
        /// Returns null if the element does not contain any parameter.
        /// </summary>
        /// <param name="propertyName">The key of the property.</param>
        /// <returns>Value stored in the parameter</returns>
        public double? GetDoubleProperty(string propertyName)
        {
            Dictionary<string, double> doubleProperties = GetDoubleProperties();
            if (doubleProperties != null && doubleProperties.Count > 0 && doubleProperties.ContainsKey(propertyName))
            {
                double? outputValue = doubleProperties[propertyName];
                GC.KeepAlive(this);
                return outputValue;
            }
            GC.KeepAlive(this);
            return null;
        }

        /// <summary> Sets the value for the key of BOOL type associated to the element, considering that
        /// the element is up to date.
        /// </summary>
        /// <param name="element">The element to write the property to.</param>
        /// <param name="propertyName">The key of the property.</param>
        /// <param name="propertyValue">Value associated to the key.</param>
        public static void SetBoolProperty(Autodesk.Revit.DB.Element element, string propertyName, bool propertyValue)
        {
            SetProperty<bool>(element, "BoolProperties", propertyName, propertyValue);
        }

        /// <summary> Sets the value for the key of BOOL type associated to the element, considering that
        /// the element is up to date.
        /// </summary>
        /// <param name="propertyName">The key of the property.</param>
        /// <param name="propertyValue">Value associated to the key.</param>
        public void SetBoolProperty(string propertyName, bool propertyValue)
        {
            string psetName = "BoolProperties";
            SetProperty<bool>(this.DirectShape, psetName, propertyName, propertyValue);
            GC.KeepAlive(this);
        }

        /// <summary> Sets the value for the key of INTEGER type associated to the element, considering that
        /// the element is up to date.
        /// </summary>
        /// <param name="element">The element to write the property to.</param>
        /// <param name="propertyName">The key of the property.</param>
        /// <param name="propertyValue">Value associated to the key.</param>
        public static void SetIntProperty(Autodesk.Revit.DB.Element element, string propertyName, int propertyValue)
        {
            SetProperty<int>(element, "IntProperties", propertyName, propertyValue);
        }

        /// <summary> Sets the value for the key of INTEGER type associated to the element, considering that
        /// the element is up to date.
        /// </summary>
        /// <param name="propertyName">The key of the property.</param>
        /// <param name="propertyValue">Value associated to the key.</param>
        public void SetIntProperty(string propertyName, int propertyValue)
        {
            string psetName = "IntProperties";
            SetProperty<int>(this.DirectShape, psetName, propertyName, propertyValue);
            GC.KeepAlive(this);
        }

        /// <summary> Sets the value for the key of STRING type associated to the element, considering that
        /// the element is up to date.
        /// </summary>
        /// <param name="element">The element to write the property to.</param>
        /// <param name="propertyName">The key of the property.</param>
        /// <param name="propertyValue">Value associated to the key.</param>
        public static void SetStringProperty(Autodesk.Revit.DB.Element element, string propertyName, string propertyValue)
        {
            SetProperty<string>(element, "StringProperties", propertyName, propertyValue);
        }

        /// <summary> Sets the value for the key of STRING type associated to the element, considering that
        /// the element is up to date.
        /// </summary>
        /// <param name="propertyName">The key of the property.</param>
        /// <param name="propertyValue">Value associated to the key.</param>
        public void SetStringProperty(string propertyName, string propertyValue)
        {
            string psetName = "StringProperties";
            SetProperty<string>(this.DirectShape, psetName, propertyName, propertyValue);
            GC.KeepAlive(this);
        }

        /// <summary> Sets the value for the key of DOUBLE type associated to the element, considering that
        /// the element is up to date.
        /// </summary>
        /// <param name="element">The element to write the property to.</param>
        /// <param name="propertyName">The key of the property.</param>
        /// <param name="propertyValue">Value associated to the key.</param>
        public static void SetDoubleProperty(Autodesk.Revit.DB.Element element, string propertyName, double propertyValue)
        {
            SetProperty<double>(element, "DoubleProperties", propertyName, propertyValue);
        }

        /// <summary> Sets the value for the key of DOUBLE type associated to the element, considering that
        /// the element is up to date.
        /// </summary>
        /// <param name="propertyName">The key of the property.</param>
        /// <param name="propertyValue">Value associated to the key.</param>
        public void SetDoubleProperty(string propertyName, double propertyValue)
        {
            string psetName = "DoubleProperties";
            SetProperty<double>(this.DirectShape, psetName, propertyName, propertyValue);
            GC.KeepAlive(this);
        }

        /// <summary>
        /// Sets the related objects.
        /// </summary>
        /// <param name="element">The element to be updated.</param>
        /// <param name="relatedObjects">The list of element ids.</param>
        /// <returns></returns>
        public static bool SetRelatedObjects(Autodesk.Revit.DB.Element element, IList<ElementId> relatedObjects)
        {
            Entity entity = null;
            Exception ex = null;
            if (s_AnalyticalObjectEntitySchema == null)
            {
                InitSchema();
            }

            if (element == null)
            {
                return false;
            }

            if (relatedObjects == null || relatedObjects.Count == 0)
            {
                return false;
            }

            try
            {
                entity = element.GetEntity(s_AnalyticalObjectEntitySchema);
                if (!entity.IsValid())
                {
                    return false;
                }

                entity.Set<IList<ElementId>>("RelatedObjects", relatedObjects);
                element.SetEntity(entity);
            }
            catch (Exception e)
            {
                ex = e;
                System.Console.WriteLine(ex.Message);
                return false;
            }

            return true;
        }

        /// <summary>
        /// Sets the related objects.
        /// </summary>
        /// <param name="relatedObjects">The list of element ids.</param>
        public bool SetRelatedObjects(IList<ElementId> relatedObjects)
        {
            Entity entity = null;
            Exception ex = null;
            if (s_AnalyticalObjectEntitySchema == null)
            {
                InitSchema();
            }

            if (DirectShape == null)
            {
                return false;
            }

            if (relatedObjects == null || relatedObjects.Count == 0)
            {
                GC.KeepAlive(this);
                return false;
            }

            try
            {
                entity = DirectShape.GetEntity(s_AnalyticalObjectEntitySchema);
                if (!entity.IsValid())
                {
                    return false;
                }

                entity.Set<IList<ElementId>>("RelatedObjects", relatedObjects);
                DirectShape.SetEntity(entity);
            }
            catch (Exception e)
            {
                ex = e;
                System.Console.WriteLine(ex.Message);
                return false;
            }

            GC.KeepAlive(this);
            return true;
        }

        /// <summary>
        /// Sets the binary data.
        /// </summary>
        /// <param name="element">The element to be updated.</param>
        /// <param name="data">The data represented as a long list of byte.</param>
        public static void SetBinaryData(Autodesk.Revit.DB.Element element, IList<byte> data)
        {
            Entity entity = null;
            Exception ex = null;
            if (s_AnalyticalObjectEntitySchema == null)
            {
                InitSchema();
            }

            if (element != null)
            {
                if ((data != null) && (data.Count > 0))
                {
                    try
                    {
                        entity = element.GetEntity(s_AnalyticalObjectEntitySchema);
                        if (!entity.IsValid())
                        {
                            return;
                        }
                        entity.Set<IList<byte>>("BinaryData", data);
                        element.SetEntity(entity);
                    }
                    catch (Exception e)
                    {
                        ex = e;
                        System.Console.WriteLine(ex.Message);
                        throw;
                    }
                }
            }
        }

        /// <summary>
        /// Sets the binary data.
        /// </summary>
        /// <param name="data">The data represented as a long list of byte.</param>
        public void SetBinaryData(IList<byte> data)
        {
            SetBinaryData(this.DirectShape, data);
            GC.KeepAlive(this);
        }

        /// <summary> Returns all values with the key of BOOL type associated to the element,
        /// considering that the element is up to date.
        /// Returns null if the element does not contain any parameter.
        /// </summary>
        /// <param name="element">The element to be read.</param>
        /// <returns>Values stored in the parameter</returns>
        public static Dictionary<string, bool> GetBoolProperties(Autodesk.Revit.DB.Element element)
        {
            return GetProperties<bool>(element, "BoolProperties");
        }

        /// <summary> Returns all values with the key of BOOL type associated to the element,
        /// considering that the element is up to date.
        /// Returns null if the element does not contain any parameter.
        /// </summary>
        /// <returns>Values stored in the parameter</returns>
        public Dictionary<string, bool> GetBoolProperties()
        {
            string psetName = "BoolProperties";
            Dictionary<string, bool> getValues = GetProperties<bool>(this.DirectShape, psetName);
            GC.KeepAlive(this);
            return getValues;
        }

        /// <summary> Returns all values with the key of INTEGER type associated to the element,
        /// considering that the element is up to date.
        /// Returns null if the element does not contain any parameter.
        /// </summary>
        /// <param name="element">The element to be read.</param>
        /// <returns>Values stored in the parameter</returns>
        public static Dictionary<string, int> GetIntProperties(Autodesk.Revit.DB.Element element)
        {
            return GetProperties<int>(element, "IntProperties");
        }

        /// <summary> Returns all values with the key of INTEGER type associated to the element,
        /// considering that the element is up to date.
        /// Returns null if the element does not contain any parameter.
        /// </summary>
        /// <returns>Values stored in the parameter</returns>
        public Dictionary<string, int> GetIntProperties()
        {
            string psetName = "IntProperties";
            Dictionary<string, int> getValues = GetProperties<int>(this.DirectShape, psetName);
            GC.KeepAlive(this);
            return getValues;
        }

        /// <summary> Returns all values with the key of STRING type associated to the element,
        /// considering that the element is up to date.
        /// Returns null if the element does not contain any parameter.
        /// </summary>
        /// <param name="element">The element to be read.</param>
        /// <returns>Values stored in the parameter</returns>
        public static Dictionary<string, string> GetStringProperties(Autodesk.Revit.DB.Element element)
        {
            return GetProperties<string>(element, "StringProperties");
        }

        /// <summary> Returns all values with the key of STRING type associated to the element,
        /// considering that the element is up to date.
        /// Returns null if the element does not contain any parameter.
        /// </summary>
        /// <returns>Values stored in the parameter</returns>
        public Dictionary<string, string> GetStringProperties()
        {
            string psetName = "StringProperties";
            Dictionary<string, string> getValues = GetProperties<string>(this.DirectShape, psetName);
            GC.KeepAlive(this);
            return getValues;
        }

        /// <summary> Returns all values with the key of DOUBLE type associated to the element,
        /// considering that the element is up to date.
        /// Returns null if the element does not contain any parameter.
        /// </summary>
        /// <param name="element">The element to be read.</param>
        /// <returns>Values stored in the parameter</returns>
        public static Dictionary<string, double> GetDoubleProperties(Autodesk.Revit.DB.Element element)
        {
            return GetProperties<double>(element, "DoubleProperties");
        }

        /// <summary> Returns all values with the key of DOUBLE type associated to the element,
        /// considering that the element is up to date.
        /// Returns null if the element does not contain any parameter.
        /// </summary>
        /// <returns>Values stored in the parameter</returns>
        public Dictionary<string, double> GetDoubleProperties()
        {
            string psetName = "DoubleProperties";
            Dictionary<string, double> getValues = GetProperties<double>(this.DirectShape, psetName);
            GC.KeepAlive(this);
            return getValues;
        }

        /// <summary>
        /// Gets the related objects.
        /// </summary>
        /// <param name="element">The element.</param>
        /// <returns>A list of element ids.</returns>
        public static List<ElementId> GetRelatedObjects(Autodesk.Revit.DB.Element element)
        {
            Entity entity = null;
            IList<ElementId> getValues = null;
            entity = null;
            Exception ex = null;
            if (s_AnalyticalObjectEntitySchema == null)
            {
                InitSchema();
            }

            if (element == null)
            {
                return null;
            }

            getValues = null;
            try
            {
                entity = element.GetEntity(s_AnalyticalObjectEntitySchema);
                if (entity.IsValid())
                {
                    getValues = entity.Get<IList<ElementId>>("RelatedObjects");
                    return (List<ElementId>)getValues;
                }
            }
            catch (Exception e)
            {
                ex = e;
                System.Console.WriteLine(ex.Message);
                return null;
            }

            return null;
        }

        /// <summary>
        /// Gets the related objects.
        /// </summary>
        /// <returns>A list of element ids.</returns>
        public List<ElementId> GetRelatedObjects()
        {
            List<ElementId> retValue = GetRelatedObjects(DirectShape);
            GC.KeepAlive(this);
            return retValue;
        }

        /// <summary>
        /// Gets the binary data.
        /// </summary>
        /// <param name="element">The element.</param>
        /// <returns>The binary data as a long list of byte.</returns>
        public static List<byte> GetBinaryData(Autodesk.Revit.DB.Element element)
        {
            Entity entity = null;
            IList<byte> getValues = null;
            entity = null;
            Exception ex = null;
            if (s_AnalyticalObjectEntitySchema == null)
            {
                InitSchema();
            }

            if (element == null)
            {
                return null;
            }

            getValues = null;

            try
            {
                entity = element.GetEntity(s_AnalyticalObjectEntitySchema);
                if (entity.IsValid())
                {
                    getValues = entity.Get<IList<byte>>("BinaryData");
                    return (List<byte>)getValues;
                }
            }
            catch (Exception e)
            {
                ex = e;
                System.Console.WriteLine(ex.Message);
                return null;
            }
            return null;
        }

        /// <summary>
        /// Gets the binary data.
        /// </summary>
        /// <returns>The data represented as a long list of byte.</returns>
        public List<byte> GetBinaryData()
        {
            List<byte> retValue = GetBinaryData(this.DirectShape);
            GC.KeepAlive(this);
            return retValue;
        }


        /// <summary>
        /// Creates the entity.
        /// </summary>
        public virtual void CreateEntity()
        {
            Entity entity = null;
            Dictionary<string, int> _valuesInt = null;

            Exception ex = null;

            if (s_AnalyticalObjectEntitySchema == null)
            {
                InitSchema();
            }
            if (DirectShape != null && DirectShape.IsValidObject)
            {
                entity = DirectShape.GetEntity(s_AnalyticalObjectEntitySchema);

                try
                {
                    if (!entity.IsValid())
                    {
                        entity = new Autodesk.Revit.DB.ExtensibleStorage.Entity(s_AnalyticalObjectEntitySchema);
                    }

                    _valuesInt = new Dictionary<string, int>();
                    _valuesInt.Add("Parent", m_ParentId.IntegerValue);
                    _valuesInt.Add("ObjectType", (int)m_AnalyticalType);
                    _valuesInt.Add("TargetView", _owner.Id.IntegerValue);
                    _valuesInt.Add("GroupId", m_GroupId.IntegerValue);
                    _valuesInt.Add("FacesCount", _facesCount);

                    entity.Set<IDictionary<string, int>>("IntProperties", _valuesInt);

                    Dictionary<string, bool> _valuesBool = new Dictionary<string, bool>();
                    entity.Set<IDictionary<string, bool>>("BoolProperties", _valuesBool);

                    Dictionary<string, string> _valuesString = new Dictionary<string, string>();
                    entity.Set<IDictionary<string, string>>("StringProperties", _valuesString);

                    List<byte> _binaryData = new List<byte>();
                    entity.Set<IList<byte>>("BinaryData", _binaryData);

                    List<ElementId> _relatedObjects = new List<ElementId>();
                    entity.Set<IList<ElementId>>("RelatedObjects", _relatedObjects);

                    var unitTypeId = Autodesk.Revit.DB.UnitTypeId.Custom;
                    Dictionary<string, double> _valuesDouble = new Dictionary<string, double>();
                    entity.Set<IDictionary<string, double>>("DoubleProperties", _valuesDouble, unitTypeId);

                    DirectShape.SetEntity(entity);
                }
                catch (Exception exception)
                {
                    ex = exception;
                    System.Console.WriteLine(ex.Message);
                    GC.KeepAlive(this);
                }
            }
            else
            {
                GC.KeepAlive(this);
            }
        }

        /// <summary>
        /// Initializes the schema.
        /// </summary>
        public static void InitSchema()
        {
            s_AnalyticalObjectEntitySchema = Schema.Lookup(s_AnalyticalObjectEntitySchemaGUID);
            if (s_AnalyticalObjectEntitySchema == null)
            {
                SchemaBuilder schemaBuilder = new SchemaBuilder(s_AnalyticalObjectEntitySchemaGUID);
                schemaBuilder.SetReadAccessLevel(Autodesk.Revit.DB.ExtensibleStorage.AccessLevel.Public);

                schemaBuilder.SetWriteAccessLevel(Autodesk.Revit.DB.ExtensibleStorage.AccessLevel.Vendor); // vendorId needs to be set in order to have write access

                schemaBuilder.SetVendorId("OBDARIX");

                schemaBuilder.SetSchemaName("DirectShapeData");
                // Register Arrays
                schemaBuilder.AddArrayField("RelatedObjects", typeof(Autodesk.Revit.DB.ElementId));
                schemaBuilder.AddArrayField("BinaryData", typeof(byte));
                // Register Maps
                schemaBuilder.AddMapField("BoolProperties", typeof(string), typeof(bool));
                schemaBuilder.AddMapField("IntProperties", typeof(string), typeof(int));
                schemaBuilder.AddMapField("StringProperties", typeof(string), typeof(string));
                schemaBuilder.AddMapField("DoubleProperties", typeof(string), typeof(double)).SetSpec(Autodesk.Revit.DB.SpecTypeId.Custom);
                // Finish
                s_AnalyticalObjectEntitySchema = schemaBuilder.Finish();
            }
        }

        /// <summary>
        /// Sets the element id that represents the group of analytical elements created based
        /// on fan coil unit and remains constant during the associativity. It is copied to the
        /// surface analytical elements also.
        /// </summary>
        /// <param name="groupId">The analytical elements group id.</param>
        public void SetGroupId(ElementId groupId)
        {
            m_GroupId = groupId;

            int value = groupId.IntegerValue;
            SetProperty<int>(this._element, "IntProperties", "GroupId", value);
            GC.KeepAlive(this);
        }

        /// <summary>
        /// Sets the parameters of the direct shape.
        /// </summary>
        /// <param name="paramId">The parameter built-in id.</param>
        /// <param name="paramValue">The parameter value.</param>
        public void SetParameter(BuiltInParameter paramId, object paramValue)
        {
            if (DirectShape != null && DirectShape.IsValidObject)
            {
                var stringtype = typeof(string);
                if (paramValue.GetType() == stringtype)
                {
                    DirectShape.get_Parameter(paramId).Set((string)paramValue);
                }
                else
                {
                    var ints = typeof(int);
                    if (paramValue.GetType() == ints)
                    {
                        DirectShape.get_Parameter(paramId).Set((int)paramValue);
                    }
                    else
                    {
                        var doublet = typeof(double);
                        if (paramValue.GetType() == doublet)
                        {
                            DirectShape.get_Parameter(paramId).Set((double)paramValue);
                        }
                        else
                        {
                            var elementIdtype = typeof(ElementId);
                            if (paramValue.GetType() == elementIdtype)
                            {
                                DirectShape.get_Parameter(paramId).Set((ElementId)paramValue);
                            }
                        }
                    }
                }
            }

            GC.KeepAlive(this);
        }

        /// <summary>
        /// Sets the parameters of the direct shape.
        /// </summary>
        /// <param name="paramName">The parameter build-in name.</param>
        /// <param name="paramValue">The parameter value.</param>
        public void SetParameter(string paramName, object paramValue)
        {
            if (paramValue != null)
            {

                if (DirectShape != null && DirectShape.Category != null)
                {
                    Parameter parameter;
                    ForgeTypeId type;

                    Document document = DirectShape.Document;

                    if (paramValue.GetType() == typeof(string))
                    {
                        type = SpecTypeId.String.Text;
                    }
                    else if (paramValue.GetType() == typeof(int) || paramValue.GetType() == typeof(double))
                    {
                        type = SpecTypeId.Number;
                    }
                    else
                    {
                        GC.KeepAlive(this);
                        return;
                    }

                    try
                    {
                        parameter = DirectShape.LookupParameter(paramName);
                        if (parameter == null)
                        {
                            using (SubTransaction subTransaction = new SubTransaction(document))
                            {
                                subTransaction.Start();
                                Category[] categories = new Category[] { DirectShape.Category };
                                AnalyticalParametersUtils.CreateProjectParameter(document, paramName, BuiltInParameterGroup.PG_DATA, type, true, categories);
                                subTransaction.Commit();
                            }

                            parameter = DirectShape.LookupParameter(paramName);
                        }

                        if (paramValue.GetType() == typeof(string))
                        {
                            parameter.Set((string)paramValue);
                        }
                        else if (paramValue.GetType() == typeof(int))
                        {
                            parameter.Set((int)paramValue);
                        }
                        else if (paramValue.GetType() == typeof(double))
                        {
                            parameter.Set((double)paramValue);
                        }
                    }
                    catch (Exception exc)
                    {
                        throw exc;
                    }

                    GC.KeepAlive(this);
                }
                else
                {
                    GC.KeepAlive(this);
                }
            }
        }

        /// <summary>
        /// Sets the analytical element comment.
        /// </summary>
        /// <param name="comment">The comment.</param>
        public void SetComment(string comment)
        {
            Parameter commentParameter;
            if (_element != null && _element.IsValidObject)
            {
                commentParameter = _element.get_Parameter(BuiltInParameter.ALL_MODEL_INSTANCE_COMMENTS);
                if (commentParameter != null)
                {
                    commentParameter.Set(comment);
                }
            }
            GC.KeepAlive(this);
        }

        /// <summary> Returns the diffuse reflection value stored in the 
        /// analytical model material object.
        /// </summary>
        /// <returns>The diffuse reflection value stored in the 
        /// analytical model material object.</returns>
        public int GetDiffuseReflectionValue()
        {
            if (IsValid)
            {
                Element element = _element;
                string parameterName = StringConstants.LAMatParameterName;
                Parameter parameter = element.LookupParameter(parameterName);
                if (parameter != null)
                {
                    string strValue = parameter.AsString();
                    if (!String.IsNullOrEmpty(strValue))
                    {
                        char[] charSeparators = new char[] { ',' };
                        string[] valueArray = strValue.Split(charSeparators, StringSplitOptions.RemoveEmptyEntries);
                        if (valueArray.Length > 0)
                        {
                            int value = -1;
                            if (!int.TryParse(valueArray[0].Trim(), out value))
                            {
                                value = -1;
                            }
                            GC.KeepAlive(this);
                            return value;
                        }
                    }
                }
            }
            return -1;
        }

        /// <summary> Returns the direct reflection value stored in the 
        /// analytical model material object.
        /// </summary>
        /// <returns>The direct reflection value stored in the 
        /// analytical model material object.</returns>
        public int GetDirectReflectionValue()
        {
            if (IsValid)
            {
                Element element = _element;
                string parameterName = StringConstants.LAMatParameterName;
                Parameter parameter = element.LookupParameter(parameterName);
                if (parameter != null)
                {
                    string strValue = parameter.AsString();
                    if (!String.IsNullOrEmpty(strValue))
                    {
                        char[] charSeparators = new char[] { ',' };
                        string[] valueArray = strValue.Split(charSeparators, StringSplitOptions.RemoveEmptyEntries);
                        if (valueArray.Length > 1)
                        {
                            int value = -1;
                            if (!int.TryParse(valueArray[1].Trim(), out value))
                            {
                                value = -1;
                            }
                            GC.KeepAlive(this);
                            return value;
                        }
                    }
                }
            }
            return -1;
        }

        /// <summary> Returns the transmittance value stored in the 
        /// analytical model material object.
        /// </summary>
        /// <returns>The transmittance value stored in the 
        /// analytical model material object.</returns>
        public int GetTransmittanceValue()
        {
            if (IsValid)
            {
                Element element = _element;
                string parameterName = StringConstants.LAMatParameterName;
                Parameter parameter = element.LookupParameter(parameterName);
                if (parameter != null)
                {
                    string strValue = parameter.AsString();
                    if (!String.IsNullOrEmpty(strValue))
                    {
                        char[] charSeparators = new char[] { ',' };
                        string[] valueArray = strValue.Split(charSeparators, StringSplitOptions.RemoveEmptyEntries);
                        if (valueArray.Length > 2)
                        {
                            int value = -1;
                            if (!int.TryParse(valueArray[2].Trim(), out value))
                            {
                                value = -1;
                            }
                            GC.KeepAlive(this);
                            return value;
                        }
                    }
                }
            }
            return -1;
        }

        /// <summary> Returns the diffuse scattering value stored in the 
        /// analytical model material object.
        /// </summary>
        /// <returns>The diffuse scattering value stored in the 
        /// analytical model material object.</returns>
        public int GetDiffuseScatteringValue()
        {
            if (IsValid)
            {
                Element element = _element;
                string parameterName = StringConstants.LAMatParameterName;
                Parameter parameter = element.LookupParameter(parameterName);
                if (parameter != null)
                {
                    string strValue = parameter.AsString();
                    if (!String.IsNullOrEmpty(strValue))
                    {
                        char[] charSeparators = new char[] { ',' };
                        string[] valueArray = strValue.Split(charSeparators, StringSplitOptions.RemoveEmptyEntries);
                        if (valueArray.Length > 3)
                        {
                            int value = -1;
                            if (!int.TryParse(valueArray[3].Trim(), out value))
                            {
                                value = -1;
                            }
                            GC.KeepAlive(this);
                            return value;
                        }
                    }
                }
            }
            return -1;
        }

        /// <summary> Returns the total reflection value stored in the 
        /// analytical model material object.
        /// </summary>
        /// <returns>The total reflection value stored in the 
        /// analytical model material object.</returns>
        public int GetTotalReflectionValue()
        {
            if (IsValid)
            {
                int sum1 = GetDiffuseReflectionValue() + GetDirectReflectionValue();
                int sum2 = GetDiffuseScatteringValue() + sum1;
                return GetTransmittanceValue() + sum2;
            }
            return -1;
        }

        /// <summary>
        /// Returns the analytical element comment.
        /// </summary>
        /// <returns>The comment.</returns>
        public string GetComment()
        {
            string retValue = string.Empty;
            if (DirectShape != null && DirectShape.IsValidObject)
            {
                Parameter commentParameter = DirectShape.get_Parameter(BuiltInParameter.ALL_MODEL_INSTANCE_COMMENTS);
                if (commentParameter != null && commentParameter.StorageType == StorageType.String)
                {
                    retValue = commentParameter.AsString();
                }
            }
            if (!String.IsNullOrEmpty(retValue) && !String.IsNullOrWhiteSpace(retValue))
            {
                return retValue;
            }
            GC.KeepAlive(this);
            return string.Empty;
        }

        #region Helpers

        /// <summary>
        /// Sets a property value in the given property set.
        /// </summary>
        /// <typeparam name="T">Template type.</typeparam>
        /// <param name="analyticalElement">The analytical element.</param>
        /// <param name="psetName">Name of the PSET.</param>
        /// <param name="propertyName">Name of the property.</param>
        /// <param name="propertyValue">The property value.</param>
        private static void SetProperty<T>(Autodesk.Revit.DB.Element analyticalElement, string psetName, string propertyName, T propertyValue)
        {
            IDictionary<string, T> getValues;
            Entity entity = null;
            getValues = null;
            Exception ex = null;

            if (s_AnalyticalObjectEntitySchema == null)
            {
                InitSchema();
            }

            if (analyticalElement != null)
            {
                try
                {
                    entity = analyticalElement.GetEntity(s_AnalyticalObjectEntitySchema);
                    if (entity.IsValid())
                    {

                        getValues = null;
                        if (typeof(T) == typeof(double))
                        {
                            getValues = entity.Get<IDictionary<string, T>>(psetName, Autodesk.Revit.DB.UnitTypeId.Custom);
                        }
                        else
                        {
                            getValues = entity.Get<IDictionary<string, T>>(psetName);
                        }

                        if (getValues.ContainsKey(propertyName))
                        {
                            getValues[propertyName] = propertyValue;
                        }
                        else
                        {
                            getValues.Add(propertyName, propertyValue);
                        }

                        if (typeof(T) == typeof(double))
                        {
                            entity.Set<IDictionary<string, T>>(psetName, getValues, Autodesk.Revit.DB.UnitTypeId.Custom);
                        }
                        else
                        {
                            entity.Set<IDictionary<string, T>>(psetName, getValues);
                        }

                        analyticalElement.SetEntity(entity);
                    }
                }
                catch (Exception exception)
                {
                    ex = exception;
                    System.Console.WriteLine(ex.Message);
                    throw;
                }
            }
        }

        /// <summary>
        /// Gets the properties.
        /// </summary>
        /// <typeparam name="T">Template type.</typeparam>
        /// <param name="analyticalElement">The analytical element.</param>
        /// <param name="psetName">Name of the property.</param>
        /// <returns>The properties as a dictionary of <c>T</c> type.</returns>
        private static Dictionary<string, T> GetProperties<T>(Autodesk.Revit.DB.Element analyticalElement, String psetName)
        {
            Entity entity = null;
            IDictionary<string, T> getValues = null;
            entity = null;
            Exception ex = null;
            if (s_AnalyticalObjectEntitySchema == null)
            {
                InitSchema();
            }

            if (analyticalElement == null)
            {
                return null;
            }

            getValues = null;

            try
            {
                entity = analyticalElement.GetEntity(s_AnalyticalObjectEntitySchema);
                if (entity.IsValid())
                {
                    if (typeof(T) == typeof(double))
                    {
                        getValues = entity.Get<IDictionary<string, T>>(psetName, Autodesk.Revit.DB.UnitTypeId.Custom);
                    }
                    else
                    {
                        getValues = entity.Get<IDictionary<string, T>>(psetName);
                    }
                    return (Dictionary<string, T>)getValues;
                }
            }
            catch (Exception e)
            {
                ex = e;
                System.Console.WriteLine(ex.Message);
            }
            return null;
        }
        #endregion
    }
}
