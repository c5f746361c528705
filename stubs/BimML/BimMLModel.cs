// Stand-in for the maker's native BimML model writer: objects with triangle geometry, saved as a plain XML file.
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
        private readonly List<XElement> _objects = new List<XElement>();
        private readonly List<IntPtr> _native = new List<IntPtr>();

        public BimMLModel(string name)
        {
            _name = name;
        }

        public Object_WithGeometry* CreateObject(string name, string category)
        {
            _objects.Add(new XElement("object", new XAttribute("name", name ?? string.Empty), new XAttribute("category", category ?? string.Empty)));
            IntPtr p = Marshal.AllocHGlobal(sizeof(Object_WithGeometry));
            _native.Add(p);
            Object_WithGeometry* o = (Object_WithGeometry*)p;
            o->Handle = _objects.Count - 1;
            return o;
        }

        public void AddTriangle(Object_WithGeometry* o, double[] a, double[] b, double[] c)
        {
            _objects[o->Handle].Add(new XElement("triangle", new XAttribute("a", Join(a)), new XAttribute("b", Join(b)), new XAttribute("c", Join(c))));
        }

        public int Count => _objects.Count;

        public void Save(string path)
        {
            new XDocument(new XElement("bimml", new XAttribute("name", _name ?? string.Empty), _objects)).Save(path);
        }

        public void Dispose()
        {
            foreach (IntPtr p in _native) Marshal.FreeHGlobal(p);
            _native.Clear();
        }

        private static string Join(double[] v)
        {
            return string.Join(" ", Array.ConvertAll(v, x => x.ToString("R", CultureInfo.InvariantCulture)));
        }
    }
}

namespace Alviria.BimML.Geometry { public struct PointUV { public double U; public double V; } }
namespace Alviria.BimML.Graphics { public struct Pen { } public struct Brush { } }
namespace Alviria.BimML.Scheldues.Support { public struct ScheduleItem { } }
namespace Alviria.BimML.Objects.Geometry { public struct PathCommand2D { } }
