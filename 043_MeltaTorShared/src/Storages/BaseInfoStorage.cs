using MeltaTor.Shared.Interfaces;

namespace MeltaTor.Shared.Storages
{
    /// <summary>
    /// Common part of every add-in storage: the event a flow runs for, the indicator file that
    /// marks the add-in installed, the OS flags the base flow fills, and a snapshot of the values
    /// the storage held before the user changed them.
    /// </summary>
    public class BaseInfoStorage : IBaseInfoStorage
    {
        private BaseInfoStorage _snapshot;

        public string Event { get; set; }

        /// <summary>File under the install path whose presence marks the add-in installed.</summary>
        public virtual string IndicatorFile
        {
            get { return null; }
        }

        public bool IndicatorFileExists { get; set; }

        public virtual bool IsInstalled
        {
            get { return IndicatorFileExists; }
        }

        public virtual bool IsConfigured { get; set; }

        public virtual bool ArePreRequisitesMet
        {
            get { return true; }
        }

        public string CompletionMessage { get; set; }

        public bool SkipMaintenance { get; set; }

        public bool IsWinKernel50OrGreater { get; set; }
        public bool IsWinKernel51OrGreater { get; set; }
        public bool IsWinKernel60OrGreater { get; set; }
        public bool IsWinKernel61OrGreater { get; set; }
        public bool IsWinKernel62OrGreater { get; set; }
        public bool IsWinKernel10OrGreater { get; set; }
        public bool IsWindows2000Svr { get; set; }
        public bool IsWindows2003Svr { get; set; }
        public bool IsWindows2008Svr { get; set; }
        public bool IsWindows2008SvrSP264Bit { get; set; }
        public bool IsWindows2008R2Svr { get; set; }
        public bool IsWindows2012Svr { get; set; }
        public bool IsWindows2012R2Svr { get; set; }
        public bool IsWindows2016Svr { get; set; }
        public bool IsWindowsXP { get; set; }
        public bool IsWindowsVista { get; set; }
        public bool IsWindows7 { get; set; }
        public bool IsWindows8 { get; set; }
        public bool IsWindows81 { get; set; }
        public bool IsWindows81x64 { get; set; }
        public bool IsWindows10 { get; set; }
        public bool IsWindowsServer { get; set; }
        public bool IsAboveWindows2000 { get; set; }

        public bool HasSnapshot
        {
            get { return _snapshot != null; }
        }

        /// <summary>The copy made by MakeSnapshot, or null.</summary>
        public BaseInfoStorage Snapshot
        {
            get { return _snapshot; }
        }

        /// <summary>Keeps a shallow copy of the current values.</summary>
        public void MakeSnapshot()
        {
            _snapshot = null;
            _snapshot = (BaseInfoStorage)MemberwiseClone();
        }

        public void ClearSnapshot()
        {
            _snapshot = null;
        }
    }
}
