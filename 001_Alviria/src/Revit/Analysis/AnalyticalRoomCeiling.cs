using System;
using System.Collections.Generic;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Architecture;
using Alviria;
using Alviria.Revit;
using Alviria.Revit.Utils;

namespace Alviria.Revit.Analysis
{
	public abstract partial class AnalyticalRoomCeiling : AnalyticalModelElementBase
	{
        /// <summary>
        /// Id obiektu AnalyticalRoom, z ktorym związany jest sufit.
        /// </summary>
        protected ElementId analyticalRoomId_;

        /// <summary>
        /// Wysokość na jakiej znajduje się sufit.
        /// </summary>
        protected double elevation_;

        /// <summary>
        /// Tworzy obiekt sufitu.
        /// </summary>
        /// <param name="analyticalRoom">
        /// Obiekt AnalyticalRoom, dla którego tworzony jest obiekt sufitu. 
        /// </param>
        /// <param name="spatialElementGeometryResults">
        /// Geometria obiektu AnalyticalRoom.
        /// </param>
        /// <param name="owner">
        /// Model analityczny, do którego należy tworzony obiekt.
        /// </param>
        public AnalyticalRoomCeiling(AnalyticalRoom analyticalRoom, SpatialElementGeometryResults spatialElementGeometryResults, AnalyticalModel owner)
        {
            // Inicjalizacja zmiennych
            analyticalRoomId_ = ElementId.InvalidElementId;
            elevation_ = 0.0;

            // Typ analityczny obiektu
            m_AnalyticalType = AnalyticalObjectType.AOT_RoomCeiling;

            // Pobiera element DirectShape obiektu parenta
            DirectShape parentDirectShape = analyticalRoom.DirectShape;

            // Dokument, do którego należy tworzony obiekt
            m_Document = parentDirectShape.Document;
            // Id obiektu parenta (jeśli istnieje) 
            m_ParentId = analyticalRoom.ParentId;
            // Id obiektu, z ktorym związany jest sufit
            analyticalRoomId_ = analyticalRoom.Id;


            // Model analityczny, do którego należy tworzony obiekt
            _owner = owner;

            // Materiał sufitu z parametrów modelu analitycznego
            SetMaterial();

            // Obliczanie geometrii obiektu
            List<GeometryObject> geometry =
            CreateAnalyticalGeometry(spatialElementGeometryResults);

            // Jeśli geometria została obliczona poprawnie, tworzy element DirectShape i wiąże go z obiektem parenta (jeśli ten istnieje).
            if (geometry.Count > 0)
            {
                CreateDirectShape(geometry);

                analyticalRoom.SetCeilingId(Id);
            }
        }


        /// <summary>
        /// Tworzy obiekt sufitu.
        /// </summary>
        /// <param name="directShape">
        /// Bezpośredni kształt reprezentujący obiekt sufitu.
        /// </param>
        /// <param name="owner">
        /// Model analityczny, do którego należy tworzony obiekt.
        /// </param>
        public AnalyticalRoomCeiling(DirectShape directShape, AnalyticalModel owner)
            : base(directShape, owner)
        {
            // Inicjalizacja zmiennych
            analyticalRoomId_ = ElementId.InvalidElementId;
            elevation_ = 0.0;

            // Typ analityczny obiektu
            m_AnalyticalType = AnalyticalObjectType.AOT_RoomCeiling;

            // Materiał sufitu z parametrów modelu analitycznego
            SetMaterial();

            // Odczyt parametrów intów obiektu
            Dictionary<string, int> integerProperties = GetIntProperties(directShape);
            if (integerProperties != null)
            {
                if (integerProperties.ContainsKey("AnalyticalRoomId"))
                {
                    int paramValue = integerProperties["AnalyticalRoomId"];
                    analyticalRoomId_ = new ElementId(paramValue);
                }
            }

            // Odczyt parametrów double obiektu
            Dictionary<string, double> doubleProperties = GetDoubleProperties(directShape);
            if (doubleProperties != null)
            {
                if (doubleProperties.ContainsKey("Elevation"))
                {
                    elevation_ = doubleProperties["Elevation"];
                }
            }

            GC.KeepAlive(this);
        }


        /// <summary>
        /// Konstruktor domyślny.
        /// </summary>
        protected AnalyticalRoomCeiling()
        {
            // Inicjalizacja zmiennych
            analyticalRoomId_ = ElementId.InvalidElementId;
            elevation_ = 0.0;
        }


        /// <summary>
        /// Definiuje wartości parametrów obiektu.
        /// </summary>
        protected void SetParameters()
        {
        }


