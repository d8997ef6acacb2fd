/*
 * Mirrors a native log filter record passed by value to IStorePagingCustom.ExecuteQuery; as a C#
 * struct it marshals in declared field order, so reordering or retyping fields changes what the
 * native side reads.
 */
using System;
using System.Runtime.InteropServices;

namespace FennoRen.Bpa.BpaApi.CoreInfrastructure.FromDomain.EventLog.EventEntriesCollection
{
    using IWTYPESLib;

    public struct _LOGFILTER_CUSTOM
    {
        public Int32 bInformation;
        public Int32 bWarning;
        public Int32 bError;
        public Int32 bSystem;
        public Int32 bTask;
        public Int32 bAction;
        public Int32 bSecurity;
        public Int32 bTimedMin;
        public _FILETIME ftTimedMin;
        public Int32 bTimedMax;
        public _FILETIME ftTimedMax;
        public Int32 bFilterOnTask;
        public Guid eidTaskGUID;
        public Int32 bEvent;
        public Guid guidRunInstanceID;
        public Int32 bAudit;
    }
}
