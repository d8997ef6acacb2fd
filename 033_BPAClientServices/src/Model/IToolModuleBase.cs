/*
 * Tool module contract for a display name, permission checks through a Guid-to-bool callback,
 * creating a step inside an IContainerTask, and configuration.
 */
using FennoRen.Bpa.BpaApi;
using System;

namespace BPAClientServices.Model
{
    public interface IToolModuleBase
    {
        string DisplayName { get; set; }

        bool CheckActionPermission(Func<Guid, bool> cb);

        IToolStepConfig CreateStep(Containers.IContainerTask parentTask, Action<IToolStepConfig> cb);

        void Configure();
    }
}
