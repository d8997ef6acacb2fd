/*
 * Immutable copy of a native server notification: the event code and the six NOTIFYINFO parameters
 * are read once into readonly fields, and the properties only return them.
 */
using FennoRen.Bpa.BpaApi.ExternalInterfaces;

namespace FennoRen.Bpa.BpaApi
{
    public class ServerNotifyInfo : IServerNotifyInfo
    {
        private readonly ServerNotifyEventType _notifyCode;
        private readonly uint _param1;
        private readonly uint _param2;
        private readonly uint _param3;
        private readonly uint _param4;
        private readonly string _param5;
        private readonly string _param6;

        /// <summary>
        /// Param1 to Param4 come from dwParam1 to dwParam4 and Param5 and Param6 from szParam5 and
        /// szParam6, in that order. This class does not interpret their meaning for a given notify
        /// code.
        /// </summary>
        public ServerNotifyInfo(ServerNotifyEventType notifyCode, NOTIFYINFO nativeInfo)
        {
            _notifyCode = notifyCode;
            _param1 = nativeInfo.dwParam1;
            _param2 = nativeInfo.dwParam2;
            _param3 = nativeInfo.dwParam3;
            _param4 = nativeInfo.dwParam4;
            _param5 = nativeInfo.szParam5;
            _param6 = nativeInfo.szParam6;
        }

        public ServerNotifyEventType NotifyCode { get { return _notifyCode; } }

        public uint Param1 { get { return _param1; } }

        public uint Param2 { get { return _param2; } }

        public uint Param3 { get { return _param3; } }

        public uint Param4 { get { return _param4; } }

        public string Param5 { get { return _param5; } }

        public string Param6 { get { return _param6; } }
    }
}
