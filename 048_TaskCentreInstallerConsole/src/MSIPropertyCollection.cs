/*
 * A plain string-to-string dictionary type that adds no members of its own.
 */
using System.Collections.Generic;

namespace TaskCentre_Installer_Console
{
    public class MSIPropertyCollection : Dictionary<string, string>
    {
    }
}
