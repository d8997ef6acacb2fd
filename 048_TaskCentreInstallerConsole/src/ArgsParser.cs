using System.Collections.Generic;
using TaskCentre_Installer_Console.Exceptions;

namespace TaskCentre_Installer_Console
{
    /// <summary>
    /// Reads command-line tokens of the form [/]Token=Value (for example i=Client, reset=1,
    /// INSTALLFOLDER=C:\TC). A token without a value maps to an empty string; a value without a
    /// token name is refused.
    /// </summary>
    public static class ArgsParser
    {
        public static Dictionary<string, string> GetParameters(string[] args)
        {
            var parameters = new Dictionary<string, string>();
            if (args == null)
                return parameters;

            foreach (var arg in args)
            {
                if (string.IsNullOrWhiteSpace(arg))
                    continue;

                var token = arg.Trim().TrimStart('/', '-');
                int separator = token.IndexOf('=');
                string key = separator < 0 ? token : token.Substring(0, separator);
                string value = separator < 0 ? string.Empty : token.Substring(separator + 1).Trim('"');
                if (key.Length == 0)
                    throw new InvalidArgumentsFormatException();

                parameters[key] = value;
            }
            return parameters;
        }
    }
}
