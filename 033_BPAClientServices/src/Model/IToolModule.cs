/*
 * Identifies a tool module by tool and config GUIDs, exposes its icon, and creates its config.
 */
using System;

namespace BPAClientServices.Model
{
    public interface IToolModule
    {
        Guid ToolGuid { get; }

        Guid ConfigGuid { get; }

        object StepToolIcon { get; }

        object CreateConfig();
    }
}
