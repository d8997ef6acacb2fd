/*
 * Static helpers that connect native memory layouts with managed objects for an object-selector
 * host, a recordset wrapper and a runtime wrapper. The low-level helpers do overflow-checked size
 * arithmetic, manage heap buffers that may point at inline storage, write a registry multi-string
 * value and convert hex digits. The recordset wrapper keeps a weak reference to its managed
 * recordset and a mode flag, and the flag chooses which implementation later calls use. Runtime
 * setup builds the resolver and memory-runtime wrappers before calling PostInitialise. Managed
 * objects are kept in 32-bit slots as GCHandles: allocate with a null target, then set, read, and
 * free and zero.
 */
using ATL;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Runtime.InteropServices;
using System.Security;
using RALVANO.StrongTypes;
using static Module1;

internal unsafe partial class Module1
{
  /// <summary>
  /// Passes the code and flags to RaiseException with no arguments.
  /// </summary>
  internal static void ckg(uint dwExceptionCode, uint dwExceptionFlags)
  {
    RaiseException(dwExceptionCode, dwExceptionFlags, 0U, IntPtr.Zero);
  }

  internal static void* ckj(void* pvMemory, uint nCount, uint nSize)
  {
    // Multiplies in 64 bits so the product cannot wrap; for example, 70000 * 70000 = 4,900,000,000
    // exceeds uint.MaxValue, so the method returns null without reallocating.
    ulong num = (ulong) nCount * (ulong) nSize;
    uint cb;
    if (num <= (ulong) uint.MaxValue)
      cb = (uint) num;
    else
      return (void*) 0;
    return CoTaskMemRealloc(pvMemory, cb);
  }

  /// <summary>
  /// Frees the buffer pointer held in the first 4 bytes of the object.
  /// </summary>
  internal static void ckq(gz* pThis) => free(*(int*) pThis);

  /// <summary>
  /// The buffer pointer equals pThis + 4 when it points at the object's own inline storage, which
  /// was not obtained from malloc and must not be freed.
  /// </summary>
  internal static void ckr(gz* pThis)
  {
    if (*(int*) pThis == (int) (IntPtr) pThis + 4)
      return;
    ckq(pThis);
  }

  internal static void cks(gz* pThis, uint nBytes)
  {
    // Stores the new buffer pointer in the object's first slot, and calls bja with an error code
    // when malloc returns null.
    sbyte* numPtr = (sbyte*) malloc(nBytes);
    if (numPtr == null)
      bja(-2147024882);
    *(int*) pThis = (int) numPtr;
  }

  /// <summary>
  /// Writes pszValue as a multi-string (type 7). It returns 13 without writing when pszValue is
  /// null.
  /// </summary>
  internal static int ckt(CRegKey* pThis, sbyte* pszValueName, sbyte* pszValue)
  {
    if (pszValue == null)
      return 13;
    sbyte* sbytePtr1 = pszValue;
    uint num1 = 0;
    uint num2;
    // Walks the double-null-terminated list and counts each string plus its terminator. The final
    // empty string adds 1 and ends the loop. For example, "ab\0c\0\0" gives 3 + 2 + 1 = 6 bytes.
    do
    {
      sbyte* sbytePtr2 = sbytePtr1;
      if ((int) *sbytePtr1 != 0)
      {
        do
        {
          ++sbytePtr2;
        }
        while ((int) *sbytePtr2 != 0);
      }
      num2 = (uint) (int) (sbytePtr2 - sbytePtr1 + 1);
      sbytePtr1 += (int) num2;
      num1 = num2 + num1;
    }
    while (num2 != 1U);
    return (int) RegSetValueExA(*(int*) pThis, pszValueName, 0, 7U, (byte*) pszValue, num1);
  }

  /// <summary>
  /// Checks for overflow before adding. With tLeft = 0xFFFFFFF0 and tRight = 0x20, the headroom is
  /// 0xF, which is less than 0x20, so bja gets an error code. The result stays 0 if bja returns.
  /// </summary>
  internal static uint ckv(uint tLeft, uint tRight)
  {
    uint num = 0;
    if (uint.MaxValue - tLeft >= tRight)
      num = tLeft + tRight;
    else
      bja(-2147024362);
    return num;
  }

  internal static void ckw(ha* pThis) => free(*(int*) pThis);

  /// <summary>
  /// Uses the same inline-storage check as ckr, applied to the ha layout.
  /// </summary>
  internal static void ckx(ha* pThis)
  {
    if (*(int*) pThis == (int) (IntPtr) pThis + 4)
      return;
    ckw(pThis);
  }

