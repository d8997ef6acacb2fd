/*
 * Derives the allowed logon kinds from the session's OEM information.
 */
using FennoRen.Bpa.BpaApi;

namespace BPAClientServices.Model
{
	public class PermittedLogonTypes : IPermittedLogonTypes
	{
		public bool HasWindows { get; }

		public bool HasProduct { get; }

		public PermittedLogonTypes(IBpaSession session)
		{
			var permittedLogonType = session.OemInformation.PermittedLogonTypes;
			// A value of 0 enables both kinds, 1 only Windows and 2 only product; any other value
			// enables neither.
			HasWindows = permittedLogonType == 0 || permittedLogonType == 1;
			HasProduct = permittedLogonType == 0 || permittedLogonType == 2;
		}
	}
}
