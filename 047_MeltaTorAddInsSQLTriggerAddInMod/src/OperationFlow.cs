/*
 * Adds an SQL Server instance check to the base operation flow. FlowsCount reports one extra
 * sub-flow. FlowImpl runs the base flow on a sub-flow progress object, then checks every instance
 * when data is refreshed.
 */
using MeltaTor.Shared.Classes;
using MeltaTor.Shared.Interfaces;

namespace MeltaTor.AddIns.SQLTriggerAddIn
{
    /// <summary>On a refresh, checks every SQL Server instance found (after the base flow's OS checks).</summary>
    public class OperationFlow : OperationFlowBase<Storage>
    {
        public override uint FlowsCount(string functionName, string eventName)
        {
            return 1 + base.FlowsCount(functionName, eventName);
        }

        public override void FlowImpl(Storage storage, IProgressObject progressObject)
        {
            // The base flow always runs first on its own sub-flow progress; any event other than a
            // refresh gets only the base flow.
            base.FlowImpl(storage, progressObject.ProgressObjectForSubflow());

            switch (storage.Event)
            {
                case EventsDictionary.REQUEST_REFRESHING_DATA:
                    var operations = new InternalOperations(storage);
                    progressObject.UpdateProgress("Checking the SQL Server instances", 50);
                    operations.CheckInstances();
                    progressObject.UpdateProgress(string.Empty, 100);
                    break;
            }
        }
    }
}
