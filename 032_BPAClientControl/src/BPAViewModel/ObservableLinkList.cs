/*
 * Keeps a diagram's connector collection in step with a task. Each inserted connector first goes
 * through an init callback. Each removed connector also removes the matching link from the task
 * and unlinks a decision step from its target.
 */
using System.Collections.ObjectModel;
using System.Linq;
using BPAClientServices;
using BPAClientServices.Model;
using BPAClientServices.Model.Containers;
using Syncfusion.UI.Xaml.Diagram;

namespace BPAClientControl.BPAViewModel
{
    class ObservableLinkList : ObservableCollection<IConnector>
    {
        private readonly IContainerTask _task;
        private readonly System.Action<IConnector> _init;

        /// <summary>
        /// Items from startList are copied in without passing through InsertItem, so init is not
        /// run for them.
        /// </summary>
        public ObservableLinkList(System.Collections.Generic.IEnumerable<IConnector> startList,
            IContainerTask task, System.Action<IConnector> init) : base (startList)
        {
            _task = task;
            _init = init;
        }

        protected override void InsertItem(int index, IConnector stepLink)
        {
            // Init runs before insertion, so the connector is prepared before collection listeners
            // see it.
            _init?.Invoke(stepLink);
            base.InsertItem(index, stepLink);
        }

        protected override void RemoveItem(int index)
        {
            var connector = this[index];
            var source = connector.SourceNodeID as ToolStepConfig;
            var target = connector.TargetNodeID as ToolStepConfig;
            // Only connectors with ToolStepConfig at both ends touch the task, and nothing is
            // removed when no link matches.
            if (source != null && target != null)
            {
                var link = _task.StepLinks.FirstOrDefault(s => s.FromToEquals(source, target));
                if (link != null) _task.RemoveLink(link);
            }

            if (source is ToolStepDecision decision && target != null)
            {
                decision.UnlinkFrom(target.APIItem);
            }

            base.RemoveItem(index);
        }
    }
}
