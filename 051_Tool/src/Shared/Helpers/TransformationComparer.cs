using System.Collections.Generic;
using Dtl.Shared.DataObjects;

namespace Tool
{
    /// <summary>
    /// Compares two transformations by their XML form: 0 when they are the same.
    /// </summary>
    public class TransformationComparer : IComparer<Transformation>
    {
        public int Compare(Transformation x, Transformation y)
        {
            return string.CompareOrdinal(x?.ToXml(), y?.ToXml());
        }
    }
}
