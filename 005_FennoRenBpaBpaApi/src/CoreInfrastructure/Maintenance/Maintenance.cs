/*
 * Reads the list of maintenance step names through the client connector and starts the database
 * task migration system task. Each call asks the injected factory for a connector, so the two
 * operations share no connector state in this class.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Security;

namespace FennoRen.Bpa.BpaApi.CoreInfrastructure.Maintenance
{
	class Maintenance : IMaintenance
	{
		private readonly Func<IClientConnectorDomain>	_getClientConnector;
		public	         IServerStatus					ServerStatus { get; }

		public Maintenance(Func<IClientConnectorDomain> getClientConnector, IServerStatus serverStatus)
		{
			_getClientConnector = getClientConnector;
			ServerStatus = serverStatus;
		}

		public List<string> MaintenanceSteps
		{
			get
			{
				var result = new List<string>();
				// The call fills len with the buffer size in bytes and outPData with a pointer to
				// packed MAINTSTEP_DOMAIN records, which this code must free.
				_getClientConnector().DoSysTaskEx(8u, out var len, out var outPData);
				try
				{
					var pos = outPData;
					// The record count is len divided by the record size, truncated: len 100 with
					// a 40-byte record reads 2 records and ignores the last 20 bytes. A len of 0
					// gives an empty list.
					for (var i = 0; i < (long) len / Marshal.SizeOf(typeof(MAINTSTEP_DOMAIN)); i++)
					{
						var maintStep = Marshal.PtrToStructure<MAINTSTEP_DOMAIN>(pos);
						pos += Marshal.SizeOf(typeof(MAINTSTEP_DOMAIN));
						result.Add(maintStep.szMaintStep);
					}
				}
				finally
				{
					// The buffer is freed in finally, so it is released even when marshalling a
					// record throws.
					Marshal.FreeCoTaskMem(outPData);
				}
				return result;

			}
		}
		public void DoMaintenance()
		{
			var par = new _SYSTASKPARAMS_DOMAIN();
			_getClientConnector().DoSysTask(SysTask.DoSysMigrateTasksDatabase, ref par);
		}
	}
}
