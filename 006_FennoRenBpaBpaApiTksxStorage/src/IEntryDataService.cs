/*
 * Defines creating a not-found COM exception and copying an entry's user data, length and bytes
 * into native output parameters.
 */
using System;
using System.Runtime.InteropServices;

namespace FennoRen.Bpa.BpaApi.TksxStorage
{
    interface IEntryDataService
    {

        COMException NewNotFoundException();

        void ToOutputData(ITksxEntry entry, out uint lpdwUserData, out uint lpcbData, IntPtr lppbData);
    }
}
