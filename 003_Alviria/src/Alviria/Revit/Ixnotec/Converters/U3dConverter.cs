/*
 * Numbers U3D brushes, pens and vertices for the native Vu3d writer, sending each value only once.
 * A value equal to one already stored returns the stored object with its number. A new value gets
 * the next 1-based number and is passed to Vu3d. Brushes and pens are also made current on every
 * request. It must be used after vu3dStart, and End saves the result.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using U3d;


namespace Alviria.Revit.Ixnotec.Converters
{
    class U3dConverter
    {
        private HashSet<U3dBrush> _brushes = null;
        private HashSet<RgbaPen> _pens = null;
        private HashSet<Vertex3D> _points = null;

        public U3dConverter()
        {
            _brushes = new HashSet<U3dBrush>();
            _pens = new HashSet<RgbaPen>();
            _points = new HashSet<Vertex3D>();
        }

        [return: MarshalAsAttribute(UnmanagedType.U1)]
        public bool End()
        {
            Vu3d.vu3dSaveU3D();
            GC.KeepAlive(this);
            return true;
        }

        public U3dBrush CreateBrush(int r, int g, int b, int a)
        {
            U3dBrush tmpBrush = new U3dBrush(r, g, b, a);
            U3dBrush retBrush = null;
            if (_brushes.TryGetValue(tmpBrush, out retBrush))
            {
                Vu3d.vu3dUseBrush(retBrush.Number);
                GC.KeepAlive(this);
                return retBrush;
            }
            // Numbers follow creation order: the first distinct brush is 1 and the third is 3;
            // pens and vertices are numbered the same way.
            tmpBrush.Number = _brushes.Count + 1;
            _brushes.Add(tmpBrush);
            Vu3d.vu3dCreateBrush(tmpBrush.Number, tmpBrush.R, tmpBrush.G, tmpBrush.B, tmpBrush.A);
            Vu3d.vu3dUseBrush(tmpBrush.Number);
            GC.KeepAlive(this);
            return tmpBrush;
        }

        public RgbaPen CreatePen(int r, int g, int b, int a)
        {
            RgbaPen tmpPen = new RgbaPen(r, g, b, a);
            RgbaPen retPen = null;
            if (_pens.TryGetValue(tmpPen, out retPen))
            {
                Vu3d.vu3dUsePen(retPen.Number);
                GC.KeepAlive(this);
                return retPen;
            }
            tmpPen.Number = _pens.Count + 1;
            _pens.Add(tmpPen);
            Vu3d.vu3dCreatePen(tmpPen.Number, tmpPen.R, tmpPen.G, tmpPen.B, tmpPen.A);
            Vu3d.vu3dUsePen(tmpPen.Number);
            GC.KeepAlive(this);
            return tmpPen;
        }

        public Vertex3D CreateXYZ(double x, double y, double z)
        {
            Vertex3D tmpXYZ = new Vertex3D(x, y, z);
            Vertex3D retXYZ = null;

            // A repeated vertex sends nothing to Vu3d, and the caller gets the existing number to
            // reuse in triangle lists.
            if (_points.TryGetValue(tmpXYZ, out retXYZ))
            {
                GC.KeepAlive(this);
                return retXYZ;
            }
            tmpXYZ.Number = _points.Count + 1;
            _points.Add(tmpXYZ);
            Vu3d.vu3dAddVertex(tmpXYZ.Number, tmpXYZ.X, tmpXYZ.Y, tmpXYZ.Z);
            GC.KeepAlive(this);
            return tmpXYZ;
        }
    }
}
