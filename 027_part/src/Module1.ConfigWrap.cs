/*
 * Connects a native configuration wrapper to managed configuration objects. Methods take a raw
 * CConfigWrap pointer and pull managed objects out of GCHandle slots kept at fixed byte offsets.
 * They call those objects and copy the results back to the caller as CoTaskMem arrays, BSTRs or
 * icon handles. When a managed call throws, most methods copy the message into an 8192-byte area
 * inside the wrapper and let bjh turn the exception into the returned integer code. Pointers are
 * stored and read as 32-bit ints throughout, so every offset and record size assumes a 32-bit
 * layout. The helpers at the end read or replace GCHandle targets, increment counters, copy BSTRs
 * and size raw allocations.
 */
using System;
using System.Diagnostics;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Security;
using System.Windows.Forms;

internal partial class Module1
{
    /// <summary>
    /// Moves the 16-byte variant in e into pDest. VariantClear releases pDest's old contents first,
    /// box then copies the bytes, and e's first 16-bit field (its type) is zeroed so e no longer
    /// describes the moved data. A null pDest returns a negative code at once, and a failing
    /// VariantClear result is returned unchanged.
    /// </summary>
    internal static unsafe int boy(ATL.CComVariant* e, tagVARIANT* pDest)
    {
        if (((uint)pDest) == 0u)
        {
            return -2147467261;
        }
        int num = VariantClear(pDest);
        if (num >= 0)
        {
            // box is given pDest and e at 16 bytes each, and its result picks the branch. Results
            // 0 and 80 count as success. Results 12, 22 and 34 pass codes to bja, but the source
            // is still zeroed and 0 is returned.
            switch (box((void*)pDest, 16u, (void*)e, 16u))
            {
                case 0:
                case 80:
                {
                    *(short*)e = 0;
                    return 0;
                }
                case 12:
                {
                    bja(-2147024882);
                    bja(-2147024809);
                    *(short*)e = 0;
                    return 0;
                }
                case 22:
                case 34:
                {
                    bja(-2147024809);
                    *(short*)e = 0;
                    return 0;
                }
            }
            // Any other box result passes one more code to bja and then returns the non-negative
            // VariantClear result.
            bja(-2147467259);
        }
        return num;
    }

    /// <summary>
    /// Returns 1 only when all four 32-bit words of rguid1 equal the fixed values tested here,
    /// otherwise 0. The GUID is read as raw ints, not through its fields.
    /// </summary>
    internal static unsafe int bpb(_GUID* rguid1)
    {
        int num;
        if ((((*(int*)rguid1) == 0) && ((*(int*)((byte*)rguid1 + 4)) == 0)) && (((*(int*)((byte*)rguid1 + 8)) == 192) && ((*(int*)((byte*)rguid1 + 12)) == 1174405120)))
        {
            num = 1;
            return num;
        }
        num = 0;
        return num;
    }

    /// <summary>
    /// Compares the two 16-byte GUIDs as four 32-bit words at offsets 0, 4, 8 and 12. It stops at
    /// the first mismatch and returns 1 only when all four words are equal.
    /// </summary>
    internal static unsafe int InlineIsEqualGUID(_GUID* rguid1, _GUID* rguid2)
    {
        int num;
        if (((*(int*)rguid1) == (*(int*)rguid2))
            && ((*(int*)((byte*)rguid1 + 4)) == (*(int*)((byte*)rguid2 + 4)))
            && ((*(int*)((byte*)rguid1 + 8)) == (*(int*)((byte*)rguid2 + 8)))
            && ((*(int*)((byte*)rguid1 + 12)) == (*(int*)((byte*)rguid2 + 12))))
        {
            num = 1;
            return num;
        }
        num = 0;
        return num;
    }

    /// <summary>
    /// Replaces the buffer held in e, laid out as a pointer at offset 0, a length at 4 and a flag
    /// at 8. The old pointer is freed only when the flag is non-zero and the pointer is not null.
    /// The flag is left unchanged, so a later call frees the new buffer under the same rule. Always
    /// returns 0.
    /// </summary>
    internal static unsafe int bpd(CData* e, byte* i_lpbData, uint i_dwLen)
    {
        if (*(int*)((byte*)e + 8) != 0)
        {
            uint num = (uint)(*(int*)e);
            if (((num != 0)))
            {
                CoTaskMemFree((void*)num);
            }
        }
        *(int*)e = (int)i_lpbData;
        *(int*)((byte*)e + 4) = (int)i_dwLen;
        return 0;
    }

    /// <summary>
    /// Empties e. It zeroes the length, frees the pointer at offset 0 whatever the flag says, then
    /// zeroes the pointer; CoTaskMemFree ignores null, so a second call is harmless.
    /// </summary>
    internal static unsafe int bpg(CData* e)
    {
        *(int*)((byte*)e + 4) = 0;
        CoTaskMemFree((void*)(*(int*)e));
        *(int*)e = 0;
        return 0;
    }

