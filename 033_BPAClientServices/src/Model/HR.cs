/*
 * Holds named HRESULT failure codes as int constants.
 */
namespace BPAClientServices.Model
{
	/// <summary>
	/// HRESULT values returned by the COM layer.
	/// </summary>
	internal static class HR
	{
		/// <summary>
		/// unchecked turns each high-bit hex value into a negative int, e.g. 0x80040205 into
		/// -2147220987, the form .NET HResult values take.
		/// </summary>
		public const int SM_E_NOTFOUND = unchecked((int)0x80040205);
		public const int APC_E_USERCANCEL = unchecked((int)0x800403A0);
		public const int APC_E_AUTOCANCEL = unchecked((int)0x800403A1);
		public const int APC_E_FAILCREATEWND = unchecked((int)0x800403A2);
		public const int COR_E_APPLICATION = unchecked((int)0x80131600);
		public const int SM_E_ENTRYLOCKED = unchecked((int)0x80040209);
	}
}
