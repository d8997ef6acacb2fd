/*
 * Declares a fixed 24-byte sequential struct with one declared int field.
 */
using System.Runtime.InteropServices;

[StructLayout(LayoutKind.Sequential, Size = 24)]
public struct IWENTRYID
{
	private int m_Data;
}
