/*
 * Shared base for session-provider descriptors. It registers the role-filtered full-product
 * session as a named singleton and StoreSecurity under its interfaces. It also picks the internal
 * or full-product session type.
 */
using System;
using Autofac;

namespace FennoRen.Bpa.BpaApi.CoreInfrastructure.TcapiSessionProviders
{
	class FullDataBase
	{
		public void RegisterTypes(ContainerBuilder builderWithoutTcapiSession)
		{
			builderWithoutTcapiSession.RegisterType<FullBpaSessionFilteredByServerRole>()
				.Named<IBpaSession>("bpaSessionFilteredByServerRole")
				.SingleInstance();
			builderWithoutTcapiSession.RegisterType<StoreSecurity>()
				.AsImplementedInterfaces();
		}

		public Type GetSessionType(bool isInternal) => isInternal ? typeof(InternalBpaSession) : typeof(FullProductBpaSession);
	}
}
