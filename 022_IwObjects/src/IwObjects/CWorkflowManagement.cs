/*
 * Keeps native session, connection and store handles in unmanaged slots that the constructor
 * allocates and zeroes, with both disposal paths ending in ReleaseNative. GetPermissions requires
 * m_bLoggedOn, and GetWorkflowJobs forwards to GetWorkflowJobsEx. Each WorkflowJob holds its
 * manager so that Update can push the job back through it.
 */
using System;
using System.Collections;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;
using ATL;
using Allador.Utils;

namespace IwObjects
{
	public unsafe partial class WorkflowManagement : IDisposable
	{
		protected bool					m_bLoggedOn;
		protected Trace					m_Tracer;

		protected SessionHandle*		m_spTCAPISession;
		protected ConnectionHandle*		m_spCliConn;
		protected StoreHandle*			m_spCfgStore;
		protected StoreHandle* 			m_spLogStore;
		protected StoreHandle* 			m_spRepStore;
		protected IWENTRYID*			m_eidUser;
		protected string				m_strUsername;
		protected ArrayList				m_aPermissions;

		public WorkflowManagement(Trace tracer)
		{
			// Each handle slot is sized as a long and zeroed right away, so a slot that is never
			// filled reads as 0 rather than leftover heap contents.
			m_spTCAPISession = (SessionHandle*) Marshal.AllocHGlobal(sizeof(long));
			*(long*) m_spTCAPISession = 0;
			m_spCliConn = (ConnectionHandle*) Marshal.AllocHGlobal(sizeof(long));
			*(long*) m_spCliConn = 0;
            m_spCfgStore = (StoreHandle*) Marshal.AllocHGlobal(sizeof(long));
			*(long*) m_spCfgStore = 0;
            m_spLogStore = (StoreHandle*) Marshal.AllocHGlobal(sizeof(long));
			*(long*) m_spLogStore = 0;
            m_spRepStore = (StoreHandle*) Marshal.AllocHGlobal(sizeof(long));
			*(long*) m_spRepStore = 0;

			m_Tracer = tracer;
			m_bLoggedOn = false;

			m_eidUser = (IWENTRYID*) Marshal.AllocHGlobal(sizeof(IWENTRYID));
			m_aPermissions = new ArrayList();
		}

		~WorkflowManagement()
		{
			Dispose(false);
		}

		[HandleProcessCorruptedStateExceptions]
		protected virtual void Dispose ([MarshalAs(UnmanagedType.U1)] bool disposing)
		{
			// Both branches reach ReleaseNative; the managed path only adds the DisposeManaged
			// step around it.
			if (disposing)
			{
				this.DisposeManaged();
			}
			else
			{
				this.ReleaseNative();
			}
		}

		private void DisposeManaged()
		{
			this.ReleaseNative();
		}

		public ICollection GetPermissions()
		{
			// Permissions are only exposed after logon, and the returned collection is the field
			// itself, not a copy.
			if (! m_bLoggedOn)
			{
				m_Tracer.WriteLog(LogLevel.Error, "User not logged in");
				throw new Exception();
			}

			return m_aPermissions;
		}

		public ICollection GetWorkflowJobs(uint nPos, uint nRange, ref uint nTotal)
		{
			m_Tracer.WriteLog(LogLevel.Debug, "GetWorkflowJobs(unsigned int nPos, usingned int nRange) called");
			// Passes null for the two trailing arguments; nTotal is filled by GetWorkflowJobsEx
			// through the shared ref.
			return GetWorkflowJobsEx(nPos, nRange, ref nTotal, null, null);
		}

		public void Dispose()
		{
			Dispose(true);
			// Suppressing finalization stops the finalizer from running Dispose(false) again after
			// an explicit Dispose.
			GC.SuppressFinalize(this);
		}

	}

    public class WorkflowJob
	{
		public uint			JobID;
		public string		JobEntryID;
		public string		Name;
		public string		StepID;
		public string		URL;
		public ValueType	Created;
		public ValueType	Modified;
		public string		Stage; 
		public string		Owner;
		public string[]		Parameters;
		public string[]		FieldNames;
		public string[]		FieldValues;
		public ValueType	Expired;
		public WorkflowQueuedAction QueuedAction;

		protected WorkflowManagement m_WorkflowManager;

		public WorkflowJob(WorkflowManagement manager, Trace tracer)
		{
			m_WorkflowManager = manager;
		}

		public void Update()
		{
		    m_WorkflowManager.UpdateWorkflowJob(this);
		}

	}
}
