/*
 * Holds one process-wide set of mesh display settings: a list of colors, a cell size and a step
 * value. Each can be read or replaced through properties, and every caller shares the same object
 * through Instance.
 */
using System.Collections.Generic;
using System.Windows.Media;

namespace Alviria.Revit.Ixnotec
{
    public class MeshCfg
    {
        /// <summary>
        /// Created once during type initialization; the private constructor leaves Instance as the
        /// only way to reach a MeshCfg.
        /// </summary>
        private static readonly MeshCfg instance_ = new MeshCfg();

        private List<System.Windows.Media.Color> colors_;
        private double autoCell_;
        private double delta_;

        private MeshCfg()
        {
            colors_ = new List<System.Windows.Media.Color>();
            // Color.FromArgb takes alpha first, so this single default entry has alpha 179, red
            // 179, green 179 and blue 0.
            colors_.Add(System.Windows.Media.Color.FromArgb(179, 179, 179, 0));
            autoCell_ = 0.25;
            delta_ = 0.25;
        }
        
        public List<System.Windows.Media.Color> Colors
        {
            // Returns the live list, so adding or removing colors changes the shared settings for
            // every caller.
            get { return colors_; }
            set { colors_ = value; }
        }

        public double Autocell
        {
            get { return autoCell_; }
            set { autoCell_ = value; }
        }

        public double Delta
        {
            get { return delta_; }
            set { delta_ = value; }
        }

        public static MeshCfg Instance
        {
            get { return instance_; }
        }
    }
}