        /// <summary>
        /// Ustawia wartości właściwości obiektu.
        /// </summary>
        /// 
        /// <param name="spatialElementGeometryResults">
        /// Geometria obiektu Sufit.
        /// </param>
        private void DefineProperties(SpatialElementGeometryResults spatialElementGeometryResults)
        {
        }


        /// <summary>
        /// Pobiera właściwości geometryczne obiektu Sufit.
        /// </summary>
        /// 
        /// <param name="spatialElementGeometryResults">
        /// Geometria obiektu Sufit.
        /// </param>
        private void DefineGeometryProperties(SpatialElementGeometryResults spatialElementGeometryResults)
        {
        }

        // The ceiling: the top faces of the room's solid; its elevation is their highest point.
        private List<GeometryObject> CreateAnalyticalGeometry(SpatialElementGeometryResults spatialElementGeometryResults)
        {
            List<GeometryObject> geometry = new List<GeometryObject>();
            List<Face> faces = AnalyticalRoom.GetSubfaces(spatialElementGeometryResults, SubfaceType.Top);
            double top = double.MinValue;
            foreach (Face face in faces)
            {
                geometry.AddRange(AnalyticalGeometryUtils.FaceToValidDirectShapeGeometry(face, m_MaterialId, false));
                foreach (CurveLoop loop in face.GetEdgesAsCurveLoops())
                    foreach (Curve curve in loop)
                        top = Math.Max(top, curve.GetEndPoint(0).Z);
            }
            if (faces.Count > 0)
                elevation_ = top;
            return geometry;
        }


        /// <summary>
        /// Zwraca obiekt nadrzędny sufitu.
        /// </summary>
        /// 
        /// <returns>
        /// Obiekt nadrzędny lub null, jeśli taki nie istnieje.
        /// </returns>
        public SpatialElement GetParentSpatialElement()
        {
            if (m_Document != null)
            {
                Element element = m_Document.GetElement(m_ParentId);
                if (element != null)
                {
                    if ((element.GetType() == typeof(SpatialElement)) ||
                        (element.GetType().BaseType == typeof(SpatialElement)))
                    {
                        GC.KeepAlive(this);
                        return element as SpatialElement;
                    }
                }
            }

            return null;
        }


        /// <summary>
        /// Zwraca obiekt analityczny przestrzeni powiązany z bieżącym obiektem.
        /// </summary>
        /// 
        /// <returns>
        /// Obiekt analityczny przestrzeni powiązany z bieżącym obiektem.
        /// </returns>
        public AnalyticalRoom GetAssociatedAnalyticalRoom()
        {
            if (_owner != null)
            {
                if (_owner.isInstance(typeof(AnalyticalRoomBasedModel)))
                {
                    Dictionary<ElementId, AnalyticalModelElementBase> elementCollection = _owner.GetElements();
                    if (elementCollection.ContainsKey(analyticalRoomId_) == true)
                    {
                        ElementId analyticalRoomId = analyticalRoomId_;
                        AnalyticalModelElementBase analyticalElement = elementCollection[analyticalRoomId];
                        if (analyticalElement.IsValid &&
                            analyticalElement.isInstance(typeof(AnalyticalRoom)) == true)
                        {
                            GC.KeepAlive(this);
                            return (analyticalElement as AnalyticalRoom);
                        }
                    }
                }
            }

            return null;
        }

        
        /// <summary>
        /// Ustawia Id obiektu AnalyticalRoom, z ktorym związany jest sufit.
        /// </summary>
        /// 
        /// <param name="roomId">
        /// Identyfikator obiektu AnalyticalRoom.
        /// </param>
        public void SetAnalyticalRoomId(ElementId roomId)
        {
            analyticalRoomId_ = roomId;
        }


        /// <summary>
        /// Aktualizuje właściwości Revitowe obiektu.
        /// </summary>
        public override void UpdateEntity()
        {
            if (IsValid)
            {
                // Id obiektu analitycznego przestrzeni z ktorym związany jest sufit

                int analyticalRoomId = analyticalRoomId_.IntegerValue;
                SetIntProperty("AnalyticalRoomId", analyticalRoomId);

                // Wysokość na jakiej znajduje się sufit
                double elevation = elevation_;
                SetDoubleProperty("Elevation", elevation);
            }
        }


        /// <summary>
        /// Id obiektu AnalyticalRoom, z ktorym związany jest sufit.
        /// </summary>
        public ElementId AnalyticalRoomId
        {
            get { return analyticalRoomId_; }
        }


        /// <summary>
        /// Wysokość na jakiej znajduje się sufit.
        /// </summary>
        public double Elevation
        {
            get { return elevation_; }
        }
	}
}
