/*
 * Gives three partial classes and a notification sink the standard dispose pattern, where the
 * public Dispose calls the virtual Dispose(true) and then suppresses finalization. The builder,
 * language service and sink release nothing during disposal. ManagedConnectionSink passes task,
 * action and server notification DTOs to whoever subscribed to its three events. ToolConfigWrapper
 * is the only class whose disposal does work, calling DestroySchema.
 */
using System;

using FennoRen.Bpa.BpaApi.Domain;
using FennoRen.Bpa.BpaApi.Interfaces;

using IWTYPESLib;

namespace FennoRen.Bpa.BpaApi
{
   public partial class BuildVarValsChunkBuilder : IDisposable
   {
      public BuildVarValsChunkBuilder()
      {
      }

      protected virtual void Dispose(bool disposing)
      {
         // A call with false returns at once; a call with true also does nothing further in this
         // method.
         if (! disposing)
            return;
      }

      public void Dispose()
      {
         Dispose(true);
         // Tells the runtime not to run a finalizer for this instance once it has been disposed
         // explicitly.
         GC.SuppressFinalize(this);
      }
   }

   public partial class NativeLanguageService : IDisposable
   {
      public NativeLanguageService()
      {
      }

      protected virtual void Dispose(bool disposing)
      {
         if (! disposing)
            return;
      }

      public void Dispose()
      {
         Dispose(true);
         GC.SuppressFinalize(this);
      }
   }

   internal class ManagedConnectionSink : IManagedConnectionSink, IManagedConnectionSinkSource
   {
      private nint _pConnectionSinkPtr;
      public virtual event TaskNotifyHandler OnTaskNotify;
      public virtual event ActionNotifyHandler OnActionNotify;
      public virtual event ServerNotifyHandler OnServerNotify;

      protected virtual void raise_OnTaskNotify(TaskNotifyDto value0)
      {
         // Copying the delegate to a local first means that a subscriber removed on another thread
         // between the null check and the call cannot cause a null dereference.
         TaskNotifyHandler handler = OnTaskNotify;
         handler?.Invoke(value0);
      }

      protected virtual void raise_OnActionNotify(ActionNotifyDto value0)
      {
         ActionNotifyHandler handler = OnActionNotify;
         handler?.Invoke(value0);
      }

      protected virtual void raise_OnServerNotify(ServerNotifyDto value0)
      {
         ServerNotifyHandler handler = OnServerNotify;
         handler?.Invoke(value0);
      }

      /// <summary>
      /// Each public Raise method goes through its virtual raise_ counterpart, so a subclass that
      /// overrides raise_ changes what every caller delivers.
      /// </summary>
      public virtual void RaiseTaskNotify(TaskNotifyDto dto) => raise_OnTaskNotify(dto);

      public virtual void RaiseActionNotify(ActionNotifyDto dto) => raise_OnActionNotify(dto);

      public virtual void RaiseServerNotify(ServerNotifyDto dto) => raise_OnServerNotify(dto);

      protected virtual void Dispose(bool disposing)
      {
         if (! disposing)
            return;
      }

      public void Dispose()
      {
         Dispose(true);
         GC.SuppressFinalize(this);
      }
   }

   public unsafe partial class ToolConfigWrapper : IToolConfigWrapper
   {
      public object _targetComObject;
      public nint _storeMainHandle;
      public nint _storeLogHandle;

      protected virtual void Dispose(bool disposing)
      {
         // DestroySchema runs only through Dispose(true), never when disposing is false.
         if (! disposing)
            return;

         // free managed objects
         DestroySchema();
      }

      public void Dispose()
      {
         Dispose(true);
         GC.SuppressFinalize(this);
      }
   }
}
