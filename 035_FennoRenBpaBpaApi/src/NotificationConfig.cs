/*
 * Holds on/off notification flags: the base type has Task and Action, and the derived type adds
 * System and Security.
 */
using System;

namespace FennoRen.Bpa.BpaApi
{
    internal class NotificationConfig : BaseNotificationConfig, INotificationConfig
    {
        public bool System { get; set; }
        public bool Security { get; set; }

        public override string ToString()
        {
            // Gives, for example, "Task: True Action: False System: True Security: False".
            return base.ToString() + $" System: {this.System} Security: {Security}";
        }
    }

    internal class BaseNotificationConfig : IBaseNotificationConfig
    {
        public bool Task { get; set; }
        public bool Action { get; set; }

        public override string ToString()
        {
            return $"Task: {this.Task} Action: {Action}";
        }
    }
}
