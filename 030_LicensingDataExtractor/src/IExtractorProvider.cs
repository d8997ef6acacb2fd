/*
 * Registers extractor types by name and builds an extractor for a named part's data, using
 * settable storage.
 */
using System;

namespace LicensingDataExtractor
{
    public interface IExtractorProvider
    {
        void Register(string name, Type type);

        Extractor GetExtractor(string name, string data);

        ILicenseStorage Storage { get; set; }
    }
}
