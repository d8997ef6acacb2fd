/*
 * Declares the managed shapes of COM interfaces, so .NET code can call native objects through them
 * or implement them for native code to call. None of the interface members has a body. The runtime
 * routes each call through COM interop to the object behind the reference. Member order is
 * therefore part of the contract, and reordering members sends calls to the wrong native method.
 * Every interface except ITask2 is IUnknown-based. No method uses PreserveSig, so a failing
 * HRESULT from the other side becomes a managed exception instead of a return value.
 */
namespace IWTYPESLib {
    
    
    /// <summary>
    /// IWTYPESLib.ITask2
    /// </summary>
    [System.Runtime.InteropServices.ComImportAttribute()]
    [System.Runtime.InteropServices.GuidAttribute("8F814A8C-EAE4-436C-B0AB-A3BC18E03D79")]
    [System.Runtime.InteropServices.TypeLibTypeAttribute(((short)(4160)))]
    public interface ITask2 : ITask {
        
        /// <summary>
        /// ITask2 carries no InterfaceType attribute, so as a ComImport interface it defaults to
        /// dual. Early-bound calls use the declaration order, and late-bound IDispatch callers use
        /// these DispIds. Each property has only a getter, so assigning one from managed code does
        /// not compile.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(1)]
        string Name {
            // The native BSTR result is copied into a managed string and then freed by the
            // marshaller, so the caller holds only the managed copy. A null BSTR comes back as a
            // null string.
            [System.Runtime.InteropServices.DispIdAttribute(1)]
            [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)]
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            get;
        }
        
