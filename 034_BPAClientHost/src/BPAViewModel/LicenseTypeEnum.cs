/*
 * License editions as fixed integer values, with a display name on each paid edition.
 */
using System.ComponentModel;
using System.Xaml;

namespace BPAClientHost.BPAViewModel
{
    enum LicenseTypeEnum
    {
        /// <summary>
        /// Zero makes this the default for an unset value, and it carries no Description.
        /// </summary>
        Evaluation = 0,
        [Description("Small Business Edition")]
        SBS = 1,
        [Description("Standard Edition")]
        Standard = 2,
        [Description("Professional Edition")]
        Professional = 3,
        [Description("Enterprise Edition")]
        Enterprise = 4,

    }
}
