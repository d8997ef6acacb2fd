/*
 * Code-behind for the legacy-tool resource dictionary, whose button handler opens a step's
 * configuration once any unsaved changes are settled.
 */
using System.Windows;
using System.Windows.Controls;
using BPAClientServices.Model;
using BPAClientServices.ViewModelBase.Commands;

namespace BPAClientControl.BPAView.Templates.BPATools
{
    public partial class LegacyTool : ResourceDictionary
    {
        public LegacyTool()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Expects a Button whose DataContext is a LegacyToolStepPreview. Changed steps get a
        /// yes/no prompt naming the step; unchanged steps go straight to CmdConfigure.
        /// </summary>
        private void Button_Click(object sender, RoutedEventArgs e)
        {
            var button = sender as Button;
            var context = (button.DataContext as LegacyToolStepPreview);
            if (context.HasChanged)
            {
                var SaveChangesCommand =
                    RelayCmdFactory.CreateYesNoCommand<LegacyToolStepPreview>(
                        step =>
                        {
                            step.Save();
                            // A save that leaves HasChanged set skips configuration, so
                            // configuration opens only once the step reports no pending changes.
                            if (!step.HasChanged)
                            {
                                step.CmdConfigure.Execute(null);
                            }
                        },
                        step =>
                        {
                            step.DiscardChanges();
                            step.CmdConfigure.Execute(null);
                        }, x => true, context.ToolName,
                        step => "The '" + context.StepName + "' step has changed. Do you want to save changes?");
                SaveChangesCommand.Execute(context);
            }
            else
            {
                context.CmdConfigure.Execute(null);
            }
        }

    }
}
