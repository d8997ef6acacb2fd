/*
 * Plain holder for three strings: a name, a URL and an assembly payload.
 */
namespace LicensingDataExtractor
{
    public class Dependency
    {
        public string Name { get; set; }
        public string Url { get; set; }
        public string Base64Assembly { get; set; }
    }
}
