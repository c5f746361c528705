namespace Alviria.Revit.Ixnotec
{
    // RGBA colour of the slice and mesh settings (A: 0 transparent .. 255 opaque).
    public struct Color
    {
        public int R;
        public int G;
        public int B;
        public int A;

        public Color(int r, int g, int b, int a)
        {
            R = r;
            G = g;
            B = b;
            A = a;
        }

        public static implicit operator Color(System.Windows.Media.Color c)
        {
            return new Color(c.R, c.G, c.B, c.A);
        }
    }
}
