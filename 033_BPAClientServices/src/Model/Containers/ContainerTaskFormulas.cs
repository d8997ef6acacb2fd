/*
 * Wraps a task's formula collection so each formula becomes a SystemFormulaTaskItem bound to that
 * task. New formulas get a generated name and are created in the task's own collection; existing
 * items are matched across refreshes by name.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Windows;

using FennoRen.Bpa.BpaApi;

using BPAClientServices.Extensions;
using BPAClientServices.Interfaces;
using BPAClientServices.ViewModelBase.Services;

namespace BPAClientServices.Model.Containers
{
	/// <summary>
	/// Manage the Formulas contained within a system task.  
	/// </summary>
	public class ContainerTaskFormulas : ContainerFormulas, IContainerTaskFormulas
	{
		readonly ITask _task;

		public ContainerTaskFormulas(ITask task, IBpaSession session, ITaskProcessor taskqueue)
            : base(session, "Formulas", task.Formulas, taskqueue)
		{
			_task = task;
		}

		/// <summary>
		/// Create a new child item
		/// </summary>
		public override ISystemItem CreateChildItem<T>()
		{
			IEnumerable coll = (IEnumerable)ApiItem;
			// The name is generated from the existing subroutines so it does not clash with them.
			string name = FomulaNameService.Generate(coll.OfType<ISubroutine>());
			// The true flag marks the item as new, unlike the false used for loaded formulas.
			return new SystemFormulaTaskItem(_session, name, ((ITaskFormulas)coll).New(name), true, _task);
		}

		protected override SystemItem CreateVMObjONAPIItem(ISubroutine apiitem)
		{
			return new SystemFormulaTaskItem(_session, apiitem.Name, apiitem, false, _task);
		}

		public override bool CanOpenAnother
		{
			// Blocks opening another editor while any open window's DataContext is a
			// SystemFormulaItem.
			get { return Application.Current.Windows.OfType<Window>().FirstOrDefault(w => w.DataContext is SystemFormulaItem) == null; }
		}

		public override bool ModalMode => false;

		protected override object GetMergeKey(IAPIItem item)
		{
			return item.APIItem.Name;
		}
	}
}