  internal static void cky(ha* pThis, uint nBytes)
  {
    byte* numPtr = (byte*) malloc(nBytes);
    if (numPtr == null)
      bja(-2147024882);
    *(int*) pThis = (int) numPtr;
  }

  /// <summary>
  /// Multiplies in 64 bits and calls bja when the product does not fit in 32 bits. The result is 0
  /// if bja returns.
  /// </summary>
  internal static uint ckz(uint tLeft, uint tRight)
  {
    ulong num1 = (ulong) tLeft * (ulong) tRight;
    uint num2 = 0;
    if (num1 <= (ulong) uint.MaxValue)
      num2 = (uint) num1;
    else
      bja(-2147024362);
    return num2;
  }

  /// <summary>
  /// Converts one hex digit to its value. '0'-'9' map to 0-9, 'A'-'F' (offset 17-22 from '0') and
  /// 'a'-'f' (offset 49-54) map to 10-15, and any other character gives 0. For example, 'c' is 99:
  /// 99 - 48 = 51, and 99 - 87 = 12.
  /// </summary>
  internal static byte cla(sbyte ch)
  {
    switch (ch - 48)
    {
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
        return (byte) ((uint) ch - 48U);
      case 17:
      case 18:
      case 19:
      case 20:
      case 21:
      case 22:
        return (byte) ((uint) ch - 55U);
      case 49:
      case 50:
      case 51:
      case 52:
      case 53:
      case 54:
        return (byte) ((uint) ch - 87U);
      default:
        return 0;
    }
  }

  /// <summary>
  /// Closes the key handle only when it is nonzero and then zeroes it. The second field at offset 4
  /// is zeroed in every case.
  /// </summary>
  internal static void clh(CRegKey* pThis)
  {
    int num = *(int*) pThis;
    if (num != 0)
    {
      RegCloseKey((IntPtr) num);
      *(int*) pThis = 0;
    }
    *(int*) ((IntPtr) pThis + 4) = 0;
  }

  /// <summary>
  /// Positive codes keep their low 16 bits and get OR-ed with 0x80070000; for example, 5 becomes
  /// 0x80070005. Zero and values that are negative as int pass through unchanged.
  /// </summary>
  internal static int clj(uint nError) => (int) nError > 0 ? (int) (nError & (uint) ushort.MaxValue | 2147942400U) : (int) nError;

  internal static sbyte* strrchr(sbyte* _String, int _Ch) => Module1.dkm(_String, _Ch);

  /// <summary>
  /// The two text callbacks accept any input and report success without doing anything.
  /// </summary>
  internal static int cmk(CObjectSelectorHost* pThis, char* bstrText, tagPOINT* pt) => 0;

  internal static int cml(CObjectSelectorHost* pThis, char* bstrText, tagPOINT* pt) => 0;

  /// <summary>
  /// This callback and the drag callbacks below return one fixed error code and ignore their
  /// arguments.
  /// </summary>
  internal static int cmm(CObjectSelectorHost* pThis, uint dwReserved) => -2147467263;

  internal static int cmn(
    CObjectSelectorHost* pThis,
    _OBJECTSELECTORDRAGSOURCETYPE srctype,
    char* bstrItemData,
    tagPOINT* ppt)
  {
    return -2147467263;
  }

  internal static int cmo(
    CObjectSelectorHost* pThis,
    _OBJECTSELECTORDRAGSOURCETYPE srctype,
    uint dwObjectData,
    tagPOINT* ppt)
  {
    return -2147467263;
  }

  internal static int cmp(
    CObjectSelectorHost* pThis,
    _OBJECTSELECTORDRAGSOURCETYPE srctype,
    char* bstrItemData,
    tagPOINT* ppt)
  {
    return -2147467263;
  }

  internal static int cmq(
    CObjectSelectorHost* pThis,
    _OBJECTSELECTORDRAGSOURCETYPE srctype,
    uint dwObjectData,
    tagPOINT* ppt)
  {
    return -2147467263;
  }

  /// <summary>
  /// Allows a drag only when srctype has a bit set in mask 16256 (0x3F80, bits 7-13). For example,
  /// srctype 128 gives 1 and srctype 64 gives 0.
  /// </summary>
  internal static int cmr(
    CObjectSelectorHost* pThis,
    _OBJECTSELECTORDRAGSOURCETYPE srctype,
    int* lpbAllowed)
  {
    int* numPtr = lpbAllowed;
    int num = (int) (srctype & (_OBJECTSELECTORDRAGSOURCETYPE) 16256) != 0 ? 1 : 0;
    *numPtr = num;
    return 0;
  }

