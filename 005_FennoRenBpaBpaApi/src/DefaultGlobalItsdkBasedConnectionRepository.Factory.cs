/*
 * Delegate signature that builds the repository from a provider class Guid and a tool path.
 */
using System;

namespace FennoRen.Bpa.BpaApi
{
	internal delegate IDefaultGlobalItsdkBasedConnectionRepository DefaultGlobalItsdkBasedConnectionRepositoryFactory(Guid inProviderGlobalClassGuid, String toolPath);
}
