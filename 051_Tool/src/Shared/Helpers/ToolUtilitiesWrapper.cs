using System.Windows.Forms;
using RALVANO.StrongTypes;

namespace Tool.Shared.Helpers
{
    /// <summary>
    /// The host's tool utilities as the step editor uses them; without a host object the
    /// notifications go nowhere.
    /// </summary>
    public class ToolUtilitiesWrapper
    {
        private readonly IToolUtilities _toolUtilities;

        public ToolUtilitiesWrapper(IToolUtilities toolUtilities)
        {
            _toolUtilities = toolUtilities;
        }

        public void NotifySourceChange()
        {
            _toolUtilities?.NotifySourceChange();
        }

        public void NotifyStepEditorClosed(DialogResult dialogResult)
        {
            _toolUtilities?.NotifyStepEditorClosed(dialogResult);
        }
    }
}
