/*
 * Builds sessions. Each setter returns the factory, so cancellation and connection mode can be
 * chained before NewSession.
 */
namespace FennoRen.Bpa.BpaApi.Interfaces
{
    using System.Threading;

    public interface IBpaSessionFactory
    {
        IBpaSession NewSession();

        IBpaSessionFactory SetCancellationToken(CancellationToken cancellationToken);

        IBpaSessionFactory SetConnectionMode(ConnectionModeEnum connectionMode);
    }
}
