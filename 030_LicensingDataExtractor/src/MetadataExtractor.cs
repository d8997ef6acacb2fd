/*
 * Stores a metadata part's payload bytes as the binary PUFMeta value in license storage.
 */
namespace LicensingDataExtractor
{
    public class MetadataExtractor : Extractor
    {
        public MetadataExtractor(string data, ILicenseStorage storage) : base(data, storage)
        {
        }

        public override void Process()
        {
            storage.Save("PUFMeta", Bytes);
        }
    }
}
