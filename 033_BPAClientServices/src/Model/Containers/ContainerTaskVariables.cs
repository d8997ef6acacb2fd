using System.Linq;
using System.Windows;

using FennoRen.Bpa.BpaApi;

using BPAClientServices.Extensions;
using BPAClientServices.Interfaces;

namespace BPAClientServices.Model.Containers
{
	/// <summary>
	/// Manage the Variables collection in a system task.  
	/// </summary>
	public class ContainerTaskVariables : ContainerVariables, IContainerTaskVariables
	{
		readonly ITask _task;

		public ContainerTaskVariables(ITask task, IBpaSession session, ITaskProcessor taskQueue)
            : base(session, "Variables", task.Variables, taskQueue)
		{
			_task = task;
		}

		/// <summary>
		/// Create a new child item
		/// </summary>
		public override ISystemItem CreateChildItem<T>()
		{
			var coll = (ITaskVariables)ApiItem;

			// GenerateName is called again for the view item, so the displayed name and the name
			// given to coll.New come from separate calls.
			string name = GenerateName();
			return new SystemVariableTaskItem(_session, true, GenerateName(), coll.New(name), _task);
		}

		protected override ISystemItem CreateVariableVMObj(IVariable item)
		{
			return new SystemVariableTaskItem(_session, false, item.Name, item, _task);
		}

		public override bool CanOpenAnother
		{
			// this identifies where we are opening multiple windows on the task and checks if its after the first window
			get { return Application.Current.Windows.OfType<Window>().FirstOrDefault(w => w.DataContext is SystemFormulaItem) == null; }
		}

		public override void GetCustomItemText(ref string pbStrText)
		{
			pbStrText = DisplayName;
		}

		protected override object GetMergeKey(IAPIItem item)
		{
			return item.APIItem.Name;
		}

		/// <summary>
		/// Dirty if the container itself changed or any child variable changed; every child must
		/// implement IConfigurableItem.
		/// </summary>
		public override bool HasChanged
		{
			get
			{
				// Our dirty state can change under when wrapping a task - so ensure we return our own 
				// state plus our children
				if (base.HasChanged)
					return true;
				else
				{
					foreach (ISystemItem child in _childitems)
					{
						if ((child as IConfigurableItem).HasChanged)
							return true;
					}

					return false;
				}
			}
			set
			{
				// Setting true is ignored; only clearing is handled, and it resets the container
				// flag and recalculates each child's state, so children must be
				// SystemVariableItem.
				if (value == false)
				{
					// This is typically called when finished reapplying the state from the old 
					// dock object in our state - so undo any dirty flags everywhere
					base.HasChanged = false;
					foreach (ISystemItem child in _childitems)
						(child as SystemVariableItem).RecalculateState();
				}
			}
		}
	}
}
