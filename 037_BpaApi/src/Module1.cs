/*
 * Supplies the native-facing helper layer of a C++ module hosted in the .NET runtime. It declares
 * P/Invoke entry points for Win32, COM, CRT and registry calls, and adds static helpers that work
 * on raw native object layouts by byte offset, with pointers kept in 32-bit slots. The helpers
 * cover BSTR and VARIANT ownership, ATL-style strings and vectors that grow by 1.5x, base64 quad
 * decoding, registry and file access that turns Win32 codes into HRESULTs, and inline-or-heap
 * conversion buffers. Managed objects reached from native structs sit behind GCHandle integers
 * that are allocated, retargeted and freed through paired methods. Module start-up and shutdown
 * run through LanguageSupportInitialize, the shared counter pn and OnDomainUnload, and exit
 * callbacks are appended to encoded, growable function-pointer tables under a reference-counted
 * monitor lock.
 */
using System;
using System.Diagnostics;
using System.Runtime.CompilerServices;
using System.Runtime.ConstrainedExecution;
using System.Runtime.InteropServices;
using System.Security;
using System.Security.Permissions;
using System.Threading;
using ATL;
using b;
using FennoRen.Bpa.BpaApi;
using FennoRen.Bpa.BpaApi.NativeServices;
using msclr;
using std;

internal partial class Module1
{
	/// <summary>
	/// Start-up progress markers; the Reset methods near the end of the class put each one back to
	/// Progress.NotStarted. FixedAddressValueType keeps each of these statics at one fixed address
	/// instead of letting it move with managed objects.
	/// </summary>
	[FixedAddressValueType]
	internal static Progress vtablesProgress;

	/// <summary>
	/// The first OnDomainUnload sets this to 1 through Interlocked.Exchange, and any later call
	/// that sees 1 skips the shutdown steps; ResetUninitializeStarted puts it back to 0.
	/// </summary>
	[FixedAddressValueType]
	internal static int uninitializeStarted;

	[FixedAddressValueType]
	internal static Progress nativeProgress;

	/// <summary>
	/// OnDomainUnload does nothing while this is 0; ResetModuleInitialized clears it.
	/// </summary>
	[FixedAddressValueType]
	internal static int moduleInitialized;

	[FixedAddressValueType]
	internal static Progress perProcessProgress;

	[FixedAddressValueType]
	internal static bool initializedFlag;

	[FixedAddressValueType]
	internal static Progress perAppDomainProgress;

	/// <summary>
	/// End pointer of the per-app-domain exit table, stored encoded by EncodePointer.
	/// _initatexit_app_domain makes it equal to the begin pointer, and _atexit_helper moves it
	/// forward one slot for each registered function.
	/// </summary>
	[FixedAddressValueType]
	internal unsafe static delegate*<void>* __onexitend_app_domain;

	/// <summary>
	/// GCHandle value of the lock object, or null. GetLockHandle turns it back into a boxed
	/// GCHandle only when it is non-null.
	/// </summary>
	[FixedAddressValueType]
	internal unsafe static void* lockHandle;

	/// <summary>
	/// Number of InitializeLock calls not yet matched by ReleaseLock; when ReleaseLockReference
	/// brings it to 0 it calls afr.
	/// </summary>
	[FixedAddressValueType]
	internal static int lockCount;

	/// <summary>
	/// Capacity of the app-domain exit table in entries: 32 after _initatexit_app_domain, then
	/// raised by _atexit_helper whenever the table fills.
	/// </summary>
	[FixedAddressValueType]
	internal static uint __exit_list_size_app_domain;

	/// <summary>
	/// Begin pointer of the app-domain exit table, stored encoded; the table block is allocated
	/// with AllocHGlobal and resized with ReAllocHGlobal.
	/// </summary>
	[FixedAddressValueType]
	internal unsafe static delegate*<void>* __onexitbegin_app_domain;

	/// <summary>
	/// _atexit_helper decodes both table pointers before using them and encodes them again after
	/// appending. A stored table pointer must never be dereferenced without DecodePointer.
	/// </summary>
	[DllImport("KERNEL32.dll", EntryPoint = "DecodePointer")]
	[SecurityCritical]
	[ReliabilityContract(Consistency.WillNotCorruptState, Cer.Success)]
	[SuppressUnmanagedCodeSecurity]
	public unsafe static extern void* DecodePointer(void* _Ptr);

	[SuppressUnmanagedCodeSecurity]
	[ReliabilityContract(Consistency.WillNotCorruptState, Cer.Success)]
	[DllImport("KERNEL32.dll", EntryPoint = "EncodePointer")]
	[SecurityCritical]
	public unsafe static extern void* EncodePointer(void* _Ptr);

