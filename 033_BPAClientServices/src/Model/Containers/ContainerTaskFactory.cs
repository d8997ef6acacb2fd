/*
 * Delegate that builds a ContainerTask from an API task, a new-task flag, a folder-name getter and
 * an onSaved action.
 */
using FennoRen.Bpa.BpaApi;
using System;

namespace BPAClientServices.Model.Containers
{
    public delegate ContainerTask ContainerTaskFactory(bool isNew, ITask task, Func<string> getFolderName, Action onSaved);
}
