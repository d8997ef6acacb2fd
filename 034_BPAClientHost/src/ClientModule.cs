/*
 * Registers the host's view models, windows and services with Autofac. It also defines TaskProc,
 * which implements ITaskProcessor by adding tasks to the BlockingCollection it is given. App
 * passes in the queue its worker thread drains, so processed tasks run there one at a time.
 */
using Autofac;
using BPAClientServices.ViewModelBase;
using BPAClientControl.BPAViewModel;
using BPAClientControl.BPAViewModel.Components;
using BPAClientServices.Storage;
using System;
using System.Collections.Concurrent;
using System.Threading.Tasks;
using System.Windows;
using BPAClientControl;
using BPAClientHost.BPAView;
using BPAClientHost.BPAViewModel;
using BPAClientHost.Services;
using BPAClientHost.Services.Commands;
using BPAClientServices.Interfaces;
using BPAClientServices.ViewModelBase.Services;
using FennoRen.Bpa.BpaApi.Interfaces;

namespace BPAClientHost
{
  public class ClientHostModule : Module
  {
    protected override void Load(ContainerBuilder builder)
    {
      builder.RegisterType<ClientModel>()
      .AsSelf()
      ;
      builder.RegisterType<MainWindow>()
      .AsSelf()
      ;
      builder.RegisterType<BPAClient>()
      .AsSelf()
      ;
      builder.RegisterType<BPAClientHost.Services.Commands.RelayCmdFactory>()
      .As<IRelayCommandFactory>()
      ;
      builder.RegisterType<Login>()
      .AsSelf()
      ;
      builder.RegisterType<UserSecurity>()
       .AsSelf();
      builder.RegisterType<ClientConfig>()
       .As<IClientConfig>();
      builder.RegisterType<SystemConfiguration>()
       .As<ISystemConfiguration>();
    }
  }

  public class TaskProc : ITaskProcessor
  {

    private readonly BlockingCollection<Task> _queue;

    public TaskProc(BlockingCollection<Task> blockingColl)
    {
      _queue = blockingColl;
    }

    public Task Process(Task t)
    {
      // The task is added unstarted because the consumer starts it; callers must not start it
      // themselves, but they can await the returned task.
      _queue.Add(t);
      return t;
    }

    public Task Execute(Action cb)
    {
      // The action is wrapped in a task that is not yet started and then queued for the worker.
      var t = new Task(cb);
      Process(t);
      return t;
    }
  }
}
