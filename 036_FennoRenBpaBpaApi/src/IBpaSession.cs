using System;

namespace FennoRen.Bpa.BpaApi
{
    /// <summary>
    ///     Represents an object manager and responds at
    ///      <see cref="IBpaSession"/> for access everything that concerns
    ///      to the automation process.
    /// </summary>
    public interface IBpaSession : IDisposable
    {
        /// <summary>
        /// These properties are the entry points of the session. The session is IDisposable, so
        /// dispose it when done.
        /// </summary>
        IFolder RootFolder { get; }
        IAllTasks Tasks { get; }
        ISteps Steps { get; }
        IGlobalConnectionXmls ToolConnectionXmls { get; }
        IServerOptions Options { get; }
        IUsers Users { get; }
        IUser CurrentUser { get; }
        IProvidersRoot Providers { get; }
        IShortcutGroups ShortcutGroups { get; }
        IGlobalFormulas Formulas { get; }
        IGlobalFunctions Functions { get; }
        IGlobalVariables Variables { get; }
        IServerStatus ServerStatus { get; }
        IEventLog EventLog { get; }
        IEntryLocks Locks { get; }
        ILicenseKeys LicenseKeys { get; }
        IRepositories Repositories { get; }
        IOemInformation OemInformation { get; }
        IMaintenance Maintenance { get; }
        IServerMeta ServerMeta { get; }

        /// <summary>
        /// The OAuth2 tokens of tool connections (the SMTP options store the tokens of a sign-in
        /// here).
        /// </summary>
        ITokenManager TokenManager { get; }
        Scopes.Agents.IAgents Agents { get; }
        IRecycleBin RecycleBin { get; }
        IImportExport ImportExport { get; }

        void Close();
        void Flush();
        /// <summary>
        /// Checks the current user's right that is named by guardPropertyName.
        /// </summary>
        bool CheckSecurity(string guardPropertyName);
    }
}