  internal static int cms(
    CObjectSelectorHost* pThis,
    _OBJECTSELECTORDRAGSOURCETYPE srctype,
    char* bstrItemData,
    char* bstrShortItemData,
    tagPOINT* ppt)
  {
    return -2147467263;
  }

  /// <summary>
  /// Always reports drag type 2 with success.
  /// </summary>
  internal static int cmt(CObjectSelectorHost* pThis, _OBJECTSELECTORDRAGTYPE* drgtype)
  {
    *drgtype = (_OBJECTSELECTORDRAGTYPE) 2;
    return 0;
  }

  /// <summary>
  /// Builds a CoTaskMem array with one 264-byte record per schema column; 3 columns need 792 bytes.
  /// Each record holds the name, copied by bjq into its first 256 bytes, a type mapped by brg using
  /// the context at offset 16, and the column's DataSize.
  /// </summary>
  internal static int cmx(
    CRecordsetInformation_Com2Net* pThis,
    uint* pdwColumnCount,
    _COLUMNDESCRIPTOR** lppColumns)
  {
    int num = 0;
    _COLUMNDESCRIPTOR* columndescriptorPtr = (_COLUMNDESCRIPTOR*) null;
    uint num1;
    try
    {
      num1 = (uint) Module1.cna((kf*) ((IntPtr) pThis + 8)).ColumnSchema.Count;
      columndescriptorPtr = (_COLUMNDESCRIPTOR*) CoTaskMemAlloc(num1 * 264U);
      if (columndescriptorPtr == null)
      {
        num = -2147024882;
      }
      else
      {
        for (uint index = 0; index < num1; ++index)
        {
          ColumnDescriptor columnDescriptor1 = Module1.cna((kf*) ((IntPtr) pThis + 8)).ColumnSchema[(int) index];
          _COLUMNDESCRIPTOR* columndescriptorPtr1 = (_COLUMNDESCRIPTOR*) ((IntPtr) columndescriptorPtr + (int) index * 264);
          Module1.bjq(columnDescriptor1.ColumnName, 256U, (sbyte*) columndescriptorPtr1);
          ColumnDescriptor columnDescriptor2 = Module1.cna((kf*) ((IntPtr) pThis + 8)).ColumnSchema[(int) index];
          int typeContext = *(int*) ((IntPtr) pThis + 16);
          columndescriptorPtr1->type = (int) Module1.brg(typeContext, columnDescriptor2.DataType);
          ColumnDescriptor columnDescriptor3 = Module1.cna((kf*) ((IntPtr) pThis + 8)).ColumnSchema[(int) index];
          columndescriptorPtr1->cbMaxLength = columnDescriptor3.DataSize;
        }
      }
    }
    catch (NullReferenceException ex)
    {
      num1 = 0U;
      columndescriptorPtr = (_COLUMNDESCRIPTOR*) null;
    }
    // Only a failed allocation makes the result negative, and in that case nothing is written to
    // the out parameters.
    if (num < 0)
    {
      if (columndescriptorPtr != null)
        CoTaskMemFree((void*) columndescriptorPtr);
    }
    else
    {
      if (pdwColumnCount != null)
        *pdwColumnCount = num1;
      // When lppColumns is given, the caller takes ownership of the array and must free it with
      // CoTaskMemFree; otherwise the array is freed here.
      if (lppColumns != null)
        *lppColumns = columndescriptorPtr;
      else if (columndescriptorPtr != null)
        CoTaskMemFree((void*) columndescriptorPtr);
    }
    return num;
  }

  /// <summary>
  /// Reads the recordset-information object held by the GCHandle stored in the slot.
  /// </summary>
  [SecuritySafeCritical]
  internal static IRecordsetInformation cna(kf* pThis) => (IRecordsetInformation) ((GCHandle) new IntPtr(*(int*) pThis)).Target;

  [DebuggerStepThrough]
  [SecurityCritical]
  internal static kf* cnb(kf* pThis, IRecordsetInformation value)
  {
    // Replaces the handle's target in place, so the slot keeps the same handle value.
    GCHandle gcHandle = (GCHandle) new IntPtr(*(int*) pThis);
    gcHandle.Target = (object) value;
    return pThis;
  }

  /// <summary>
  /// Frees the handle and zeroes the slot, so the slot must not be read afterwards until cnd
  /// allocates a new handle.
  /// </summary>
  [SecurityCritical]
  [DebuggerStepThrough]
  internal static void cnc(kf* pThis)
  {
    ((GCHandle) new IntPtr(*(int*) pThis)).Free();
    *(int*) pThis = 0;
  }