    /// <summary>
    /// Makes a new BSTR from the managed string and stores it in str after freeing the BSTR already
    /// there. The stored value is only replaced when the two pointers differ.
    /// </summary>
    internal static unsafe void bpq(string @string, ATL.CComBSTR* str)
    {
        IntPtr hglobal = Marshal.StringToBSTR(@string);
        char* ptr = (char*)hglobal.ToPointer();
        uint num = (uint)(*(int*)str);
        if (((int)num != (int)ptr))
        {
            SysFreeString((char*)num);
            *(int*)str = (int)ptr;
        }
    }

    /// <summary>
    /// Builds the column list for the CToolConfigMgr at offset 8608 as one CoTaskMem array of
    /// 264-byte records. Each record holds the name in bytes 0–255, the basic type as an int at 256
    /// and the data size as an int at 260; three columns need 792 bytes. The caller receives the
    /// array and must free it.
    /// </summary>
    internal static unsafe int bpv(CConfigWrap* e, uint* pdwColumnCount, _COLUMNDESCRIPTOR** lppColumns)
    {
        _COLUMNDESCRIPTOR* ptr = default;
        COLUMNBASICDATATYPE t;
        uint num2, num3;
        RALVANO.StrongTypes.IRecordsetInformation recordsetInformation;
        _COLUMNDESCRIPTOR* ptr2;
        int num = 0;
        ptr = null;
        try
        {
            recordsetInformation = btn((fb*)((byte*)e + 8608));
            num3 = (uint)recordsetInformation.ColumnSchema.Count;
            ptr = (_COLUMNDESCRIPTOR*)CoTaskMemAlloc(num3 * 264u);
            // A null allocation sets a negative code and skips filling the records.
            if ((((uint)ptr) == 0))
            {
                num = -2147024882;
            }
            else
            {
                num2 = 0u;
                while ((num2 < num3))
                {
                    RALVANO.StrongTypes.ColumnDescriptor descriptor;
                    RALVANO.StrongTypes.ColumnDescriptor descriptor2;
                    RALVANO.StrongTypes.ColumnDescriptor descriptor3 = recordsetInformation.ColumnSchema[(int)num2];
                    ptr2 = (_COLUMNDESCRIPTOR*)((byte*)ptr + (int)(num2 * 264u));
                    // bjq writes the column name into the record's first 256 bytes, with 256
                    // passed as the limit.
                    bjq(descriptor3.ColumnName, 256u, ((sbyte*)ptr2));
                    descriptor2 = recordsetInformation.ColumnSchema[(int)num2];
                    // Uses the same mapping as brg; a type not listed here falls back to the ASCII
                    // string type.
                    switch (descriptor2.DataType)
                    {
                        case RALVANO.StrongTypes.ColumnDataType.Ascii:
                        {
                            t = COLUMNBASICDATATYPE.CBDT_ASCIISTRING;
                            break;
                        }
                        case RALVANO.StrongTypes.ColumnDataType.Integer:
                        {
                            t = COLUMNBASICDATATYPE.CBDT_INTEGER;
                            break;
                        }
                        case RALVANO.StrongTypes.ColumnDataType.Date:
                        {
                            t = COLUMNBASICDATATYPE.CBDT_DATE;
                            break;
                        }
                        case RALVANO.StrongTypes.ColumnDataType.Time:
                        {
                            t = COLUMNBASICDATATYPE.CBDT_TIME;
                            break;
                        }
                        case RALVANO.StrongTypes.ColumnDataType.DateTime:
                        {
                            t = COLUMNBASICDATATYPE.CBDT_DATETIME;
                            break;
                        }
                        case RALVANO.StrongTypes.ColumnDataType.Binary:
                        {
                            t = COLUMNBASICDATATYPE.CBDT_BINARY;
                            break;
                        }
                        case RALVANO.StrongTypes.ColumnDataType.Base32:
                        {
                            t = COLUMNBASICDATATYPE.CBDT_BASE32STRING;
                            break;
                        }
                        default:
                        {
                            t = COLUMNBASICDATATYPE.CBDT_ASCIISTRING;
                            break;
                        }
                    }
                    *(int*)((byte*)ptr2 + 256) = (int)t;
                    descriptor = recordsetInformation.ColumnSchema[(int)num2];
                    *(int*)((byte*)ptr2 + 260) = descriptor.DataSize;
                    num2++;
                }
            }
        }
        catch (NullReferenceException)
        {
            // A NullReferenceException, for example when the handle's target is null, produces an
            // empty result: count 0 and a null list. num stays 0, so the call still reports
            // success.
            num3 = 0u;
            ptr = null;
        }
        // On failure the partly filled array is freed and neither out-parameter is written.
        if (num < 0)
        {
            if (((uint)ptr) != 0)
            {
                CoTaskMemFree((void*)ptr);
            }
        }
        else
        {
            // On success each out-parameter is written only if its pointer is non-null. If the
            // list pointer is null, the array is freed so nothing keeps it.
            if (((uint)pdwColumnCount) != 0)
            {
                *(int*)pdwColumnCount = (int)num3;
            }
            if (((uint)lppColumns != 0))
            {
                *(int*)lppColumns = (int)ptr;
            }
            else if (((uint)ptr) != 0)
            {
                CoTaskMemFree((void*)ptr);
            }
        }
        return num;
    }

