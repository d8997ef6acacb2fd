/*
 * A marker interface for a folder collection that adds nothing to IFolderFolders.
 */
using System.Collections.Generic;
using System.Linq;

namespace FennoRen.Bpa.BpaApi
{
    internal interface IFolderMixedFolders : global::FennoRen.Bpa.BpaApi.IFolderFolders
    {
    }
}