  /// <summary>
  /// Allocates a handle with a null target; cnb supplies the object later.
  /// </summary>
  [DebuggerStepThrough]
  [SecuritySafeCritical]
  internal static kf* cnd(kf* pThis)
  {
    *(int*) pThis = (int) ((IntPtr) GCHandle.Alloc((object) null)).ToPointer();
    return pThis;
  }

  [SecuritySafeCritical]
  internal static IRecordsetInformation cnf(kf* pThis) => (IRecordsetInformation) ((GCHandle) new IntPtr(*(int*) pThis)).Target;

  /// <summary>
  /// Records the mode at offset 8236: 0 when the recordset implements IRecordsetAdv and 1
  /// otherwise. It keeps only a weak reference at offset 8220, then calls cnv with the mode and
  /// calls cnz only if cnv succeeded.
  /// </summary>
  internal static int cng(CRecordset_WrapCOM2NET* pThis, IRecordset recordSet)
  {
    CRecordset_WrapCOM2NET* recordsetWrapCom2Net1;
    if (recordSet is IRecordsetAdv)
    {
      recordsetWrapCom2Net1 = (CRecordset_WrapCOM2NET*) ((IntPtr) pThis + 8236);
      *(int*) recordsetWrapCom2Net1 = 0;
    }
    else
    {
      recordsetWrapCom2Net1 = (CRecordset_WrapCOM2NET*) ((IntPtr) pThis + 8236);
      *(int*) recordsetWrapCom2Net1 = 1;
    }
    Module1.bli((be*) ((IntPtr) pThis + 8220), new WeakReference((object) recordSet));
    int num = Module1.cnv(pThis, *(int*) recordsetWrapCom2Net1);
    if (num >= 0)
      num = Module1.cnz((iu*) pThis, recordSet);
    return num;
  }

  /// <summary>
  /// Mode 1 (a plain recordset) goes to cnp and mode 0 goes to cnq; cno splits between cnr and cns
  /// the same way.
  /// </summary>
  internal static int cnn(CRecordset_WrapCOM2NET* pThis) => *(int*) ((IntPtr) pThis + 8236) != 0 ? Module1.cnp(pThis) : Module1.cnq(pThis);

  internal static int cno(CRecordset_WrapCOM2NET* pThis) => *(int*) ((IntPtr) pThis + 8236) != 0 ? Module1.cnr(pThis) : Module1.cns(pThis);

  internal static int cnq(CRecordset_WrapCOM2NET* pThis)
  {
    int e = 0;
    CRecordset_WrapCOM2NET* recordsetWrapCom2Net;
    // The weak reference may have lost its target. A null recordset then throws inside the try
    // block and is handled by the general catch.
    IRecordset recordset = Module1.blh((be*) ((IntPtr) pThis + 8220)).Target as IRecordset;
    try
    {
      recordset.MoveFirst();
    }
    catch (EndOfRecordsetException ex)
    {
      e = -2147218157;
    }
    catch (Exception ex)
    {
      // Copies the exception message into the 8192-byte error buffer at offset 4 before bjh turns
      // the exception into the returned code.
      recordsetWrapCom2Net = (CRecordset_WrapCOM2NET*) ((IntPtr) pThis + 4);
      Module1.bjq(ex.Message, 8192U, (sbyte*) recordsetWrapCom2Net);
      e = Module1.bjh((CCLRWrapperImpl*) recordsetWrapCom2Net, ex);
    }
    return e;
  }

  internal static int cnt(CRecordset_WrapCOM2NET* pThis, int* pVal)
  {
    int e = 0;
    // A null output pointer is rejected with a fixed code before the recordset is touched.
    if (pVal == null)
    {
      e = -2147024809;
    }
    else
    {
      CRecordset_WrapCOM2NET* recordsetWrapCom2Net;
      IRecordset recordset = Module1.blh((be*) ((IntPtr) pThis + 8220)).Target as IRecordset;
      try
      {
        *pVal = recordset.RowCount;
      }
      catch (Exception ex)
      {
        recordsetWrapCom2Net = (CRecordset_WrapCOM2NET*) ((IntPtr) pThis + 4);
        Module1.bjq(ex.Message, 8192U, (sbyte*) recordsetWrapCom2Net);
        e = Module1.bjh((CCLRWrapperImpl*) recordsetWrapCom2Net, ex);
      }
    }
    return e;
  }

  internal static int cny(iu* pThis, char** pbstrDefaultProperty) => -2147467263;

