/*
 * Bridges native COM-style objects and managed .NET objects for an object selector host, recordset
 * wrappers, a registration tool and a runtime wrapper. Native structs keep each managed object in
 * a 4-byte slot that holds a GCHandle value. A Create helper allocates an empty handle, Set puts
 * an object into it, Get and Take read it, and Free releases it and zeroes the slot, so a slot
 * must be created before it is set or read, and freed once. Recordset and runtime methods reach
 * fields at fixed byte offsets from the native object, call managed interfaces, and turn managed
 * exceptions into HRESULTs after storing the exception text for COM callers. Smaller helpers parse
 * "text#number" strings, fill a CoTaskMem column table, bump reference counts and manage raw
 * interface-pointer slots.
 */
using System;
using System.Collections.Generic;
using System.Text;
using RALVANO.Types;

internal partial class Module1
{
    /// <summary>
    /// Cuts the NUL-terminated text at its last '#' (code 35) in place, then removes surrounding
    /// angle brackets if both are present. Because strrchr finds the last '#', "a#b#c" becomes
    /// "a#b". Example: "&lt;abc&gt;#7" is cut to "&lt;abc&gt;", length 5; the first byte is '&lt;'
    /// (60) and the last is '&gt;' (62), so three bytes move left and a NUL at index 3 leaves
    /// "abc". Text without a '#' is untouched. dwBufLen is not read, and the result is 0 in every
    /// case.
    /// </summary>
    internal static unsafe int CLangDll_GetUnmanagedLocalString(
        CLangDll* _this,
        sbyte* pszBuffer,
        uint dwBufLen)
    {
        sbyte* currentPosition;
        sbyte* messageIdStart;
        uint length;

        messageIdStart = strrchr(pszBuffer, 35);
        if (messageIdStart != null)
        {
            *messageIdStart = 0;
            currentPosition = pszBuffer;
            // Walks to the new terminator to measure what is left before the '#'.
            while (*currentPosition != 0)
            {
                currentPosition++;
            }
            length = (uint)(currentPosition - pszBuffer);
            // The length of at least 2 guarantees that the first and last bytes are different
            // positions. "<>" has length 2, moves zero bytes, and becomes an empty string.
            if ((2 <= length) && (*pszBuffer == 60) && (*(pszBuffer + length - 1) == 62))
            {
                memmove(pszBuffer, pszBuffer + 1, length - 2);
                *(pszBuffer + (length - 2)) = 0;
            }
        }
        return 0;
    }

    /// <summary>
    /// Splits "text#number" at the last '#', leaves "text" in the buffer, and hands the number to
    /// the five-argument overload as a thousands part and a remainder. Example: "msg#12345" gives i
    /// = 12345, so the overload receives error id 12 and 345. If there is no '#', the result is 1
    /// and the buffer is unchanged. If nothing follows the '#', or the parsed number is negative,
    /// the buffer is still truncated but 0 is returned without calling the overload.
    /// </summary>
    internal static unsafe int CLangDll_GetErrorString(
        CLangDll* _this,
        sbyte* pszBuffer,
        uint dwBufLen)
    {
        int i;
        sbyte* messageIdStart;
        int result = 0;

        messageIdStart = strrchr(pszBuffer, 35);
        if (messageIdStart == null)
        {
            result = 1;
        }
        else
        {
            *messageIdStart = 0;
            // The number starts just after the '#'. That '#' has already been overwritten with a
            // NUL, so the buffer now ends at the text part.
            sbyte* pszBuffer30 = messageIdStart + 1;
            if (*pszBuffer30 != 0)
            {
                i = StrToIntA(pszBuffer30);
                // Zero and positive values pass this check; only negative numbers are skipped.
                if (-1 < i)
                {
                    // Integer division gives the thousands part, and the second argument is the
                    // remainder. For example, 2005 gives 2 and 5, and 999 gives 0 and 999.
                    uint jErrorId = (uint)(i / 1000);
                    result = CLangDll_GetErrorString(_this, pszBuffer, dwBufLen, jErrorId,
                        (uint)(i - (i / 1000) * 1000));
                }
            }
        }
        return result;
    }

    /// <summary>
    /// Returns 0 whatever text and point are passed; neither argument is read.
    /// </summary>
    internal static unsafe int CObjectSelectorHost_DoEditObject(
        CObjectSelectorHost* _this,
        char* bstrText,
        tagPOINT* pt)
    {
        return 0;
    }

    /// <summary>
    /// Like DoEditObject, returns 0 without reading its arguments.
    /// </summary>
    internal static unsafe int CObjectSelectorHost_DoBeginBulkEditing(
        CObjectSelectorHost* _this,
        char* bstrText,
        tagPOINT* pt)
    {
        return 0;
    }

    /// <summary>
    /// Each drag method below returns the same fixed negative HRESULT for any input. A caller that
    /// checks for failure therefore sees every drag start refused, and no out value is written.
    /// </summary>
    internal static unsafe int CObjectSelectorHost_DoBeginDrag(
        CObjectSelectorHost* _this,
        uint dwReserved)
    {
        return -2147467263;
    }

    internal static unsafe int CObjectSelectorHost_BeginDrag(
        CObjectSelectorHost* pThis,
        _OBJECTSELECTORDRAGSOURCETYPE srctype,
        char* bstrItemData,
        tagPOINT* ppt)
    {
        return -2147467263;
    }

    internal static unsafe int CObjectSelectorHost_BeginDrag2(
        CObjectSelectorHost* pThis,
        _OBJECTSELECTORDRAGSOURCETYPE srctype,
        uint dwObjectData,
        tagPOINT* ppt)
    {
        return -2147467263;
    }

    internal static unsafe int CObjectSelectorHost_BeginDragBulkEdit(
        CObjectSelectorHost* pThis,
        _OBJECTSELECTORDRAGSOURCETYPE srctype,
        char* bstrItemData,
        tagPOINT* ppt)
    {
        return -2147467263;
    }

    internal static unsafe int CObjectSelectorHost_BeginDragBulkEdit2(
        CObjectSelectorHost* pThis,
        _OBJECTSELECTORDRAGSOURCETYPE srctype,
        uint dwObjectData,
        tagPOINT* ppt)
    {
        return -2147467263;
    }

    /// <summary>
    /// Sets *lpbAllowed to 1 when the OST_BULK_EDIT bit is set in srctype, and to 0 otherwise;
    /// other flag bits do not matter. The method returns 0. lpbAllowed is written on every path, so
    /// the caller must pass a writable int.
    /// </summary>
    internal static unsafe int CObjectSelectorHost_EditObjectEnabledFromDragType(
        CObjectSelectorHost* pThis,
        _OBJECTSELECTORDRAGSOURCETYPE srctype,
        int* lpbAllowed)
    {
        int* lpbAllowedLocal = lpbAllowed;
        int returned;

        if ((srctype & _OBJECTSELECTORDRAGSOURCETYPE.OST_BULK_EDIT) == 0)
        {
            returned = 0;
        }
        else
        {
            returned = 1;
        }

        *lpbAllowedLocal = returned;
        return 0;
    }

    /// <summary>
    /// Returns the same failing HRESULT for any drop, without reading the item data or the point.
    /// </summary>
    internal static unsafe int CObjectSelectorHost_AcceptDrop(
        CObjectSelectorHost* pThis,
        _OBJECTSELECTORDRAGSOURCETYPE srctype,
        char* bstrItemData,
        char* bstrShortItemData,
        tagPOINT* ppt)
    {
        return -2147467263;
    }