    /// <summary>
    /// Gets a native icon handle. bjg, using the wrapper area at offset 52, translates the interop
    /// icon type. The CToolConfigMgr at offset 8620 then fills a System.Drawing.Icon, and that
    /// icon's Handle becomes the result.
    /// </summary>
    internal static unsafe int bqi(CConfigWrap* e, _ICONTYPE itIconType, HICON__** phIcon)
    {
        int num = 0;
        CConfigWrap* ptr;
        int num2;
        HICON__* result = default;
        RALVANO.StrongTypes.IconType iconType;
        System.Drawing.Icon icon = null;
        iconType = bjg((CCLRWrapperImpl*)((byte*)e + 52), itIconType);
        try
        {
            btm((fb*)((byte*)e + 8620)).GetIcon(iconType, ref icon);
            // If GetIcon leaves icon null, reading Handle throws, and the catch handles it like
            // any other failure.
            num2 = (int)icon.Handle;
            result = (HICON__*)num2;
        }
        catch (Exception ex)
        {
            // The exception message is copied into the 8192-byte area at offset 52, and bjh turns
            // the exception into the returned code.
            ptr = (CConfigWrap*)((byte*)e + 52);
            bjq(ex.Message, 8192u, (sbyte*)ptr);
            num = bjh((CCLRWrapperImpl*)ptr, ex);
        }
        // phIcon is written only on success, so a failed call leaves the caller's value unchanged.
        if (num >= 0)
        {
            *(int*)phIcon = (int)result;
        }
        return num;
    }

    /// <summary>
    /// Creates the CToolMemoryConfig on first use. If the GCHandle slot at offset 8688 has no
    /// target, a new object is initialised from the int at offset 8656 and stored there; later
    /// calls find it and do nothing. The slot must already hold an allocated handle, because bsw
    /// casts it to a GCHandle.
    /// </summary>
    internal static unsafe void bqm(CConfigWrap* e)
    {
        CToolMemoryConfig toolMemoryConfig;
        CConfigWrap* ptr = (CConfigWrap*)((byte*)e + 8688);
        if (bsw((eo*)ptr) == null)
        {
            toolMemoryConfig = new CToolMemoryConfig();
            toolMemoryConfig.Init(*(int*)((byte*)e + 8656));
            bsx((eo*)ptr, toolMemoryConfig);
        }
    }

    /// <summary>
    /// Tells the CToolConfigMgr at offset 8620 that the CStoreEntry in the slot at offset 8672 has
    /// been saved.
    /// </summary>
    internal static unsafe int brb(CConfigWrap* e, uint dwFlags)
    {
        CConfigWrap* ptr;
        int result = 0;
        string message;
        try
        {
            CToolConfigMgr toolConfigMgr = btm((fb*)((byte*)e + 8620));
            CStoreEntry cStoreEntry = btb((er*)((byte*)e + 8672));
            toolConfigMgr.NotifyEntrySaved(cStoreEntry);
        }
        catch (Exception ex)
        {
            ptr = (CConfigWrap*)((byte*)e + 52);
            bjq(ex.Message, 8192u, (sbyte*)ptr);
            message = ex.Message;
            // Unlike the other catch blocks here, this one also shows a modal message box, so the
            // call does not return until the user closes it.
            MessageBox.Show("An error occurred in the NotifyEntrySaved function, the error returned was : " + message, "<Tool Interaction Error>");
            result = bjh((CCLRWrapperImpl*)ptr, ex);
        }
        return result;
    }

