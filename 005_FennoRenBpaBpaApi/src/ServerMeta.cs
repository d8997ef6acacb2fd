/*
 * Reports the server's host name from the configured address, and its build version, which it asks
 * the server for once through a system task and then caches.
 */
using System;
using IWENTRYIDID = IWTYPESLib.IWENTRYID;

namespace FennoRen.Bpa.BpaApi
{
    internal class ServerMeta : IServerMeta
    {
        private readonly Lazy<string> _buildVersion;

        private readonly ITcServerAddress _tcServerAddress;

        private const int SYSTASK_GETSERVERVER = 2;

        public ServerMeta(
            IClientConnectorDomain clientConnector,
            ITcServerAddress tcServerAddress)
        {
            _buildVersion = new Lazy<string>(() =>
            {
                _SYSTASKPARAMS_DOMAIN sTaskParam = new _SYSTASKPARAMS_DOMAIN();
                // The system task fills sTaskParam in place, and the version is read back from its
                // third parameter as text.
                clientConnector.DoSysTask(SYSTASK_GETSERVERVER, ref sTaskParam);

                return sTaskParam.dwParam3.ToString();
            });

            _tcServerAddress = tcServerAddress;
        }

        public string BuildVersion => _buildVersion.Value;

        public string HostName => _tcServerAddress.Server;
    }
}