  /// <summary>
  /// Increments the reference count at offset 8216 and returns the new value; a count of 1 becomes
  /// 2. cqr and cqv do the same at offsets 8212 and 8216.
  /// </summary>
  internal static uint coe(kh* pThis)
  {
    int* refCount = (int*) ((IntPtr) pThis + 8216);
    int num = *refCount + 1;
    *refCount = num;
    return (uint) num;
  }

  /// <summary>
  /// Sets the step status to 1 on the object held at offset 9528.
  /// </summary>
  internal static void cpe(CRuntimeWrap* pThis) => Module1.csq((ls*) ((IntPtr) pThis + 9528)).UpdateStepStatus((StepStatus) 1);

  internal static int cpj(CRuntimeWrap* pThis)
  {
    CRuntimeWrap* runtimeWrapPtr = (CRuntimeWrap*) ((IntPtr) pThis + 9564);
    // Enumerates a copy of the cache so that entries can be removed from the live dictionary
    // without breaking the enumeration.
    Dictionary<WeakReference, WrapperCacheObject> dictionary = new Dictionary<WeakReference, WrapperCacheObject>(Module1.crh((lk*) runtimeWrapPtr));
    foreach (KeyValuePair<WeakReference, WrapperCacheObject> current in dictionary)
    {
      // An entry whose weak key has lost its target has its cached wrapper disposed, if present,
      // and is then removed.
      if (current.Key.Target == null)
      {
        current.Value?.Dispose();
        Module1.crg((lk*) runtimeWrapPtr).Remove(current.Key);
      }
    }
    return 0;
  }

  /// <summary>
  /// Disposes any previous namespace resolver and installs a new one. It initialises the resolver
  /// from the entry count at 8244, the entries at 8520 and the context at 8236, then runs cpp. Each
  /// step runs only if the one before it succeeded.
  /// </summary>
  internal static int cpq(CRuntimeWrap* pThis)
  {
    IDisposable disposable1 = Module1.crr((lm*) ((IntPtr) pThis + 9556));
    if (disposable1 != null)
      disposable1.Dispose();
    Module1.crs((lm*) ((IntPtr) pThis + 9556), new CNSResolver_WrapNet2COM());
    CNSResolver_WrapNet2COM cnsResolverWrapNet2Com = Module1.crq((lm*) ((IntPtr) pThis + 9556));
    int contextHandle = *(int*) ((IntPtr) pThis + 8236);
    int cnvWentriesCount = *(int*) ((IntPtr) pThis + 8244);
    int e1 = (int) cnsResolverWrapNet2Com.Init(cnvWentriesCount, (IWENTRYID*) ((IntPtr) pThis + 8520), contextHandle);
    if (e1 >= 0)
    {
      e1 = Module1.cpp(pThis);
      if (e1 >= 0)
      {
        // The memory-runtime wrapper is replaced only when a handle is stored at offset 9144. Its
        // Init failure returns at once, before PostInitialise.
        if (*(int*) ((IntPtr) pThis + 9144) != 0)
        {
          IDisposable disposable2 = Module1.crw((ln*) ((IntPtr) pThis + 9552));
          if (disposable2 != null)
            disposable2.Dispose();
          Module1.crx((ln*) ((IntPtr) pThis + 9552), new CMMRuntime_WrapNet2Com());
          CMMRuntime_WrapNet2Com mmRuntimeWrapNet2Com = Module1.crv((ln*) ((IntPtr) pThis + 9552));
          int memoryRuntimeHandle = *(int*) ((IntPtr) pThis + 9144);
          e1 = mmRuntimeWrapNet2Com.Init(memoryRuntimeHandle);
          if (e1 < 0)
            return e1;
        }
        try
        {
          IRuntimeInitialise runtimeInitialise = Module1.csv((lt*) ((IntPtr) pThis + 9524));
          // When no memory runtime was ever set, this read gives null and PostInitialise receives
          // null for it.
          CMMRuntime_WrapNet2Com mmRuntimeWrapNet2Com = Module1.crw((ln*) ((IntPtr) pThis + 9552));
          CNSResolver_WrapNet2COM cnsResolverWrapNet2Com1 = Module1.crr((lm*) ((IntPtr) pThis + 9556));
          runtimeInitialise.PostInitialise((INamespaceResolver) cnsResolverWrapNet2Com1, (IToolMemoryRuntime) mmRuntimeWrapNet2Com);
        }
        catch (Exception ex)
        {
          // Exceptions from PostInitialise are recorded in the error buffer at offset 36 and
          // converted by bjh.
          Module1.bjq(ex.Message, 8192U, (sbyte*) ((IntPtr) pThis + 36));
          e1 = Module1.bjh((CCLRWrapperImpl*) ((IntPtr) pThis + 36), ex);
        }
      }
    }
    return e1;
  }

