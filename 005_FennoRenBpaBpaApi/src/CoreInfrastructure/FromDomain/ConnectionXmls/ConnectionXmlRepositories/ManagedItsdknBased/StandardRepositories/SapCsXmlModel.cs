namespace FennoRen.Bpa.BpaApi.CoreInfrastructure.FromDomain.ConnectionXmls.ConnectionXmlRepositories.ManagedItsdknBased.StandardRepositories
{
    /// <summary>
    /// Stand-in for the SAP Business One tool's connection model (the tool is not in the sources).
    /// </summary>
    internal static class SapCsXmlModel
    {
        public class SapCsConnection { }
    }
}
