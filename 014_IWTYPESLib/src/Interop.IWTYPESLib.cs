/*
 * Declares the COM interface that upgrades schedules. It is given a configuration store, a log
 * store, a task entry ID and an upgrade callback, and binds by Guid and vtable order.
 */
namespace IWTYPESLib
{
    using System;
    using System.Runtime.InteropServices;

    [Guid("4D2A4FB0-3C98-4BC4-B444-F09135CFA27E"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    [ComImport]
    public interface ISchedUpgrade
    {
        void UpgradeSchedules([In, MarshalAs(UnmanagedType.Interface)] IStoreMain pCfgStore, [In, MarshalAs(UnmanagedType.Interface)] IStoreMain pLogStore, [In] IWENTRYID eidTask, [In, MarshalAs(UnmanagedType.Interface)] IUpgradeSystemCallback pUpgradeCallback);
    }
}
