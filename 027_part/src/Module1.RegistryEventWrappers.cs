/*
 * Native-style helpers for a mixed managed/unmanaged layer. They grow BSTRs, open and write a
 * registry key, and hold managed objects inside native structs through GC handles stored in a
 * gchandle field. They also turn managed icon, license, configuration and error results into
 * HRESULT-returning callbacks. Native structs are reached through fixed byte offsets from @this,
 * so each helper depends on the layout its callers allocate. For each managed holder, Alloc
 * creates the handle before Set or Get can be used, and Free releases it and zeroes the field.
 * After Free, the holder cannot be used until it is allocated again.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Security;
using System.Windows.Forms;

internal unsafe partial class Module1
{
	internal static int _CComBSTR_Append(ATL.CComBSTR* @this, char* lpsz, int nLen)
	{
		if (lpsz != null)
		{
			char* current = *(char**)@this;
			if (current == null || nLen != 0)
			{
				// A negative count is rejected as E_INVALIDARG before any length arithmetic.
				if (nLen < 0)
				{
					return unchecked((int)0x80070057);
				}
				uint oldLength = SysStringLen(current);
				// Each of the three checks returns the Win32 arithmetic-overflow HRESULT, so a
				// character count or byte count that would wrap in 32 bits never reaches the
				// allocation.
				if (uint.MaxValue - oldLength < (uint)nLen)
				{
					return unchecked((int)0x80070216);
				}
				uint newLength = oldLength + (uint)nLen;
				ulong newBytes = newLength * 2ul;
				if (newBytes > uint.MaxValue)
				{
					return unchecked((int)0x80070216);
				}
				ulong oldBytes = oldLength * 2ul;
				if (oldBytes > uint.MaxValue)
				{
					return unchecked((int)0x80070216);
				}
				// SysAllocStringLen with a null source reserves newLength characters plus a
				// terminator without copying. The old string stays owned by @this until the swap
				// at the end.
				char* buffer = SysAllocStringLen(null, newLength);
				if (buffer == null)
				{
					return unchecked((int)0x8007000E);
				}
				// Copying is skipped for an empty old string. memcpy_s codes 0 and 80 count as
				// success, 12 becomes out-of-memory, 22 and 34 become invalid-argument, and
				// anything else becomes E_FAIL, all thrown through _AtlThrow.
				if (SysStringLen(*(char**)@this) > 0u)
				{
					switch (_Checked_memcpy_s(buffer, (uint)newBytes, *(char**)@this, (uint)oldBytes))
					{
						case 0:
						case 80:
							break;
						case 12:
							_AtlThrow(unchecked((int)0x8007000E));
							break;
						case 22:
						case 34:
							_AtlThrow(unchecked((int)0x80070057));
							break;
						default:
							_AtlThrow(unchecked((int)0x80004005));
							break;
					}
				}
				uint appendBytes = (uint)(nLen * 2);
				switch (_Checked_memcpy_s((byte*)buffer + oldLength * 2u, appendBytes, lpsz, appendBytes))
				{
					case 0:
					case 80:
						break;
					case 12:
						_AtlThrow(unchecked((int)0x8007000E));
						break;
					case 22:
					case 34:
						_AtlThrow(unchecked((int)0x80070057));
						break;
					default:
						_AtlThrow(unchecked((int)0x80004005));
						break;
				}
				// The old BSTR is freed only after the new one is fully built, so a thrown copy
				// error leaves @this still pointing at its original string.
				buffer[newLength] = '\0';
				SysFreeString(*(char**)@this);
				*(char**)@this = buffer;
				return 0;
			}
		}
		return 0;
	}

	/// <summary>
	/// Hands _StaticDestructor to _atexit_m so it runs during module shutdown.
	/// </summary>
	internal static void _RegisterStaticDestructor()
	{
		_atexit_m((delegate*<void>)&_StaticDestructor);
	}

	/// <summary>
	/// Layout used by every CRegistry helper: offset 0 is the root key, 4 is the opened subkey
	/// (null until opened), 8 is the access mask of that open key, and 12 is the subkey path. The
	/// path is copied with strncpy_s capped at 255 characters.
	/// </summary>
	internal static CRegistry* _CRegistry_CRegistry(CRegistry* @this, HKEY__* hRoot, sbyte* szRegLocation)
	{
		strncpy_s((sbyte*)@this + 12, 255u, szRegLocation, 255u);
		*(uint*)((byte*)@this + 8) = 0u;
		*(HKEY__**)((byte*)@this + 4) = null;
		*(HKEY__**)@this = hRoot;
		return @this;
	}

	/// <summary>
	/// Closes the subkey only if SetSAMWow64 ever opened one; the root key at offset 0 is never
	/// closed here.
	/// </summary>
	internal static void _CRegistry__CRegistry(CRegistry* @this)
	{
		HKEY__* hKey = *(HKEY__**)((byte*)@this + 4);
		if (hKey != null)
		{
			RegCloseKey(hKey);
		}
	}

	/// <summary>
	/// Makes sure the open subkey carries at least samAccessRequired, reopening it when needed.
	/// Returns S_OK if the current mask already covers the request.
	/// </summary>
	internal static int _CRegistry_SetSAMWow64(CRegistry* @this, uint samAccessRequired)
	{
		int hr = 0;
		uint samCurrent = *(uint*)((byte*)@this + 8);
		// The 0x300 bits are the WOW64 registry-view flags. Folding in the current ones keeps a
		// reopen on the same 32- or 64-bit view that was chosen earlier.
		samAccessRequired = samAccessRequired | (samCurrent & 0x300u);
		if ((samCurrent & samAccessRequired) != samAccessRequired)
		{
			// Example: an open key with 0x20019 asked for 0x20006 reopens with 0x2001F, so later
			// reads and writes share one handle with both rights.
			uint samNew = samCurrent | samAccessRequired;
			HKEY__** phKey = (HKEY__**)((byte*)@this + 4);
			// The old handle is closed and the stored mask cleared before reopening. If
			// RegOpenKeyExA then fails, the mask stays 0 and the next call tries to open again.
			if (*phKey != null)
			{
				RegCloseKey(*phKey);
				*phKey = null;
				*(uint*)((byte*)@this + 8) = 0u;
			}
			int err = RegOpenKeyExA(*(HKEY__**)@this, (sbyte*)@this + 12, 0u, samNew, phKey);
			if (err != 0)
			{
				// Positive Win32 codes become HRESULTs by keeping the low 16 bits under
				// 0x80070000, so error 5 becomes 0x80070005. Values that are already negative pass
				// through unchanged.
				hr = err <= 0 ? err : (err & 0xFFFF) | unchecked((int)0x80070000);
			}
			else
			{
				*(uint*)((byte*)@this + 8) = samNew;
			}
		}
		return hr;
	}

	/// <summary>
	/// The four Read overloads only pick the TM_READ direction. Array versus single-entry and
	/// provider versus event-provider handling is left to the matching _CRegistry_Transfer
	/// overload.
	/// </summary>
	internal static int _CRegistry_Read(CRegistry* @this, _IWREG_PROVIDER_INFO** pprgProviders, uint* pdwProviderCount)
	{
		return _CRegistry_Transfer(@this, pprgProviders, pdwProviderCount, _TRANSMODE.TM_READ);
	}

	internal static int _CRegistry_Read(CRegistry* @this, _IWREG_EVENTPROVIDER_INFO** pprgProviders, uint* pdwProviderCount)
	{
		return _CRegistry_Transfer(@this, pprgProviders, pdwProviderCount, _TRANSMODE.TM_READ);
	}

	internal static int _CRegistry_Read(CRegistry* @this, _IWREG_EVENTPROVIDER_INFO* pInfo, _GUID clsidProvider)
	{
		return _CRegistry_Transfer(@this, pInfo, clsidProvider, _TRANSMODE.TM_READ);
	}

	internal static int _CRegistry_Read(CRegistry* @this, _IWREG_PROVIDER_INFO* pInfo, _GUID clsidProvider)
	{
		return _CRegistry_Transfer(@this, pInfo, clsidProvider, _TRANSMODE.TM_READ);
	}

	/// <summary>
	/// Opens or reopens the subkey with write access first, so Write needs no separate open call.
	/// It stores cbData bytes from pData under szValueName.
	/// </summary>
	internal static int _CRegistry_Write(CRegistry* @this, sbyte* szValueName, byte* pData, uint cbData)
	{
		// KEY_WRITE
		int hr = _CRegistry_SetSAMWow64(@this, 0x20006u);
		if (hr >= 0)
		{
			// REG_BINARY
			int err = RegSetValueExA(*(HKEY__**)((byte*)@this + 4), szValueName, 0u, 3u, pData, cbData);
			if (err != 0)
			{
				hr = err <= 0 ? err : (err & 0xFFFF) | unchecked((int)0x80070000);
			}
		}
		return hr;
	}

	/// <summary>
	/// The managed custom-data object is stored in the GC handle at offset 8220 before the dispatch
	/// part is initialized, and the dispatch initializer's HRESULT is returned.
	/// </summary>
	internal static int _CCustomData_WrapCom2Net_Init(CCustomData_WrapCom2Net* @this, RALVANO.StrongTypes.ICustomData customData, string toolPath)
	{
		_CCustomDataImpl_Impl_SetCustomData((CCustomDataImpl*)((byte*)@this + 8220), customData);
		return _CCustomDataDispatch_Init((CCustomDataDispatch*)@this, customData);
	}

	/// <summary>
	/// Makes a private BSTR copy and marshals that into a managed string, then frees the copy.
	/// SysAllocString stops at the first null character, so anything after an embedded null is
	/// dropped.
	/// </summary>
	internal static string _CCustomData_WrapCom2Net__GetStringFromBSTR(CCustomData_WrapCom2Net* @this, char* bstrInput)
	{
		char* copy = SysAllocString(bstrInput);
		if (copy == null)
		{
			throw new OutOfMemoryException();
		}
		string result = Marshal.PtrToStringBSTR(new IntPtr(copy));
		SysFreeString(copy);
		return result;
	}

	[SecuritySafeCritical]
	internal static RALVANO.StrongTypes.ICustomData _CCustomDataImpl_Impl_GetCustomData(CCustomDataImpl* @this)
	{
		// The stored pointer is the GCHandle's IntPtr form. Casting it back recovers the handle,
		// and Target is cast to the expected interface, which throws InvalidCastException if a
		// different object type was stored.
		IntPtr handlePtr = new IntPtr(@this->gchandle);
		GCHandle handle = (GCHandle)handlePtr;
		return (RALVANO.StrongTypes.ICustomData)handle.Target;
	}

	[SecurityCritical]
	[DebuggerStepThrough]
	internal static CCustomDataImpl* _CCustomDataImpl_Impl_SetCustomData(CCustomDataImpl* @this, RALVANO.StrongTypes.ICustomData value)
	{
		// Replaces the target of the existing handle rather than allocating a new one, so Alloc
		// must have run first.
		IntPtr handlePtr = new IntPtr(@this->gchandle);
		GCHandle handle = (GCHandle)handlePtr;
		handle.Target = value;
		return @this;
	}

	[SecurityCritical]
	[DebuggerStepThrough]
	internal static void _CCustomDataImpl_Impl_Free(CCustomDataImpl* @this)
	{
		// Frees the handle and zeroes the field. Calling Get, Set or Free again afterwards
		// converts a zero IntPtr to GCHandle, which throws InvalidOperationException.
		IntPtr handlePtr = new IntPtr(@this->gchandle);
		GCHandle handle = (GCHandle)handlePtr;
		handle.Free();
		@this->gchandle = default;
	}

	[SecuritySafeCritical]
	[DebuggerStepThrough]
	internal static CCustomDataImpl* _CCustomDataImpl_Impl_Alloc(CCustomDataImpl* @this)
	{
		// Allocates a normal (non-pinned) handle with a null target. The object is attached later
		// through the Set method.
		IntPtr pTemp = (IntPtr)GCHandle.Alloc(null);
		@this->gchandle = pTemp.ToPointer();
		return @this;
	}

	[SecurityCritical]
	[DebuggerStepThrough]
	internal static void _CCallbackConfigWrap_Impl_Free(CCallbackConfigImpl* @this)
	{
		// Same release pattern as the custom-data holder, applied to the callback-config handle.
		IntPtr handlePtr = new IntPtr(@this->gchandle);
		GCHandle handle = (GCHandle)handlePtr;
		handle.Free();
		@this->gchandle = default;
	}

	[SecuritySafeCritical]
	[DebuggerStepThrough]
	internal static CCallbackConfigImpl* _CCallbackConfigWrap_Impl_Alloc(CCallbackConfigImpl* @this)
	{
		// Creates the callback-config handle with an empty target.
		IntPtr pTemp = (IntPtr)GCHandle.Alloc(null);
		@this->gchandle = pTemp.ToPointer();
		return @this;
	}

	/// <summary>
	/// Always reports E_NOTIMPL and leaves the output untouched.
	/// </summary>
	internal static int _CCustomDataDispatch_GetDefaultProperty(CCustomDataDispatch* @this, char** pbstrDefaultProperty)
	{
		return unchecked((int)0x80004001);
	}

	internal static int _CCustomDataDispatch_IsMethod(CCustomDataDispatch* @this, char* szMemberName, int* lpbMethod)
	{
		return 0;
	}

	internal static int _CCustomDataDispatch_GetTypeInfo(CCustomDataDispatch* @this, uint itinfo, uint lcid, ITypeInfo** pptinfo)
	{
		return 0;
	}

	/// <summary>
	/// Rejects a null out pointer with E_INVALIDARG. Otherwise it reports zero type infos, so
	/// callers should not ask GetTypeInfo for one.
	/// </summary>
	internal static int _CCustomDataDispatch_GetTypeInfoCount(CCustomDataDispatch* @this, uint* pctinfo)
	{
		int hr = 0;
		if (pctinfo == null)
		{
			hr = unchecked((int)0x80070057);
		}
		else
		{
			*pctinfo = 0u;
		}
		return hr;
	}

	internal static int _CDirectCallWrapper_SetImportCallback(CDirectCallWrapper* @this, IStoreMain* pStore)
	{
		// The store pointer goes through the CComPtr assignment helper at offset 8, which manages
		// the interface's reference count.
		_CComPtr_Assign((ATL.CComPtrStoreMain*)((byte*)@this + 8), pStore);
		return 0;
	}

	/// <summary>
	/// Returns E_POINTER for a null out pointer and E_INVALIDARG for a null stream. The stream must
	/// support seeking, because it is rewound to the start so the whole content is read whatever
	/// the prior position.
	/// </summary>
	internal static int _ReadEntireStreamAsString(Stream stream, char** pbstr)
	{
		if (pbstr == null)
		{
			return unchecked((int)0x80004003);
		}
		if (stream == null)
		{
			return unchecked((int)0x80070057);
		}
		StreamReader reader = new StreamReader(stream);
		stream.Seek(0L, SeekOrigin.Begin);
		// The caller owns the new BSTR and must free it. The reader is not disposed, so the stream
		// remains open for the caller.
		IntPtr bstr = Marshal.StringToBSTR(reader.ReadToEnd());
		*pbstr = (char*)bstr.ToPointer();
		return 0;
	}

	/// <summary>
	/// Reads HResult through reflection with non-public binding included, so the property is found
	/// even if it is not public on that type. Any failure, including a null exception, yields
	/// E_FAIL.
	/// </summary>
	internal static int GetHResult(Exception lastException)
	{
		int hr = unchecked((int)0x80004005);
		try
		{
			hr = (int)lastException.GetType().InvokeMember("HResult", BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.GetProperty, null, lastException, null);
		}
		catch (Exception)
		{
			hr = unchecked((int)0x80004005);
		}
		return hr;
	}

	/// <summary>
	/// The pointer is nulled after CoTaskMemFree, so a second call frees null, which CoTaskMemFree
	/// treats as a no-op.
	/// </summary>
	internal static void _CComHeapPtr_Free(ATL.CComHeapPtr* @this)
	{
		CoTaskMemFree(*(void**)@this);
		*(void**)@this = null;
	}

	/// <summary>
	/// Converts the native icon type and asks the tool-config manager at offset 8204 for an icon,
	/// then returns its raw handle. A null icon raises NullReferenceException on .Handle, which
	/// goes down the same error path as any tool exception.
	/// </summary>
	internal static int _CwMonCBCommand_get_Icon(CEventConfigWrap* @this, _ICONTYPE itIconType, HICON__** phIcon)
	{
		int hrReturn = 0;
		HICON__* hIcon = null;
		System.Drawing.Icon dIcon = null;
		RALVANO.StrongTypes.IconType emIconType = _CCLRWrapper_ConvertWrapToIconType((CCLRWrapperImpl*)((byte*)@this + 12), itIconType);
		try
		{
			_CCLRManagedToolConfigMgrImpl_Impl_GetManagedToolConfigMgr((CCLRManagedToolConfigMgrImpl*)((byte*)@this + 8204)).ToolGetIcon(emIconType, ref dIcon);
			IntPtr intptrVal = dIcon.Handle;
			hIcon = (HICON__*)intptrVal.ToPointer();
		}
		catch (Exception e0)
		{
			// The exception message is copied into the wrapper's buffer at offset 12, capped at
			// 8192, before HandleError maps the exception to the HRESULT returned.
			CCLRWrapperImpl* wrapper = (CCLRWrapperImpl*)((byte*)@this + 12);
			_copyString(e0.Message, 8192u, (sbyte*)wrapper);
			hrReturn = _CCLRWrapper_HandleError(wrapper, e0);
		}
		// The out parameter is written only on success, so callers see no partial handle after a
		// failure.
		if (hrReturn >= 0)
		{
			*phIcon = hIcon;
		}
		return hrReturn;
	}

	internal static int _CwMonCBCommand_SetDisplayInfo(CEventConfigWrap* @this, char* bstrDisplayName, char* bstrDescription, char* bstrEVPName)
	{
		// Null arguments leave the stored value unchanged. Each non-null one is saved into the
		// CData block at offset 8272 under its four-character tag.
		if (bstrDisplayName != null)
		{
			// 'NAME'
			_CData_SetString((CData*)((byte*)@this + 8272), 0x4E414D45u, bstrDisplayName);
		}
		if (bstrDescription != null)
		{
			// 'DESC'
			_CData_SetString((CData*)((byte*)@this + 8272), 0x44455343u, bstrDescription);
		}
		return 0;
	}

	internal static int _ConfigWrap_GetEventName(CEventConfigWrap* @this, char** pbstrEventName)
	{
		return 0;
	}

	internal static int _CwMonCBCommand_GetInterfaceFlags(CEventConfigWrap* @this, UIFLAGS* lpdwUIFlags)
	{
		*(int*)lpdwUIFlags = 1;
		return 0;
	}

	internal static int _CEventConfigWrap_ShowConfigDialogAsync(CEventConfigWrap* @this, uint dwFlags)
	{
		return 0;
	}

	[SecuritySafeCritical]
	internal static RALVANO.StrongTypes.IBPAStore _CEventStoreImpl_Impl_GetBPAStore(CEventStoreImpl* @this)
	{
		IntPtr handlePtr = new IntPtr(@this->gchandle);
		GCHandle handle = (GCHandle)handlePtr;
		return (RALVANO.StrongTypes.IBPAStore)handle.Target;
	}

	[SecurityCritical]
	[DebuggerStepThrough]
	internal static CEventStoreImpl* _CEventStoreImpl_Impl_SetBPAStore(CEventStoreImpl* @this, RALVANO.StrongTypes.IBPAStore value)
	{
		IntPtr handlePtr = new IntPtr(@this->gchandle);
		GCHandle handle = (GCHandle)handlePtr;
		handle.Target = value;
		return @this;
	}

	[SecurityCritical]
	[DebuggerStepThrough]
	internal static void _CEventStoreImpl_Impl_Free(CEventStoreImpl* @this)
	{
		IntPtr handlePtr = new IntPtr(@this->gchandle);
		GCHandle handle = (GCHandle)handlePtr;
		handle.Free();
		@this->gchandle = default;
	}

	[SecuritySafeCritical]
	[DebuggerStepThrough]
	internal static CEventStoreImpl* _CEventStoreImpl_Impl_Alloc(CEventStoreImpl* @this)
	{
		IntPtr pTemp = (IntPtr)GCHandle.Alloc(null);
		@this->gchandle = pTemp.ToPointer();
		return @this;
	}

	[SecuritySafeCritical]
	internal static RALVANO.StrongTypes.AgentInfoProvider _CCLRAgentInfoProviderImpl_Impl_GetAgentInfoProvider(CCLRAgentInfoProviderImpl* @this)
	{
		IntPtr handlePtr = new IntPtr(@this->gchandle);
		GCHandle handle = (GCHandle)handlePtr;
		return (RALVANO.StrongTypes.AgentInfoProvider)handle.Target;
	}

	[SecurityCritical]
	[DebuggerStepThrough]
	internal static CCLRAgentInfoProviderImpl* _CCLRAgentInfoProviderImpl_Impl_SetAgentInfoProvider(CCLRAgentInfoProviderImpl* @this, RALVANO.StrongTypes.AgentInfoProvider value)
	{
		IntPtr handlePtr = new IntPtr(@this->gchandle);
		GCHandle handle = (GCHandle)handlePtr;
		handle.Target = value;
		return @this;
	}

	[SecurityCritical]
	[DebuggerStepThrough]
	internal static void _CCLRAgentInfoProviderImpl_Impl_Free(CCLRAgentInfoProviderImpl* @this)
	{
		IntPtr handlePtr = new IntPtr(@this->gchandle);
		GCHandle handle = (GCHandle)handlePtr;
		handle.Free();
		@this->gchandle = default;
	}

	[SecuritySafeCritical]
	[DebuggerStepThrough]
	internal static CCLRAgentInfoProviderImpl* _CCLRAgentInfoProviderImpl_Impl_Alloc(CCLRAgentInfoProviderImpl* @this)
	{
		IntPtr pTemp = (IntPtr)GCHandle.Alloc(null);
		@this->gchandle = pTemp.ToPointer();
		return @this;
	}

	[SecuritySafeCritical]
	internal static CEventToolConfigMgr _CCLRManagedToolConfigMgrImpl_Impl_GetManagedToolConfigMgr(CCLRManagedToolConfigMgrImpl* @this)
	{
		IntPtr handlePtr = new IntPtr(@this->gchandle);
		GCHandle handle = (GCHandle)handlePtr;
		return (CEventToolConfigMgr)handle.Target;
	}

	[SecuritySafeCritical]
	internal static CEventToolConfigMgr _CCLRManagedToolConfigMgrImpl_Impl_GetManagedToolConfigMgrConst(CCLRManagedToolConfigMgrImpl* @this)
	{
		IntPtr handlePtr = new IntPtr(@this->gchandle);
		GCHandle handle = (GCHandle)handlePtr;
		return (CEventToolConfigMgr)handle.Target;
	}

	[SecurityCritical]
	[DebuggerStepThrough]
	internal static CCLRManagedToolConfigMgrImpl* _CCLRManagedToolConfigMgrImpl_Impl_SetManagedToolConfigMgr(CCLRManagedToolConfigMgrImpl* @this, CEventToolConfigMgr value)
	{
		IntPtr handlePtr = new IntPtr(@this->gchandle);
		GCHandle handle = (GCHandle)handlePtr;
		handle.Target = value;
		return @this;
	}

	[SecurityCritical]
	[DebuggerStepThrough]
	internal static void _CCLRManagedToolConfigMgrImpl_Impl_Free(CCLRManagedToolConfigMgrImpl* @this)
	{
		IntPtr handlePtr = new IntPtr(@this->gchandle);
		GCHandle handle = (GCHandle)handlePtr;
		handle.Free();
		@this->gchandle = default;
	}

	[SecuritySafeCritical]
	[DebuggerStepThrough]
	internal static CCLRManagedToolConfigMgrImpl* _CCLRManagedToolConfigMgrImpl_Impl_Alloc(CCLRManagedToolConfigMgrImpl* @this)
	{
		IntPtr pTemp = (IntPtr)GCHandle.Alloc(null);
		@this->gchandle = pTemp.ToPointer();
		return @this;
	}

	/// <summary>
	/// Unlike get_Icon, a null icon from the tool is treated as not implemented: it returns
	/// E_NOTIMPL at once without writing *phIcon and without touching the error buffer.
	/// </summary>
	internal static int _CGlobalCB_get_CategoryIcon(CEventGlobalWrap* @this, _ICONTYPE itIconType, HICON__** phIcon)
	{
		int hrReturn = 0;
		HICON__* hIcon = null;
		System.Drawing.Icon dIcon = null;
		RALVANO.StrongTypes.IconType emIconType = _CCLRWrapper_ConvertWrapToIconType((CCLRWrapperImpl*)((byte*)@this + 20), itIconType);
		try
		{
			// The tool-global object lives at offset 8240, and error handling uses the wrapper at
			// offset 20.
			_CGlobalImpl_Impl_GetIEventToolGlobal_WrapCom2Net((CGlobalImpl*)((byte*)@this + 8240)).GetToolCategoryIcon(emIconType, ref dIcon);
			if (dIcon == null)
			{
				return unchecked((int)0x80004001);
			}
			IntPtr intptrVal = dIcon.Handle;
			hIcon = (HICON__*)intptrVal.ToPointer();
		}
		catch (Exception e0)
		{
			CCLRWrapperImpl* wrapper = (CCLRWrapperImpl*)((byte*)@this + 20);
			_copyString(e0.Message, 8192u, (sbyte*)wrapper);
			hrReturn = _CCLRWrapper_HandleError(wrapper, e0);
		}
		if (hrReturn >= 0)
		{
			*phIcon = hIcon;
		}
		return hrReturn;
	}

	internal static int _CGlobalCB_get_Icon(CEventGlobalWrap* @this, _ICONTYPE itIconType, HICON__** phIcon)
	{
		int hrReturn = 0;
		HICON__* hIcon = null;
		System.Drawing.Icon dIcon = null;
		RALVANO.StrongTypes.IconType emIconType = _CCLRWrapper_ConvertWrapToIconType((CCLRWrapperImpl*)((byte*)@this + 20), itIconType);
		try
		{
			_CGlobalImpl_Impl_GetIEventToolGlobal_WrapCom2Net((CGlobalImpl*)((byte*)@this + 8240)).GetIcon(emIconType, ref dIcon);
			IntPtr intptrVal = dIcon.Handle;
			hIcon = (HICON__*)intptrVal.ToPointer();
		}
		catch (Exception e0)
		{
			CCLRWrapperImpl* wrapper = (CCLRWrapperImpl*)((byte*)@this + 20);
			_copyString(e0.Message, 8192u, (sbyte*)wrapper);
			hrReturn = _CCLRWrapper_HandleError(wrapper, e0);
		}
		if (hrReturn >= 0)
		{
			*phIcon = hIcon;
		}
		return hrReturn;
	}

	/// <summary>
	/// Builds configuration storage for the global tool and opens its UI. It reads the entry id at
	/// 8248 and the BPA store at 8236, and passes one AgentInfoProvider as both reader and writer.
	/// Init must come before ShowUI so the UI sees that storage.
	/// </summary>
	internal static int _CGlobalCB_ShowPropertiesPanel(CEventGlobalWrap* @this)
	{
		int hr = 0;
		string errMsg;
		try
		{
			RALVANO.StrongTypes.Internal.IwEntryId pid = ToIwEntryId((IWENTRYID*)((byte*)@this + 8248));
			CEventStoreImpl* storeImpl = (CEventStoreImpl*)((byte*)@this + 8236);
			RALVANO.StrongTypes.AgentInfoProvider aip = new RALVANO.StrongTypes.AgentInfoProvider(pid, _CEventStoreImpl_Impl_GetBPAStore(storeImpl));
			RALVANO.StrongTypes.GlobalConfigStorage gcs;
			RALVANO.StrongTypes.SharedData cbSharedData = new RALVANO.StrongTypes.SharedData(_CEventStoreImpl_Impl_GetBPAStore(storeImpl), true);
			gcs = new RALVANO.StrongTypes.GlobalConfigStorage((RALVANO.StrongTypes.IAgentInfoReader)aip, (RALVANO.StrongTypes.IAgentInfoWriter)aip, (RALVANO.StrongTypes.ISharedData)cbSharedData);
			CGlobalImpl* globalImpl = (CGlobalImpl*)((byte*)@this + 8240);
			_CGlobalImpl_Impl_GetIEventToolGlobal_WrapCom2Net(globalImpl).Init((RALVANO.StrongTypes.IGlobalConfigStorage)gcs);
			_CGlobalImpl_Impl_GetIEventToolGlobal_WrapCom2Net(globalImpl).ShowUI();
		}
		catch (Exception e0)
		{
			CCLRWrapperImpl* wrapper = (CCLRWrapperImpl*)((byte*)@this + 20);
			_copyString(e0.Message, 8192u, (sbyte*)wrapper);
			errMsg = e0.Message;
			MessageBox.Show("Cannot launch global configuration as an error has occurred, the error returned was : " + errMsg, "<Tool Configuration Error>");
			hr = _CCLRWrapper_HandleError(wrapper, e0);
		}
		return hr;
	}

	/// <summary>
	/// Unknown config CLSIDs are rejected with E_NOTIMPL. Any exception, including a tool object
	/// that does not implement ILicenseInformation, also becomes E_NOTIMPL.
	/// </summary>
	internal static int _CGlobalCB_VerifyLicense_WrapCom2Net(CEventGlobalWrap* @this, _GUID clsidConfig, byte* pbKeyType)
	{
		int hrReturn = default;
		int wrapperRes = 0;
		if (_IsKnownConfigClsid(clsidConfig) != 0)
		{
			string strLicenseTypeCode;
			RALVANO.StrongTypes.IEventToolGlobal toolGlobal = _CGlobalImpl_Impl_GetIEventToolGlobalConst_WrapCom2Net((CGlobalImpl*)((byte*)@this + 8240));
			try
			{
				strLicenseTypeCode = ((RALVANO.StrongTypes.ILicenseInformation)(object)toolGlobal).GetLicenseKeyTypeCode();
				// The WrapCom overload fills hrReturn from the key-type code string. Its low byte
				// is stored in *pbKeyType only when the wrapper result is non-negative, and that
				// wrapper result is returned.
				wrapperRes = _CGlobalCB_VerifyLicense_WrapCom(@this, strLicenseTypeCode, ref hrReturn);
				if (wrapperRes < 0)
				{
					return unchecked((int)0x80004001);
				}
				*(sbyte*)pbKeyType = (sbyte)hrReturn;
			}
			catch (Exception)
			{
				return unchecked((int)0x80004001);
			}
			return wrapperRes;
		}
		return unchecked((int)0x80004001);
	}

	[SecuritySafeCritical]
	internal static RALVANO.StrongTypes.IEventToolGlobal _CGlobalImpl_Impl_GetIEventToolGlobal_WrapCom2Net(CGlobalImpl* @this)
	{
		IntPtr handlePtr = new IntPtr(@this->gchandle);
		GCHandle handle = (GCHandle)handlePtr;
		return (RALVANO.StrongTypes.IEventToolGlobal)handle.Target;
	}

	[SecuritySafeCritical]
	internal static RALVANO.StrongTypes.IEventToolGlobal _CGlobalImpl_Impl_GetIEventToolGlobalConst_WrapCom2Net(CGlobalImpl* @this)
	{
		IntPtr handlePtr = new IntPtr(@this->gchandle);
		GCHandle handle = (GCHandle)handlePtr;
		return (RALVANO.StrongTypes.IEventToolGlobal)handle.Target;
	}

	[SecurityCritical]
	[DebuggerStepThrough]
	internal static CGlobalImpl* _CGlobalImpl_Impl_SetIEventToolGlobal_WrapCom2Net(CGlobalImpl* @this, RALVANO.StrongTypes.IEventToolGlobal value)
	{
		IntPtr handlePtr = new IntPtr(@this->gchandle);
		GCHandle handle = (GCHandle)handlePtr;
		handle.Target = value;
		return @this;
	}

	[SecurityCritical]
	[DebuggerStepThrough]
	internal static void _CGlobalImpl_Impl_Free(CGlobalImpl* @this)
	{
		IntPtr handlePtr = new IntPtr(@this->gchandle);
		GCHandle handle = (GCHandle)handlePtr;
		handle.Free();
		@this->gchandle = default;
	}

	[SecuritySafeCritical]
	[DebuggerStepThrough]
	internal static CGlobalImpl* _CGlobalImpl_Impl_Alloc(CGlobalImpl* @this)
	{
		IntPtr pTemp = (IntPtr)GCHandle.Alloc(null);
		@this->gchandle = pTemp.ToPointer();
		return @this;
	}

	[SecuritySafeCritical]
	internal static Assembly _CAssemblyLoader_Impl_GetAssemblyLoader(CAssemblyLoader* @this)
	{
		IntPtr handlePtr = new IntPtr(@this->gchandle);
		GCHandle handle = (GCHandle)handlePtr;
		return (Assembly)handle.Target;
	}

	[SecurityCritical]
	[DebuggerStepThrough]
	internal static void _CAssemblyLoader_Impl_Free(CAssemblyLoader* @this)
	{
		IntPtr handlePtr = new IntPtr(@this->gchandle);
		GCHandle handle = (GCHandle)handlePtr;
		handle.Free();
		@this->gchandle = default;
	}

	[SecuritySafeCritical]
	[DebuggerStepThrough]
	internal static CAssemblyLoader* _CAssemblyLoader_Impl_Alloc(CAssemblyLoader* @this)
	{
		IntPtr pTemp = (IntPtr)GCHandle.Alloc(null);
		@this->gchandle = pTemp.ToPointer();
		return @this;
	}

	/// <summary>
	/// A null source gives a null BSTR without allocating. If the copy fails, null is stored before
	/// _AtlThrow raises out-of-memory, so the object is never left with a stale pointer.
	/// </summary>
	internal static ATL.CComBSTR* _CComBSTR_CComBSTR(ATL.CComBSTR* @this, char* pSrc)
	{
		if (pSrc == null)
		{
			*(char**)@this = null;
		}
		else
		{
			char* copy = SysAllocString(pSrc);
			*(char**)@this = copy;
			if (copy == null)
			{
				_AtlThrow(unchecked((int)0x8007000E));
			}
		}
		return @this;
	}

	/// <summary>
	/// Both SetMapVal variants use Dictionary.Add, so a field name that is already present throws
	/// ArgumentException to the caller instead of overwriting. String values are stored as managed
	/// strings.
	/// </summary>
	internal static int _CEventSchemaData_SetMapVal_String(CEventSchemaData* @this, char* bstrFieldName, char* bstrValue)
	{
		object value;
		string fieldName = Marshal.PtrToStringBSTR(new IntPtr(bstrFieldName));
		value = Marshal.PtrToStringBSTR(new IntPtr(bstrValue));
		_CEventSchemaData_Impl_Impl_GetDictionary((CEventSchemaData_Impl*)((byte*)@this + 8)).Add(fieldName, value);
		return 0;
	}

	internal static int _CEventSchemaData_SetMapVal_Int(CEventSchemaData* @this, char* bstrFieldName, int nValue)
	{
		object value;
		string fieldName = Marshal.PtrToStringBSTR(new IntPtr(bstrFieldName));
		// The integer is boxed as object so the map can hold strings and ints side by side.
		value = nValue;
		_CEventSchemaData_Impl_Impl_GetDictionary((CEventSchemaData_Impl*)((byte*)@this + 8)).Add(fieldName, value);
		return 0;
	}

	/// <summary>
	/// Returns the live dictionary from the handle, not a copy, so changes made by the caller show
	/// up in later SetMapVal and GetMapVal calls.
	/// </summary>
	internal static Dictionary<string, object> _CEventSchemaData_GetMapVal(CEventSchemaData* @this)
	{
		return _CEventSchemaData_Impl_Impl_GetDictionaryConst((CEventSchemaData_Impl*)((byte*)@this + 8));
	}

	[SecuritySafeCritical]
	internal static Dictionary<string, object> _CEventSchemaData_Impl_Impl_GetDictionary(CEventSchemaData_Impl* @this)
	{
		IntPtr handlePtr = new IntPtr(@this->gchandle);
		GCHandle handle = (GCHandle)handlePtr;
		return (Dictionary<string, object>)handle.Target;
	}

	[SecuritySafeCritical]
	internal static Dictionary<string, object> _CEventSchemaData_Impl_Impl_GetDictionaryConst(CEventSchemaData_Impl* @this)
	{
		IntPtr handlePtr = new IntPtr(@this->gchandle);
		GCHandle handle = (GCHandle)handlePtr;
		return (Dictionary<string, object>)handle.Target;
	}

	[SecurityCritical]
	[DebuggerStepThrough]
	internal static CEventSchemaData_Impl* _CEventSchemaData_Impl_Impl_SetDictionary(CEventSchemaData_Impl* @this, Dictionary<string, object> value)
	{
		IntPtr handlePtr = new IntPtr(@this->gchandle);
		GCHandle handle = (GCHandle)handlePtr;
		handle.Target = value;
		return @this;
	}

	[SecurityCritical]
	[DebuggerStepThrough]
	internal static void _CEventSchemaData_Impl_Impl_Free(CEventSchemaData_Impl* @this)
	{
		// Releases the dictionary handle and zeroes the field; the getters fail afterwards until a
		// new handle is allocated.
		IntPtr handlePtr = new IntPtr(@this->gchandle);
		GCHandle handle = (GCHandle)handlePtr;
		handle.Free();
		@this->gchandle = default;
	}
}
