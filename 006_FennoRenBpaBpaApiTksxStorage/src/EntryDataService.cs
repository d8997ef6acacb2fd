/*
 * Builds the not-found COM exception shared by the store and its cursors. It also copies an
 * entry's user data, byte length and bytes into COM-style out-parameters, placing the bytes in
 * memory from the COM task allocator.
 */
using System;
using System.Runtime.InteropServices;
using FennoRen.Bpa.BpaApi.Interfaces;

namespace FennoRen.Bpa.BpaApi.TksxStorage
{
	internal class EntryDataService: IEntryDataService
    {
		const int SM_E_NOTFOUND = -2147220987;

		public COMException NewNotFoundException()
		{
			return new COMException("Entry not found(from TksxStoreMain)", SM_E_NOTFOUND);
		}

        public void ToOutputData(ITksxEntry entry,
			out uint lpdwUserData, out uint lpcbData, IntPtr lppbData)
		{
			var data = entry.Data;

			lpdwUserData = entry.UserData;
			lpcbData = (uint)data.Length;

			// Memory from AllocCoTaskMem is released with Marshal.FreeCoTaskMem or CoTaskMemFree
			// by whoever receives the pointer.
			IntPtr entryDataPtr = Marshal.AllocCoTaskMem(data.Length);
			Marshal.Copy(data, 0, entryDataPtr, data.Length);

			// Returning as pointer to data
			unsafe
			{
				var resultLppPbData = (IntPtr *) lppbData.ToPointer();
				// lppbData is the address of the caller's pointer variable; when that address is
				// null, nothing is written back.
				if(((IntPtr *)0) != resultLppPbData) 
                {
                    *resultLppPbData = entryDataPtr;
                }					
			}
		}
	}
}
