/*
 * Declares a factory delegate that builds an inner file store from a function yielding the raw
 * file.
 */
using System;

namespace FennoRen.Bpa.BpaApi.TksxStorage
{
    internal delegate IInnerFileStore InnerFileStoragePersistanceFactory(
        Func<IRawTksxFile> getRawTksxFile);
}
