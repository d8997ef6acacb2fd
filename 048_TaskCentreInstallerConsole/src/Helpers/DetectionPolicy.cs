/*
 * The enum is marked Flags, and its members take the default values 0, 1 and 2.
 */
using System;

namespace TaskCentre_Installer_Console.Helpers
{
    [Flags]
    internal enum DetectionPolicy
    {
        AllowIfAll, AllowIfAny, AllowIfFail
    }
}
