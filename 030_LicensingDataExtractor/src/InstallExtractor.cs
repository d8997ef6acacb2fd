/*
 * Throws ProductKeyBlockedException when the part's Blocked value reads true.
 */
namespace LicensingDataExtractor
{
    public class InstallExtractor : Extractor
    {
        public InstallExtractor(string data, ILicenseStorage storage) : base(data, storage) { }

        public override void Process()
        {
            // bool.TryParse ignores case, so "TRUE" blocks; a missing or unparsable value such as
            // "yes" counts as not blocked.
            if (!bool.TryParse(GetValue("Blocked"), out bool result))
            {
                result = false;
            }
            if (result)
            {
                throw new ProductKeyBlockedException();
            }
        }
    }
}