    /// <summary>
    /// Writes the value 2 into the caller's drag-type enum through an int pointer, so the enum slot
    /// is treated as 4 bytes. Returns 0.
    /// </summary>
    internal static unsafe int CObjectSelectorHost_MapDragType(
        CObjectSelectorHost* pThis,
        _OBJECTSELECTORDRAGTYPE* drgtype)
    {
        *(int*)drgtype = 2;
        return 0;
    }

    /// <summary>
    /// Builds a native copy of the managed column schema. One CoTaskMemAlloc block holds
    /// columnCount entries of 264 bytes each: the name converted into the first 256 bytes, the
    /// mapped OLE DB type as an int at offset 256, and DataSize as an int at offset 260. On success
    /// the count and the pointer go to whichever out parameters are non-null. When lppColumns is
    /// non-null the caller owns the block and must release it with CoTaskMemFree; otherwise it is
    /// freed here.
    /// </summary>
    internal static unsafe int CRecordsetInformation_Com2Net_GetColumnInfo(
        CRecordsetInformation_Com2Net* _this,
        uint* pdwColumnCount,
        _COLUMNDESCRIPTOR** lppColumns)
    {
        _COLUMNDESCRIPTOR* columns;
        uint columnCount;
        _COLUMNDESCRIPTOR* currentColumn;
        int hr = 0;

        columns = null;
        try
        {
            // Each read of the schema goes through the handle slot in jRecordsetInfo. An empty
            // slot makes this line throw a NullReferenceException, which the catch below handles.
            columnCount = (uint)CRecordsetInformation_Com2Net_GetManagedReference(&_this->jRecordsetInfo)
                .ColumnSchema.Count;
            // The size is 264 bytes per column; for example, 3 columns request 792 bytes.
            columns = (_COLUMNDESCRIPTOR*)CoTaskMemAlloc(((uint)264 * columnCount));
            if (columns == null)
            {
                // On this path nothing is written to either out parameter.
                hr = -2147024882;    // E_OUTOFMEMORY
            }
            else
            {
                for (uint columnCounter = 0; columnCounter < columnCount; columnCounter++)
                {
                    ColumnDescriptor managedColumn
                        = CRecordsetInformation_Com2Net_GetManagedReference(&_this->jRecordsetInfo).ColumnSchema[(int)columnCounter];
                    // Entry n starts n * 264 bytes into the block; for the third column (n = 2)
                    // that is byte 528.
                    currentColumn = (_COLUMNDESCRIPTOR*)((byte*)columns + columnCounter * 264u);
                    cpp2clr_interop_convert_native_string_to_managed(
                        managedColumn.ColumnName,
                        256,
                        (sbyte*)currentColumn);
                    // The managed type is mapped using the dialect value stored on this wrapper in
                    // iDialect.
                    ColumnDataType managedDataType
                        = CRecordsetInformation_Com2Net_GetManagedReference(&_this->jRecordsetInfo)
                            .ColumnSchema[(int)columnCounter].DataType;
                    *(int*)((byte*)currentColumn + 256) = (int)GlobalColumnDataTypeToOleDbColumnDataType(
                        _this->iDialect, managedDataType);
                    ColumnDescriptor managedColumn_8 =
                        CRecordsetInformation_Com2Net_GetManagedReference(&_this->jRecordsetInfo)
                            .ColumnSchema[(int)columnCounter];
                    *(int*)((byte*)currentColumn + 260) = managedColumn_8.DataSize;
                }
            }
        }
        catch (NullReferenceException)
        {
            // A NullReferenceException leaves hr at 0. The caller then gets success with a count
            // of 0 and a null column pointer.
            columnCount = 0;
            columns = null;
        }

        // Only the allocation failure makes hr negative. In that case the block is released here,
        // although it was never allocated on that path.
        if (hr < 0)
        {
            if (columns != null)
            {
                CoTaskMemFree(columns);
            }
        }
        else
        {
            if (pdwColumnCount != null)
            {
                *(int*)pdwColumnCount = (int)columnCount;
            }
            if (lppColumns != null)
            {
                *(int*)lppColumns = (int)columns;
            }
            else
            {
                if (columns != null)
                {
                    CoTaskMemFree(columns);
                }
            }
        }

        return hr;
    }

    /// <summary>
    /// Reads the GCHandle value kept in the first 4 bytes of the root and returns its Target cast
    /// to IRecordsetInformation. The result is null when the slot was created but never set.
    /// Reading a slot that Free has zeroed makes GCHandle throw.
    /// </summary>
    [System.Security.SecuritySafeCritical]
    internal static unsafe RALVANO.Types.IRecordsetInformation CRecordsetInformation_Com2Net_GetManagedReference(RecordsetInformationRoot* A)
    {
        IntPtr ptr = new IntPtr(*(int*)A);
        System.Runtime.InteropServices.GCHandle handle = (System.Runtime.InteropServices.GCHandle)ptr;
        return (RALVANO.Types.IRecordsetInformation)handle.Target;
    }

    /// <summary>
    /// Changes the target of the existing handle rather than allocating a new one, so Create must
    /// have run on this root first. The previous target is dropped from the handle.
    /// </summary>
    [System.Diagnostics.DebuggerStepThrough]
    [System.Security.SecurityCritical]
    internal static unsafe RecordsetInformationRoot* CRecordsetInformation_Com2Net_SetManagedReference(RecordsetInformationRoot* A, RALVANO.Types.IRecordsetInformation lpValue)
    {
        IntPtr ptr = new IntPtr(*(int*)A);
        System.Runtime.InteropServices.GCHandle handle = (System.Runtime.InteropServices.GCHandle)ptr;

        handle.Target = lpValue;
        return A;
    }

    /// <summary>
    /// Releases the handle and writes 0 into the slot. The held object becomes collectable, and any
    /// later Get, Set or Free on this root fails until Create runs again.
    /// </summary>
    [System.Security.SecurityCritical]
    [System.Diagnostics.DebuggerStepThrough]
    internal static unsafe void CRecordsetInformation_Com2Net_FreeManagedReference(RecordsetInformationRoot* A)
    {
        IntPtr ptr = new IntPtr(*(int*)A);
        System.Runtime.InteropServices.GCHandle handle = (System.Runtime.InteropServices.GCHandle)ptr;
        handle.Free();
        *(int*)A = 0;
    }

    /// <summary>
    /// Allocates a GCHandle with no target and stores its value as a 32-bit int in the root's first
    /// 4 bytes. This call starts a slot's lifetime.
    /// </summary>
    [System.Security.SecuritySafeCritical]
    [System.Diagnostics.DebuggerStepThrough]
    internal static unsafe RecordsetInformationRoot* CRecordsetInformation_Com2Net_CreateManagedReference(RecordsetInformationRoot* A)
    {
        IntPtr ptr = (IntPtr)System.Runtime.InteropServices.GCHandle.Alloc(null);
        *(int*)A = (int)ptr.ToPointer();
        return A;
    }

    /// <summary>
    /// Reads exactly as the Get helper does: the current Target, without freeing the handle or
    /// clearing the slot.
    /// </summary>
    [System.Security.SecuritySafeCritical]
    internal static unsafe RALVANO.Types.IRecordsetInformation CRecordsetInformation_Com2Net_TakeManagedReference(RecordsetInformationRoot* A)
    {
        IntPtr ptr = new IntPtr(*(int*)A);
        System.Runtime.InteropServices.GCHandle handle = (System.Runtime.InteropServices.GCHandle)ptr;

        return (RALVANO.Types.IRecordsetInformation)handle.Target;
    }