        /// <summary>
        /// UnmanagedType.Interface makes the marshaller expect a pointer to the declared interface
        /// type, identified by that type's GUID, rather than a bare IUnknown or IDispatch. The
        /// result is a runtime callable wrapper.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(2)]
        Actions Actions {
            [System.Runtime.InteropServices.DispIdAttribute(2)]
            [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Interface)]
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            get;
        }
        
        /// <summary>
        /// Variables follows the same interface-return pattern as Actions. The wrapper keeps the
        /// native object referenced until the wrapper is released or collected.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(3)]
        ITCVariables Variables {
            [System.Runtime.InteropServices.DispIdAttribute(3)]
            [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Interface)]
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            get;
        }
        
        /// <summary>
        /// Formulas returns a wrapper in the same way. Holding many such wrappers keeps their
        /// native objects alive.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(4)]
        ITCFormulas Formulas {
            [System.Runtime.InteropServices.DispIdAttribute(4)]
            [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Interface)]
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            get;
        }
        
        /// <summary>
        /// FiredBy is a BStr getter like Name. It may yield null, so callers should not assume a
        /// non-null string.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(5)]
        string FiredBy {
            [System.Runtime.InteropServices.DispIdAttribute(5)]
            [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)]
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            get;
        }
        
        /// <summary>
        /// Owner is also returned as text, with the same BSTR copy-and-free behavior as Name.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(6)]
        string Owner {
            [System.Runtime.InteropServices.DispIdAttribute(6)]
            [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)]
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            get;
        }
        
        /// <summary>
        /// Steps has the same declared type as Actions but its own DispId, 7. The two are therefore
        /// distinct native members even though they share a type.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(7)]
        Actions Steps {
            [System.Runtime.InteropServices.DispIdAttribute(7)]
            [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Interface)]
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            get;
        }
        
        /// <summary>
        /// Wait is a method, not a property, at DispId 30. Its argument is a signed 32-bit int, so
        /// the largest value it can carry is 2147483647. A failing HRESULT from Wait is thrown, not
        /// returned.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(30)]
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        void Wait([System.Runtime.InteropServices.InAttribute()] int lMilliseconds);
        
        /// <summary>
        /// uint is blittable and needs no MarshalAs. It is copied as a 32-bit unsigned value, so
        /// identifiers up to 4294967295 round-trip with no sign change.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(31)]
        uint TaskID {
            [System.Runtime.InteropServices.DispIdAttribute(31)]
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            get;
        }
        
        /// <summary>
        /// Version comes back as a string, not a numeric type, so any ordering or comparison of
        /// versions needs parsing by the caller.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(32)]
        string Version {
            [System.Runtime.InteropServices.DispIdAttribute(32)]
            [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)]
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            get;
        }
        
        /// <summary>
        /// Description is another BSTR-backed getter. Its text is copied, and the native buffer is
        /// freed after the call.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(33)]
        string Description {
            [System.Runtime.InteropServices.DispIdAttribute(33)]
            [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)]
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            get;
        }
        
        /// <summary>
        /// The DispIds run 1–7 and then 30–34. These numbers are the members' identities for late
        /// binding, so a new member must use a number not already taken in that set.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(34)]
        uint TaskInstanceID {
            [System.Runtime.InteropServices.DispIdAttribute(34)]
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            get;
        }
    }

    /// <summary>
    /// IWTYPESLib.ITaskParameterMappingUI
    /// </summary>
    [System.Runtime.InteropServices.ComImportAttribute()]
    [System.Runtime.InteropServices.ComConversionLossAttribute()]
    [System.Runtime.InteropServices.GuidAttribute("0C606BC3-2A1F-48A9-9E82-F1B50555CB97")]
    [System.Runtime.InteropServices.InterfaceTypeAttribute(System.Runtime.InteropServices.ComInterfaceType.InterfaceIsIUnknown)]
    public interface ITaskParameterMappingUI {
        
        /// <summary>
        /// ITaskParameterMappingUI is IUnknown-based, so its six methods are bound by position and
        /// must stay in this order. SetupFields pairs a count with a reference to the first entry.
        /// For an array arr of three entries, a caller passes 3 and ref arr[0], and the callee
        /// receives the address of arr[0]. Whether the callee sees entries past the first depends
        /// on MAPPINGFIELDENTRY being blittable, which lets the marshaller pin the array instead of
        /// copying one element.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        void SetupFields([System.Runtime.InteropServices.InAttribute()] uint dwMappingFields, [System.Runtime.InteropServices.InAttribute()] ref MAPPINGFIELDENTRY prgMappingFields);
        
        /// <summary>
        /// Passing a managed object here exposes it through a COM callable wrapper. That wrapper
        /// keeps the managed object alive while the native side still holds a reference.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        void SetAPConfigCallback([System.Runtime.InteropServices.InAttribute()] [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Interface)] IAPConfigCallback pAPCallback);
        
        /// <summary>
        /// Window handles travel as uint. The rectangle is passed by value, so the callee gets a
        /// copy and any change it makes is not seen by the caller. The value for phWnd is written
        /// by the callee and is valid only after the call returns without an exception.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        void ShowUI([System.Runtime.InteropServices.InAttribute()] [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Interface)] ITaskMapUIHost pTaskMapUIHost, [System.Runtime.InteropServices.InAttribute()] uint hWndParent, [System.Runtime.InteropServices.InAttribute()] mshtml.tagRECT rect, out uint phWnd);
        
        /// <summary>
        /// The byte count comes back through lpcbData. The second argument is a raw address that
        /// the marshaller leaves untouched, so the caller must provide memory at that address
        /// before the call and interpret what the callee wrote there afterward.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        void GetData(out uint lpcbData, [System.Runtime.InteropServices.OutAttribute()] System.IntPtr pcbData);
        
        /// <summary>
        /// This is the inbound counterpart of GetData: cbData bytes starting at pcbData. Passing
        /// ref buf[0] of a byte[] pins the array, so SetData(16, ref buf[0]) on a 16-byte buffer
        /// exposes all 16 bytes. cbData must not exceed buf.Length. With an empty array, ref buf[0]
        /// throws IndexOutOfRangeException before any native call happens.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        void SetData([System.Runtime.InteropServices.InAttribute()] uint cbData, [System.Runtime.InteropServices.InAttribute()] ref byte pcbData);
        
        /// <summary>
        /// SetCfgStore hands over an IStoreMain reference. This is the same store type that the
        /// upgrade methods later in the file take as their configuration and log arguments.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        void SetCfgStore([System.Runtime.InteropServices.InAttribute()] [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Interface)] IStoreMain pCfgStore);
    }
    
    /// <summary>
    /// IWTYPESLib.ITaskRunner
    /// </summary>
    [System.Runtime.InteropServices.ComConversionLossAttribute()]
    [System.Runtime.InteropServices.ComImportAttribute()]
    [System.Runtime.InteropServices.GuidAttribute("A282FAD1-335F-443B-98E2-93B7E09A4F98")]
    [System.Runtime.InteropServices.InterfaceTypeAttribute(System.Runtime.InteropServices.ComInterfaceType.InterfaceIsIUnknown)]
    public interface ITaskRunner {
        
        /// <summary>
        /// ITaskRunner is IUnknown-based, so Init, InitTask, Run, Abort and GetStatusTaskInfo are
        /// reached by slot order. Init returns three things. The status struct comes back through
        /// out and is copied back by the marshaller. The count comes back as a uint. The remaining
        /// data goes through a raw IntPtr that the caller supplies and reads itself.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        void Init([System.Runtime.InteropServices.InAttribute()] IWENTRYID eidTask, [System.Runtime.InteropServices.InAttribute()] uint dwInstanceKey, out _IW_STATUS_TASK_INFO pTaskInfo, out uint pdwActionCount, [System.Runtime.InteropServices.OutAttribute()] System.IntPtr pprgActions);
        
        /// <summary>
        /// InitTask passes no arguments and returns no result. Its only feedback is an exception
        /// when the native side reports a failing HRESULT.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        void InitTask();
        
        /// <summary>
        /// Run has the same no-argument shape, so status after or during the call has to come from
        /// GetStatusTaskInfo.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        void Run();
        
        /// <summary>
        /// Abort also reports failure only by throwing. A caller that must not be interrupted
        /// should catch COMException around it.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        void Abort();
        
        /// <summary>
        /// GetStatusTaskInfo returns the same struct type that Init returns through out. A caller
        /// can therefore poll status with the type it already received at initialization.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        void GetStatusTaskInfo(out _IW_STATUS_TASK_INFO pTaskInfo);
    }
    
    /// <summary>
    /// IWTYPESLib.ITaskRunnerEvents
    /// </summary>
    [System.Runtime.InteropServices.ComImportAttribute()]
    [System.Runtime.InteropServices.GuidAttribute("345AB4F2-8051-4159-8CFC-1433E250683F")]
    [System.Runtime.InteropServices.InterfaceTypeAttribute(System.Runtime.InteropServices.ComInterfaceType.InterfaceIsIUnknown)]
    public interface ITaskRunnerEvents {
        
        /// <summary>
        /// ITaskRunnerEvents is a callback interface: a managed class implementing it can be passed
        /// to native code, which then calls these methods. Both methods receive their info struct
        /// by value, so the implementation works on a copy. An exception thrown from an
        /// implementation is returned to the native caller as a failing HRESULT instead of
        /// propagating.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        void TaskNotify([System.Runtime.InteropServices.InAttribute()] uint dwKey, [System.Runtime.InteropServices.InAttribute()] _IW_EVENT_TYPE EventType, [System.Runtime.InteropServices.InAttribute()] _IW_STATUS_TASK_INFO TaskInfo);
        
        /// <summary>
        /// ActionNotify takes the key and the event type in the same positions as TaskNotify. Only
        /// the third argument's struct type differs.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        void ActionNotify([System.Runtime.InteropServices.InAttribute()] uint dwKey, [System.Runtime.InteropServices.InAttribute()] _IW_EVENT_TYPE EventType, [System.Runtime.InteropServices.InAttribute()] _IW_STATUS_ACTION_INFO ActionInfo);
    }
    
    /// <summary>
    /// IWTYPESLib.ITaskRunnerTerminator
    /// </summary>
    [System.Runtime.InteropServices.ComImportAttribute()]
    [System.Runtime.InteropServices.ComConversionLossAttribute()]
    [System.Runtime.InteropServices.GuidAttribute("9BB8F97E-CFB0-41CE-8DA8-4FE35E3D34AF")]
    [System.Runtime.InteropServices.InterfaceTypeAttribute(System.Runtime.InteropServices.ComInterfaceType.InterfaceIsIUnknown)]
    public interface ITaskRunnerTerminator {
        
        /// <summary>
        /// The number of terminated processes comes back through an out uint. The per-process
        /// details go through the caller-supplied address, which the marshaller does not convert.
        /// dwFlags is passed through unchanged as 32 bits.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        void TerminateAllTaskRunnerProcesses([System.Runtime.InteropServices.InAttribute()] uint dwFlags, out uint pdwProcessesTerminated, [System.Runtime.InteropServices.OutAttribute()] System.IntPtr pprgProcessInfo);
        
        /// <summary>
        /// ref combined with [In] passes the struct's address but asks for no copy back. If
        /// TRPROCESSINFO needs conversion, changes made by the callee do not reach the caller's
        /// struct. If it is blittable, it is pinned and the callee works on the caller's memory
        /// directly.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        void NotifyTaskRunnerStart([System.Runtime.InteropServices.InAttribute()] uint dwProcessID, [System.Runtime.InteropServices.InAttribute()] ref TRPROCESSINFO pTrProcessInfo);
    }
    
    /// <summary>
    /// IWTYPESLib.ITaskWindowCallback
    /// </summary>
    [System.Runtime.InteropServices.ComImportAttribute()]
    [System.Runtime.InteropServices.GuidAttribute("47108FEF-FF93-43A4-BF8F-745F87B5A4FF")]
    [System.Runtime.InteropServices.InterfaceTypeAttribute(System.Runtime.InteropServices.ComInterfaceType.InterfaceIsIUnknown)]
    public interface ITaskWindowCallback {
        
        /// <summary>
        /// ref rather than out means the current value goes in and the callee's value is copied
        /// back. C# requires the variable to be assigned first, as in uint wnd = 0; GetTaskWnd(ref
        /// wnd);.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        void GetTaskWnd(ref uint pulWnd);
    }
    
    /// <summary>
    /// IWTYPESLib.IThisObjectNodeSupport
    /// </summary>
    [System.Runtime.InteropServices.ComImportAttribute()]
    [System.Runtime.InteropServices.GuidAttribute("828EE711-AD79-4300-A074-3F22D381F7F5")]
    [System.Runtime.InteropServices.InterfaceTypeAttribute(System.Runtime.InteropServices.ComInterfaceType.InterfaceIsIUnknown)]
    public interface IThisObjectNodeSupport {
        
        /// <summary>
        /// The interface is passed by ref, so the caller's variable must be assigned before the
        /// call; null is allowed. The variable is replaced by a wrapper around whatever pointer the
        /// callee writes.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        void GetThisObjectProviderObj([System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Interface)] ref IObjectSelectorProvider ppObjSelProv);
    }
    
    /// <summary>
    /// IWTYPESLib.IToolCategory
    /// </summary>
    [System.Runtime.InteropServices.ComImportAttribute()]
    [System.Runtime.InteropServices.ComConversionLossAttribute()]
    [System.Runtime.InteropServices.GuidAttribute("428FF43F-B4AA-4EBA-A26D-9C86580A5B2E")]
    [System.Runtime.InteropServices.InterfaceTypeAttribute(System.Runtime.InteropServices.ComInterfaceType.InterfaceIsIUnknown)]
    public interface IToolCategory {
        
        /// <summary>
        /// The count returns through lpdwCategories and the data through a raw address. The
        /// marshaller converts neither the pointer nor the memory it points to, so reading it is
        /// the caller's job.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        void GetCategories(out uint lpdwCategories, [System.Runtime.InteropServices.OutAttribute()] System.IntPtr ppCategories);
    }
    
    /// <summary>
    /// IWTYPESLib.IToolCategory2
    /// </summary>
    [System.Runtime.InteropServices.ComImportAttribute()]
    [System.Runtime.InteropServices.GuidAttribute("DBCED9CC-B480-43EF-9309-7DBFF4359E15")]
    [System.Runtime.InteropServices.InterfaceTypeAttribute(System.Runtime.InteropServices.ComInterfaceType.InterfaceIsIUnknown)]
    public interface IToolCategory2 : IToolCategory {
        
        /// <summary>
        /// GetCategories is redeclared with new because COM interop builds a derived interface's
        /// vtable only from the members declared on that interface. Without this line,
        /// GetCategoryIcon would take the first slot after IUnknown and calls would reach the wrong
        /// native method. The line must stay first and keep the base signature.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        new void GetCategories(out uint lpdwCategories, [System.Runtime.InteropServices.OutAttribute()] System.IntPtr ppCategories);
        
        /// <summary>
        /// The input string is allocated as a BSTR for the call and freed afterward. The output
        /// BSTR is allocated by the callee, copied into a managed string and then freed by the
        /// marshaller.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        void GetCategoryIcon([System.Runtime.InteropServices.InAttribute()] [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] string bstrCategory, [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] out string pbstrIcon);
    }
    
    /// <summary>
    /// IWTYPESLib.IToolItemUpgrade1
    /// </summary>
    [System.Runtime.InteropServices.ComImportAttribute()]
    [System.Runtime.InteropServices.GuidAttribute("99C54C61-12BB-4503-B7FB-362BA90305E2")]
    [System.Runtime.InteropServices.InterfaceTypeAttribute(System.Runtime.InteropServices.ComInterfaceType.InterfaceIsIUnknown)]
    public interface IToolItemUpgrade1 {
        
        /// <summary>
        /// IToolItemUpgrade1 has six methods of one shape: configuration store, step identifier,
        /// log store. Because the signatures are identical, reordering them still compiles but
        /// binds each call to a different native method. A new method must go at the end.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        void UpgradeIwQuery([System.Runtime.InteropServices.InAttribute()] [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Interface)] IStoreMain pCfgStore, [System.Runtime.InteropServices.InAttribute()] IWENTRYID eidStep, [System.Runtime.InteropServices.InAttribute()] [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Interface)] IStoreMain pLogStore);
        
        /// <summary>
        /// UpgradeIwTextAp takes the same arguments as UpgradeIwQuery and sits one slot later, at
        /// index 4 counting from zero, after QueryInterface, AddRef and Release at 0–2.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        void UpgradeIwTextAp([System.Runtime.InteropServices.InAttribute()] [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Interface)] IStoreMain pCfgStore, [System.Runtime.InteropServices.InAttribute()] IWENTRYID eidStep, [System.Runtime.InteropServices.InAttribute()] [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Interface)] IStoreMain pLogStore);
        
        /// <summary>
        /// This method is at slot 5. Only its position selects which native implementation runs.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        void UpgradeIwHtmAp2([System.Runtime.InteropServices.InAttribute()] [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Interface)] IStoreMain pCfgStore, [System.Runtime.InteropServices.InAttribute()] IWENTRYID eidStep, [System.Runtime.InteropServices.InAttribute()] [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Interface)] IStoreMain pLogStore);
        
        /// <summary>
        /// This method is at slot 6, with the same by-value [In] parameters, so nothing is copied
        /// back to the caller.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        void UpgradeIwCrptAp([System.Runtime.InteropServices.InAttribute()] [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Interface)] IStoreMain pCfgStore, [System.Runtime.InteropServices.InAttribute()] IWENTRYID eidStep, [System.Runtime.InteropServices.InAttribute()] [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Interface)] IStoreMain pLogStore);
        
        /// <summary>
        /// This method is at slot 7. A failing HRESULT here surfaces as an exception, like every
        /// other method in this file.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        void UpgradeIwTsmail([System.Runtime.InteropServices.InAttribute()] [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Interface)] IStoreMain pCfgStore, [System.Runtime.InteropServices.InAttribute()] IWENTRYID eidStep, [System.Runtime.InteropServices.InAttribute()] [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Interface)] IStoreMain pLogStore);
        
        /// <summary>
        /// This is the last method, at slot 8. A new method added to this interface goes after it.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        void UpgradeIwSmsAp([System.Runtime.InteropServices.InAttribute()] [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Interface)] IStoreMain pCfgStore, [System.Runtime.InteropServices.InAttribute()] IWENTRYID eidStep, [System.Runtime.InteropServices.InAttribute()] [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Interface)] IStoreMain pLogStore);
    }
    
    /// <summary>
    /// IWTYPESLib.IToolItemUpgrade2
    /// </summary>
    [System.Runtime.InteropServices.ComImportAttribute()]
    [System.Runtime.InteropServices.GuidAttribute("61BC4599-DEEA-40C6-9C96-91E8AA2590E0")]
    [System.Runtime.InteropServices.InterfaceTypeAttribute(System.Runtime.InteropServices.ComInterfaceType.InterfaceIsIUnknown)]
    public interface IToolItemUpgrade2 {
        
        /// <summary>
        /// In IToolItemUpgrade2, the first two methods take only the two stores, with no IWENTRYID.
        /// The remaining eight put the step identifier between the stores. UpgradeIwCspGlobal sits
        /// at slot 3.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        void UpgradeIwCspGlobal([System.Runtime.InteropServices.InAttribute()] [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Interface)] IStoreMain pCfgStore, [System.Runtime.InteropServices.InAttribute()] [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Interface)] IStoreMain pLogStore);
        
        /// <summary>
        /// UpgradeIwFTPGlobal is at slot 4, with the same store-only shape as the method above it.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        void UpgradeIwFTPGlobal([System.Runtime.InteropServices.InAttribute()] [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Interface)] IStoreMain pCfgStore, [System.Runtime.InteropServices.InAttribute()] [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Interface)] IStoreMain pLogStore);
        
        /// <summary>
        /// UpgradeIwCsp is at slot 5. Inserting any method above it shifts this and every later
        /// call to a different native method.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        void UpgradeIwCsp([System.Runtime.InteropServices.InAttribute()] [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Interface)] IStoreMain pCfgStore, [System.Runtime.InteropServices.InAttribute()] IWENTRYID eidStep, [System.Runtime.InteropServices.InAttribute()] [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Interface)] IStoreMain pLogStore);
        
        /// <summary>
        /// UpgradeIwTextParser is at slot 6. Its arguments are identical to those of the
        /// neighbouring methods, so only order tells them apart.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        void UpgradeIwTextParser([System.Runtime.InteropServices.InAttribute()] [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Interface)] IStoreMain pCfgStore, [System.Runtime.InteropServices.InAttribute()] IWENTRYID eidStep, [System.Runtime.InteropServices.InAttribute()] [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Interface)] IStoreMain pLogStore);
        
        /// <summary>
        /// UpgradeIwPrint is at slot 7.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        void UpgradeIwPrint([System.Runtime.InteropServices.InAttribute()] [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Interface)] IStoreMain pCfgStore, [System.Runtime.InteropServices.InAttribute()] IWENTRYID eidStep, [System.Runtime.InteropServices.InAttribute()] [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Interface)] IStoreMain pLogStore);
        
        /// <summary>
        /// UpgradeIwRunProg is at slot 8.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        void UpgradeIwRunProg([System.Runtime.InteropServices.InAttribute()] [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Interface)] IStoreMain pCfgStore, [System.Runtime.InteropServices.InAttribute()] IWENTRYID eidStep, [System.Runtime.InteropServices.InAttribute()] [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Interface)] IStoreMain pLogStore);
        
        /// <summary>
        /// UpgradeIwCallCom is at slot 9.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        void UpgradeIwCallCom([System.Runtime.InteropServices.InAttribute()] [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Interface)] IStoreMain pCfgStore, [System.Runtime.InteropServices.InAttribute()] IWENTRYID eidStep, [System.Runtime.InteropServices.InAttribute()] [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Interface)] IStoreMain pLogStore);
        
        /// <summary>
        /// UpgradeIwSaf is at slot 10.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        void UpgradeIwSaf([System.Runtime.InteropServices.InAttribute()] [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Interface)] IStoreMain pCfgStore, [System.Runtime.InteropServices.InAttribute()] IWENTRYID eidStep, [System.Runtime.InteropServices.InAttribute()] [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Interface)] IStoreMain pLogStore);
        
        /// <summary>
        /// UpgradeIwFTP is at slot 11. It is separate from UpgradeIwFTPGlobal at slot 4, which
        /// lacks the step identifier.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        void UpgradeIwFTP([System.Runtime.InteropServices.InAttribute()] [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Interface)] IStoreMain pCfgStore, [System.Runtime.InteropServices.InAttribute()] IWENTRYID eidStep, [System.Runtime.InteropServices.InAttribute()] [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Interface)] IStoreMain pLogStore);
        
        /// <summary>
        /// UpgradeIwTobit is at slot 12, the last one. A new method goes after it.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        void UpgradeIwTobit([System.Runtime.InteropServices.InAttribute()] [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Interface)] IStoreMain pCfgStore, [System.Runtime.InteropServices.InAttribute()] IWENTRYID eidStep, [System.Runtime.InteropServices.InAttribute()] [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Interface)] IStoreMain pLogStore);
    }
    
    /// <summary>
    /// IWTYPESLib.IUpgradeConfigData
    /// </summary>
    [System.Runtime.InteropServices.ComImportAttribute()]
    [System.Runtime.InteropServices.GuidAttribute("D97A16B8-9B88-4052-A8A0-C7097B5CD518")]
    [System.Runtime.InteropServices.InterfaceTypeAttribute(System.Runtime.InteropServices.ComInterfaceType.InterfaceIsIUnknown)]
    public interface IUpgradeConfigData {
        
        /// <summary>
        /// These parameters have no InAttribute, but by-value parameters are marshalled in only by
        /// default, so the behavior matches the [In]-marked upgrade methods. The callback reference
        /// gives the implementation CreateLogEntry to report through while it works.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        void UpgradeData([System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Interface)] IStoreMain pCfgStore, IWENTRYID eidStep, [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Interface)] IUpgradeSystemCallback pCallback);
    }
    
    /// <summary>
    /// IWTYPESLib.IUpgradeGlobalData
    /// </summary>
    [System.Runtime.InteropServices.ComImportAttribute()]
    [System.Runtime.InteropServices.GuidAttribute("D97A16B8-9B88-4052-A8A0-C7097B5CD519")]
    [System.Runtime.InteropServices.InterfaceTypeAttribute(System.Runtime.InteropServices.ComInterfaceType.InterfaceIsIUnknown)]
    public interface IUpgradeGlobalData {
        
        /// <summary>
        /// The method name and parameter types match IUpgradeConfigData.UpgradeData, but the
        /// interface has a different GUID. A C# class implementing both with one public UpgradeData
        /// serves both interfaces with the same method. Explicit interface implementations are
        /// needed for the two to behave differently.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        void UpgradeData([System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Interface)] IStoreMain pCfgStore, IWENTRYID eidAPDRoot, [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Interface)] IUpgradeSystemCallback pCallback);
    }
    
    /// <summary>
    /// IWTYPESLib.IUpgradeSystemCallback
    /// </summary>
    [System.Runtime.InteropServices.ComImportAttribute()]
    [System.Runtime.InteropServices.GuidAttribute("D97A16B8-9B88-4052-A8A0-C7097B5CD517")]
    [System.Runtime.InteropServices.InterfaceTypeAttribute(System.Runtime.InteropServices.ComInterfaceType.InterfaceIsIUnknown)]
    public interface IUpgradeSystemCallback {
        
        /// <summary>
        /// UnmanagedType.Error marks hResult as an HRESULT in the type library while it stays a
        /// plain int here. A caller passes the code value itself, for example ex.HResult from a
        /// caught exception, and the log text travels as a BSTR freed after the call.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        void CreateLogEntry([System.Runtime.InteropServices.InAttribute()] IW_LOGEVENT_TYPE logEventType, [System.Runtime.InteropServices.InAttribute()] [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] string strLogText, [System.Runtime.InteropServices.InAttribute()] [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Error)] int hResult);
    }
    
    /// <summary>
    /// IWTYPESLib.IUpgradeUSAGCSData
    /// </summary>
    [System.Runtime.InteropServices.ComImportAttribute()]
    [System.Runtime.InteropServices.GuidAttribute("5F78D1C5-9FB1-4D0E-A1E4-C1E7E0AAE4DE")]
    [System.Runtime.InteropServices.InterfaceTypeAttribute(System.Runtime.InteropServices.ComInterfaceType.InterfaceIsIUnknown)]
    public interface IUpgradeUSAGCSData {
        
        /// <summary>
        /// This is the third UpgradeData of exactly this shape. The GUID decides which of the three
        /// a QueryInterface reaches, so GUIDs must not be swapped between these declarations.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        void UpgradeData([System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Interface)] IStoreMain pCfgStore, IWENTRYID eidUSAGCSRoot, [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Interface)] IUpgradeSystemCallback pCallback);
    }
    
    /// <summary>
    /// IWTYPESLib.IV3AlertHelper
    /// </summary>
    [System.Runtime.InteropServices.ComImportAttribute()]
    [System.Runtime.InteropServices.GuidAttribute("9F320B9C-40EB-4E0F-AC89-4062A2520BCD")]
    [System.Runtime.InteropServices.InterfaceTypeAttribute(System.Runtime.InteropServices.ComInterfaceType.InterfaceIsIUnknown)]
    public interface IV3AlertHelper {
        
        /// <summary>
        /// Init passes the struct by ref with [In], so its address goes to the callee, but a
        /// non-blittable struct is not copied back. The string is sent as a BSTR and freed after
        /// the call.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        void Init([System.Runtime.InteropServices.InAttribute()] [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Interface)] IV3RepositryServices pRepositryServices, [System.Runtime.InteropServices.InAttribute()] IWENTRYID eidRepositry, [System.Runtime.InteropServices.InAttribute()] [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Interface)] Columns pColumns, [System.Runtime.InteropServices.InAttribute()] [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] string strMemoryColumns, [System.Runtime.InteropServices.InAttribute()] ref _V3ALERTOPTDLGINFO pDlgInfo);
        
        /// <summary>
        /// The result is an int, not a bool, so no BOOL conversion takes place. Callers test the
        /// integer directly.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        void ProcessQueryRecord(out int lpbIncludeInSet);
        
        /// <summary>
        /// dwFlags is passed through as an unchanged 32-bit unsigned value.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        void RemoveObsoleteMemoryEntries([System.Runtime.InteropServices.InAttribute()] uint dwFlags);
    }
    
    /// <summary>
    /// IWTYPESLib.IV3AlertHelper2
    /// </summary>
    [System.Runtime.InteropServices.ComImportAttribute()]
    [System.Runtime.InteropServices.GuidAttribute("9F320B9C-40EB-4E0F-AC89-4062A2520BCE")]
    [System.Runtime.InteropServices.InterfaceTypeAttribute(System.Runtime.InteropServices.ComInterfaceType.InterfaceIsIUnknown)]
    public interface IV3AlertHelper2 : IV3AlertHelper {
        
        /// <summary>
        /// Init, ProcessQueryRecord and RemoveObsoleteMemoryEntries are redeclared with new for the
        /// same vtable reason as IToolCategory2. They must stay first and in the base order,
        /// occupying slots 3–5, so the methods added below start at slot 6.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        new void Init([System.Runtime.InteropServices.InAttribute()] [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Interface)] IV3RepositryServices pRepositryServices, [System.Runtime.InteropServices.InAttribute()] IWENTRYID eidRepositry, [System.Runtime.InteropServices.InAttribute()] [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Interface)] Columns pColumns, [System.Runtime.InteropServices.InAttribute()] [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] string strMemoryColumns, [System.Runtime.InteropServices.InAttribute()] ref _V3ALERTOPTDLGINFO pDlgInfo);
        
        /// <summary>
        /// This keeps the base ProcessQueryRecord in slot 4. Dropping the redeclaration would move
        /// every later method one slot down.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        new void ProcessQueryRecord(out int lpbIncludeInSet);
        
        /// <summary>
        /// This holds slot 5, so ProcessQueryRecordEx lands in slot 6.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        new void RemoveObsoleteMemoryEntries([System.Runtime.InteropServices.InAttribute()] uint dwFlags);
        
        /// <summary>
        /// ProcessQueryRecordEx adds an int input alongside the int output. Both are plain 32-bit
        /// values with no BOOL marshalling.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        void ProcessQueryRecordEx(out int lpbIncludeInSet, [System.Runtime.InteropServices.InAttribute()] int bSaveCreated);
        
        /// <summary>
        /// CommitMemoryEntries takes no arguments and returns nothing, so success is known only
        /// from the absence of an exception.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        void CommitMemoryEntries();
        
        /// <summary>
        /// DiscardMemoryChanges has the same no-argument shape as CommitMemoryEntries and sits in
        /// the final slot, 8.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        void DiscardMemoryChanges();
    }
    
    /// <summary>
    /// IWTYPESLib.IV3MemoryEntry
    /// </summary>
    [System.Runtime.InteropServices.ComImportAttribute()]
    [System.Runtime.InteropServices.GuidAttribute("9F320B9C-40EB-4E0F-AC89-4062A2520BCC")]
    [System.Runtime.InteropServices.InterfaceTypeAttribute(System.Runtime.InteropServices.ComInterfaceType.InterfaceIsIUnknown)]
    public interface IV3MemoryEntry {
        
        /// <summary>
        /// System.Guid is a blittable 16-byte structure passed by value, so it is copied directly
        /// without conversion.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        void UpdateRunInstanceID([System.Runtime.InteropServices.InAttribute()] System.Guid guid);
        
        /// <summary>
        /// UpdateTimestamp takes no input; any time value it records is produced on the native
        /// side.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        void UpdateTimestamp();
        
        /// <summary>
        /// The day count is unsigned, so negative values cannot be expressed. The outcome returns
        /// as an int, not a bool.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        void CheckEntryExpiry([System.Runtime.InteropServices.InAttribute()] uint dwExpireDays, out int lpbExpired);
        
        /// <summary>
        /// out DateTime is marshalled from an OLE Automation DATE, which is a double. The returned
        /// value carries no time-zone kind.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        void GetTimestamp(out System.DateTime pDate);
        
        /// <summary>
        /// GetRunInstanceID returns the same Guid type that UpdateRunInstanceID accepts, copied
        /// back through out.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        void GetRunInstanceID(out System.Guid lpguidInstanceID);
        
        /// <summary>
        /// SaveChanges has no arguments, so a failed save is visible only as a thrown exception.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        void SaveChanges();
        
        /// <summary>
        /// DeleteFromStore is the final slot of IV3MemoryEntry, 9 counting from zero. A new method
        /// belongs after it.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        void DeleteFromStore();
    }
}
