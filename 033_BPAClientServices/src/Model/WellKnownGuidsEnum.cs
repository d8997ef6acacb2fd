/*
 * Names seven GUIDs, each kept as a braced string in the member's Description attribute. The
 * members themselves are plain values 0 to 6, so code that needs the Guid must read the attribute
 * and parse it.
 */
using System.ComponentModel;

namespace BPAClientServices.Model
{
    public enum WellKnownGuidsEnum
    {
        [Description("{7D305225-8425-47CC-8F24-0A6956BB78F5}")]
        OleDbMemoryProvider,
        [Description("{6441D52B-AA26-5689-A21F-A5ED9B62FAA0}")]
        CallStoredProcedure,
        [Description("{6365DBD3-6F14-4684-AADC-4DCE05D4C60A}")]
        CallStoredProcedureOleDbMemoryProvider,
        [Description("{8F50A91F-6967-4FD5-80D6-F15771ED8D4E}")]
        OdbcMemoryProvider,
        [Description("{6DF5F137-BABE-4A69-A731-5D15EC708A88}")]
        OdbcRepository,
        [Description("{3E5DD386-13DE-4AF4-ABBD-5A57BEBF548A}")]
        InternalMemory,
        [Description("{D7541C32-327E-4CB1-BCF4-05446D771B1F}")]
        OracleTrigger
    }
}