    /// <summary>
    /// Chooses the advanced or standard recordset path once, when the recordset is attached. The
    /// int at byte 8236 becomes 0 for an IRecordsetAdv and 1 otherwise, and MoveFirst and MoveNext
    /// branch on the same field. The managed reference is stored first, then SetMode receives the
    /// flag. The base wrapper's SetRecordset runs only when SetMode returned a non-negative
    /// HRESULT; otherwise the SetMode result is returned.
    /// </summary>
    internal static unsafe int CRecordset_WrapCOM2NET_SetRecordset(
        CRecordset_WrapCOM2NET* _this,
        RALVANO.Types.IRecordset recordSet)
    {
        CRecordset_WrapCOM2NET* underlyingType;
        int setMode;

        if (recordSet is RALVANO.Types.IRecordsetAdv)
        {
            underlyingType = (CRecordset_WrapCOM2NET*)((int)_this + 8236);
            *(int*)underlyingType = 0;
        }
        else
        {
            underlyingType = (CRecordset_WrapCOM2NET*)((int)_this + 8236);
            *(int*)underlyingType = 1;
        }
        // The jRecordsetWrapper slot must already hold a created handle, because
        // SetManagedReference writes into it.
        CRecordset_WrapCOM2NET_SetManagedReference(&_this->jRecordsetWrapper, recordSet);
        setMode = CRecordset_WrapCOM2NET_SetMode(_this, *(int*)underlyingType);
        if (-1 < setMode)
        {
            setMode = RecordsetWrapperBase_SetRecordset((RecordsetWrapperBase*)_this, recordSet);
        }
        return setMode;
    }

    /// <summary>
    /// Dispatches on the flag written by SetRecordset: 0 goes to the Adv variant and any other
    /// value to the Std one. SetRecordset must have run first for the flag to be meaningful.
    /// </summary>
    internal static unsafe int CRecordset_WrapCOM2NET_MoveFirst(CRecordset_WrapCOM2NET* _this)
    {
        int moveFirst;

        if (*(int*)((int)_this + 8236) == 0)
        {
            moveFirst = CRecordset_WrapCOM2NET_MoveFirstAdv(_this);
        }
        else
        {
            moveFirst = CRecordset_WrapCOM2NET_MoveFirstStd(_this);
        }
        return moveFirst;
    }

    /// <summary>
    /// Reads the same field at byte 8236 as MoveFirst, so both moves take the same path for a given
    /// recordset.
    /// </summary>
    internal static unsafe int CRecordset_WrapCOM2NET_MoveNext(CRecordset_WrapCOM2NET* _this)
    {
        int moveNext;

        if (*(int*)((int)_this + 8236) == 0)
        {
            moveNext = CRecordset_WrapCOM2NET_MoveNextAdv(_this);
        }
        else
        {
            moveNext = CRecordset_WrapCOM2NET_MoveNextStd(_this);
        }
        return moveNext;
    }

    /// <summary>
    /// Calls MoveFirst on the managed recordset and converts the outcome to an HRESULT. Success
    /// gives 0, and an EndOfRecordsetException gives one fixed negative code. For any other
    /// exception, the message is stored in the error-info block at byte 4 of the wrapper, capped at
    /// 8192, and the HRESULT chosen by HandleCOMExceptionFromCLR is returned.
    /// </summary>
    internal static unsafe int CRecordset_WrapCOM2NET_MoveFirstAdv(CRecordset_WrapCOM2NET* _this)
    {
        CRecordset_WrapCOM2NET* pbstrDescription;

        int result = 0;
        try
        {
            CRecordset_WrapCOM2NET_GetManagedReference(&_this->jRecordsetWrapper).MoveFirst();
        }
        catch (EndOfRecordsetException)
        {
            // The EndOfRecordsetException handler must stay before the general Exception handler,
            // which C# enforces, so end-of-data is not reported as a general error.
            result = -2147218157;
        }
        catch (Exception clrExcep)
        {
            // The wrapper's error-info part starts 4 bytes into the object. The same pointer is
            // passed both as the CCLRWrapperImpl and as the description buffer.
            pbstrDescription = (CRecordset_WrapCOM2NET*)((int)_this + 4);
            CCLRWrapperImpl_StoreErrorInfo((CCLRWrapperImpl*)pbstrDescription, clrExcep.Message, 8192, (sbyte*)pbstrDescription);
            result = CCLRWrapperImpl_HandleCOMExceptionFromCLR((CCLRWrapperImpl*)pbstrDescription, clrExcep);
        }

        return result;
    }

    /// <summary>
    /// Returns the managed RowCount through pVal. A null pVal gives E_INVALIDARG before the managed
    /// object is touched. Exceptions are converted as in MoveFirstAdv, with the message stored in
    /// the block at byte 4.
    /// </summary>
    internal static unsafe int CRecordset_WrapCOM2NET_get_RecordCount(
        CRecordset_WrapCOM2NET* _this,
        int* pVal)
    {
        CRecordset_WrapCOM2NET* pbstrDescription;
        int result = 0;
        if (null == pVal)
        {
            result = -2147024809;    // E_INVALIDARG
        }
        else
        {
            try
            {
                *pVal = CRecordset_WrapCOM2NET_GetManagedReference(&_this->jRecordsetWrapper).RowCount;
            }
            catch (Exception clrExcep)
            {
                pbstrDescription = (CRecordset_WrapCOM2NET*)((int)_this + 4);
                CCLRWrapperImpl_StoreErrorInfo((CCLRWrapperImpl*)pbstrDescription, clrExcep.Message, 8192, (sbyte*)pbstrDescription);
                result = CCLRWrapperImpl_HandleCOMExceptionFromCLR((CCLRWrapperImpl*)pbstrDescription, clrExcep);
            }
        }

        return result;
    }

    /// <summary>
    /// Uses the same handle-slot pattern as the recordset-information helpers, here for the
    /// IRecordset held in jRecordsetWrapper that the move and count methods read.
    /// </summary>
    [System.Security.SecuritySafeCritical]
    internal static unsafe RALVANO.Types.IRecordset CRecordset_WrapCOM2NET_GetManagedReference(RecordsetRoot* A)
    {
        IntPtr ptr = new IntPtr(*(int*)A);
        System.Runtime.InteropServices.GCHandle handle = (System.Runtime.InteropServices.GCHandle)ptr;

        return (RALVANO.Types.IRecordset)handle.Target;
    }

    /// <summary>
    /// After this call, Get on the same root returns lpValue.
    /// </summary>
    [System.Security.SecurityCritical]
    [System.Diagnostics.DebuggerStepThrough]
    internal static unsafe RecordsetRoot* CRecordset_WrapCOM2NET_SetManagedReference(RecordsetRoot* A, RALVANO.Types.IRecordset lpValue)
    {
        IntPtr ptr = new IntPtr(*(int*)A);
        System.Runtime.InteropServices.GCHandle handle = (System.Runtime.InteropServices.GCHandle)ptr;

        handle.Target = lpValue;
        return A;
    }

    /// <summary>
    /// After this call the slot is 0, so SetRecordset and the move methods fail until Create runs
    /// again.
    /// </summary>
    [System.Diagnostics.DebuggerStepThrough]
    [System.Security.SecurityCritical]
    internal static unsafe void CRecordset_WrapCOM2NET_FreeManagedReference(RecordsetRoot* A)
    {
        IntPtr ptr = new IntPtr(*(int*)A);
        System.Runtime.InteropServices.GCHandle handle = (System.Runtime.InteropServices.GCHandle)ptr;

        handle.Free();
        *(int*)A = 0;
    }

    /// <summary>
    /// The handle starts empty, so Get returns null until SetRecordset stores a recordset.
    /// </summary>
    [System.Security.SecuritySafeCritical]
    [System.Diagnostics.DebuggerStepThrough]
    internal static unsafe RecordsetRoot* CRecordset_WrapCOM2NET_CreateManagedReference(RecordsetRoot* A)
    {
        IntPtr ptr = (IntPtr)System.Runtime.InteropServices.GCHandle.Alloc(null);
        *(int*)A = (int)ptr.ToPointer();
        return A;
    }

