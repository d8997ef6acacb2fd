/*
 * Holds the event-log options read from the server options chunk set: log purging, a user-defined
 * script, and the credentials used with it. The constructor reads every chunk once into plain
 * properties, applying defaults where a chunk is missing. ToChunkSet writes the current property
 * values into a fresh chunk set. The chunk set that was read is never written back to.
 */
namespace FennoRen.Bpa.BpaApi.Scopes.ServerOptions
{
    internal class EventLogSettings : IEventLogSettingsInternal
    {
        /// <summary>
        /// The two flags share the RPSS DWORD. For example, a value of 3 turns on both the script
        /// and authentication, and a value of 2 turns on only authentication.
        /// </summary>
        const int RunScriptEnabledFlag = 1 << 0;
        const int AuthenticationEnabledFlag = 1 << 1;
        /// <summary>
        /// The same key is passed to the encrypted read of PSPW and to the encrypted write, so a
        /// password round-trips only if both sides keep this constant.
        /// </summary>
        const string PS_USRPASS_KEY = "<PS_USRPASS_KEY>";

        private readonly IEntryChunksSet _cdata;
        public EventLogSettings(ServerOptionsDataProvider cdata)
        {
            _cdata = cdata.ServerOptionsData;

            RunUserDefinedScriptEnbaled = (_cdata.GetDWORDChunk("RPSS", 0) & RunScriptEnabledFlag) == RunScriptEnabledFlag;
            AuthenticationEnabled = (_cdata.GetDWORDChunk("RPSS", 0) & AuthenticationEnabledFlag) == AuthenticationEnabledFlag;
            // If these chunks are absent, purging defaults to on with a 28-day threshold.
            PurgeLogEntriesEnabled = _cdata.GetBOOLChunk("DOPR", true);
            PurgeLogEntriesDaysOld = _cdata.GetDWORDChunk("PGDS", 28);
            UserDefinedScript = _cdata.GetTextChunk("PSPT", string.Empty);
            Username = _cdata.GetTextChunk("PSUS", string.Empty);
            Password = _cdata.GetEncryptedTextChunk("PSPW", PS_USRPASS_KEY, string.Empty);
        }

        /// <summary>
        /// Read from the server's registry value StoreType ("SQL" or "INT"), which the server
        /// configuration writes.
        /// </summary>
        public bool IsSqlServerStore
        {
            get
            {
                // Opens the 32-bit registry view, so a 64-bit process looks at the same key as a
                // 32-bit one. A missing key leaves key null, and the result is then false.
                using (var hklm = Microsoft.Win32.RegistryKey.OpenBaseKey(Microsoft.Win32.RegistryHive.LocalMachine, Microsoft.Win32.RegistryView.Registry32))
                using (var key = hklm.OpenSubKey(@"SOFTWARE\Allador Software\TaskCentre"))
                    return string.Equals(key?.GetValue("StoreType") as string, "SQL", System.StringComparison.OrdinalIgnoreCase);
            }
        }

        public bool RunUserDefinedScriptEnbaled { get; set; }

        public bool AuthenticationEnabled { get; set; }

        public bool PurgeLogEntriesEnabled { get; set; }

        public int PurgeLogEntriesDaysOld { get; set; }

        public string UserDefinedScript { get; set; }

        public string Username { get; set; }

        public string Password { get; set; }

        IEntryChunksSet IEventLogSettingsInternal.ToChunkSet()
        {
            IEntryChunksSet data = new ManagedCData();
            var flags = 0;
            if (RunUserDefinedScriptEnbaled)
                flags |= RunScriptEnabledFlag;
            if (AuthenticationEnabled)
                flags |= AuthenticationEnabledFlag;

            data.AddDWORDChunk("RPSS", flags);
            data.AddBOOLChunk("DOPR", PurgeLogEntriesEnabled);
            data.AddDWORDChunk("PGDS", PurgeLogEntriesDaysOld);
            data.AddTextChunk("PSPT", UserDefinedScript);
            data.AddTextChunk("PSUS", Username);
            data.AddEncryptedTextChunk("PSPW", PS_USRPASS_KEY, Password);

            return data;
        }

        public override string ToString()
        {
            // The password is masked as a fixed run of asterisks, and only when it is non-empty,
            // so its length never shows in the text.
            return $"Purge Log Entries: {PurgeLogEntriesEnabled} \nPurge Log Entries over {PurgeLogEntriesDaysOld} days old \n\n"
                + $"Run User-Defined Script: {RunUserDefinedScriptEnbaled} \nUser Defined Script: {UserDefinedScript} \n\n"
                + $"Authentication Enabled: {AuthenticationEnabled} \nUser Name: {Username} \nPassword: {(string.IsNullOrEmpty(Password) ? string.Empty : "********")}";
        }
    }
}