  /// <summary>
  /// Returns one fixed code when the property is not supported, and a different one when the
  /// runtime object does not implement IResolveDynamicProperty.
  /// </summary>
  internal static int cpu(CRuntimeWrap* pThis, string propName)
  {
    int num = 0;
    if (Module1.csw((lt*) ((IntPtr) pThis + 9524)) is IResolveDynamicProperty dynamicProperty1)
    {
      if (!dynamicProperty1.IsPropertySupported(propName))
        num = -2147319765;
    }
    else
      num = -2147467263;
    return num;
  }

  /// <summary>
  /// Passes shared data backed by the store handle at offset 8228. It returns 0 when the runtime
  /// lacks the interface and converts a thrown exception to an HRESULT.
  /// </summary>
  internal static int cpx(CRuntimeWrap* pThis)
  {
    int num = 0;
    if (Module1.csw((lt*) ((IntPtr) pThis + 9524)) is ISharedDataInitialise sharedDataInitialise1)
    {
      SharedData sharedData = new SharedData((IBPAStore) new CBPAStore(*(int*) ((IntPtr) pThis + 8228)), false);
      try
      {
        sharedDataInitialise1.SetSharedData((ISharedData) sharedData);
      }
      catch (Exception ex)
      {
        num = Marshal.GetHRForException(ex);
      }
    }
    return num;
  }

  /// <summary>
  /// Stores a new LazyConnectionManager in the slot at 9568 and initialises it from the store
  /// handle at 8228 and the entry id at 8568. It then gives the manager to the runtime, and any
  /// exception becomes an HRESULT.
  /// </summary>
  internal static int cpy(CRuntimeWrap* pThis)
  {
    int num = 0;
    if (Module1.csw((lt*) ((IntPtr) pThis + 9524)) is ISharedDatabaseConnections databaseConnections)
    {
      try
      {
        Module1.crd((lj*) ((IntPtr) pThis + 9568), new LazyConnectionManager());
        LazyConnectionManager lazyConnectionManager = Module1.crb((lj*) ((IntPtr) pThis + 9568));
        int storeHandle = *(int*) ((IntPtr) pThis + 8228);
        lazyConnectionManager.InitConnectionManager(storeHandle, *(IWENTRYID*) ((IntPtr) pThis + 8568));
        databaseConnections.SetConnectionsManager((IDatabaseConnectionsManager) Module1.crc((lj*) ((IntPtr) pThis + 9568)));
      }
      catch (Exception ex)
      {
        num = Marshal.GetHRForException(ex);
      }
    }
    return num;
  }

  /// <summary>
  /// Moves the pointer back 28 bytes from an embedded interface to its containing CRuntimeWrap and
  /// runs cpq on it.
  /// </summary>
  internal static int cqa(CRuntimeWrap* pThis) => Module1.cpq((CRuntimeWrap*) ((IntPtr) pThis - 28));

  internal static lb* cqb(la* pThis) => (lb*) (*(int*) pThis);

  internal static IAPRuntimeCallback3** cqc(la* pThis) => (IAPRuntimeCallback3**) pThis;

  internal static kx* cqe(kx* pThis)
  {
    *(int*) pThis = 0;
    return pThis;
  }

  /// <summary>
  /// Reads the stored interface pointer and clears the slot, so the caller becomes responsible for
  /// releasing it.
  /// </summary>
  internal static IScriptSiteContext* cqf(lc* pThis)
  {
    int num = *(int*) pThis;
    *(int*) pThis = 0;
    return (IScriptSiteContext*) num;
  }

  internal static ld* cqg(lc* pThis) => (ld*) (*(int*) pThis);

  /// <summary>
  /// Returns the slot's own address so that it can be filled through an out parameter.
  /// </summary>
  internal static IScriptSiteContext** cqh(lc* pThis) => (IScriptSiteContext**) pThis;

  internal static IScriptSiteContext* cqi(lc* pThis) => (IScriptSiteContext*) (*(int*) pThis);

  /// <summary>
  /// Clears the slot without releasing what it held; cqe and cqo do the same for their types.
  /// </summary>
  internal static kw* cqk(kw* pThis)
  {
    *(int*) pThis = 0;
    return pThis;
  }

  internal static lf* cql(le* pThis) => (lf*) (*(int*) pThis);

  internal static IActiveScriptParse32** cqm(le* pThis) => (IActiveScriptParse32**) pThis;

  internal static kv* cqo(kv* pThis)
  {
    *(int*) pThis = 0;
    return pThis;
  }

