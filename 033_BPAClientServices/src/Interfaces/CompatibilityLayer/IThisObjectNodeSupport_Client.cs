/*
 * COM interface that fills a ref parameter with an object selector provider.
 */
namespace BPAClientServices.Interfaces.CompatibilityLayer
{
	using System;
	using System.Runtime.InteropServices;

	[ComImport]
	[Guid("828EE711-AD79-4300-A074-3F22D381F7F5")]
	[InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
	public interface IThisObjectNodeSupport_Client
	{
		void GetThisObjectProviderObj(ref IObjectSelectorProvider_Client ppObjSelProv);
	}
}
