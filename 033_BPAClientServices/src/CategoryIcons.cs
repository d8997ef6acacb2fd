/*
 * Per-category holder for at most one raster icon and an ordered list of XAML icon candidates.
 */
using System.Collections.Generic;
using System.Drawing;

namespace BPAClientServices
{
    internal class CategoryIcons
    {
        public Icon Raster;
        public List<IconXaml> Xaml { get; }

        public CategoryIcons()
        {
            Xaml = new List<IconXaml>();
        }
    }
}
