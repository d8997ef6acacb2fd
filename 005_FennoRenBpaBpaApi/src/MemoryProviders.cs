/*
 * Maps the GUIDs of memory providers to the tool provider GUIDs used for database queries, taken
 * from the injected well-known step types.
 */
using System;
using System.Collections.Generic;

namespace FennoRen.Bpa.BpaApi
{
    public class MemoryProviders : IMemoryProviders
    {
        private readonly HashSet<Guid> _allProviderGuids;
        private readonly Dictionary<Guid, Guid> _memoryProvidersToToolProviders;

        public MemoryProviders(IWellKnownStepTypesGuids wellKnownStepTypesGuids)
        {
            var odbcMDB = new Guid("{DD0C8229-8DB3-4183-8709-F8EB090984ED}");
            var oledbMdb = new Guid("{357B787D-9FFA-4B90-9CF8-D9CC2711BBB2}");
            var oledbXlsx = new Guid("{91B2B51F-F105-455D-B320-41B590472B25}");
            var oledbExcel = new Guid("{3f38381a-b73c-4213-85fe-5d4b841a055f}");

            _allProviderGuids = new HashSet<Guid>(new Guid[] { odbcMDB, oledbMdb, oledbXlsx });

            // Both OLEDB memory providers map to DatabaseQueryOLEDB, so the mapping cannot be
            // reversed to a single memory provider.
            _memoryProvidersToToolProviders = new Dictionary<Guid, Guid>()
            {
                 { odbcMDB, wellKnownStepTypesGuids.DatabaseQueryODBC },
                 { oledbMdb, wellKnownStepTypesGuids.DatabaseQueryOLEDB },
                 { oledbXlsx, wellKnownStepTypesGuids.DatabaseQueryOLEDB },
            };
        }

        /// <summary>
        /// Membership is decided by this dictionary's keys alone.
        /// </summary>
        public bool IsConntableMemoryProvider(Guid guid)
        {
            return _memoryProvidersToToolProviders.ContainsKey(guid);
        }

        public Guid ToConnectionProviderGuid(Guid memoryGuid)
        {
            // Throws KeyNotFoundException for a GUID that is not mapped.
            // TryGetToConnectionProviderGuid gives a checked lookup instead.
            return _memoryProvidersToToolProviders[memoryGuid];
        }

        public bool TryGetToConnectionProviderGuid(Guid memoryGuid, out Guid toolGuid)
        {
            if (IsConntableMemoryProvider(memoryGuid))
            {
                toolGuid = _memoryProvidersToToolProviders[memoryGuid];
                return true;
            }

            // A miss sets the output to Guid.Empty and returns false.
            toolGuid = Guid.Empty;
            return false;
        }
    }
}