  internal static uint cqr(lg* pThis)
  {
    int* refCount = (int*) ((IntPtr) pThis + 8212);
    int num = *refCount + 1;
    *refCount = num;
    return (uint) num;
  }

  internal static uint cqv(lh* pThis)
  {
    int* refCount = (int*) ((IntPtr) pThis + 8216);
    int num = *refCount + 1;
    *refCount = num;
    return (uint) num;
  }

  /// <summary>
  /// The same GCHandle slot pattern for the impersonation controller: read, set target, free and
  /// zero, allocate with a null target.
  /// </summary>
  [SecuritySafeCritical]
  internal static ITaskImpersonationController cqx(li* pThis) => (ITaskImpersonationController) ((GCHandle) new IntPtr(*(int*) pThis)).Target;

  [SecurityCritical]
  [DebuggerStepThrough]
  internal static li* cqy(li* pThis, ITaskImpersonationController value)
  {
    GCHandle gcHandle = (GCHandle) new IntPtr(*(int*) pThis);
    gcHandle.Target = (object) value;
    return pThis;
  }

  [DebuggerStepThrough]
  [SecurityCritical]
  internal static void cqz(li* pThis)
  {
    ((GCHandle) new IntPtr(*(int*) pThis)).Free();
    *(int*) pThis = 0;
  }

  [DebuggerStepThrough]
  [SecuritySafeCritical]
  internal static li* cra(li* pThis)
  {
    *(int*) pThis = (int) ((IntPtr) GCHandle.Alloc((object) null)).ToPointer();
    return pThis;
  }

  /// <summary>
  /// crb and crc both read the same handle target.
  /// </summary>
  [SecuritySafeCritical]
  internal static LazyConnectionManager crb(lj* pThis) => (LazyConnectionManager) ((GCHandle) new IntPtr(*(int*) pThis)).Target;

  [SecuritySafeCritical]
  internal static LazyConnectionManager crc(lj* pThis) => (LazyConnectionManager) ((GCHandle) new IntPtr(*(int*) pThis)).Target;

  [DebuggerStepThrough]
  [SecurityCritical]
  internal static lj* crd(lj* pThis, LazyConnectionManager value)
  {
    GCHandle gcHandle = (GCHandle) new IntPtr(*(int*) pThis);
    gcHandle.Target = (object) value;
    return pThis;
  }

  [DebuggerStepThrough]
  [SecurityCritical]
  internal static void cre(lj* pThis)
  {
    ((GCHandle) new IntPtr(*(int*) pThis)).Free();
    *(int*) pThis = 0;
  }

  [DebuggerStepThrough]
  [SecuritySafeCritical]
  internal static lj* crf(lj* pThis)
  {
    *(int*) pThis = (int) ((IntPtr) GCHandle.Alloc((object) null)).ToPointer();
    return pThis;
  }

  /// <summary>
  /// Both getters return the live cache dictionary; cpj copies it before enumerating.
  /// </summary>
  [SecuritySafeCritical]
  internal static Dictionary<WeakReference, WrapperCacheObject> crg(lk* pThis) => (Dictionary<WeakReference, WrapperCacheObject>) ((GCHandle) new IntPtr(*(int*) pThis)).Target;

  [SecuritySafeCritical]
  internal static Dictionary<WeakReference, WrapperCacheObject> crh(lk* pThis) => (Dictionary<WeakReference, WrapperCacheObject>) ((GCHandle) new IntPtr(*(int*) pThis)).Target;

  [SecurityCritical]
  [DebuggerStepThrough]
  internal static lk* cri(lk* pThis, Dictionary<WeakReference, WrapperCacheObject> value)
  {
    GCHandle gcHandle = (GCHandle) new IntPtr(*(int*) pThis);
    gcHandle.Target = (object) value;
    return pThis;
  }

  [SecurityCritical]
  [DebuggerStepThrough]
  internal static void crj(lk* pThis)
  {
    ((GCHandle) new IntPtr(*(int*) pThis)).Free();
    *(int*) pThis = 0;
  }

  [DebuggerStepThrough]
  [SecuritySafeCritical]
  internal static lk* crk(lk* pThis)
  {
    *(int*) pThis = (int) ((IntPtr) GCHandle.Alloc((object) null)).ToPointer();
    return pThis;
  }

  /// <summary>
  /// The GCHandle slot pattern for a list of objects, with two identical getters.
  /// </summary>
  [SecuritySafeCritical]
  internal static List<object> crl(ll* pThis) => (List<object>) ((GCHandle) new IntPtr(*(int*) pThis)).Target;

