/*
 * Wraps a ToolStepDecision as an editable preview. The step name is held locally, so edits stay
 * pending until committed. Icon, tool name, API item and the close and configure commands pass
 * straight through to the wrapped decision. Save validates, copies the name back, then calls the
 * decision's own Save, and DiscardChanges restores the name and change flag from the decision.
 */
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Windows.Input;
using BPAClientServices.BpaMessageBoxControl;
using BPAClientServices.Interfaces;
using BPAClientServices.ViewModelBase.Commands;

namespace BPAClientServices.Model
{
    public class ToolStepDecisionStepPreview : IStepPreview, INotifyPropertyChanged
    {
        private readonly ToolStepDecision _toolStepDecision;
        private string _stepName;

        public event PropertyChangedEventHandler PropertyChanged;

        public ToolStepDecisionStepPreview(ToolStepDecision toolStepDecision)
        {
            _toolStepDecision = toolStepDecision;
            _stepName = _toolStepDecision.DisplayName;
            // Starts with the decision's own change flag rather than false.
            HasChanged = _toolStepDecision.HasChanged;
        }

        public bool HasChanged { get; set; }

        public object StepIcon => _toolStepDecision.StepIcon;

        public string ToolName => _toolStepDecision.ToolName;

        public string StepName
        {
            get => _stepName;
            set
            {
                // Assigning the same name raises no notification and leaves HasChanged untouched.
                if (_stepName != value)
                {
                    _stepName = value;
                    HasChanged = true;
                    OnPropertyChanged();
                }
            }
        }

        public object APIItem
        {
            get => _toolStepDecision.APIItem;
            set => _toolStepDecision.APIItem = value;
        }

        public ICommand CmdClose => _toolStepDecision.CmdClose;

        public ICommand CmdConfigure => _toolStepDecision.CmdConfigure;

        /// <summary>
        /// Each read builds a new command that can always run and is bound to no system item.
        /// </summary>
        public ICommand CmdSave => RelayCmdFactory.CreateCommand(Save, () => true, (ISystemItem)null);

        private void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        public bool Validate()
        {
            if (string.IsNullOrEmpty(StepName))
            {
                // A null or empty name stops Save before anything is written.
                BpaMessageBox.ShowWarning("BPA Platform - " + ToolName, "Step name must be provided.");
                return false;
            }

            return true;
        }

        public void Save()
        {
            if (Validate())
            {
                // The name must be copied first, or the decision would save its old name.
                CommitChanges();
                _toolStepDecision.Save();
            }
        }

        public void CommitChanges()
        {
            _toolStepDecision.DisplayName = StepName;

            HasChanged = false;
        }

        public void Configure()
        {
            _toolStepDecision.Configure();
        }

        public void DiscardChanges()
        {
            // Goes through the setter, which may set HasChanged to true before the next line
            // overwrites it.
            StepName = _toolStepDecision.DisplayName;
            HasChanged = _toolStepDecision.HasChanged;
        }
    }
}
