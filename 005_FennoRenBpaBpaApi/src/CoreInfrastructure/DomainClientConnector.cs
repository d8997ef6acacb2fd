/*
 * Adapts a COM IClientConnector to the domain connector interface by converting between interop
 * and domain structures. Some calls cast the object to IClientConnector2 or IClientConnector3 to
 * reach their methods. Fixed sbyte buffers are copied into an interop struct and back out, and
 * native arrays returned by pointer are copied into managed bytes. The wrapped COM object stays
 * reachable through IObjectDirectContainer for code that needs the raw interop type.
 */
using FennoRen.Bpa.BpaApi.NativeStructures;
using IWTYPESLib;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text;

namespace FennoRen.Bpa.BpaApi.CoreInfrastructure
{
    internal class DomainClientConnector : IClientConnectorDomain, IObjectDirectContainer<IClientConnector>
    {
        private readonly IClientConnector _inner;

        public DomainClientConnector(IClientConnector inner)
        {
            _inner = inner;
        }

        /// <summary>
        /// Explicit implementation, so the raw COM object is visible only through the container
        /// interface and not on the domain type.
        /// </summary>
        IClientConnector IObjectDirectContainer<IClientConnector>.InnerInteropObject => _inner;

        /// <summary>
        /// The address of the local ppData1 is passed as an IntPtr, so the native call writes its
        /// data pointer into that local, which is then copied to the out parameter. If the object
        /// does not support IClientConnector3, the cast throws InvalidCastException.
        /// </summary>
        public unsafe void DoSysTaskEx(uint dwSysTaskCmd, out uint lpcbData, out System.IntPtr ppData)
        {
            uint lpcbData1 = default(uint);
            System.IntPtr ppData1 = default(System.IntPtr);
            ((IClientConnector3)_inner).DoSysTaskEx(dwSysTaskCmd, ref lpcbData1, new System.IntPtr(&ppData1));
            lpcbData = lpcbData1;
            ppData = ppData1;
        }
        /// <summary>
        /// The cast to int is unchecked by default, so a taskId above int.MaxValue reaches the COM
        /// call as a negative number.
        /// </summary>
        public void ScheduleNow(uint taskId)
        {
            ((IClientConnector2)_inner).ScheduleNow((int)taskId);
        }
        public void DoSysTask(uint dwSysTaskCmd, ref _SYSTASKPARAMS_DOMAIN pParams)
        {
            // The interop struct needs its two text fields as 256-element buffers, so they are
            // allocated before the domain values are copied in.
            var tempParams = new _SYSTASKPARAMS();
            tempParams.dwParam1 = pParams.dwParam1;
            tempParams.dwParam2 = pParams.dwParam2;
            tempParams.dwParam3 = pParams.dwParam3;
            tempParams.dwParam4 = pParams.dwParam4;
            tempParams.szParam5 = new sbyte[256];
            tempParams.szParam6 = new sbyte[256];
            // CopyArray copies the full source length, so a domain array longer than 256 elements
            // throws ArgumentException. A null source leaves the buffer all zeros.
            CopyArray(pParams.szParam5, tempParams.szParam5);
            CopyArray(pParams.szParam6, tempParams.szParam6);
            _inner.DoSysTask(dwSysTaskCmd, ref tempParams);
            // DoSysTask takes the struct by ref, so values the native side changed are copied back
            // into the caller's struct.
            pParams.dwParam1 = tempParams.dwParam1;
            pParams.dwParam2 = tempParams.dwParam2;
            pParams.dwParam3 = tempParams.dwParam3;
            pParams.dwParam4 = tempParams.dwParam4;
            // The buffers are cloned so the caller never shares arrays with the interop struct.
            pParams.szParam5 = CloneArray(tempParams.szParam5);
            pParams.szParam6 = CloneArray(tempParams.szParam6);
        }

