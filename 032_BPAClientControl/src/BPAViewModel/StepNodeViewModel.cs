/*
 * Diagram node for a tool step. It passes bounds and config to the diagram base node and uses the
 * step's APIID as the node ID.
 */
using System.Windows;
using BPAClientServices.Model;
using Syncfusion.UI.Xaml.Diagram;

namespace BPAClientControl.BPAViewModel
{
    public class StepNodeViewModel : NodeViewModel
    {
        public IToolStepConfig Config { get; }

        public StepNodeViewModel(IToolStepConfig config, Rect bounds)
            : base(bounds, config)
        {
            ID = config.APIID;
            Config = config;
        }
    }
}
