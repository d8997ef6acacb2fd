/*
 * COM interface with one Show call taking a window handle, text, caption and type flags, returning
 * an int.
 */
namespace BPAClientServices.Interfaces.CompatibilityLayer
{
	using System;
	using System.Runtime.InteropServices;

	[ComImport]
	[Guid("AEAEAA9F-215B-402D-8BEB-09E4CCA9BF62")]
	[InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
	public interface IConfigMessageBox_Client
	{
		int Show(uint hWhd, string strText, string strCaption, uint dwType);
	}
}
