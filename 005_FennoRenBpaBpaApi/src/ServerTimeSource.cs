/*
 * Asks the connected server for its current time and wraps the answer in a server-time object. One
 * request reads the server's UTC time, local time and time-zone data. Conversion to DateTime and
 * to a zone name happens inside delegates handed to the factory, so it runs only when those values
 * are asked for.
 */
using System;
using FennoRen.Bpa.BpaApi.InternalInterfaces;
using FennoRen.Bpa.BpaApi.NativeStructures;

namespace FennoRen.Bpa.BpaApi
{

    internal class ServerTimeSource : IServerTimeSource
    {
        private readonly IClientConnectorDomain _clientConnector;
        private readonly ServerTimeFactory _serverTimeFactory;
        private readonly ITimeZones _timeZones;
        private readonly IByteConvertionService _byteConverter;

        public ServerTimeSource(IClientConnectorDomain clientConnector, ServerTimeFactory serverTimeFactory, ITimeZones timeZones, IByteConvertionService byteConverter)
        {
            _clientConnector = clientConnector;
            _serverTimeFactory = serverTimeFactory;
            _timeZones = timeZones;
            _byteConverter = byteConverter;
        }

        public IServerTime RequestServerTime()
        {
            _clientConnector.RequestServerTime(0, out var systemTime, out var localTime, out var timeZoneNativeUnsafe);
            Func<DateTime> systemTimeFactory = () => FileTimeToDateTime(systemTime);
            Func<DateTime> localTimeFactory = () => FileTimeToDateTime(localTime);
            Func<string> toLocalTimeZoneName = () => {
                // The native zone structure is turned into bytes and back into the domain
                // structure so its StandardName can be read.
                var timeZone = _byteConverter.ByteArrayToStructure<IW_TIME_ZONE_INFORMATION_DOMAIN>(_byteConverter.StructureToByteArray(timeZoneNativeUnsafe));
                var timeZoneName = timeZone.StandardName;
                return timeZoneName;
            };
            var useCase = _serverTimeFactory(systemTimeFactory, localTimeFactory, toLocalTimeZoneName);
            return useCase;
        }

        private DateTime FileTimeToDateTime(_FILETIME_DOMAIN fileTime)
        {
            // Each half is taken as unsigned before they are combined, so a half with its top bit
            // set counts as a large positive number. For example, high 1 and low 0 give 4294967296
            // ticks of 100 ns, about 429.5 seconds after the file-time epoch.
            long hFT2 = ((uint)fileTime.dwHighDateTime);
            hFT2 <<= 32;
            var retValue = hFT2 + ((uint)fileTime.dwLowDateTime);
            var dateTime = DateTime.FromFileTimeUtc(retValue);
            return dateTime;
        }
    }
}
