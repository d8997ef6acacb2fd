using System.Linq;
using System.Windows;

using FennoRen.Bpa.BpaApi;

using BPAClientServices.Extensions;
using BPAClientServices.Interfaces;
using BPAClientServices.ViewModelBase.Services;

namespace BPAClientServices.Model.Containers
{
	/// <summary>
	/// Manage the Functions contained within a system task.  
	/// </summary>
	public class ContainerTaskFunctions : ContainerFunctions, IContainerTaskFunctions
	{
		readonly ITask _task;

		public ContainerTaskFunctions(ITask task, IBpaSession session, ITaskProcessor taskQueue)
            : base(session, "Functions", task.Functions, taskQueue)
		{
			_task = task;
		}

		/// <summary>
		/// Create a new child item
		/// </summary>
		public override ISystemItem CreateChildItem<T>()
		{
			// The name is generated from the current function list so it does not clash with an
			// existing function name.
			ITaskFunctions coll = (ITaskFunctions)ApiItem;
			string name = FunctionNameService.Generate(coll.ToList());
			return new SystemFunctionTaskItem(_session, name, ((ITaskFunctions)coll).New(name), true, _task);
		}

		protected override SystemItem CreateVMObjONAPIItem(ISubroutine apiitem)
		{
			return new SystemFunctionTaskItem(_session, apiitem.Name, apiitem, false, _task);
		}

		public override bool ModalMode => false;

		public override bool CanOpenAnother
		{
			// this identifies where we are opening multiple windows on the task and checks if its after the first window
			get { return Application.Current.Windows.OfType<Window>().FirstOrDefault(w => w.DataContext is SystemFormulaItem) == null; }
		}

		public override void GetCustomItemText(ref string pbStrText)
		{
			// The displayed text is always the container's DisplayName, whatever text is passed
			// in.
			pbStrText = DisplayName;
		}

		protected override object GetMergeKey(IAPIItem item)
		{
			// Functions are matched by name when merging.
			return item.APIItem.Name;
		}
	}
}
