/*
 * Carries a chain action's type, its component id and an error code.
 */
using System;

namespace TaskCentre_Installer_Console.Installers
{
    internal class InstallerChainEventArgs : EventArgs
    {
        public ActionType ExecutedAction { get; set; }
        public string ComponentId { get; set; }
        public int ErrorCode { get; set; }
    }
}