    /// <summary>
    /// Maps a managed column type to the interop basic type, one to one for the seven listed
    /// values. Any other value maps to the ASCII string type.
    /// </summary>
    internal static unsafe COLUMNBASICDATATYPE brg(CConfigWrap* e, RALVANO.StrongTypes.ColumnDataType dataType)
    {
        switch (dataType)
        {
            case RALVANO.StrongTypes.ColumnDataType.Ascii:
            {
                return COLUMNBASICDATATYPE.CBDT_ASCIISTRING;
            }
            case RALVANO.StrongTypes.ColumnDataType.Integer:
            {
                return COLUMNBASICDATATYPE.CBDT_INTEGER;
            }
            case RALVANO.StrongTypes.ColumnDataType.Date:
            {
                return COLUMNBASICDATATYPE.CBDT_DATE;
            }
            case RALVANO.StrongTypes.ColumnDataType.Time:
            {
                return COLUMNBASICDATATYPE.CBDT_TIME;
            }
            case RALVANO.StrongTypes.ColumnDataType.DateTime:
            {
                return COLUMNBASICDATATYPE.CBDT_DATETIME;
            }
            case RALVANO.StrongTypes.ColumnDataType.Binary:
            {
                return COLUMNBASICDATATYPE.CBDT_BINARY;
            }
            case RALVANO.StrongTypes.ColumnDataType.Base32:
            {
                return COLUMNBASICDATATYPE.CBDT_BASE32STRING;
            }
            default:
            {
                return COLUMNBASICDATATYPE.CBDT_ASCIISTRING;
            }
        }
    }

    /// <summary>
    /// Passes the int at offset 8772 to cvz only when it is non-zero.
    /// </summary>
    internal static unsafe void brh(CConfigWrap* e)
    {
        uint num = (uint)(*(int*)((byte*)e + 8772));
        if ((num != 0))
        {
            cvz(num);
        }
    }

    /// <summary>
    /// Fills a new PrinterSupportDetails from the CToolConfigMgr at offset 8620. brk then copies it
    /// into the native structure returned through ppPrinterSupportDetails, and brk's result is
    /// returned.
    /// </summary>
    internal static unsafe int brj(CConfigWrap* e, PRINTERSUPPORTDETAILS** ppPrinterSupportDetails)
    {
        int result;
        CConfigWrap* ptr;
        RALVANO.StrongTypes.PrinterSupportDetails printerSupportDetails = null;
        result = 0;
        try
        {
            printerSupportDetails = new RALVANO.StrongTypes.PrinterSupportDetails();
            btm((fb*)((byte*)e + 8620)).GetPrinterSupport(printerSupportDetails);
            result = brk(e, ref printerSupportDetails, ppPrinterSupportDetails);
        }
        catch (Exception ex)
        {
            ptr = (CConfigWrap*)((byte*)e + 52);
            bjq(ex.Message, 8192u, (sbyte*)ptr);
            result = bjh((CCLRWrapperImpl*)ptr, ex);
        }
        return result;
    }

    /// <summary>
    /// Lists the child properties of a custom object as a CoTaskMem array of 128-byte entries,
    /// which the caller frees. Names are cut to 63 characters plus a terminator by lstrcpynW.
    /// </summary>
    internal static unsafe int brq(CConfigWrap* e, char* bstrPropertyName, uint* lpdwChildPropertyCount, CUSTOMOBJPROPERTYINFO** ppChildPropertyList)
    {
        uint num = default;
        CUSTOMOBJPROPERTYINFO* ptr;
        uint num2;
        int num3 = 0;
        char* ptr2;
        CExposedPropertiesList cExposedPropertiesList;
        CConfigWrap* ptr3;
        RALVANO.StrongTypes.ICustomObjectInformationMulti customObjectInformationMulti;
        // The BSTR name is copied into a managed string up to its first null character, before any
        // other call.
        string value = new string(bstrPropertyName);
        cExposedPropertiesList = new CExposedPropertiesList();
        ptr = null;
        try
        {
            // Three cases follow. Multi-object support lists the properties; single-object support
            // alone returns an empty list with count 0; with neither, a negative code is returned.
            if (btm((fb*)((byte*)e + 8584)).CustomObjectInformationMultiSupported)
            {
                customObjectInformationMulti = null;
                customObjectInformationMulti = btn((fb*)((byte*)e + 8584));
                customObjectInformationMulti.GetCustomObjectPropertiesList(value, cExposedPropertiesList);
                num = (uint)cExposedPropertiesList.Count;
                // Each entry is 128 bytes, which is 64 UTF-16 characters, so five properties need
                // 640 bytes.
                ptr = (CUSTOMOBJPROPERTYINFO*)CoTaskMemAlloc(num * 128u);
                if ((((uint)ptr) == 0))
                {
                    num3 = -2147024882;
                }
                else
                {
                    num2 = 0u;
                    while ((num2 < num))
                    {
                        // Each name is marshalled to a temporary CoTaskMem string, copied into its
                        // slot and freed at once. If marshalling returns null, that slot is
                        // skipped.
                        IntPtr ptr4 = Marshal.StringToCoTaskMemUni(cExposedPropertiesList.GetProperty((int)num2));
                        ptr2 = (char*)ptr4.ToPointer();
                        if (((uint)ptr2) != 0)
                        {
                            lstrcpynW((char*)((byte*)ptr + (int)(num2 * 128u)), ptr2, 64);
                            CoTaskMemFree((void*)ptr2);
                        }
                        num2++;
                    }
                }
            }
            else if (btm((fb*)((byte*)e + 8584)).CustomObjectInformationSupported)
            {
                num = 0u;
                // The empty list is still a CoTaskMem block, so the shared hand-over and free code
                // below handles it the same way.
                ptr = (CUSTOMOBJPROPERTYINFO*)CoTaskMemAlloc(0);
            }
            else
            {
                num3 = -2147467263;
            }
        }
        catch (Exception ex)
        {
            // Unlike the other methods in this file, this one writes the exception message into
            // the area at offset 16 of the wrapper.
            ptr3 = (CConfigWrap*)((byte*)e + 16);
            bjq(ex.Message, 8192u, (sbyte*)ptr3);
            num3 = bjh((CCLRWrapperImpl*)ptr3, ex);
        }
        if (num3 < 0)
        {
            if (((uint)ptr) != 0)
            {
                CoTaskMemFree((void*)ptr);
            }
        }
        else
        {
            // The list is handed over only when its pointer is non-null, otherwise it is freed.
            // The count is written regardless, whenever its own pointer is non-null.
            if (((uint)ppChildPropertyList) != 0)
            {
                *(int*)ppChildPropertyList = (int)ptr;
            }
            else if (((uint)ptr) != 0)
            {
                CoTaskMemFree((void*)ptr);
            }
            if (((uint)lpdwChildPropertyCount) != 0)
            {
                *(int*)lpdwChildPropertyCount = (int)num;
            }
        }
        return num3;
    }