    /// <summary>
    /// Returns the failing HRESULT and leaves *pbstrDefaultProperty unwritten.
    /// </summary>
    internal static unsafe int RecordsetWrapperBase_GetDefaultProperty(
        RecordsetWrapperBase* _this,
        char** pbstrDefaultProperty)
    {
        return -2147467263;
    }

    /// <summary>
    /// Adds one to the reference count held at byte 8216 and returns the new value; for example, a
    /// count of 1 becomes 2 and 2 is returned.
    /// </summary>
    internal static unsafe uint ComObjectRecordsetWrap_AddRef(ATL.ComObjectRecordsetWrap* _this)
    {
        *(int*)((int)_this + 8216) = *(int*)((int)_this + 8216) + 1;
        return (uint)(*(int*)((int)_this + 8216));
    }

    /// <summary>
    /// Passes registry resource 102 and the register flag to UpdateRegistryFromResource on
    /// atlModule, and returns its HRESULT unchanged.
    /// </summary>
    internal static unsafe int CRegTool_UpdateRegistry(int bRegister)
    {
        return UpdateRegistryFromResource(atlModule, 102u, bRegister, null);
    }

    /// <summary>
    /// A null pv means there is no outer object, so a plain instance is created. Otherwise pv is
    /// handed on as the outer object for an aggregated instance. Either way, the helper's HRESULT
    /// is returned.
    /// </summary>
    internal static unsafe int CRegTool_CreateInstance(void* pv, _GUID* riid, void** ppv)
    {
        int hr;

        if (pv == null)
        {
            hr = CRegTool_CreateNonAggregatedInstance(null, riid, ppv);
        }
        else
        {
            hr = CRegTool_CreateAggregatedInstance(pv, riid, ppv);
        }
        return hr;
    }

    /// <summary>
    /// The class factory keeps its reference count at byte 4 and returns the incremented value.
    /// </summary>
    internal static unsafe uint ComClassFactory_AddRef(ATL.ComClassFactory* _this)
    {
        *(int*)((int)_this + 4) = *(int*)((int)_this + 4) + 1;
        return (uint)(*(int*)((int)_this + 4));
    }

    /// <summary>
    /// Returns null, so callers get no description string.
    /// </summary>
    internal static unsafe sbyte* CRegTool_GetObjectDescription()
    {
        return null;
    }

    internal static unsafe void CRegTool_FinalRelease(CRegTool* _this)
    {
    }

    /// <summary>
    /// Increments the count at byte 4 of the registration-tool object and returns the new count.
    /// </summary>
    internal static unsafe uint ComObjectRegTool_AddRef(ATL.ComObjectRegTool* _this)
    {
        *(int*)((int)_this + 4) = *(int*)((int)_this + 4) + 1;
        return (uint)(*(int*)((int)_this + 4));
    }

    internal static unsafe void ComObjectRegToolBase_FinalRelease(ATL.ComObjectRegToolBase* _this)
    {
    }

    /// <summary>
    /// Joins the messages of the exception and each inner exception with " -&gt; ", outermost
    /// first. For example, "Load failed" wrapping "File missing" gives "Load failed -&gt; File
    /// missing". While the text built so far is empty, the next message is appended without an
    /// arrow, so an empty outer message lets the first non-empty inner message lead. A null ex
    /// gives an empty string.
    /// </summary>
    internal static unsafe string CRegTool_FormatExceptionMessage(CRegTool* _this, Exception ex)
    {
        Exception currentException;
        StringBuilder message = new StringBuilder();

        currentException = ex;
        while (currentException != null)
        {
            if (message.Length == 0)
            {
                message.Append(currentException.Message);
            }
            else
            {
                message.AppendFormat(" -> {0}", currentException.Message);
            }
            currentException = currentException.InnerException;
        }
        return message.ToString();
    }

    /// <summary>
    /// Reads the exception's HResult property by reflection, with non-public instance members
    /// included, and returns it as an int. Any failure, such as a null lastException or a property
    /// that cannot be read or cast, gives E_FAIL.
    /// </summary>
    internal static unsafe int CRegTool_GetHResult(CRegTool* _this, Exception lastException)
    {
        int hr = -2147467259;    // E_FAIL

        try
        {
            hr = (int)lastException.GetType().InvokeMember(
                "HResult",
                System.Reflection.BindingFlags.Instance
                    | System.Reflection.BindingFlags.Public
                    | System.Reflection.BindingFlags.NonPublic
                    | System.Reflection.BindingFlags.GetProperty,
                null,
                lastException,
                null);
        }
        catch (Exception)
        {
            hr = -2147467259;    // E_FAIL
        }
        return hr;
    }

    /// <summary>
    /// Forwards a status update to the managed step reporter whose handle slot is at byte 9524,
    /// passing status value 1 each time.
    /// </summary>
    internal static unsafe void CMS8General_UpdateStepStatus(CRuntimeWrap* _this)
    {
        StepReporter_GetManagedReference((StepReporterRoot*)((int)_this + 9524))
            .UpdateStepStatus((StepStatus)1);
    }

    /// <summary>
    /// Replaces and initialises the managed helpers of the runtime wrapper in a fixed order:
    /// namespace resolver, action log, optional memory runtime, and then the runtime callback's
    /// PostInitialise with both managed objects. Each step runs only when the previous HRESULT is
    /// non-negative, and the first failure is returned. Exceptions from the Init calls are not
    /// caught here. Only a PostInitialise exception becomes an HRESULT, with its message stored in
    /// the block at byte 32.
    /// </summary>
    internal static unsafe int CMS8General_InitResolvers(CRuntimeWrap* _this)
    {
        int result;
        System.IDisposable memoryRuntimeDisposable;
        NamespaceResolverRoot* namespaceResolverRoot = (NamespaceResolverRoot*)((int)_this + 9552);
        MemoryRuntimeRoot* memoryRuntimeRoot = (MemoryRuntimeRoot*)((int)_this + 9548);

        // Disposes whatever resolver the slot still holds from an earlier call before a fresh
        // CNSResolver_WrapNet2COM is installed in the same handle.
        System.IDisposable namespaceResolverDisposable = NamespaceResolver_TakeManagedReference(namespaceResolverRoot);
        if (namespaceResolverDisposable != null)
        {
            namespaceResolverDisposable.Dispose();
        }
        NamespaceResolver_SetManagedReference(namespaceResolverRoot, new CNSResolver_WrapNet2COM());
        IMMRuntime* iMMRuntime;
        INamespaceResolver* iNSresolver;
        // The native logger pointer at byte 8232 and resolver pointer at byte 8240 are passed to
        // Init, together with the address of the entry id at byte 8516.
        IActionLog* iLogger = *(IActionLog**)((int)_this + 8232);
        iNSresolver = *(INamespaceResolver**)((int)_this + 8240);
        result = NamespaceResolver_GetManagedReference(namespaceResolverRoot)
            .Init(iNSresolver, (IWENTRYID*)((int)_this + 8516), iLogger);
        if (-1 < result)
        {
            result = CMS8General_SetActionLog(_this);
            if (-1 < result)
            {
                // The memory runtime is set up only when the native pointer at byte 9140 is
                // non-null. Otherwise its slot keeps what it held, which is null if never set, and
                // that value goes to PostInitialise.
                if (*(int*)((int)_this + 9140) != 0)
                {
                    memoryRuntimeDisposable = MemoryRuntime_TakeManagedReference(memoryRuntimeRoot);
                    if (memoryRuntimeDisposable != null)
                    {
                        memoryRuntimeDisposable.Dispose();
                    }
                    MemoryRuntime_SetManagedReference(memoryRuntimeRoot, new CMMRuntime_WrapNet2Com());
                    iMMRuntime = *(IMMRuntime**)((int)_this + 9140);
                    result = MemoryRuntime_GetManagedReference(memoryRuntimeRoot).Init(iMMRuntime);
                    // On failure the method returns at once and PostInitialise is skipped.
                    if (result < 0)
                    {
                        return result;
                    }
                }
                try
                {
                    // Take reads the handles without clearing them, so the wrapper keeps its
                    // references to both objects after the call.
                    RuntimeCallback_GetManagedReference((RuntimeCallbackRoot*)((int)_this + 9520)).PostInitialise(
                        (RALVANO.Types.INamespaceResolver)NamespaceResolver_TakeManagedReference(namespaceResolverRoot),
                        (RALVANO.Types.IToolMemoryRuntime)MemoryRuntime_TakeManagedReference(memoryRuntimeRoot));
                }
                catch (Exception clrExcep)
                {
                    CCLRWrapperImpl* pbstrDescription = (CCLRWrapperImpl*)((int)_this + 32);
                    CCLRWrapperImpl_StoreErrorInfo(pbstrDescription, clrExcep.Message, 8192, (sbyte*)pbstrDescription);
                    result = CCLRWrapperImpl_HandleCOMExceptionFromCLR(pbstrDescription, clrExcep);
                }
            }
        }
        return result;
    }

