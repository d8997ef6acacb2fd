/*
 * Contract that accepts a Task or an Action and returns a Task.
 */
namespace BPAClientServices.Interfaces
{
	using System;
	using System.Threading.Tasks;

	public interface ITaskProcessor
	{
		Task Process(Task t);
		Task Execute(Action cb);
	}
}