    /// <summary>
    /// When the CToolConfigMgr at offset 8620 supports shared data, it receives a SharedData
    /// wrapping a CBPAStore built from the int at offset 8636. Only SetSharedData is inside the
    /// try; its exceptions become a code through Marshal.GetHRForException. Without support, 0 is
    /// returned.
    /// </summary>
    internal static unsafe int brv(CConfigWrap* e)
    {
        CConfigWrap* ptr;
        int result = 0;
        ptr = (CConfigWrap*)((byte*)e + 8620);
        if (btm((fb*)ptr).SharedDataSupported)
        {
            RALVANO.StrongTypes.SharedData sharedData = new RALVANO.StrongTypes.SharedData(new CBPAStore(*(int*)((byte*)e + 8636)), false);
            try
            {
                btm((fb*)ptr).SetSharedData(sharedData);
            }
            catch (Exception ex)
            {
                result = Marshal.GetHRForException(ex);
            }
        }
        return result;
    }

    /// <summary>
    /// When shared database connections are supported, the CConnectionManager in the slot at offset
    /// 8624 is initialised with the int at offset 8636 and the current user's id, then handed to
    /// the CToolConfigMgr at offset 8620. An exception in either step becomes the returned code;
    /// without support, 0 is returned.
    /// </summary>
    internal static unsafe int brw(CConfigWrap* e, IWENTRYID eidCurrentUser)
    {
        CConfigWrap* ptr;
        int result = 0;
        if (btm((fb*)((byte*)e + 8620)).SharedDatabaseConnectionsSupported)
        {
            try
            {
                ptr = (CConfigWrap*)((byte*)e + 8624);
                CConnectionManager cConnectionManager = btk((fa*)ptr);
                int num = *(int*)((byte*)e + 8636);
                cConnectionManager.InitConnectionManager(num, eidCurrentUser);
                CToolConfigMgr toolConfigMgr = btm((fb*)((byte*)e + 8620));
                CConnectionManager cConnectionManager2 = btl((fa*)ptr);
                toolConfigMgr.SetConnectionsManager(cConnectionManager2);
            }
            catch (Exception ex)
            {
                result = Marshal.GetHRForException(ex);
            }
        }
        return result;
    }

    /// <summary>
    /// Returns the vector icon text as a new BSTR through pbstrXMLIcon, and the caller owns it.
    /// This method uses offset 8 for the icon type and error area and 8576 for the CToolConfigMgr.
    /// </summary>
    internal static unsafe int brx(CConfigWrap* e, _ICONTYPE Format, char** pbstrXMLIcon)
    {
        CConfigWrap* ptr;
        string text;
        int result = 0;
        text = null;
        RALVANO.StrongTypes.IconType iconType = bjg((CCLRWrapperImpl*)((byte*)e + 8), Format);
        try
        {
            text = btm((fb*)((byte*)e + 8576)).GetBPAVectorIcon(iconType);
        }
        catch (Exception ex)
        {
            ptr = (CConfigWrap*)((byte*)e + 8);
            bjq(ex.Message, 8192u, (sbyte*)ptr);
            result = bjh((CCLRWrapperImpl*)ptr, ex);
            // On failure the method returns early, so pbstrXMLIcon is never written.
            return result;
        }
        // A null text gives a null BSTR, because Marshal.StringToBSTR returns zero for null.
        IntPtr hglobal = Marshal.StringToBSTR(text);
        *(int*)pbstrXMLIcon = (int)hglobal.ToPointer();
        return result;
    }

