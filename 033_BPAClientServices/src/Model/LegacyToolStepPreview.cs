/*
 * Keeps an editable copy of a legacy tool step's name and description for the step panel. Edits
 * change only the copy and set HasChanged. CommitChanges writes the copy to the step, and
 * DiscardChanges reloads it from the step. Save validates first, then commits and asks the step to
 * save. Icon, tool name, API item and the close command come straight from the step.
 */
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Windows.Input;
using BPAClientServices.BpaMessageBoxControl;
using BPAClientServices.Interfaces;
using BPAClientServices.ViewModelBase.Commands;

namespace BPAClientServices.Model
{
    /// <summary>
    /// The step panel of a legacy (COM) tool step: the name is edited here and copied to the step
    /// on commit; configure opens the tool's own dialog.
    /// </summary>
    public class LegacyToolStepPreview : IStepPreview, INotifyPropertyChanged
    {
        private readonly LegacyToolStepConfig _step;
        private string _stepName;
        private string _description;

        public event PropertyChangedEventHandler PropertyChanged;

        public LegacyToolStepPreview(LegacyToolStepConfig step)
        {
            _step = step;
            _stepName = step.DisplayName;
            _description = step.Description;
        }

        public bool HasChanged { get; set; }

        public object StepIcon => _step.StepIcon;

        public string ToolName => _step.ToolName;

        public string StepName
        {
            get => _stepName;
            set
            {
                // Assigning the same value returns early, so rebinding an unchanged value does not
                // mark the step changed.
                if (_stepName == value)
                    return;
                _stepName = value;
                HasChanged = true;
                OnPropertyChanged();
            }
        }

        public string Description
        {
            get => _description;
            set
            {
                if (_description == value)
                    return;
                _description = value;
                HasChanged = true;
                OnPropertyChanged();
            }
        }

        public object APIItem
        {
            get => _step.APIItem;
            set => _step.APIItem = value;
        }

        public ICommand CmdClose => _step.CmdClose;

        /// <summary>
        /// A new command is built on each read, and it can always execute.
        /// </summary>
        public ICommand CmdConfigure => RelayCmdFactory.CreateCommand(Configure, () => true, (ISystemItem)null);

        public ICommand CmdSave => RelayCmdFactory.CreateCommand(Save, () => true, (ISystemItem)null);

        public bool Validate()
        {
            if (string.IsNullOrEmpty(StepName))
            {
                BpaMessageBox.ShowWarning(ToolName, "Step name must be provided.");
                return false;
            }
            return true;
        }

        public void Save()
        {
            // An empty name shows a warning and stops here, so neither the step's fields nor its
            // store are touched.
            if (!Validate())
                return;
            // The commit comes first so that the step saves the edited name and description.
            CommitChanges();
            _step.Save();
        }

        public void CommitChanges()
        {
            _step.DisplayName = StepName;
            _step.Description = Description;
            HasChanged = false;
        }

        public void Configure()
        {
            _step.Configure();
        }

        public void DiscardChanges()
        {
            // The fields are set directly so the setters do not mark the preview changed; the two
            // notifications then refresh the bound controls.
            _stepName = _step.DisplayName;
            _description = _step.Description;
            OnPropertyChanged(nameof(StepName));
            OnPropertyChanged(nameof(Description));
            HasChanged = false;
        }

        private void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