  [SecuritySafeCritical]
  internal static List<object> crm(ll* pThis) => (List<object>) ((GCHandle) new IntPtr(*(int*) pThis)).Target;

  [SecurityCritical]
  [DebuggerStepThrough]
  internal static ll* crn(ll* pThis, List<object> value)
  {
    GCHandle gcHandle = (GCHandle) new IntPtr(*(int*) pThis);
    gcHandle.Target = (object) value;
    return pThis;
  }

  [DebuggerStepThrough]
  [SecurityCritical]
  internal static void cro(ll* pThis)
  {
    ((GCHandle) new IntPtr(*(int*) pThis)).Free();
    *(int*) pThis = 0;
  }

  [DebuggerStepThrough]
  [SecuritySafeCritical]
  internal static ll* crp(ll* pThis)
  {
    *(int*) pThis = (int) ((IntPtr) GCHandle.Alloc((object) null)).ToPointer();
    return pThis;
  }

  /// <summary>
  /// The GCHandle slot for the resolver wrapper that cpq replaces and reads.
  /// </summary>
  [SecuritySafeCritical]
  internal static CNSResolver_WrapNet2COM crq(lm* pThis) => (CNSResolver_WrapNet2COM) ((GCHandle) new IntPtr(*(int*) pThis)).Target;

  [SecuritySafeCritical]
  internal static CNSResolver_WrapNet2COM crr(lm* pThis) => (CNSResolver_WrapNet2COM) ((GCHandle) new IntPtr(*(int*) pThis)).Target;

  [DebuggerStepThrough]
  [SecurityCritical]
  internal static lm* crs(lm* pThis, CNSResolver_WrapNet2COM value)
  {
    GCHandle gcHandle = (GCHandle) new IntPtr(*(int*) pThis);
    gcHandle.Target = (object) value;
    return pThis;
  }

  [DebuggerStepThrough]
  [SecurityCritical]
  internal static void crt(lm* pThis)
  {
    ((GCHandle) new IntPtr(*(int*) pThis)).Free();
    *(int*) pThis = 0;
  }

  [SecuritySafeCritical]
  [DebuggerStepThrough]
  internal static lm* cru(lm* pThis)
  {
    *(int*) pThis = (int) ((IntPtr) GCHandle.Alloc((object) null)).ToPointer();
    return pThis;
  }

  /// <summary>
  /// The GCHandle slot for the memory-runtime wrapper, which stays null until cpq sets it.
  /// </summary>
  [SecuritySafeCritical]
  internal static CMMRuntime_WrapNet2Com crv(ln* pThis) => (CMMRuntime_WrapNet2Com) ((GCHandle) new IntPtr(*(int*) pThis)).Target;

  [SecuritySafeCritical]
  internal static CMMRuntime_WrapNet2Com crw(ln* pThis) => (CMMRuntime_WrapNet2Com) ((GCHandle) new IntPtr(*(int*) pThis)).Target;

  [DebuggerStepThrough]
  [SecurityCritical]
  internal static ln* crx(ln* pThis, CMMRuntime_WrapNet2Com value)
  {
    GCHandle gcHandle = (GCHandle) new IntPtr(*(int*) pThis);
    gcHandle.Target = (object) value;
    return pThis;
  }

  [DebuggerStepThrough]
  [SecurityCritical]
  internal static void cry(ln* pThis)
  {
    ((GCHandle) new IntPtr(*(int*) pThis)).Free();
    *(int*) pThis = 0;
  }

  [DebuggerStepThrough]
  [SecuritySafeCritical]
  internal static ln* crz(ln* pThis)
  {
    *(int*) pThis = (int) ((IntPtr) GCHandle.Alloc((object) null)).ToPointer();
    return pThis;
  }

  /// <summary>
  /// Free and allocate helpers for the er slot; no getter for this slot appears here.
  /// </summary>
  [DebuggerStepThrough]
  [SecurityCritical]
  internal static void csa(er* pThis)
  {
    ((GCHandle) new IntPtr(*(int*) pThis)).Free();
    *(int*) pThis = 0;
  }

  [SecuritySafeCritical]
  [DebuggerStepThrough]
  internal static er* csb(er* pThis)
  {
    *(int*) pThis = (int) ((IntPtr) GCHandle.Alloc((object) null)).ToPointer();
    return pThis;
  }

  /// <summary>
  /// Reads the logger held in the slot's GCHandle.
  /// </summary>
  [SecuritySafeCritical]
  internal static CLogger csc(lo* pThis) => (CLogger) ((GCHandle) new IntPtr(*(int*) pThis)).Target;
}
