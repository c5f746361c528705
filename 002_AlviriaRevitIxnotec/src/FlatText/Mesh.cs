/*
 * Holds face geometry as lists of integer vertex numbers: a Polygon keeps distinct vertex numbers
 * in insertion order, and a Mesh keeps polygons with no two sharing the same vertex set. Polygon
 * equality ignores vertex order, and Mesh relies on it to skip repeated faces and to classify
 * itself by face size.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Alviria.Revit.Ixnotec.FlatText
{
    /// <summary>Полигон</summary>
    public class Polygon
    {
        private List<int> MyVerticies;

        public Polygon()
        {
            MyVerticies = new List<int>();
        }

        public string AsString()
        {
            string ret = string.Empty;
            foreach (int num in MyVerticies)
            {
                ret += string.Format("{0} ", num);
            }
            return ret;
        }

        public void AddVertex(int num)
        {
            // Repeated vertex numbers are ignored, so the list holds distinct values.
            if (!MyVerticies.Contains(num)) MyVerticies.Add(num);
        }

        /// <summary>
        /// Compares vertices as sets, ignoring order: [1,2,3] equals [3,1,2]. Equal counts plus
        /// every vertex of b being in a are enough when the vertices are distinct.
        /// </summary>
        public static bool operator ==(Polygon a, Polygon b)
        {
            if (a.MyVerticies.Count != b.MyVerticies.Count) return false;
            if (a.MyVerticies.Count == 0) return true;
            foreach (int num in b.MyVerticies)
            {
                if (!a.MyVerticies.Contains(num)) return false;
            }
            return true;
        }

        public static bool operator !=(Polygon a, Polygon b)
        {
            return !(a == b);
        }

        public List<int> Verticies
        {
            get
            {
                return MyVerticies;
            }
            set
            {
                MyVerticies = value;
            }
        }
    }

    /// <summary>Поверхнсоть</summary>
    public class Mesh
    {
        private List<Polygon> MyPolygons;

        public Mesh()
        {
            MyPolygons = new List<Polygon>();
        }

        public void AddPolygon(Polygon polygon)
        {
            // A polygon with the same vertices in another order counts as already present.
            if (!MyPolygons.Any(p => p == polygon)) MyPolygons.Add(polygon);
        }

        public MeshType Type
        {
            get
            {
                // Any polygon with fewer than 3 vertices returns Unknown at once, ahead of other
                // results. Triangles plus one quad give Polygon, and all triangles give Triangle.
                if (MyPolygons.Count == 0) return MeshType.Empty;
                MeshType ret = MeshType.Triangle;
                foreach (Polygon p in MyPolygons)
                {
                    if (p.Verticies.Count < 3) return MeshType.Unknown;
                    if (p.Verticies.Count > 3) ret = MeshType.Polygon;
                }
                return ret;
            }
        }

        public List<Polygon> Polygons
        {
            get
            {
                return MyPolygons;
            }
            set
            {
                MyPolygons = value;
            }
        }
    }
}
