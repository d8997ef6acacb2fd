/*
 * Reads a tool's license key type from its COM object and caches the result per global CLSID.
 * ToolLicenseInfo activates the object by CLSID, queries ILicenseInfo when the object supports it,
 * and then releases the object. ToolLicenseInfos builds an instance through its factory on the
 * first request for a CLSID and returns the stored instance after that.
 */
using BPAClientServices.Interfaces.CompatibilityLayer;
using BPAClientServices.Model;
using System;
using System.Runtime.InteropServices;

namespace BPAClientServices
{
    public class ToolLicenseInfo
    {
        /// <summary>
        /// Null when the activated object does not implement ILicenseInfo.
        /// </summary>
        public uint? KeyType { get; }

        public ToolLicenseInfo(Guid globalClsid)
        {
            var comObject = new ToolClassActivator(globalClsid).CreateInstance();
            try
            {
                if (comObject is ILicenseInfo licenseInfo)
                {
                    licenseInfo.GetLicenseKeyType(out var keyType);
                    KeyType = keyType;
                }
            }
            finally
            {
                // Released in finally, so the COM reference is dropped even when the license query
                // throws.
                Marshal.ReleaseComObject(comObject);
            }
        }
    }

    public class ToolLicenseInfos
    {
        private readonly ToolLicenseInfoFactory _toolLicenseInfoFactory;

        public ToolLicenseInfos(ToolLicenseInfoFactory toolLicenseInfoFactory)
        {
            _map = new System.Collections.Generic.Dictionary<Guid, ToolLicenseInfo>();
            this._toolLicenseInfoFactory = toolLicenseInfoFactory;
        }

        public ToolLicenseInfo Get(Guid globalClsid)
        {
            // If the factory throws, nothing is stored, so the next Get for that CLSID tries
            // again.
            if (!_map.TryGetValue(globalClsid, out var toolLicenseInfo))
            {
                toolLicenseInfo = _toolLicenseInfoFactory(globalClsid);
                _map[globalClsid] = toolLicenseInfo;
            }

            return toolLicenseInfo;
        }

        private readonly System.Collections.Generic.Dictionary<Guid, ToolLicenseInfo> _map;
    }
}
