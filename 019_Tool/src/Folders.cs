/*
 * Holds a COM task folder with its path and releases the COM reference on Dispose or finalization.
 */
using IWCLTCPLib;
using System;
using System.Runtime.InteropServices;

namespace Tool
{
    public class Folders : IDisposable
    {
        public ITCAPITaskFolder _folder;
        public string _path;

        public Folders(ITCAPITaskFolder folder,string path)
        {
            _folder = folder;
            _path = path;
        }
        ~Folders()
        {
            Dispose();
        }
        public void Dispose()
        {
            if(_folder != null)
                Marshal.ReleaseComObject(_folder);
            // Clearing the field stops a repeated Dispose call from releasing the reference again.
            _folder = null;
            GC.SuppressFinalize(this);
        }
    }
}
