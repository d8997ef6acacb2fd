namespace MeltaTor.Shared.Helpers
{
    /// <summary>Physical paths of the four grid asset web applications of a site.</summary>
    public class InfragisticsSiteDetails
    {
        public string Grid2ImagesAppPath { get; set; }
        public string Grid2ScriptsAppPath { get; set; }
        public string Grid2Images2AppPath { get; set; }
        public string Grid2Scripts2AppPath { get; set; }
    }
}
