namespace FennoRen.Bpa.BpaApi
{
    /// <summary>
    ///     Provides the implementation of different initialization routines for the event log.
    ///     Use this interface for configure logrotate behaviour
    /// </summary>
    public interface IEventLogSettings
    {
        #region Event Log auto delete

        /// <summary>
        /// True when the server keeps its store (and so its event log) in SQL Server; the
        /// user-defined purge script applies only then.
        /// </summary>
        bool IsSqlServerStore { get; }

        /// <summary>
        ///     Gets or sets switch to enable/disable automatically deleting event log entries that are older then specified number of days.
        /// </summary>
        bool PurgeLogEntriesEnabled { get; set; }

        /// <summary>
        ///     Gets or sets the age in days after which log entries are deleted automatically. 
        /// </summary>
        int PurgeLogEntriesDaysOld { get; set; }

        /// <summary>
        ///     Get or Sets the flag if the user defined script is run
        /// </summary>
        bool RunUserDefinedScriptEnbaled { get; set; }

        /// <summary>
        /// Get or Sets the UDS script path
        /// </summary>
        string UserDefinedScript { get; set; }

        /// <summary>
        /// Get or Sets the flag of the event authentication
        /// </summary>
        bool AuthenticationEnabled { get; set; }

        /// <summary>
        /// Get or Sets the user name for the event logs
        /// </summary>
        string Username { get; set; }

        /// <summary>
        /// Get or Sets the user password for the event logs
        /// </summary>
        string Password { get; set; }


        #endregion
    }
}
