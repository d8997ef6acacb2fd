/*
 * Extends the entry file with events raised before and after physical file access and on flush.
 */
using FennoRen.Bpa.BpaApi.TksxStorage;
using System;

namespace FennoRen.Bpa.BpaApi.TksxStorage
{
    interface ITksxFileRoot : ITksxFile
    {
        event Action OnBeforePhysicalFileTouching;

        event Action OnAfterPhysicalFileTouching;

        event Action OnFlush;
    }
}
