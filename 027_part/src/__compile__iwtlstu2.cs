/*
 * Wraps a tool configuration object, exposes its optional capabilities, and holds native buffers
 * for stored step data. CToolConfigMgr.Init casts one tool config object to each optional
 * interface, and the *Supported properties report which casts succeeded. InternalInit runs a
 * hidden form on its own STA message-loop thread, and calls are marshalled to that thread through
 * static wrappers that take the manager as an object. CEntryData serializes field values with
 * BinaryFormatter into chunks of a native data buffer and keeps counted connection lists. The
 * three disposable classes release native memory when disposed.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using System.Text.RegularExpressions;
using System.Threading;
using System.Windows.Forms;
using RALVANO;
using RALVANO.StrongTypes;

/// <summary>
/// Most members forward to the interface fields filled by Init, so Init must run first. A
/// forwarding member whose capability is absent throws NullReferenceException, which callers avoid
/// by checking the matching *Supported property.
/// </summary>
internal class CToolConfigMgr : RALVANO.StrongTypes.IToolConfig, RALVANO.StrongTypes.IRecordsetInformation, RALVANO.StrongTypes.IDocumentInformation, RALVANO.StrongTypes.IDocumentInstanceInformation, RALVANO.StrongTypes.IRecordsetInformationAccessor, RALVANO.StrongTypes.ISharedDataInitialise, RALVANO.StrongTypes.IBPAToolConfig, RALVANO.StrongTypes.ICustomObjectInformation, RALVANO.StrongTypes.ICustomObjectInformationMulti, System.IDisposable
{
	/// <summary>
	/// Null until InternalInit creates it; DisposeManaged closes its form and sets it back to null.
	/// </summary>
	protected System.Windows.Forms.ApplicationContext m_appContext;
	protected RALVANO.StrongTypes.IToolConfig m_toolConfig;
	protected RALVANO.StrongTypes.IRecordsetInformation m_recordsetInfo;
	protected RALVANO.StrongTypes.IDocumentInformation m_documentInfo;
	protected RALVANO.StrongTypes.IDocumentInstanceInformation m_documentInstanceInfo;
	protected RALVANO.StrongTypes.ICustomObjectInformation m_customObjectInfo;
	protected RALVANO.StrongTypes.ICustomObjectInformationMulti m_customObjectInfoMulti;
	protected RALVANO.StrongTypes.ISharedDataInitialise m_sharedInit;
	protected RALVANO.StrongTypes.IBPAToolConfig m_bpaToolConfig;
	protected System.Threading.Thread m_thread;
	protected System.Threading.AutoResetEvent m_threadStarted;
	protected RALVANO.StrongTypes.ISharedDatabaseConnections m_sharedDatabaseConnections;
	protected RALVANO.StrongTypes.IRecordsetInformationAccessor m_recordsetInfoAccessor;
	/// <summary>
	/// Set to 1 by InternalInit, so later calls skip thread creation and hiding the form.
	/// </summary>
	protected int m_bInitialised;
	protected RALVANO.StrongTypes.IDocumentPrintFormatterConfig m_documentPrinterConfig;

	/// <summary>
	/// Init is still needed before any forwarding member is used.
	/// </summary>
	public CToolConfigMgr ()
	{
		m_appContext = null;
		m_bInitialised = 0;
	}

	/// <summary>
	/// Closes the hidden form and then releases the wrapped tool config if it is disposable.
	/// </summary>
	private void DisposeManaged ()
	{
		if(this.m_appContext != null)
		{
			// Invoke runs CloseForm on the form's own thread, because a WinForms form must be
			// closed from the thread that created it.
			this.m_appContext.MainForm.Invoke(new System.Action<object>(CloseForm), new object[] { this });
			this.m_appContext.Dispose();
			this.m_appContext = null;
		}

		if(this.m_toolConfig != null)
		{
			System.IDisposable disposable = this.m_toolConfig as System.IDisposable;
			if(disposable != null)
			{
				disposable.Dispose();
			}

			this.m_toolConfig = null;
		}
	}

	/// <summary>
	/// Each `as` cast yields null for an interface the tool does not implement. Always returns 0.
	/// </summary>
	public int Init (RALVANO.StrongTypes.IToolConfig toolConfig)
	{
		this.m_toolConfig = toolConfig;
		this.m_recordsetInfo = toolConfig as RALVANO.StrongTypes.IRecordsetInformation;
		this.m_documentInfo = toolConfig as RALVANO.StrongTypes.IDocumentInformation;
		this.m_customObjectInfo = toolConfig as RALVANO.StrongTypes.ICustomObjectInformation;
		this.m_customObjectInfoMulti = toolConfig as RALVANO.StrongTypes.ICustomObjectInformationMulti;
		this.m_documentPrinterConfig = toolConfig as RALVANO.StrongTypes.IDocumentPrintFormatterConfig;
		this.m_documentInstanceInfo = toolConfig as RALVANO.StrongTypes.IDocumentInstanceInformation;
		this.m_sharedDatabaseConnections = toolConfig as RALVANO.StrongTypes.ISharedDatabaseConnections;
		this.m_recordsetInfoAccessor = toolConfig as RALVANO.StrongTypes.IRecordsetInformationAccessor;
		this.m_sharedInit = toolConfig as RALVANO.StrongTypes.ISharedDataInitialise;
		this.m_bpaToolConfig = toolConfig as RALVANO.StrongTypes.IBPAToolConfig;
		return 0;
	}

	/// <summary>
	/// These members forward straight to the cast interfaces with no null check.
	/// </summary>
	public virtual System.Collections.Generic.IList<RALVANO.StrongTypes.ColumnDescriptor> ColumnSchema
	{
		get { return this.m_recordsetInfo.ColumnSchema; }
	}

	public virtual string Format
	{
		get { return this.m_documentInfo.Format; }
	}

	public virtual string ContentType
	{
		get { return this.m_documentInfo.ContentType; }
	}

	public virtual string TypeName
	{
		get { return this.m_customObjectInfo.TypeName; }
	}

	public virtual System.Guid TypeId
	{
		get { return this.m_customObjectInfo.TypeId; }
	}

	public virtual object GetConfigField (string fieldName)
	{
		return this.m_customObjectInfo.GetConfigField(fieldName);
	}

	/// <summary>
	/// True only when the tool config implements the interface.
	/// </summary>
	public bool CustomObjectInformationSupported
	{
		get { return this.m_customObjectInfo != null; }
	}

	public bool CustomObjectInformationMultiSupported
	{
		get { return this.m_customObjectInfoMulti != null; }
	}

	public virtual object GetCustomObjectConfigField (string objectName, string fieldName)
	{
		return this.m_customObjectInfoMulti.GetCustomObjectConfigField(objectName, fieldName);
	}

	public virtual RALVANO.StrongTypes.CustomObjectInformation GetCustomObjectInformation (string objectName)
	{
		return this.m_customObjectInfoMulti.GetCustomObjectInformation(objectName);
	}

	public virtual void GetCustomObjectPropertiesList (string objectName, RALVANO.StrongTypes.IExposedPropertiesList propertiesList)
	{
		this.m_customObjectInfoMulti.GetCustomObjectPropertiesList(objectName, propertiesList);
	}

	public bool DocumentInstanceInfoSupported
	{
		get { return this.m_documentInstanceInfo != null; }
	}

	public bool DocumentInfoSupported
	{
		get { return this.m_documentInfo != null; }
	}

	/// <summary>
	/// The static wrappers cast managerObject to CToolConfigMgr and forward one call. A different
	/// type throws InvalidCastException, and a missing capability throws NullReferenceException.
	/// </summary>
	public static string _GetContentType (object managerObject, int instanceId)
	{
		return ((CToolConfigMgr)managerObject).m_documentInstanceInfo.GetContentType(instanceId);
	}

	public static string _GetTypeName (object managerObject, int instanceId)
	{
		return ((CToolConfigMgr)managerObject).m_documentInstanceInfo.GetTypeName(instanceId);
	}

	public static string _GetExtension (object managerObject, int instanceId)
	{
		return ((CToolConfigMgr)managerObject).m_documentInstanceInfo.GetExtension(instanceId);
	}

	public bool SharedDatabaseConnectionsSupported
	{
		get { return this.m_sharedDatabaseConnections != null; }
	}

	public virtual void SetConnectionsManager (RALVANO.StrongTypes.IDatabaseConnectionsManager connectionManager)
	{
		this.m_sharedDatabaseConnections.SetConnectionsManager(connectionManager);
	}

	public bool RecordsetInfoAccessorSupported
	{
		get { return this.m_recordsetInfoAccessor != null; }
	}

	public bool SharedDataSupported
	{
		get { return this.m_sharedInit != null; }
	}

	public bool BPAToolConfigSupported
	{
		get { return this.m_bpaToolConfig != null; }
	}

	/// <summary>
	/// True when the current thread's "ToolStubDirectCallRequired" data slot holds any non-null
	/// value, in which case InternalInit does nothing.
	/// </summary>
	protected bool IsDirectCallThread ()
	{
		return Thread.GetData(Thread.GetNamedDataSlot("ToolStubDirectCallRequired")) != null;
	}

	/// <summary>
	/// Runs on the new thread. It signals the waiting caller first, then blocks in Application.Run
	/// until the hidden form closes.
	/// </summary>
	protected static void ThreadFn (object managerObject)
	{
		CToolConfigMgr manager = (CToolConfigMgr)managerObject;
		// Must come before Application.Run, because Run does not return while the loop is alive
		// and the caller is waiting on this event.
		manager.m_threadStarted.Set();
		Application.Run(manager.m_appContext);
	}

	protected static void HideForm (object managerObject)
	{
		((CToolConfigMgr)managerObject).m_appContext.MainForm.Visible = false;
	}

	protected static void CloseForm (object managerObject)
	{
		((CToolConfigMgr)managerObject).m_appContext.MainForm.Close();
	}

	/// <summary>
	/// Takes the same object parameter as HideForm so it can be used as an Action-style target for
	/// Invoke.
	/// </summary>
	protected static void _SetSharedData (object managerObject, RALVANO.StrongTypes.ISharedData shared)
	{
		((CToolConfigMgr)managerObject).m_sharedInit.SetSharedData(shared);
	}

	protected static void _SetStoreEntries (object managerObject, RALVANO.StrongTypes.IStoreEntry stepEntry, RALVANO.StrongTypes.IStoreEntry globalSettings)
	{
		((CToolConfigMgr)managerObject).m_toolConfig.SetStoreEntries(stepEntry, globalSettings);
	}

	protected static void _GetIcon (object managerObject, RALVANO.StrongTypes.IconType iconType, ref System.Drawing.Icon toolIcon)
	{
		((CToolConfigMgr)managerObject).m_toolConfig.GetIcon(iconType, ref toolIcon);
	}

	protected static string _GetBPAVectorIcon (object managerObject, RALVANO.StrongTypes.IconType iconType)
	{
		return ((CToolConfigMgr)managerObject).m_bpaToolConfig.GetBPAVectorIcon(iconType);
	}

	protected static void _GetOutputs (object managerObject, RALVANO.StrongTypes.IExposedObjectsList objectsList, RALVANO.StrongTypes.IExposedPropertiesList propertiesList)
	{
		((CToolConfigMgr)managerObject).m_toolConfig.GetOutputs(objectsList, propertiesList);
	}

	protected static void _InitMemory (object managerObject, RALVANO.StrongTypes.IToolMemoryConfig toolMemoryConfig)
	{
		((CToolConfigMgr)managerObject).m_toolConfig.InitMemory(toolMemoryConfig);
	}

	protected static void _ShowStepEditor (object managerObject, System.Windows.Forms.IWin32Window parentWindowHandle, bool newStep, RALVANO.StrongTypes.IToolUtilities toolUtilities, RALVANO.StrongTypes.IMappableObjects mappableObjects, RALVANO.StrongTypes.IToolMemoryConfig toolMemoryConfig, ref System.IntPtr newWindowHandle)
	{
		((CToolConfigMgr)managerObject).m_toolConfig.ShowStepEditor(parentWindowHandle, newStep, toolUtilities, mappableObjects, toolMemoryConfig, ref newWindowHandle);
	}

	protected static void _GetSelectedSources (object managerObject, RALVANO.StrongTypes.IObjectMap selectedSources)
	{
		((CToolConfigMgr)managerObject).m_toolConfig.GetSelectedSources(selectedSources);
	}

	protected static void _NotifyEntrySaved (object managerObject, RALVANO.StrongTypes.IStoreEntry stepEntry)
	{
		((CToolConfigMgr)managerObject).m_toolConfig.NotifyEntrySaved(stepEntry);
	}

	protected static void _GetToolPrinterSupport (object managerObject, RALVANO.StrongTypes.PrinterSupportDetails printerSupport)
	{
		((CToolConfigMgr)managerObject).m_documentPrinterConfig.GetPrinterSupport(printerSupport);
	}

	protected static RALVANO.StrongTypes.IRecordsetInformation _GetRecordsetInformation (object managerObject)
	{
		return ((CToolConfigMgr)managerObject).m_recordsetInfoAccessor.GetRecordsetInformation();
	}

	/// <summary>
	/// Polls every 50 ms until the open-form count exceeds the count taken before the thread
	/// started. It never returns if no new form opens.
	/// </summary>
	protected void WaitForMessageLoop (int prevFormsCount)
	{
		while(System.Windows.Forms.Application.OpenForms.Count <= prevFormsCount)
		{
			Thread.Sleep(50);
		}
	}

	/// <summary>
	/// Idempotent setup of the hidden UI thread. It returns 0 on every path.
	/// </summary>
	protected int InternalInit ()
	{
		if(this.IsDirectCallThread())
		{
			return 0;
		}

		if(this.m_bInitialised != 0)
		{
			return 0;
		}

		if(this.m_appContext == null)
		{
			// Captured before the thread starts so WaitForMessageLoop can detect the hidden form's
			// arrival.
			int formsCount = Application.OpenForms.Count;
			this.m_appContext = new System.Windows.Forms.ApplicationContext(new RALVANO.HiddenForm());
			this.m_threadStarted = new System.Threading.AutoResetEvent(false);
			this.m_thread = new System.Threading.Thread(new System.Threading.ParameterizedThreadStart(ThreadFn));
			// As a background thread it does not keep the process alive on exit.
			this.m_thread.IsBackground = true;
			this.m_thread.Name = "WinForms Thread";
			// WinForms needs a single-threaded apartment, and this must be set before Start.
			this.m_thread.SetApartmentState(ApartmentState.STA);
			this.m_thread.Start(this);
			// Waiting on the event only proves ThreadFn ran. WaitForMessageLoop then waits until
			// the form is open, so the Invoke below has a handle to target.
			this.m_threadStarted.WaitOne();
			this.WaitForMessageLoop(formsCount);
		}

		// Hiding also runs on the UI thread through Invoke.
		this.m_appContext.MainForm.Invoke(new System.Action<object>(HideForm), new object[] { this });
		this.m_bInitialised = 1;
		return 0;
	}

	/// <summary>
	/// With disposing false nothing is released.
	/// </summary>
	protected virtual void Dispose (bool disposing)
	{
		if(disposing)
		{
			this.DisposeManaged();
		}
	}

	/// <summary>
	/// The finalizer is suppressed because everything has already been released.
	/// </summary>
	public void Dispose ()
	{
		this.Dispose(true);
		System.GC.SuppressFinalize(this);
	}

}
internal partial class CObjectMap : RALVANO.StrongTypes.IObjectMap, System.IDisposable
{
	/// <summary>
	/// Native pointers whose contents are handled only through Module1 calls.
	/// </summary>
	protected unsafe std.di* m_pParamMapList;
	protected unsafe IAPConfigCallback* m_pConfigCallback;
	protected readonly System.Collections.Generic.List<object> _objectList;

	/// <summary>
	/// Disposes each disposable item, empties the list, then calls din.
	/// </summary>
	private void DisposeManaged ()
	{
		foreach(object item in this._objectList)
		{
			System.IDisposable disposable = item as System.IDisposable;
			if(disposable != null)
			{
				disposable.Dispose();
			}
		}

		this._objectList.Clear();
		this.din();
	}

	/// <summary>
	/// Passes the native list to Module1.bul.
	/// </summary>
	public virtual unsafe void Clear ()
	{
		Module1.bul(this.m_pParamMapList);
	}

	/// <summary>
	/// With disposing false, only din runs and the managed list is left untouched.
	/// </summary>
	[HandleProcessCorruptedStateExceptions]
	protected virtual void Dispose (bool disposing)
	{
		if(disposing)
		{
			this.DisposeManaged();
			return;
		}

		this.din();
	}

	public void Dispose ()
	{
		this.Dispose(true);
		System.GC.SuppressFinalize(this);
	}

}
[Serializable]
internal partial class CEntryData : RALVANO.StrongTypes.IEntryData, System.Runtime.Serialization.ISerializable, System.IDisposable
{
	/// <summary>
	/// Allocated by the constructor, or replaced by SetExtDataObj. DisposeUnmanaged frees it only
	/// when m_bExternallyManaged is 0.
	/// </summary>
	protected unsafe CData* m_pData;
	protected unsafe MAPENTRY* m_prgMapData;
	protected uint m_cMapDataEntries;
	protected uint m_dwNextChunkID;
	/// <summary>
	/// Nonzero after SetExtDataObj, so disposal leaves m_pData to its external owner.
	/// </summary>
	protected int m_bExternallyManaged;
	protected string m_toolPath;
	protected RALVANO.StrongTypes.IMappableObjects _mappableObjects;
	protected unsafe IWENTRYID* m_peidStep;
	protected unsafe IAPConfigCallback* m_pConfigCallback;
	protected readonly System.Collections.Generic.List<object> _objectList;

	/// <summary>
	/// Starts with an empty, self-owned buffer and no map entries. m_toolPath is later given to
	/// TCBinder when fields are read.
	/// </summary>
	public unsafe CEntryData (string toolPath)
	{
		this._objectList = new System.Collections.Generic.List<object>();
		// 12 bytes, the same size later passed to delete in DisposeUnmanaged. If this returns
		// null, m_pData stays null.
		CData* data = (CData*)Module1.@new(12u);
		if(data != null)
		{
			data->m_pData = null;
			data->m_cbData = 0;
			data->m_bOwnsData = 1;
		}

		this.m_pData = data;
		this.m_prgMapData = null;
		this.m_cMapDataEntries = 0;
		this.m_dwNextChunkID = 0;
		this.m_pConfigCallback = null;
		this.m_bExternallyManaged = 0;
		this.m_peidStep = null;
		this.m_toolPath = toolPath;
	}

	/// <summary>
	/// Disposes the disposable items, clears the list, then frees the native memory.
	/// </summary>
	private void DisposeManaged ()
	{
		foreach(object item in this._objectList)
		{
			System.IDisposable disposable = item as System.IDisposable;
			if(disposable != null)
			{
				disposable.Dispose();
			}
		}

		this._objectList.Clear();
		this.DisposeUnmanaged();
	}

	/// <summary>
	/// Safe to call repeatedly, because each pointer is set to null after it is freed.
	/// </summary>
	private unsafe void DisposeUnmanaged ()
	{
		// An external CData is left alone, so its owner keeps responsibility for it.
		if(this.m_bExternallyManaged == 0)
		{
			CData* data = this.m_pData;
			if(data != null)
			{
				if(data->m_bOwnsData != 0 && data->m_pData != null)
				{
					Module1.CoTaskMemFree((void*)data->m_pData);
				}

				Module1.delete((void*)data, 12u);
				this.m_pData = null;
			}
		}

		// The map array and step id are freed whether or not the data is externally managed.
		if(this.m_prgMapData != null)
		{
			Module1.CoTaskMemFree((void*)this.m_prgMapData);
			this.m_prgMapData = null;
		}

		if(this.m_peidStep != null)
		{
			Module1.delete((void*)this.m_peidStep, 24u);
			this.m_peidStep = null;
		}
	}

	public unsafe void SetConfigCallback (IAPConfigCallback* pConfigCallback)
	{
		this.m_pConfigCallback = pConfigCallback;
	}

	public void SetMappableObjects (RALVANO.StrongTypes.IMappableObjects mappableObjects)
	{
		this._mappableObjects = mappableObjects;
	}

	/// <summary>
	/// Frees the previous buffer if owned, then adopts pData and cbData. The ownership flag is
	/// kept, so when it is set, pData must come from CoTaskMemAlloc, because CoTaskMemFree later
	/// releases it.
	/// </summary>
	public unsafe void SetData (uint cbData, byte* pData)
	{
		CData* data = this.m_pData;
		data->m_cbData = 0;
		// m_pData is dereferenced without a null check, so construction must have succeeded.
		if(data->m_bOwnsData != 0)
		{
			Module1.CoTaskMemFree((void*)data->m_pData);
		}
		data->m_pData = null;

		data = this.m_pData;
		if(data->m_bOwnsData != 0 && data->m_pData != null)
		{
			Module1.CoTaskMemFree((void*)data->m_pData);
		}

		// The pointer is stored, not copied.
		data->m_pData = pData;
		data->m_cbData = cbData;
	}

	/// <summary>
	/// Whatever m_pData held before is not freed here.
	/// </summary>
	public unsafe void SetExtDataObj (CData* dataObj)
	{
		this.m_pData = dataObj;
		this.m_bExternallyManaged = 1;
	}

	/// <summary>
	/// Serializes value into a memory stream and stores it under the chunk id derived from fieldID.
	/// A null value goes to Module1.bio with 0, the same call DeleteField makes.
	/// </summary>
	public virtual unsafe void SetField (int fieldID, object value)
	{
		IFormatter formatter = new BinaryFormatter();
		Stream stream = new MemoryStream();
		uint chunkId = this.fieldIDToChunkID(fieldID);
		// Null cannot be serialized this way, so it takes the same path as DeleteField.
		if(value != null)
		{
			formatter.Serialize(stream, value);
			this.StoreStreamInData((int)chunkId, stream);
			return;
		}

		Module1.bio(this.m_pData, chunkId, 0);
	}

	public virtual unsafe void SetField (string fieldName, object value)
	{
		IFormatter formatter = new BinaryFormatter();
		Stream stream = new MemoryStream();
		uint chunkId = this.fieldNameToChunkID(fieldName);
		if(value != null)
		{
			formatter.Serialize(stream, value);
			this.StoreStreamInData((int)chunkId, stream);
			return;
		}

		Module1.bio(this.m_pData, chunkId, 0);
	}

	/// <summary>
	/// Same as SetField, except the serialized stream is stored through StoreEncStreamInData with
	/// encKey.
	/// </summary>
	public virtual unsafe void SetEncryptedField (int fieldID, string encKey, object value)
	{
		IFormatter formatter = new BinaryFormatter();
		Stream stream = new MemoryStream();
		uint chunkId = this.fieldIDToChunkID(fieldID);
		if(value != null)
		{
			formatter.Serialize(stream, value);
			this.StoreEncStreamInData((int)chunkId, encKey, stream);
			return;
		}

		Module1.bio(this.m_pData, chunkId, 0);
	}

	public virtual unsafe void SetEncryptedField (string fieldName, string encKey, object value)
	{
		IFormatter formatter = new BinaryFormatter();
		Stream stream = new MemoryStream();
		uint chunkId = this.fieldNameToChunkID(fieldName);
		if(value != null)
		{
			formatter.Serialize(stream, value);
			this.StoreEncStreamInData((int)chunkId, encKey, stream);
			return;
		}

		Module1.bio(this.m_pData, chunkId, 0);
	}

	/// <summary>
	/// Reads the chunk into a stream and deserializes it. If nothing was written to the stream,
	/// Deserialize throws SerializationException.
	/// </summary>
	public virtual object GetField (int fieldID)
	{
		IFormatter formatter = new BinaryFormatter();
		Stream stream = new MemoryStream();
		uint chunkId = this.fieldIDToChunkID(fieldID);
		this.ReadStreamFromData((int)chunkId, stream);
		// Reading leaves the position at the end, so the stream is rewound before Deserialize.
		stream.Seek(0L, SeekOrigin.Begin);
		// Type resolution during deserialization goes through TCBinder, built with this entry's
		// tool path.
		formatter.Binder = new TCBinder(this.m_toolPath);
		return formatter.Deserialize(stream);
	}

	public virtual object GetField (string fieldName)
	{
		IFormatter formatter = new BinaryFormatter();
		Stream stream = new MemoryStream();
		uint chunkId = this.fieldNameToChunkID(fieldName);
		this.ReadStreamFromData((int)chunkId, stream);
		stream.Seek(0L, SeekOrigin.Begin);
		formatter.Binder = new TCBinder(this.m_toolPath);
		return formatter.Deserialize(stream);
	}

	public virtual object GetEncryptedField (int fieldID, string encKey)
	{
		IFormatter formatter = new BinaryFormatter();
		Stream stream = new MemoryStream();
		uint chunkId = this.fieldIDToChunkID(fieldID);
		this.ReadEncStreamFromData((int)chunkId, encKey, stream);
		stream.Seek(0L, SeekOrigin.Begin);
		formatter.Binder = new TCBinder(this.m_toolPath);
		return formatter.Deserialize(stream);
	}

	public virtual object GetEncryptedField (string fieldName, string encKey)
	{
		IFormatter formatter = new BinaryFormatter();
		Stream stream = new MemoryStream();
		uint chunkId = this.fieldNameToChunkID(fieldName);
		this.ReadEncStreamFromData((int)chunkId, encKey, stream);
		stream.Seek(0L, SeekOrigin.Begin);
		formatter.Binder = new TCBinder(this.m_toolPath);
		return formatter.Deserialize(stream);
	}

	/// <summary>
	/// Uses the same Module1.bio call, with 0, that SetField makes for null.
	/// </summary>
	public virtual unsafe void DeleteField (int fieldID)
	{
		uint chunkId = this.fieldIDToChunkID(fieldID);
		Module1.bio(this.m_pData, chunkId, 0);
	}

	public virtual unsafe void DeleteField (string fieldName)
	{
		uint chunkId = this.fieldNameToChunkID(fieldName);
		Module1.bio(this.m_pData, chunkId, 0);
	}

	/// <summary>
	/// Delegates to HashEntryData.
	/// </summary>
	public override int GetHashCode ()
	{
		return HashEntryData(this);
	}

	/// <summary>
	/// Returns a negative failure code for a null list or a failed allocation. Otherwise it returns
	/// the result of Module1.bjq, or of Module1.bii when bjq succeeded.
	/// </summary>
	protected unsafe int SaveNewConnections (uint chunkId, string connectionsList)
	{
		int result;
		if(connectionsList == null)
		{
			result = -2147467261;
		}
		else
		{
			// One extra byte for a terminator; for example "ab:1:" of length 5 gets 6 bytes.
			uint size = (uint)(connectionsList.Length + 1);
			sbyte* buffer = (sbyte*)Module1.CoTaskMemAlloc(size);
			if(buffer == null)
			{
				result = -2147024882;
			}
			else
			{
				// Only a non-negative result lets the buffer be passed on to Module1.bii.
				result = Module1.bjq(connectionsList, size, buffer);
				if(result >= 0)
				{
					result = Module1.bii(this.m_pData, chunkId, buffer, 1);
				}

				// The temporary buffer is freed on both the success and failure paths after
				// allocation.
				Module1.CoTaskMemFree((void*)buffer);
			}
		}

		return result;
	}

	/// <summary>
	/// Writes a fixed chunk id for ODBC or OLEDB into *lpdwChunkId. Any other type throws
	/// ArgumentException and leaves the target unchanged.
	/// </summary>
	protected unsafe void GetChunkId (ConnectionType connType, uint* lpdwChunkId)
	{
		switch(connType)
		{
			case ConnectionType.ODBC:
				*lpdwChunkId = 1129204036;
				break;
			case ConnectionType.OLEDB:
				*lpdwChunkId = 1397506894;
				break;
			default:
				throw new System.ArgumentException("Connection type must be ODBC or OLEDB.", "ConnectionInfo.Type");
		}
	}

	/// <summary>
	/// Any parse failure, such as null, non-digits or overflow, yields 0 instead of an exception.
	/// </summary>
	protected int ConvertCounter (string counter)
	{
		int result = 0;
		try
		{
			result = int.Parse(counter);
		}
		catch(Exception)
		{
		}

		return result;
	}

	/// <summary>
	/// Keeps entries of the form "Id:count:" in connectionsList. Inserting adds 1 to the count and
	/// removing subtracts 1, and an entry is removed when its count reaches 0.
	/// </summary>
	protected void UpdateConnectionList (ConnectionInfo connInfo, bool insert, ref string connectionsList)
	{
		int counter = 0;
		// The count group is optional, so a bare Id also matches. Matching is case-insensitive.
		string pattern = "(:(?<counter>\\d+):){0,1}";
		pattern = string.Format("{0}{1}", connInfo.Id, pattern);
		Regex regex = new Regex(pattern, RegexOptions.IgnoreCase);
		Match match = regex.Match(connectionsList);
		// Only the first match sets the count.
		if(match.Success)
		{
			string counterText = match.Result("${counter}");
			// A bare Id with no ":n:" suffix counts as 1.
			if(string.IsNullOrEmpty(counterText))
			{
				counter = 1;
			}
			else
			{
				counter = this.ConvertCounter(counterText);
			}
		}

		// Insert example: in "db1:2:x:1:", Id db1 matches "db1:2:", so the count becomes 3 and the
		// list becomes "db1:3:x:1:".
		if(insert)
		{
			counter = counter + 1;
			string entry = string.Format("{0}:{1}:", connInfo.Id, counter);
			// A count of 1 means there was no prior match, so the new entry "Id:1:" is put at the
			// front.
			if(counter == 1)
			{
				connectionsList = connectionsList.Insert(0, entry);
			}
			else
			{
				// Regex.Replace rewrites every match, not only the first.
				connectionsList = regex.Replace(connectionsList, entry);
			}
		}
		else
		{
			// Remove example: "db1:1:" gives a count of 0, so every match is deleted. "db1:3:"
			// becomes "db1:2:".
			counter = counter - 1;
			if(counter <= 0)
			{
				connectionsList = regex.Replace(connectionsList, "");
			}
			else
			{
				connectionsList = regex.Replace(connectionsList, string.Format("{0}:{1}:", connInfo.Id, counter));
			}
		}
	}

	/// <summary>
	/// Linear search of m_prgMapData for an entry whose leading zero-terminated name equals
	/// szFieldName byte for byte.
	/// </summary>
	protected unsafe uint FindMapEntry (sbyte* szFieldName)
	{
		for(uint index = 0u; index < this.m_cMapDataEntries; index++)
		{
			// Pointer arithmetic on MAPENTRY* steps by whole entries.
			byte* entry = (byte*)(this.m_prgMapData + index);
			byte* entryName = entry;
			byte* fieldName = (byte*)szFieldName;
			while(*entryName == *fieldName && *entryName != 0)
			{
				entryName++;
				fieldName++;
			}

			// Equal bytes here mean both strings ended together, so the names match exactly.
			if(*entryName == *fieldName)
			{
				// The value is read from offset 32 within the matched entry.
				return *(uint*)(entry + 32);
			}
		}

		// 0 is returned when no entry matches, including when there are no entries.
		return 0u;
	}

	/// <summary>
	/// With disposing false, only the native memory is released.
	/// </summary>
	[HandleProcessCorruptedStateExceptions]
	protected virtual void Dispose (bool disposing)
	{
		if(disposing)
		{
			this.DisposeManaged();
			return;
		}

		this.DisposeUnmanaged();
	}

	public void Dispose ()
	{
		this.Dispose(true);
		System.GC.SuppressFinalize(this);
	}

}
internal partial class CConnectionManager : RALVANO.StrongTypes.IDatabaseConnectionsManager, System.IDisposable
{
	/// <summary>
	/// Disposable items released by DisposeManaged before dir is called.
	/// </summary>
	private readonly System.Collections.Generic.List<object> _objectList;
	private unsafe void** m_phConnCtx;
	private unsafe IWENTRYID* m_peidCurrentUser;
	private unsafe IWENTRYID* m_peidODBCUsagcsRoot;
	private unsafe IWENTRYID* m_peidOLEDBUsagcsRoot;
	private unsafe IStoreMain* m_pStore;
	private unsafe ILookupSystem* m_pOLEDBLookup;
	private unsafe ILookupSystem* m_pODBCLookup;

	/// <summary>
	/// Disposes each disposable item, clears the list, then calls dir.
	/// </summary>
	private void DisposeManaged ()
	{
		foreach(object item in this._objectList)
		{
			System.IDisposable disposable = item as System.IDisposable;
			if(disposable != null)
			{
				disposable.Dispose();
			}
		}

		this._objectList.Clear();
		this.dir();
	}

	/// <summary>
	/// Builds a CoTaskMem array holding two BSTRs per criterion, column then value. The caller owns
	/// the array and the strings.
	/// </summary>
	private unsafe int ConvertListToCriteriaDescription (System.Collections.Generic.List<RALVANO.StrongTypes.CriteriaDescription> criterias, _CRITERIA_DESCRIPTION** pprCriteriaArray)
	{
		int result = 0;
		// A null output pointer returns a negative failure code without allocating.
		if(pprCriteriaArray == null)
		{
			result = -2147467261;
		}
		else if(criterias.Count > 0)
		{
			// Count << 3 gives 8 bytes per criterion; for example, 3 criteria take 24 bytes.
			_CRITERIA_DESCRIPTION* criteriaArray = (_CRITERIA_DESCRIPTION*)Module1.CoTaskMemAlloc((uint)(criterias.Count << 3));
			for(int index = 0; index < criterias.Count; index++)
			{
				void** entry = (void**)((byte*)criteriaArray + index * 8);
				// Each slot's first pointer holds the column BSTR and its second holds the value
				// BSTR.
				entry[0] = Marshal.StringToBSTR(criterias[index].CriteriaColumn).ToPointer();
				entry[1] = Marshal.StringToBSTR(criterias[index].Value).ToPointer();
			}

			*pprCriteriaArray = criteriaArray;
		}

		// Returns 0 for an empty list, and *pprCriteriaArray is then left unwritten.
		return result;
	}

	/// <summary>
	/// With disposing false, only dir runs.
	/// </summary>
	[HandleProcessCorruptedStateExceptions]
	protected virtual void Dispose (bool disposing)
	{
		if(disposing)
		{
			this.DisposeManaged();
			return;
		}

		this.dir();
	}

	public void Dispose ()
	{
		this.Dispose(true);
		System.GC.SuppressFinalize(this);
	}

}
