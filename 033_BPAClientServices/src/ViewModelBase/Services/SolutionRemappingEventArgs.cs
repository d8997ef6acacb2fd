using System;

namespace BPAClientServices.ViewModelBase.Services
{
    /// <summary>
    /// Data of the solution remapping event of an import.
    /// </summary>
    public class SolutionRemappingEventArgs : EventArgs
    {
    }
}
