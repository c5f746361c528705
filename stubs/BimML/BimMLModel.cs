// Stand-in for the maker's native BimML model writer: levels, objects with faces (triangles) and properties, groups, saved as a plain XML file.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Runtime.InteropServices;
using System.Xml.Linq;

namespace Alviria.BimML.Objects
{
    // Native object with geometry; Handle indexes the object record kept by its model.
    public struct Object_WithGeometry
    {
        public int Handle;
    }

    public unsafe class BimMLModel : IDisposable
    {
        private readonly string _name;
        private readonly List<XElement> _levels = new List<XElement>(), _objects = new List<XElement>(), _groups = new List<XElement>();
        private readonly List<IntPtr> _native = new List<IntPtr>();

        public BimMLModel(string name)
        {
            _name = name;
        }

        public void AddLevel(int number, string name, double elevation)
        {
            _levels.Add(new XElement("level", new XAttribute("number", number), new XAttribute("name", name ?? string.Empty), new XAttribute("elevation", F(elevation))));
        }

        public Object_WithGeometry* CreateObject(string name, string category, int level)
        {
            _objects.Add(new XElement("object", new XAttribute("number", _objects.Count), new XAttribute("name", name ?? string.Empty), new XAttribute("category", category ?? string.Empty), new XAttribute("level", level)));
            IntPtr p = Marshal.AllocHGlobal(sizeof(Object_WithGeometry));
            _native.Add(p);
            Object_WithGeometry* o = (Object_WithGeometry*)p;
            o->Handle = _objects.Count - 1;
            return o;
        }

        // one face of the object: its triangles, three points (x, y, z) each
        public void AddFace(Object_WithGeometry* o, IList<double[][]> triangles)
        {
            XElement face = new XElement("face");
            foreach (double[][] t in triangles)
                face.Add(new XElement("triangle", new XAttribute("a", Join(t[0])), new XAttribute("b", Join(t[1])), new XAttribute("c", Join(t[2]))));
            _objects[o->Handle].Add(face);
        }

        public void SetProperty(Object_WithGeometry* o, string name, object value)
        {
            _objects[o->Handle].Add(new XElement("property", new XAttribute("name", name), new XAttribute("value", Convert.ToString(value, CultureInfo.InvariantCulture))));
        }

        // parent: the number of the enclosing group, -1 for none
        public int CreateGroup(string name, string type, int parent)
        {
            _groups.Add(new XElement("group", new XAttribute("number", _groups.Count), new XAttribute("name", name ?? string.Empty), new XAttribute("type", type ?? string.Empty), new XAttribute("parent", parent)));
            return _groups.Count - 1;
        }

        public void AddObjectToGroup(int group, Object_WithGeometry* o)
        {
            _groups[group].Add(new XElement("member", new XAttribute("object", o->Handle)));
        }

        public int Count => _objects.Count;

        public void Save(string path)
        {
            new XDocument(new XElement("bimml", new XAttribute("name", _name ?? string.Empty), new XElement("levels", _levels), new XElement("objects", _objects), new XElement("groups", _groups))).Save(path);
        }

        public void Dispose()
        {
            foreach (IntPtr p in _native) Marshal.FreeHGlobal(p);
            _native.Clear();
        }

        private static string F(double x) => x.ToString("R", CultureInfo.InvariantCulture);

        private static string Join(double[] v)
        {
            return string.Join(" ", Array.ConvertAll(v, F));
        }
    }
}

namespace Alviria.BimML.Geometry { public struct PointUV { public double U; public double V; } }
namespace Alviria.BimML.Graphics { public struct Pen { } public struct Brush { } }
namespace Alviria.BimML.Scheldues.Support { public struct ScheduleItem { } }
namespace Alviria.BimML.Objects.Geometry { public struct PathCommand2D { } }
