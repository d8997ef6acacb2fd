/*
 * Builds a name of the form base name, a space and a number that no current connection already
 * uses, and computes it only once, when Value is first read.
 */
using System.Collections.Generic;

namespace solbetor
{
    public class InitialNewConnectionName
    {
        private readonly System.Lazy<string> _name;

        public InitialNewConnectionName(
            string baseName, IEnumerable<Models.ConnectionInfo> currentConnections)
        {
            // Deferred by Lazy, so currentConnections is enumerated on first read and the result
            // is cached; e.g. with "Conn 1" and "Conn 2" taken, base "Conn" yields "Conn 3".
            _name = new System.Lazy<string>(() =>
            {
                HashSet<string> used = new HashSet<string>();
                foreach (Models.ConnectionInfo connection in currentConnections)
                {
                    used.Add(connection.Name);
                }
                for (int i = 1; i < 1024; ++i)
                {
                    string computedName = $"{baseName} {i}";
                    if (!used.Contains(computedName))
                    {
                        return computedName;
                    }
                }
                // Reached only if numbers 1 through 1023 are all taken.
                return $"{baseName} {System.Guid.NewGuid()}";
            });
        }

        public string Value => _name.Value;
    }
}
