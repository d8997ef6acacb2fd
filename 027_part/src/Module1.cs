/*
 * Declares static state shared by native and managed code, plus extern bindings to Win32, COM,
 * CryptoAPI, the C runtime and native class members. The class has no method bodies; callers read
 * and write the fields and call native code through these signatures. The fields sit at fixed
 * addresses, so a native pointer to one stays valid for the life of the app domain. Native handles
 * and objects obtained here are released through matching calls in the same list, such as
 * RegOpenKeyExA with RegCloseKey, or SysAllocString with SysFreeString.
 */
using System;
using System.Runtime;
using System.Runtime.InteropServices;
using System.Runtime.CompilerServices;
using System.Runtime.ConstrainedExecution;
using System.Security;
using stdext;
using ATL;
using b;
using std;
internal partial class Module1{
/// <summary>
/// FixedAddressValueType keeps this field at one address for the app domain's lifetime, so native
/// code may keep a pointer to it. Every field in this class uses the same attribute.
/// </summary>
[FixedAddressValueType]
internal static Progress mainProgress;

/// <summary>
/// Static int beside mainProgress with no initializer, so it holds 0 until it is assigned.
/// </summary>
[FixedAddressValueType]
internal static int mainProgressStep;

/// <summary>
/// A second Progress field with its own step counter below, kept separate from mainProgress so each
/// can be updated on its own.
/// </summary>
[FixedAddressValueType]
internal static Progress subProgress;

[FixedAddressValueType]
internal static int subProgressStep;

[FixedAddressValueType]
internal static Progress detailProgress;

/// <summary>
/// Static bool with no initializer, so it reads false until it is set.
/// </summary>
[FixedAddressValueType]
internal static bool progressEnabled;

[FixedAddressValueType]
internal static Progress extraProgress;

/// <summary>
/// Pointer into a run of delegate*&lt;void&gt; entries that ends where __onexitbegin_app_domain
/// begins it. Moving either bound without updating __exit_list_size_app_domain leaves the three
/// values inconsistent.
/// </summary>
[FixedAddressValueType]
internal unsafe static delegate*<void>* __onexitend_app_domain;

/// <summary>
/// Untyped native pointer held at a fixed address; nothing in this class reads it.
/// </summary>
[FixedAddressValueType]
internal unsafe static void* moduleCookie;

/// <summary>
/// Static int counter that starts at 0.
/// </summary>
[FixedAddressValueType]
internal static int moduleRefCount;

[FixedAddressValueType]
internal static uint __exit_list_size_app_domain;

[FixedAddressValueType]
internal unsafe static delegate*<void>* __onexitbegin_app_domain;

/// <summary>
/// Reverses EncodePointer below. An encoded value decodes correctly only within the process that
/// encoded it. The ReliabilityContract lets the call run inside a constrained execution region.
/// </summary>
[DllImport("KERNEL32.dll", EntryPoint = "DecodePointer")]
[SecurityCritical]
[SuppressUnmanagedCodeSecurity]
[ReliabilityContract(Consistency.WillNotCorruptState, Cer.Success)]
public unsafe static extern void* DecodePointer(void* _Ptr);

/// <summary>
/// Returns an encoded form of the pointer that DecodePointer turns back into the original. This
/// lets function pointers be stored without keeping them in plain form.
/// </summary>
[DllImport("KERNEL32.dll", EntryPoint = "EncodePointer")]
[SecurityCritical]
[SuppressUnmanagedCodeSecurity]
[ReliabilityContract(Consistency.WillNotCorruptState, Cer.Success)]
public unsafe static extern void* EncodePointer(void* _Ptr);

/// <summary>
/// MethodImplOptions.Unmanaged with no DllImport binds this to native code in the same image.
/// PreserveSig passes the signature through unchanged. This overload is the sized delete, with the
/// block size as p1.
/// </summary>
[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
[SuppressUnmanagedCodeSecurity]
internal unsafe static extern void delete(void* p0, uint p1);

/// <summary>
/// The nothrow delete overload; the std.nothrow_t pointer only selects the overload.
/// </summary>
[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
[SuppressUnmanagedCodeSecurity]
internal unsafe static extern void delete(void* p0, std.nothrow_t* p1);

/// <summary>
/// The nothrow new overload returns null on allocation failure instead of throwing, so callers must
/// test the result.
/// </summary>
[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
[SuppressUnmanagedCodeSecurity]
internal unsafe static extern void* @new(uint p0, std.nothrow_t* p1);

/// <summary>
/// Frees memory from CoTaskMemAlloc, CoTaskMemRealloc and the string that StringFromCLSID returns.
/// A null pointer is accepted and ignored.
/// </summary>
[DllImport("ole32", SetLastError = true, CallingConvention = CallingConvention.StdCall)]
[MethodImpl(MethodImplOptions.Unmanaged)]
[SuppressUnmanagedCodeSecurity]
internal unsafe static extern void CoTaskMemFree(void* p0);

/// <summary>
/// p0 is the class id, p1 the outer unknown (null when not aggregating), p2 the class context
/// flags, p3 the interface id, and p4 receives the interface. It returns an HRESULT that is
/// negative on failure, and then p4 holds null.
/// </summary>
[DllImport("ole32", SetLastError = true, CallingConvention = CallingConvention.StdCall)]
[MethodImpl(MethodImplOptions.Unmanaged)]
[SuppressUnmanagedCodeSecurity]
internal unsafe static extern int CoCreateInstance(_GUID* p0, IUnknown* p1, uint p2, _GUID* p3, void** p4);

/// <summary>
/// CryptoAPI handles are carried as uint throughout this group. Release runs in reverse order of
/// acquisition: CryptDestroyKey and CryptDestroyHash before CryptReleaseContext on the provider.
/// </summary>
[DllImport("advapi32", SetLastError = true, CallingConvention = CallingConvention.StdCall)]
[MethodImpl(MethodImplOptions.Unmanaged)]
[SuppressUnmanagedCodeSecurity]
internal static extern int CryptReleaseContext(uint p0, uint p1);

[DllImport("advapi32", SetLastError = true, CallingConvention = CallingConvention.StdCall)]
[MethodImpl(MethodImplOptions.Unmanaged)]
[SuppressUnmanagedCodeSecurity]
internal static extern int CryptDestroyKey(uint p0);

[DllImport("advapi32", SetLastError = true, CallingConvention = CallingConvention.StdCall)]
[MethodImpl(MethodImplOptions.Unmanaged)]
[SuppressUnmanagedCodeSecurity]
internal static extern int CryptDestroyHash(uint p0);

/// <summary>
/// p4 is encrypted in place. p5 gives the data length on input and receives the output length. p6
/// is the buffer capacity, and with block ciphers the output can exceed the input by up to one
/// block. When p2 is nonzero the call treats this as the final block and adds padding.
/// </summary>
[DllImport("advapi32", SetLastError = true, CallingConvention = CallingConvention.StdCall)]
[MethodImpl(MethodImplOptions.Unmanaged)]
[SuppressUnmanagedCodeSecurity]
internal unsafe static extern int CryptEncrypt(uint p0, uint p1, int p2, uint p3, byte* p4, uint* p5, uint p6);

/// <summary>
/// Copies at most p2 - 1 characters and then writes a terminator. With p2 = 4 and source "hello",
/// the buffer gets "hel".
/// </summary>
[DllImport("KERNEL32.dll", SetLastError = true)]
[SuppressUnmanagedCodeSecurity]
[MethodImpl(MethodImplOptions.Unmanaged)]
internal unsafe static extern sbyte* lstrcpynA(sbyte* p0, sbyte* p1, int p2);

/// <summary>
/// Derives a key from the hash handle p2; p1 is the algorithm and p3 the flags. The key handle is
/// written to p4 and must later go to CryptDestroyKey.
/// </summary>
[DllImport("advapi32", SetLastError = true, CallingConvention = CallingConvention.StdCall)]
[MethodImpl(MethodImplOptions.Unmanaged)]
[SuppressUnmanagedCodeSecurity]
internal unsafe static extern int CryptDeriveKey(uint p0, uint p1, uint p2, uint p3, uint* p4);

/// <summary>
/// Feeds p2 bytes from p1 into the hash. This can be called repeatedly before CryptDeriveKey or
/// CryptGetHashParam reads the result.
/// </summary>
[DllImport("advapi32", SetLastError = true, CallingConvention = CallingConvention.StdCall)]
[MethodImpl(MethodImplOptions.Unmanaged)]
[SuppressUnmanagedCodeSecurity]
internal unsafe static extern int CryptHashData(uint p0, byte* p1, uint p2, uint p3);

[DllImport("advapi32", SetLastError = true, CallingConvention = CallingConvention.StdCall)]
[MethodImpl(MethodImplOptions.Unmanaged)]
[SuppressUnmanagedCodeSecurity]
internal unsafe static extern int CryptCreateHash(uint p0, uint p1, uint p2, uint p3, uint* p4);

/// <summary>
/// The first step of the CryptoAPI chain: writes a provider handle to p0, which CryptCreateHash
/// takes and CryptReleaseContext finally releases. p1 is the container name and p2 the provider
/// name.
/// </summary>
[DllImport("advapi32", SetLastError = true, CallingConvention = CallingConvention.StdCall)]
[MethodImpl(MethodImplOptions.Unmanaged)]
[SuppressUnmanagedCodeSecurity]
internal unsafe static extern int CryptAcquireContextA(uint* p0, sbyte* p1, sbyte* p2, uint p3, uint p4);

/// <summary>
/// Allocates a BSTR copy of the null-terminated input and returns null when memory runs out. The
/// result must be released with SysFreeString.
/// </summary>
[DllImport("OLEAUT32.dll", SetLastError = true)]
[SuppressUnmanagedCodeSecurity]
[MethodImpl(MethodImplOptions.Unmanaged)]
internal unsafe static extern char* SysAllocString(char* p0);

/// <summary>
/// Raises a native C++ exception carrying object p0 described by p1; it does not return to the
/// caller.
/// </summary>
[DllImport("", SetLastError = true, CallingConvention = CallingConvention.StdCall)]
[MethodImpl(MethodImplOptions.Unmanaged)]
[SuppressUnmanagedCodeSecurity]
internal unsafe static extern void _CxxThrowException(void* p0, _s__ThrowInfo* p1);

/// <summary>
/// For imports declared with SetLastError = true, the runtime also saves the error code after each
/// call, where Marshal.GetLastWin32Error can read it.
/// </summary>
[DllImport("kernel32.dll", SetLastError = true)]
[SuppressUnmanagedCodeSecurity]
[MethodImpl(MethodImplOptions.Unmanaged)]
internal static extern uint GetLastError();

[DllImport("OLEAUT32.dll", SetLastError = true)]
[SuppressUnmanagedCodeSecurity]
[MethodImpl(MethodImplOptions.Unmanaged)]
internal unsafe static extern void SysFreeString(char* p0);

/// <summary>
/// Allocates a BSTR of p1 characters. If p0 is null the contents are left uninitialized but still
/// terminated.
/// </summary>
[DllImport("OLEAUT32.dll", SetLastError = true)]
[SuppressUnmanagedCodeSecurity]
[MethodImpl(MethodImplOptions.Unmanaged)]
internal unsafe static extern char* SysAllocStringLen(char* p0, uint p1);

/// <summary>
/// Passing p3 = -1 treats the input as null-terminated and counts the terminator, so "abc" yields
/// 4. Passing p5 = 0 writes nothing and returns the required size in characters.
/// </summary>
[DllImport("kernel32.dll", SetLastError = true)]
[SuppressUnmanagedCodeSecurity]
[MethodImpl(MethodImplOptions.Unmanaged)]
internal unsafe static extern int MultiByteToWideChar(uint p0, uint p1, sbyte* p2, int p3, char* p4, int p5);

/// <summary>
/// Mirrors MultiByteToWideChar. p6 is the default character for unmappable input and p7 receives
/// whether it was used; both must be null for UTF-8 or UTF-7 code pages.
/// </summary>
[DllImport("kernel32.dll", SetLastError = true)]
[SuppressUnmanagedCodeSecurity]
[MethodImpl(MethodImplOptions.Unmanaged)]
internal unsafe static extern int WideCharToMultiByte(uint p0, uint p1, char* p2, int p3, sbyte* p4, int p5, sbyte* p6, int* p7);

/// <summary>
/// Returns the character count without the terminator, and 0 for a null BSTR. SysStringByteLen
/// below returns bytes instead.
/// </summary>
[DllImport("OLEAUT32.dll", SetLastError = true)]
[SuppressUnmanagedCodeSecurity]
[MethodImpl(MethodImplOptions.Unmanaged)]
internal unsafe static extern uint SysStringLen(char* p0);

/// <summary>
/// Returns null on failure. Memory from here is freed only with CoTaskMemFree or resized with
/// CoTaskMemRealloc.
/// </summary>
[DllImport("ole32", SetLastError = true, CallingConvention = CallingConvention.StdCall)]
[MethodImpl(MethodImplOptions.Unmanaged)]
[SuppressUnmanagedCodeSecurity]
internal unsafe static extern void* CoTaskMemAlloc(uint p0);

/// <summary>
/// Returns the length without the terminator, and 0 for a null pointer.
/// </summary>
[DllImport("KERNEL32.dll", SetLastError = true)]
[SuppressUnmanagedCodeSecurity]
[MethodImpl(MethodImplOptions.Unmanaged)]
internal unsafe static extern int lstrlenA(sbyte* p0);

/// <summary>
/// p1 is the destination size and p3 the most characters to copy. On any error, such as the source
/// not fitting, the destination is emptied and a nonzero errno value is returned.
/// </summary>
[DllImport("", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
[MethodImpl(MethodImplOptions.Unmanaged)]
[SuppressUnmanagedCodeSecurity]
internal unsafe static extern int strncpy_s(sbyte* p0, uint p1, sbyte* p2, uint p3);

/// <summary>
/// Resizes a calloc block to p1 * p2 bytes and zero-fills the added space. On failure it returns
/// null and the old block stays valid and owned by the caller.
/// </summary>
[DllImport("", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
[MethodImpl(MethodImplOptions.Unmanaged)]
[SuppressUnmanagedCodeSecurity]
internal unsafe static extern void* _recalloc(void* p0, uint p1, uint p2);

/// <summary>
/// Returns p0 * p1 zeroed bytes, or null. The block is released with free.
/// </summary>
[DllImport("", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
[MethodImpl(MethodImplOptions.Unmanaged)]
[SuppressUnmanagedCodeSecurity]
internal unsafe static extern void* calloc(uint p0, uint p1);

[DllImport("", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
[MethodImpl(MethodImplOptions.Unmanaged)]
[SuppressUnmanagedCodeSecurity]
internal unsafe static extern void free(void* p0);

/// <summary>
/// Bound to the native export dgw; the managed name is not the export name, so a native symbol
/// search must use dgw.
/// </summary>
[DllImport("", EntryPoint = "dgw", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
[MethodImpl(MethodImplOptions.Unmanaged)]
[SuppressUnmanagedCodeSecurity]
internal unsafe static extern void ProcessString(sbyte* p0);

[DllImport("KERNEL32.dll", SetLastError = true)]
[SuppressUnmanagedCodeSecurity]
[MethodImpl(MethodImplOptions.Unmanaged)]
internal unsafe static extern char* lstrcpynW(char* p0, char* p1, int p2);

/// <summary>
/// Case-insensitive compare returning a negative value, zero or a positive value.
/// </summary>
[DllImport("KERNEL32.dll", SetLastError = true)]
[SuppressUnmanagedCodeSecurity]
[MethodImpl(MethodImplOptions.Unmanaged)]
internal unsafe static extern int lstrcmpiW(char* p0, char* p1);

/// <summary>
/// Pairs with __CxxRegisterExceptionObject to bracket the handling of a caught native exception.
/// </summary>
[DllImport("", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
[MethodImpl(MethodImplOptions.Unmanaged)]
[SuppressUnmanagedCodeSecurity]
internal unsafe static extern void __CxxUnregisterExceptionObject(void* p0, int p1);

/// <summary>
/// Reports how many bytes the caller must reserve for the bookkeeping block passed as p1 to
/// __CxxRegisterExceptionObject.
/// </summary>
[DllImport("", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
[MethodImpl(MethodImplOptions.Unmanaged)]
[SuppressUnmanagedCodeSecurity]
internal static extern int __CxxQueryExceptionSize();

[DllImport("", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
[MethodImpl(MethodImplOptions.Unmanaged)]
[SuppressUnmanagedCodeSecurity]
internal unsafe static extern int __CxxDetectRethrow(void* p0);

[DllImport("", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
[MethodImpl(MethodImplOptions.Unmanaged)]
[SuppressUnmanagedCodeSecurity]
internal unsafe static extern int __CxxRegisterExceptionObject(void* p0, void* p1);

[DllImport("", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
[MethodImpl(MethodImplOptions.Unmanaged)]
[SuppressUnmanagedCodeSecurity]
internal unsafe static extern int __CxxExceptionFilter(void* p0, void* p1, int p2, void* p3);

/// <summary>
/// The throwing operator new: on failure it raises std::bad_alloc instead of returning null.
/// </summary>
[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
[SuppressUnmanagedCodeSecurity]
internal unsafe static extern void* @new(uint p0);

/// <summary>
/// Handles overlapping source and destination, unlike memcpy, and returns p0.
/// </summary>
[DllImport("", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
[MethodImpl(MethodImplOptions.Unmanaged)]
[SuppressUnmanagedCodeSecurity]
internal unsafe static extern void* memmove(void* p0, void* p1, uint p2);

/// <summary>
/// Calls the invalid-parameter handler and never returns. _invalid_parameter_noinfo below can
/// return.
/// </summary>
[DllImport("", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
[MethodImpl(MethodImplOptions.Unmanaged)]
[SuppressUnmanagedCodeSecurity]
internal static extern void _invalid_parameter_noinfo_noreturn();

/// <summary>
/// Same parameter shapes as the delete overloads above.
/// </summary>
[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
[SuppressUnmanagedCodeSecurity]
internal unsafe static extern void Delete64(void* p0, uint p1);

[DllImport("", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
[MethodImpl(MethodImplOptions.Unmanaged)]
[SuppressUnmanagedCodeSecurity]
internal unsafe static extern void __std_exception_destroy(__std_exception_data* p0);

/// <summary>
/// Copies exception message data from p0 into p1. The copy is later freed with
/// __std_exception_destroy, once for each copy.
/// </summary>
[DllImport("", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
[MethodImpl(MethodImplOptions.Unmanaged)]
[SuppressUnmanagedCodeSecurity]
internal unsafe static extern void __std_exception_copy(__std_exception_data* p0, __std_exception_data* p1);

/// <summary>
/// Returns 0 for less, 1 for equal, 2 for greater and 3 when either value is null, not an HRESULT.
/// p2 is the locale and p3 the flags.
/// </summary>
[DllImport("OLEAUT32.dll", SetLastError = true)]
[SuppressUnmanagedCodeSecurity]
[MethodImpl(MethodImplOptions.Unmanaged)]
internal unsafe static extern int VarCmp(tagVARIANT* p0, tagVARIANT* p1, uint p2, uint p3);

/// <summary>
/// Frees what the VARIANT owns and resets it to empty. It must not be used on memory that
/// VariantInit has not set up.
/// </summary>
[DllImport("OLEAUT32.dll", SetLastError = true)]
[SuppressUnmanagedCodeSecurity]
[MethodImpl(MethodImplOptions.Unmanaged)]
internal unsafe static extern int VariantClear(tagVARIANT* p0);

/// <summary>
/// Only marks the VARIANT empty, without freeing anything, so it belongs before first use and never
/// on a VARIANT that owns data.
/// </summary>
[DllImport("OLEAUT32.dll", SetLastError = true)]
[SuppressUnmanagedCodeSecurity]
[MethodImpl(MethodImplOptions.Unmanaged)]
internal unsafe static extern void VariantInit(tagVARIANT* p0);

/// <summary>
/// p2 is the image type; p3 and p4 are the size, where 0 with default flags uses the resource's own
/// size. It returns null on failure.
/// </summary>
[DllImport("USER32.dll", SetLastError = true)]
[SuppressUnmanagedCodeSecurity]
[MethodImpl(MethodImplOptions.Unmanaged)]
internal unsafe static extern void* LoadImageA(HINSTANCE__* p0, sbyte* p1, uint p2, int p3, int p4, uint p5);

[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
[SuppressUnmanagedCodeSecurity]
internal unsafe static extern void* New64(uint p0, std.nothrow_t* p1);

/// <summary>
/// Clears the destination p0 first, then deep-copies p1 into it, so p0 must already hold a valid
/// VARIANT.
/// </summary>
[DllImport("OLEAUT32.dll", SetLastError = true)]
[SuppressUnmanagedCodeSecurity]
[MethodImpl(MethodImplOptions.Unmanaged)]
internal unsafe static extern int VariantCopy(tagVARIANT* p0, tagVARIANT* p1);

[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
[SuppressUnmanagedCodeSecurity]
internal unsafe static extern void* New64(uint p0);

/// <summary>
/// Returns a pointer to the calling thread's errno, so a value read through it belongs to that
/// thread only.
/// </summary>
[DllImport("", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
[MethodImpl(MethodImplOptions.Unmanaged)]
[SuppressUnmanagedCodeSecurity]
internal unsafe static extern int* _errno();

[DllImport("", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
[MethodImpl(MethodImplOptions.Unmanaged)]
[SuppressUnmanagedCodeSecurity]
internal static extern void _invalid_parameter_noinfo();

[DllImport("KERNEL32.dll", SetLastError = true)]
[SuppressUnmanagedCodeSecurity]
[MethodImpl(MethodImplOptions.Unmanaged)]
internal unsafe static extern int lstrcmpiA(sbyte* p0, sbyte* p1);

[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
[SuppressUnmanagedCodeSecurity]
internal unsafe static extern void Delete64(void* p0);

/// <summary>
/// Native initializer for a critical section. The section is then used through EnterCriticalSection
/// and LeaveCriticalSection, and freed by DeleteCriticalSection only when no thread holds it.
/// </summary>
[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
[SuppressUnmanagedCodeSecurity]
internal unsafe static extern int InitCriticalSectionEx(_RTL_CRITICAL_SECTION* p0, uint p1, uint p2);

/// <summary>
/// Writes a CoTaskMemAlloc string to *p1, which the caller frees with CoTaskMemFree.
/// </summary>
[DllImport("ole32", SetLastError = true, CallingConvention = CallingConvention.StdCall)]
[MethodImpl(MethodImplOptions.Unmanaged)]
[SuppressUnmanagedCodeSecurity]
internal unsafe static extern int StringFromCLSID(_GUID* p0, char** p1);

/// <summary>
/// Writes a new BSTR to *p2 that the caller frees with SysFreeString; neither input is consumed.
/// </summary>
[DllImport("OLEAUT32.dll", SetLastError = true)]
[SuppressUnmanagedCodeSecurity]
[MethodImpl(MethodImplOptions.Unmanaged)]
internal unsafe static extern int VarBstrCat(char* p0, char* p1, char** p2);

/// <summary>
/// The return value is nonzero when the window was already disabled, so it does not report success
/// or failure.
/// </summary>
[DllImport("user32", SetLastError = true, CallingConvention = CallingConvention.StdCall)]
[MethodImpl(MethodImplOptions.Unmanaged)]
[SuppressUnmanagedCodeSecurity]
internal unsafe static extern int EnableWindow(HWND__* p0, int p1);

/// <summary>
/// p1 is the full destination size including the terminator. The call returns 0 on success and
/// empties the destination on error.
/// </summary>
[DllImport("", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
[MethodImpl(MethodImplOptions.Unmanaged)]
[SuppressUnmanagedCodeSecurity]
internal unsafe static extern int strcpy_s(sbyte* p0, uint p1, sbyte* p2);

/// <summary>
/// Registry calls return the error code directly (0 on success), not through GetLastError. p5 is
/// in/out: the buffer size in bytes, then the size written. A buffer that is too small returns
/// ERROR_MORE_DATA with the needed size in p5.
/// </summary>
[DllImport("ADVAPI32.dll", SetLastError = true, CallingConvention = CallingConvention.StdCall)]
[MethodImpl(MethodImplOptions.Unmanaged)]
[SuppressUnmanagedCodeSecurity]
internal unsafe static extern int RegQueryValueExA(HKEY__* p0, sbyte* p1, uint* p2, uint* p3, byte* p4, uint* p5);

/// <summary>
/// p0 comes from RegisterEventSourceA. p1, p2 and p3 are the event type, category and id, and p5
/// counts the strings in p7.
/// </summary>
[DllImport("ADVAPI32.dll", SetLastError = true, CallingConvention = CallingConvention.StdCall)]
[MethodImpl(MethodImplOptions.Unmanaged)]
[SuppressUnmanagedCodeSecurity]
internal unsafe static extern int ReportEventA(void* p0, ushort p1, ushort p2, uint p3, void* p4, ushort p5, uint p6, sbyte** p7, void* p8);

[DllImport("KERNEL32.dll", EntryPoint = "lstrcpyA", SetLastError = true)]
[SuppressUnmanagedCodeSecurity]
[MethodImpl(MethodImplOptions.Unmanaged)]
internal unsafe static extern sbyte* lstrcpyA(sbyte* p0, sbyte* p1);

[DllImport("KERNEL32.dll", SetLastError = true)]
[SuppressUnmanagedCodeSecurity]
[MethodImpl(MethodImplOptions.Unmanaged)]
internal unsafe static extern int lstrlenW(char* p0);

/// <summary>
/// Returns a handle for ReportEventA, or null on failure. The handle is released with
/// DeregisterEventSource.
/// </summary>
[DllImport("ADVAPI32.dll", SetLastError = true, CallingConvention = CallingConvention.StdCall)]
[MethodImpl(MethodImplOptions.Unmanaged)]
[SuppressUnmanagedCodeSecurity]
internal unsafe static extern void* RegisterEventSourceA(sbyte* p0, sbyte* p1);

[DllImport("ADVAPI32.dll", SetLastError = true, CallingConvention = CallingConvention.StdCall)]
[MethodImpl(MethodImplOptions.Unmanaged)]
[SuppressUnmanagedCodeSecurity]
internal unsafe static extern int DeregisterEventSource(void* p0);

/// <summary>
/// Opens the key if it exists or creates it. p8 receives which case happened. The handle written to
/// p7 must go to RegCloseKey.
/// </summary>
[DllImport("ADVAPI32.dll", SetLastError = true, CallingConvention = CallingConvention.StdCall)]
[MethodImpl(MethodImplOptions.Unmanaged)]
[SuppressUnmanagedCodeSecurity]
internal unsafe static extern int RegCreateKeyExA(HKEY__* p0, sbyte* p1, uint p2, sbyte* p3, uint p4, uint p5, _SECURITY_ATTRIBUTES* p6, HKEY__** p7, uint* p8);

[DllImport("ADVAPI32.dll", SetLastError = true, CallingConvention = CallingConvention.StdCall)]
[MethodImpl(MethodImplOptions.Unmanaged)]
[SuppressUnmanagedCodeSecurity]
internal unsafe static extern int RegSetValueExA(HKEY__* p0, sbyte* p1, uint p2, uint p3, byte* p4, uint p5);

/// <summary>
/// Opens an existing key only, with p3 as the access mask. It fails rather than creating the key.
/// </summary>
[DllImport("ADVAPI32.dll", SetLastError = true, CallingConvention = CallingConvention.StdCall)]
[MethodImpl(MethodImplOptions.Unmanaged)]
[SuppressUnmanagedCodeSecurity]
internal unsafe static extern int RegOpenKeyExA(HKEY__* p0, sbyte* p1, uint p2, uint p3, HKEY__** p4);

[DllImport("ADVAPI32.dll", SetLastError = true, CallingConvention = CallingConvention.StdCall)]
[MethodImpl(MethodImplOptions.Unmanaged)]
[SuppressUnmanagedCodeSecurity]
internal unsafe static extern int RegCloseKey(HKEY__* p0);

/// <summary>
/// Parses the braced GUID text form into p1 and returns an HRESULT.
/// </summary>
[DllImport("ole32", SetLastError = true, CallingConvention = CallingConvention.StdCall)]
[MethodImpl(MethodImplOptions.Unmanaged)]
[SuppressUnmanagedCodeSecurity]
internal unsafe static extern int CLSIDFromString(char* p0, _GUID* p1);

[DllImport("OLEAUT32.dll", SetLastError = true)]
[SuppressUnmanagedCodeSecurity]
[MethodImpl(MethodImplOptions.Unmanaged)]
internal unsafe static extern uint SysStringByteLen(char* p0);

/// <summary>
/// Copies p1 raw bytes with no character conversion. SysStringByteLen returns that same byte count.
/// </summary>
[DllImport("OLEAUT32.dll", SetLastError = true)]
[SuppressUnmanagedCodeSecurity]
[MethodImpl(MethodImplOptions.Unmanaged)]
internal unsafe static extern char* SysAllocStringByteLen(sbyte* p0, uint p1);

/// <summary>
/// Native member of CLangDll, called with the object as p0. That object must have gone through
/// LangDllConstruct and not yet through LangDllDestruct.
/// </summary>
[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
[SuppressUnmanagedCodeSecurity]
internal unsafe static extern int LangDllOpen(CLangDll* p0, sbyte* p1, uint p2);

/// <summary>
/// Edits the buffer in place, dropping the trailing file name and separator. "C:\dir\app.exe"
/// becomes "C:\dir", and the call returns nonzero only if something was removed.
/// </summary>
[DllImport("SHLWAPI.dll", SetLastError = true, CallingConvention = CallingConvention.StdCall)]
[MethodImpl(MethodImplOptions.Unmanaged)]
[SuppressUnmanagedCodeSecurity]
internal unsafe static extern int PathRemoveFileSpecA(sbyte* p0);

/// <summary>
/// The caller must set the structure's size field before the call, or it fails.
/// </summary>
[DllImport("KERNEL32.dll", SetLastError = true)]
[SuppressUnmanagedCodeSecurity]
[MethodImpl(MethodImplOptions.Unmanaged)]
internal unsafe static extern int GetVersionExA(_OSVERSIONINFOA* p0);

/// <summary>
/// The subkey must have no subkeys of its own, or deletion fails.
/// </summary>
[DllImport("ADVAPI32.dll", SetLastError = true, CallingConvention = CallingConvention.StdCall)]
[MethodImpl(MethodImplOptions.Unmanaged)]
[SuppressUnmanagedCodeSecurity]
internal unsafe static extern int RegDeleteKeyA(HKEY__* p0, sbyte* p1);

[DllImport("ADVAPI32.dll", SetLastError = true, CallingConvention = CallingConvention.StdCall)]
[MethodImpl(MethodImplOptions.Unmanaged)]
[SuppressUnmanagedCodeSecurity]
internal unsafe static extern int RegDeleteValueA(HKEY__* p0, sbyte* p1);

[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
[SuppressUnmanagedCodeSecurity]
internal unsafe static extern int LangDllOpenResource(CLangDll* p0, sbyte* p1, uint p2);

/// <summary>
/// p1 is a zero-based index. The call returns ERROR_NO_MORE_ITEMS past the last subkey, and p3 is
/// in/out: the buffer size in characters, then the name length.
/// </summary>
[DllImport("ADVAPI32.dll", SetLastError = true, CallingConvention = CallingConvention.StdCall)]
[MethodImpl(MethodImplOptions.Unmanaged)]
[SuppressUnmanagedCodeSecurity]
internal unsafe static extern int RegEnumKeyExA(HKEY__* p0, uint p1, sbyte* p2, uint* p3, uint* p4, sbyte* p5, uint* p6, _FILETIME* p7);

/// <summary>
/// Reports subkey and value counts and the longest name lengths, which callers can use to size
/// buffers before enumerating.
/// </summary>
[DllImport("ADVAPI32.dll", SetLastError = true, CallingConvention = CallingConvention.StdCall)]
[MethodImpl(MethodImplOptions.Unmanaged)]
[SuppressUnmanagedCodeSecurity]
internal unsafe static extern int RegQueryInfoKeyA(HKEY__* p0, sbyte* p1, uint* p2, uint* p3, uint* p4, uint* p5, uint* p6, uint* p7, uint* p8, uint* p9, uint* p10, _FILETIME* p11);

/// <summary>
/// Native function that fills the ANSI buffer p0.
/// </summary>
[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
[SuppressUnmanagedCodeSecurity]
internal unsafe static extern int GetMainAppPath(sbyte* p0);

/// <summary>
/// The length field of the placement structure must be set to its size before the call;
/// SetWindowPlacement below has the same rule.
/// </summary>
[DllImport("USER32.dll", SetLastError = true)]
[SuppressUnmanagedCodeSecurity]
[MethodImpl(MethodImplOptions.Unmanaged)]
internal unsafe static extern int GetWindowPlacement(HWND__* p0, tagWINDOWPLACEMENT* p1);

/// <summary>
/// Frees a string from UuidToStringA and sets the pointer to null.
/// </summary>
[DllImport("RPCRT4.dll", SetLastError = true)]
[SuppressUnmanagedCodeSecurity]
[MethodImpl(MethodImplOptions.Unmanaged)]
internal unsafe static extern int RpcStringFreeA(byte** p0);

/// <summary>
/// The return value tells whether the window was visible before, not whether the call succeeded.
/// </summary>
[DllImport("USER32.dll", SetLastError = true)]
[SuppressUnmanagedCodeSecurity]
[MethodImpl(MethodImplOptions.Unmanaged)]
internal unsafe static extern int ShowWindow(HWND__* p0, int p1);

[DllImport("USER32.dll", SetLastError = true)]
[SuppressUnmanagedCodeSecurity]
[MethodImpl(MethodImplOptions.Unmanaged)]
internal unsafe static extern int SetWindowPlacement(HWND__* p0, tagWINDOWPLACEMENT* p1);

[DllImport("RPCRT4.dll", SetLastError = true)]
[SuppressUnmanagedCodeSecurity]
[MethodImpl(MethodImplOptions.Unmanaged)]
internal unsafe static extern int UuidToStringA(_GUID* p0, byte** p1);

[DllImport("", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
[MethodImpl(MethodImplOptions.Unmanaged)]
[SuppressUnmanagedCodeSecurity]
internal unsafe static extern int wcsncmp(char* p0, char* p1, uint p2);

/// <summary>
/// Returns null when the calling thread has no active window.
/// </summary>
[DllImport("USER32.dll", SetLastError = true)]
[SuppressUnmanagedCodeSecurity]
[MethodImpl(MethodImplOptions.Unmanaged)]
internal unsafe static extern HWND__* GetActiveWindow();

/// <summary>
/// Native member of CToolIconManager; icons are keyed by the GUID p1 together with the icon type
/// p2.
/// </summary>
[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
[SuppressUnmanagedCodeSecurity]
internal unsafe static extern int ToolIconSetIcon(CToolIconManager* p0, _GUID* p1, _ICONTYPE p2, HICON__* p3);

/// <summary>
/// Returns a new handle separate from p0, or null on failure.
/// </summary>
[DllImport("USER32.dll", SetLastError = true)]
[SuppressUnmanagedCodeSecurity]
[MethodImpl(MethodImplOptions.Unmanaged)]
internal unsafe static extern HICON__* CopyIcon(HICON__* p0);

[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
[SuppressUnmanagedCodeSecurity]
internal unsafe static extern int ToolIconGetIcon(CToolIconManager* p0, _GUID* p1, _ICONTYPE p2, HICON__** p3);

/// <summary>
/// p1 receives the end of the parsed text and p2 is the base; base 0 detects the prefix, so "0x1F"
/// yields 31. Out-of-range input returns the maximum value and sets errno to ERANGE.
/// </summary>
[DllImport("", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
[MethodImpl(MethodImplOptions.Unmanaged)]
[SuppressUnmanagedCodeSecurity]
internal unsafe static extern uint wcstoul(char* p0, char** p1, int p2);

[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
[SuppressUnmanagedCodeSecurity]
internal unsafe static extern int ToolIconAddIcon(CToolIconManager* p0, _GUID* p1, _ICONTYPE p2, HICON__* p3);

[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
[SuppressUnmanagedCodeSecurity]
internal unsafe static extern int ToolIconFindIcon(CToolIconManager* p0, _GUID* p1, _ICONTYPE p2, HICON__** p3);

[DllImport("OLEAUT32.dll", SetLastError = true)]
[SuppressUnmanagedCodeSecurity]
[MethodImpl(MethodImplOptions.Unmanaged)]
internal unsafe static extern int VarBstrCmp(char* p0, char* p1, uint p2, uint p3);

/// <summary>
/// In a message pump, PeekMessageA with a removal flag fetches a message, TranslateMessage adds
/// character messages for key input, and then this call sends it to the window procedure; that
/// order is required.
/// </summary>
[DllImport("USER32.dll", SetLastError = true)]
[SuppressUnmanagedCodeSecurity]
[MethodImpl(MethodImplOptions.Unmanaged)]
internal unsafe static extern int DispatchMessageA(tagMSG* p0);

[DllImport("USER32.dll", SetLastError = true)]
[SuppressUnmanagedCodeSecurity]
[MethodImpl(MethodImplOptions.Unmanaged)]
internal unsafe static extern int TranslateMessage(tagMSG* p0);

/// <summary>
/// Returns nonzero only when a message was available. p4 decides whether it is removed from the
/// queue.
/// </summary>
[DllImport("USER32.dll", SetLastError = true)]
[SuppressUnmanagedCodeSecurity]
[MethodImpl(MethodImplOptions.Unmanaged)]
internal unsafe static extern int PeekMessageA(tagMSG* p0, HWND__* p1, uint p2, uint p3, uint p4);

[DllImport("kernel32.dll", SetLastError = true)]
[SuppressUnmanagedCodeSecurity]
[MethodImpl(MethodImplOptions.Unmanaged)]
internal static extern void Sleep(uint p0);

/// <summary>
/// Lowers the lock count taken by GlobalLock. It returns 0 when the count reaches zero, so a 0 here
/// is not by itself an error.
/// </summary>
[DllImport("kernel32.dll", SetLastError = true)]
[SuppressUnmanagedCodeSecurity]
[MethodImpl(MethodImplOptions.Unmanaged)]
internal unsafe static extern int GlobalUnlock(void* p0);

/// <summary>
/// Each successful lock raises the object's lock count and needs a matching GlobalUnlock.
/// </summary>
[DllImport("kernel32.dll", SetLastError = true)]
[SuppressUnmanagedCodeSecurity]
[MethodImpl(MethodImplOptions.Unmanaged)]
internal unsafe static extern void* GlobalLock(void* p0);

[DllImport("", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
[MethodImpl(MethodImplOptions.Unmanaged)]
[SuppressUnmanagedCodeSecurity]
internal unsafe static extern int _wcsicmp(char* p0, char* p1);

/// <summary>
/// Returns p1 when no terminator appears within the first p1 bytes.
/// </summary>
[DllImport("", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
[MethodImpl(MethodImplOptions.Unmanaged)]
[SuppressUnmanagedCodeSecurity]
internal unsafe static extern uint strnlen(sbyte* p0, uint p1);

[DllImport("", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
[MethodImpl(MethodImplOptions.Unmanaged)]
[SuppressUnmanagedCodeSecurity]
internal unsafe static extern int wcsncpy_s(char* p0, uint p1, char* p2, uint p3);

/// <summary>
/// Returns the same pointer when it already points at the terminator. CharNextA steps over
/// double-byte pairs in the same way.
/// </summary>
[DllImport("USER32.dll", SetLastError = true)]
[SuppressUnmanagedCodeSecurity]
[MethodImpl(MethodImplOptions.Unmanaged)]
internal unsafe static extern char* CharNextW(char* p0);

/// <summary>
/// Native member of CAtlComModule. The int and GUID pointer are passed through unchanged;
/// AtlComModuleUnregisterServer mirrors this call.
/// </summary>
[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
[SuppressUnmanagedCodeSecurity]
internal unsafe static extern int AtlComModuleRegisterServer(CAtlComModule* p0, int p1, _GUID* p2);

/// <summary>
/// p2 is the buffer size in characters. A braced GUID needs 39, and the call returns the count
/// written with the terminator, or 0 when the buffer is too small.
/// </summary>
[DllImport("ole32", SetLastError = true, CallingConvention = CallingConvention.StdCall)]
[MethodImpl(MethodImplOptions.Unmanaged)]
[SuppressUnmanagedCodeSecurity]
internal unsafe static extern int StringFromGUID2(_GUID* p0, char* p1, int p2);

/// <summary>
/// p1 is the total size of the destination, not the space left after its current contents.
/// </summary>
[DllImport("", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
[MethodImpl(MethodImplOptions.Unmanaged)]
[SuppressUnmanagedCodeSecurity]
internal unsafe static extern int strcat_s(sbyte* p0, uint p1, sbyte* p2);

/// <summary>
/// On success *p1 holds an interface reference the caller must release.
/// </summary>
[DllImport("OLEAUT32.dll", SetLastError = true)]
[SuppressUnmanagedCodeSecurity]
[MethodImpl(MethodImplOptions.Unmanaged)]
internal unsafe static extern int LoadTypeLib(char* p0, ITypeLib** p1);

/// <summary>
/// Returns the handle without raising the module's load count, so it must not be passed to
/// FreeLibrary. GetModuleHandleA below behaves the same.
/// </summary>
[DllImport("KERNEL32.dll", SetLastError = true)]
[SuppressUnmanagedCodeSecurity]
[MethodImpl(MethodImplOptions.Unmanaged)]
internal unsafe static extern HINSTANCE__* GetModuleHandleW(char* p0);

[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
[SuppressUnmanagedCodeSecurity]
internal unsafe static extern int AtlComModuleUnregisterServer(CAtlComModule* p0, int p1, _GUID* p2);

[DllImport("KERNEL32.dll", SetLastError = true)]
[SuppressUnmanagedCodeSecurity]
[MethodImpl(MethodImplOptions.Unmanaged)]
internal unsafe static extern void DeleteCriticalSection(_RTL_CRITICAL_SECTION* p0);

[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
[SuppressUnmanagedCodeSecurity]
internal unsafe static extern void AtlComModuleSetFlag(CAtlComModule* p0, [MarshalAs(UnmanagedType.U1)] bool p1);

/// <summary>
/// A caller can save the value from GetThreadLocale, switch with SetThreadLocale, and restore the
/// saved value afterwards.
/// </summary>
[DllImport("KERNEL32.dll", SetLastError = true)]
[SuppressUnmanagedCodeSecurity]
[MethodImpl(MethodImplOptions.Unmanaged)]
internal static extern int SetThreadLocale(uint p0);

[DllImport("KERNEL32.dll", SetLastError = true)]
[SuppressUnmanagedCodeSecurity]
[MethodImpl(MethodImplOptions.Unmanaged)]
internal static extern uint GetThreadLocale();

/// <summary>
/// Runs the native constructor on the storage at p0 and returns it. AtlComModuleTerm comes before
/// AtlComModuleDestruct at the end.
/// </summary>
[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
[SuppressUnmanagedCodeSecurity]
internal unsafe static extern CAtlComModule* AtlComModuleConstruct(CAtlComModule* p0);

[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
[SuppressUnmanagedCodeSecurity]
internal unsafe static extern void AtlComModuleDestruct(CAtlComModule* p0);

[DllImport("KERNEL32.dll", SetLastError = true)]
[SuppressUnmanagedCodeSecurity]
[MethodImpl(MethodImplOptions.Unmanaged)]
internal unsafe static extern void LeaveCriticalSection(_RTL_CRITICAL_SECTION* p0);

[DllImport("KERNEL32.dll", SetLastError = true)]
[SuppressUnmanagedCodeSecurity]
[MethodImpl(MethodImplOptions.Unmanaged)]
internal unsafe static extern void EnterCriticalSection(_RTL_CRITICAL_SECTION* p0);

/// <summary>
/// Bound to the export dko, and the B variant to dkn; the managed names are not the export names.
/// </summary>
[DllImport("KERNEL32.dll", EntryPoint = "dko", SetLastError = true)]
[SuppressUnmanagedCodeSecurity]
[MethodImpl(MethodImplOptions.Unmanaged)]
internal unsafe static extern void* ResolveModuleHandleA(void* p0);

[DllImport("KERNEL32.dll", EntryPoint = "dkn", SetLastError = true)]
[SuppressUnmanagedCodeSecurity]
[MethodImpl(MethodImplOptions.Unmanaged)]
internal unsafe static extern void* ResolveModuleHandleB(void* p0);

/// <summary>
/// p1 and p2 are the GUIDs, and p3 receives the created interface pointer.
/// </summary>
[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
[SuppressUnmanagedCodeSecurity]
internal unsafe static extern int MainClassCreateInstance(CMainClassWrapper* p0, _GUID* p1, _GUID* p2, void** p3);

/// <summary>
/// Returns the characters copied without the terminator. When the buffer is too small it truncates
/// and returns p2, so a result equal to p2 signals truncation.
/// </summary>
[DllImport("KERNEL32.dll", SetLastError = true)]
[SuppressUnmanagedCodeSecurity]
[MethodImpl(MethodImplOptions.Unmanaged)]
internal unsafe static extern uint GetModuleFileNameA(HINSTANCE__* p0, sbyte* p1, uint p2);

/// <summary>
/// p1 must be null and p2 holds the load flags. Each successful load needs one FreeLibrary.
/// </summary>
[DllImport("KERNEL32.dll", SetLastError = true)]
[SuppressUnmanagedCodeSecurity]
[MethodImpl(MethodImplOptions.Unmanaged)]
internal unsafe static extern HINSTANCE__* LoadLibraryExA(sbyte* p0, void* p1, uint p2);

/// <summary>
/// FindResourceA, LoadResource and SizeofResource run in that order on one module. The loaded data
/// stays valid while that module is loaded and is never freed separately.
/// </summary>
[DllImport("KERNEL32.dll", SetLastError = true)]
[SuppressUnmanagedCodeSecurity]
[MethodImpl(MethodImplOptions.Unmanaged)]
internal unsafe static extern HRSRC__* FindResourceA(HINSTANCE__* p0, sbyte* p1, sbyte* p2);

[DllImport("KERNEL32.dll", SetLastError = true)]
[SuppressUnmanagedCodeSecurity]
[MethodImpl(MethodImplOptions.Unmanaged)]
internal unsafe static extern void* LoadResource(HINSTANCE__* p0, HRSRC__* p1);

[DllImport("KERNEL32.dll", SetLastError = true)]
[SuppressUnmanagedCodeSecurity]
[MethodImpl(MethodImplOptions.Unmanaged)]
internal unsafe static extern uint SizeofResource(HINSTANCE__* p0, HRSRC__* p1);

/// <summary>
/// Returns a pointer into p0, not a copy, or null when p1 does not occur.
/// </summary>
[DllImport("", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
[MethodImpl(MethodImplOptions.Unmanaged)]
[SuppressUnmanagedCodeSecurity]
internal unsafe static extern sbyte* strstr(sbyte* p0, sbyte* p1);

/// <summary>
/// p2 counts the arguments in p3. The call returns only if a handler continues execution.
/// </summary>
[DllImport("kernel32.dll", SetLastError = true)]
[SuppressUnmanagedCodeSecurity]
[MethodImpl(MethodImplOptions.Unmanaged)]
internal unsafe static extern void RaiseException(uint p0, uint p1, uint p2, uint* p3);

[DllImport("ole32", SetLastError = true, CallingConvention = CallingConvention.StdCall)]
[MethodImpl(MethodImplOptions.Unmanaged)]
[SuppressUnmanagedCodeSecurity]
internal unsafe static extern void* CoTaskMemRealloc(void* p0, uint p1);

/// <summary>
/// Tests against the system ANSI code page, not the thread locale.
/// </summary>
[DllImport("kernel32.dll", SetLastError = true)]
[SuppressUnmanagedCodeSecurity]
[MethodImpl(MethodImplOptions.Unmanaged)]
internal static extern int IsDBCSLeadByte(byte p0);

/// <summary>
/// Restores the stack guard page after a caught stack overflow and returns 0 when that fails.
/// </summary>
[DllImport("", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
[MethodImpl(MethodImplOptions.Unmanaged)]
[SuppressUnmanagedCodeSecurity]
internal static extern int _resetstkoflw();

/// <summary>
/// Returns an HRESULT, with an overflow error when the text exceeds the uint range. p1 is the
/// locale and p2 the flags.
/// </summary>
[DllImport("OLEAUT32.dll", SetLastError = true)]
[SuppressUnmanagedCodeSecurity]
[MethodImpl(MethodImplOptions.Unmanaged)]
internal unsafe static extern int VarUI4FromStr(char* p0, uint p1, uint p2, uint* p3);

/// <summary>
/// Memory from here goes back only through free, not through delete or CoTaskMemFree.
/// </summary>
[DllImport("", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
[MethodImpl(MethodImplOptions.Unmanaged)]
[SuppressUnmanagedCodeSecurity]
internal unsafe static extern void* malloc(uint p0);

[DllImport("ADVAPI32.dll", SetLastError = true)]
[SuppressUnmanagedCodeSecurity]
[MethodImpl(MethodImplOptions.Unmanaged)]
internal unsafe static extern int RegQueryInfoKeyW(HKEY__* p0, char* p1, uint* p2, uint* p3, uint* p4, uint* p5, uint* p6, uint* p7, uint* p8, uint* p9, uint* p10, _FILETIME* p11);

[DllImport("KERNEL32.dll", SetLastError = true)]
[SuppressUnmanagedCodeSecurity]
[MethodImpl(MethodImplOptions.Unmanaged)]
internal unsafe static extern HINSTANCE__* GetModuleHandleA(sbyte* p0);

[DllImport("USER32.dll", SetLastError = true)]
[SuppressUnmanagedCodeSecurity]
[MethodImpl(MethodImplOptions.Unmanaged)]
internal unsafe static extern sbyte* CharNextA(sbyte* p0);

[DllImport("KERNEL32.dll", SetLastError = true)]
[SuppressUnmanagedCodeSecurity]
[MethodImpl(MethodImplOptions.Unmanaged)]
internal unsafe static extern int FreeLibrary(HINSTANCE__* p0);

/// <summary>
/// Native destructor for CToolIconManager, the counterpart of ToolIconManagerConstruct below, once
/// per constructed object.
/// </summary>
[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
[SuppressUnmanagedCodeSecurity]
internal unsafe static extern void ToolIconManagerDestruct(CToolIconManager* p0);

[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
[SuppressUnmanagedCodeSecurity]
internal unsafe static extern CToolIconManager* ToolIconManagerConstruct(CToolIconManager* p0);

/// <summary>
/// Runs the native constructor on the storage at p0 and returns it.
/// </summary>
[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
[SuppressUnmanagedCodeSecurity]
internal unsafe static extern CMainClassWrapper* MainClassWrapperConstruct(CMainClassWrapper* p0);

[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
[SuppressUnmanagedCodeSecurity]
internal unsafe static extern CLangDll* LangDllConstruct(CLangDll* p0);

[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
[SuppressUnmanagedCodeSecurity]
internal unsafe static extern void LangDllDestruct(CLangDll* p0);

/// <summary>
/// Bound to the export _mbsdup, which returns a malloc copy released with free, or null when
/// allocation fails.
/// </summary>
[DllImport("", EntryPoint = "_mbsdup", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
[MethodImpl(MethodImplOptions.Unmanaged)]
[SuppressUnmanagedCodeSecurity]
internal unsafe static extern sbyte* MbsDup(sbyte* p0, int p1);

[DllImport("", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
[MethodImpl(MethodImplOptions.Unmanaged)]
[SuppressUnmanagedCodeSecurity]
internal unsafe static extern int stricmp(sbyte* p0, sbyte* p1);

/// <summary>
/// Native member of CRuntimeWrap, called with the object as p0.
/// </summary>
[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
[SuppressUnmanagedCodeSecurity]
internal unsafe static extern int RuntimeWrapCreate(CRuntimeWrap* p0, sbyte* p1, _GUID* p2, sbyte* p3, uint p4);

/// <summary>
/// Opens an existing named mutex only and returns null when none has that name. A returned handle
/// must go to CloseHandle.
/// </summary>
[DllImport("KERNEL32.dll", SetLastError = true)]
[SuppressUnmanagedCodeSecurity]
[MethodImpl(MethodImplOptions.Unmanaged)]
internal unsafe static extern void* OpenMutexA(uint p0, int p1, sbyte* p2);

[DllImport("KERNEL32.dll", SetLastError = true)]
[SuppressUnmanagedCodeSecurity]
[MethodImpl(MethodImplOptions.Unmanaged)]
internal unsafe static extern int CloseHandle(void* p0);

/// <summary>
/// The variant time is a double day count whose fraction is the time of day (0.5 is noon);
/// milliseconds are dropped.
/// </summary>
[DllImport("OLEAUT32.dll", SetLastError = true)]
[SuppressUnmanagedCodeSecurity]
[MethodImpl(MethodImplOptions.Unmanaged)]
internal unsafe static extern int SystemTimeToVariantTime(_SYSTEMTIME* p0, double* p1);

[DllImport("kernel32.dll", SetLastError = true)]
[SuppressUnmanagedCodeSecurity]
[MethodImpl(MethodImplOptions.Unmanaged)]
internal unsafe static extern int FileTimeToSystemTime(_FILETIME* p0, _SYSTEMTIME* p1);

/// <summary>
/// A FILETIME counts 100-nanosecond ticks, so one second is 10,000,000.
/// </summary>
[DllImport("kernel32.dll", SetLastError = true)]
[SuppressUnmanagedCodeSecurity]
[MethodImpl(MethodImplOptions.Unmanaged)]
internal unsafe static extern int SystemTimeToFileTime(_SYSTEMTIME* p0, _FILETIME* p1);

/// <summary>
/// Fills the structure with the current UTC time, not local time.
/// </summary>
[DllImport("kernel32.dll", SetLastError = true)]
[SuppressUnmanagedCodeSecurity]
[MethodImpl(MethodImplOptions.Unmanaged)]
internal unsafe static extern void GetSystemTime(_SYSTEMTIME* p0);

[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
[SuppressUnmanagedCodeSecurity]
internal unsafe static extern void AtlComModuleTerm(CAtlComModule* p0);

/// <summary>
/// Returns null on success and the same pointer on failure.
/// </summary>
[DllImport("KERNEL32.dll", SetLastError = true)]
[SuppressUnmanagedCodeSecurity]
[MethodImpl(MethodImplOptions.Unmanaged)]
internal unsafe static extern void* LocalFree(void* p0);

/// <summary>
/// p0 to p2 are the user, domain and password, and p3 and p4 are the logon type and provider. The
/// token handle written to p5 must be closed with CloseHandle.
/// </summary>
[DllImport("ADVAPI32.dll", SetLastError = true, CallingConvention = CallingConvention.StdCall)]
[MethodImpl(MethodImplOptions.Unmanaged)]
[SuppressUnmanagedCodeSecurity]
internal unsafe static extern int LogonUserW(char* p0, char* p1, char* p2, uint p3, uint p4, void** p5);

[DllImport("KERNEL32.dll", SetLastError = true)]
[SuppressUnmanagedCodeSecurity]
[MethodImpl(MethodImplOptions.Unmanaged)]
internal unsafe static extern int SetEvent(void* p0);

/// <summary>
/// p1 is a timeout in milliseconds, with 0xFFFFFFFF meaning no limit. It returns 0 when signaled,
/// 0x102 on timeout and 0xFFFFFFFF on failure.
/// </summary>
[DllImport("KERNEL32.dll", SetLastError = true)]
[SuppressUnmanagedCodeSecurity]
[MethodImpl(MethodImplOptions.Unmanaged)]
internal unsafe static extern uint WaitForSingleObject(void* p0, uint p1);

/// <summary>
/// Queues the message and returns at once without waiting for it to be handled.
/// </summary>
[DllImport("USER32.dll", SetLastError = true)]
[SuppressUnmanagedCodeSecurity]
[MethodImpl(MethodImplOptions.Unmanaged)]
internal unsafe static extern int PostMessageA(HWND__* p0, uint p1, uint p2, int p3);

/// <summary>
/// p1 selects manual reset and p2 the initial signaled state; the handle is closed with
/// CloseHandle.
/// </summary>
[DllImport("kernel32.dll", SetLastError = true)]
[SuppressUnmanagedCodeSecurity]
[MethodImpl(MethodImplOptions.Unmanaged)]
internal unsafe static extern void* CreateEventA(_SECURITY_ATTRIBUTES* p0, int p1, int p2, sbyte* p3);

[DllImport("kernel32.dll", SetLastError = true)]
[SuppressUnmanagedCodeSecurity]
[MethodImpl(MethodImplOptions.Unmanaged)]
internal static extern uint GetCurrentThreadId();

/// <summary>
/// p2 is the buffer size and p3 the radix, from 2 to 36. 255 in radix 16 gives "ff", which needs 3
/// bytes with the terminator.
/// </summary>
[DllImport("", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
[MethodImpl(MethodImplOptions.Unmanaged)]
[SuppressUnmanagedCodeSecurity]
internal unsafe static extern int _itoa_s(int p0, sbyte* p1, uint p2, int p3);

[DllImport("", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
[MethodImpl(MethodImplOptions.Unmanaged)]
[SuppressUnmanagedCodeSecurity]
internal static extern ushort towupper(ushort p0);

/// <summary>
/// With p2 null, p3 receives the size of the value instead of the value itself.
/// </summary>
[DllImport("advapi32", SetLastError = true, CallingConvention = CallingConvention.StdCall)]
[MethodImpl(MethodImplOptions.Unmanaged)]
[SuppressUnmanagedCodeSecurity]
internal unsafe static extern int CryptGetHashParam(uint p0, uint p1, byte* p2, uint* p3, uint p4);

/// <summary>
/// Converts p1 characters in place and returns how many were processed.
/// </summary>
[DllImport("USER32.dll", SetLastError = true)]
[SuppressUnmanagedCodeSecurity]
[MethodImpl(MethodImplOptions.Unmanaged)]
internal unsafe static extern uint CharUpperBuffA(sbyte* p0, uint p1);

[DllImport("SHLWAPI.dll", SetLastError = true, CallingConvention = CallingConvention.StdCall)]
[MethodImpl(MethodImplOptions.Unmanaged)]
[SuppressUnmanagedCodeSecurity]
internal unsafe static extern sbyte* PathFindFileNameA(sbyte* p0);

/// <summary>
/// Thread-safe static initialization helpers: the lock guards the check of the init flag, wait
/// blocks until another thread finishes, notify wakes waiters after initialization, and unlock
/// releases the lock.
/// </summary>
[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
[SuppressUnmanagedCodeSecurity]
internal static extern void _Init_thread_wait(uint p0);

[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
[SuppressUnmanagedCodeSecurity]
internal static extern void _Init_thread_notify();

[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
[SuppressUnmanagedCodeSecurity]
internal static extern void _Init_thread_unlock();

[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
[SuppressUnmanagedCodeSecurity]
internal static extern void _Init_thread_lock();

[DllImport("", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
[MethodImpl(MethodImplOptions.Unmanaged)]
[SuppressUnmanagedCodeSecurity]
internal unsafe static extern int __FrameUnwindFilter(_EXCEPTION_POINTERS* p0);

/// <summary>
/// Returns a value identifying the currently running fiber.
/// </summary>
[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
[SuppressUnmanagedCodeSecurity]
internal unsafe static extern void* _getFiberPtrId();

/// <summary>
/// Runs exit handlers and flushes streams without ending the process. abort below ends it without
/// running them.
/// </summary>
[DllImport("", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
[MethodImpl(MethodImplOptions.Unmanaged)]
[SuppressUnmanagedCodeSecurity]
internal static extern void _cexit();

[DllImport("", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
[MethodImpl(MethodImplOptions.Unmanaged)]
[SuppressUnmanagedCodeSecurity]
internal static extern void abort();

/// <summary>
/// Sets up the stack security cookie, which must happen before any function that checks it runs.
/// </summary>
[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
[SuppressUnmanagedCodeSecurity]
internal static extern void __security_init_cookie();

/// <summary>
/// Calls the current terminate handler, which by default ends the process through abort.
/// </summary>
[DllImport("", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
[MethodImpl(MethodImplOptions.Unmanaged)]
[SuppressUnmanagedCodeSecurity]
internal static extern void terminate();}
