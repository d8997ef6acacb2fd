using System.Windows.Input;

namespace BPAClientServices.Model
{
    /// <summary>The task repositories dialog's model; the dialog sets how it is closed.</summary>
    public class TaskRepositories
    {
        public string DisplayName => "Task Repositories";

        public ICommand CmdClose { get; set; }
    }
}