    /// <summary>
    /// Reads the first 32-bit word of e as a pointer.
    /// </summary>
    internal static unsafe ATL.ee* bry(ATL.ed* e)
    {
        return (ATL.ee*)(*(int*)e);
    }

    /// <summary>
    /// Returns the address of the pointer slot, for use as an out-parameter.
    /// </summary>
    internal static unsafe ITaskWindowCallback** brz(ATL.ed* e)
    {
        return (ITaskWindowCallback**)e;
    }

    /// <summary>
    /// Zeroes the pointer slot and returns e so the call can be chained.
    /// </summary>
    internal static unsafe ATL.dx* bsb(ATL.dx* e)
    {
        *(int*)e = 0;
        return e;
    }

    /// <summary>
    /// Increments the 32-bit counter at offset 4 and returns the new value, so a count of 1 becomes
    /// 2 and 2 is returned. The increment is a plain read and write with no interlocked operation.
    /// </summary>
    internal static unsafe uint bse(ATL.ef* e)
    {
        *(int*)((byte*)e + 4) = *(int*)((byte*)e + 4) + 1;
        return (uint)(*(int*)((byte*)e + 4));
    }

    /// <summary>
    /// Same as bse for this type: increments offset 4 and returns the new value.
    /// </summary>
    internal static unsafe uint bsi(ATL.ei* e)
    {
        *(int*)((byte*)e + 4) = *(int*)((byte*)e + 4) + 1;
        return (uint)(*(int*)((byte*)e + 4));
    }

    /// <summary>
    /// Same as bse for this type: increments offset 4 and returns the new value.
    /// </summary>
    internal static unsafe uint bsm(ATL.ej* e)
    {
        *(int*)((byte*)e + 4) = *(int*)((byte*)e + 4) + 1;
        return (uint)(*(int*)((byte*)e + 4));
    }

    /// <summary>
    /// Returns the stored pointer and clears the slot, so ownership passes to the caller.
    /// </summary>
    internal static unsafe IObjectSelectorProvider* bso(ATL.ek* e)
    {
        IObjectSelectorProvider* result = (IObjectSelectorProvider*)(*(int*)e);
        *(int*)e = 0;
        return result;
    }

    /// <summary>
    /// Returns the address of the pointer slot, for use as an out-parameter.
    /// </summary>
    internal static unsafe IObjectSelectorProvider** bsp(ATL.ek* e)
    {
        return (IObjectSelectorProvider**)e;
    }

    /// <summary>
    /// Zeroes the first word and returns e.
    /// </summary>
    internal static unsafe ATL.dw* bsq(ATL.dw* e)
    {
        *(int*)e = 0;
        return e;
    }

    [SecuritySafeCritical]
    internal static unsafe CToolMemoryConfig bsv(eo* e)
    {
        // The slot holds a GCHandle as a 32-bit int. A zero slot makes the cast to GCHandle throw,
        // and a target of another type makes the cast to CToolMemoryConfig throw.
        IntPtr value = new IntPtr(*(int*)e);
        GCHandle gCHandle = (GCHandle)value;
        return (CToolMemoryConfig)gCHandle.Target;
    }

    [SecuritySafeCritical]
    internal static unsafe CToolMemoryConfig bsw(eo* e)
    {
        IntPtr value = new IntPtr(*(int*)e);
        GCHandle gCHandle = (GCHandle)value;
        return (CToolMemoryConfig)gCHandle.Target;
    }

    [DebuggerStepThrough]
    [SecurityCritical]
    internal static unsafe eo* bsx(eo* e, CToolMemoryConfig t)
    {
        // The handle must already be allocated; only its target is replaced, and the slot is
        // returned.
        IntPtr value = new IntPtr(*(int*)e);
        GCHandle gCHandle = (GCHandle)value;
        gCHandle.Target = t;
        return e;
    }

    [DebuggerStepThrough]
    [SecurityCritical]
    internal static unsafe ep* bsy(ep* e, CMappableObjects t)
    {
        // Replaces the target of the already-allocated handle in the slot with t.
        IntPtr value = new IntPtr(*(int*)e);
        GCHandle gCHandle = (GCHandle)value;
        gCHandle.Target = t;
        return e;
    }