        /// <summary>
        /// The native side writes a pointer to an array of entries into the local result. pdwUsers
        /// times the size of ACTIVEUSERENTRY_DOMAIN gives the byte count, for example 3 users with
        /// 40-byte entries gives 120 bytes. Those bytes are copied into a managed array, and the
        /// native block is then released with FreeCoTaskMem. The returned array is the only
        /// remaining copy.
        /// </summary>
        public unsafe void GetLoggedOnUsers(out uint pdwUsers, out byte[] pprgEntries)
        {
            var result = new System.IntPtr();
            var test = &result;
            var biscuit = new System.IntPtr(test);

            _inner.GetLoggedOnUsers(out pdwUsers, biscuit);
            // The entry stride is taken from the managed domain struct, so its marshalled size
            // must match the native entry layout for the byte count to be right.
            var providedEntrySize = (uint)System.Runtime.InteropServices.Marshal.SizeOf<ACTIVEUSERENTRY_DOMAIN>();
            var expectedArraySum = (uint)providedEntrySize * pdwUsers;
            var arr = new byte[expectedArraySum];
            System.Runtime.InteropServices.Marshal.Copy(result, arr, 0, arr.Length);
            Marshal.FreeCoTaskMem(result);

            pprgEntries = arr;
        }
        public void GetMainLicense(out _LICENSEENTRY_DOMAIN pLicInfo)
        {
            _inner.GetMainLicense(out _LICENSEENTRY obj);
            // Every zero element is dropped, not just the trailing ones, before the rest is
            // decoded as ASCII. For example, {'A','B',0,0} becomes "AB".
            var bytes = obj.LicenseKey.szLicenseKey.Where(i => i != 0).Select(i => (byte)i).ToArray();
            pLicInfo = new _LICENSEENTRY_DOMAIN();
            pLicInfo.LicenseKey = new _TEXTLICENSEKEY_DOMAIN();
            pLicInfo.LicenseKey.szLicenseKey = System.Text.Encoding.ASCII.GetString(bytes);
            pLicInfo.bEvalVer = obj.bEvalVer;
            pLicInfo.dwKeyType = obj.dwKeyType;
        }
        public void GetServerOptions(out uint pcbData, System.IntPtr ppbData)
        {
            throw new System.NotImplementedException();
        }
        public void GetSessionID(out uint pdwSessionID)
        {
            _inner.GetSessionID(out pdwSessionID);
        }
        public void GetStore(_STORETYPE_DOMAIN StoreType, out IStoreMainDomain ppStore)
        {
            throw new System.NotImplementedException();
        }
        public void GetWindowsUser(out string strUserName, out string strDomain)
        {
            throw new System.NotImplementedException();
        }
        public void Logon(string strServer, out IWENTRYID_DOMAIN peidUserEntry)
        {
            throw new System.NotImplementedException();
        }
        public void LogonAsUser(string strServer, string strUserName, string strPassword, string strDomain, out IWENTRYID_DOMAIN peidUserEntry)
        {
            throw new System.NotImplementedException();
        }
        public void NamedLogon(string strServer, string strUserName, string strPassword, out IWENTRYID_DOMAIN peidUserEntry)
        {
            throw new System.NotImplementedException();
        }
        public void RequestServerTime(uint dwReserved1, out _FILETIME_DOMAIN pSystemTime, out _FILETIME_DOMAIN pLocalTime, out _IW_TIME_ZONE_INFORMATION_DOMAIN pTzi)
        {
            // Each interop time structure is turned into its domain form by a FromInterop
            // conversion.
            _inner.RequestServerTime(dwReserved1, out IWTYPESLib._FILETIME pSystemTime1, out IWTYPESLib._FILETIME pLocalTime1, out IWTYPESLib._IW_TIME_ZONE_INFORMATION pTzi1);
            pSystemTime = pSystemTime1.FromInterop();
            pLocalTime = pLocalTime1.FromInterop();
            pTzi = pTzi1.FromInterop();
        }
        public void RequestStatusList(uint dwReserved1, out uint pdwSlots, out uint pdwStructs, System.IntPtr ppStatusEntries)
        {
            throw new System.NotImplementedException();
        }
        public void SetServerOptions(uint cbData, ref byte pbData)
        {
            throw new System.NotImplementedException();
        }
        public void TerminateTask(System.Guid guidTaskInstance)
        {
            _inner.TerminateTask(guidTaskInstance);
        }

        /// <summary>
        /// Returns null for null input, so a missing buffer stays missing instead of becoming an
        /// empty array.
        /// </summary>
        private sbyte[] CloneArray(sbyte[] input)
        {
            if (input == null)
            {
                return null;
            }
            var output = new sbyte[input.Length];
            System.Array.Copy(input, output, output.Length);
            return output;
        }

        /// <summary>
        /// Does nothing when the source is null, which leaves the destination unchanged.
        /// </summary>
        private void CopyArray(System.Array sourceArray, System.Array destinationArray)
        {
            if (sourceArray != null)
                System.Array.Copy(sourceArray, destinationArray, sourceArray.Length);
        }
    }
}