    /// <summary>
    /// Returns 0 when the runtime callback implements IResolveDynamicProperty and reports propName
    /// as supported. It returns one negative code when the property is reported unsupported, and a
    /// different negative code when the callback lacks that interface or its slot is empty.
    /// </summary>
    internal static unsafe int CMS8General_CheckSupportedProperty(
        CRuntimeWrap* _this,
        string propName)
    {
        int result = 0;
        RALVANO.Types.IResolveDynamicProperty iResolveDynProperty
            = RuntimeCallback_TakeManagedReference((RuntimeCallbackRoot*)((int)_this + 9520)) as RALVANO.Types.IResolveDynamicProperty;
        if (iResolveDynProperty != null)
        {
            if (!iResolveDynProperty.IsPropertySupported(propName))
            {
                result = -2147319765;
            }
        }
        else
        {
            result = -2147467263;
        }
        return result;
    }

    /// <summary>
    /// Installs a fresh LazyConnectionManager only when the runtime callback implements
    /// ISharedDatabaseConnections; otherwise it returns 0 and does nothing. The manager is
    /// initialised with the native store pointer at byte 8224 and the entry id at byte 8564, then
    /// handed to the callback. Any exception becomes an HRESULT via Marshal.GetHRForException.
    /// </summary>
    internal static unsafe int CMS8General_InitConnectionManager(CRuntimeWrap* _this)
    {
        int result;
        RALVANO.Types.ISharedDatabaseConnections sharedDB;

        result = 0;
        sharedDB = RuntimeCallback_TakeManagedReference((RuntimeCallbackRoot*)((int)_this + 9520)) as RALVANO.Types.ISharedDatabaseConnections;
        if (sharedDB != null)
        {
            try
            {
                ConnectionManagerRoot* connectionManagerRoot = (ConnectionManagerRoot*)((int)_this + 9564);
                ConnectionManager_SetManagedReference(connectionManagerRoot, new LazyConnectionManager());
                IStoreMain* iStoreMain = *(IStoreMain**)((int)_this + 8224);
                // The entry id is dereferenced, so InitConnectionManager receives a copy of the
                // struct rather than its address, unlike the namespace resolver Init.
                ConnectionManager_GetManagedReference(connectionManagerRoot)
                    .InitConnectionManager(iStoreMain, *(IWENTRYID*)((int)_this + 8564));

                sharedDB.SetConnectionsManager(
                    (RALVANO.Types.IDatabaseConnectionsManager)ConnectionManager_TakeManagedReference(connectionManagerRoot));
            }
            catch (Exception ex)
            {
                result = System.Runtime.InteropServices.Marshal.GetHRForException(ex);
            }
        }
        return result;
    }

    /// <summary>
    /// Returns the interface pointer stored in the slot, typed as the no-AddRef view, without
    /// calling AddRef.
    /// </summary>
    internal static unsafe ATL.RuntimeCallbackNoAddRef* RuntimeCallbackPtr_Arrow(ATL.RuntimeCallbackPtr* A)
    {
        return *(ATL.RuntimeCallbackNoAddRef**)A;
    }

    /// <summary>
    /// Returns the slot's own address so a callee can write an interface pointer straight into it.
    /// </summary>
    internal static unsafe IAPRuntimeCallback3** RuntimeCallbackPtr_AddressOf(ATL.RuntimeCallbackPtr* A)
    {
        return (IAPRuntimeCallback3**)A;
    }

    /// <summary>
    /// Starts the smart-pointer slot as null, so Arrow and AddressOf see an empty slot until a
    /// pointer is written.
    /// </summary>
    internal static unsafe ATL.RuntimeCallbackPtrBase* RuntimeCallbackPtrBase_Construct(ATL.RuntimeCallbackPtrBase* A)
    {
        *(int*)A = 0;
        return A;
    }

    /// <summary>
    /// Hands the stored pointer to the caller and clears the slot without calling Release, so the
    /// reference the slot held passes to the caller.
    /// </summary>
    internal static unsafe IScriptSiteContext* ScriptSiteContextPtr_Detach(ATL.ScriptSiteContextPtr* A)
    {
        IScriptSiteContext* detached;

        detached = *(IScriptSiteContext**)A;
        *(int*)A = 0;
        return detached;
    }

    /// <summary>
    /// Reads the stored script-site context pointer without AddRef.
    /// </summary>
    internal static unsafe ATL.ScriptSiteContextNoAddRef* ScriptSiteContextPtr_Arrow(ATL.ScriptSiteContextPtr* A)
    {
        return *(ATL.ScriptSiteContextNoAddRef**)A;
    }

    /// <summary>
    /// Exposes the slot's address for out-parameter calls; anything already in the slot is
    /// overwritten by such a call.
    /// </summary>
    internal static unsafe IScriptSiteContext** ScriptSiteContextPtr_AddressOf(ATL.ScriptSiteContextPtr* A)
    {
        return (IScriptSiteContext**)A;
    }

    /// <summary>
    /// Returns the stored pointer but, unlike Detach, leaves it in the slot.
    /// </summary>
    internal static unsafe IScriptSiteContext* ScriptSiteContextPtr_Get(ATL.ScriptSiteContextPtr* A)
    {
        return *(IScriptSiteContext**)A;
    }

    /// <summary>
    /// Zeroes the script-site slot at construction.
    /// </summary>
    internal static unsafe ATL.ScriptSiteContextPtrBase* ScriptSiteContextPtrBase_Construct(ATL.ScriptSiteContextPtrBase* A)
    {
        *(int*)A = 0;
        return A;
    }

    /// <summary>
    /// Reads the stored script-parse pointer without AddRef.
    /// </summary>
    internal static unsafe ATL.ActiveScriptParseNoAddRef* ActiveScriptParsePtr_Arrow(ATL.ActiveScriptParsePtr* A)
    {
        return *(ATL.ActiveScriptParseNoAddRef**)A;
    }

    /// <summary>
    /// Gives the address of the script-parse slot so a callee can fill it.
    /// </summary>
    internal static unsafe IActiveScriptParse32** ActiveScriptParsePtr_AddressOf(ATL.ActiveScriptParsePtr* A)
    {
        return (IActiveScriptParse32**)A;
    }