    [DebuggerStepThrough]
    [SecurityCritical]
    internal static unsafe eq* bsz(eq* e, CToolUtils t)
    {
        // Replaces the target of the already-allocated handle in the slot with t.
        IntPtr value = new IntPtr(*(int*)e);
        GCHandle gCHandle = (GCHandle)value;
        gCHandle.Target = t;
        return e;
    }

    [SecuritySafeCritical]
    internal static unsafe CStoreEntry bta(er* e)
    {
        // Turns the slot's int back into a GCHandle and returns its target as a CStoreEntry.
        IntPtr value = new IntPtr(*(int*)e);
        GCHandle gCHandle = (GCHandle)value;
        return (CStoreEntry)gCHandle.Target;
    }

    [SecuritySafeCritical]
    internal static unsafe CStoreEntry btb(er* e)
    {
        IntPtr value = new IntPtr(*(int*)e);
        GCHandle gCHandle = (GCHandle)value;
        return (CStoreEntry)gCHandle.Target;
    }

    [DebuggerStepThrough]
    [SecurityCritical]
    internal static unsafe er* btc(er* e, CStoreEntry t)
    {
        // Replaces the target of the already-allocated handle in the slot with t.
        IntPtr value = new IntPtr(*(int*)e);
        GCHandle gCHandle = (GCHandle)value;
        gCHandle.Target = t;
        return e;
    }

