/*
 * COM interface returning a single CLSID through an out Guid parameter.
 */
namespace BPAClientServices.Interfaces.CompatibilityLayer
{
	using System;
	using System.Runtime.InteropServices;

	[ComImport]
	[Guid("09288E51-705B-429a-849B-A214EBD8F3E1")]
	[InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
	public interface IProxyAPDRoot
	{
		void GetProxyGlobalCLSID(out Guid pCLSID);
	}
}
