/*
 * COM interface to read out and write back a provider's duplicate data as a byte count and raw
 * pointer.
 */
namespace BPAClientServices.Interfaces.CompatibilityLayer
{
	using System;
	using System.Runtime.InteropServices;

	[ComImport]
	[Guid("42B9C8FA-0A51-4B61-BF5C-90FF2C5227F1")]
	[InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
	public interface IProviderDuplicate_Client
	{
		void GetDuplicateData(out uint lpcbData, IntPtr lppbData);
		void SetDuplicateData(uint cbData, IntPtr pData);
	}
}