    [DebuggerStepThrough]
    [SecurityCritical]
    internal static unsafe es* btd(es* e, System.Reflection.Assembly t)
    {
        // Replaces the target of the already-allocated handle in the slot with t.
        IntPtr value = new IntPtr(*(int*)e);
        GCHandle gCHandle = (GCHandle)value;
        gCHandle.Target = t;
        return e;
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool bte(ATL.ew* e)
    {
        // True when the pointer slot is zero. The return value is marshalled as a one-byte bool.
        return *(int*)e == 0;
    }

    internal static unsafe ATL.ex* btf(ATL.ew* e)
    {
        // Reads the first word as a pointer to the slot's object.
        return (ATL.ex*)(*(int*)e);
    }

    internal static unsafe IMMConfig** btg(ATL.ew* e)
    {
        // Returns the slot's address, for use as an out-parameter.
        return (IMMConfig**)e;
    }

    internal static unsafe IMMConfig* bth(ATL.ew* e)
    {
        // Reads the first word as the stored interface pointer.
        return (IMMConfig*)(*(int*)e);
    }

    internal static unsafe ATL.ez* bti(ATL.ey* e)
    {
        return (ATL.ez*)(*(int*)e);
    }

    internal static unsafe IAPConfigCallback2** btj(ATL.ey* e)
    {
        return (IAPConfigCallback2**)e;
    }

    [SecuritySafeCritical]
    internal static unsafe CConnectionManager btk(fa* e)
    {
        // Turns the slot's int back into a GCHandle and returns its target as a
        // CConnectionManager.
        IntPtr value = new IntPtr(*(int*)e);
        GCHandle gCHandle = (GCHandle)value;
        return (CConnectionManager)gCHandle.Target;
    }

    [SecuritySafeCritical]
    internal static unsafe CConnectionManager btl(fa* e)
    {
        IntPtr value = new IntPtr(*(int*)e);
        GCHandle gCHandle = (GCHandle)value;
        return (CConnectionManager)gCHandle.Target;
    }

    [SecuritySafeCritical]
    internal static unsafe CToolConfigMgr btm(fb* e)
    {
        // Turns the slot's int back into a GCHandle and returns its target as a CToolConfigMgr.
        // Most methods in this file reach their managed objects this way.
        IntPtr value = new IntPtr(*(int*)e);
        GCHandle gCHandle = (GCHandle)value;
        return (CToolConfigMgr)gCHandle.Target;
    }

    [SecuritySafeCritical]
    internal static unsafe CToolConfigMgr btn(fb* e)
    {
        IntPtr value = new IntPtr(*(int*)e);
        GCHandle gCHandle = (GCHandle)value;
        return (CToolConfigMgr)gCHandle.Target;
    }

    [SecuritySafeCritical]
    internal static unsafe string bto(fc* e)
    {
        // Turns the slot's int back into a GCHandle and returns its target as a string.
        IntPtr value = new IntPtr(*(int*)e);
        GCHandle gCHandle = (GCHandle)value;
        return (string)gCHandle.Target;
    }

    [SecurityCritical]
    [DebuggerStepThrough]
    internal static unsafe fc* btp(fc* e, string t)
    {
        // Replaces the string target of the already-allocated handle in the slot.
        IntPtr value = new IntPtr(*(int*)e);
        GCHandle gCHandle = (GCHandle)value;
        gCHandle.Target = t;
        return e;
    }

    /// <summary>
    /// Increments the counter at offset 20 and returns the new value.
    /// </summary>
    internal static unsafe uint bts(ATL.fd* e)
    {
        *(int*)((byte*)e + 20) = *(int*)((byte*)e + 20) + 1;
        return (uint)(*(int*)((byte*)e + 20));
    }

    /// <summary>
    /// Increments the counter at offset 8 and returns the new value.
    /// </summary>
    internal static unsafe uint btw(ATL.fe* e)
    {
        *(int*)((byte*)e + 8) = *(int*)((byte*)e + 8) + 1;
        return (uint)(*(int*)((byte*)e + 8));
    }

    internal static unsafe IStoreMain** bty(ATL.ff* e)
    {
        return (IStoreMain**)e;
    }

    internal static unsafe IStoreMain* btz(ATL.ff* e)
    {
        return (IStoreMain*)(*(int*)e);
    }

    internal static unsafe IAPConfigCallback* bub(ATL.fg* e)
    {
        return (IAPConfigCallback*)(*(int*)e);
    }

    /// <summary>
    /// Forwards to buk, which deletes the block whose pointer is at offset 0 of e, passing 888 as
    /// its size.
    /// </summary>
    internal static unsafe void buj(std.fh* e)
    {
        buk((std.fi*)e);
    }

    internal static unsafe void buk(std.fi* e)
    {
        delete((void*)(*(int*)e), 888u);
    }

    /// <summary>
    /// Deletes _Pnode, passing the node size of 888 bytes.
    /// </summary>
    internal static unsafe void bum(std.fh* e, std.fk* _Pnode)
    {
        delete((void*)_Pnode, 888u);
    }

    internal static unsafe std.fk* buo(std.fl* e, uint _Count)
    {
        uint num = _Count * 888u;
        if ((4836674u < _Count))
        {
            num = uint.MaxValue;
        }
        else if (num < 4096u)
        {
            if (num == 0)
            {
                return null;
            }
            return (std.fk*)@new(num);
        }
        return (std.fk*)bly(num);
    }

    /// <summary>
    /// dhb is called on the critical section with two zero arguments. A zero result turns
    /// GetLastError into a negative code: values of zero or less pass through, and others keep
    /// their low 16 bits ORed with 2147942400. For example, error 5 becomes 2147942405, which is
    /// negative as an int.
    /// </summary>
    internal static unsafe int bvt(ATL.CComCriticalSection* e)
    {
        int num;
        if ((dhb((_RTL_CRITICAL_SECTION*)e, 0u, 0u) == 0))
        {
            uint num2 = GetLastError();
            uint num3;
            if (((int)num2 <= 0))
            {
                num3 = num2;
            }
            else
            {
                num3 = (num2 & 65535u | 2147942400u);
            }
            num = ((int)num3);
            return num;
        }
        num = 0;
        return num;
    }

    /// <summary>
    /// Frees the current BSTR, then stores A2WBSTR's wide copy of the null-terminated ANSI string.
    /// If the copy is null for a non-null source, bja gets a failure code. Returns e so the call
    /// can be chained.
    /// </summary>
    internal static unsafe ATL.CComBSTR* bjb(ATL.CComBSTR* e, sbyte* pSrc)
    {
        SysFreeString((char*)(*(int*)e));
        char* ptr = A2WBSTR(pSrc, -1);
        *(int*)e = (int)ptr;
        if ((((uint)ptr) == 0u) && (((uint)pSrc) != 0u))
        {
            bja(-2147024882);
            return e;
        }
        return e;
    }

    /// <summary>
    /// Copies the BSTR by its byte length, so embedded null characters survive the copy. A null
    /// source returns null.
    /// </summary>
    internal static unsafe char* bvx(ATL.CComBSTR* e)
    {
        uint num = unchecked((uint)(*(int*)e));
        if ((((num == 0u)))) return null;
        if (((uint)num != 0u))
        {
            uint num2 = SysStringByteLen((char*)num);
            return SysAllocStringByteLen(*(sbyte**)e, num2);
        }
        return SysAllocStringByteLen(null, 0u);
    }

    /// <summary>
    /// Stores a copy of src's BSTR in e. If src is non-null but the copy is null, bja gets a
    /// failure code. Returns e.
    /// </summary>
    [SpecialName]
    internal static unsafe ATL.CComBSTR* biy(ATL.CComBSTR* e, ATL.CComBSTR* src)
    {
        char* ptr = bvx(src);
        *(int*)e = (int)ptr;
        if ((*(int*)src != 0) && (((uint)ptr) == 0u))
        {
            bja(-2147024882);
            return e;
        }
        return e;
    }
}
