/*
 * COM interface that reports a count of method providers and returns one object selector provider
 * per index.
 */
namespace BPAClientServices.Interfaces.CompatibilityLayer
{
	using System;
	using System.Runtime.InteropServices;

	[ComImport]
	[Guid("4104A105-3875-4308-B24B-60378E54580A")]
	[InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
	public interface INodeMethodsSupport_Client
	{
		void GetMethodCount(out uint lpdwCount);
		void GetMethodProvider(uint dwIndex, out IObjectSelectorProvider_Client ppProvider);
	}
}
