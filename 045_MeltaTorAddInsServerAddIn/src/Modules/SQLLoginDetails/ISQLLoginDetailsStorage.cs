/*
 * Contract the SQL login page binds to: server, authentication, credentials and database name,
 * plus the instance list for the server drop-down.
 */
using System.Collections.Generic;
using MeltaTor.Shared.Classes;

namespace MeltaTor.AddIns.ServerAddIn.Modules.SQLLoginDetails
{
    /// <summary>
    /// SQL Server, authentication and database of the target SQL store.
    /// </summary>
    public interface ISQLLoginDetailsStorage
    {
        List<string> SQLInstances { get; }
        string UISQLServer { get; set; }
        SqlAuthenticationMode UISQLAuthenticationMode { get; set; }
        /// <summary>
        /// Both booleans are views of UISQLAuthenticationMode in Storage.
        /// </summary>
        bool UIIsSQLAuthentication { get; set; }
        bool UIIsWindowsAuthentication { get; set; }
        string UISQLLogin { get; set; }
        string UISQLPassword { get; set; }
        string UISQLDatabaseName { get; set; }
    }
}