    /// <summary>
    /// Zeroes the script-parse slot at construction.
    /// </summary>
    internal static unsafe ATL.ActiveScriptParsePtrBase* ActiveScriptParsePtrBase_Construct(ATL.ActiveScriptParsePtrBase* A)
    {
        *(int*)A = 0;
        return A;
    }

    /// <summary>
    /// The script site keeps its reference count at byte 8212; this returns the incremented value.
    /// </summary>
    internal static unsafe uint ComObjectScriptSite_AddRef(ATL.ComObjectScriptSite* _this)
    {
        *(int*)((int)_this + 8212) = *(int*)((int)_this + 8212) + 1;
        return (uint)(*(int*)((int)_this + 8212));
    }

    /// <summary>
    /// The script host keeps its count at byte 8216, the same offset as the recordset wrapper
    /// object.
    /// </summary>
    internal static unsafe uint ComObjectScriptHost_AddRef(ATL.ComObjectScriptHost* _this)
    {
        *(int*)((int)_this + 8216) = *(int*)((int)_this + 8216) + 1;
        return (uint)(*(int*)((int)_this + 8216));
    }

    /// <summary>
    /// Handle-slot helpers for the task impersonation controller follow the same Create, Set, Get
    /// and Free order as the other families.
    /// </summary>
    [System.Security.SecuritySafeCritical]
    internal static unsafe RALVANO.Types.ITaskImpersonationController TaskImpersonationController_GetManagedReference(TaskImpersonationControllerRoot* A)
    {
        IntPtr ptr = new IntPtr(*(int*)A);
        System.Runtime.InteropServices.GCHandle handle = (System.Runtime.InteropServices.GCHandle)ptr;
        return (RALVANO.Types.ITaskImpersonationController)handle.Target;
    }

    /// <summary>
    /// Writes lpValue into the existing handle; Create must have run on this root.
    /// </summary>
    [System.Security.SecurityCritical]
    [System.Diagnostics.DebuggerStepThrough]
    internal static unsafe TaskImpersonationControllerRoot* TaskImpersonationController_SetManagedReference(
        TaskImpersonationControllerRoot* A,
        RALVANO.Types.ITaskImpersonationController lpValue)
    {
        IntPtr ptr = new IntPtr(*(int*)A);
        System.Runtime.InteropServices.GCHandle handle = (System.Runtime.InteropServices.GCHandle)ptr;

        handle.Target = lpValue;
        return A;
    }

    /// <summary>
    /// Frees the handle and zeroes the slot; later reads fail until Create runs again.
    /// </summary>
    [System.Diagnostics.DebuggerStepThrough]
    [System.Security.SecurityCritical]
    internal static unsafe void TaskImpersonationController_FreeManagedReference(TaskImpersonationControllerRoot* A)
    {
        IntPtr ptr = new IntPtr(*(int*)A);
        System.Runtime.InteropServices.GCHandle handle = (System.Runtime.InteropServices.GCHandle)ptr;
        
        handle.Free();
        *(int*)A = 0;
    }

    /// <summary>
    /// Allocates an empty handle, so Get returns null until Set is called.
    /// </summary>
    [System.Security.SecuritySafeCritical]
    [System.Diagnostics.DebuggerStepThrough]
    internal static unsafe TaskImpersonationControllerRoot* TaskImpersonationController_CreateManagedReference(TaskImpersonationControllerRoot* A)
    {
        IntPtr ptr = (IntPtr)System.Runtime.InteropServices.GCHandle.Alloc(null);
        *(int*)A = (int)ptr.ToPointer();
        return A;
    }

    /// <summary>
    /// Reads the LazyConnectionManager that InitConnectionManager stores, and throws on the cast if
    /// the handle holds another type.
    /// </summary>
    [System.Security.SecuritySafeCritical]
    internal static unsafe LazyConnectionManager ConnectionManager_GetManagedReference(ConnectionManagerRoot* A)
    {
        IntPtr ptr = new IntPtr(*(int*)A);
        System.Runtime.InteropServices.GCHandle handle = (System.Runtime.InteropServices.GCHandle)ptr;
        return (LazyConnectionManager)handle.Target;
    }

    /// <summary>
    /// Same read as Get. InitConnectionManager uses it to pass the manager to the callback while
    /// the slot keeps its handle.
    /// </summary>
    [System.Security.SecuritySafeCritical]
    internal static unsafe LazyConnectionManager ConnectionManager_TakeManagedReference(ConnectionManagerRoot* A)
    {
        IntPtr ptr = new IntPtr(*(int*)A);
        System.Runtime.InteropServices.GCHandle handle = (System.Runtime.InteropServices.GCHandle)ptr;
        return (LazyConnectionManager)handle.Target;
    }

    /// <summary>
    /// Called by InitConnectionManager to put a fresh manager into the handle at byte 9564.
    /// </summary>
    [System.Security.SecurityCritical]
    [System.Diagnostics.DebuggerStepThrough]
    internal static unsafe ConnectionManagerRoot* ConnectionManager_SetManagedReference(ConnectionManagerRoot* A, LazyConnectionManager lpValue)
    {
        IntPtr ptr = new IntPtr(*(int*)A);
        System.Runtime.InteropServices.GCHandle handle = (System.Runtime.InteropServices.GCHandle)ptr;
        handle.Target = lpValue;
        return A;
    }

    /// <summary>
    /// Frees the connection-manager handle and zeroes its slot.
    /// </summary>
    [System.Diagnostics.DebuggerStepThrough]
    [System.Security.SecurityCritical]
    internal static unsafe void ConnectionManager_FreeManagedReference(ConnectionManagerRoot* A)
    {
        IntPtr ptr = new IntPtr(*(int*)A);
        System.Runtime.InteropServices.GCHandle handle = (System.Runtime.InteropServices.GCHandle)ptr;
        handle.Free();
        *(int*)A = 0;
    }

    /// <summary>
    /// Must run on the slot at byte 9564 before InitConnectionManager, which writes into the
    /// existing handle.
    /// </summary>
    [System.Security.SecuritySafeCritical]
    [System.Diagnostics.DebuggerStepThrough]
    internal static unsafe ConnectionManagerRoot* ConnectionManager_CreateManagedReference(ConnectionManagerRoot* A)
    {
        IntPtr ptr = (IntPtr)System.Runtime.InteropServices.GCHandle.Alloc(null);
        *(int*)A = (int)ptr.ToPointer();
        return A;
    }

    /// <summary>
    /// Returns the object-keyed dictionary of WrapperCacheObject values held by the cache handle;
    /// it is null until Set stores one.
    /// </summary>
    [System.Security.SecuritySafeCritical]
    internal static unsafe System.Collections.Generic.Dictionary<object, WrapperCacheObject>
        WrapperCache_GetManagedReference(WrapperCacheRoot* A)
    {
        IntPtr ptr = new IntPtr(*(int*)A);
        System.Runtime.InteropServices.GCHandle handle = (System.Runtime.InteropServices.GCHandle)ptr;
        return (System.Collections.Generic.Dictionary<object, WrapperCacheObject>)handle.Target;
    }

    /// <summary>
    /// Same read as Get, with no change to the handle.
    /// </summary>
    [System.Security.SecuritySafeCritical]
    internal static unsafe System.Collections.Generic.Dictionary<object, WrapperCacheObject>
        WrapperCache_TakeManagedReference(WrapperCacheRoot* A)
    {
        IntPtr ptr = new IntPtr(*(int*)A);
        System.Runtime.InteropServices.GCHandle handle = (System.Runtime.InteropServices.GCHandle)ptr;
        return (System.Collections.Generic.Dictionary<object, WrapperCacheObject>)handle.Target;
    }

