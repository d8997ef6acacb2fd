internal unsafe partial class Module1
{
	/// <summary>
	/// Allocates a GCHandle with no target and stores the handle value as a 32-bit int in the first
	/// four bytes of the slot at e. The Dereference, GetHandleTarget, SetHandleTarget and
	/// FreeHandle overloads for the same pointer type read that int back, so the slot must be
	/// constructed before any of them runs.
	/// </summary>
	[System.Security.SecuritySafeCritical]
	[System.Diagnostics.DebuggerStepThrough]
	internal static unsafe il* ConstructHandle(il* e)
	{
		System.IntPtr i = (System.IntPtr)System.Runtime.InteropServices.GCHandle.Alloc(null);
		*(int*)e = (int)i;
		return e;
	}

	/// <summary>
	/// Rebuilds the GCHandle from the stored int and casts its target to ApplicationContext. A null
	/// target yields null, while a target of another type throws InvalidCastException.
	/// </summary>
	[System.Security.SecuritySafeCritical]
	internal static unsafe System.Windows.Forms.ApplicationContext Dereference(im* e)
	{
		System.IntPtr i = new System.IntPtr(*(int*)e);
		System.Runtime.InteropServices.GCHandle handle = (System.Runtime.InteropServices.GCHandle)i;
		return (System.Windows.Forms.ApplicationContext)handle.Target;
	}

	/// <summary>
	/// Same body as Dereference for this slot type, so callers can use either one.
	/// </summary>
	[System.Security.SecuritySafeCritical]
	internal static unsafe System.Windows.Forms.ApplicationContext GetHandleTarget(im* e)
	{
		System.IntPtr i = new System.IntPtr(*(int*)e);
		System.Runtime.InteropServices.GCHandle handle = (System.Runtime.InteropServices.GCHandle)i;
		return (System.Windows.Forms.ApplicationContext)handle.Target;
	}

	/// <summary>
	/// Replaces the target of the existing handle without allocating a new one, so the handle value
	/// in the slot stays the same. Returns e so calls can be chained.
	/// </summary>
	[System.Security.SecurityCritical]
	[System.Diagnostics.DebuggerStepThrough]
	internal static unsafe im* SetHandleTarget(im* e, System.Windows.Forms.ApplicationContext t)
	{
		System.IntPtr i = new System.IntPtr(*(int*)e);
		System.Runtime.InteropServices.GCHandle handle = (System.Runtime.InteropServices.GCHandle)i;
		handle.Target = t;
		return e;
	}

	/// <summary>
	/// Frees the handle and then writes 0 into the slot, so the freed handle value is not left
	/// behind for a later read.
	/// </summary>
	[System.Security.SecurityCritical]
	[System.Diagnostics.DebuggerStepThrough]
	internal static unsafe void FreeHandle(im* e)
	{
		System.IntPtr i = new System.IntPtr(*(int*)e);
		System.Runtime.InteropServices.GCHandle handle = (System.Runtime.InteropServices.GCHandle)i;
		handle.Free();
		*(int*)e = 0;
	}

	/// <summary>
	/// Same pattern as the other ConstructHandle overloads: a handle with a null target, stored as
	/// an int in the slot.
	/// </summary>
	[System.Security.SecuritySafeCritical]
	[System.Diagnostics.DebuggerStepThrough]
	internal static unsafe im* ConstructHandle(im* e)
	{
		System.IntPtr i = (System.IntPtr)System.Runtime.InteropServices.GCHandle.Alloc(null);
		*(int*)e = (int)i;
		return e;
	}

	/// <summary>
	/// Stores the formatter in the handle slot 8220 bytes into the wrapper. A null argument returns
	/// E_INVALIDARG (0x80070057) and leaves the slot untouched. Otherwise hr stays at its default
	/// of 0.
	/// </summary>
	internal static unsafe int FormatData_SetDocumentFormatter(CFormatData_WrapCom2Net* e, RALVANO.StrongTypes.IDocumentFormatter documentFormater)
	{
		int hr = default;

		if (((object)documentFormater) == ((object)null))
		{
			hr = -2147024809;
		}
		else
		{
			// The handle at this offset must already have been constructed, because
			// SetHandleTarget only replaces the target of an existing handle.
			SetHandleTarget((iw*)((nint)e + 8220), documentFormater);
		}

		return hr;
	}

	/// <summary>
	/// Gets a fresh events object into the slot at e+12, calls its Init with the callback, and only
	/// on success hands it to the formatter held at e+8. Each failure path is turned into an
	/// HRESULT instead of letting an exception escape.
	/// </summary>
	internal static unsafe int FormatData_Initialise(CFormatData_WrapCom2Net* e, uint dwParamInstanceID, IFormatDataCallback* pCallback)
	{
		iv* cfb = (iv*)((nint)e + 12);
		int hr;

		// An events object left from an earlier call is disposed and detached first, so repeated
		// initialisation does not keep the old one alive.
		if (GetHandleTarget(cfb) != null)
		{
			System.IDisposable disposable = GetHandleTarget(cfb);
			if (disposable != null)
			{
				disposable.Dispose();
			}
			SetHandleTarget(cfb, null);
		}

		try
		{
			SetHandleTarget(cfb, new DocumentFormatterEvents_COM());
		}
		catch (System.Exception ex)
		{
			// The error-reporting wrapper sits 8208 bytes before e. The exception message goes to
			// bjq with a limit of 8192 together with the wrapper memory, and bjh's result becomes
			// the returned HRESULT.
			CCLRWrapperImpl* wrapper = (CCLRWrapperImpl*)((nint)e - 8208);
			bjq(ex.Message, 8192u, (sbyte*)wrapper);
			return bjh(wrapper, ex);
		}

		// Any negative HRESULT from Init skips the formatter hookup and is returned unchanged.
		hr = Dereference(cfb).Init(pCallback);
		if (hr >= 0)
		{
			try
			{
				RALVANO.StrongTypes.IDocumentFormatter formatter = Dereference((iw*)((nint)e + 8));
				// The same events object that was just initialised with pCallback is passed to the
				// formatter, so events it raises reach that callback.
				DocumentFormatterEvents_COM formatterEvents = GetHandleTarget(cfb);
				formatter.InitialiseDocumentFormatter((RALVANO.StrongTypes.IDocumentFormatterEvents)formatterEvents);
			}
			catch (System.Exception ex)
			{
				CCLRWrapperImpl* wrapper = (CCLRWrapperImpl*)((nint)e - 8208);
				bjq(ex.Message, 8192u, (sbyte*)wrapper);
				hr = bjh(wrapper, ex);
			}
		}

		return hr;
	}

	/// <summary>
	/// Forwards to the formatter in the slot at e+8. dwFlags is not read, and an exception becomes
	/// an HRESULT through bjq and bjh.
	/// </summary>
	internal static unsafe int FormatData_AppendDocumentPartFromRow(CFormatData_WrapCom2Net* e, uint dwFlags)
	{
		int hr = 0;

		try
		{
			Dereference((iw*)((nint)e + 8)).AppendDocumentPartFromRow();
		}
		catch (System.Exception ex)
		{
			CCLRWrapperImpl* wrapper = (CCLRWrapperImpl*)((nint)e - 8208);
			bjq(ex.Message, 8192u, (sbyte*)wrapper);
			hr = bjh(wrapper, ex);
		}

		return hr;
	}

	/// <summary>
	/// Ends formatting on the formatter, then disposes and clears the events object from the slot
	/// at e+12.
	/// </summary>
	internal static unsafe int FormatData_EndDocumentFormat(CFormatData_WrapCom2Net* e, uint dwFlags)
	{
		int hr = 0;

		try
		{
			Dereference((iw*)((nint)e + 8)).EndDocumentFormat();
		}
		catch (System.Exception ex)
		{
			CCLRWrapperImpl* wrapper = (CCLRWrapperImpl*)((nint)e - 8208);
			bjq(ex.Message, 8192u, (sbyte*)wrapper);
			// This early return leaves the events object in place when EndDocumentFormat throws.
			// Only a successful end releases it.
			return bjh(wrapper, ex);
		}

		iv* cfb = (iv*)((nint)e + 12);

		if (GetHandleTarget(cfb) != null)
		{
			System.IDisposable disposable = GetHandleTarget(cfb);
			if (disposable != null)
			{
				disposable.Dispose();
			}
			SetHandleTarget(cfb, null);
		}

		return hr;
	}

	/// <summary>
	/// Adds one to the count stored 8216 bytes into the object and returns the new value, so a
	/// count of 1 becomes 2.
	/// </summary>
	internal static unsafe uint IncrementRefCount(ATL.it* e)
	{
		int* refCount = (int*)((nint)e + 8216);
		*refCount = *refCount + 1;
		return (uint)(*refCount);
	}

	/// <summary>
	/// Returns 0 without writing *lpbMethod.
	/// </summary>
	internal static unsafe int IsMemberMethod(iu* e, char* szMemberName, int* lpbMethod)
	{
		return 0;
	}

	/// <summary>
	/// Returns 0 without writing *pptinfo.
	/// </summary>
	internal static unsafe int GetTypeInfo(iu* e, uint itinfo, uint lcid, ITypeInfo** pptinfo)
	{
		return 0;
	}

	/// <summary>
	/// A null output pointer gives E_INVALIDARG. Otherwise it reports zero type infos.
	/// </summary>
	internal static unsafe int GetTypeInfoCount(iu* e, uint* pctinfo)
	{
		int hr = 0;

		if (pctinfo == null)
		{
			hr = -2147024809;
		}
		else
		{
			*pctinfo = 0;
		}

		return hr;
	}

	[System.Security.SecuritySafeCritical]
	internal static unsafe DocumentFormatterEvents_COM Dereference(iv* e)
	{
		System.IntPtr i = new System.IntPtr(*(int*)e);
		System.Runtime.InteropServices.GCHandle handle = (System.Runtime.InteropServices.GCHandle)i;
		return (DocumentFormatterEvents_COM)handle.Target;
	}

	[System.Security.SecuritySafeCritical]
	internal static unsafe DocumentFormatterEvents_COM GetHandleTarget(iv* e)
	{
		System.IntPtr i = new System.IntPtr(*(int*)e);
		System.Runtime.InteropServices.GCHandle handle = (System.Runtime.InteropServices.GCHandle)i;
		return (DocumentFormatterEvents_COM)handle.Target;
	}

	[System.Security.SecurityCritical]
	[System.Diagnostics.DebuggerStepThrough]
	internal static unsafe iv* SetHandleTarget(iv* e, DocumentFormatterEvents_COM t)
	{
		System.IntPtr i = new System.IntPtr(*(int*)e);
		System.Runtime.InteropServices.GCHandle handle = (System.Runtime.InteropServices.GCHandle)i;
		handle.Target = t;
		return e;
	}

	[System.Security.SecurityCritical]
	[System.Diagnostics.DebuggerStepThrough]
	internal static unsafe void FreeHandle(iv* e)
	{
		System.IntPtr i = new System.IntPtr(*(int*)e);
		System.Runtime.InteropServices.GCHandle handle = (System.Runtime.InteropServices.GCHandle)i;
		handle.Free();
		*(int*)e = 0;
	}

	[System.Security.SecuritySafeCritical]
	[System.Diagnostics.DebuggerStepThrough]
	internal static unsafe iv* ConstructHandle(iv* e)
	{
		System.IntPtr i = (System.IntPtr)System.Runtime.InteropServices.GCHandle.Alloc(null);
		*(int*)e = (int)i;
		return e;
	}

	[System.Security.SecuritySafeCritical]
	internal static unsafe RALVANO.StrongTypes.IDocumentFormatter Dereference(iw* e)
	{
		System.IntPtr i = new System.IntPtr(*(int*)e);
		System.Runtime.InteropServices.GCHandle handle = (System.Runtime.InteropServices.GCHandle)i;
		return (RALVANO.StrongTypes.IDocumentFormatter)handle.Target;
	}

	[System.Security.SecuritySafeCritical]
	internal static unsafe RALVANO.StrongTypes.IDocumentFormatter GetHandleTarget(iw* e)
	{
		System.IntPtr i = new System.IntPtr(*(int*)e);
		System.Runtime.InteropServices.GCHandle handle = (System.Runtime.InteropServices.GCHandle)i;
		return (RALVANO.StrongTypes.IDocumentFormatter)handle.Target;
	}

	[System.Security.SecurityCritical]
	[System.Diagnostics.DebuggerStepThrough]
	internal static unsafe iw* SetHandleTarget(iw* e, RALVANO.StrongTypes.IDocumentFormatter t)
	{
		System.IntPtr i = new System.IntPtr(*(int*)e);
		System.Runtime.InteropServices.GCHandle handle = (System.Runtime.InteropServices.GCHandle)i;
		handle.Target = t;
		return e;
	}

	[System.Security.SecurityCritical]
	[System.Diagnostics.DebuggerStepThrough]
	internal static unsafe void FreeHandle(iw* e)
	{
		System.IntPtr i = new System.IntPtr(*(int*)e);
		System.Runtime.InteropServices.GCHandle handle = (System.Runtime.InteropServices.GCHandle)i;
		handle.Free();
		*(int*)e = 0;
	}

	[System.Security.SecuritySafeCritical]
	[System.Diagnostics.DebuggerStepThrough]
	internal static unsafe iw* ConstructHandle(iw* e)
	{
		System.IntPtr i = (System.IntPtr)System.Runtime.InteropServices.GCHandle.Alloc(null);
		*(int*)e = (int)i;
		return e;
	}

	/// <summary>
	/// Returns E_NOTIMPL (0x80004001) and leaves *pbstrDefaultProperty unwritten.
	/// </summary>
	internal static unsafe int GetDefaultProperty(ix* e, char** pbstrDefaultProperty)
	{
		return -2147467263;
	}

	internal static unsafe int IsMemberMethod(ix* e, char* szMemberName, int* lpbMethod)
	{
		return 0;
	}

	internal static unsafe int GetTypeInfo(ix* e, uint itinfo, uint lcid, ITypeInfo** pptinfo)
	{
		return 0;
	}

	internal static unsafe int GetTypeInfoCount(ix* e, uint* pctinfo)
	{
		int hr = 0;

		if (pctinfo == null)
		{
			hr = -2147024809;
		}
		else
		{
			*pctinfo = 0;
		}

		return hr;
	}

	internal static unsafe uint IncrementRefCount(ATL.je* e)
	{
		int* refCount = (int*)((nint)e + 8216);
		*refCount = *refCount + 1;
		return (uint)(*refCount);
	}

	/// <summary>
	/// Same check-then-store pattern as FormatData_SetDocumentFormatter, here for the events handle
	/// at e+8220.
	/// </summary>
	internal static unsafe int FormatDataCallback_SetEvents(CFormatDataCallback_WrapCom2Net* e, RALVANO.StrongTypes.IDocumentFormatterEvents docFormatEvents)
	{
		int hr = default;

		if (((object)docFormatEvents) == ((object)null))
		{
			hr = -2147024809;
		}
		else
		{
			SetHandleTarget((jh*)((nint)e + 8220), docFormatEvents);
		}

		return hr;
	}

	internal static unsafe uint IncrementRefCount(ATL.jg* e)
	{
		int* refCount = (int*)((nint)e + 8216);
		*refCount = *refCount + 1;
		return (uint)(*refCount);
	}

	[System.Security.SecuritySafeCritical]
	internal static unsafe RALVANO.StrongTypes.IDocumentFormatterEvents Dereference(jh* e)
	{
		System.IntPtr i = new System.IntPtr(*(int*)e);
		System.Runtime.InteropServices.GCHandle handle = (System.Runtime.InteropServices.GCHandle)i;
		return (RALVANO.StrongTypes.IDocumentFormatterEvents)handle.Target;
	}

	[System.Security.SecuritySafeCritical]
	internal static unsafe RALVANO.StrongTypes.IDocumentFormatterEvents GetHandleTarget(jh* e)
	{
		System.IntPtr i = new System.IntPtr(*(int*)e);
		System.Runtime.InteropServices.GCHandle handle = (System.Runtime.InteropServices.GCHandle)i;
		return (RALVANO.StrongTypes.IDocumentFormatterEvents)handle.Target;
	}

	[System.Security.SecurityCritical]
	[System.Diagnostics.DebuggerStepThrough]
	internal static unsafe jh* SetHandleTarget(jh* e, RALVANO.StrongTypes.IDocumentFormatterEvents t)
	{
		System.IntPtr i = new System.IntPtr(*(int*)e);
		System.Runtime.InteropServices.GCHandle handle = (System.Runtime.InteropServices.GCHandle)i;
		handle.Target = t;
		return e;
	}

	[System.Security.SecurityCritical]
	[System.Diagnostics.DebuggerStepThrough]
	internal static unsafe void FreeHandle(jh* e)
	{
		System.IntPtr i = new System.IntPtr(*(int*)e);
		System.Runtime.InteropServices.GCHandle handle = (System.Runtime.InteropServices.GCHandle)i;
		handle.Free();
		*(int*)e = 0;
	}

	[System.Security.SecuritySafeCritical]
	[System.Diagnostics.DebuggerStepThrough]
	internal static unsafe jh* ConstructHandle(jh* e)
	{
		System.IntPtr i = (System.IntPtr)System.Runtime.InteropServices.GCHandle.Alloc(null);
		*(int*)e = (int)i;
		return e;
	}

	/// <summary>
	/// Reinterprets the start of the object as the location of an IUnknown pointer, so the first
	/// field must hold that pointer.
	/// </summary>
	internal static unsafe IUnknown** GetUnknownPointer(ATL.dc* e)
	{
		return (IUnknown**)e;
	}

	/// <summary>
	/// Same null check and handle store as FormatDataCallback_SetEvents, for the document wrapper.
	/// </summary>
	internal static unsafe int FormatDataDoc_SetEvents(CFormatDataDoc_WrapCom2Net* e, RALVANO.StrongTypes.IDocumentFormatterEvents docFormatEvents)
	{
		int hr = default;

		if (((object)docFormatEvents) == ((object)null))
		{
			hr = -2147024809;
		}
		else
		{
			SetHandleTarget((jh*)((nint)e + 8220), docFormatEvents);
		}

		return hr;
	}

	/// <summary>
	/// Returns E_NOTIMPL without reading the content type or stream.
	/// </summary>
	internal static unsafe int FormatDataDoc_SetContent(CFormatDataDoc_WrapCom2Net* e, char* strContentType, IStream* pStream)
	{
		return -2147467263;
	}

	internal static unsafe int FormatDataDoc_AddAttachment(CFormatDataDoc_WrapCom2Net* e, char* strAttachName, char* strContentType, IStream* pStream)
	{
		return -2147467263;
	}

	/// <summary>
	/// Casts the handle target to a list of attachments. A null target gives null.
	/// </summary>
	[System.Security.SecuritySafeCritical]
	internal static unsafe System.Collections.Generic.IList<RALVANO.StrongTypes.Attachment> GetHandleTarget(jk* e)
	{
		System.IntPtr i = new System.IntPtr(*(int*)e);
		System.Runtime.InteropServices.GCHandle handle = (System.Runtime.InteropServices.GCHandle)i;
		return (System.Collections.Generic.IList<RALVANO.StrongTypes.Attachment>)handle.Target;
	}

	[System.Security.SecurityCritical]
	[System.Diagnostics.DebuggerStepThrough]
	internal static unsafe void FreeHandle(jk* e)
	{
		System.IntPtr i = new System.IntPtr(*(int*)e);
		System.Runtime.InteropServices.GCHandle handle = (System.Runtime.InteropServices.GCHandle)i;
		handle.Free();
		*(int*)e = 0;
	}

	[System.Security.SecuritySafeCritical]
	[System.Diagnostics.DebuggerStepThrough]
	internal static unsafe jk* ConstructHandle(jk* e)
	{
		System.IntPtr i = (System.IntPtr)System.Runtime.InteropServices.GCHandle.Alloc(null);
		*(int*)e = (int)i;
		return e;
	}

	/// <summary>
	/// Reads the handle at e+8628. The call fails only when that object implements the config-state
	/// interface and reports Dirty. A missing interface or a null target returns 0.
	/// </summary>
	internal static unsafe int GlobalWrap_CheckConfigState(CGlobalWrap* e)
	{
		RALVANO.StrongTypes.Internal.IToolGlobalConfigState configState = GetHandleTarget((eg*)((nint)e + 8628)) as RALVANO.StrongTypes.Internal.IToolGlobalConfigState;
		if ((((object)configState) != null) && (configState.Value == RALVANO.StrongTypes.Internal.ToolGlobalConfigState.Dirty))
		{
			return -2147467263;
		}

		return 0;
	}

	/// <summary>
	/// Returns 1 or 0 as a boolean rather than an HRESULT. It returns 1 only when cxj accepts the
	/// CLSID and cgr gives a non-negative result for the key type code. Any exception, including a
	/// failed cast to ILicenseInformation, gives 0.
	/// </summary>
	internal static unsafe int GlobalWrap_IsLicensed(CGlobalWrap* e, _GUID clsidConfig)
	{
		if (cxj(clsidConfig) != 0)
		{
			int nLicense = default;
			string strKeyTypeName = default;
			RALVANO.StrongTypes.IToolGlobal tg = GetHandleTarget((eg*)((nint)e + 8628));

			try
			{
				strKeyTypeName = ((RALVANO.StrongTypes.ILicenseInformation)tg).GetLicenseKeyTypeCode();
				if (cgr(e, strKeyTypeName, ref nLicense) < 0)
					return 0;
			}
			catch (System.Exception)
			{
				return 0;
			}
			return 1;
		}
		return 0;
	}

	/// <summary>
	/// On success the licence value from cgr is narrowed to one byte, so 260 would be stored as 4.
	/// *pbKeyType is written only on that path, and cgr's non-negative HRESULT is returned.
	/// </summary>
	internal static unsafe int GlobalWrap_GetLicenseKeyType(CGlobalWrap* e, _GUID clsidConfig, byte* pbKeyType)
	{
		int nLicense = default;
		int hr = 0;

		if (cxj(clsidConfig) != 0)
		{
			string keyTypeName = default;
			RALVANO.StrongTypes.IToolGlobal tg = GetHandleTarget((eg*)((nint)e + 8628));

			try
			{
				keyTypeName = ((RALVANO.StrongTypes.ILicenseInformation)tg).GetLicenseKeyTypeCode();
				hr = cgr(e, keyTypeName, ref nLicense);
				if (hr < 0)
				{
					return -2147467263;
				}

				*pbKeyType = ((byte)(nLicense));
			}
			catch (System.Exception)
			{
				return -2147467263;
			}

			return hr;
		}

		return -2147467263;
	}

	/// <summary>
	/// bjg converts the native icon type to the managed enum before the call. The native icon
	/// pointer is Icon.Handle of the returned managed Icon. *phIcon is written only when hr is
	/// non-negative, so on failure the caller's value is unchanged.
	/// </summary>
	internal static unsafe int GlobalWrap_GetIcon(CGlobalWrap* e, _ICONTYPE itIconType, HICON__** phIcon)
	{
		int hr = default;
		HICON__* ho = null;
		RALVANO.StrongTypes.IconType iconType = bjg((CCLRWrapperImpl*)((nint)e + 28), itIconType);
		System.Drawing.Icon icon = null;

		try
		{
			Dereference((eg*)((nint)e + 8628)).GetIcon(iconType, ref icon);
			ho = (HICON__*)icon.Handle.ToPointer();
		}
		catch (System.Exception ex)
		{
			CCLRWrapperImpl* wrapper = (CCLRWrapperImpl*)((nint)e + 28);
			bjq(ex.Message, 8192u, (sbyte*)wrapper);
			hr = bjh(wrapper, ex);
		}

		if (hr >= 0)
		{
			*phIcon = ho;
		}

		return hr;
	}

	/// <summary>
	/// Unlike GlobalWrap_GetIcon, a null icon returns E_NOTIMPL directly and does not go through
	/// bjq and bjh.
	/// </summary>
	internal static unsafe int GlobalWrap_GetToolCategoryIcon(CGlobalWrap* e, _ICONTYPE itIconType, HICON__** phIcon)
	{
		int hr = 0;
		HICON__* ho = null;
		System.Drawing.Icon icon = null;
		RALVANO.StrongTypes.IconType iconType = bjg((CCLRWrapperImpl*)((nint)e + 28), itIconType);

		try
		{
			Dereference((eg*)((nint)e + 8628)).GetToolCategoryIcon(iconType, ref icon);
			if (icon == null)
			{
				return -2147467263;
			}
			ho = (HICON__*)icon.Handle.ToPointer();
		}
		catch (System.Exception ex)
		{
			CCLRWrapperImpl* wrapper = (CCLRWrapperImpl*)((nint)e + 28);
			bjq(ex.Message, 8192u, (sbyte*)wrapper);
			hr = bjh(wrapper, ex);
		}

		if (hr >= 0)
		{
			*phIcon = ho;
		}

		return hr;
	}

	/// <summary>
	/// Runs only when the object at e+8628 implements ISharedDatabaseConnections. The manager
	/// reached through the slot at e+8632 is initialised with the int at e+8564 and the entry id at
	/// e+8600 before being passed on. Exceptions are converted with Marshal.GetHRForException, with
	/// no message copied.
	/// </summary>
	internal static unsafe int GlobalWrap_InitConnectionsManager(CGlobalWrap* e)
	{
		int hr = 0;
		RALVANO.StrongTypes.IToolGlobal tg = GetHandleTarget((eg*)((nint)e + 8628));

		try
		{
			RALVANO.StrongTypes.ISharedDatabaseConnections sdbc = tg as RALVANO.StrongTypes.ISharedDatabaseConnections;
			if (((object)sdbc) != null)
			{
				fa* cm = (fa*)((nint)e + 8632);
				CConnectionManager connectionManager = btk(cm);
				connectionManager.InitConnectionManager(*(int*)((nint)e + 8564), *(IWENTRYID*)((nint)e + 8600));
				sdbc.SetConnectionsManager((RALVANO.StrongTypes.IDatabaseConnectionsManager)btl(cm));
			}
		}
		catch (System.Exception ex)
		{
			hr = System.Runtime.InteropServices.Marshal.GetHRForException(ex);
		}

		return hr;
	}

	/// <summary>
	/// Gives the object at e+8628 a SharedData built over a store created from the int at e+8564.
	/// Objects without ISharedDataInitialise are skipped and 0 is returned.
	/// </summary>
	internal static unsafe int GlobalWrap_InitSharedData(CGlobalWrap* e)
	{
		int hr = default;
		RALVANO.StrongTypes.ISharedDataInitialise isdi = GetHandleTarget((eg*)((nint)e + 8628)) as RALVANO.StrongTypes.ISharedDataInitialise;

		if (((object)isdi) != ((object)null))
		{
			// The SharedData and the store are built outside the try, so an exception from their
			// constructors is not converted to an HRESULT here.
			RALVANO.StrongTypes.SharedData sharedData = new RALVANO.StrongTypes.SharedData((RALVANO.StrongTypes.IBPAStore)new CBPAStore(*(int*)((nint)e + 8564)), true);
			try
			{
				isdi.SetSharedData((RALVANO.StrongTypes.ISharedData)sharedData);
			}
			catch (System.Exception ex)
			{
				hr = System.Runtime.InteropServices.Marshal.GetHRForException(ex);
			}
		}

		return hr;
	}

	/// <summary>
	/// The icon object is read through the handle at e+8620, and errors use the wrapper at e+20.
	/// When pbstrXMLIcon is null the icon string is fetched but not returned.
	/// </summary>
	internal static unsafe int GlobalWrap_GetVectorIcon(CGlobalWrap* e, _ICONTYPE Format, char** pbstrXMLIcon)
	{
		int hr = default;
		string xmlIcon = null;

		RALVANO.StrongTypes.IBPAToolGlobal btg = GetHandleTarget((eg*)((nint)e + 8620)) as RALVANO.StrongTypes.IBPAToolGlobal;
		RALVANO.StrongTypes.IconType iconType = bjg((CCLRWrapperImpl*)((nint)e + 20), Format);

		try
		{
			xmlIcon = btg.GetBPAVectorIcon(iconType);
		}
		catch (System.Exception ex)
		{
			CCLRWrapperImpl* wrapper = (CCLRWrapperImpl*)((nint)e + 20);
			bjq(ex.Message, 8192u, (sbyte*)wrapper);
			return bjh(wrapper, ex);
		}
		if (pbstrXMLIcon != null)
		{
			// Marshal.StringToBSTR allocates a new BSTR, which the caller owns and must free with
			// SysFreeString.
			System.IntPtr isbstrptr = global::System.Runtime.InteropServices.Marshal.StringToBSTR(xmlIcon);
			*pbstrXMLIcon = ((char*)(isbstrptr));
		}
		return hr;
	}

	/// <summary>
	/// The category BSTR is copied into a managed string up to its first NUL. The result is
	/// returned as a newly allocated BSTR only when pbstrIcon is non-null.
	/// </summary>
	internal static unsafe int GlobalWrap_GetCategoryIcon(CGlobalWrap* e, char* bstrCategory, char** pbstrIcon)
	{
		int hr = default;
		string icon = null;

		RALVANO.StrongTypes.IBPAToolGlobal btg = GetHandleTarget((eg*)((nint)e + 8616)) as RALVANO.StrongTypes.IBPAToolGlobal;

		try
		{
			icon = btg.GetCategoryIcon(new string(bstrCategory));
		}
		catch (System.Exception ex)
		{
			CCLRWrapperImpl* wrapper = (CCLRWrapperImpl*)((nint)e + 16);
			bjq(ex.Message, 8192u, (sbyte*)wrapper);
			return bjh(wrapper, ex);
		}
		if (pbstrIcon != null)
		{
			System.IntPtr isbstrptr = global::System.Runtime.InteropServices.Marshal.StringToBSTR(icon);
			*pbstrIcon = ((char*)(isbstrptr));
		}
		return hr;
	}

	[System.Security.SecuritySafeCritical]
	internal static unsafe RALVANO.StrongTypes.IToolGlobal Dereference(eg* e)
	{
		System.IntPtr i = new System.IntPtr(*(int*)e);
		System.Runtime.InteropServices.GCHandle handle = (System.Runtime.InteropServices.GCHandle)i;
		return (RALVANO.StrongTypes.IToolGlobal)handle.Target;
	}

	[System.Security.SecuritySafeCritical]
	internal static unsafe RALVANO.StrongTypes.IToolGlobal GetHandleTarget(eg* e)
	{
		System.IntPtr i = new System.IntPtr(*(int*)e);
		System.Runtime.InteropServices.GCHandle handle = (System.Runtime.InteropServices.GCHandle)i;
		return (RALVANO.StrongTypes.IToolGlobal)handle.Target;
	}

	[System.Security.SecurityCritical]
	[System.Diagnostics.DebuggerStepThrough]
	internal static unsafe eg* SetHandleTarget(eg* e, RALVANO.StrongTypes.IToolGlobal t)
	{
		System.IntPtr i = new System.IntPtr(*(int*)e);
		System.Runtime.InteropServices.GCHandle handle = (System.Runtime.InteropServices.GCHandle)i;
		handle.Target = t;
		return e;
	}

	/// <summary>
	/// Walks the string with CharNextW and remembers the position after the last backslash, slash
	/// or colon, returning that position in characters. For "C:\dir\a.txt" the result is 7, the
	/// index of 'a'. A name with no separator, or a null pointer, gives 0.
	/// </summary>
	internal static unsafe uint GetFileNameOffset(char* lpszPathName)
	{
		if (lpszPathName == null)
		{
			return 0u;
		}

		char* str = lpszPathName;
		char* p = lpszPathName;
		while (*p != '\0')
		{
			char* next = CharNextW(p);
			char ch = *p;
			if (ch == '\\' || ch == '/' || ch == ':')
			{
				str = next;
			}
			p = next;
		}

		return (uint)(str - lpszPathName);
	}

	/// <summary>
	/// Keeps the last '.' seen and forgets it at each backslash, so only a dot in the final
	/// component counts. "dir\file.tar.gz" returns a pointer to ".gz", while "a.b\c" returns a
	/// pointer to the terminating NUL. A null input returns null.
	/// </summary>
	internal static unsafe sbyte* FindExtension(sbyte* psz)
	{
		if (psz == null)
		{
			return null;
		}

		sbyte* pTMP = null;
		while (*psz != 0)
		{
			if (*psz == '.')
			{
				pTMP = psz;
			}
			else if (*psz == '\\')
			{
				pTMP = null;
			}

			psz = CharNextA(psz);
		}

		return (pTMP != null) ? pTMP : psz;
	}

	internal static unsafe void TermCriticalSection(ATL.CComCriticalSection* e)
	{
	}

	internal static unsafe void TermModule(ATL._ATL_MODULE70* e)
	{
	}

	/// <summary>
	/// Returns the int stored 8 bytes into the module object.
	/// </summary>
	internal static unsafe int GetModuleLockCount(ATL.CAtlModule* e)
	{
		return *(int*)((nint)e + 8);
	}

	/// <summary>
	/// The lock records the critical-section pointer at offset 0 and an owned flag at offset 4. The
	/// section is entered, and the flag set, only when bInitialLock is true.
	/// </summary>
	internal static unsafe ATL.jx* ConstructLock(ATL.jx* e, ATL.CComCriticalSection* cs, [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)] bool bInitialLock)
	{
		*(int*)e = (int)cs;
		*(sbyte*)((nint)e + 4) = 0;
		if (bInitialLock)
		{
			EnterCriticalSection((_RTL_CRITICAL_SECTION*)cs);
			*(sbyte*)((nint)e + 4) = 1;
		}

		return e;
	}

	/// <summary>
	/// Leaves the critical section only if the flag says it is held, and clears the flag. A second
	/// call therefore does nothing.
	/// </summary>
	internal static unsafe void ReleaseLock(ATL.jx* e)
	{
		if (*(byte*)((nint)e + 4) != 0)
		{
			LeaveCriticalSection((_RTL_CRITICAL_SECTION*)(*(int*)e));
			*(sbyte*)((nint)e + 4) = 0;
		}
	}

	/// <summary>
	/// Returns E_NOTIMPL for every interface request and writes nothing to *A_1.
	/// </summary>
	internal static unsafe int RegObject_QueryInterface(ATL.CRegObject* e, _GUID* A_0, void** A_1)
	{
		return -2147467263;
	}

	/// <summary>
	/// Returns a fixed 1 and keeps no count.
	/// </summary>
	internal static unsafe uint RegObject_AddRef(ATL.CRegObject* e)
	{
		return 1u;
	}

	/// <summary>
	/// Returns a fixed 0 and keeps no count.
	/// </summary>
	internal static unsafe uint RegObject_Release(ATL.CRegObject* e)
	{
		return 0u;
	}

	internal static unsafe void DestroyReplacementMap(ATL.gr* e)
	{
		ClearReplacementMap(e);
	}

	/// <summary>
	/// The map keeps a key-pointer array at offset 0, a value-pointer array at offset 4 and the
	/// entry count at offset 8. Only the two arrays are freed, not the entries they point to. The
	/// fields are then zeroed so the map can be refilled or cleared again.
	/// </summary>
	internal static unsafe void ClearReplacementMap(ATL.gr* e)
	{
		uint mszTKey = (uint)(*(int*)e);
		if (mszTKey != 0u)
		{
			free((void*)mszTKey);
			*(int*)e = 0;
		}

		uint mszVal = (uint)(*(int*)((nint)e + 4));
		if (mszVal != 0u)
		{
			free((void*)mszVal);
			*(int*)((nint)e + 4) = 0;
		}

		*(int*)((nint)e + 8) = 0;
	}

	/// <summary>
	/// Passes the expansion vector that starts 4 bytes into the object to cjm and returns its
	/// result.
	/// </summary>
	internal static unsafe int RegObject_ClearReplacements(ATL.CRegObject* e)
	{
		return cjm((ATL.CExpansionVector*)((nint)e + 4));
	}

	/// <summary>
	/// Copies lp into lpDest and doubles each single quote. num counts output characters, and
	/// copying stops once destSizeInChars - 1 are written, leaving room for the terminator. With
	/// size 3 and input "'a", the output is "''", because the 'a' no longer fits. A quote whose
	/// second copy would not fit is written once. A size of 0 writes nothing, and a size of 1
	/// writes only the terminator.
	/// </summary>
	internal static unsafe void CopyEscapingQuotes(char* lpDest, uint destSizeInChars, char* lp)
	{
		if (destSizeInChars != 0u)
		{
			uint num = 0u;
			if (0u < destSizeInChars - 1u)
			{
				do
				{
					char ch = *lp;
					if (ch == '\0')
					{
						break;
					}

					*lpDest = ch;
					lpDest++;

					if (*lp == '\'')
					{
						num++;
						if (num < destSizeInChars - 1u)
						{
							*lpDest = '\'';
							lpDest++;
						}
					}

					lp++;
					num++;
				}
				while (num < destSizeInChars - 1u);
			}

			*lpDest = '\0';
		}
	}

	/// <summary>
	/// Counts src in characters, then passes byte sizes to ckk: maxSize * 2 for the destination and
	/// (length + 1) * 2 for the source including its NUL. For "abc" that is 8 bytes. It returns
	/// true only when ckk returns 0.
	/// </summary>
	[return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
	internal static unsafe bool ocscpy_s(char* dest, uint maxSize, char* src)
	{
		int length = 0;
		if (src != null)
		{
			char* end = src;
			while (*end != '\0')
			{
				end++;
			}
			length = (int)(end - src);
		}
		return 0 == ckk((void*)dest, maxSize << 1, (void*)src, (uint)(length * 2 + 2));
	}

	/// <summary>
	/// Hands the stored pointer to dgx, then zeroes it so the buffer is not released twice through
	/// this slot.
	/// </summary>
	internal static unsafe void FreeStringBuffer(ATL.gu* e)
	{
		dgx((void*)(*(int*)e));
		*(int*)e = 0;
	}

	internal static unsafe void FreeStringBuffer(ATL.gv* e)
	{
		dgx((void*)(*(int*)e));
		*(int*)e = 0;
	}

	internal static unsafe void DestroyKeySlot(void* A_0, sbyte** A_1)
	{
	}

	internal static unsafe void DestroyValueSlot(void* A_0, char** A_1)
	{
	}

	/// <summary>
	/// Grows both arrays by one 4-byte element with _recalloc and stores the key and value pointers
	/// themselves, not copies of the strings. With a count of 2, both arrays get 3 slots, the new
	/// pointers go at byte offset 8, and the count becomes 3. If either reallocation fails it
	/// returns 0 and the count is unchanged, although the key array may already have been replaced
	/// by a larger one.
	/// </summary>
	internal static unsafe int AddReplacement(ATL.gr* e, sbyte** key, char** val)
	{
		int* count = (int*)((nint)e + 8);
		sbyte** keys = (sbyte**)_recalloc((void*)(*(int*)e), (uint)(*count + 1), 4u);
		if (keys == null)
		{
			return 0;
		}
		*(int*)e = (int)keys;

		int* valuesField = (int*)((nint)e + 4);
		char** values = (char**)_recalloc((void*)(*valuesField), (uint)(*count + 1), 4u);
		if (values == null)
		{
			return 0;
		}
		*valuesField = (int)values;

		int offset = *count * 4;
		ATL.gr.gs* keySlot = (ATL.gr.gs*)(offset + *(int*)e);
		if (keySlot != null)
		{
			*(int*)keySlot = *(int*)key;
		}

		ATL.gr.gt* valueSlot = (ATL.gr.gt*)(*valuesField + offset);
		if (valueSlot != null)
		{
			*(int*)valueSlot = *(int*)val;
		}

		*count = *count + 1;
		return 1;
	}

	internal static unsafe void FreeBuffer(ATL.gw* e)
	{
		free((void*)(*(int*)e));
	}

	/// <summary>
	/// Calls free only when the stored pointer is not the address e + 4. A buffer located at that
	/// address is never passed to free.
	/// </summary>
	internal static unsafe void ReleaseHeapBuffer(ATL.gw* e)
	{
		if (*(int*)e != (int)((nint)e + 4))
		{
			FreeBuffer(e);
		}
	}

	/// <summary>
	/// Maps a positive Win32 error code into the FACILITY_WIN32 HRESULT range, so error 5 becomes
	/// 0x80070005. A value of 0, or one with the top bit set, is returned as it is.
	/// </summary>
	internal static int HResultFromLastError()
	{
		uint dwErr = GetLastError();
		return (int)(((int)dwErr <= 0) ? dwErr : ((dwErr & 0xFFFFu) | 0x80070000u));
	}

	/// <summary>
	/// A failed malloc calls bja with E_OUTOFMEMORY (0x8007000E). The pointer is stored in the slot
	/// after that check.
	/// </summary>
	internal static unsafe void AllocateBuffer(ATL.gw* e, uint nBytes)
	{
		sbyte* buffer = (sbyte*)malloc(nBytes);
		if (buffer == null)
		{
			bja(-2147024882);
		}

		*(int*)e = (int)buffer;
	}

	/// <summary>
	/// Multiplies in 64 bits so an overflow is caught before the allocation. 0x10000 * 0x10000 is
	/// 2^32, which exceeds the 32-bit limit, so null is returned without calling CoTaskMemAlloc.
	/// </summary>
	internal static unsafe void* SafeCoTaskMemAlloc(uint nCount, uint nSize)
	{
		ulong total = (ulong)nCount * (ulong)nSize;
		uint dwBytes;
		if (total <= 4294967295ul)
		{
			dwBytes = ((uint)(total));
		}
		else
		{
			return null;
		}

		return CoTaskMemAlloc(dwBytes);
	}

	/// <summary>
	/// Sizes below 100 are replaced by 1000, so 50 becomes 1000 while 100 stays 100. The layout is
	/// position at offset 0, capacity at offset 4 and buffer pointer at offset 8. A successful
	/// allocation starts with a NUL so the buffer reads as an empty string. On failure the pointer
	/// field holds 0.
	/// </summary>
	internal static unsafe ATL.CRegParser.CParseBuffer* InitParseBuffer(ATL.CRegParser.CParseBuffer* e, int nInitial)
	{
		nInitial = nInitial >= 100 ? nInitial : 1000;
		*(int*)e = 0;
		*(int*)((nint)e + 4) = nInitial;
		void* zeroMemoryPtr = SafeCoTaskMemAlloc((uint)nInitial, 1u);
		*(int*)((nint)e + 8) = (int)zeroMemoryPtr;
		if (zeroMemoryPtr != null)
		{
			*(sbyte*)zeroMemoryPtr = 0;
		}

		return e;
	}

	/// <summary>
	/// CoTaskMemFree ignores a null pointer, so this is harmless after a failed InitParseBuffer.
	/// </summary>
	internal static unsafe void FreeParseBuffer(ATL.CRegParser.CParseBuffer* e)
	{
		CoTaskMemFree((void*)(*(int*)((nint)e + 8)));
	}
}
