namespace FennoRen.Bpa.BpaApi.CoreInfrastructure.FromDomain.ConnectionXmls.ConnectionXmlRepositories.ManagedItsdknBased.StandardRepositories
{
    /// <summary>
    /// The SAP Business One tool's connection model as its repository builds it: empty, since the
    /// tool and its fields are not in the sources.
    /// </summary>
    internal static class SapCsXmlModel
    {
        public class SapCsConnection { }
    }
}
