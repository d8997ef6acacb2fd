/*
 * Delegate signature that assembles an IExportItem from id, name, numeric ids and type.
 */
using System;

namespace FennoRen.Bpa.BpaApi
{
    internal delegate IExportItem ExportItemFromPartsFactory(IEntryId itemId, String name, UInt32 id, UInt32 parentId, ExportItemType type);
}
