// Stand-in for the Autofac.Extras.DynamicProxy package, which is not served: the two registration
// extensions the BPA API calls. InterceptedBy records the interceptor services on the registration;
// EnableInterfaceInterceptors replaces each activated instance by a Castle interface proxy over it
// that runs those interceptors.
using System;
using System.Collections.Generic;
using System.Linq;
using Autofac.Builder;
using Autofac.Core;
using Castle.DynamicProxy;

namespace Autofac.Extras.DynamicProxy
{
    public static class RegistrationExtensions
    {
        private const string InterceptorsPropertyName = "Autofac.Extras.DynamicProxy.RegistrationExtensions.InterceptorsPropertyName";

        private static readonly ProxyGenerator ProxyGenerator = new ProxyGenerator();

        public static IRegistrationBuilder<TLimit, TActivatorData, TRegistrationStyle> EnableInterfaceInterceptors<TLimit, TActivatorData, TRegistrationStyle>(
            this IRegistrationBuilder<TLimit, TActivatorData, TRegistrationStyle> registration, ProxyGenerationOptions options = null)
        {
            if (registration == null) throw new ArgumentNullException(nameof(registration));

            // The proxy serves the component's interfaces, not its class, so it replaces the
            // instance as an object (a typed handler would cast it to the class).
            registration.RegistrationData.ActivatingHandlers.Add((sender, e) =>
            {
                var interceptorServices = GetInterceptorServices(e.Component);
                if (interceptorServices.Length == 0)
                {
                    return;
                }

                var proxiedInterfaces = e.Instance.GetType().GetInterfaces().Where(ProxyUtil.IsAccessible).ToArray();
                if (proxiedInterfaces.Length == 0)
                {
                    return;
                }

                var theInterface = proxiedInterfaces[0];
                var interfaces = proxiedInterfaces.Skip(1).ToArray();
                var interceptors = interceptorServices.Select(s => e.Context.ResolveService(s)).Cast<IInterceptor>().ToArray();

                var proxy = options == null
                    ? ProxyGenerator.CreateInterfaceProxyWithTarget(theInterface, interfaces, e.Instance, interceptors)
                    : ProxyGenerator.CreateInterfaceProxyWithTarget(theInterface, interfaces, e.Instance, options, interceptors);
                e.ReplaceInstance(proxy);
            });

            return registration;
        }

        public static IRegistrationBuilder<TLimit, TActivatorData, TStyle> InterceptedBy<TLimit, TActivatorData, TStyle>(
            this IRegistrationBuilder<TLimit, TActivatorData, TStyle> builder, params Type[] interceptorServiceTypes)
        {
            if (builder == null) throw new ArgumentNullException(nameof(builder));
            if (interceptorServiceTypes == null || interceptorServiceTypes.Any(t => t == null)) throw new ArgumentNullException(nameof(interceptorServiceTypes));

            var services = interceptorServiceTypes.Select(t => (Service)new TypedService(t));
            object existing;
            if (builder.RegistrationData.Metadata.TryGetValue(InterceptorsPropertyName, out existing) && existing is IEnumerable<Service> existingServices)
            {
                services = existingServices.Concat(services);
            }

            builder.RegistrationData.Metadata[InterceptorsPropertyName] = services.ToArray();
            return builder;
        }

        /// <summary>
        /// Only the metadata written by InterceptedBy is read in this stub. The package also adds
        /// the services named by Intercept attributes on the component type.
        /// </summary>
        private static Service[] GetInterceptorServices(IComponentRegistration registration)
        {
            object services;
            if (registration.Metadata.TryGetValue(InterceptorsPropertyName, out services) && services is IEnumerable<Service> list)
            {
                return list.ToArray();
            }

            return new Service[0];
        }
    }
}
