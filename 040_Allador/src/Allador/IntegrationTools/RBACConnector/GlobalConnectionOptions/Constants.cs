/*
 * Defines the characters a filter list may be separated by, along with fixed connector-wide
 * constants. Each FilterSeparator member carries a Description attribute whose text is a display
 * label followed by the character itself. The members number upward from zero in declared order.
 * Globals holds compile-time constants for the connection defaults, the registry locations, the
 * names and the dollar escape token.
 */
using System.ComponentModel;

namespace Allador.IntegrationTools.RBACConnector.GlobalConnectionOptions
{
    /// <summary>
    /// Comma is pinned to 0 and the rest follow in order, so moving a member changes its number.
    /// </summary>
    public enum FilterSeparator
    {
        [Description("Comma (,)")]
        Comma = 0,
        [Description("Pipe (|)")]
        Pipe,
        [Description("Period (.)")]
        Period,
        [Description(@"Backslash (\)")]
        Backslash,
        [Description("Forwardslash (/)")]
        Forwardslash,
        [Description("Hyphen (-)")]
        Hyphen,
        [Description("Plus (+)")]
        Plus,
        [Description("Tilde (~)")]
        Tilde,
        [Description("Colon (:)")]
        Colon,
        [Description("Semicolon (;)")]
        Semicolon,
        [Description("Question (?)")]
        Question,
        [Description("Hash (#)")]
        Hash,
        [Description("At (@)")]
        At,
        [Description("Caret (^)")]
        Caret,
        [Description("Asterisk (*)")]
        Asterisk
    }

    /// <summary>
    /// Because these are const, their values are copied into each caller when it is compiled, so
    /// changing one needs dependent assemblies rebuilt.
    /// </summary>
    public static class Globals
    {
        public const int DefaultPort = 0;

        public const string ServersListServerUrl = "http://apt.appplatform.example/api/apendpoints";

        public const string ConnectorRegistryKey = @"SOFTWARE\Example Vendor\AppPlatformIntegration";

        public const string ServersListRegistryName = "ConDefs";

        public const string ApplicationName = "Applications Platform Connector";

        public const string ApplicationShortName = "Applications Platform";

        public const string DefaultRouter = "n/a";

        /// <summary>
        /// ToolRuntime swaps this token for a literal "$" in the object name before sending the
        /// request. It then turns the unescaped name in the response back into the escaped form.
        /// </summary>
        public const string EscapeDollar = "_x24_";

        public const string SendTimeoutRegistryName = "TimeOut";

    }
}
