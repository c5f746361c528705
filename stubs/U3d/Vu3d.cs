// Stand-in for the maker's native U3D writer (the vu3d* calls): a plain text scene of brushes, pens, vertices, triangles and lines.
using System.Collections.Generic;
using System.Globalization;
using System.IO;

namespace U3d
{
    public static class Vu3d
    {
        private static string _path;
        private static int _brush;
        private static int _pen;
        private static readonly List<string> _lines = new List<string>();

        public static int vu3dStart(string path, bool overwrite)
        {
            if (!overwrite && File.Exists(path)) return -1;
            _path = path;
            _brush = _pen = 0;
            _lines.Clear();
            _lines.Add("U3D-SCENE 1");
            return 0;
        }

        public static int vu3dCreateBrush(int num, int r, int g, int b, int a) { _lines.Add(F("brush {0} {1} {2} {3} {4}", num, r, g, b, a)); return 0; }
        public static int vu3dUseBrush(int num) { _brush = num; return 0; }
        public static int vu3dCreatePen(int num, int r, int g, int b, int a) { _lines.Add(F("pen {0} {1} {2} {3} {4}", num, r, g, b, a)); return 0; }
        public static int vu3dUsePen(int num) { _pen = num; return 0; }
        public static int vu3dAddVertex(int num, double x, double y, double z) { _lines.Add(F("v {0} {1} {2} {3}", num, x, y, z)); return 0; }

        // count triangles, three vertex numbers each, painted with the brush in use
        public static int vu3dAddTriangles(int count, int[] vertices)
        {
            for (int i = 0; i < count; i++) _lines.Add(F("t {0} {1} {2} {3}", _brush, vertices[3 * i], vertices[3 * i + 1], vertices[3 * i + 2]));
            return 0;
        }

        public static int vu3dAddLine(double x1, double y1, double z1, double x2, double y2, double z2) { _lines.Add(F("l {0} {1} {2} {3} {4} {5} {6}", _pen, x1, y1, z1, x2, y2, z2)); return 0; }

        public static int vu3dSaveU3D()
        {
            if (_path == null) return -1;
            File.WriteAllLines(_path, _lines);
            return 0;
        }

        private static string F(string format, params object[] args) { return string.Format(CultureInfo.InvariantCulture, format, args); }
    }
}