    /// <summary>
    /// Puts the dictionary into the existing handle; the root must have been created first.
    /// </summary>
    [System.Security.SecurityCritical]
    [System.Diagnostics.DebuggerStepThrough]
    internal static unsafe WrapperCacheRoot* WrapperCache_SetManagedReference(
        WrapperCacheRoot* A,
        System.Collections.Generic.Dictionary<object, WrapperCacheObject> lpValue)
    {
        IntPtr ptr = new IntPtr(*(int*)A);
        System.Runtime.InteropServices.GCHandle handle = (System.Runtime.InteropServices.GCHandle)ptr;
        handle.Target = lpValue;
        return A;
    }

    /// <summary>
    /// Frees the cache handle and zeroes its slot.
    /// </summary>
    [System.Security.SecurityCritical]
    [System.Diagnostics.DebuggerStepThrough]
    internal static unsafe void WrapperCache_FreeManagedReference(WrapperCacheRoot* A)
    {
        IntPtr ptr = new IntPtr(*(int*)A);
        System.Runtime.InteropServices.GCHandle handle = (System.Runtime.InteropServices.GCHandle)ptr;
        
        handle.Free();
        *(int*)A = 0;
    }

    /// <summary>
    /// Allocates an empty handle for the wrapper cache.
    /// </summary>
    [System.Diagnostics.DebuggerStepThrough]
    [System.Security.SecuritySafeCritical]
    internal static unsafe WrapperCacheRoot* WrapperCache_CreateManagedReference(WrapperCacheRoot* A)
    {
        IntPtr ptr = (IntPtr)System.Runtime.InteropServices.GCHandle.Alloc(null);
        *(int*)A = (int)ptr.ToPointer();
        return A;
    }

    /// <summary>
    /// Returns the List of objects held by the list handle, or null if none was set.
    /// </summary>
    [System.Security.SecuritySafeCritical]
    internal static unsafe System.Collections.Generic.List<object>
        ObjectList_GetManagedReference(ObjectListRoot* A)
    {
        IntPtr ptr = new IntPtr(*(int*)A);
        System.Runtime.InteropServices.GCHandle handle = (System.Runtime.InteropServices.GCHandle)ptr;
        return (System.Collections.Generic.List<object>)handle.Target;
    }

    /// <summary>
    /// Same read as Get; the handle stays allocated.
    /// </summary>
    [System.Security.SecuritySafeCritical]
    internal static unsafe System.Collections.Generic.List<object>
        ObjectList_TakeManagedReference(ObjectListRoot* A)
    {
        IntPtr ptr = new IntPtr(*(int*)A);
        System.Runtime.InteropServices.GCHandle handle = (System.Runtime.InteropServices.GCHandle)ptr;
        return (System.Collections.Generic.List<object>)handle.Target;
    }

    /// <summary>
    /// Puts the list into the existing handle; Create must have run first.
    /// </summary>
    [System.Diagnostics.DebuggerStepThrough]
    [System.Security.SecurityCritical]
    internal static unsafe ObjectListRoot* ObjectList_SetManagedReference(
        ObjectListRoot* A,
        System.Collections.Generic.List<object> lpValue)
    {
        IntPtr ptr = new IntPtr(*(int*)A);
        System.Runtime.InteropServices.GCHandle handle = (System.Runtime.InteropServices.GCHandle)ptr;
        handle.Target = lpValue;
        return A;
    }

    /// <summary>
    /// Frees the list handle and zeroes its slot.
    /// </summary>
    [System.Diagnostics.DebuggerStepThrough]
    [System.Security.SecurityCritical]
    internal static unsafe void ObjectList_FreeManagedReference(ObjectListRoot* A)
    {
        IntPtr ptr = new IntPtr(*(int*)A);
        System.Runtime.InteropServices.GCHandle handle = (System.Runtime.InteropServices.GCHandle)ptr;
        handle.Free();
        *(int*)A = 0;
    }

    /// <summary>
    /// Allocates an empty handle for the object list.
    /// </summary>
    [System.Security.SecuritySafeCritical]
    [System.Diagnostics.DebuggerStepThrough]
    internal static unsafe ObjectListRoot* ObjectList_CreateManagedReference(ObjectListRoot* A)
    {
        IntPtr ptr = (IntPtr)System.Runtime.InteropServices.GCHandle.Alloc(null);
        *(int*)A = (int)ptr.ToPointer();
        return A;
    }

    /// <summary>
    /// Returns the resolver that InitResolvers installs in the slot at byte 9552 of the runtime
    /// wrapper.
    /// </summary>
    [System.Security.SecuritySafeCritical]
    internal static unsafe CNSResolver_WrapNet2COM NamespaceResolver_GetManagedReference(NamespaceResolverRoot* A)
    {
        IntPtr ptr = new IntPtr(*(int*)A);
        System.Runtime.InteropServices.GCHandle handle = (System.Runtime.InteropServices.GCHandle)ptr;
        return (CNSResolver_WrapNet2COM)handle.Target;
    }

    /// <summary>
    /// InitResolvers uses this read both to dispose an old resolver and to pass the current one to
    /// PostInitialise; the handle itself is left intact.
    /// </summary>
    [System.Security.SecuritySafeCritical]
    internal static unsafe CNSResolver_WrapNet2COM NamespaceResolver_TakeManagedReference(NamespaceResolverRoot* A)
    {
        IntPtr ptr = new IntPtr(*(int*)A);
        System.Runtime.InteropServices.GCHandle handle = (System.Runtime.InteropServices.GCHandle)ptr;
        return (CNSResolver_WrapNet2COM)handle.Target;
    }

    /// <summary>
    /// Puts the resolver into the existing handle without disposing the previous target.
    /// </summary>
    [System.Security.SecurityCritical]
    [System.Diagnostics.DebuggerStepThrough]
    internal static unsafe NamespaceResolverRoot* NamespaceResolver_SetManagedReference(
        NamespaceResolverRoot* A,
        CNSResolver_WrapNet2COM lpValue)
    {
        IntPtr ptr = new IntPtr(*(int*)A);
        System.Runtime.InteropServices.GCHandle handle = (System.Runtime.InteropServices.GCHandle)ptr;
        handle.Target = lpValue;
        return A;
    }

    /// <summary>
    /// Frees the resolver handle and zeroes its slot.
    /// </summary>
    [System.Security.SecurityCritical]
    [System.Diagnostics.DebuggerStepThrough]
    internal static unsafe void NamespaceResolver_FreeManagedReference(NamespaceResolverRoot* A)
    {
        IntPtr ptr = new IntPtr(*(int*)A);
        System.Runtime.InteropServices.GCHandle handle = (System.Runtime.InteropServices.GCHandle)ptr;
        handle.Free();
        *(int*)A = 0;
    }

    /// <summary>
    /// Allocates an empty resolver handle, so the first InitResolvers finds nothing to dispose.
    /// </summary>
    [System.Diagnostics.DebuggerStepThrough]
    [System.Security.SecuritySafeCritical]
    internal static unsafe NamespaceResolverRoot* NamespaceResolver_CreateManagedReference(NamespaceResolverRoot* A)
    {
        IntPtr ptr = (IntPtr)System.Runtime.InteropServices.GCHandle.Alloc(null);
        *(int*)A = (int)ptr.ToPointer();
        return A;
    }

    /// <summary>
    /// Returns the memory runtime wrapper held in the slot at byte 9548.
    /// </summary>
    [System.Security.SecuritySafeCritical]
    internal static unsafe CMMRuntime_WrapNet2Com MemoryRuntime_GetManagedReference(MemoryRuntimeRoot* A)
    {
        IntPtr ptr = new IntPtr(*(int*)A);
        System.Runtime.InteropServices.GCHandle handle = (System.Runtime.InteropServices.GCHandle)ptr;
        return (CMMRuntime_WrapNet2Com)handle.Target;
    }

