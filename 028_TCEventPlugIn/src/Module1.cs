/*
 * Bridges native callers to managed tool objects. The routines read GCHandle slots kept at fixed
 * offsets inside a native wrapper block, call managed configuration, recordset, icon, printer and
 * connection objects, and copy the results into CoTaskMem arrays or out pointers, which the caller
 * then owns. Most entry points catch managed exceptions at this boundary and turn them into
 * negative result codes, usually after copying the message into an error area of the wrapper. The
 * rest is native-style plumbing: reference counters, owned-pointer slots, overflow-checked size
 * arithmetic, Win32-error-to-HRESULT conversion, heap buffers with inline storage, a growable
 * key/value map, a parse buffer and registry helpers.
 */
using System;
using System.Runtime.InteropServices;

internal partial class Module1 {
    /// <summary>
    /// Builds a CoTaskMem array with one 264-byte record per column of the recordset schema reached
    /// through the slot at offset 8604. Each record holds the name (at most 256 bytes at offset 0),
    /// a basic type code (int at offset 256) and the data size (int at offset 260). For example,
    /// column 2 starts at columns + 528. On success the caller owns the array and must release it
    /// with CoTaskMemFree. On failure the array is freed and neither out pointer is written.
    /// </summary>
    internal static unsafe int boz(CConfigWrap* wrapper, uint* pdwColumnCount, _COLUMNDESCRIPTOR** lppColumns) {
        _COLUMNDESCRIPTOR* columns;
        COLUMNBASICDATATYPE basicType;
        uint index;
        uint columnCount;
        RALVANO.Types.IRecordsetInformation recordsetInfo;
        _COLUMNDESCRIPTOR* descriptor;
        int result = 0;
        columns = null;
        try {
            recordsetInfo = bsr((eu*)((nint)wrapper + 8604));
            columnCount = (uint)recordsetInfo.ColumnSchema.Count;
            // The byte count is columnCount * 264, so a schema with zero columns asks for a
            // zero-byte block.
            columns = (_COLUMNDESCRIPTOR*)CoTaskMemAlloc(columnCount * 264u);
            if (columns == null) {
                // A failure code is set when the allocation returns null. The cleanup after the
                // try block reads this sign to decide whether to free the array or hand it out.
                result = -2147024882;
            } else {
                index = 0u;
                while (index < columnCount) {
                    RALVANO.Types.ColumnDescriptor sizeColumn, typeColumn;
                    RALVANO.Types.ColumnDescriptor nameColumn = recordsetInfo.ColumnSchema[(int)index];
                    descriptor = (_COLUMNDESCRIPTOR*)((nint)columns + (int)(index * 264u));
                    bht((CCLRWrapperImpl*)((nint)wrapper + 36), nameColumn.ColumnName, 256u, (sbyte*)descriptor);
                    typeColumn = recordsetInfo.ColumnSchema[(int)index];
                    // Same mapping as bqk. Any value not listed falls back to code 0, the same
                    // code used for cdtDateTime.
                    switch (typeColumn.DataType) {
                        case RALVANO.Types.ColumnDataType.cdtDouble: basicType = (COLUMNBASICDATATYPE)1; break;
                        case RALVANO.Types.ColumnDataType.cdtVarChar: basicType = (COLUMNBASICDATATYPE)3; break;
                        case RALVANO.Types.ColumnDataType.cdtDataX: basicType = (COLUMNBASICDATATYPE)5; break;
                        case RALVANO.Types.ColumnDataType.cdtDateTime: basicType = (COLUMNBASICDATATYPE)0; break;
                        case RALVANO.Types.ColumnDataType.cdtInteger: basicType = (COLUMNBASICDATATYPE)2; break;
                        case RALVANO.Types.ColumnDataType.cdtBoolean: basicType = (COLUMNBASICDATATYPE)4; break;
                        case RALVANO.Types.ColumnDataType.cdtOther: basicType = (COLUMNBASICDATATYPE)6; break;
                        default: basicType = (COLUMNBASICDATATYPE)0; break;
                    }
                    *(int*)((nint)descriptor + 256) = (int)basicType;
                    sizeColumn = recordsetInfo.ColumnSchema[(int)index];
                    *(int*)((nint)descriptor + 260) = sizeColumn.DataSize;
                    index = index + 1u;
                }
            }
        } catch (System.NullReferenceException) {
            columnCount = 0u;
            columns = null;
        }
        if (result < 0) {
            if (columns != null) {
                CoTaskMemFree((void*)columns);
            }
        }
        else {
            if (pdwColumnCount != null) {
                *(int*)pdwColumnCount = (int)columnCount;
            }
            // When the caller gives no list pointer, the array is freed here so it is not left
            // without an owner.
            if (lppColumns != null)
                *lppColumns = columns;
            else if (columns != null)
                CoTaskMemFree((void*)columns);
        }
        return result;
    }
    /// <summary>
    /// Maps the native icon type through bhu, asks the configuration manager in slot 8616 for a
    /// managed Icon, and returns its raw handle. If GetIcon leaves icon null, reading Handle
    /// throws. That exception is caught like any other, so phIcon stays unwritten and a failure
    /// code comes back from bhv.
    /// </summary>
    internal static unsafe int bpm(CConfigWrap* wrapper, _ICONTYPE itIconType, HICON__** phIcon) {
        CConfigWrap* errorInfo;
        int result = 0;
        nint handle;
        HICON__* iconHandle = null;
        RALVANO.Types.IconType iconType;
        System.Drawing.Icon icon = null;
        iconType = bhu((CCLRWrapperImpl*)((nint)wrapper + 48), itIconType);
        try {
            bsq((eu*)((nint)wrapper + 8616)).GetIcon(iconType, ref icon);
            handle = icon.Handle;
            iconHandle = (HICON__*)handle;
        }
        catch (System.Exception ex) {
            errorInfo = (CConfigWrap*)((nint)wrapper + 48);
            // The exception message goes into the error area at wrapper offset 48 with an 8192
            // limit before bhv derives the code. bqf and bqn follow the same order.
            bht((CCLRWrapperImpl*)errorInfo, ex.Message, 8192u, (sbyte*)errorInfo);
            result = bhv((CCLRWrapperImpl*)errorInfo, ex);
        }
        if (result >= 0)
            *phIcon = iconHandle;
        return result;
    }
    /// <summary>
    /// Creates the CToolMemoryConfig on first use only. The handle at offset 8684 must already
    /// exist, and only its Target is filled. The new object is initialised from the int at offset
    /// 8652 before it is stored, so readers never see an uninitialised instance. Later calls find a
    /// non-null target and do nothing.
    /// </summary>
    internal static unsafe void bpq(CConfigWrap* wrapper) {
        CToolMemoryConfig memoryConfig;
        CConfigWrap* holder = (CConfigWrap*)((nint)wrapper + 8684);
        if (bsa((ei*)holder) == null) {
            memoryConfig = new(); memoryConfig.Init(*(int*)((nint)wrapper + 8652));
            bsb((ei*)holder, memoryConfig);
        }
    }
    /// <summary>
    /// Passes the store entry held in slot 8668 to the configuration manager's NotifyEntrySaved. On
    /// an exception it records the message, also shows it in a message box, and then returns the
    /// code from bhv.
    /// </summary>
    internal static unsafe int bqf(CConfigWrap* wrapper, uint dwFlags) {
        CConfigWrap* errorInfo;
        int result = 0;
        try {
            bsq((eu*)((nint)wrapper + 8616)).NotifyEntrySaved(bsf((el*)((nint)wrapper + 8668)));
        }
        catch (System.Exception ex) {
            errorInfo = (CConfigWrap*)((nint)wrapper + 48);
            bht((CCLRWrapperImpl*)errorInfo, ex.Message, 8192u, (sbyte*)errorInfo);
            System.Windows.Forms.MessageBox.Show("An error occurred in the NotifyEntrySaved function, the error returned was : " + ex.Message, "<Tool Interaction Error>");
            result = bhv((CCLRWrapperImpl*)errorInfo, ex);
        }
        return result;
    }
    /// <summary>
    /// Translates the managed column type into the native basic type code. Unknown values yield 0,
    /// the same as cdtDateTime.
    /// </summary>
    internal static unsafe COLUMNBASICDATATYPE bqk(CConfigWrap* wrapper, RALVANO.Types.ColumnDataType dataType) {
        switch (dataType) {
            case RALVANO.Types.ColumnDataType.cdtDouble: return (COLUMNBASICDATATYPE)1;
            case RALVANO.Types.ColumnDataType.cdtVarChar: return (COLUMNBASICDATATYPE)3;
            case RALVANO.Types.ColumnDataType.cdtDataX: return (COLUMNBASICDATATYPE)5;
            case RALVANO.Types.ColumnDataType.cdtDateTime: return (COLUMNBASICDATATYPE)0;
            case RALVANO.Types.ColumnDataType.cdtInteger: return (COLUMNBASICDATATYPE)2;
            case RALVANO.Types.ColumnDataType.cdtBoolean: return (COLUMNBASICDATATYPE)4;
            case RALVANO.Types.ColumnDataType.cdtOther: return (COLUMNBASICDATATYPE)6;
            default: return (COLUMNBASICDATATYPE)0;
        }
    }
    /// <summary>
    /// cuu is only called with a non-zero value from offset 8768. A zero there means there is
    /// nothing to pass on.
    /// </summary>
    internal static unsafe void bql(CConfigWrap* wrapper) {
        uint handle = (uint)(*(int*)((nint)wrapper + 8768));
        if (handle != 0u)
            cuu(handle);
    }
    /// <summary>
    /// Lets the configuration manager fill a fresh PrinterSupportDetails, then hands it to bqo,
    /// whose result becomes the return value. Exceptions from either step are recorded in the error
    /// area at offset 48.
    /// </summary>
    internal static unsafe int bqn(CConfigWrap* wrapper, PRINTERSUPPORTDETAILS** ppPrinterSupportDetails) {
        int result;
        CConfigWrap* errorInfo;
        RALVANO.Types.PrinterSupportDetails details = null;
        result = 0;
        try {
            details = new();
            bsq((eu*)((nint)wrapper + 8616)).GetPrinterSupport(details);
            result = bqo(wrapper, ref details, ppPrinterSupportDetails);
        }
        catch (System.Exception ex) {
            errorInfo = (CConfigWrap*)((nint)wrapper + 48);
            bht((CCLRWrapperImpl*)errorInfo, ex.Message, 8192u, (sbyte*)errorInfo);
            result = bhv((CCLRWrapperImpl*)errorInfo, ex);
        }
        return result;
    }
    /// <summary>
    /// Returns the child property names of a custom object property as a CoTaskMem array of
    /// 128-byte entries. Each entry's name is cut to 64 wide characters, terminator included.
    /// Objects that support only the single-object interface get a zero-length allocation and a
    /// count of 0. If neither interface is supported, a failure code is returned. Exceptions are
    /// recorded in the error area at wrapper offset 12, not 48.
    /// </summary>
    internal static unsafe int bqu(CConfigWrap* wrapper, char* bstrPropertyName, uint* lpdwChildPropertyCount, CUSTOMOBJPROPERTYINFO** ppChildPropertyList) {
        uint count = default;
        CUSTOMOBJPROPERTYINFO* list;
        uint index;
        int result = 0;
        CConfigWrap* errorInfo;
        char* name;
        CExposedPropertiesList properties;
        RALVANO.Types.ICustomObjectInformationMulti objectInfo;
        string propertyName = new string(bstrPropertyName);
        properties = new();
        list = null;
        try {
            if (bsq((eu*)((nint)wrapper + 8580)).CustomObjectInformationMultiSupported) {
                objectInfo = bsr((eu*)((nint)wrapper + 8580));
                objectInfo.GetCustomObjectPropertiesList(propertyName, properties);
                count = (uint)properties.Count;
                list = (CUSTOMOBJPROPERTYINFO*)CoTaskMemAlloc(count * 128u);
                if (list == null) {
                    result = -2147024882;
                } else {
                    index = 0u;
                    while (index < count) {
                        // Each name is first marshaled to a temporary CoTaskMem string, copied
                        // into its entry, and freed straight away. The entry array is the only
                        // memory handed to the caller.
                        IntPtr nameMemory = Marshal.StringToCoTaskMemUni(properties.GetProperty((int)index));
                        name = (char*)nameMemory.ToPointer();
                        if (name != null) {
                            lstrcpynW((char*)((nint)list + (int)(index * 128u)), name, 64);
                            CoTaskMemFree((void*)name);
                        }
                        index = index + 1u;
                    }
                }
            }
            else if (bsq((eu*)((nint)wrapper + 8580)).CustomObjectInformationSupported) {
                count = 0u;
                list = (CUSTOMOBJPROPERTYINFO*)CoTaskMemAlloc(0u);
            } else
                result = -2147467263;
        }
        catch (System.Exception ex) {
            errorInfo = (CConfigWrap*)((nint)wrapper + 12);
            bht((CCLRWrapperImpl*)errorInfo, ex.Message, 8192u, (sbyte*)errorInfo);
            result = bhv((CCLRWrapperImpl*)errorInfo, ex);
        }
        // On failure the partly filled array is released. On success both out values are written
        // independently, each only if its pointer is non-null.
        if (result < 0) {
            if (list != null)
                CoTaskMemFree((void*)list);
        }
        else {
            if (ppChildPropertyList != null)
                *ppChildPropertyList = list;
            if (lpdwChildPropertyCount != null)
                *(int*)lpdwChildPropertyCount = (int)count;
        }
        return result;
    }
    /// <summary>
    /// Connects the shared connection manager only when the configuration manager reports support;
    /// otherwise it returns 0 and does nothing. The manager in slot 8620 is first initialised with
    /// the IStoreMain pointer at offset 8632 and the current user, and only then passed to
    /// SetConnectionsManager. Any exception becomes its HRESULT through Marshal.GetHRForException.
    /// </summary>
    internal static unsafe int bqz(CConfigWrap* wrapper, IWENTRYID eidCurrentUser) {
        CConfigWrap* connectionManager, configManager;
        int result = 0;
        configManager = (CConfigWrap*)((nint)wrapper + 8616);
        if (bsq((eu*)configManager).SharedDatabaseConnectionsSupported) {
            try {
                IStoreMain* store = *(IStoreMain**)((nint)wrapper + 8632);
                connectionManager = (CConfigWrap*)((nint)wrapper + 8620);
                bso((et*)connectionManager).InitConnectionManager(store, eidCurrentUser);
                bsq((eu*)configManager).SetConnectionsManager(bsp((et*)connectionManager));
            } catch (Exception ex) {
                result = Marshal.GetHRForException(ex);
            }
        }
        return result;
    }
    internal static unsafe ATL.dz* bra(ATL.dy* self) => *(ATL.dz**)self;
    internal static unsafe ITaskWindowCallback** brb(ATL.dy* self) => (ITaskWindowCallback**)self;
    /// <summary>
    /// Clears the first int of the object and returns the same pointer; bru below does the same.
    /// </summary>
    internal static unsafe ATL.ds* brd(ATL.ds* self) { *(int*)self = 0; return self; }
    /// <summary>
    /// Increments the count at offset 4 and returns the new value. brm, brq and buc repeat this at
    /// offset 4, bta and buh at offset 8, and bsw at offset 20.
    /// </summary>
    internal static unsafe uint brg(ATL.ea* self) { *(int*)((nint)self + 4) = *(int*)((nint)self + 4) + 1; return (uint)(*(int*)((nint)self + 4)); }
    /// <summary>
    /// Chooses the callee by whether pv is null: btq gets 0 in place of the missing pointer, and
    /// btp gets pv itself.
    /// </summary>
    internal static unsafe int bri(void* pv, _GUID* riid, void** ppv) {
        int result;
        if (pv == null) result = btq(0, riid, ppv);
        else result = btp(pv, riid, ppv);
        return result;
    }
    internal static unsafe sbyte* brj() => null;
    internal static unsafe uint brm(ATL.ec* self) { *(int*)((nint)self + 4) = *(int*)((nint)self + 4) + 1; return (uint)(*(int*)((nint)self + 4)); }
    internal static unsafe uint brq(ATL.ed* self) { *(int*)((nint)self + 4) = *(int*)((nint)self + 4) + 1; return (uint)(*(int*)((nint)self + 4)); }
    /// <summary>
    /// Detaches the stored pointer: it returns the current value and zeroes the slot, so the caller
    /// becomes responsible for it.
    /// </summary>
    internal static unsafe IObjectSelectorProvider* brs(ATL.ee* self) { IObjectSelectorProvider* provider = *(IObjectSelectorProvider**)self; *(int*)self = 0; return provider; }
    internal static unsafe IObjectSelectorProvider** brt(ATL.ee* self) => (IObjectSelectorProvider**)self;
    internal static unsafe ATL.dr* bru(ATL.dr* self) { *(int*)self = 0; return self; }
    [System.Security.SecuritySafeCritical]
    internal static unsafe CToolMemoryConfig brz(ei* self) { IntPtr pointer = new(*(int*)self); GCHandle handle = (GCHandle)pointer; return (CToolMemoryConfig)handle.Target; }
    [System.Security.SecuritySafeCritical]
    internal static unsafe CToolMemoryConfig bsa(ei* self) { IntPtr pointer = new(*(int*)self); GCHandle handle = (GCHandle)pointer; return (CToolMemoryConfig)handle.Target; }
    [System.Diagnostics.DebuggerStepThrough]
    [System.Security.SecurityCritical]
    internal static unsafe ei* bsb(ei* self, CToolMemoryConfig value) { IntPtr pointer = new(*(int*)self); GCHandle handle = (GCHandle)pointer; handle.Target = value; return self; }
    [System.Security.SecurityCritical]
    [System.Diagnostics.DebuggerStepThrough]
    internal static unsafe ej* bsc(ej* self, CMappableObjects value) { IntPtr pointer = new(*(int*)self); GCHandle handle = (GCHandle)pointer; handle.Target = value; return self; }
    [System.Diagnostics.DebuggerStepThrough]
    [System.Security.SecurityCritical]
    internal static unsafe ek* bsd(ek* self, CToolUtils value) { IntPtr pointer = new(*(int*)self); GCHandle handle = (GCHandle)pointer; handle.Target = value; return self; }
    [System.Security.SecuritySafeCritical]
    internal static unsafe CStoreEntry bse(el* self) { IntPtr pointer = new(*(int*)self); GCHandle handle = (GCHandle)pointer; return (CStoreEntry)handle.Target; }
    [System.Security.SecuritySafeCritical]
    internal static unsafe CStoreEntry bsf(el* self) { IntPtr pointer = new(*(int*)self); GCHandle handle = (GCHandle)pointer; return (CStoreEntry)handle.Target; }
    [System.Security.SecurityCritical]
    [System.Diagnostics.DebuggerStepThrough]
    internal static unsafe el* bsg(el* self, CStoreEntry value) { IntPtr pointer = new(*(int*)self); GCHandle handle = (GCHandle)pointer; handle.Target = value; return self; }
    [System.Diagnostics.DebuggerStepThrough]
    [System.Security.SecurityCritical]
    internal static unsafe em* bsh(em* self, System.Reflection.Assembly value) { IntPtr pointer = new(*(int*)self); GCHandle handle = (GCHandle)pointer; handle.Target = value; return self; }
    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool bsi(ATL.ep* self) => ((byte)((*(int*)self) == 0 ? 1 : 0)) != 0;
    internal static unsafe ATL.eq* bsj(ATL.ep* self) => *(ATL.eq**)self;
    /// <summary>
    /// Returns the slot's address, so a callee can store a pointer into it; bsl returns the value
    /// held there.
    /// </summary>
    internal static unsafe IMMConfig** bsk(ATL.ep* self) => (IMMConfig**)self;
    internal static unsafe IMMConfig* bsl(ATL.ep* self) => *(IMMConfig**)self;
    internal static unsafe ATL.es* bsm(ATL.er* self) => *(ATL.es**)self;
    internal static unsafe IAPConfigCallback2** bsn(ATL.er* self) => (IAPConfigCallback2**)self;
    [System.Security.SecuritySafeCritical]
    internal static unsafe CConnectionManager bso(et* self) { IntPtr pointer = new(*(int*)self); GCHandle handle = (GCHandle)pointer; return (CConnectionManager)handle.Target; }
    [System.Security.SecuritySafeCritical]
    internal static unsafe CConnectionManager bsp(et* self) { IntPtr pointer = new(*(int*)self); GCHandle handle = (GCHandle)pointer; return (CConnectionManager)handle.Target; }
    [System.Security.SecuritySafeCritical]
    internal static unsafe CToolConfigMgr bsq(eu* self) { IntPtr pointer = new(*(int*)self); GCHandle handle = (GCHandle)pointer; return (CToolConfigMgr)handle.Target; }
    [System.Security.SecuritySafeCritical]
    internal static unsafe CToolConfigMgr bsr(eu* self) { IntPtr pointer = new(*(int*)self); GCHandle handle = (GCHandle)pointer; return (CToolConfigMgr)handle.Target; }
    [System.Security.SecuritySafeCritical]
    internal static unsafe string bss(ev* self) { IntPtr pointer = new(*(int*)self); GCHandle handle = (GCHandle)pointer; return (string)handle.Target; }
    [System.Diagnostics.DebuggerStepThrough]
    [System.Security.SecurityCritical]
    internal static unsafe ev* bst(ev* self, string value) { IntPtr pointer = new(*(int*)self); GCHandle handle = (GCHandle)pointer; handle.Target = value; return self; }
    internal static unsafe uint bsw(ATL.ew* self) { *(int*)((nint)self + 20) = *(int*)((nint)self + 20) + 1; return (uint)(*(int*)((nint)self + 20)); }
    internal static unsafe uint bta(ATL.ey* self) { *(int*)((nint)self + 8) = *(int*)((nint)self + 8) + 1; return (uint)(*(int*)((nint)self + 8)); }
    internal static unsafe IStoreMain** btc(ATL.ez* self) => (IStoreMain**)self;
    internal static unsafe IStoreMain* btd(ATL.ez* self) => (IStoreMain*)(*(int*)self);
    internal static unsafe IAPConfigCallback* btf(ATL.fa* self) => *(IAPConfigCallback**)self;
    internal static unsafe void bto(std.fb* self) => btr((std.fc*)self);
    /// <summary>
    /// The delete call passes the pointer in the first field together with the 888-byte node size
    /// that buq allocates per element.
    /// </summary>
    internal static unsafe void btr(std.fc* self) { delete(*(int*)self, 888u); }
    internal static unsafe uint buc(ATL.fg* self) { *(int*)((nint)self + 4) = *(int*)((nint)self + 4) + 1; return (uint)(*(int*)((nint)self + 4)); }
    internal static unsafe uint buh(ATL.fh* self) { *(int*)((nint)self + 8) = *(int*)((nint)self + 8) + 1; return (uint)(*(int*)((nint)self + 8)); }
    internal static unsafe void bul(ATL.ff* self) { }
    internal static unsafe void bun(CToolStubLicensing* self) { }
    internal static unsafe void buo(std.fb* self, std.fi* _Pnode) { delete((void*)_Pnode, 888u); }
    internal static unsafe std.fi* buq(std.fj* self, uint _Count) {
        uint size = _Count * 888u;
        if (4836674u < _Count) size = 4294967295u;
        void* memory;
        if (size >= 4096u)
            memory = bkk(size);
        else if (size != 0u)
            memory = @new(size);
        else
            memory = null;
        return (std.fi*)memory;
    }
    /// <summary>
    /// Returns 0 when deu succeeds. When deu returns 0, the thread's last Win32 error is converted
    /// the same way as in byp.
    /// </summary>
    internal static unsafe int bwc(ATL.CComCriticalSection* section) {
        uint error; int result = 0;
        if (deu((_RTL_CRITICAL_SECTION*)section, 0u, 0u) == 0) {
            error = GetLastError();
            uint hr;
            if ((int)error <= 0)
                hr = error;
            else
                hr = error & 65535u | 2147942400u;
            result = (int)hr;
        }
        return result;
    }
    internal static unsafe void bwg(ATL.CComCriticalSection* section) { }
    /// <summary>
    /// Frees the current BSTR, then stores a new wide BSTR converted from the ANSI source. A null
    /// source leaves the slot null without error. A null result from a non-null source leads to bia
    /// with a failure code.
    /// </summary>
    internal static unsafe ATL.CComBSTR* bns(ATL.CComBSTR* bstr, sbyte* pSrc) {
        SysFreeString(*(int*)bstr);
        char* converted = A2WBSTR(pSrc, -1);
        *(char**)bstr = converted;
        if ((converted == null ? 1 : 0) != 0 && pSrc != null) bia(-2147024882);
        return bstr;
    }
    internal static unsafe ATL._ATL_CATMAP_ENTRY* bwk() => null;
    internal static unsafe int bwl(ATL.CRegObject* self, _GUID* riid, void** ppv) => -2147467263;
    internal static unsafe uint bwm(ATL.CRegObject* self) => 1u;
    internal static unsafe uint bwn(ATL.CRegObject* self) => 0u;
    internal static unsafe void bwp(ATL.gt* map) => bwr(map);
    /// <summary>
    /// Frees the key array (offset 0) and value array (offset 4) when present, zeroes both, and
    /// resets the count at offset 8. This leaves the map empty and ready for bxa.
    /// </summary>
    internal static unsafe void bwr(ATL.gt* map) { uint values; uint keys = (uint)(*(int*)map); if (keys != 0u) { free(keys); *(int*)map = 0; } values = (uint)(*(int*)((nint)map + 4)); if (values != 0u) { free(values); *(int*)((nint)map + 4) = 0; } *(int*)((nint)map + 8) = 0; }
    internal static unsafe int bwt(ATL.CRegObject* self) => bws((ATL.CExpansionVector*)((nint)self + 4));
    /// <summary>
    /// Copies a wide string while doubling each single quote (character 39). At most
    /// destSizeInChars - 1 characters are written, and a terminator always follows when the size is
    /// non-zero. A doubled quote counts as two. If only one slot is left, the second quote is
    /// dropped. For example, size 5 and "a'b" give "a''b" plus the terminator. A size of 1 writes
    /// only the terminator.
    /// </summary>
    internal static unsafe void bwv(char* lpDest, uint destSizeInChars, char* lp) {
        if (destSizeInChars != 0u) {
            uint written = 0u;
            if (0u < destSizeInChars - 1u) {
                do {
                    ushort ch = *(ushort*)lp;
                    if (ch == 0)
                        break;
                    *(ushort*)lpDest = ch;
                    lpDest = (char*)(2 + (nint)lpDest);
                    if (*(ushort*)lp == 39) {
                        written = written + 1u;
                        if (written < destSizeInChars - 1u) {
                            *(short*)lpDest = 39;
                            lpDest = (char*)(2 + (nint)lpDest);
                        }
                    }
                    lp = (char*)(2 + (nint)lp);
                    written = written + 1u;
                } while (written < destSizeInChars - 1u);
            }
            *(short*)lpDest = 0;
        }
    }
    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool ocscpy_s(char* dest, uint maxSize, char* src) {
        char* end; int length;
        if (src == null) length = 0;
        else {
            end = src;
            if (*src != 0) {
                do {
                    end = (char*)((nint)end + 2);
                } while (*(short*)end != 0);
            }
            length = (int)(((nint)end - (nint)src) >> 1);
        }
        return 0 == bxq((void*)dest, maxSize << 1, (void*)src, (uint)(length * 2 + 2));
    }
    internal static unsafe void bww(ATL.gw* self) { deq(*(int*)self); *(int*)self = 0; }
    internal static unsafe void bwx(ATL.gx* self) { deq(*(int*)self); *(int*)self = 0; }
    internal static unsafe void bwy(void* slot, sbyte** keys) { }
    internal static unsafe void bwz(void* slot, char** values) { }
    /// <summary>
    /// Appends one key/value pair by growing both 4-byte pointer arrays by one element with
    /// _recalloc. The new pair is written at the old count, which is raised last. Each array
    /// pointer is stored before the next step, so a failed second resize still leaves the grown key
    /// array owned by the map. The count then stays unchanged and 0 is returned.
    /// </summary>
    internal static unsafe int bxa(ATL.gt* map, sbyte** key, char** val) {
        ATL.gt* sizeField = (ATL.gt*)((nint)map + 8);
        ATL.gt.gv* valueSlot;
        ATL.gt.gu* keySlot;
        int index;
        ATL.gt* valuesField;
        int offset;
        char** newValues;
        sbyte** newKeys = (sbyte**)(void*)_recalloc(*(int*)map, (uint)(*(int*)sizeField + 1), 4u);
        if (newKeys == null) return 0;
        *(int*)map = (int)newKeys;
        valuesField = (ATL.gt*)((nint)map + 4);
        newValues = (char**)(void*)_recalloc(*(int*)valuesField, (uint)(*(int*)sizeField + 1), 4u);
        if (newValues == null) return 0;
        *(int*)valuesField = (int)newValues;
        index = *(int*)sizeField;
        offset = index * 4;
        keySlot = (ATL.gt.gu*)(offset + *(int*)map);
        bool keyStored = false;
        try {
            if (keySlot != null)
                *(int*)keySlot = *(int*)key;
            keyStored = true;
        } finally { if (!keyStored) { bwy((void*)keySlot, (sbyte**)(*(int*)map + index * 4)); } }
        valueSlot = (ATL.gt.gv*)(*(int*)valuesField + offset);
        bool valueStored = false;
        try {
            if (valueSlot != null)
                *(int*)valueSlot = *(int*)val;
            valueStored = true;
        } finally { if (!valueStored) { bwz((void*)valueSlot, (char**)(*(int*)((nint)map + 4) + index * 4)); } }
        *(int*)sizeField = *(int*)sizeField + 1;
        return 1;
    }
    internal static unsafe void bxe(ATL.gy* buffer) => free(*(int*)buffer);
    /// <summary>
    /// Frees the buffer only when its pointer differs from the inline storage at offset 4; inline
    /// storage is never passed to free. bxx and byd do the same for their buffer types.
    /// </summary>
    internal static unsafe void bxf(ATL.gy* buffer) { if (*(int*)buffer != (nint)buffer + 4) bxe(buffer); }
    /// <summary>
    /// Same Win32-to-HRESULT conversion as byp, applied to GetLastError.
    /// </summary>
    internal static int bxg() { uint error = GetLastError(); uint hr; if ((int)error <= 0) hr = error; else hr = (error & 65535u | 2147942400u); return (int)hr; }
    /// <summary>
    /// On a failed malloc, bia is called with a failure code. The pointer is still stored, so the
    /// field then holds null. bxy and bye behave the same.
    /// </summary>
    internal static unsafe void bxh(ATL.gy* buffer, uint nBytes) { sbyte* memory = (sbyte*)(void*)malloc(nBytes); if (memory == null) bia(-2147024882); *(int*)buffer = (int)memory; }
    /// <summary>
    /// Multiplies in 64 bits and returns null instead of allocating when the byte count does not
    /// fit in 32 bits. bxp uses the same check before CoTaskMemRealloc.
    /// </summary>
    internal static unsafe void* bxi(uint nCount, uint nSize) {
        ulong total = (ulong)nCount * (ulong)nSize;
        uint size;
        if (total <= 4294967295u)
            size = (uint)total;
        else
            return null;
        return CoTaskMemAlloc(size);
    }
    /// <summary>
    /// Sets up a parse buffer: an int 0 at offset 0, the capacity at offset 4, and the storage
    /// pointer at offset 8. Requests under 100 become 1000, so 50 gives 1000 and 200 stays 200.
    /// When allocation succeeds, the first byte is zeroed so the buffer starts as an empty string.
    /// On failure the pointer is simply null.
    /// </summary>
    internal static unsafe ATL.CRegParser.CParseBuffer* bxj(ATL.CRegParser.CParseBuffer* buffer, int nInitial) {
        int capacity;
        if (nInitial >= 100) capacity = nInitial;
        else capacity = 1000;
        nInitial = capacity;
        *(int*)buffer = 0;
        *(int*)((nint)buffer + 4) = nInitial;
        void* memory = bxi((uint)nInitial, 1u);
        *(int*)((nint)buffer + 8) = (int)memory;
        if (memory != null) *(sbyte*)memory = 0;
        return buffer;
    }
    internal static unsafe void bxk(ATL.CRegParser.CParseBuffer* buffer) => CoTaskMemFree(*(void**)((nint)buffer + 8));
    internal static unsafe void bxm(uint dwExceptionCode, uint dwExceptionFlags) => RaiseException(dwExceptionCode, dwExceptionFlags, 0u, null);
    internal static unsafe void* bxp(void* pvMemory, uint nCount, uint nSize) {
        ulong total = (ulong)nCount * (ulong)nSize;
        uint size;
        if (total <= 4294967295u)
            size = (uint)total;
        else
            return null;
        return CoTaskMemRealloc(pvMemory, size);
    }
    internal static unsafe void bxw(ATL.hb* buffer) => free(*(int*)buffer);
    internal static unsafe void bxx(ATL.hb* buffer) { if (*(int*)buffer != (nint)buffer + 4) bxw(buffer); }
    internal static unsafe void bxy(ATL.hb* buffer, uint nBytes) { sbyte* memory = (sbyte*)(void*)malloc(nBytes); if (memory == null) bia(-2147024882); *(int*)buffer = (int)memory; }
    /// <summary>
    /// Writes a registry value of type 7 (REG_MULTI_SZ) from a block of consecutive null-terminated
    /// strings. The scan stops at the first empty string, whose single terminator is counted too.
    /// For example, "ab\0c\0\0" measures 3 + 2 + 1 = 6 bytes. A null value returns 13 without
    /// touching the registry.
    /// </summary>
    internal static unsafe int bxz(ATL.CRegKey* key, sbyte* pszValueName, sbyte* pszValue) {
        sbyte* cursor, end; uint length, totalLength;
        if (pszValue == null) return 13;
        totalLength = 0u;
        cursor = pszValue;
        do {
            end = cursor;
            if (*cursor != 0) {
                do end = (sbyte*)((nint)end + 1); while (*end != 0);
            }
            length = (uint)(int)((nint)end - (nint)cursor + 1);
            cursor = (sbyte*)((int)length + (nint)cursor);
            totalLength = length + totalLength;
        } while (length != 1u);
        return RegSetValueExA(*(int*)key, pszValueName, 0u, 7u, (byte*)pszValue, totalLength);
    }
    /// <summary>
    /// Adds two unsigned values only when the sum fits in 32 bits. Otherwise the sum stays 0 and
    /// bia is called with a failure code. byf does the same for multiplication, checking the 64-bit
    /// product.
    /// </summary>
    internal static uint byb(uint tLeft, uint tRight) {
        uint sum = default;
        if (0xffffffffu - tLeft >= tRight)
            sum = tLeft + tRight;
        else
            bia(-2147024362);
        return sum;
    }
    internal static unsafe void byc(ATL.hc* buffer) => free(*(int*)buffer);
    internal static unsafe void byd(ATL.hc* buffer) { if (*(int*)buffer != (nint)buffer + 4) byc(buffer); }
    internal static unsafe void bye(ATL.hc* buffer, uint nBytes) { byte* memory = (byte*)(void*)malloc(nBytes); if (memory == null) bia(-2147024882); *(int*)buffer = (int)memory; }
    internal static uint byf(uint tLeft, uint tRight) {
        ulong product = (ulong)tLeft * (ulong)tRight;
        uint result = default;
        if (product <= 4294967295u)
            result = (uint)product;
        else
            bia(-2147024362);
        return result;
    }
    /// <summary>
    /// Converts one ASCII hex digit to its value: '0'-'9' become 0-9, and 'A'-'F' or 'a'-'f' become
    /// 10-15. For example, 'C' is 67, so the offset from '0' is 19 and 67 - 55 gives 12. Any other
    /// character yields 0.
    /// </summary>
    internal static byte byg(sbyte ch) {
        int digit = ch - 48;
        switch (digit) {
            case 0:
            case 1:
            case 2:
            case 3:
            case 4:
            case 5:
            case 6:
            case 7:
            case 8:
            case 9:
                return (byte)digit;
            case 17:
            case 18:
            case 19:
            case 20:
            case 21:
            case 22:
                return (byte)(ch - 55);
            case 49:
            case 50:
            case 51:
            case 52:
            case 53:
            case 54:
                return (byte)(ch - 87);
            default:
                return 0;
        }
    }
    /// <summary>
    /// Closes the key only when the handle is non-zero, then zeroes the handle and the field at
    /// offset 4, so a second call does nothing harmful.
    /// </summary>
    internal static unsafe void byn(ATL.CRegKey* key) { uint hKey = (uint)(*(int*)key); if (hKey != 0u) { RegCloseKey(hKey); *(int*)key = 0; } *(int*)((nint)key + 4) = 0; }
    /// <summary>
    /// Turns a Win32 error code into an HRESULT: values that are zero or negative as signed ints
    /// pass unchanged, and others keep their low 16 bits under 0x80070000. For example, 5 becomes
    /// 0x80070005.
    /// </summary>
    internal static int byp(uint nError) {
        uint hr;
        if ((int)nError <= 0)
            hr = nError;
        else
            hr = (nError & 65535u | 2147942400u);
        return (int)hr;
    }
    /// <summary>
    /// Duplicates the BSTR by its byte length, so embedded nulls and odd lengths survive. A null
    /// BSTR yields null.
    /// </summary>
    internal static unsafe char* byy(ATL.CComBSTR* bstr) {
        uint value = (uint)(*(int*)bstr);
        if ((value == 0u ? 1 : 0) != 0) return null;
        return SysAllocStringByteLen(*(int*)bstr, SysStringByteLen(value));
    }
    [System.Runtime.CompilerServices.SpecialName]
    internal static unsafe ATL.CComBSTR* bkt(ATL.CComBSTR* bstr, ATL.CComBSTR* src) {
        char* copy = byy(src);
        *(char**)bstr = copy;
        // The failure code is only raised when the source held a string but the copy came back
        // null. Copying a null source is allowed.
        if ((*(int*)src == 0 ? 1 : 0) == 0 && (copy == null ? 1 : 0) != 0) bia(-2147024882);
        return bstr;
    }
    /// <summary>
    /// Registers bza to run at exit through _atexit_m.
    /// </summary>
    internal static unsafe void byz() => _atexit_m(&bza);
}
