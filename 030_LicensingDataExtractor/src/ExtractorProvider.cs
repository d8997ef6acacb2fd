/*
 * Maps a licensing part type name to an extractor class and builds a new extractor on each
 * request. The constructor registers four built-in types, and Register can add more or replace
 * one. GetExtractor passes the part data and whatever Storage holds at that moment to the chosen
 * type's constructor, so Storage must be set before extractors are built.
 */
using System;
using System.Collections.Generic;

namespace LicensingDataExtractor
{
    /// <summary>
    /// Maps a part's Type to its extractor class; each extractor is built with the part's data and
    /// this provider's Storage.
    /// </summary>
    public class ExtractorProvider : IExtractorProvider
    {
        /// <summary>
        /// Lookups ignore case, so "metadata" and "Metadata" find the same type.
        /// </summary>
        private readonly Dictionary<string, Type> _extractors = new Dictionary<string, Type>(StringComparer.OrdinalIgnoreCase);

        public ExtractorProvider()
        {
            Register("Metadata", typeof(MetadataExtractor));
            Register("Install", typeof(InstallExtractor));
            Register("Metafile", typeof(MetafileExtractor));
            Register("Usage", typeof(UsageExtractor));
        }

        public ILicenseStorage Storage { get; set; }

        public void Register(string name, Type type)
        {
            if (!typeof(Extractor).IsAssignableFrom(type))
            {
                throw new ArgumentException($"{type} is not an Extractor", nameof(type));
            }
            // Assigning through the indexer means registering a name that already exists replaces
            // its type instead of throwing.
            _extractors[name] = type;
        }

        public Extractor GetExtractor(string name, string data)
        {
            if (!_extractors.TryGetValue(name, out var type))
            {
                throw new NotSupportedException($"No extractor is registered for licensing part type '{name}'");
            }
            // The registered type needs a public constructor taking a string and an
            // ILicenseStorage; otherwise CreateInstance throws at this point, not at registration.
            return (Extractor)Activator.CreateInstance(type, data, Storage);
        }
    }
}