	[MethodImpl(MethodImplOptions.Unmanaged)]
	[DllImport("", CallingConvention = CallingConvention.Cdecl, EntryPoint = "", SetLastError = true)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe void free(void* p0);

	[MethodImpl(MethodImplOptions.Unmanaged)]
	[DllImport("", CallingConvention = CallingConvention.StdCall, EntryPoint = "", SetLastError = true)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe char* SysAllocStringLen(char* p0, uint p1);

	[MethodImpl(MethodImplOptions.Unmanaged)]
	[DllImport("", CallingConvention = CallingConvention.StdCall, EntryPoint = "", SetLastError = true)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe int MultiByteToWideChar(uint p0, uint p1, sbyte* p2, int p3, char* p4, int p5);

	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	[DllImport("", CallingConvention = CallingConvention.StdCall, EntryPoint = "", SetLastError = true)]
	internal static extern unsafe void _CxxThrowException(void* p0, _s__ThrowInfo* p1);

	[MethodImpl(MethodImplOptions.Unmanaged)]
	[DllImport("", CallingConvention = CallingConvention.StdCall, EntryPoint = "", SetLastError = true)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe void SysFreeString(char* p0);

	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[DllImport("", CallingConvention = CallingConvention.StdCall, EntryPoint = "", SetLastError = true)]
	internal static extern unsafe void CoTaskMemFree(void* p0);

	[DllImport("", CallingConvention = CallingConvention.StdCall, EntryPoint = "", SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe void* CoTaskMemRealloc(void* p0, uint p1);

	[SuppressUnmanagedCodeSecurity]
	[DllImport("", CallingConvention = CallingConvention.StdCall, EntryPoint = "", SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	internal static extern unsafe void* CoTaskMemAlloc(uint p0);

	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[DllImport("", CallingConvention = CallingConvention.StdCall, EntryPoint = "", SetLastError = true)]
	internal static extern unsafe uint SysStringLen(char* p0);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe void DeleteArray(void* p0, uint p1);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe void delete(void* p0, uint p1);

	[MethodImpl(MethodImplOptions.Unmanaged)]
	[DllImport("", CallingConvention = CallingConvention.StdCall, EntryPoint = "", SetLastError = true)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe int VariantClear(tagVARIANT* p0);

	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	[DllImport("", CallingConvention = CallingConvention.StdCall, EntryPoint = "", SetLastError = true)]
	internal static extern unsafe void VariantInit(tagVARIANT* p0);

	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[DllImport("", CallingConvention = CallingConvention.StdCall, EntryPoint = "", SetLastError = true)]
	internal static extern unsafe int VarBstrCat(char* p0, char* p1, char** p2);

	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	[DllImport("", CallingConvention = CallingConvention.StdCall, EntryPoint = "", SetLastError = true)]
	internal static extern unsafe int WideCharToMultiByte(uint p0, uint p1, char* p2, int p3, sbyte* p4, int p5, sbyte* p6, int* p7);

	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[DllImport("", CallingConvention = CallingConvention.StdCall, EntryPoint = "", SetLastError = true)]
	internal static extern unsafe int CoCreateInstance(_GUID* p0, IUnknown* p1, uint p2, _GUID* p3, void** p4);

	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[DllImport("", CallingConvention = CallingConvention.StdCall, EntryPoint = "", SetLastError = true)]
	internal static extern int CryptReleaseContext(uint p0, uint p1);

	[DllImport("", CallingConvention = CallingConvention.StdCall, EntryPoint = "", SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern int CryptDestroyKey(uint p0);

	[MethodImpl(MethodImplOptions.Unmanaged)]
	[DllImport("", CallingConvention = CallingConvention.StdCall, EntryPoint = "", SetLastError = true)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern int CryptDestroyHash(uint p0);

	[MethodImpl(MethodImplOptions.Unmanaged)]
	[DllImport("", CallingConvention = CallingConvention.StdCall, EntryPoint = "", SetLastError = true)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe int CryptEncrypt(uint p0, uint p1, int p2, uint p3, byte* p4, uint* p5, uint p6);

	[DllImport("", CallingConvention = CallingConvention.StdCall, EntryPoint = "", SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe sbyte* lstrcpynA(sbyte* p0, sbyte* p1, int p2);

	[SuppressUnmanagedCodeSecurity]
	[DllImport("", CallingConvention = CallingConvention.StdCall, EntryPoint = "", SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	internal static extern unsafe int CryptDeriveKey(uint p0, uint p1, uint p2, uint p3, uint* p4);

	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	[DllImport("", CallingConvention = CallingConvention.StdCall, EntryPoint = "", SetLastError = true)]
	internal static extern unsafe int CryptHashData(uint p0, byte* p1, uint p2, uint p3);

	[SuppressUnmanagedCodeSecurity]
	[DllImport("", CallingConvention = CallingConvention.StdCall, EntryPoint = "", SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	internal static extern unsafe int CryptCreateHash(uint p0, uint p1, uint p2, uint p3, uint* p4);

	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[DllImport("", CallingConvention = CallingConvention.StdCall, EntryPoint = "", SetLastError = true)]
	internal static extern unsafe int CryptAcquireContextA(uint* p0, sbyte* p1, sbyte* p2, uint p3, uint p4);

	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	[DllImport("", CallingConvention = CallingConvention.StdCall, EntryPoint = "", SetLastError = true)]
	internal static extern unsafe int CreateStreamOnHGlobal(void* p0, int p1, IStream** p2);

	[SuppressUnmanagedCodeSecurity]
	[DllImport("", CallingConvention = CallingConvention.StdCall, EntryPoint = "", SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	internal static extern unsafe void* LocalFree(void* p0);

	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[DllImport("", CallingConvention = CallingConvention.StdCall, EntryPoint = "", SetLastError = true)]
	internal static extern unsafe char* SysAllocString(char* p0);

	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	[DllImport("", CallingConvention = CallingConvention.StdCall, EntryPoint = "", SetLastError = true)]
	internal static extern uint GetLastError();

	[MethodImpl(MethodImplOptions.Unmanaged)]
	[DllImport("", CallingConvention = CallingConvention.StdCall, EntryPoint = "", SetLastError = true)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe int lstrlenA(sbyte* p0);

	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[DllImport("", CallingConvention = CallingConvention.Cdecl, EntryPoint = "", SetLastError = true)]
	internal static extern unsafe void __std_exception_destroy(__std_exception_data* p0);

	[DllImport("", CallingConvention = CallingConvention.Cdecl, EntryPoint = "", SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe void __std_exception_copy(__std_exception_data* p0, __std_exception_data* p1);

	[SuppressUnmanagedCodeSecurity]
	[DllImport("", CallingConvention = CallingConvention.StdCall, EntryPoint = "", SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	internal static extern unsafe int GetVersionExA(_OSVERSIONINFOA* p0);

	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	internal static extern unsafe void* @new(uint p0);

	[SuppressUnmanagedCodeSecurity]
	[DllImport("", CallingConvention = CallingConvention.StdCall, EntryPoint = "", SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	internal static extern unsafe int RegCreateKeyExA(HKEY__* p0, sbyte* p1, uint p2, sbyte* p3, uint p4, uint p5, _SECURITY_ATTRIBUTES* p6, HKEY__** p7, uint* p8);

	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	[DllImport("", CallingConvention = CallingConvention.StdCall, EntryPoint = "", SetLastError = true)]
	internal static extern unsafe int RegSetValueExA(HKEY__* p0, sbyte* p1, uint p2, uint p3, byte* p4, uint p5);

	[DllImport("", CallingConvention = CallingConvention.StdCall, EntryPoint = "", SetLastError = true)]
	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	internal static extern unsafe int RegQueryValueExA(HKEY__* p0, sbyte* p1, uint* p2, uint* p3, byte* p4, uint* p5);

	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	[DllImport("", CallingConvention = CallingConvention.StdCall, EntryPoint = "", SetLastError = true)]
	internal static extern unsafe int RegEnumKeyExA(HKEY__* p0, uint p1, sbyte* p2, uint* p3, uint* p4, sbyte* p5, uint* p6, _FILETIME* p7);

	[DllImport("", CallingConvention = CallingConvention.StdCall, EntryPoint = "", SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe int RegQueryInfoKeyA(HKEY__* p0, sbyte* p1, uint* p2, uint* p3, uint* p4, uint* p5, uint* p6, uint* p7, uint* p8, uint* p9, uint* p10, _FILETIME* p11);

	[DllImport("", CallingConvention = CallingConvention.StdCall, EntryPoint = "", SetLastError = true)]
	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	internal static extern unsafe int RegOpenKeyExA(HKEY__* p0, sbyte* p1, uint p2, uint p3, HKEY__** p4);

	[MethodImpl(MethodImplOptions.Unmanaged)]
	[DllImport("", CallingConvention = CallingConvention.StdCall, EntryPoint = "", SetLastError = true)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe int RegCloseKey(HKEY__* p0);

	[SuppressUnmanagedCodeSecurity]
	[DllImport("", CallingConvention = CallingConvention.Cdecl, EntryPoint = "", SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	internal static extern unsafe int strcpy_s(sbyte* p0, uint p1, sbyte* p2);

	[MethodImpl(MethodImplOptions.Unmanaged)]
	[DllImport("", CallingConvention = CallingConvention.Cdecl, EntryPoint = "", SetLastError = true)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe void ReportAnsiString(sbyte* p0);

	[DllImport("", CallingConvention = CallingConvention.Cdecl, EntryPoint = "", SetLastError = true)]
	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	internal static extern unsafe void __CxxUnregisterExceptionObject(void* p0, int p1);

	[DllImport("", CallingConvention = CallingConvention.Cdecl, EntryPoint = "", SetLastError = true)]
	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	internal static extern int __CxxQueryExceptionSize();

	[MethodImpl(MethodImplOptions.Unmanaged)]
	[DllImport("", CallingConvention = CallingConvention.Cdecl, EntryPoint = "", SetLastError = true)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe int __CxxDetectRethrow(void* p0);

	[DllImport("", CallingConvention = CallingConvention.Cdecl, EntryPoint = "", SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe int __CxxRegisterExceptionObject(void* p0, void* p1);

	[MethodImpl(MethodImplOptions.Unmanaged)]
	[DllImport("", CallingConvention = CallingConvention.Cdecl, EntryPoint = "", SetLastError = true)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe int __CxxExceptionFilter(void* p0, void* p1, int p2, void* p3);

	[MethodImpl(MethodImplOptions.Unmanaged)]
	[DllImport("", CallingConvention = CallingConvention.Cdecl, EntryPoint = "", SetLastError = true)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe void* memmove(void* p0, void* p1, uint p2);

	[DllImport("", CallingConvention = CallingConvention.Cdecl, EntryPoint = "", SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe byte* _mbsstr(byte* p0, byte* p1);

	[DllImport("", CallingConvention = CallingConvention.Cdecl, EntryPoint = "", SetLastError = true)]
	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	internal static extern unsafe byte* _mbschr(byte* p0, uint p1);

	[MethodImpl(MethodImplOptions.Unmanaged)]
	[DllImport("", CallingConvention = CallingConvention.StdCall, EntryPoint = "", SetLastError = true)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe void* GetProcessHeap();

	[DllImport("", CallingConvention = CallingConvention.StdCall, EntryPoint = "", SetLastError = true)]
	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	internal static extern unsafe int HeapDestroy(void* p0);

	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[DllImport("", CallingConvention = CallingConvention.Cdecl, EntryPoint = "", SetLastError = true)]
	internal static extern unsafe int* _errno();

	[DllImport("", CallingConvention = CallingConvention.Cdecl, EntryPoint = "", SetLastError = true)]
	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	internal static extern void _invalid_parameter_noinfo();

	[SuppressUnmanagedCodeSecurity]
	[DllImport("", CallingConvention = CallingConvention.StdCall, EntryPoint = "", SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	internal static extern unsafe uint SysStringByteLen(char* p0);

	[MethodImpl(MethodImplOptions.Unmanaged)]
	[DllImport("", CallingConvention = CallingConvention.StdCall, EntryPoint = "", SetLastError = true)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe char* SysAllocStringByteLen(sbyte* p0, uint p1);

	[DllImport("", CallingConvention = CallingConvention.Cdecl, EntryPoint = "", SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern void _invalid_parameter_noinfo_noreturn();

	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[DllImport("", CallingConvention = CallingConvention.Cdecl, EntryPoint = "", SetLastError = true)]
	internal static extern unsafe void* calloc(uint p0, uint p1);

	[DllImport("", CallingConvention = CallingConvention.Cdecl, EntryPoint = "", SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe void* _recalloc(void* p0, uint p1, uint p2);

	[SuppressUnmanagedCodeSecurity]
	[DllImport("", CallingConvention = CallingConvention.StdCall, EntryPoint = "", SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	internal static extern unsafe int VarBstrCmp(char* p0, char* p1, uint p2, uint p3);

	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	internal static extern unsafe CLangDll* CLangDllConstruct(CLangDll* p0);

	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	internal static extern unsafe void CLangDllDestruct(CLangDll* p0);

	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[DllImport("", CallingConvention = CallingConvention.Cdecl, EntryPoint = "", SetLastError = true)]
	internal static extern unsafe byte* _mbsrchr(byte* p0, uint p1);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe int CLangDllLoad(CLangDll* p0, sbyte* p1, uint p2);

	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	internal static extern unsafe void delete(void* p0, nothrow_t* p1);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe void* @new(uint p0, nothrow_t* p1);

	[MethodImpl(MethodImplOptions.Unmanaged)]
	[DllImport("", CallingConvention = CallingConvention.StdCall, EntryPoint = "", SetLastError = true)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe HRSRC__* FindResourceW(HINSTANCE__* p0, char* p1, char* p2);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe HINSTANCE__* GetHInstanceAt(CAtlBaseModule* p0, int p1);

	[SuppressUnmanagedCodeSecurity]
	[DllImport("", CallingConvention = CallingConvention.StdCall, EntryPoint = "", SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	internal static extern unsafe HRSRC__* FindResourceExW(HINSTANCE__* p0, char* p1, char* p2, ushort p3);

	[DllImport("", CallingConvention = CallingConvention.StdCall, EntryPoint = "", SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe void* LoadResource(HINSTANCE__* p0, HRSRC__* p1);

	[DllImport("", CallingConvention = CallingConvention.StdCall, EntryPoint = "", SetLastError = true)]
	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	internal static extern unsafe void* LockResource(void* p0);

	[DllImport("", CallingConvention = CallingConvention.StdCall, EntryPoint = "", SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe uint SizeofResource(HINSTANCE__* p0, HRSRC__* p1);

	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[DllImport("", CallingConvention = CallingConvention.Cdecl, EntryPoint = "", SetLastError = true)]
	internal static extern unsafe int _mbscmp(byte* p0, byte* p1);

	[DllImport("", CallingConvention = CallingConvention.Cdecl, EntryPoint = "", SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe sbyte* strncpy(sbyte* p0, sbyte* p1, uint p2);

	[DllImport("", CallingConvention = CallingConvention.Cdecl, EntryPoint = "", SetLastError = true)]
	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	internal static extern unsafe int atol(sbyte* p0);

	[SuppressUnmanagedCodeSecurity]
	[DllImport("", CallingConvention = CallingConvention.Cdecl, EntryPoint = "", SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	internal static extern unsafe double strtod(sbyte* p0, sbyte** p1);

	[DllImport("", CallingConvention = CallingConvention.StdCall, EntryPoint = "", SetLastError = true)]
	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	internal static extern unsafe int CompareFileTime(_FILETIME* p0, _FILETIME* p1);

	[DllImport("", CallingConvention = CallingConvention.StdCall, EntryPoint = "", SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe int SystemTimeToFileTime(_SYSTEMTIME* p0, _FILETIME* p1);

	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[DllImport("", CallingConvention = CallingConvention.StdCall, EntryPoint = "", SetLastError = true)]
	internal static extern unsafe int VariantTimeToSystemTime(double p0, _SYSTEMTIME* p1);

	[SuppressUnmanagedCodeSecurity]
	[DllImport("", CallingConvention = CallingConvention.StdCall, EntryPoint = "", SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	internal static extern unsafe int VarDateFromStr(char* p0, uint p1, uint p2, double* p3);

	[MethodImpl(MethodImplOptions.Unmanaged)]
	[DllImport("", CallingConvention = CallingConvention.StdCall, EntryPoint = "", SetLastError = true)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe int CloseHandle(void* p0);

	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	[DllImport("", CallingConvention = CallingConvention.StdCall, EntryPoint = "", SetLastError = true)]
	internal static extern unsafe void* CreateFileA(sbyte* p0, uint p1, uint p2, _SECURITY_ATTRIBUTES* p3, uint p4, uint p5, void* p6);

	[SuppressUnmanagedCodeSecurity]
	[DllImport("", CallingConvention = CallingConvention.StdCall, EntryPoint = "", SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	internal static extern unsafe sbyte* lstrcpyA(sbyte* p0, sbyte* p1);

	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[DllImport("", CallingConvention = CallingConvention.StdCall, EntryPoint = "", SetLastError = true)]
	internal static extern unsafe HRSRC__* FindResourceA(HINSTANCE__* p0, sbyte* p1, sbyte* p2);

	[DllImport("", CallingConvention = CallingConvention.StdCall, EntryPoint = "", SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe HINSTANCE__* LoadLibraryExA(sbyte* p0, void* p1, uint p2);

	[DllImport("", CallingConvention = CallingConvention.StdCall, EntryPoint = "", SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe int FreeLibrary(HINSTANCE__* p0);

	[MethodImpl(MethodImplOptions.Unmanaged)]
	[DllImport("", CallingConvention = CallingConvention.Cdecl, EntryPoint = "", SetLastError = true)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe int wcsncpy_s(char* p0, uint p1, char* p2, uint p3);

	[MethodImpl(MethodImplOptions.Unmanaged)]
	[DllImport("", CallingConvention = CallingConvention.StdCall, EntryPoint = "", SetLastError = true)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe char* CharNextW(char* p0);

	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	internal static extern unsafe int RegisterComServer(CAtlComModule* p0, int p1, _GUID* p2);

	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[DllImport("", CallingConvention = CallingConvention.StdCall, EntryPoint = "", SetLastError = true)]
	internal static extern unsafe int StringFromGUID2(_GUID* p0, char* p1, int p2);

	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	[DllImport("", CallingConvention = CallingConvention.Cdecl, EntryPoint = "", SetLastError = true)]
	internal static extern unsafe int strcat_s(sbyte* p0, uint p1, sbyte* p2);

	[DllImport("", CallingConvention = CallingConvention.StdCall, EntryPoint = "", SetLastError = true)]
	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	internal static extern unsafe int LoadTypeLib(char* p0, ITypeLib** p1);

	[DllImport("", CallingConvention = CallingConvention.StdCall, EntryPoint = "", SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe HINSTANCE__* GetModuleHandleW(char* p0);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe int UnregisterComServer(CAtlComModule* p0, int p1, _GUID* p2);

	[MethodImpl(MethodImplOptions.Unmanaged)]
	[DllImport("", CallingConvention = CallingConvention.StdCall, EntryPoint = "", SetLastError = true)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe void LeaveCriticalSection(_RTL_CRITICAL_SECTION* p0);

	[DllImport("", CallingConvention = CallingConvention.StdCall, EntryPoint = "", SetLastError = true)]
	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	internal static extern unsafe void EnterCriticalSection(_RTL_CRITICAL_SECTION* p0);

	[MethodImpl(MethodImplOptions.Unmanaged)]
	[DllImport("", CallingConvention = CallingConvention.StdCall, EntryPoint = "", SetLastError = true)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe void* NativeDecodePointer(void* p0);

	[SuppressUnmanagedCodeSecurity]
	[DllImport("", CallingConvention = CallingConvention.StdCall, EntryPoint = "", SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	internal static extern unsafe void* NativeEncodePointer(void* p0);

	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	internal static extern unsafe int InitializeCriticalSectionEx(_RTL_CRITICAL_SECTION* p0, uint p1, uint p2);

	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	internal static extern unsafe CAtlComModule* CAtlComModuleConstruct(CAtlComModule* p0);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe void CAtlComModuleDestruct(CAtlComModule* p0);

	[DllImport("", CallingConvention = CallingConvention.StdCall, EntryPoint = "", SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern int SetThreadLocale(uint p0);

	[DllImport("", CallingConvention = CallingConvention.StdCall, EntryPoint = "", SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern uint GetThreadLocale();

	[DllImport("", CallingConvention = CallingConvention.Cdecl, EntryPoint = "", SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe int _wcsnicmp(char* p0, char* p1, uint p2);

	[MethodImpl(MethodImplOptions.Unmanaged)]
	[DllImport("", CallingConvention = CallingConvention.StdCall, EntryPoint = "", SetLastError = true)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe uint GetModuleFileNameA(HINSTANCE__* p0, sbyte* p1, uint p2);

	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	internal static extern unsafe void* NewArrayNoThrow(uint p0, nothrow_t* p1);

	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	internal static extern unsafe void DeleteArray(void* p0);

	[DllImport("", CallingConvention = CallingConvention.StdCall, EntryPoint = "", SetLastError = true)]
	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	internal static extern unsafe void RaiseException(uint p0, uint p1, uint p2, uint* p3);

	[DllImport("", CallingConvention = CallingConvention.StdCall, EntryPoint = "", SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe int RegDeleteValueA(HKEY__* p0, sbyte* p1);

	[DllImport("", CallingConvention = CallingConvention.StdCall, EntryPoint = "", SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern int IsDBCSLeadByte(byte p0);

	[DllImport("", CallingConvention = CallingConvention.Cdecl, EntryPoint = "", SetLastError = true)]
	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	internal static extern int _resetstkoflw();

	[MethodImpl(MethodImplOptions.Unmanaged)]
	[DllImport("", CallingConvention = CallingConvention.StdCall, EntryPoint = "", SetLastError = true)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe int VarUI4FromStr(char* p0, uint p1, uint p2, uint* p3);

	[SuppressUnmanagedCodeSecurity]
	[DllImport("", CallingConvention = CallingConvention.Cdecl, EntryPoint = "", SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	internal static extern unsafe void* malloc(uint p0);

	[DllImport("", CallingConvention = CallingConvention.Cdecl, EntryPoint = "", SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe int _mbsnbcpy_s(byte* p0, uint p1, byte* p2, uint p3);

	[SuppressUnmanagedCodeSecurity]
	[DllImport("", CallingConvention = CallingConvention.StdCall, EntryPoint = "", SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	internal static extern unsafe int lstrcmpiA(sbyte* p0, sbyte* p1);

	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[DllImport("", CallingConvention = CallingConvention.StdCall, EntryPoint = "", SetLastError = true)]
	internal static extern unsafe int RegQueryInfoKeyW(HKEY__* p0, char* p1, uint* p2, uint* p3, uint* p4, uint* p5, uint* p6, uint* p7, uint* p8, uint* p9, uint* p10, _FILETIME* p11);

	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	[DllImport("", CallingConvention = CallingConvention.StdCall, EntryPoint = "", SetLastError = true)]
	internal static extern unsafe HINSTANCE__* GetModuleHandleA(sbyte* p0);

	[DllImport("", CallingConvention = CallingConvention.StdCall, EntryPoint = "", SetLastError = true)]
	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	internal static extern unsafe int RegDeleteKeyA(HKEY__* p0, sbyte* p1);

	[DllImport("", CallingConvention = CallingConvention.StdCall, EntryPoint = "", SetLastError = true)]
	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	internal static extern unsafe sbyte* CharNextA(sbyte* p0);

	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	internal static extern unsafe void CAtlComModuleTerm(CAtlComModule* p0);

	[DllImport("", CallingConvention = CallingConvention.StdCall, EntryPoint = "", SetLastError = true)]
	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	internal static extern unsafe int ReadFile(void* p0, void* p1, uint p2, uint* p3, _OVERLAPPED* p4);

	[SuppressUnmanagedCodeSecurity]
	[DllImport("", CallingConvention = CallingConvention.StdCall, EntryPoint = "", SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	internal static extern unsafe uint SetFilePointer(void* p0, int p1, int* p2, uint p3);

	[DllImport("", CallingConvention = CallingConvention.StdCall, EntryPoint = "", SetLastError = true)]
	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	internal static extern unsafe int OleSaveToStream(IPersistStream* p0, IStream* p1);

	[DllImport("", CallingConvention = CallingConvention.StdCall, EntryPoint = "", SetLastError = true)]
	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	internal static extern unsafe int WriteClassStm(IStream* p0, _GUID* p1);

	[MethodImpl(MethodImplOptions.Unmanaged)]
	[DllImport("", CallingConvention = CallingConvention.StdCall, EntryPoint = "", SetLastError = true)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe int ReadClassStm(IStream* p0, _GUID* p1);

	[DllImport("", CallingConvention = CallingConvention.StdCall, EntryPoint = "", SetLastError = true)]
	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	internal static extern unsafe int VariantChangeType(tagVARIANT* p0, tagVARIANT* p1, ushort p2, ushort p3);

	[MethodImpl(MethodImplOptions.Unmanaged)]
	[DllImport("", CallingConvention = CallingConvention.StdCall, EntryPoint = "", SetLastError = true)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe int SafeArrayUnaccessData(tagSAFEARRAY* p0);

	[DllImport("", CallingConvention = CallingConvention.StdCall, EntryPoint = "", SetLastError = true)]
	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	internal static extern unsafe int SafeArrayAccessData(tagSAFEARRAY* p0, void** p1);

	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[DllImport("", CallingConvention = CallingConvention.StdCall, EntryPoint = "", SetLastError = true)]
	internal static extern unsafe tagSAFEARRAY* SafeArrayCreateVector(ushort p0, int p1, uint p2);

	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	internal static extern unsafe void* _getFiberPtrId();

	[MethodImpl(MethodImplOptions.Unmanaged)]
	[DllImport("", CallingConvention = CallingConvention.Cdecl, EntryPoint = "", SetLastError = true)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern void _cexit();

	[DllImport("", CallingConvention = CallingConvention.StdCall, EntryPoint = "", SetLastError = true)]
	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	internal static extern void Sleep(uint p0);

	[SuppressUnmanagedCodeSecurity]
	[DllImport("", CallingConvention = CallingConvention.Cdecl, EntryPoint = "", SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	internal static extern void abort();

	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	internal static extern void __security_init_cookie();

	[SuppressUnmanagedCodeSecurity]
	[DllImport("", CallingConvention = CallingConvention.Cdecl, EntryPoint = "", SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	internal static extern unsafe int __FrameUnwindFilter(_EXCEPTION_POINTERS* p0);

	[DllImport("", CallingConvention = CallingConvention.Cdecl, EntryPoint = "", SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe void** __current_exception_context();

	[DllImport("", CallingConvention = CallingConvention.Cdecl, EntryPoint = "", SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern void terminate();

	[DllImport("", CallingConvention = CallingConvention.Cdecl, EntryPoint = "", SetLastError = true)]
	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	internal static extern unsafe void** __current_exception();

	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	internal static extern void _Init_thread_wait(uint p0);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern void _Init_thread_notify();

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern void _Init_thread_unlock();

	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	internal static extern void _Init_thread_lock();

	internal unsafe static int Base64DecodeQuad(CBASE64* p, sbyte* pszInput, byte* pByte1, byte* pByte2, byte* pByte3, uint* pcbBytes)
	{
		// Base64InitAlphabet writes a 65-entry alphabet starting 4 bytes into the object: indexes
		// 0 to 63 are the digit characters and index 64 is '='.
		sbyte* alphabet = (sbyte*)((nint)p + 4);
		// Counts decoded bits. The first two characters always yield 12 bits, which is one byte,
		// and each later character that is not padding adds 6.
		uint num = 12u;
		uint num2 = 0u;
		// Linear search of the alphabet. A character that is not in it ends the search at index 65
		// and is then decoded as 0 instead of being rejected.
		while (num2 < 65u && pszInput[0] != alphabet[num2])
		{
			num2++;
		}
		byte b = (byte)((num2 < 65u) ? num2 : 0u);
		b = (byte)(b << 2);
		uint num3 = 0u;
		while (num3 < 65u && pszInput[1] != alphabet[num3])
		{
			num3++;
		}
		byte b2 = (byte)((num3 < 65u) ? num3 : 0u);
		// The first output byte is the 6 bits of character 1 followed by the top 2 bits of
		// character 2; for example 'T' (19) and 'W' (22) give 76 | 1 = 77.
		b = (byte)(b | ((b2 & 0x30) >> 4));
		// The low 4 bits of character 2 become the high nibble of the second output byte.
		byte b5 = (byte)((b2 << 4) & 0xF0);
		num3 = 0u;
		while (num3 < 65u && pszInput[2] != alphabet[num3])
		{
			num3++;
		}
		byte b3;
		// Index 64 is '=', so padding contributes zero bits and leaves the bit count where it is.
		if (num3 == 64u)
		{
			b3 = 0;
		}
		else
		{
			// Any other character, including one that was not found and was mapped to 0, counts as
			// data and raises the total to 18 bits.
			b3 = (byte)((num3 < 65u) ? num3 : 0u);
			num = 18u;
		}
		// The second byte takes the top 4 bits of character 3, and the low 2 bits of character 3
		// move up to bits 6 and 7 of the third byte.
		b5 = (byte)(b5 | ((b3 & 0x3C) >> 2));
		byte b6 = (byte)((b3 << 6) & 0xC0);
		num3 = 0u;
		while (num3 < 65u && pszInput[3] != alphabet[num3])
		{
			num3++;
		}
		byte b4;
		// Padding in the fourth position keeps the total at 12 or 18, and a data character adds 6,
		// so the total can only be 12, 18 or 24.
		if (num3 == 64u)
		{
			b4 = 0;
		}
		else
		{
			b4 = (byte)((num3 < 65u) ? num3 : 0u);
			num += 6u;
		}
		*pByte1 = b;
		*pByte2 = b5;
		*pByte3 = (byte)(b6 | b4);
		// Maps 12 bits to 1 byte, 18 to 2 and 24 to 3. For example "TWE=" yields 77, 97 and 0 with
		// a count of 2. All three output bytes are always written, so callers must read only as
		// many as *pcbBytes says.
		switch (num)
		{
		case 12u:
			*pcbBytes = 1u;
			break;
		case 18u:
			*pcbBytes = 2u;
			break;
		case 24u:
			*pcbBytes = 3u;
			break;
		}
		// The result is 0 on every path; bad characters are decoded as zero bits and never
		// reported.
		return 0;
	}

	internal unsafe static int Base64InitAlphabet(CBASE64* p)
	{
		// Writes the standard base64 alphabet into bytes 4 to 68 of the object, the range
		// Base64DecodeQuad reads. Indexing from p - 61 with the character codes 65 to 90 puts 'A'
		// to 'Z' at offsets 4 to 29.
		uint num = 65u;
		sbyte* ptr = (sbyte*)((nint)p - 61);
		uint num2 = 26u;
		do
		{
			ptr[num] = (sbyte)num;
			num++;
		}
		while (--num2 != 0);
		num = 97u;
		// Likewise, indexing from p - 67 with the codes 97 to 122 puts 'a' to 'z' at offsets 30 to
		// 55.
		sbyte* ptr2 = (sbyte*)((nint)p - 67);
		num2 = 26u;
		do
		{
			ptr2[num] = (sbyte)num;
			num++;
		}
		while (--num2 != 0);
		*(sbyte*)((nint)p + 56) = 48;
		*(sbyte*)((nint)p + 57) = 49;
		*(sbyte*)((nint)p + 58) = 50;
		*(sbyte*)((nint)p + 59) = 51;
		*(sbyte*)((nint)p + 60) = 52;
		*(sbyte*)((nint)p + 61) = 53;
		*(sbyte*)((nint)p + 62) = 54;
		*(sbyte*)((nint)p + 63) = 55;
		*(sbyte*)((nint)p + 64) = 56;
		*(sbyte*)((nint)p + 65) = 57;
		*(sbyte*)((nint)p + 66) = 43;
		*(sbyte*)((nint)p + 67) = 47;
		*(sbyte*)((nint)p + 68) = 61;
		// Offsets 56 to 65 now hold '0' to '9', 66 holds '+', 67 holds '/' and 68 holds '=', which
		// is why the decoder treats index 64 as padding.
		return 0;
	}

	/// <summary>
	/// Stores the HRESULT in the first 4 bytes and returns the same pointer, so the call can be
	/// used as an expression.
	/// </summary>
	internal unsafe static CAtlException* AtlExceptionConstruct(CAtlException* p, int hr)
	{
		*(int*)checked((nint)p) = hr;
		return p;
	}

	internal unsafe static CComBSTR* ComBstrAssign(CComBSTR* p, sbyte* pSrc)
	{
		// The old BSTR is released before the conversion. If A2WBSTR fails, the slot ends up
		// holding its null result and not a freed pointer.
		SysFreeString(*(char**)p);
		char* ptr = A2WBSTR(pSrc, -1);
		*(int*)checked((nint)p) = (int)ptr;
		// A null result is a failure only when the source was non-null. Assigning a null source
		// leaves a null BSTR without calling qv.
		if ((ptr == null && pSrc != null) ? true : false)
		{
			qv(-2147024882);
		}
		return p;
	}

	/// <summary>
	/// Frees the BSTR in the first slot; SysFreeString accepts null, so an empty CComBSTR needs no
	/// check. The slot is not cleared.
	/// </summary>
	internal unsafe static void ComBstrDestruct(CComBSTR* p)
	{
		SysFreeString(*(char**)p);
	}

	internal static uint GetDefaultValue()
	{
		return 3u;
	}

	internal unsafe static void DataDestruct(CData* p)
	{
		// The CoTaskMem buffer at offset 0 is freed only when the word at offset 8 is non-zero and
		// the pointer itself is non-null. Neither field is cleared afterwards.
		if (*(int*)((nint)p + 8) != 0)
		{
			uint num = (uint)(*(int*)p);
			if (num != 0)
			{
				CoTaskMemFree((void*)num);
			}
		}
	}

	/// <summary>
	/// Writes the value most significant byte first into 4 bytes at i_lpbData; for example
	/// 0x12345678 becomes 12 34 56 78. The object pointer is not read and the result is always 0.
	/// </summary>
	internal unsafe static int DataWriteDword(CData* p, uint o_dw, byte* i_lpbData)
	{
		*(sbyte*)i_lpbData = (sbyte)(o_dw >> 24);
		i_lpbData++;
		*(sbyte*)i_lpbData = (sbyte)(o_dw >> 16);
		i_lpbData++;
		*(sbyte*)i_lpbData = (sbyte)(o_dw >> 8);
		((sbyte*)i_lpbData)[1] = (sbyte)o_dw;
		return 0;
	}

	/// <summary>
	/// VariantClear releases what the variant holds and resets it; its HRESULT is discarded.
	/// </summary>
	internal unsafe static void ComVariantDestruct(CComVariant* p)
	{
		VariantClear((tagVARIANT*)p);
	}

	internal unsafe static CComBSTR* ComBstrConstruct(CComBSTR* p, sbyte* pSrc)
	{
		// A null source yields a null BSTR. A non-null one is converted by A2WBSTR with length -1,
		// meaning up to the terminator, and a null result goes to qv as out-of-memory.
		if (pSrc != null)
		{
			char* ptr = A2WBSTR(pSrc, -1);
			*(int*)checked((nint)p) = (int)ptr;
			if (ptr == null)
			{
				qv(-2147024882);
			}
		}
		else
		{
			*(int*)checked((nint)p) = 0;
		}
		return p;
	}

	internal unsafe static CComBSTR* ComBstrConstruct(CComBSTR* p, int nSize)
	{
		// A negative size goes to qv as invalid-argument, and a size of 0 yields a null BSTR
		// without allocating.
		if (nSize < 0)
		{
			qv(-2147024809);
		}
		if (nSize == 0)
		{
			*(int*)checked((nint)p) = 0;
		}
		else
		{
			// With a null source, SysAllocStringLen reserves nSize characters plus the terminator
			// and leaves the content uninitialized.
			char* ptr = SysAllocStringLen(null, (uint)nSize);
			*(int*)checked((nint)p) = (int)ptr;
			if (ptr == null)
			{
				qv(-2147024882);
			}
		}
		return p;
	}

	/// <summary>
	/// Length in characters of the held BSTR; SysStringLen returns 0 for a null BSTR.
	/// </summary>
	internal unsafe static uint ComBstrLength(CComBSTR* p)
	{
		return SysStringLen(*(char**)p);
	}

	internal unsafe static CComBSTR* ComBstrAssign(CComBSTR* p, char* pSrc)
	{
		char* ptr = *(char**)p;
		// Assigning the BSTR already held does nothing. Without this check the source would be
		// freed and then copied.
		if (pSrc != (char*)((void*)ptr))
		{
			SysFreeString(ptr);
			if (pSrc != null)
			{
				ptr = SysAllocString(pSrc);
				*(int*)checked((nint)p) = (int)ptr;
				if (ptr == null)
				{
					qv(-2147024882);
				}
			}
			else
			{
				*(int*)checked((nint)p) = 0;
			}
		}
		return p;
	}

	/// <summary>
	/// Replaces the managed dialog object behind the GCHandle at offset 8 through
	/// ResetDialogWrapper, which disposes the previous object when it differs; returns 0.
	/// </summary>
	internal unsafe static int ProgressWrapperSetImplementation(CExportDialogProgressDialogWrapper* p, IExportDialogProgressDialogWrapper dialogImplementation)
	{
		ResetDialogWrapper((ay*)((nint)p + 8), dialogImplementation);
		return 0;
	}

	/// <summary>
	/// Each ProgressWrapper method forwards to the managed IExportDialogProgressDialogWrapper whose
	/// GCHandle sits at offset 8 and then returns 0. An exception thrown by the managed call
	/// propagates to the caller instead of becoming an HRESULT.
	/// </summary>
	internal unsafe static int ProgressWrapperInit(CExportDialogProgressDialogWrapper* p, uint ulhWnd, int bButtonDisplayed)
	{
		IExportDialogProgressDialogWrapper iExportDialogProgressDialogWrapper = GetDialogWrapper((az*)((nint)p + 8));
		int num = bButtonDisplayed;
		// The window handle arrives as a 32-bit value and is widened into an IntPtr, and any
		// non-zero bButtonDisplayed counts as true.
		IntPtr wnd = new IntPtr((long)ulhWnd);
		bool showButton = num != 0;
		iExportDialogProgressDialogWrapper.Init(wnd, showButton);
		return 0;
	}

	internal unsafe static int ProgressWrapperSetTitle(CExportDialogProgressDialogWrapper* p, char* bstrTitle)
	{
		IExportDialogProgressDialogWrapper iExportDialogProgressDialogWrapper = GetDialogWrapper((az*)((nint)p + 8));
		// PtrToStringBSTR copies the text into a managed string; the BSTR is not freed here.
		string text = Marshal.PtrToStringBSTR((IntPtr)bstrTitle);
		iExportDialogProgressDialogWrapper.SetTitle(text);
		return 0;
	}

	internal unsafe static int ProgressWrapperSetCancelMessageConfirm(CExportDialogProgressDialogWrapper* p, char* bstrTitle, char* bstrMessage)
	{
		IExportDialogProgressDialogWrapper iExportDialogProgressDialogWrapper = GetDialogWrapper((az*)((nint)p + 8));
		// Both BSTRs are converted first. The managed method takes the title first and the message
		// second, the reverse of the order they are converted in.
		string text = Marshal.PtrToStringBSTR((IntPtr)bstrMessage);
		string text2 = Marshal.PtrToStringBSTR((IntPtr)bstrTitle);
		iExportDialogProgressDialogWrapper.SetCancelMessageConfirm(text2, text);
		return 0;
	}

	internal unsafe static int ProgressWrapperSetCancelMessageInfo(CExportDialogProgressDialogWrapper* p, char* bstrMessage)
	{
		IExportDialogProgressDialogWrapper iExportDialogProgressDialogWrapper = GetDialogWrapper((az*)((nint)p + 8));
		string text = Marshal.PtrToStringBSTR((IntPtr)bstrMessage);
		iExportDialogProgressDialogWrapper.SetCancelMessageInfo(text);
		return 0;
	}

	internal unsafe static int ProgressWrapperShowButton(CExportDialogProgressDialogWrapper* p, int bShow)
	{
		IExportDialogProgressDialogWrapper iExportDialogProgressDialogWrapper = GetDialogWrapper((az*)((nint)p + 8));
		int num = bShow;
		bool show = num != 0;
		iExportDialogProgressDialogWrapper.ShowButton(show);
		return 0;
	}

	internal unsafe static int ProgressWrapperSetProgressInfo(CExportDialogProgressDialogWrapper* p, char* bstrTitle)
	{
		IExportDialogProgressDialogWrapper iExportDialogProgressDialogWrapper = GetDialogWrapper((az*)((nint)p + 8));
		string text = Marshal.PtrToStringBSTR((IntPtr)bstrTitle);
		iExportDialogProgressDialogWrapper.SetProgressInfo(text);
		return 0;
	}

	internal unsafe static int ProgressWrapperShow(CExportDialogProgressDialogWrapper* p)
	{
		GetDialogWrapper((az*)((nint)p + 8)).Show();
		return 0;
	}

	internal unsafe static int ProgressWrapperHide(CExportDialogProgressDialogWrapper* p)
	{
		GetDialogWrapper((az*)((nint)p + 8)).Hide();
		return 0;
	}

	internal unsafe static int ProgressWrapperStepIt(CExportDialogProgressDialogWrapper* p, int nStep)
	{
		GetDialogWrapper((az*)((nint)p + 8)).StepIt(nStep);
		return 0;
	}

	internal unsafe static int ProgressWrapperSetRange(CExportDialogProgressDialogWrapper* p, int nMin, int nMax)
	{
		GetDialogWrapper((az*)((nint)p + 8)).SetRange(nMin, nMax);
		return 0;
	}

	internal unsafe static int ProgressWrapperFinish(CExportDialogProgressDialogWrapper* p)
	{
		GetDialogWrapper((az*)((nint)p + 8)).Finish();
		return 0;
	}

	/// <summary>
	/// The slot holds a GCHandle as a 32-bit integer. The cast rebuilds the handle, and its target
	/// is cast to the interface, giving null for an empty handle and InvalidCastException for a
	/// target of another type.
	/// </summary>
	[SecuritySafeCritical]
	internal unsafe static IExportDialogProgressDialogWrapper GetDialogWrapper(az* p)
	{
		GCHandle gCHandle = (GCHandle)checked((IntPtr)(*(int*)p));
		return (IExportDialogProgressDialogWrapper)gCHandle.Target;
	}

	/// <summary>
	/// Frees the handle and zeroes the slot. It must run once, after the last Get or Set on that
	/// slot.
	/// </summary>
	[SecurityCritical]
	[DebuggerStepThrough]
	internal unsafe static void FreeDialogWrapperHandle(az* p)
	{
		GCHandle gCHandle = (GCHandle)checked((IntPtr)(*(int*)p));
		gCHandle.Free();
		*(int*)checked((nint)p) = 0;
	}

	internal unsafe static void ResetDialogWrapper(ay* p, IExportDialogProgressDialogWrapper new_ptr)
	{
		// Setting the object already held does nothing, so that object is not disposed while it is
		// still in use.
		if (GetDialogWrapper((az*)p) != new_ptr)
		{
			int num = ((GetDialogWrapper((az*)p) != null) ? 1 : 0);
			if ((byte)num != 0)
			{
				// The previous target is disposed only if it implements IDisposable, and a null
				// previous target is skipped.
				IDisposable disposable = GetDialogWrapper((az*)p) as IDisposable;
				if (disposable != null)
				{
					disposable.Dispose();
				}
			}
			// The same GCHandle is reused and only its Target changes, so the value stored in the
			// slot stays the same.
			SetDialogWrapper((az*)p, new_ptr);
		}
	}

	/// <summary>
	/// Retargets the existing handle; the slot must already hold a GCHandle that has been allocated
	/// and not yet freed.
	/// </summary>
	[DebuggerStepThrough]
	[SecurityCritical]
	internal unsafe static az* SetDialogWrapper(az* p, IExportDialogProgressDialogWrapper t)
	{
		GCHandle gCHandle = (GCHandle)checked((IntPtr)(*(int*)p));
		gCHandle.Target = t;
		return p;
	}

	internal unsafe static void RegObjectBaseDestruct(bj* p)
	{
	}

	/// <summary>
	/// Frees up to three CoTaskMem buffers, at offsets 0, 8 and 4, and zeroes each slot after
	/// freeing it, so a second call finds nothing to free.
	/// </summary>
	internal unsafe static void CompressDestruct(CCompress* p)
	{
		uint num = (uint)(*(int*)p);
		if (num != 0)
		{
			CoTaskMemFree((void*)num);
			*(int*)p = 0;
		}
		num = (uint)(*(int*)((nint)p + 8));
		if (num != 0)
		{
			CoTaskMemFree((void*)num);
			*(int*)((nint)p + 8) = 0;
		}
		num = (uint)(*(int*)((nint)p + 4));
		if (num != 0)
		{
			CoTaskMemFree((void*)num);
			*(int*)((nint)p + 4) = 0;
		}
	}

	/// <summary>
	/// Layout: offset 0 holds the root key, 4 the opened key handle, 8 the access mask that handle
	/// was opened with, and from 12 a copy of the path of at most 255 bytes. The handle and mask
	/// start at 0, so the first RegistryEnsureAccess call that asks for any access opens the key.
	/// </summary>
	internal unsafe static CRegistry* RegistryConstruct(CRegistry* p, HKEY__* hRoot, sbyte* szRegLocation)
	{
		strcpy_s(((sbyte*)p) + 12, 255u, szRegLocation);
		*(int*)((nint)p + 8) = 0;
		*(int*)((nint)p + 4) = 0;
		*(int*)checked((nint)p) = (int)hRoot;
		return p;
	}

	/// <summary>
	/// Closes the opened key if there is one; the slot is not cleared.
	/// </summary>
	internal unsafe static void RegistryDestruct(CRegistry* p)
	{
		uint num = (uint)(*(int*)((nint)p + 4));
		if (num != 0)
		{
			RegCloseKey((HKEY__*)((void*)num));
		}
	}

	internal unsafe static int RegistryEnsureAccess(CRegistry* p, uint samAccessRequired)
	{
		int result = 0;
		uint num = (uint)(*(int*)((nint)p + 8));
		// Reopening is skipped when every required bit is already in the held mask; for example,
		// holding 0x3 and asking for 0x1 returns 0 at once.
		if ((num & samAccessRequired) != samAccessRequired)
		{
			// The new mask is the union of the held and required masks, so access granted earlier
			// is kept: holding 0x1 and asking for 0x2 reopens with 0x3.
			uint num2 = num | samAccessRequired;
			HKEY__** ptr = (HKEY__**)((nint)p + 4);
			num = (uint)(*(int*)ptr);
			// The old handle is closed and the mask cleared before reopening. If the open then
			// fails, the object holds no key, and a later call starts over from mask 0.
			if (num != 0)
			{
				RegCloseKey((HKEY__*)((void*)num));
				*(int*)ptr = 0;
				*(int*)((nint)p + 8) = 0;
			}
			int num3 = RegOpenKeyExA((HKEY__*)(*(int*)p), ((sbyte*)p) + 12, 0u, num2, ptr);
			if (num3 != 0)
			{
				int num4;
				// RegOpenKeyExA returns a Win32 code. A positive code becomes an HRESULT by
				// keeping its low 16 bits under 0x80070000, so 2 becomes 0x80070002; 0 and
				// negative values pass through unchanged.
				if (num3 <= 0)
				{
					num4 = num3;
				}
				else
				{
					int num5 = num3 & 0xFFFF;
					num4 = num5 | unchecked((int)0x80070000);
				}
				result = num4;
			}
			else
			{
				*(int*)((nint)p + 8) = (int)num2;
			}
		}
		return result;
	}

	internal unsafe static CCryptor* CryptorConstruct(CCryptor* p)
	{
		*(int*)checked((nint)p) = 0;
		return p;
	}

	internal unsafe static void ContainerDestruct(cc* p)
	{
		uh(p);
	}

	/// <summary>
	/// The vector keeps its begin, end and capacity-end pointers at offsets 0, 4 and 8. When there
	/// is spare room the element is copied into place; when end equals capacity-end the insertion
	/// goes to uv with the current end position.
	/// </summary>
	internal unsafe static aq* StringVectorPushBack(bx* p, aq* t)
	{
		uint num = (uint)(*(int*)unchecked((nint)p + 4L));
		if (num != *(uint*)unchecked((nint)p + 8L))
		{
			return StringVectorEmplaceBack(p, t);
		}
		int num2 = (int)num;
		return uv(p, num2, t);
	}

	internal unsafe static aq* StringVectorEmplaceBack(bx* p, aq* t)
	{
		aq* ptr = (aq*)(*(int*)((nint)p + 4));
		// Each element is one pointer to ATL string characters, and the string's CStringData
		// header lies 16 bytes before them. The header is passed to ut, and the slot stores the
		// returned header plus 16.
		CStringData* ptr2 = ut((CStringData*)(*(int*)t - 16));
		*(int*)ptr = (int)((nint)ptr2 + 16);
		// Returns the slot just filled and moves the end pointer forward by one 4-byte element. No
		// capacity check is made here; StringVectorPushBack makes it before calling.
		int num = *(int*)((nint)p + 4);
		aq* result = (aq*)num;
		*(int*)((nint)p + 4) = num + 4;
		return result;
	}

	internal unsafe static void StringVectorDestruct(bx* p)
	{
		ui(p);
	}

	internal unsafe static void CharVectorDestruct(ca* p)
	{
		uk(p);
	}

	/// <summary>
	/// Passes the CStringData header, found 16 bytes before the character pointer, to vx.
	/// </summary>
	internal unsafe static void AtlStringDestruct(aq* p)
	{
		vx((CStringData*)(*(int*)p - 16));
	}

	/// <summary>
	/// A null slot is skipped; otherwise the char vector it points to is passed to uk.
	/// </summary>
	internal unsafe static void OwnedVectorDestruct(ce* p)
	{
		uint num = (uint)(*(int*)p);
		if (num != 0)
		{
			uk((ca*)num);
		}
	}

	/// <summary>
	/// Only the element pointer is stored; the container argument is not kept.
	/// </summary>
	internal unsafe static cb* IteratorConstruct(cb* p, sbyte* _Parg, _Container_base0* _Pvector)
	{
		*(int*)checked((nint)p) = (int)_Parg;
		return p;
	}

	/// <summary>
	/// Walks the 4-byte elements from _First up to, but not including, _Last and passes each
	/// string's header to vx. The element storage itself is not freed.
	/// </summary>
	internal unsafe static void StringVectorDestroyRange(bx* p, aq* _First, aq* _Last)
	{
		aq* ptr = _First;
		if (_First != _Last)
		{
			do
			{
				vx((CStringData*)(*(int*)ptr - 16));
				ptr = (aq*)((nint)ptr + 4);
			}
			while (ptr != _Last);
		}
	}

	internal unsafe static void CharVectorBuyRaw(ca* p, uint _Newcapacity)
	{
		void* ptr;
		sbyte** ptr2 = (sbyte**)unchecked((nint)p + 4L);
		nint num = (nint)p + 8;
		// Requests of 4096 bytes or more go through AllocateAligned, smaller ones through plain
		// new, and 0 allocates nothing. Begin and end then both point at the new block, so the
		// vector is empty, with capacity-end at begin plus _Newcapacity.
		if (_Newcapacity >= 4096)
		{
			ptr = AllocateAligned(_Newcapacity);
		}
		else if (_Newcapacity != 0)
		{
			ptr = @new(_Newcapacity);
		}
		else
		{
			ptr = null;
		}
		*(int*)p = (int)ptr;
		*(int*)ptr2 = (int)ptr;
		*(int*)num = checked((int)((void*)((IntPtr)ptr + (int)_Newcapacity)));
	}

	/// <summary>
	/// Measures the byte length by scanning to the terminating zero, counting a null source as
	/// length 0, then builds the string through uu with that length.
	/// </summary>
	internal unsafe static aq* AtlStringConstruct(aq* p, sbyte* pszSrc)
	{
		int nLength;
		if (pszSrc == null)
		{
			nLength = 0;
		}
		else
		{
			sbyte* ptr = pszSrc;
			if (*pszSrc != 0)
			{
				do
				{
					ptr++;
				}
				while (*ptr != 0);
			}
			nLength = checked((int)(unchecked(ptr) - unchecked(pszSrc)));
		}
		uu((ar*)p, pszSrc, nLength);
		return p;
	}

	internal unsafe static void SimpleStringDestruct(ar* p)
	{
		vx((CStringData*)(*(int*)p - 16));
	}

	internal unsafe static void CharVectorDestroyRange(ca* p, sbyte* _First, sbyte* _Last)
	{
	}

	/// <summary>
	/// Adds only when int.MaxValue - tLeft is at least tRight; otherwise it passes the
	/// arithmetic-overflow HRESULT to qv and returns 0. For example, 2147483600 + 100 fails because
	/// only 47 is left.
	/// </summary>
	internal static int SafeAddInt(int tLeft, int tRight)
	{
		int result = default(int);
		if (int.MaxValue - tLeft >= tRight)
		{
			result = tLeft + tRight;
		}
		else
		{
			qv(-2147024362);
		}
		return result;
	}

	/// <summary>
	/// Capacity in elements is the byte span from begin to capacity-end divided by 4. The proposal
	/// is capacity plus half, so 10 becomes 15, but never less than _Newsize, so asking for 20
	/// gives 20. If adding half would pass 1073741823, the most 4-byte elements a 32-bit address
	/// space can hold, _Newsize is returned as it is.
	/// </summary>
	internal unsafe static uint StringVectorCalculateGrowth(bx* p, uint _Newsize)
	{
		uint num = (uint)(*(int*)((nint)p + 8) - *(int*)p >> 2);
		uint num2 = num >> 1;
		if (num > 1073741823 - num2)
		{
			return _Newsize;
		}
		uint num3 = num2 + num;
		uint result = ((num3 < _Newsize) ? _Newsize : num3);
		return result;
	}

	/// <summary>
	/// A count above 1073741823 would overflow the multiply by 4, so it goes to tj before anything
	/// is allocated. Sizes of 4096 bytes or more use AllocateAligned, and a count of 0 returns
	/// null.
	/// </summary>
	internal unsafe static aq* StringVectorAllocate(cf* p, uint _Count)
	{
		if (_Count > 1073741823)
		{
			tj();
		}
		uint nBytes = _Count * 4u;
		void* ptr;
		if (nBytes >= 4096)
		{
			ptr = AllocateAligned(nBytes);
		}
		else if (nBytes != 0)
		{
			ptr = @new(nBytes);
		}
		else
		{
			ptr = null;
		}
		return (aq*)ptr;
	}

	/// <summary>
	/// Same 1.5x rule as the string vector, but counted in single bytes, with 2147483647 as the
	/// limit.
	/// </summary>
	internal unsafe static uint CharVectorCalculateGrowth(ca* p, uint _Newsize)
	{
		uint num = (uint)(*(int*)unchecked((nint)p + 8L) - *(int*)p);
		uint num2 = num >> 1;
		if (num > 2147483647 - num2)
		{
			return _Newsize;
		}
		uint num3 = num2 + num;
		uint result = ((num3 < _Newsize) ? _Newsize : num3);
		return result;
	}

	internal unsafe static void* AllocateAligned(uint _Bytes)
	{
		// Adds 35 bytes: up to 31 to reach a 32-byte boundary, plus 4 for the original pointer. If
		// the addition wraps around, the sum is not larger than _Bytes and tj is called.
		uint num = _Bytes + 35;
		if (num <= _Bytes)
		{
			tj();
		}
		uint num2 = (uint)@new(num);
		if (num2 != 0)
		{
			// Rounds up to the next 32-byte boundary and stores the raw pointer in the 4 bytes
			// just below it, so the original block can be found again from the aligned pointer.
			// For example, raw 0x1004 gives 0x1020, with 0x1004 written at 0x101C.
			uint num3 = num2 + 35 & 0xFFFFFFE0u;
			*(uint*)((nint)num3 - 4) = num2;
			return (void*)num3;
		}
		// A null result from new goes to _invalid_parameter_noinfo_noreturn instead of being
		// returned.
		_invalid_parameter_noinfo_noreturn();
		return null;
	}

	/// <summary>
	/// Passes each string header between begin (offset 0) and end (offset 4) to vx; the element
	/// storage itself is not freed here.
	/// </summary>
	internal unsafe static void StringBufferDestruct(cj* p)
	{
		aq* ptr;
		aq* ptr2 = (aq*)(*(int*)((nint)p + 4));
		ptr = (aq*)(*(int*)p);
		if (ptr != ptr2)
		{
			do
			{
				vx((CStringData*)(*(int*)ptr - 16));
				ptr = (aq*)((nint)ptr + 4);
			}
			while (ptr != ptr2);
		}
	}

	/// <summary>
	/// Copies the string into the slot at the end pointer the same way StringVectorEmplaceBack
	/// does, then moves the end forward by 4 bytes. Room must already be reserved, because no
	/// capacity is checked.
	/// </summary>
	internal unsafe static void StringBufferAppend(cj* p, aq* t)
	{
		aq* ptr = (aq*)(*(int*)((nint)p + 4));
		CStringData* ptr2 = ut((CStringData*)(*(int*)t - 16));
		*(int*)ptr = (int)((nint)ptr2 + 16);
		*(int*)((nint)p + 4) += 4;
	}

	/// <summary>
	/// Takes exactly the same steps as StringBufferAppend.
	/// </summary>
	internal unsafe static void StringBufferAppendCopy(cj* p, aq* t)
	{
		aq* ptr = (aq*)(*(int*)((nint)p + 4));
		CStringData* ptr2 = ut((CStringData*)(*(int*)t - 16));
		*(int*)ptr = (int)((nint)ptr2 + 16);
		*(int*)((nint)p + 4) += 4;
	}

	internal unsafe static int MemcpySafe(void* _Destination, uint _DestinationSize, void* _Source, uint _SourceSize)
	{
		// A zero-byte copy succeeds before any pointer is checked, so null pointers are accepted
		// when nothing is copied.
		if (_SourceSize == 0)
		{
			return 0;
		}
		// A null pointer sets errno to 22 (EINVAL), calls the invalid-parameter handler and
		// returns 22. A destination smaller than the source does the same with 34 (ERANGE).
		if (_Destination == null)
		{
			*_errno() = 22;
			_invalid_parameter_noinfo();
			return 22;
		}
		if (_Source == null)
		{
			*_errno() = 22;
			_invalid_parameter_noinfo();
			return 22;
		}
		if (_DestinationSize < _SourceSize)
		{
			*_errno() = 34;
			_invalid_parameter_noinfo();
			return 34;
		}
		// memmove is used, so overlapping source and destination ranges are copied correctly.
		memmove(_Destination, _Source, _SourceSize);
		return 0;
	}

	/// <summary>
	/// Builds an empty string header: offset 0 cleared, length and allocated length 0, reference
	/// count 2 at offset 12, then two zero characters. Because the count is above 1,
	/// SimpleStringPrepareWrite and SimpleStringGetBufferForWrite treat this empty string as shared
	/// and copy it before any write.
	/// </summary>
	internal unsafe static CNilStringData* NilStringDataConstruct(CNilStringData* p)
	{
		*(int*)checked((nint)p) = 0;
		*(int*)checked(unchecked((nint)p + 12L)) = 2;
		*(int*)checked(unchecked((nint)p + 4L)) = 0;
		*(int*)checked(unchecked((nint)p + 8L)) = 0;
		((short*)checked(unchecked((IntPtr)((void*)p) + 16)))[0] = 0;
		((short*)checked(unchecked((IntPtr)((void*)p) + 18)))[0] = 0;
		return p;
	}

	internal unsafe static void StringMgrDestruct(CAtlStringMgr* p)
	{
	}

	internal static void DoNothing()
	{
	}

	internal static void ThrowOutOfMemory()
	{
		qv(-2147024882);
	}

	internal unsafe static void SimpleStringPrepareWrite(ar* p, int nLength)
	{
		// Header fields used here: offset 4 is the current length, 8 the allocated length and 12
		// the reference count.
		CStringData* ptr = (CStringData*)(*(int*)p - 16);
		int num = *(int*)((nint)ptr + 4);
		// The target length is never below the current length, so existing characters are never
		// cut off.
		int num2 = ((num > nLength) ? num : nLength);
		nLength = num2;
		// A shared buffer, one with a count above 1, is handed to vy with the target length
		// instead of being grown in place.
		if ((byte)((*(int*)((nint)ptr + 12) > 1) ? 1 : 0) != 0)
		{
			vy(p, nLength);
			return;
		}
		num2 = *(int*)((nint)ptr + 8);
		// An unshared buffer that is already big enough is left as it is.
		if (num2 >= nLength)
		{
			return;
		}
		int num3 = num2;
		// Growth adds half the current allocation, or 1048576 once the allocation is above
		// 1073741824, and never lands below the target. For example, allocated 100 and needing 120
		// gives 150; needing 200 gives 200.
		int num4 = ((num3 > 1073741824) ? (num3 + 1048576) : (num3 / 2 + num3));
		int num5 = ((num4 < nLength) ? nLength : num4);
		num3 = num5;
		wa(p, num3);
	}

	internal unsafe static sbyte* SimpleStringGetBuffer(ar* p, int nLength)
	{
		if (nLength < 0)
		{
			qv(-2147024809);
		}
		CStringData* ptr = (CStringData*)(*(int*)p - 16);
		// One sign test covers both slow cases. (1 - refs) is negative when the buffer is shared,
		// (allocated - nLength) is negative when it is too small, and OR-ing two ints gives a
		// negative result when either is negative. For example, refs 1, allocated 10 and nLength
		// 12 give 0 | -2, which takes the slow path.
		if ((1 - *(int*)((nint)ptr + 12) | *(int*)((nint)ptr + 8) - nLength) < 0)
		{
			SimpleStringPrepareWrite(p, nLength);
		}
		// The character pointer is read again here because SimpleStringPrepareWrite may have
		// replaced the buffer.
		return *(sbyte**)p;
	}

	/// <summary>
	/// A null BSTR copies to null. Otherwise the copy is made by byte length, so embedded zeros and
	/// an odd byte count are reproduced exactly.
	/// </summary>
	internal unsafe static char* ComBstrCopy(CComBSTR* p)
	{
		uint num = (uint)(*(int*)p);
		if ((byte)((num == 0) ? 1 : 0) != 0)
		{
			return null;
		}
		if (num != 0)
		{
			uint num2 = SysStringByteLen((char*)((void*)num));
			return SysAllocStringByteLen(*(sbyte**)p, num2);
		}
		return SysAllocStringByteLen(null, 0u);
	}

	internal unsafe static CComBSTR* ComBstrAssign(CComBSTR* p, CComBSTR* src)
	{
		uint num = (uint)(*(int*)p);
		// Comparing the held pointers covers self-assignment, which would otherwise free the
		// source before copying it.
		if (num != *(uint*)src)
		{
			SysFreeString((char*)((void*)num));
			char* ptr = ComBstrCopy(src);
			*(int*)p = (int)ptr;
			// A null copy is an error only when the source held a string, since copying a null
			// BSTR gives null.
			if ((byte)((*(int*)src == 0) ? 1 : 0) == 0 && (byte)((ptr == null) ? 1 : 0) != 0)
			{
				qv(-2147024882);
			}
		}
		return p;
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal unsafe static bool OperatorNameMatches(OperatorLocalizedOrIdNameEquals* p, _FINDROW_OPERATOR_INFO* opInfo)
	{
		// VarBstrCmp returns 1 for equal. The name being searched for, at offset 0, is compared
		// first with the field at offset 8 of the operator info and, if that differs, with the
		// field at offset 4; a match with either returns true. Both comparisons use locale 1024
		// and flags 0.
		int num = ((VarBstrCmp(*(char**)((nint)opInfo + 8), *(char**)p, 1024u, 0u) != 1) ? 1 : 0);
		if ((((byte)num != 0) ? true : false) && VarBstrCmp(*(char**)((nint)opInfo + 4), *(char**)p, 1024u, 0u) != 1)
		{
			num = 0;
		}
		else
		{
			num = 1;
		}
		return (byte)num != 0;
	}

	internal unsafe static void FindRowOperatorsDestruct(CFindRowOperators* p)
	{
		wr((cv*)p);
	}

	internal unsafe static void OperatorNameEqualsDestruct(OperatorLocalizedOrIdNameEquals* p)
	{
		SysFreeString(*(char**)p);
	}

	/// <summary>
	/// The pointer at offset 0 points either at the inline buffer starting at offset 4 or at heap
	/// memory, and only heap memory is freed.
	/// </summary>
	internal unsafe static void ConvertBufferDestruct(cu* p)
	{
		char* ptr = *(char**)p;
		if (ptr != (char*)((nint)p + 4))
		{
			free(ptr);
		}
	}

	/// <summary>
	/// Same pattern as StringVectorPushBack for 12-byte operator entries: wo when there is room, wv
	/// at the end position when the vector is full.
	/// </summary>
	internal unsafe static _FINDROW_OPERATOR_INFO* OperatorVectorPushBack(cv* p, _FINDROW_OPERATOR_INFO* t)
	{
		uint num = (uint)(*(int*)unchecked((nint)p + 4L));
		if (num != *(uint*)unchecked((nint)p + 8L))
		{
			return wo(p, t);
		}
		int num2 = (int)num;
		return wv(p, num2, t);
	}

	internal unsafe static void OperatorVectorDestruct(cv* p)
	{
		wr(p);
	}

	internal unsafe static void AnsiToWideInit(cu* p, sbyte* psz, uint nCodePage)
	{
		// A null source leaves a null buffer pointer and converts nothing.
		if (psz == null)
		{
			*(int*)p = 0;
			return;
		}
		sbyte* ptr = psz;
		if (*psz != 0)
		{
			do
			{
				ptr++;
			}
			while (*ptr != 0);
		}
		// The count includes the terminating zero so the wide result is terminated as well; for
		// example "abc" gives 4.
		int num = checked((int)(unchecked(ptr) - unchecked(psz)) + 1);
		// The buffer is first sized to the byte count, one wide character per byte. Up to 128
		// characters fit in the inline buffer at offset 4; anything longer goes on the heap.
		AllocateConvertBuffer((char**)p, num, (char*)((int)p + 4), 128);
		if (0 == MultiByteToWideChar(nCodePage, 0u, psz, num, *(char**)p, num))
		{
			// On error 122, a buffer that is too small, the exact size is queried by passing a
			// null output, and the conversion is retried once.
			if (GetLastError() == 122)
			{
				int num2 = MultiByteToWideChar(nCodePage, 0u, psz, num, null, 0);
				AllocateConvertBuffer((char**)p, num2, (char*)((int)p + 4), 128);
				if (0 != MultiByteToWideChar(nCodePage, 0u, psz, num, *(char**)p, num2))
				{
					return;
				}
			}
			// Any other failure, or a failed retry, releases a heap buffer and hands the last
			// Win32 error to ThrowLastWin32Error.
			FreeConvertBuffer(*(char**)p, (char*)((int)p + 4), 128);
			ThrowLastWin32Error();
		}
	}

	internal unsafe static void FreeConvertBuffer(char* pBuff, char* pszFixedBuffer, int nFixedBufferLength)
	{
		if (pBuff != pszFixedBuffer)
		{
			free(pBuff);
		}
	}

	internal unsafe static void AllocateConvertBuffer(char** ppBuff, int nLength, char* pszFixedBuffer, int nFixedBufferLength)
	{
		// A null buffer pointer, a negative length or a null inline buffer goes to qv as
		// invalid-argument.
		if (ppBuff == null)
		{
			qv(-2147024809);
		}
		if (nLength < 0)
		{
			qv(-2147024809);
		}
		if (pszFixedBuffer == null)
		{
			qv(-2147024809);
		}
		uint num = (uint)(*(int*)ppBuff);
		// Four cases, depending on where the buffer is now and how much is needed: a heap buffer
		// grows through _recalloc, a heap buffer goes back to the inline buffer after free, the
		// inline buffer moves to the heap through calloc, or the inline buffer stays. For example,
		// starting inline with nLength 200 and 128 fixed, 400 bytes are allocated.
		if (num != (uint)pszFixedBuffer)
		{
			if (nLength > nFixedBufferLength)
			{
				// _recalloc keeps the old contents and zero-fills the growth. On failure the old
				// block stays where the unchanged pointer says.
				char* ptr = (char*)_recalloc((char*)((void*)num), (uint)nLength, 2u);
				if (ptr == null)
				{
					qv(-2147024882);
				}
				*(int*)ppBuff = (int)ptr;
			}
			else
			{
				free((void*)num);
				*(int*)ppBuff = (int)pszFixedBuffer;
			}
		}
		else if (nLength > nFixedBufferLength)
		{
			*(int*)ppBuff = (int)calloc((uint)nLength, 2u);
		}
		else
		{
			*(int*)ppBuff = (int)pszFixedBuffer;
		}
		// Catches a calloc failure, which the inline-to-heap branch does not check itself.
		if (*(int*)ppBuff == 0)
		{
			qv(-2147024882);
		}
	}

	/// <summary>
	/// Entries are 12 bytes, so capacity is the byte span divided by 12. The limit 357913941 is the
	/// most 12-byte entries whose total size fits in 32 bits; otherwise the 1.5x rule is the same.
	/// </summary>
	internal unsafe static uint OperatorVectorCalculateGrowth(cv* p, uint _Newsize)
	{
		uint num = (uint)(*(int*)unchecked((nint)p + 8L) - *(int*)p) / 12u;
		uint num2 = num >> 1;
		if (num > 357913941 - num2)
		{
			return _Newsize;
		}
		uint num3 = num2 + num;
		uint result = ((num3 < _Newsize) ? _Newsize : num3);
		return result;
	}

	/// <summary>
	/// A count above that limit goes to tj before it is multiplied by 12.
	/// </summary>
	internal unsafe static _FINDROW_OPERATOR_INFO* OperatorVectorAllocate(cw* p, uint _Count)
	{
		if (_Count > 357913941)
		{
			tj();
		}
		uint nBytes = _Count * 12u;
		void* ptr;
		if (nBytes >= 4096)
		{
			ptr = AllocateAligned(nBytes);
		}
		else if (nBytes != 0)
		{
			ptr = @new(nBytes);
		}
		else
		{
			ptr = null;
		}
		return (_FINDROW_OPERATOR_INFO*)ptr;
	}

	/// <summary>
	/// Turns the last Win32 error into an HRESULT: a positive code keeps its low 16 bits under
	/// 0x80070000, so 5 becomes 0x80070005, and 0 or a value that is negative as an int passes
	/// through. The result goes to qv even when GetLastError returned 0.
	/// </summary>
	internal static void ThrowLastWin32Error()
	{
		uint num = GetLastError();
		uint num2 = (((int)num <= 0) ? num : (num & 0xFFFFu | 0x80070000u));
		qv((int)num2);
	}

	internal unsafe static CComBSTR* ComBstrConstruct(CComBSTR* p, char* pSrc)
	{
		if (pSrc == null)
		{
			*(int*)p = 0;
		}
		else
		{
			char* ptr = SysAllocString(pSrc);
			*(int*)p = (int)ptr;
			if (ptr == null)
			{
				qv(-2147024882);
			}
		}
		return p;
	}

	/// <summary>
	/// Copies by byte length through ComBstrCopy; a null result is an error only when src held a
	/// string.
	/// </summary>
	[SpecialName]
	internal unsafe static CComBSTR* ComBstrConstruct(CComBSTR* p, CComBSTR* src)
	{
		char* ptr = ComBstrCopy(src);
		*(int*)p = (int)ptr;
		if ((byte)((*(int*)src == 0) ? 1 : 0) == 0 && (byte)((ptr == null) ? 1 : 0) != 0)
		{
			qv(-2147024882);
		}
		return p;
	}

	/// <summary>
	/// _mbsrchr searches from the end in multibyte characters, so a trail byte equal to _C is not
	/// mistaken for the character.
	/// </summary>
	internal unsafe static sbyte* _tcsrchr(sbyte* _S, uint _C)
	{
		return (sbyte*)_mbsrchr((byte*)_S, _C);
	}

	/// <summary>
	/// The compress state begins 4 bytes into the compressor object.
	/// </summary>
	internal unsafe static void CompressorDestruct(CCompressor* p)
	{
		CompressDestruct((CCompress*)((nint)p + 4));
	}

	internal unsafe static int StringCopyNWorker(sbyte* pszDest, uint cchDest, uint* pcchNewDestLength, sbyte* pszSrc, uint cchToCopy)
	{
		int num = 0;
		uint num2 = 0u;
		if (cchDest != 0)
		{
			uint num3 = cchToCopy;
			// The distance from destination to source lets pszDest[num4] read the source character
			// that lines up with the current destination position as both advance together.
			int num4 = (int)(pszSrc - pszDest);
			// Copying stops when cchToCopy characters are taken, when a zero is met, or when the
			// destination is full.
			do
			{
				if (num3 == 0)
				{
					break;
				}
				sbyte b = pszDest[num4];
				if (b == 0)
				{
					break;
				}
				*pszDest = b;
				pszDest++;
				cchDest--;
				num3--;
				num2++;
			}
			while (cchDest != 0);
		}
		// A full destination means the text did not fit. The last copied character is replaced by
		// the terminator, and the result is the insufficient-buffer HRESULT. For example, cchDest
		// 4 with "abcdef" leaves "abc" with length 3, and even "abc" into 3 leaves only "ab".
		if (cchDest == 0)
		{
			pszDest--;
			num2--;
			num = -2147024774;
		}
		*pszDest = 0;
		// The reported length does not count the terminator.
		if (pcchNewDestLength != null)
		{
			*(int*)pcchNewDestLength = (int)num2;
		}
		return num;
	}

	/// <summary>
	/// Runs yx on the object, then frees its 20 bytes only when bit 0 of A_0 is set, so one routine
	/// serves both in-place destruction and deletion; p is returned either way.
	/// </summary>
	internal unsafe static void* RepoObjectBagDeletingDestruct(RepoObjectBag* p, uint A_0)
	{
		yx(p);
		if ((A_0 & 1) != 0)
		{
			delete(p, 20u);
		}
		return p;
	}

	internal unsafe static void DwordVectorDestruct(dd* p)
	{
		xw(p);
	}

	/// <summary>
	/// The count at offset 4 is raised with overflow checking, which throws OverflowException past
	/// int.MaxValue, and the new count is returned.
	/// </summary>
	internal unsafe static uint ReferenceAddRef(de* p)
	{
		*(int*)unchecked((nint)p + 4L) = checked(*(int*)unchecked((nint)p + 4L) + 1);
		return (uint)(*(int*)unchecked((nint)p + 4L));
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal unsafe static bool AtlStringCheckImplicitLoad(aq* p, void* pv)
	{
		// A non-null value whose upper 16 bits are all zero is a resource ID packed into a
		// pointer, not a string address.
		if (pv != null && ((uint)pv & 0xFFFF0000u) == 0)
		{
			// Only the low 16 bits are used as the ID. ym picks the module, and when it returns
			// none nothing is loaded, yet the method still returns true.
			uint num = (uint)(ushort)(int)pv;
			HINSTANCE__* ptr = ym(num, 0);
			if (ptr != null)
			{
				yc(p, ptr, num);
			}
			return true;
		}
		return false;
	}

	/// <summary>
	/// A null argument goes to qv with E_FAIL. Otherwise _mbscmp compares as multibyte characters
	/// and returns a negative, zero or positive value.
	/// </summary>
	internal unsafe static int AtlStringCompare(aq* p, sbyte* psz)
	{
		if (psz == null)
		{
			qv(-2147467259);
		}
		return _mbscmp(*(byte**)p, (byte*)psz);
	}

	/// <summary>
	/// A shared buffer is first copied through vy at its current length, so writes do not reach the
	/// other holders; an unshared buffer is returned as it is.
	/// </summary>
	internal unsafe static sbyte* SimpleStringGetBufferForWrite(ar* p)
	{
		CStringData* ptr = (CStringData*)(*(int*)p - 16);
		if ((byte)((*(int*)((nint)ptr + 12) > 1) ? 1 : 0) != 0)
		{
			vy(p, *(int*)((nint)ptr + 4));
		}
		return *(sbyte**)p;
	}

	internal unsafe static void DwordVectorDestroyRange(dd* p, uint* _First, uint* _Last)
	{
	}

	/// <summary>
	/// Same 1.5x growth and 1073741823-element limit as the string vector, here for 4-byte DWORD
	/// elements.
	/// </summary>
	internal unsafe static uint DwordVectorCalculateGrowth(dd* p, uint _Newsize)
	{
		uint num = (uint)(*(int*)((nint)p + 8) - *(int*)p >> 2);
		uint num2 = num >> 1;
		if (num > 1073741823 - num2)
		{
			return _Newsize;
		}
		uint num3 = num2 + num;
		uint result = ((num3 < _Newsize) ? _Newsize : num3);
		return result;
	}

	/// <summary>
	/// Same size limit, tj call and allocation thresholds as StringVectorAllocate, returned as a
	/// DWORD pointer.
	/// </summary>
	internal unsafe static uint* DwordVectorAllocate(df* p, uint _Count)
	{
		if (_Count > 1073741823)
		{
			tj();
		}
		uint nBytes = _Count * 4u;
		void* ptr;
		if (nBytes >= 4096)
		{
			ptr = AllocateAligned(nBytes);
		}
		else if (nBytes != 0)
		{
			ptr = @new(nBytes);
		}
		else
		{
			ptr = null;
		}
		return (uint*)ptr;
	}

	/// <summary>
	/// String resources are stored 16 to a block under resource type 6, with blocks numbered from
	/// 1, so the block is (id &gt;&gt; 4) + 1; id 35 lies in block 3. A missing block gives null;
	/// otherwise yl finds the entry inside it.
	/// </summary>
	internal unsafe static ATLSTRINGRESOURCEIMAGE* GetStringResourceImage(HINSTANCE__* hInstance, uint id)
	{
		HRSRC__* ptr = FindResourceW(hInstance, (char*)(ushort)((id >> 4) + 1u), (char*)6);
		if (ptr == null)
		{
			return null;
		}
		return yl(hInstance, ptr, id);
	}

	/// <summary>
	/// Same checks and error codes as MemcpySafe, with overlap handled by memmove.
	/// </summary>
	internal unsafe static int MemmoveSafe(void* _Destination, uint _DestinationSize, void* _Source, uint _SourceSize)
	{
		if (_SourceSize == 0)
		{
			return 0;
		}
		if (_Destination == null)
		{
			*_errno() = 22;
			_invalid_parameter_noinfo();
			return 22;
		}
		if (_Source == null)
		{
			*_errno() = 22;
			_invalid_parameter_noinfo();
			return 22;
		}
		if (_DestinationSize < _SourceSize)
		{
			*_errno() = 34;
			_invalid_parameter_noinfo();
			return 34;
		}
		memmove(_Destination, _Source, _SourceSize);
		return 0;
	}

	/// <summary>
	/// Compares the GUID as four 32-bit words against 0, 0, 192 and 1174405120 and returns 1 only
	/// when all four match.
	/// </summary>
	internal unsafe static int InlineIsEqualUnknown(_GUID* rguid1)
	{
		int result = ((((*(uint*)rguid1 == 0) && (*(uint*)((nint)rguid1 + 4) == 0)) && (*(uint*)((nint)rguid1 + 8) == 192)) && (*(uint*)((nint)rguid1 + 12) == 1174405120)) ? 1 : 0;
		return result;
	}

	/// <summary>
	/// Returns 1 only when all four 32-bit words of the two GUIDs are equal, and 0 otherwise.
	/// </summary>
	internal unsafe static int InlineIsEqualGUID(_GUID* rguid1, _GUID* rguid2)
	{
		int result = ((((*(uint*)rguid1 == *(uint*)rguid2) && (*(uint*)((nint)rguid1 + 4) == *(uint*)((nint)rguid2 + 4))) && (*(uint*)((nint)rguid1 + 8) == *(uint*)((nint)rguid2 + 8))) && (*(uint*)((nint)rguid1 + 12) == *(uint*)((nint)rguid2 + 12))) ? 1 : 0;
		return result;
	}

	/// <summary>
	/// Returns how many characters come before the file name, that is, the position just after the
	/// last '\\', '/' or ':'. For example "C:\\dir\\file.txt" gives 7; a name with no separator
	/// gives 0, and so does null. Stepping is done with CharNextW.
	/// </summary>
	internal unsafe static uint FindFileNameOffset(char* lpszPathName)
	{
		if (lpszPathName == null)
		{
			return 0u;
		}
		char* ptr2 = lpszPathName;
		char* ptr3 = lpszPathName;
		if (*(ushort*)lpszPathName != 0)
		{
			char* ptr4;
			do
			{
				ptr4 = CharNextW(ptr2);
				char c = *ptr2;
				if (c == '\\' || c == '/' || c == ':')
				{
					ptr3 = ptr4;
				}
				ptr2 = ptr4;
			}
			while (*(ushort*)ptr4 != 0);
		}
		return (uint)(ptr3 - lpszPathName);
	}

	/// <summary>
	/// Compares the 16 bytes in order and stops at the first difference in either direction; it
	/// returns 1 only after all 16 bytes are equal.
	/// </summary>
	internal unsafe static int IsEqualGUID(_GUID* rguid1, _GUID* rguid2)
	{
		int result = 0;
		uint num = 16u;
		byte* ptr = (byte*)rguid1;
		byte* ptr2 = (byte*)rguid2;
		while (*ptr >= *ptr2)
		{
			if (*ptr > *ptr2)
			{
				break;
			}
			if (num == 1)
			{
				result = 1;
				break;
			}
			num--;
			ptr++;
			ptr2++;
		}
		return result;
	}

	/// <summary>
	/// Returns a pointer to the last '.' (46) that comes after the last '\\' (92). With no such dot
	/// it returns the terminating zero, so a non-null input never yields null. For example
	/// "a\\c.txt" returns ".txt", and "a.b\\c" returns the end of the string. Stepping uses
	/// CharNextA so double-byte characters are skipped whole.
	/// </summary>
	internal unsafe static sbyte* FindExtension(sbyte* psz)
	{
		if (psz == null)
		{
			return null;
		}
		sbyte* ptr = null;
		sbyte b = *psz;
		if (b != 0)
		{
			do
			{
				switch (b)
				{
				default:
					if (b == 92)
					{
						ptr = null;
					}
					break;
				case 46:
					ptr = psz;
					break;
				}
				psz = CharNextA(psz);
				b = *psz;
			}
			while (*psz != 0);
			if (ptr != null)
			{
				return ptr;
			}
		}
		return psz;
	}

	/// <summary>
	/// Keeps the critical section at offset 0 and an owned flag at offset 4; the flag is set only
	/// after EnterCriticalSection returns.
	/// </summary>
	internal unsafe static dz* CritSecLockConstruct(dz* p, CComCriticalSection* cs, [MarshalAs(UnmanagedType.U1)] bool bInitialLock)
	{
		*(int*)checked((nint)p) = (int)cs;
		*(sbyte*)unchecked((nint)p + 4L) = 0;
		if (bInitialLock)
		{
			EnterCriticalSection((_RTL_CRITICAL_SECTION*)((void*)cs));
			*(sbyte*)unchecked((nint)p + 4L) = 1;
		}
		return p;
	}

	/// <summary>
	/// Leaves the section only when the flag says it is held, then clears the flag, so a second
	/// unlock, or one after a constructor that did not lock, does nothing.
	/// </summary>
	internal unsafe static void CritSecUnlock(dz* p)
	{
		if (checked(*(byte*)unchecked((nint)p + 4L)) != 0)
		{
			LeaveCriticalSection(*(_RTL_CRITICAL_SECTION**)p);
			*(sbyte*)unchecked((nint)p + 4L) = 0;
		}
	}

	/// <summary>
	/// Every interface request is answered with E_NOTIMPL, and AddRef and Release report the fixed
	/// values 1 and 0, so reference counting does not govern this object's lifetime.
	/// </summary>
	internal unsafe static int RegObjectQueryInterface(CRegObject* p, _GUID* A_0, void** A_1)
	{
		return -2147467263;
	}

	internal unsafe static uint RegObjectAddRef(CRegObject* p)
	{
		return 1u;
	}

	internal unsafe static uint RegObjectRelease(CRegObject* p)
	{
		return 0u;
	}

	internal unsafe static void SimpleMapDestruct(ec* p)
	{
		SimpleMapRemoveAll(p);
	}

	/// <summary>
	/// Frees the key array at offset 0 and the value array at offset 4 and sets the count at offset
	/// 8 to 0. The keys and values those arrays point to are not freed.
	/// </summary>
	internal unsafe static void SimpleMapRemoveAll(ec* p)
	{
		uint num = (uint)(*(int*)p);
		if (num != 0)
		{
			free((void*)num);
			*(int*)p = 0;
		}
		num = (uint)(*(int*)unchecked((nint)p + 4L));
		if (num != 0)
		{
			free((void*)num);
			*(int*)unchecked((nint)p + 4L) = 0;
		}
		*(int*)unchecked((nint)p + 8L) = 0;
	}

	internal unsafe static int RegObjectClearReplacements(CRegObject* p)
	{
		return zw((CExpansionVector*)((nint)p + 4));
	}

	/// <summary>
	/// Copies lp into lpDest, doubling each apostrophe, and writes a terminator whenever
	/// destSizeInChars is non-zero. num counts output characters and stops at destSizeInChars - 1
	/// to leave room for the zero, and a doubled quote that would not fit is dropped. For example
	/// "it's" with size 10 gives "it''s".
	/// </summary>
	internal unsafe static void EscapeSingleQuotes(char* lpDest, uint destSizeInChars, char* lp)
	{
		if (destSizeInChars != 0)
		{
			uint num = 0u;
			if (0 < destSizeInChars - 1)
			{
				do
				{
					ushort num2 = *(ushort*)lp;
					if (num2 == 0)
					{
						break;
					}
					*(ushort*)lpDest = num2;
					lpDest++;
					if (*(short*)lp == '\'')
					{
						num++;
						if (num < destSizeInChars - 1)
						{
							*(short*)lpDest = 39;
							lpDest++;
						}
					}
					lp++;
					num++;
				}
				while (num < destSizeInChars - 1);
			}
			*(short*)lpDest = 0;
		}
	}

	/// <summary>
	/// Measures src in characters, counting null as 0, then has aau copy len + 1 characters,
	/// terminator included, as bytes into a destination of maxSize characters. Returns true only
	/// when aau returns 0.
	/// </summary>
	[return: MarshalAs(UnmanagedType.U1)]
	internal unsafe static bool ocscpy_s(char* dest, uint maxSize, char* src)
	{
		int num;
		if (src == null)
		{
			num = 0;
		}
		else
		{
			char* ptr = src;
			if (*(short*)src != 0)
			{
				do
				{
					ptr++;
				}
				while (*(short*)ptr != 0);
			}
			num = (int)(ptr - src);
		}
		return (byte)((aau((void*)dest, maxSize << 1, (void*)src, (uint)(num * 2 + 2)) == 0) ? 1 : 0) != 0;
	}

	/// <summary>
	/// Releases with array delete and clears the slot, so a repeat call deletes null.
	/// </summary>
	internal unsafe static void FreeAnsiArray(ef* p)
	{
		DeleteArray(*(void**)p);
		*(int*)p = 0;
	}

	internal unsafe static void FreeWideArray(eg* p)
	{
		DeleteArray(*(void**)p);
		*(int*)p = 0;
	}

	internal unsafe static void KeyPlacementCleanup(void* A_0, sbyte** A_1)
	{
	}

	internal unsafe static void ValuePlacementCleanup(void* A_0, char** A_1)
	{
	}

	internal unsafe static int SimpleMapAdd(ec* p, sbyte** key, char** val)
	{
		int* ptr = (int*)((nint)p + 8);
		// Grows the key array to count + 1 pointers; if that fails, 0 is returned and the map is
		// unchanged.
		sbyte** ptr2 = (sbyte**)_recalloc(*(void**)p, (uint)(*ptr + 1), 4u);
		if (ptr2 == null)
		{
			return 0;
		}
		*(int*)p = (int)ptr2;
		int* ptr3 = (int*)((nint)p + 4);
		// If the value array cannot grow, the key array keeps its larger block but the count stays
		// the same, so the map still holds the same pairs.
		char** ptr4 = (char**)_recalloc(*(void**)ptr3, (uint)(*ptr + 1), 4u);
		if (ptr4 == null)
		{
			return 0;
		}
		*ptr3 = (int)ptr4;
		// The new pair goes at index count in both arrays. Only the pointers are stored, so the
		// map neither copies nor frees the key and value data.
		int num = *ptr;
		int num2 = num * 4;
		sbyte** ptr5 = (sbyte**)(num2 + *(int*)p);
		bool flag = false;
		// The placement cleanup hooks run only if a store throws, and both are empty.
		try
		{
			if (ptr5 != null)
			{
				*ptr5 = *key;
			}
			flag = true;
		}
		finally
		{
			if (!flag)
			{
				KeyPlacementCleanup(ptr5, (sbyte**)(*(int*)p + num * 4));
			}
		}
		char** ptr6 = (char**)(*ptr3 + num2);
		bool flag2 = false;
		try
		{
			if (ptr6 != null)
			{
				*ptr6 = *val;
			}
			flag2 = true;
		}
		finally
		{
			if (!flag2)
			{
				ValuePlacementCleanup(ptr6, (char**)(*(int*)((nint)p + 4) + num * 4));
			}
		}
		*ptr = *ptr + 1;
		// The count was raised only after both stores, and 1 reports success.
		return 1;
	}

	internal unsafe static void AnsiTempBufferFreeHeap(eh* p)
	{
		free(*(void**)p);
	}

	/// <summary>
	/// Frees only when the pointer has moved off the inline buffer at offset 4.
	/// </summary>
	internal unsafe static void AnsiTempBufferDestruct(eh* p)
	{
		if (!(*(void**)p == (void*)((nint)p + 4)))
		{
			AnsiTempBufferFreeHeap(p);
		}
	}

	/// <summary>
	/// Same mapping as HResultFromWin32 applied to GetLastError, but the HRESULT is returned rather
	/// than passed to qv.
	/// </summary>
	internal static int LastErrorHResult()
	{
		uint num = GetLastError();
		uint num2 = (((int)num <= 0) ? num : (num & 0xFFFFu | 0x80070000u));
		return (int)num2;
	}

	/// <summary>
	/// A malloc failure goes to qv as out-of-memory, and the slot keeps its old pointer.
	/// </summary>
	internal unsafe static void AnsiTempBufferAllocateHeap(eh* p, uint nBytes)
	{
		void* ptr = malloc(nBytes);
		if (ptr == null)
		{
			qv(-2147024882);
		}
		*(int*)p = (int)ptr;
	}

	/// <summary>
	/// The product is computed in 64 bits, so an oversized request returns null instead of
	/// wrapping; 65536 by 65536 is 2^32, one past the 32-bit limit.
	/// </summary>
	internal unsafe static void* TaskMemAllocArray(uint nCount, uint nSize)
	{
		ulong num = (ulong)nCount * (ulong)nSize;
		if (num > uint.MaxValue)
		{
			return null;
		}
		uint num2 = (uint)num;
		return CoTaskMemAlloc(num2);
	}

	internal unsafe static CRegParser.CParseBuffer* ParseBufferConstruct(CRegParser.CParseBuffer* p, int nInitial)
	{
		int num;
		// An initial size below 100 is replaced by 1000: 50 gives 1000, while 200 stays 200.
		if (nInitial >= 100)
		{
			num = nInitial;
		}
		else
		{
			int num2 = 1000;
			num = num2;
		}
		int num3 = num;
		*(int*)p = 0;
		*(int*)unchecked((nint)p + 4L) = num3;
		// Layout: offset 0 is the used length, 4 the capacity and 8 the CoTaskMem buffer. A
		// successful allocation starts as an empty string; a failed one leaves the buffer null
		// even though the capacity is recorded.
		void* ptr = TaskMemAllocArray((uint)num3, 1u);
		*(int*)unchecked((nint)p + 8L) = (int)ptr;
		if (ptr != null)
		{
			*(sbyte*)ptr = 0;
		}
		return p;
	}

	/// <summary>
	/// CoTaskMemFree accepts null, so a construction whose allocation failed frees nothing.
	/// </summary>
	internal unsafe static void ParseBufferDestruct(CRegParser.CParseBuffer* p)
	{
		CoTaskMemFree((void*)(*(int*)unchecked((nint)p + 8L)));
	}

	internal unsafe static void RaiseNativeException(uint dwExceptionCode, uint dwExceptionFlags)
	{
		RaiseException(dwExceptionCode, dwExceptionFlags, 0u, null);
	}

	/// <summary>
	/// Same 64-bit size check as TaskMemAllocArray; on overflow null is returned and pvMemory is
	/// not touched.
	/// </summary>
	internal unsafe static void* TaskMemReallocArray(void* pvMemory, uint nCount, uint nSize)
	{
		ulong num = (ulong)nCount * (ulong)nSize;
		if (num > uint.MaxValue)
		{
			return null;
		}
		uint num2 = (uint)num;
		return CoTaskMemRealloc(pvMemory, num2);
	}

	internal unsafe static void AnsiHeapBufferFreeHeap(ek* p)
	{
		free(*(void**)p);
	}

	/// <summary>
	/// Same inline-or-heap rule as the ANSI temp buffer: only a pointer that has left the inline
	/// buffer at offset 4 is freed.
	/// </summary>
	internal unsafe static void AnsiHeapBufferDestruct(ek* p)
	{
		if (!(*(void**)p == (void*)((nint)p + 4)))
		{
			AnsiHeapBufferFreeHeap(p);
		}
	}

	internal unsafe static void AnsiHeapBufferAllocateHeap(ek* p, uint nBytes)
	{
		void* ptr = malloc(nBytes);
		if (ptr == null)
		{
			qv(-2147024882);
		}
		*(int*)p = (int)ptr;
	}

	internal unsafe static int RegKeySetMultiStringValue(CRegKey* p, sbyte* pszValueName, sbyte* pszValue)
	{
		// Walks the strings up to the empty one that ends the list, adding each string's length
		// plus its zero, so the byte count includes the final terminator; for example "a\0bc\0\0"
		// sums 2 + 3 + 1 = 6.
		if (pszValue != null)
		{
			sbyte* ptr = pszValue;
			uint num = 0u;
			uint num2;
			do
			{
				sbyte* ptr2 = ptr;
				while (*ptr2 != 0)
				{
					ptr2++;
				}
				num2 = (uint)(ptr2 - ptr) + 1;
				ptr += num2;
				num += num2;
			}
			while (num2 != 1);
			// Type 7 is REG_MULTI_SZ, and the key handle is read from offset 0 of the CRegKey.
			return RegSetValueExA(*(HKEY__**)p, pszValueName, 0u, 7u, (byte*)pszValue, num);
		}
		// A null value returns the Win32 code 13 without touching the registry.
		return 13;
	}

	/// <summary>
	/// Passes the arithmetic-overflow HRESULT to qv and returns 0 when the sum would pass
	/// uint.MaxValue; for example 4294967295 + 1 fails.
	/// </summary>
	internal static uint SafeAddUInt(uint tLeft, uint tRight)
	{
		uint result = default(uint);
		if (uint.MaxValue - tLeft >= tRight)
		{
			result = tLeft + tRight;
		}
		else
		{
			qv(-2147024362);
		}
		return result;
	}

	internal unsafe static void ByteBufferFreeHeap(el* p)
	{
		free(*(void**)p);
	}

	/// <summary>
	/// Inline buffer at offset 4; only a heap pointer is freed.
	/// </summary>
	internal unsafe static void ByteBufferDestruct(el* p)
	{
		if (!(*(void**)p == (void*)((nint)p + 4)))
		{
			ByteBufferFreeHeap(p);
		}
	}

	internal unsafe static void ByteBufferAllocateHeap(el* p, uint nBytes)
	{
		void* ptr = malloc(nBytes);
		if (ptr == null)
		{
			qv(-2147024882);
		}
		*(int*)p = (int)ptr;
	}

	/// <summary>
	/// The product of two uints always fits in a ulong, so checked cannot throw here. A product
	/// above uint.MaxValue, such as 65536 * 65536, goes to qv and the method returns 0.
	/// </summary>
	internal static uint SafeMultiplyUInt(uint tLeft, uint tRight)
	{
		ulong num = checked((ulong)tLeft * (ulong)tRight);
		if (num <= uint.MaxValue)
		{
			return (uint)num;
		}
		qv(-2147024362);
		return 0u;
	}

	/// <summary>
	/// Subtracting '0' maps digits to 0 to 9. Offsets 17 to 22 are 'A' to 'F' and 49 to 54 are 'a'
	/// to 'f', and both ranges give 10 to 15. Any other character gives 0 rather than an error: 'c'
	/// gives 12, 'g' gives 0.
	/// </summary>
	internal static byte HexCharToByte(sbyte ch)
	{
		int num = ch - 48;
		if (num >= 0 && num <= 9)
		{
			return (byte)num;
		}
		if (num >= 17 && num <= 22)
		{
			return (byte)(ch - 55);
		}
		if (num >= 49 && num <= 54)
		{
			return (byte)(ch - 87);
		}
		return 0;
	}

	/// <summary>
	/// Closes the key if it is open, clears the handle, and clears the word at offset 4 in every
	/// case.
	/// </summary>
	internal unsafe static void RegKeyClose(CRegKey* p)
	{
		uint num = (uint)(*(int*)p);
		if (num != 0)
		{
			RegCloseKey((HKEY__*)((void*)num));
			*(int*)p = 0;
		}
		*(int*)unchecked((nint)p + 4L) = 0;
	}

	/// <summary>
	/// Positive codes keep their low 16 bits under 0x80070000, so 2 becomes 0x80070002; 0 and codes
	/// that are negative as ints are returned unchanged.
	/// </summary>
	internal static int HResultFromWin32(uint nError)
	{
		uint num = (((int)nError <= 0) ? nError : (nError & 0xFFFFu | 0x80070000u));
		return (int)num;
	}

	/// <summary>
	/// Ignores the event and reports success; the status, notify and data handlers below do the
	/// same.
	/// </summary>
	internal unsafe static int SinkOnDisconnect(CConnectionSink* p, char* bstrReason)
	{
		return 0;
	}

	internal unsafe static int SinkOnStatus(CConnectionSink* p, _GUID guidItem, uint dwStatus, char* bstrStatus, char* bstrDescription)
	{
		return 0;
	}

	/// <summary>
	/// Copies exactly 272 bytes of notify info into a managed array and raises it through the
	/// managed sink source whose GCHandle is at offset 20. pNotifyInfo must point at that many
	/// readable bytes.
	/// </summary>
	internal unsafe static int SinkOnServerNotify(CConnectionSink* p, uint dwNotifyCode, _NOTIFYINFO* pNotifyInfo)
	{
		byte[] array = new byte[272];
		IntPtr destination = new IntPtr((void*)pNotifyInfo);
		Marshal.Copy(destination, array, 0, array.Length);
		ServerNotifyDto serverNotifyDto = new ServerNotifyDto
		{
			NotifyCode = dwNotifyCode,
			NotifyInfoBytes = array
		};
		GetSinkSource((eq*)((nint)p + 20)).RaiseServerNotify(serverNotifyDto);
		return 0;
	}

	internal unsafe static int SinkOnNotify(CConnectionSink* p, uint dwNotifyCode, _NOTIFYINFO* pNotifyInfo)
	{
		return 0;
	}

	internal unsafe static int SinkOnData(CConnectionSink* p, uint dwInstanceID, uint cbData, byte* pData)
	{
		return 0;
	}

	internal unsafe static int SinkSetCookie(CConnectionSink* p, uint i_dwCookie)
	{
		*(int*)((nint)p + 8) = (int)i_dwCookie;
		return 0;
	}

	/// <summary>
	/// Same GCHandle slot pattern as the dialog wrapper: the 32-bit slot value is turned back into
	/// a handle and its target cast to the interface.
	/// </summary>
	[SecuritySafeCritical]
	internal unsafe static IManagedConnectionSinkSource GetSinkSource(eq* p)
	{
		GCHandle gCHandle = (GCHandle)checked((IntPtr)(*(int*)p));
		return (IManagedConnectionSinkSource)gCHandle.Target;
	}

	[SecurityCritical]
	[DebuggerStepThrough]
	internal unsafe static void FreeSinkSourceHandle(eq* p)
	{
		GCHandle gCHandle = (GCHandle)checked((IntPtr)(*(int*)p));
		gCHandle.Free();
		*(int*)p = 0;
	}

	/// <summary>
	/// Allocates a GCHandle with no target and stores it as a 32-bit value. SetSinkSource later
	/// changes only its Target, and FreeSinkSourceHandle frees it and zeroes the slot.
	/// </summary>
	[DebuggerStepThrough]
	[SecuritySafeCritical]
	internal unsafe static eq* SinkSourceHandleConstruct(eq* p)
	{
		IntPtr intPtr = (IntPtr)GCHandle.Alloc(null);
		*(int*)p = (int)intPtr.ToPointer();
		return p;
	}

	/// <summary>
	/// Raises the count at offset 4 with overflow checking and returns the new count.
	/// </summary>
	internal unsafe static uint SinkAddRef(et* p)
	{
		*(int*)unchecked((nint)p + 4L) = checked(*(int*)unchecked((nint)p + 4L) + 1);
		return (uint)(*(int*)unchecked((nint)p + 4L));
	}

	[SecurityCritical]
	[DebuggerStepThrough]
	internal unsafe static eq* SetSinkSource(eq* p, IManagedConnectionSinkSource t)
	{
		GCHandle gCHandle = (GCHandle)checked((IntPtr)(*(int*)p));
		gCHandle.Target = t;
		return p;
	}

	internal unsafe static void RegisterExitHandler()
	{
		_atexit_m(&adb);
	}

	/// <summary>
	/// Handle -1 means no file is open. The flags at offset 4 start at 0, which makes
	/// TextFileFilterLine leave lines unchanged.
	/// </summary>
	internal unsafe static CTextFile* TextFileConstruct(CTextFile* p)
	{
		*(int*)p = -1;
		*(int*)unchecked((nint)p + 4L) = 0;
		return p;
	}

	/// <summary>
	/// Closes only a real handle and sets it back to -1, so calling again does nothing.
	/// </summary>
	internal unsafe static void TextFileClose(CTextFile* p)
	{
		uint num = (uint)(*(int*)p);
		if (num != uint.MaxValue)
		{
			CloseHandle((void*)num);
			*(int*)p = -1;
		}
	}

	internal unsafe static int TextFileOpen(CTextFile* p, sbyte* lpszFileName, uint dwFlags)
	{
		int result = 0;
		// Any open file is closed first, so reopening does not keep the old handle.
		uint num = (uint)(*(int*)p);
		if (num != uint.MaxValue)
		{
			CloseHandle((void*)num);
			*(int*)p = -1;
		}
		// Opens for reading only (0x80000000), with no sharing, only if the file already exists
		// (3), and with normal attributes (128).
		void* ptr3 = CreateFileA(lpszFileName, 2147483648u, 0u, null, 3u, 128u, null);
		*(int*)p = (int)ptr3;
		// On failure the slot holds -1 and the last Win32 error is returned as an HRESULT, so 2
		// becomes 0x80070002.
		if (ptr3 == (void*)(-1))
		{
			uint num2 = GetLastError();
			uint num3;
			if ((int)num2 <= 0)
			{
				num3 = num2;
			}
			else
			{
				uint num4 = num2 & 0xFFFFu;
				num3 = num4 | 0x80070000u;
			}
			result = (int)num3;
		}
		return result;
	}

	/// <summary>
	/// With no open file the result is E_UNEXPECTED; otherwise the file is moved to offset 0 from
	/// its start. SetFilePointer signals failure with 0xFFFFFFFF, which becomes the last-error
	/// HRESULT.
	/// </summary>
	internal unsafe static int TextFileRewind(CTextFile* p)
	{
		int result = 0;
		uint num = (uint)(*(int*)p);
		if (num == uint.MaxValue)
		{
			result = -2147418113;
		}
		else if (SetFilePointer((void*)num, 0, null, 0u) == uint.MaxValue)
		{
			uint num2 = GetLastError();
			uint num3;
			if ((int)num2 <= 0)
			{
				num3 = num2;
			}
			else
			{
				uint num4 = num2 & 0xFFFFu;
				num3 = num4 | 0x80070000u;
			}
			result = (int)num3;
		}
		return result;
	}

	internal unsafe static int TextFileFilterLine(CTextFile* p, sbyte* lpszLine, uint* pcbLine)
	{
		int num = 0;
		uint num2 = 0u;
		// With no flags at offset 4 the line is returned unchanged.
		if (*(int*)unchecked((nint)p + 4L) != 0)
		{
			uint num3 = (uint)(*(int*)pcbLine);
			// An empty line is accepted as it is.
			if (num3 == 0)
			{
				return 0;
			}
			// Works on a CoTaskMem copy one byte longer than the line, to hold the terminator. If
			// that copy cannot be allocated, the line is not touched and out-of-memory is
			// returned.
			void* ptr = CoTaskMemAlloc(num3 + 1u);
			if (ptr != null)
			{
				sbyte* ptr2 = (sbyte*)ptr;
				num2 = 0u;
				uint num4 = 0u;
				if (0 < (uint)(*(int*)pcbLine))
				{
					do
					{
						// Characters are copied only while flag bit 1 is clear.
						if ((*(int*)unchecked((nint)p + 4L) & 1) == 0)
						{
							ptr2[num2] = lpszLine[num4];
							num2++;
						}
						num4++;
					}
					while (num4 < (uint)(*(int*)pcbLine));
				}
				ptr2[num2] = 0;
				// Flag bit 2 trims trailing spaces (32) from the copy. The index wraps to
				// uint.MaxValue when it passes the first character, and that ends the loop. For
				// example "ab  " with flag 2 becomes "ab" with length 2.
				if ((*(int*)unchecked((nint)p + 4L) & 2) != 0)
				{
					uint num5 = num2 - 1u;
					if (num5 != uint.MaxValue)
					{
						while (ptr2[num5] == 32)
						{
							ptr2[num5] = 0;
							num2 = num2 - 1;
							num5 = num5 - 1;
							if (num5 == uint.MaxValue)
							{
								break;
							}
						}
					}
				}
				// The filtered text, never longer than the input, is copied back over the caller's
				// line, and its length replaces *pcbLine.
				lstrcpyA(lpszLine, ptr2);
				CoTaskMemFree(ptr);
				*(int*)pcbLine = (int)num2;
			}
			else
			{
				num = -2147024882;
			}
			return num;
		}
		return 0;
	}

	internal unsafe static int ComVariantAttach(CComVariant* p, tagVARIANT* pSrc)
	{
		// A null source gives E_INVALIDARG, and attaching a variant to itself succeeds without
		// change.
		if (pSrc == null)
		{
			return -2147024809;
		}
		if ((nuint)p == (nuint)pSrc)
		{
			return 0;
		}
		// The current content is released first; if that fails, its HRESULT is returned and
		// nothing is moved.
		int num = VariantClear((tagVARIANT*)p);
		if (num < 0)
		{
			return num;
		}
		// Copies the 16-byte VARIANT bit for bit through adp. A result other than 0 or 80 goes to
		// qv: 12 as out-of-memory, 22 and 34 as invalid-argument, anything else as E_FAIL.
		int num2 = adp((void*)p, 16u, (void*)pSrc, 16u);
		if (num2 != 0 && num2 != 80)
		{
			if (num2 == 12)
			{
				qv(-2147024882);
			}
			if (num2 != 12 && num2 != 22 && num2 != 34)
			{
				qv(-2147467259);
				return num;
			}
			qv(-2147024809);
		}
		*(short*)pSrc = 0;
		// The source's type field was set to 0, VT_EMPTY, so the moved content has one owner and
		// clearing the source later does not release it.
		return 0;
	}

	/// <summary>
	/// Mirror of ComVariantAttach: a null destination gives E_POINTER, pDest is cleared, this
	/// variant's 16 bytes are copied into it, and this variant's type is set to 0 so ownership
	/// passes to pDest.
	/// </summary>
	internal unsafe static int ComVariantDetach(CComVariant* p, tagVARIANT* pDest)
	{
		if (pDest == null)
		{
			return -2147467261;
		}
		int num = VariantClear(pDest);
		if (num < 0)
		{
			return num;
		}
		int num2 = adp((void*)pDest, 16u, (void*)p, 16u);
		if (num2 != 0 && num2 != 80)
		{
			if (num2 == 12)
			{
				qv(-2147024882);
			}
			if (num2 != 12 && num2 != 22 && num2 != 34)
			{
				qv(-2147467259);
				return num;
			}
			qv(-2147024809);
		}
		*(short*)p = 0;
		return 0;
	}

	internal unsafe static int ComBstrAppend(CComBSTR* p, char* lpsz, int nLen)
	{
		// A null lpsz appends nothing and returns 0.
		if (lpsz != null)
		{
			uint num = (uint)(*(int*)p);
			// Appending zero characters to an existing string does nothing. On a null BSTR the
			// method goes on and stores an empty allocated BSTR.
			if (num != 0 && nLen == 0)
			{
				return 0;
			}
			if (nLen < 0)
			{
				return -2147024809;
			}
			uint num2 = SysStringLen((char*)((void*)num));
			uint num3;
			// The new length, the byte size of the result and the byte size of the old text are
			// each checked against 32-bit overflow, and the arithmetic-overflow HRESULT is
			// returned on failure. For example, old length 2 plus 3 characters gives 5 characters,
			// 10 bytes, of which 4 old bytes are copied.
			if (0xFFFFFFFFu - num2 >= (uint)nLen)
			{
				num3 = num2 + (uint)nLen;
			}
			else
			{
				return -2147024362;
			}
			ulong num4 = (ulong)num3 * 2uL;
			uint num5;
			if (num4 <= uint.MaxValue)
			{
				num5 = (uint)num4;
			}
			else
			{
				return -2147024362;
			}
			ulong num6 = (ulong)num2 * 2uL;
			uint num7;
			if (num6 <= uint.MaxValue)
			{
				num7 = (uint)num6;
			}
			else
			{
				return -2147024362;
			}
			// A fresh BSTR of the combined length is built, and the held BSTR is not changed until
			// the end.
			char* ptr = SysAllocStringLen(null, num3);
			if (ptr == null)
			{
				return -2147024882;
			}
			if (SysStringLen(*(char**)p) > 0)
			{
				int num8 = adz((void*)ptr, num5, *(void**)p, num7);
				if (num8 != 0 && num8 != 80)
				{
					if (num8 == 12)
					{
						qv(-2147024882);
					}
					if (num8 == 12 || num8 == 22 || num8 == 34)
					{
						qv(-2147024809);
					}
					qv(-2147467259);
				}
			}
			uint num9 = (uint)(nLen * 2);
			// The new characters go right after the old ones, at byte offset old length * 2.
			int num10 = adz((void*)((nint)ptr + (int)(num2 * 2u)), num9, (void*)lpsz, num9);
			if (num10 != 0 && num10 != 80)
			{
				if (num10 == 12)
				{
					qv(-2147024882);
				}
				if (num10 == 12 || num10 == 22 || num10 == 34)
				{
					qv(-2147024809);
				}
				else
				{
					qv(-2147467259);
					return 0;
				}
			}
			*(short*)((nint)ptr + (int)(num3 * 2u)) = 0;
			// The old BSTR is released only after the new one is complete and terminated.
			SysFreeString(*(char**)p);
			*(int*)p = (int)ptr;
			return 0;
		}
		return 0;
	}

	/// <summary>
	/// Measures pszSrc up to its terminator, counting null as 0, and passes a negative HRESULT from
	/// ComBstrAppend to qv.
	/// </summary>
	internal unsafe static CComBSTR* ComBstrAppendString(CComBSTR* p, char* pszSrc)
	{
		int num;
		if (pszSrc == null)
		{
			num = 0;
		}
		else
		{
			char* ptr = pszSrc;
			if (*(short*)pszSrc != 0)
			{
				do
				{
					ptr++;
				}
				while (*(short*)ptr != 0);
			}
			num = (int)(ptr - pszSrc);
		}
		int num2 = ComBstrAppend(p, pszSrc, num);
		if (num2 < 0)
		{
			qv(num2);
		}
		return p;
	}

	internal unsafe static CComBSTR* ComBstrConstruct(CComBSTR* p, int nSize, sbyte* sz)
	{
		if (nSize < 0)
		{
			qv(-2147024809);
		}
		// A size with no source reserves nSize uninitialized characters. Otherwise A2WBSTR
		// converts sz using nSize, and a null result is an error only when nSize is non-zero.
		if (nSize != 0 && sz == null)
		{
			char* ptr = SysAllocStringLen(null, (uint)nSize);
			*(int*)p = (int)ptr;
			if (ptr != null)
			{
				return p;
			}
			qv(-2147024882);
		}
		char* ptr2 = A2WBSTR(sz, nSize);
		*(int*)p = (int)ptr2;
		if (ptr2 == null && nSize != 0)
		{
			qv(-2147024882);
		}
		return p;
	}

	/// <summary>
	/// Keeps both the exception that made the module fail and the one raised while cleaning up, so
	/// neither is lost.
	/// </summary>
	internal static void ThrowNestedModuleLoadException(Exception innerException, Exception nestedException)
	{
		throw new ModuleLoadExceptionHandlerException("A nested exception occurred after the primary exception that caused the C++ module to fail to load.\n", innerException, nestedException);
	}

	internal static void ThrowModuleLoadException(string errorMessage)
	{
		throw new ModuleLoadException(errorMessage);
	}

	internal static void ThrowModuleLoadException(string errorMessage, Exception innerException)
	{
		throw new ModuleLoadException(errorMessage, innerException);
	}

	/// <summary>
	/// InitializeUninitializer registers OnDomainUnload through this.
	/// </summary>
	internal static void RegisterModuleUninitializer(EventHandler handler)
	{
		ModuleUninitializer._ModuleUninitializer.AddHandler(handler);
	}

	/// <summary>
	/// Reads the native layout field by field: a 32-bit Data1, 16-bit values at offsets 4 and 6,
	/// then eight single bytes from offset 8.
	/// </summary>
	[SecuritySafeCritical]
	internal unsafe static Guid ToManagedGuid(_GUID* guid)
	{
		Guid result = new Guid((uint)(*(int*)guid), *(ushort*)((nint)guid + 4), *(ushort*)((nint)guid + 6), *(byte*)((nint)guid + 8), *(byte*)((nint)guid + 9), *(byte*)((nint)guid + 10), *(byte*)((nint)guid + 11), *(byte*)((nint)guid + 12), *(byte*)((nint)guid + 13), *(byte*)((nint)guid + 14), *(byte*)((nint)guid + 15));
		return result;
	}

	/// <summary>
	/// True only when the recorded native DLL reason is above 1, so never during process detach (0)
	/// or process attach (1).
	/// </summary>
	[return: MarshalAs(UnmanagedType.U1)]
	internal static bool __scrt_is_safe_for_managed_code()
	{
		int result = ((__scrt_native_dllmain_reason > 1u) ? 1 : 0);
		return (byte)result != 0;
	}

	/// <summary>
	/// Touches a constant and returns 0; the cookie is ignored.
	/// </summary>
	[SecuritySafeCritical]
	internal unsafe static int DefaultDomainKeepAlive(void* cookie)
	{
		GC.KeepAlive(int.MaxValue);
		return 0;
	}

	[return: MarshalAs(UnmanagedType.U1)]
	[SecuritySafeCritical]
	internal static bool NeedsNativeInitialization()
	{
		int num = ((aeh() && !pm) || (aei() && !pu && (int)__scrt_current_native_startup_state == 0)) ? 1 : 0;
		return (byte)num != 0;
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal static bool IsPerProcessInitialized()
	{
		return pk;
	}

	/// <summary>
	/// Each Reset method puts one start-up field back to its initial value without taking the lock.
	/// </summary>
	internal static void ResetModuleInitialized()
	{
		moduleInitialized = 0;
	}

	internal static void ResetUninitializeStarted()
	{
		uninitializeStarted = 0;
	}

	internal static void ResetInitializedFlag()
	{
		initializedFlag = false;
	}

	internal static void ResetPerAppDomainProgress()
	{
		perAppDomainProgress = Progress.NotStarted;
	}

	internal static void ResetPerProcessProgress()
	{
		perProcessProgress = Progress.NotStarted;
	}

	internal static void ResetVtablesProgress()
	{
		vtablesProgress = Progress.NotStarted;
	}

	internal static void ResetNativeProgress()
	{
		nativeProgress = Progress.NotStarted;
	}

	/// <summary>
	/// The message is set before ael runs, so a failure reported afterwards through GetErrorMessage
	/// on the same object carries this text.
	/// </summary>
	[SecuritySafeCritical]
	internal unsafe static void InitializeDefaultAppDomain(LanguageSupport* p)
	{
		SetErrorMessage((fd*)p, "The C++ module failed to load while attempting to initialize the default appdomain.\n");
		ael();
	}

	/// <summary>
	/// Same pattern: the message names the unload-event registration step before OnDomainUnload is
	/// registered.
	/// </summary>
	[DebuggerStepThrough]
	[SecurityCritical]
	internal unsafe static void InitializeUninitializer(LanguageSupport* p)
	{
		SetErrorMessage((fd*)p, "The C++ module failed to load during registration for the unload events.\n");
		RegisterModuleUninitializer(OnDomainUnload);
	}

	[SecurityCritical]
	internal static void RunAppExitCallback()
	{
		_app_exit_callback();
	}

	/// <summary>
	/// Runs the exit callbacks, then clears pm and pu. The CRT is shut down with _cexit and the
	/// start-up state reset only when pr was set, and pr is cleared along with it.
	/// </summary>
	[SecurityCritical]
	internal unsafe static int DomainExitCallback(void* cookie)
	{
		_exit_callback();
		pm = false;
		if (pr)
		{
			_cexit();
			__scrt_current_native_startup_state = __scrt_native_startup_state.uninitialized;
			pr = false;
		}
		pu = false;
		return 0;
	}

	[PrePrepareMethod]
	[ReliabilityContract(Consistency.WillNotCorruptState, Cer.Success)]
	[SecurityCritical]
	internal static void OnDomainUnload(object A_0, EventArgs A_1)
	{
		// Nothing runs unless moduleInitialized is non-zero. The exchange then lets only the first
		// of any repeated or concurrent unload calls continue.
		if (moduleInitialized != 0)
		{
			int num = Interlocked.Exchange(ref uninitializeStarted, 1);
			if (num == 0)
			{
				// pn is raised by LanguageSupportInitialize and lowered here and in Cleanup. Only
				// the call that brings it to 0 goes on to afc, after the app exit callbacks have
				// run.
				int num2 = Interlocked.Decrement(ref pn);
				bool flag = ((num2 == 0) ? true : false);
				RunAppExitCallback();
				if ((byte)(flag ? 1 : 0) != 0)
				{
					afc();
				}
			}
		}
	}

	/// <summary>
	/// Undoes LanguageSupportInitialize's increment of pn the same way OnDomainUnload does. Any
	/// exception raised here is wrapped, together with innerException, in a
	/// ModuleLoadExceptionHandlerException.
	/// </summary>
	[SecurityCritical]
	[ReliabilityContract(Consistency.WillNotCorruptState, Cer.Success)]
	[DebuggerStepThrough]
	internal unsafe static void Cleanup(LanguageSupport* p, Exception innerException)
	{
		try
		{
			int num = Interlocked.Decrement(ref pn);
			bool flag = ((num == 0) ? true : false);
			RunAppExitCallback();
			if ((byte)(flag ? 1 : 0) != 0)
			{
				afc();
			}
		}
		catch (Exception nestedException)
		{
			ThrowNestedModuleLoadException(innerException, nestedException);
		}
		catch
		{
			ThrowNestedModuleLoadException(innerException, null);
		}
	}

	/// <summary>
	/// The LanguageSupport object starts with the error-message GCHandle slot; construction
	/// allocates that handle and LanguageSupportDestruct frees it.
	/// </summary>
	[SecurityCritical]
	internal unsafe static LanguageSupport* LanguageSupportConstruct(LanguageSupport* p)
	{
		ErrorMessageHandleConstruct((fd*)p);
		return p;
	}

	[SecurityCritical]
	internal unsafe static void LanguageSupportDestruct(LanguageSupport* p)
	{
		FreeErrorMessageHandle((fd*)p);
	}

	[DebuggerStepThrough]
	[ReliabilityContract(Consistency.WillNotCorruptState, Cer.Success)]
	[SecurityCritical]
	internal unsafe static void LanguageSupportInitialize(LanguageSupport* p)
	{
		bool flag = false;
		RuntimeHelpers.PrepareConstrainedRegions();
		try
		{
			// Default failure text; later steps may replace it before a catch block reads it back.
			SetErrorMessage((fd*)p, "The C++ module failed to load.\n");
			// The increment sits in a finally block inside a constrained region, so a thread abort
			// cannot land between raising pn and setting flag. flag then tells the catch blocks
			// whether Cleanup must undo the increment.
			RuntimeHelpers.PrepareConstrainedRegions();
			try
			{
			}
			finally
			{
				Interlocked.Increment(ref pn);
				flag = true;
			}
			aez(p);
		}
		catch (Exception ex)
		{
			// Cleanup runs only if pn was raised, and the module load exception carries whichever
			// message was set last.
			if (flag)
			{
				Cleanup(p, ex);
			}
			ThrowModuleLoadException(GetErrorMessage((fd*)p), ex);
		}
		catch
		{
			if (flag)
			{
				Cleanup(p, null);
			}
			ThrowModuleLoadException(GetErrorMessage((fd*)p), null);
		}
	}

	/// <summary>
	/// Returns the current message; the cast gives null when no message was set.
	/// </summary>
	[SecuritySafeCritical]
	internal unsafe static string GetErrorMessage(fd* p)
	{
		GCHandle gCHandle = (GCHandle)checked((IntPtr)(*(int*)p));
		return (string)gCHandle.Target;
	}

	[DebuggerStepThrough]
	[SecurityCritical]
	internal unsafe static fd* SetErrorMessage(fd* p, string t)
	{
		GCHandle gCHandle = (GCHandle)checked((IntPtr)(*(int*)p));
		gCHandle.Target = t;
		return p;
	}

	[DebuggerStepThrough]
	[SecurityCritical]
	internal unsafe static void FreeErrorMessageHandle(fd* p)
	{
		GCHandle gCHandle = (GCHandle)checked((IntPtr)(*(int*)p));
		gCHandle.Free();
		*(int*)p = 0;
	}

	/// <summary>
	/// Allocates an empty GCHandle for the message. SetErrorMessage retargets it and
	/// GetErrorMessage reads it, so the text can change many times without allocating new handles.
	/// </summary>
	[SecuritySafeCritical]
	[DebuggerStepThrough]
	internal unsafe static fd* ErrorMessageHandleConstruct(fd* p)
	{
		IntPtr intPtr = (IntPtr)GCHandle.Alloc(null);
		*(int*)p = (int)intPtr.ToPointer();
		return p;
	}

	[SecurityCritical]
	[ReliabilityContract(Consistency.WillNotCorruptState, Cer.Success)]
	[SecurityPermission(SecurityAction.Assert, UnmanagedCode = true)]
	internal unsafe static int CxxExceptionFilter(_EXCEPTION_POINTERS* pExPtrs)
	{
		EHExceptionRecord* ptr = (EHExceptionRecord*)(*(int*)pExPtrs);
		// A record whose exception code is not the Visual C++ exception code returns 0, which
		// continues the search.
		if (*(int*)ptr != -529697949)
		{
			return 0;
		}
		*(int*)__current_exception() = (int)ptr;
		int num = *(int*)((nint)pExPtrs + 4);
		*(int*)__current_exception_context() = num;
		// For a C++ exception, the record and context are stored as the current exception before
		// terminate is called; the return below runs only if terminate comes back.
		terminate();
		return 0;
	}

	/// <summary>
	/// Boxes the stored handle as a GCHandle, or returns null when none is stored.
	/// </summary>
	[SecurityCritical]
	[DebuggerStepThrough]
	internal unsafe static ValueType GetLockHandle()
	{
		if (lockHandle != null)
		{
			IntPtr intPtr = new IntPtr(lockHandle);
			return (ValueType)GCHandle.FromIntPtr(intPtr);
		}
		return null;
	}

	/// <summary>
	/// Clears the stored handle before afp receives the new object.
	/// </summary>
	[DebuggerStepThrough]
	[SecurityCritical]
	internal unsafe static void SetLockObject(object value)
	{
		lockHandle = null;
		afp(value);
	}

	/// <summary>
	/// The lock counts as initialized whenever afq returns an object.
	/// </summary>
	[DebuggerStepThrough]
	[return: MarshalAs(UnmanagedType.U1)]
	[SecurityCritical]
	internal static bool IsLockInitialized()
	{
		int result = ((afq() != null) ? 1 : 0);
		return (byte)result != 0;
	}

	/// <summary>
	/// The first reference creates the lock object and restarts the count at 0 before raising it to
	/// 1.
	/// </summary>
	[SecurityCritical]
	[DebuggerStepThrough]
	internal static void AddLockReference()
	{
		if (!IsLockInitialized())
		{
			SetLockObject(new object());
			lockCount = 0;
		}
		lockCount++;
	}

	/// <summary>
	/// When the count reaches 0, afr is called.
	/// </summary>
	[DebuggerStepThrough]
	[SecurityCritical]
	internal static void ReleaseLockReference()
	{
		lockCount--;
		if (lockCount == 0)
		{
			afr();
		}
	}

	/// <summary>
	/// Monitor on the object from afq; EnterLock and ExitLock must be paired on the same thread,
	/// since Monitor.Exit from another thread throws.
	/// </summary>
	[DebuggerStepThrough]
	[SecurityCritical]
	internal static void EnterLock()
	{
		Monitor.Enter(afq());
	}

	[DebuggerStepThrough]
	[SecurityCritical]
	internal static void ExitLock()
	{
		Monitor.Exit(afq());
	}

	/// <summary>
	/// Enters only when the lock exists and reports whether it did; _atexit_helper registers
	/// nothing when this returns false.
	/// </summary>
	[SecurityCritical]
	[DebuggerStepThrough]
	[return: MarshalAs(UnmanagedType.U1)]
	internal static bool TryEnterLock()
	{
		bool result = false;
		if (IsLockInitialized())
		{
			EnterLock();
			result = true;
		}
		return result;
	}

	[DebuggerStepThrough]
	[SecurityCritical]
	[return: MarshalAs(UnmanagedType.U1)]
	internal static bool TryExitLock()
	{
		bool result = false;
		if (IsLockInitialized())
		{
			ExitLock();
			result = true;
		}
		return result;
	}

	/// <summary>
	/// Adds a reference, creating the lock on first use, and reports whether the lock now exists.
	/// </summary>
	[SecurityCritical]
	[DebuggerStepThrough]
	[return: MarshalAs(UnmanagedType.U1)]
	internal static bool InitializeLock()
	{
		AddLockReference();
		return IsLockInitialized();
	}

	[DebuggerStepThrough]
	[SecurityCritical]
	internal static void ReleaseLock()
	{
		ReleaseLockReference();
	}

	[SecurityCritical]
	internal unsafe static int _atexit_helper(delegate*<void> func, uint* __pexit_list_size, delegate*<void>** __ponexitend_e, delegate*<void>** __ponexitbegin_e)
	{
		bool flag = true;
		delegate*<void> result2 = null;
		// A null function is rejected with -1.
		if (func == null)
		{
			return -1;
		}
		// Without a lock nothing is registered and -1 is returned.
		if (TryEnterLock() == flag)
		{
			try
			{
				try
				{
					// Both table pointers are stored encoded and are decoded for the update; num
					// is the used part of the table in bytes.
					delegate*<void>* ptr2 = (delegate*<void>*)DecodePointer(*__ponexitbegin_e);
					delegate*<void>* ptr3 = (delegate*<void>*)DecodePointer(*__ponexitend_e);
					int num = (int)((nint)ptr3 - (nint)ptr2);
					// The table is full when the used entry count, bytes / 4, has reached the
					// capacity. With capacity 32, 31 used still leaves room for one more; with 32
					// used the table grows.
					if (*__pexit_list_size - 1u < (uint)num >> 2)
					{
						try
						{
							// Growth adds the current byte size, capped at 2048 bytes, and the
							// entry capacity grows to match, capped at 512 entries. So 32 entries
							// (128 bytes) become 64 (256 bytes), and 1024 entries become 1536.
							uint num2 = *__pexit_list_size * 4u;
							uint num3 = ((num2 >= 2048u) ? 2048u : num2);
							IntPtr intPtr = Marshal.ReAllocHGlobal(new IntPtr(ptr2), new IntPtr((int)(num2 + num3)));
							void* ptr = intPtr.ToPointer();
							// The end pointer is rebuilt from the new block at the same byte
							// offset, because ReAllocHGlobal may move the block.
							ptr3 = (delegate*<void>*)((nint)ptr + num);
							ptr2 = (delegate*<void>*)ptr;
							uint num7 = *__pexit_list_size;
							uint num8 = ((512u < num7) ? 512u : num7);
							*__pexit_list_size = num7 + num8;
						}
						catch (OutOfMemoryException)
						{
							// If the larger block cannot be had, the table grows by only 2 entries
							// (8 bytes). If this also fails, the outer catch takes the exception
							// and the function returns -1.
							IntPtr intPtr2 = Marshal.ReAllocHGlobal(new IntPtr(ptr2), new IntPtr((int)(*__pexit_list_size * 4u + 8u)));
							void* ptr4 = intPtr2.ToPointer();
							ptr3 = (delegate*<void>*)((nint)ptr4 - (nint)ptr2 + (nint)ptr3);
							ptr2 = (delegate*<void>*)ptr4;
							*__pexit_list_size = *__pexit_list_size + 2u;
						}
					}
					*ptr3 = func;
					// The function is stored in the end slot and the end moves forward; both
					// pointers are encoded again before the lock is released.
					ptr3++;
					result2 = func;
					*__ponexitbegin_e = (delegate*<void>*)EncodePointer(ptr2);
					*__ponexitend_e = (delegate*<void>*)EncodePointer(ptr3);
				}
				catch (OutOfMemoryException)
				{
				}
			}
			finally
			{
				// The lock is released in finally, so an exception cannot leave it held.
				TryExitLock();
			}
			// result2 is set only after a successful store, so any OutOfMemoryException above ends
			// in -1.
			if (result2 != null)
			{
				return 0;
			}
		}
		return -1;
	}

	/// <summary>
	/// Sets up the exit table: 128 bytes, or 32 four-byte entries, with begin equal to end, both
	/// stored encoded. Returns 1 only when the lock exists; otherwise the table is left as it was
	/// and 0 is returned.
	/// </summary>
	[DebuggerStepThrough]
	[SecurityCritical]
	internal unsafe static int _initatexit_m()
	{
		bool flag = true;
		int result = 0;
		if (InitializeLock() == flag)
		{
			IntPtr intPtr = Marshal.AllocHGlobal(128);
			qf = (delegate*<void>*)EncodePointer(intPtr.ToPointer());
			qj = qf;
			qg = 32u;
			result = 1;
		}
		return result;
	}

	/// <summary>
	/// Same set-up for the per-app-domain table, except that 1 is returned even when the lock could
	/// not be created.
	/// </summary>
	[DebuggerStepThrough]
	[SecurityCritical]
	internal unsafe static int _initatexit_app_domain()
	{
		bool flag = true;
		if (InitializeLock() == flag)
		{
			IntPtr intPtr = Marshal.AllocHGlobal(128);
			__onexitbegin_app_domain = (delegate*<void>*)EncodePointer(intPtr.ToPointer());
			__onexitend_app_domain = __onexitbegin_app_domain;
			__exit_list_size_app_domain = 32u;
		}
		return 1;
	}

	/// <summary>
	/// Module that contains the ThisModule type; ResolveMethodPointer resolves method tokens
	/// against it.
	/// </summary>
	[DebuggerStepThrough]
	internal static ModuleHandle GetThisModuleHandle()
	{
		return typeof(ThisModule).Module.ModuleHandle;
	}

	/// <summary>
	/// The low 32 bits of the pointer value are used as a metadata method token, resolved in this
	/// module and replaced by that method's native entry point.
	/// </summary>
	[SecurityCritical]
	[DebuggerStepThrough]
	internal unsafe static delegate*<void*> ResolveMethodPointer(delegate*<void*> methodToken)
	{
		ModuleHandle moduleHandle = GetThisModuleHandle();
		RuntimeMethodHandle methodHandle = moduleHandle.ResolveMethodHandle((int)(void*)methodToken);
		IntPtr functionPointer = methodHandle.GetFunctionPointer();
		IntPtr intPtr = functionPointer;
		return (delegate*<void*>)intPtr.ToPointer();
	}
}
