/*
 * Native structures reached through raw pointer offsets are bridged to the Windows registry and to
 * managed code. A registry helper holds a root key, an opened subkey, the access mask it was
 * opened with and a 255-byte path buffer. It reopens the subkey whenever a call needs rights it
 * lacks. Managed objects that native structs refer to live in GCHandle slots stored as 32-bit
 * integers, with routines to allocate an empty handle, set or read its target, and free it. A slot
 * must be allocated before it is set or read. COM-style entry points forward to managed formatter,
 * event, schema and tool interfaces and turn exceptions into HRESULTs, and the file ends with
 * path, extension, BSTR and critical-section helpers.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Security;
using ATL;
using RALVANO.Types;

internal unsafe partial class Module1 {
	/// <summary>
	/// Sets up a registry helper without touching the registry. Offset 0 holds the root key, offset
	/// 4 the opened subkey handle (cleared), offset 8 the granted access mask (cleared), and offset
	/// 12 the subkey path, copied with strncpy_s into a 255-byte buffer. bzd opens the subkey
	/// later, only when a call needs it.
	/// </summary>
	internal static CRegistry* bzb(CRegistry* self, HKEY__* hRoot, sbyte* szRegLocation)
	{
		strncpy_s((sbyte*)((byte*)self + 12), 255u, szRegLocation, 255u);
		*(int*)((byte*)self + 8) = 0;
		*(int*)((byte*)self + 4) = 0;
		*(HKEY__**)self = hRoot;
		return self;
	}

	/// <summary>
	/// Builds a helper whose root is another helper's opened subkey, so szRegLocation is relative
	/// to the parent's path. If the parent has no open handle yet, it is first opened with KEY_READ
	/// (131097) so that its offset 4 holds a key to use as the root.
	/// </summary>
	internal static CRegistry* bzb(CRegistry* self, CRegistry* pRegRoot, sbyte* szRegLocation)
	{
		if (*(int*)((byte*)pRegRoot + 4) == 0)
		{
			bzd(pRegRoot, 131097u);
		}
		HKEY__* hRoot = *(HKEY__**)((byte*)pRegRoot + 4);
		strncpy_s((sbyte*)((byte*)self + 12), 255u, szRegLocation, 255u);
		*(int*)((byte*)self + 8) = 0;
		*(int*)((byte*)self + 4) = 0;
		*(HKEY__**)self = hRoot;
		return self;
	}

	/// <summary>
	/// Closes only the opened subkey. The root key at offset 0 stays with whoever supplied it, and
	/// the fields are not cleared.
	/// </summary>
	internal static void bzc(CRegistry* self)
	{
		HKEY__* hKey = *(HKEY__**)((byte*)self + 4);
		if (hKey != null)
		{
			RegCloseKey(hKey);
		}
	}

	/// <summary>
	/// Makes sure the subkey is open with at least the requested rights. Any WOW64 view bits
	/// (0x300) already granted are merged into the request, so a reopen keeps the same 32/64-bit
	/// view. If the granted mask already covers the request, nothing happens and 0 is returned.
	/// Otherwise the handle is closed and the key reopened with the union of both masks. Example:
	/// granted KEY_READ 0x20019 and required KEY_WRITE 0x20006 give a reopen with 0x2001F.
	/// </summary>
	internal static int bzd(CRegistry* self, uint samAccessRequired)
	{
		int result = 0;
		HKEY__** keyHandle = (HKEY__**)((byte*)self + 4);
		uint grantedAccess = (uint)(*(int*)((byte*)self + 8));
		samAccessRequired |= grantedAccess & 0x300u;
		if ((grantedAccess & samAccessRequired) != samAccessRequired)
		{
			uint requestedAccess = grantedAccess | samAccessRequired;
			HKEY__* openKey = *keyHandle;
			if (openKey != null)
			{
				RegCloseKey(openKey);
				*keyHandle = null;
				*(int*)((byte*)self + 8) = 0;
			}
			// The granted mask is recorded only when this open succeeds, so after a failure the
			// next call tries the open again.
			int error = RegOpenKeyExA(*(HKEY__**)self, (sbyte*)((byte*)self + 12), 0u, requestedAccess, keyHandle);
			if (error != 0)
			{
				// A positive Win32 error becomes an HRESULT in FACILITY_WIN32 form; for example,
				// ERROR_FILE_NOT_FOUND (2) becomes 0x80070002. A negative value is passed through
				// unchanged as an HRESULT.
				result = ((error > 0) ? ((int)(((uint)error & 0xFFFFu) | 0x80070000u)) : error);
			}
			else
			{
				*(int*)((byte*)self + 8) = (int)requestedAccess;
			}
		}
		return result;
	}

	/// <summary>
	/// Forwards to bzf with every transfer mode selected.
	/// </summary>
	internal static int bze(CRegistry* self, _IWREG_PROVIDER_INFO** pprgProviders, uint* pdwProviderCount)
	{
		return bzf(self, pprgProviders, pdwProviderCount, _TRANSMODE.TM_ALL);
	}

	/// <summary>
	/// Forwards to bzi with every transfer mode selected.
	/// </summary>
	internal static int bzh(CRegistry* self, _IWREG_PROVIDER_INFO* pInfo, _GUID clsidProvider)
	{
		return bzi(self, pInfo, clsidProvider, _TRANSMODE.TM_ALL);
	}

	/// <summary>
	/// Writes cbData bytes as a REG_BINARY (type 3) value after making sure the subkey is open with
	/// KEY_WRITE (131078). If bzd fails, its error is returned and no write is attempted.
	/// </summary>
	internal static int bzk(CRegistry* self, sbyte* szValueName, byte* pData, uint cbData)
	{
		int result = bzd(self, 131078u);
		if (result >= 0)
		{
			int error = RegSetValueExA(*(HKEY__**)((byte*)self + 4), szValueName, 0u, 3u, pData, cbData);
			if (error != 0)
			{
				result = ((error > 0) ? ((int)(((uint)error & 0xFFFFu) | 0x80070000u)) : error);
			}
		}
		return result;
	}

	/// <summary>
	/// Deletes the named child of the subkey after reopening with KEY_ALL_ACCESS (983103) while
	/// keeping the current WOW64 view bits. RegDeleteKeyA can remove only a key that has no subkeys
	/// of its own.
	/// </summary>
	internal static int bzl(CRegistry* self, sbyte* szKeyName)
	{
		int result = bzd(self, (uint)(*(int*)((byte*)self + 8) & 768 | 983103));
		if (result >= 0)
		{
			int error = RegDeleteKeyA(*(HKEY__**)((byte*)self + 4), szKeyName);
			if (error != 0)
			{
				result = ((error > 0) ? ((int)(((uint)error & 0xFFFFu) | 0x80070000u)) : error);
			}
		}
		return result;
	}

	/// <summary>
	/// Stores the managed custom-data object in the GCHandle slot at offset 8220, then passes it to
	/// cak, whose result is returned.
	/// </summary>
	internal static int bzt(CCustomData_WrapCom2Net* self, ICustomData customData, string toolPath)
	{
		bzw((hu*)((byte*)self + 8220), customData);
		return cak((hv*)self, customData);
	}

	[SecuritySafeCritical]
	internal static ICustomData bzv(hu* self)
	{
		// The slot's 32-bit integer is turned back into the GCHandle and its Target is cast, so a
		// slot that bzy allocated but nothing has set returns null.
		IntPtr target = new IntPtr(*(int*)self);
		return (ICustomData)((GCHandle)target).Target;
	}

	[SecurityCritical]
	[DebuggerStepThrough]
	internal static hu* bzw(hu* self, ICustomData t)
	{
		// Replaces the target of the existing handle instead of allocating a new one, so bzy must
		// have allocated the slot first.
		IntPtr target = new IntPtr(*(int*)self);
		GCHandle handle = (GCHandle)target;
		handle.Target = t;
		return self;
	}

	[SecurityCritical]
	[DebuggerStepThrough]
	internal static void bzx(hu* self)
	{
		// After the handle is freed, the slot is zeroed; it can be used again only after another
		// allocation.
		IntPtr target = new IntPtr(*(int*)self);
		((GCHandle)target).Free();
		*(int*)self = 0;
	}

	[SecuritySafeCritical]
	[DebuggerStepThrough]
	internal static hu* bzy(hu* self)
	{
		// Allocates a Normal GCHandle with no target and keeps its value as a 32-bit integer
		// through ToInt32.
		IntPtr value = (IntPtr)GCHandle.Alloc(null);
		*(int*)self = value.ToInt32();
		return self;
	}

	/// <summary>
	/// Same free-and-allocate lifecycle as the hu slot above, applied to the ev slot.
	/// </summary>
	[SecurityCritical]
	[DebuggerStepThrough]
	internal static void bzz(ev* self)
	{
		IntPtr target = new IntPtr(*(int*)self);
		((GCHandle)target).Free();
		*(int*)self = 0;
	}

	[SecuritySafeCritical]
	[DebuggerStepThrough]
	internal static ev* caa(ev* self)
	{
		IntPtr value = (IntPtr)GCHandle.Alloc(null);
		*(int*)self = value.ToInt32();
		return self;
	}

	/// <summary>
	/// Returns E_NOTIMPL (0x80004001): no default property is offered.
	/// </summary>
	internal static int cae(hv* self, char** pbstrDefaultProperty)
	{
		return -2147467263;
	}

	internal static int caf(hv* self, char* szMemberName, int* lpbMethod)
	{
		return 0;
	}

	internal static int cai(hv* self, uint itinfo, uint lcid, ITypeInfo** pptinfo)
	{
		return 0;
	}

	/// <summary>
	/// Type-information count query: a null out pointer yields E_INVALIDARG (0x80070057); otherwise
	/// zero type infos are reported.
	/// </summary>
	internal static int caj(hv* self, uint* pctinfo)
	{
		int result = 0;
		if (pctinfo == null)
		{
			result = -2147024809;
		}
		else
		{
			*(int*)pctinfo = 0;
		}
		return result;
	}

	/// <summary>
	/// Hands the store pointer to bte for the member at offset 8 and reports success whatever bte
	/// does.
	/// </summary>
	internal static int caw(CDirectCallWrapper* self, IStoreMain* pStore)
	{
		bte((dj*)((byte*)self + 8), pStore);
		return 0;
	}

	/// <summary>
	/// A null output pointer gives E_POINTER (0x80004003) and a null stream gives E_INVALIDARG,
	/// both before anything is read.
	/// </summary>
	internal static int cbg(Stream stream, char** pbstr)
	{
		if (pbstr == null)
		{
			return -2147467261;
		}
		if (stream == null)
		{
			return -2147024809;
		}
		StreamReader streamReader = new StreamReader(stream);
		// Rewinds first, so the whole stream is returned even when its position was at the end. A
		// stream that cannot seek throws NotSupportedException here.
		stream.Seek(0L, SeekOrigin.Begin);
		// The text is copied into a newly allocated BSTR, which the caller owns and must release
		// with SysFreeString.
		IntPtr value = Marshal.StringToBSTR(streamReader.ReadToEnd());
		*pbstr = (char*)value.ToPointer();
		return 0;
	}

	/// <summary>
	/// Reads the exception's HResult through reflection on a non-public instance property. If the
	/// lookup or call throws for any reason, including a null lastException, the result stays
	/// E_FAIL (0x80004005).
	/// </summary>
	internal static int cbh(Exception lastException)
	{
		int result = -2147467259;
		try
		{
			result = (int)lastException.GetType().InvokeMember("HResult", BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.GetProperty, null, lastException, null);
		}
		catch (Exception)
		{
			result = -2147467259;
		}
		return result;
	}

	/// <summary>
	/// Adds a string-valued field to the dictionary held in the slot at offset 8. Dictionary.Add
	/// throws ArgumentException for a field name already present, and this method does not catch
	/// it.
	/// </summary>
	internal static int cbp(CEventSchemaData* self, char* bstrFieldName, char* bstrValue)
	{
		string key = Marshal.PtrToStringBSTR((IntPtr)bstrFieldName);
		object value = Marshal.PtrToStringBSTR((IntPtr)bstrValue);
		cbs((id*)((byte*)self + 8)).Add(key, value);
		return 0;
	}

	/// <summary>
	/// Like cbp, but the integer is stored boxed, so one dictionary can hold both string and int
	/// values.
	/// </summary>
	internal static int cbq(CEventSchemaData* self, char* bstrFieldName, int nValue)
	{
		string key = Marshal.PtrToStringBSTR((IntPtr)bstrFieldName);
		object value = nValue;
		cbs((id*)((byte*)self + 8)).Add(key, value);
		return 0;
	}

	/// <summary>
	/// Returns the dictionary instance itself rather than a copy, so callers see fields added
	/// later.
	/// </summary>
	internal static Dictionary<string, object> cbr(CEventSchemaData* self)
	{
		return cbt((id*)((byte*)self + 8));
	}

	[SecuritySafeCritical]
	internal static Dictionary<string, object> cbs(id* self)
	{
		IntPtr target = new IntPtr(*(int*)self);
		return (Dictionary<string, object>)((GCHandle)target).Target;
	}

	[SecuritySafeCritical]
	internal static Dictionary<string, object> cbt(id* self)
	{
		IntPtr target = new IntPtr(*(int*)self);
		return (Dictionary<string, object>)((GCHandle)target).Target;
	}

	[SecurityCritical]
	[DebuggerStepThrough]
	internal static id* cbu(id* self, Dictionary<string, object> t)
	{
		IntPtr target = new IntPtr(*(int*)self);
		GCHandle handle = (GCHandle)target;
		handle.Target = t;
		return self;
	}

	[SecurityCritical]
	[DebuggerStepThrough]
	internal static void cbv(id* self)
	{
		IntPtr target = new IntPtr(*(int*)self);
		((GCHandle)target).Free();
		*(int*)self = 0;
	}

	[SecuritySafeCritical]
	[DebuggerStepThrough]
	internal static id* cbw(id* self)
	{
		IntPtr value = (IntPtr)GCHandle.Alloc(null);
		*(int*)self = value.ToInt32();
		return self;
	}

	/// <summary>
	/// Rejects a null formatter with E_INVALIDARG; otherwise stores it in the slot at offset 8220,
	/// which cdi must have allocated beforehand.
	/// </summary>
	internal static int cca(CFormatData_WrapCom2Net* self, IDocumentFormatter documentFormater)
	{
		int result = 0;
		if (documentFormater == null)
		{
			result = -2147024809;
		}
		else
		{
			cdg((im*)((byte*)self + 8220), documentFormater);
		}
		return result;
	}

	/// <summary>
	/// Starts a formatting run in four steps. Any events object left in the slot at offset 12 is
	/// disposed and cleared. A new DocumentFormatterEvents_COM is created and initialised with the
	/// native callback. Only if Init returns a success code is that object passed to the formatter
	/// read from offset 8. For any exception, the message goes into the 8192-byte buffer at the
	/// wrapper base 8208 bytes before this pointer, and bhv supplies the returned HRESULT.
	/// </summary>
	internal static int ccb(CFormatData_WrapCom2Net* self, uint dwParamInstanceID, IFormatDataCallback* pCallback)
	{
		CFormatData_WrapCom2Net* events = (CFormatData_WrapCom2Net*)((byte*)self + 12);
		if (cda((il*)events) != null)
		{
			cda((il*)events)?.Dispose();
			cdb((il*)events, null);
		}
		try
		{
			cdb((il*)events, new DocumentFormatterEvents_COM());
		}
		catch (Exception ex)
		{
			CFormatData_WrapCom2Net* wrapper = (CFormatData_WrapCom2Net*)((byte*)self - 8208);
			cbx(ex.Message, 8192u, (sbyte*)wrapper);
			return bhv((CCLRWrapperImpl*)wrapper, ex);
		}
		events = (CFormatData_WrapCom2Net*)((byte*)self + 12);
		int hr = ccz((il*)events).Init(pCallback);
		if (hr >= 0)
		{
			try
			{
				cde((im*)((byte*)self + 8)).InitialiseDocumentFormatter((IDocumentFormatterEvents)ccz((il*)events));
			}
			catch (Exception ex2)
			{
				CFormatData_WrapCom2Net* wrapper2 = (CFormatData_WrapCom2Net*)((byte*)self - 8208);
				cbx(ex2.Message, 8192u, (sbyte*)wrapper2);
				hr = bhv((CCLRWrapperImpl*)wrapper2, ex2);
			}
		}
		return hr;
	}

	/// <summary>
	/// Appends one document part from the current row. An exception is reported through the
	/// wrapper's message buffer and bhv instead of escaping to the native caller.
	/// </summary>
	internal static int cce(CFormatData_WrapCom2Net* self, uint dwFlags)
	{
		int result = 0;
		try
		{
			cde((im*)((byte*)self + 8)).AppendDocumentPartFromRow();
		}
		catch (Exception ex)
		{
			CFormatData_WrapCom2Net* wrapper = (CFormatData_WrapCom2Net*)((byte*)self - 8208);
			cbx(ex.Message, 8192u, (sbyte*)wrapper);
			result = bhv((CCLRWrapperImpl*)wrapper, ex);
		}
		return result;
	}

	/// <summary>
	/// Finishes formatting, then disposes and clears the events object created by ccb. If
	/// EndDocumentFormat throws, the method returns early and the events object stays in its slot
	/// until the next ccb replaces it.
	/// </summary>
	internal static int ccg(CFormatData_WrapCom2Net* self, uint dwFlags)
	{
		int result = 0;
		try
		{
			cde((im*)((byte*)self + 8)).EndDocumentFormat();
		}
		catch (Exception ex)
		{
			CFormatData_WrapCom2Net* wrapper = (CFormatData_WrapCom2Net*)((byte*)self - 8208);
			cbx(ex.Message, 8192u, (sbyte*)wrapper);
			result = bhv((CCLRWrapperImpl*)wrapper, ex);
			return result;
		}
		CFormatData_WrapCom2Net* events = (CFormatData_WrapCom2Net*)((byte*)self + 12);
		if (cda((il*)events) != null)
		{
			cda((il*)events)?.Dispose();
			cdb((il*)events, null);
		}
		return result;
	}

	/// <summary>
	/// Increments the count at offset 8216 and returns the new value; for example, a count of 2
	/// becomes 3 and 3 is returned.
	/// </summary>
	internal static uint ccq(ij* self)
	{
		*(int*)((byte*)self + 8216) = *(int*)((byte*)self + 8216) + 1;
		return (uint)(*(int*)((byte*)self + 8216));
	}

	internal static int ccu(ik* self, char* szMemberName, int* lpbMethod)
	{
		return 0;
	}

	internal static int ccx(ik* self, uint itinfo, uint lcid, ITypeInfo** pptinfo)
	{
		return 0;
	}

	/// <summary>
	/// Same type-information count rule as caj.
	/// </summary>
	internal static int ccy(ik* self, uint* pctinfo)
	{
		int result = 0;
		if (pctinfo == null)
		{
			result = -2147024809;
		}
		else
		{
			*(int*)pctinfo = 0;
		}
		return result;
	}

	/// <summary>
	/// ccz and cda read the same slot in the same way; after cdb stores null, both return null.
	/// </summary>
	[SecuritySafeCritical]
	internal static DocumentFormatterEvents_COM ccz(il* self)
	{
		IntPtr target = new IntPtr(*(int*)self);
		return (DocumentFormatterEvents_COM)((GCHandle)target).Target;
	}

	[SecuritySafeCritical]
	internal static DocumentFormatterEvents_COM cda(il* self)
	{
		IntPtr target = new IntPtr(*(int*)self);
		return (DocumentFormatterEvents_COM)((GCHandle)target).Target;
	}

	[SecurityCritical]
	[DebuggerStepThrough]
	internal static il* cdb(il* self, DocumentFormatterEvents_COM t)
	{
		IntPtr target = new IntPtr(*(int*)self);
		GCHandle handle = (GCHandle)target;
		handle.Target = t;
		return self;
	}

	[SecurityCritical]
	[DebuggerStepThrough]
	internal static void cdc(il* self)
	{
		IntPtr target = new IntPtr(*(int*)self);
		((GCHandle)target).Free();
		*(int*)self = 0;
	}

	[SecuritySafeCritical]
	[DebuggerStepThrough]
	internal static il* cdd(il* self)
	{
		IntPtr value = (IntPtr)GCHandle.Alloc(null);
		*(int*)self = value.ToInt32();
		return self;
	}

	/// <summary>
	/// cde and cdf read the same formatter slot in the same way.
	/// </summary>
	[SecuritySafeCritical]
	internal static IDocumentFormatter cde(im* self)
	{
		IntPtr target = new IntPtr(*(int*)self);
		return (IDocumentFormatter)((GCHandle)target).Target;
	}

	[SecuritySafeCritical]
	internal static IDocumentFormatter cdf(im* self)
	{
		IntPtr target = new IntPtr(*(int*)self);
		return (IDocumentFormatter)((GCHandle)target).Target;
	}

	[SecurityCritical]
	[DebuggerStepThrough]
	internal static im* cdg(im* self, IDocumentFormatter t)
	{
		IntPtr target = new IntPtr(*(int*)self);
		GCHandle handle = (GCHandle)target;
		handle.Target = t;
		return self;
	}

	[SecurityCritical]
	[DebuggerStepThrough]
	internal static void cdh(im* self)
	{
		IntPtr target = new IntPtr(*(int*)self);
		((GCHandle)target).Free();
		*(int*)self = 0;
	}

	[SecuritySafeCritical]
	[DebuggerStepThrough]
	internal static im* cdi(im* self)
	{
		IntPtr value = (IntPtr)GCHandle.Alloc(null);
		*(int*)self = value.ToInt32();
		return self;
	}

	internal static int cdm(io* self, char** pbstrDefaultProperty)
	{
		return -2147467263;
	}

	internal static int cdn(io* self, char* szMemberName, int* lpbMethod)
	{
		return 0;
	}

	internal static int cdq(io* self, uint itinfo, uint lcid, ITypeInfo** pptinfo)
	{
		return 0;
	}

	/// <summary>
	/// Same type-information count rule as caj.
	/// </summary>
	internal static int cdr(io* self, uint* pctinfo)
	{
		int result = 0;
		if (pctinfo == null)
		{
			result = -2147024809;
		}
		else
		{
			*(int*)pctinfo = 0;
		}
		return result;
	}

	/// <summary>
	/// Same counter step as ccq, on this structure's count at offset 8216.
	/// </summary>
	internal static uint cem(iw* self)
	{
		*(int*)((byte*)self + 8216) = *(int*)((byte*)self + 8216) + 1;
		return (uint)(*(int*)((byte*)self + 8216));
	}

	/// <summary>
	/// Rejects a null events interface with E_INVALIDARG; otherwise stores it in the slot at offset
	/// 8220.
	/// </summary>
	internal static int cew(CFormatDataCallback_WrapCom2Net* self, IDocumentFormatterEvents docFormatEvents)
	{
		int result = 0;
		if (docFormatEvents == null)
		{
			result = -2147024809;
		}
		else
		{
			cfg((iy*)((byte*)self + 8220), docFormatEvents);
		}
		return result;
	}

	/// <summary>
	/// Same counter step as ccq.
	/// </summary>
	internal static uint cfc(ix* self)
	{
		*(int*)((byte*)self + 8216) = *(int*)((byte*)self + 8216) + 1;
		return (uint)(*(int*)((byte*)self + 8216));
	}

	[SecuritySafeCritical]
	internal static IDocumentFormatterEvents cfe(iy* self)
	{
		IntPtr target = new IntPtr(*(int*)self);
		return (IDocumentFormatterEvents)((GCHandle)target).Target;
	}

	[SecuritySafeCritical]
	internal static IDocumentFormatterEvents cff(iy* self)
	{
		IntPtr target = new IntPtr(*(int*)self);
		return (IDocumentFormatterEvents)((GCHandle)target).Target;
	}

	[SecurityCritical]
	[DebuggerStepThrough]
	internal static iy* cfg(iy* self, IDocumentFormatterEvents t)
	{
		IntPtr target = new IntPtr(*(int*)self);
		GCHandle handle = (GCHandle)target;
		handle.Target = t;
		return self;
	}

	[SecurityCritical]
	[DebuggerStepThrough]
	internal static void cfh(iy* self)
	{
		IntPtr target = new IntPtr(*(int*)self);
		((GCHandle)target).Free();
		*(int*)self = 0;
	}

	[SecuritySafeCritical]
	[DebuggerStepThrough]
	internal static iy* cfi(iy* self)
	{
		IntPtr value = (IntPtr)GCHandle.Alloc(null);
		*(int*)self = value.ToInt32();
		return self;
	}

	/// <summary>
	/// Treats the structure's first field as the interface pointer and returns its address, so a
	/// caller can fill or release it in place.
	/// </summary>
	internal static IUnknown** cfr(cx* self)
	{
		return (IUnknown**)self;
	}

	/// <summary>
	/// Same storage rule as cew, applied to the document wrapper.
	/// </summary>
	internal static int cfu(CFormatDataDoc_WrapCom2Net* self, IDocumentFormatterEvents docFormatEvents)
	{
		int result = 0;
		if (docFormatEvents == null)
		{
			result = -2147024809;
		}
		else
		{
			cfg((iy*)((byte*)self + 8220), docFormatEvents);
		}
		return result;
	}

	/// <summary>
	/// E_NOTIMPL: this wrapper does not accept stream content.
	/// </summary>
	internal static int cfv(CFormatDataDoc_WrapCom2Net* self, char* strContentType, IStream* pStream)
	{
		return -2147467263;
	}

	/// <summary>
	/// E_NOTIMPL, as for cfv, for named attachments.
	/// </summary>
	internal static int cfx(CFormatDataDoc_WrapCom2Net* self, char* strAttachName, char* strContentType, IStream* pStream)
	{
		return -2147467263;
	}

	/// <summary>
	/// Reads the attachment list from its slot; a slot allocated by cgb but never set yields null.
	/// </summary>
	[SecuritySafeCritical]
	internal static IList<Attachment> cfz(ja* self)
	{
		IntPtr target = new IntPtr(*(int*)self);
		return (IList<Attachment>)((GCHandle)target).Target;
	}

	[SecurityCritical]
	[DebuggerStepThrough]
	internal static void cga(ja* self)
	{
		IntPtr target = new IntPtr(*(int*)self);
		((GCHandle)target).Free();
		*(int*)self = 0;
	}

	[SecuritySafeCritical]
	[DebuggerStepThrough]
	internal static ja* cgb(ja* self)
	{
		IntPtr value = (IntPtr)GCHandle.Alloc(null);
		*(int*)self = value.ToInt32();
		return self;
	}

	/// <summary>
	/// Licence check that returns 1 or 0 rather than an HRESULT. When cwn accepts the class ID, the
	/// tool object from offset 8616 is cast to ILicenseInformation and its key-type code is parsed
	/// by cgk. A negative cgk result, a failed cast or any other exception gives 0.
	/// </summary>
	internal static int cgg(CGlobalWrap* self, _GUID clsidConfig)
	{
		if (cwn(clsidConfig) != 0)
		{
			IToolGlobal toolGlobal = che((eb*)((byte*)self + 8616));
			try
			{
				string licenseKeyTypeCode = ((ILicenseInformation)toolGlobal).GetLicenseKeyTypeCode();
				int keyType = 0;
				if (cgk(self, licenseKeyTypeCode, ref keyType) < 0)
				{
					return 0;
				}
				return 1;
			}
			catch (Exception)
			{
				return 0;
			}
		}
		return 0;
	}

	/// <summary>
	/// Like cgg, but on success it stores the key type as a single byte and returns cgk's own code;
	/// every failure, including a rejected class ID, returns E_NOTIMPL. A key type above 127 wraps
	/// when narrowed: 200 is written as -56, the same byte 0xC8.
	/// </summary>
	internal static int cgj(CGlobalWrap* self, _GUID clsidConfig, byte* pbKeyType)
	{
		if (cwn(clsidConfig) != 0)
		{
			int result = 0;
			int keyType = 0;
			IToolGlobal toolGlobal = che((eb*)((byte*)self + 8616));
			try
			{
				string licenseKeyTypeCode = ((ILicenseInformation)toolGlobal).GetLicenseKeyTypeCode();
				result = cgk(self, licenseKeyTypeCode, ref keyType);
				if (result < 0)
				{
					return -2147467263;
				}
				*(sbyte*)pbKeyType = (sbyte)keyType;
				return result;
			}
			catch (Exception)
			{
				return -2147467263;
			}
		}
		return -2147467263;
	}

	/// <summary>
	/// Maps the native icon type with bhu, asks the tool for an icon and returns its native handle.
	/// A null icon makes icon.Handle throw NullReferenceException, which is caught and converted
	/// like any other failure. *phIcon is written only when the result is a success code.
	/// </summary>
	internal static int cgu(CGlobalWrap* self, _ICONTYPE itIconType, HICON__** phIcon)
	{
		int result = 0;
		HICON__* value = null;
		IconType iconType = bhu((CCLRWrapperImpl*)((byte*)self + 20), itIconType);
		try
		{
			Icon icon = null;
			chd((eb*)((byte*)self + 8616)).GetIcon(iconType, ref icon);
			IntPtr handle = icon.Handle;
			value = (HICON__*)(void*)handle;
		}
		catch (Exception ex)
		{
			CGlobalWrap* wrapper = (CGlobalWrap*)((byte*)self + 20);
			bht((CCLRWrapperImpl*)wrapper, ex.Message, 8192u, (sbyte*)wrapper);
			result = bhv((CCLRWrapperImpl*)wrapper, ex);
		}
		if (result >= 0)
		{
			*phIcon = value;
		}
		return result;
	}

	/// <summary>
	/// Same as cgu for the tool-category icon, except that a null icon returns E_NOTIMPL at once
	/// and leaves *phIcon untouched.
	/// </summary>
	internal static int cgv(CGlobalWrap* self, _ICONTYPE itIconType, HICON__** phIcon)
	{
		int result = 0;
		HICON__* value = null;
		Icon icon = null;
		IconType iconType = bhu((CCLRWrapperImpl*)((byte*)self + 20), itIconType);
		try
		{
			chd((eb*)((byte*)self + 8616)).GetToolCategoryIcon(iconType, ref icon);
			if (icon == null)
			{
				return -2147467263;
			}
			IntPtr handle = icon.Handle;
			value = (HICON__*)(void*)handle;
		}
		catch (Exception ex)
		{
			CGlobalWrap* wrapper = (CGlobalWrap*)((byte*)self + 20);
			bht((CCLRWrapperImpl*)wrapper, ex.Message, 8192u, (sbyte*)wrapper);
			result = bhv((CCLRWrapperImpl*)wrapper, ex);
		}
		if (result >= 0)
		{
			*phIcon = value;
		}
		return result;
	}

	/// <summary>
	/// Gives a tool that implements ISharedDatabaseConnections a connection manager. The manager is
	/// first initialised with the main store pointer at offset 8556 and the system process entry ID
	/// at 8588, and only then handed over. A tool without that interface is left alone and S_OK is
	/// returned, and exceptions become HRESULTs through Marshal.GetHRForException.
	/// </summary>
	internal static int chc(CGlobalWrap* self)
	{
		int hr = 0;
		IToolGlobal toolGlobal = che((eb*)((byte*)self + 8616));
		try
		{
			ISharedDatabaseConnections sharedDatabaseConnections = toolGlobal as ISharedDatabaseConnections;
			if (sharedDatabaseConnections == null)
			{
				return hr;
			}
			IStoreMain* pMainStore = *(IStoreMain**)((byte*)self + 8556);
			IWENTRYID systemProcessEID = *(IWENTRYID*)((byte*)self + 8588);
			CGlobalWrap* connections = (CGlobalWrap*)((byte*)self + 8620);
			bso((et*)connections).InitConnectionManager(pMainStore, systemProcessEID);
			sharedDatabaseConnections.SetConnectionsManager((IDatabaseConnectionsManager)bsp((et*)connections));
			return hr;
		}
		catch (Exception ex)
		{
			hr = Marshal.GetHRForException(ex);
			return hr;
		}
	}

	/// <summary>
	/// chd and che read the same IToolGlobal slot in the same way.
	/// </summary>
	[SecuritySafeCritical]
	internal static IToolGlobal chd(eb* self)
	{
		IntPtr target = new IntPtr(*(int*)self);
		return (IToolGlobal)((GCHandle)target).Target;
	}

	[SecuritySafeCritical]
	internal static IToolGlobal che(eb* self)
	{
		IntPtr target = new IntPtr(*(int*)self);
		return (IToolGlobal)((GCHandle)target).Target;
	}

	/// <summary>
	/// Replaces the target of the already allocated IToolGlobal handle.
	/// </summary>
	[SecurityCritical]
	[DebuggerStepThrough]
	internal static eb* chf(eb* self, IToolGlobal t)
	{
		IntPtr target = new IntPtr(*(int*)self);
		GCHandle handle = (GCHandle)target;
		handle.Target = t;
		return self;
	}

	/// <summary>
	/// Reads the Assembly kept in its slot, or null if the slot's target is unset.
	/// </summary>
	[SecuritySafeCritical]
	internal static Assembly chg(em* self)
	{
		IntPtr target = new IntPtr(*(int*)self);
		return (Assembly)((GCHandle)target).Target;
	}

	/// <summary>
	/// Copies pSrc into a new BSTR owned by this object; a null source stores null without
	/// allocating. If SysAllocString returns null, the null pointer is stored and bia is called
	/// with E_OUTOFMEMORY (0x8007000E).
	/// </summary>
	internal static CComBSTR* bkt(CComBSTR* self, char* pSrc)
	{
		if (pSrc == null)
		{
			*(char**)self = null;
		}
		else
		{
			char* str = SysAllocString(pSrc);
			*(char**)self = str;
			if (str == null)
			{
				bia(-2147024882);
			}
		}
		return self;
	}

	/// <summary>
	/// Forwards class-object requests to dfa, treating this object as the module.
	/// </summary>
	internal static int chr(ji* self, _GUID* rclsid, _GUID* riid, void** ppv)
	{
		return dfa((CiwtlstubModule*)self, rclsid, riid, ppv);
	}

	/// <summary>
	/// Returns the character index where the last path component starts, treating '\', '/' and ':'
	/// as separators; a null path gives 0. Example: in C:\dir\file.txt the last separator is at
	/// index 6, so lastComponent points at index 7 and 7 is returned.
	/// </summary>
	internal static uint cia(char* lpszPathName)
	{
		if (lpszPathName == null)
		{
			return 0u;
		}
		char* lastComponent = lpszPathName;
		char* current = lpszPathName;
		// An empty string skips the loop and yields 0.
		if (*(ushort*)lpszPathName != 0)
		{
			char* next;
			do
			{
				next = CharNextW(current);
				switch (*(ushort*)current)
				{
				case 92:
				case 47:
				case 58:
					lastComponent = next;
					break;
				}
				current = next;
			}
			while (*(ushort*)next != 0);
		}
		// The byte distance is halved because each UTF-16 unit takes two bytes.
		return (uint)(int)((long)lastComponent - (long)lpszPathName >> 1);
	}

	/// <summary>
	/// Returns a pointer to the last '.' after the last backslash, or to the terminating null when
	/// there is none; only a null input returns null. Example: a\b.txt gives .txt, while dir.x\file
	/// gives an empty string because the backslash discards the earlier dot.
	/// </summary>
	internal static sbyte* cig(sbyte* psz)
	{
		if (psz == null)
		{
			return null;
		}
		sbyte* extension = null;
		sbyte ch = *psz;
		if (ch != 0)
		{
			do
			{
				int code = ch;
				if (code != 46)
				{
					if (code == 92)
					{
						extension = null;
					}
				}
				else
				{
					extension = psz;
				}
				// CharNextA steps over a double-byte character as one unit, so a trail byte is
				// never read as a dot or backslash.
				psz = CharNextA(psz);
				ch = *psz;
			}
			while (ch != 0);
			if (extension != null)
			{
				return extension;
			}
		}
		return psz;
	}

	internal static void cik(_ATL_MODULE70* self)
	{
	}

	internal static int cio(CAtlModule* self)
	{
		return *(int*)((byte*)self + 8);
	}

	/// <summary>
	/// Scoped lock helper: stores the critical section at offset 0 and a locked flag at offset 4,
	/// and enters the section immediately when bInitialLock is true.
	/// </summary>
	internal static jp* cir(jp* self, CComCriticalSection* cs, [MarshalAs(UnmanagedType.U1)] bool bInitialLock)
	{
		*(CComCriticalSection**)self = cs;
		*(sbyte*)((byte*)self + 4) = 0;
		if (bInitialLock)
		{
			EnterCriticalSection((_RTL_CRITICAL_SECTION*)cs);
			*(sbyte*)((byte*)self + 4) = 1;
		}
		return self;
	}

	/// <summary>
	/// Leaves the section only while the flag shows it is held, then clears the flag, so a second
	/// call does nothing.
	/// </summary>
	internal static void cis(jp* self)
	{
		if (*(byte*)((byte*)self + 4) != 0)
		{
			LeaveCriticalSection(*(_RTL_CRITICAL_SECTION**)self);
			*(sbyte*)((byte*)self + 4) = 0;
		}
	}

	/// <summary>
	/// Registers civ through _atexit_m so it runs during the module's exit processing.
	/// </summary>
	internal static void ciu()
	{
		_atexit_m((delegate*<void>)(&civ));
	}
}