    /// <summary>
    /// Same read as Get; the result may be null when no memory runtime was ever installed.
    /// </summary>
    [System.Security.SecuritySafeCritical]
    internal static unsafe CMMRuntime_WrapNet2Com MemoryRuntime_TakeManagedReference(MemoryRuntimeRoot* A)
    {
        IntPtr ptr = new IntPtr(*(int*)A);
        System.Runtime.InteropServices.GCHandle handle = (System.Runtime.InteropServices.GCHandle)ptr;
        return (CMMRuntime_WrapNet2Com)handle.Target;
    }

    /// <summary>
    /// Puts the memory runtime into the existing handle; InitResolvers calls this only when a
    /// native runtime pointer exists.
    /// </summary>
    [System.Diagnostics.DebuggerStepThrough]
    [System.Security.SecurityCritical]
    internal static unsafe MemoryRuntimeRoot* MemoryRuntime_SetManagedReference(
        MemoryRuntimeRoot* A,
        CMMRuntime_WrapNet2Com lpValue)
    {
        IntPtr ptr = new IntPtr(*(int*)A);
        System.Runtime.InteropServices.GCHandle handle = (System.Runtime.InteropServices.GCHandle)ptr;
        handle.Target = lpValue;
        return A;
    }

    /// <summary>
    /// Frees the memory runtime handle and zeroes its slot.
    /// </summary>
    [System.Security.SecurityCritical]
    [System.Diagnostics.DebuggerStepThrough]
    internal static unsafe void MemoryRuntime_FreeManagedReference(MemoryRuntimeRoot* A)
    {
        IntPtr ptr = new IntPtr(*(int*)A);
        System.Runtime.InteropServices.GCHandle handle = (System.Runtime.InteropServices.GCHandle)ptr;
        handle.Free();
        *(int*)A = 0;
    }

    /// <summary>
    /// Allocates an empty handle for the memory runtime.
    /// </summary>
    [System.Security.SecuritySafeCritical]
    [System.Diagnostics.DebuggerStepThrough]
    internal static unsafe MemoryRuntimeRoot* MemoryRuntime_CreateManagedReference(MemoryRuntimeRoot* A)
    {
        IntPtr ptr = (IntPtr)System.Runtime.InteropServices.GCHandle.Alloc(null);
        *(int*)A = (int)ptr.ToPointer();
        return A;
    }

    /// <summary>
    /// Frees a generic managed-object handle and zeroes its slot.
    /// </summary>
    [System.Security.SecurityCritical]
    [System.Diagnostics.DebuggerStepThrough]
    internal static unsafe void ManagedObject_FreeManagedReference(ManagedObjectRoot* A)
    {
        IntPtr ptr = new IntPtr(*(int*)A);
        System.Runtime.InteropServices.GCHandle handle = (System.Runtime.InteropServices.GCHandle)ptr;
        handle.Free();
        *(int*)A = 0;
    }

    /// <summary>
    /// Allocates an empty handle for a generic managed object.
    /// </summary>
    [System.Diagnostics.DebuggerStepThrough]
    [System.Security.SecuritySafeCritical]
    internal static unsafe ManagedObjectRoot* ManagedObject_CreateManagedReference(ManagedObjectRoot* A)
    {
        IntPtr ptr = (IntPtr)System.Runtime.InteropServices.GCHandle.Alloc(null);
        *(int*)A = (int)ptr.ToPointer();
        return A;
    }

    /// <summary>
    /// Returns the CLogger held by the logger handle.
    /// </summary>
    [System.Security.SecuritySafeCritical]
    internal static unsafe CLogger Logger_GetManagedReference(LoggerRoot* A)
    {
        IntPtr ptr = new IntPtr(*(int*)A);
        System.Runtime.InteropServices.GCHandle handle = (System.Runtime.InteropServices.GCHandle)ptr;
        return (CLogger)handle.Target;
    }

    /// <summary>
    /// Same read as Get, with the handle left allocated.
    /// </summary>
    [System.Security.SecuritySafeCritical]
    internal static unsafe CLogger Logger_TakeManagedReference(LoggerRoot* A)
    {
        IntPtr ptr = new IntPtr(*(int*)A);
        System.Runtime.InteropServices.GCHandle handle = (System.Runtime.InteropServices.GCHandle)ptr;
        return (CLogger)handle.Target;
    }

    /// <summary>
    /// Puts the logger into the existing handle; the root must have been created first.
    /// </summary>
    [System.Diagnostics.DebuggerStepThrough]
    [System.Security.SecurityCritical]
    internal static unsafe LoggerRoot* Logger_SetManagedReference(
        LoggerRoot* A,
        CLogger lpValue)
    {
        IntPtr ptr = new IntPtr(*(int*)A);
        System.Runtime.InteropServices.GCHandle handle = (System.Runtime.InteropServices.GCHandle)ptr;
        handle.Target = lpValue;
        return A;
    }

    /// <summary>
    /// Frees the logger handle and zeroes its slot.
    /// </summary>
    [System.Security.SecurityCritical]
    [System.Diagnostics.DebuggerStepThrough]
    internal static unsafe void Logger_FreeManagedReference(LoggerRoot* A)
    {
        IntPtr ptr = new IntPtr(*(int*)A);
        System.Runtime.InteropServices.GCHandle handle = (System.Runtime.InteropServices.GCHandle)ptr;
        handle.Free();
        *(int*)A = 0;
    }

    /// <summary>
    /// Allocates an empty handle for the logger.
    /// </summary>
    [System.Security.SecuritySafeCritical]
    [System.Diagnostics.DebuggerStepThrough]
    internal static unsafe LoggerRoot* Logger_CreateManagedReference(LoggerRoot* A)
    {
        IntPtr ptr = (IntPtr)System.Runtime.InteropServices.GCHandle.Alloc(null);
        *(int*)A = (int)ptr.ToPointer();
        return A;
    }

    /// <summary>
    /// Returns the CToolDebugger held by the debugger handle; the result is null until Set stores
    /// one.
    /// </summary>
    [System.Security.SecuritySafeCritical]
    internal static unsafe CToolDebugger ToolDebugger_GetManagedReference(ToolDebuggerRoot* A)
    {
        IntPtr ptr = new IntPtr(*(int*)A);
        System.Runtime.InteropServices.GCHandle handle = (System.Runtime.InteropServices.GCHandle)ptr;
        return (CToolDebugger)handle.Target;
    }

    /// <summary>
    /// Puts the debugger into the existing handle; a Create call must have allocated it.
    /// </summary>
    [System.Security.SecurityCritical]
    [System.Diagnostics.DebuggerStepThrough]
    internal static unsafe ToolDebuggerRoot* ToolDebugger_SetManagedReference(ToolDebuggerRoot* A, CToolDebugger lpValue)
    {
        IntPtr ptr = new IntPtr(*(int*)A);
        System.Runtime.InteropServices.GCHandle handle = (System.Runtime.InteropServices.GCHandle)ptr;
        handle.Target = lpValue;
        return A;
    }

    /// <summary>
    /// Frees the debugger handle and zeroes its slot, after which reads fail.
    /// </summary>
    [System.Diagnostics.DebuggerStepThrough]
    [System.Security.SecurityCritical]
    internal static unsafe void ToolDebugger_FreeManagedReference(ToolDebuggerRoot* A)
    {
        IntPtr ptr = new IntPtr(*(int*)A);
        System.Runtime.InteropServices.GCHandle handle = (System.Runtime.InteropServices.GCHandle)ptr;
        handle.Free();
        *(int*)A = 0;
    }
}
