/*
 * Holds the server's thread counts, ports, listening interfaces and resilience flag, read from the
 * server options chunk set. The constructor copies each chunk into a settable property. ToChunkSet
 * writes those properties to a new chunk set, so edits reach storage only through it. The
 * secondary interface is read and written only when resilience is on, which keeps both directions
 * in step.
 */
using System;
using System.Threading.Tasks;

namespace FennoRen.Bpa.BpaApi.Scopes.ServerOptions
{
    internal class ServerSettings : IServerSettingsInternal
    {
        private readonly IEntryChunksSet _cdata;

        public ServerSettings(ServerOptionsDataProvider cdata)
        {
            // Checked before the provider is dereferenced, so a null argument fails with
            // ArgumentNullException rather than NullReferenceException.
            if (cdata == null)
                throw new ArgumentNullException("cdata");
            _cdata = cdata.ServerOptionsData;

            // These reads pass no default value, unlike the event-log and category settings.
            TaskThreads = _cdata.GetDWORDChunk("TTTH");
            ClientThreads = _cdata.GetDWORDChunk("CTTH");
            StoreThreads = _cdata.GetDWORDChunk("SRTH");
            PrimaryPort = _cdata.GetDWORDChunk("PPRT");
            SecondaryPort = _cdata.GetDWORDChunk("SPRT");
            ResilienceEnabled = _cdata.GetBOOLChunk("RESI");
            InterfaceMaster = _cdata.GetTextChunk("SRIP");
            // When resilience is off, any stored SVIP value is ignored, and the next ToChunkSet
            // leaves it out.
            InterfaceSlave = ResilienceEnabled ? _cdata.GetTextChunk("SVIP") : string.Empty;
        }

        public int TaskThreads { get; set; }

        public int ClientThreads { get; set; }

        public int StoreThreads { get; set; }

        public int PrimaryPort { get; set; }

        public int SecondaryPort { get; set; }

        public string InterfaceMaster { get; set; }

        public string InterfaceSlave { get; set; }

        public bool ResilienceEnabled { get; set; }

        /// <summary>
        /// Returns the chunk set read at construction, not one that reflects later property
        /// changes. Use ToChunkSet for the current values.
        /// </summary>
        public IEntryChunksSet Data => _cdata;

        public System.Collections.Generic.IEnumerable<string> AvailableInterfaces
        {
            get
            {
                var addresses = new System.Collections.Generic.List<string> { "ANY" };
                foreach (var address in System.Net.Dns.GetHostAddresses(System.Net.Dns.GetHostName()))
                {
                    if (address.AddressFamily == System.Net.Sockets.AddressFamily.InterNetwork)
                        addresses.Add(address.ToString());
                }
                // Configured addresses are added even when the host no longer has them, so a saved
                // value stays selectable.
                foreach (var configured in new[] { InterfaceMaster, InterfaceSlave })
                {
                    if (!string.IsNullOrEmpty(configured))
                        addresses.Add(configured);
                }
                return System.Linq.Enumerable.ToList(System.Linq.Enumerable.Distinct(addresses, System.StringComparer.OrdinalIgnoreCase));
            }
        }

        IEntryChunksSet IServerSettingsInternal.ToChunkSet()
        {
            IEntryChunksSet chunks = new FennoRen.Bpa.BpaApi.ManagedCData();

            chunks.AddDWORDChunk("TTTH", TaskThreads);
            chunks.AddDWORDChunk("CTTH", ClientThreads);
            chunks.AddDWORDChunk("SRTH", StoreThreads);
            chunks.AddDWORDChunk("PPRT", PrimaryPort);
            chunks.AddDWORDChunk("SPRT", SecondaryPort);
            chunks.AddBOOLChunk("RESI", ResilienceEnabled);
            chunks.AddTextChunk("SRIP", InterfaceMaster);

            if (ResilienceEnabled)
                chunks.AddTextChunk("SVIP", InterfaceSlave);

            return chunks;
        }

        public override string ToString()
        {
            return $"Task Threads: {TaskThreads} \nClient Threads: {ClientThreads} \nStore Threads: {StoreThreads} \n\n" +
                $"Interface Master: {InterfaceMaster} \nInterface Slave: {InterfaceSlave} \nResilience Enabled: {ResilienceEnabled} \n" +
                $"Primary Port: {PrimaryPort} \nSecondary Port: {SecondaryPort}";
        }
    }
}
