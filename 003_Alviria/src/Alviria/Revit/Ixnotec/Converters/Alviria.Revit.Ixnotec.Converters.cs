/*
 * Holds three small value records: a 3D point, plus two separate RGBA colour types with the same
 * layout. Vertex3D counts two points as equal when every coordinate is within 0.001. For that
 * reason it hands every instance the same hash. U3dBrush and RgbaPen compare all four channels
 * exactly and hash them with one shared formula. Each type carries a Number that both constructors
 * set to -1, and only its setter changes it.
 */
using System;
using Autodesk.Revit.DB;
using System.Web;

namespace Alviria.Revit.Ixnotec.Converters
{
    class Vertex3D
    {
        private int mNumber;
        private double mX;
        private double mY;
        private double mZ;

        // Constructor
        public Vertex3D(double x, double y, double z)
        {
            mNumber = -1;
            mX = x;
            mY = y;
            mZ = z;
        }

        public Vertex3D()
        {
            mNumber = -1;
            mX = 0;
            mY = 0;
            mZ = 0;
        }

        public override int GetHashCode()
        {
            // Equals compares with a tolerance, so no coordinate-based hash
            // can keep equal vertices together; all vertices share one hash.
            return 91;
        }

        /// <summary>
        /// Each coordinate must differ by less than 0.001, so this equality is not transitive: 0
        /// equals 0.0006 and 0.0006 equals 0.0012, yet 0 does not equal 0.0012.
        /// </summary>
        public bool Equals(Vertex3D b)
        {
            // The argument is dereferenced directly, so this overload needs a non-null vertex; the
            // object overload does the null check before it gets here.
            if (
                (Math.Abs(this.mX - b.mX) < 0.001) &&
                (Math.Abs(this.mY - b.mY) < 0.001) &&
                (Math.Abs(this.mZ - b.mZ) < 0.001)
                )
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        public override bool Equals(object obj)
        {
            if (obj == null)
                return false;

            // The test is on the exact runtime type, so an instance of a derived class never
            // compares equal to a Vertex3D.
            if (obj.GetType() != typeof(Vertex3D))
                return false;

            return Equals((Vertex3D)obj);
        }

        public int Number { get { return mNumber; } set { mNumber = value; } }
        /// <summary>
        /// The setters change coordinates used by Equals, and the constant hash keeps an instance
        /// findable in a hashed collection after it moves.
        /// </summary>
        public double X { get { return mX; } set { mX = value; } }
        public double Y { get { return mY; } set { mY = value; } }
        public double Z { get { return mZ; } set { mZ = value; } }
    }

    class U3dBrush
    {
        private int mNumber;
        private int mR;
        private int mG;
        private int mB;
        private int mA;

        public U3dBrush(int r, int g, int b, int a)
        {
            mNumber = -1;
            mR = r;
            mG = g;
            mB = b;
            mA = a;
        }

        /// <summary>
        /// The default brush is opaque black, with alpha 255 and all colour channels 0.
        /// </summary>
        public U3dBrush()
        {
            mNumber = -1;
            mR = 0;
            mG = 0;
            mB = 0;
            mA = 255;
        }

        public override int GetHashCode()
        {
            // The hash folds the channels as ((R + 91) * 7 + G) * 7 + B) * 7 + A, because an int's
            // hash is its own value; opaque black gives 91 * 343 + 255 = 31468.
            int hash = mR.GetHashCode() + 91;
            hash = mG.GetHashCode() + hash * 7;
            hash = mB.GetHashCode() + hash * 7;
            return mA.GetHashCode() + hash * 7;
        }

        public bool Equals(U3dBrush b)
        {
            // All four channels must match exactly, so a brush that differs only in alpha is a
            // different brush.
            if (
                this.mR == b.mR && 
                this.mG == b.mG &&
                this.mB == b.mB && 
                this.mA == b.mA)
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        public override bool Equals(object obj)
        {
            if (obj == null)
                return false;

            if (obj.GetType() != typeof(U3dBrush))
                return false;

            return Equals((U3dBrush)obj);
        }

        public int Number { get { return mNumber; } set { mNumber = value; } }
        public int R { get { return mR; } set { mR = value; } }
        public int G { get { return mG; } set { mG = value; } }
        public int B { get { return mB; } set { mB = value; } }
        public int A { get { return mA; } set { mA = value; } }
    }

    /// <summary>
    /// The layout, defaults and hash match U3dBrush, but the exact-type check in Equals(object)
    /// means a pen and a brush with the same channels are never equal.
    /// </summary>
    class RgbaPen
    {
        private int mNumber;
        private int mR;
        private int mG;
        private int mB;
        private int mA;

        public RgbaPen(int r, int g, int b, int a)
        {
            mNumber = -1;
            mR = r;
            mG = g;
            mB = b;
            mA = a;
        }

        /// <summary>
        /// The default pen is opaque black, like the default brush.
        /// </summary>
        public RgbaPen()
        {
            mNumber = -1;
            mR = 0;
            mG = 0;
            mB = 0;
            mA = 255;
        }

        public override int GetHashCode()
        {
            // The formula is the same as the brush's, so a pen and a brush with equal channels
            // share a hash while staying unequal.
            int hash = mR.GetHashCode() + 91;
            hash = mG.GetHashCode() + hash * 7;
            hash = mB.GetHashCode() + hash * 7;
            return mA.GetHashCode() + hash * 7;
        }

        public bool Equals(RgbaPen b)
        {
            if (
                this.mR == b.mR && 
                this.mG == b.mG &&
                this.mB == b.mB && 
                this.mA == b.mA)
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        public override bool Equals(object obj)
        {
            if (obj == null)
                return false;

            if (obj.GetType() != typeof(RgbaPen))
                return false;

            return Equals((RgbaPen)obj);
        }

        public int Number { get { return mNumber; } set { mNumber = value; } }
        public int R { get { return mR; } set { mR = value; } }
        public int G { get { return mG; } set { mG = value; } }
        public int B { get { return mB; } set { mB = value; } }
        public int A { get { return mA; } set { mA = value; } }
    }
}
