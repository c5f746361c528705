using System;
using System.Collections.Generic;
using Autodesk.Revit.DB;
using Alviria;
using Alviria.Revit;
using Alviria.Revit.Utils;

namespace Alviria.Revit.Analysis
{
	public abstract class AnalyticalRoomsDivider : AnalyticalModelElementBase
	{
        /// <summary>
        /// Lista identyfikatorów pomieszczeń połączonych podziałem.
        /// </summary>
        protected List<ElementId> connectedRoomIds_ = new List<ElementId>();


        /// <summary>
        /// Konstruktor obiektu reprezentującego podział pomieszczeń.
        /// </summary>
        /// 
        /// <param name="directShape">
        /// Bezpośredni kształt Revitowy reprezentujący obiekt podziału.
        /// </param>
        /// <param name="owner">
        /// Model analityczny, do którego należy obiekt.
        /// </param>
        public AnalyticalRoomsDivider(DirectShape directShape, AnalyticalModel owner) : base(directShape, owner)
        {
            connectedRoomIds_ = new List<ElementId>();
            m_AnalyticalType = AnalyticalObjectType.AOT_RoomDivider;

            // Odczyt parametrów typu string obiektu 
            Dictionary<string, string> stringProperties = GetStringProperties(directShape);
            if (stringProperties != null)
            {
                if (stringProperties.ContainsKey("ConnectedRoomIds"))
                {
                    string splitterIds = stringProperties["ConnectedRoomIds"];
                    string[] splitIds = splitterIds.Split(new char[] { ';' }, StringSplitOptions.RemoveEmptyEntries);
                    for (int i = 0; i < splitIds.Length; i++)
                    {
                        int intId = -1;
                        Int32.TryParse(splitIds[i], out intId);
                        connectedRoomIds_.Add(new ElementId(intId));
                    }
                }
            }

            GC.KeepAlive(this);
        }


        /// <summary>
        /// Tworzy obiekt reprezentujący podział pomieszczeń.
        /// </summary>
        /// 
        /// <param name="dividerCurve">
        /// Obiekt reprezentujący reprezentujący krzywą geometryczną.
        /// </param>
        /// <param name="owner">
        /// Model analityczny, do którego należy tworzony element. 
        /// </param>
        public AnalyticalRoomsDivider(Curve dividerCurve, AnalyticalModel owner)
        {
            connectedRoomIds_ = new List<ElementId>();
            m_AnalyticalType = AnalyticalObjectType.AOT_RoomDivider;

            // Dokument, do którego należy tworzony obiekt
            m_Document = owner.Representation.Document;
            // Id obiektu macierzystego (jeśli istnieje)
            m_ParentId = ElementId.InvalidElementId;
            // Model analityczny, do którego należy tworzony obiekt
            _owner = owner;

            // Obliczanie geometrii obiektu
            List<GeometryObject> geometry = new List<GeometryObject>();
            geometry.Add(dividerCurve);

            // Tworzy element DirectShape
            CreateDirectShape(geometry);
        }


        /// <summary>
        /// Konstruktor domyślny.
        /// </summary>
        protected AnalyticalRoomsDivider()
        {
        }


        /// <summary>
        /// Aktualizuje własności podziału.
        /// </summary>
        public override void UpdateEntity()
        {
        }


        /// <summary>
        /// Lista identyfikatorów pomieszczeń połączonych podziałem.
        /// </summary>
        public List<ElementId> ConnectedRoomIds
        {
            get { return connectedRoomIds_; }
        }
	}
}
