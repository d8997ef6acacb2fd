/*
 * Wraps a ContainerBuilder so that each type registered through it is checked for public
 * interfaces. A type that has one is set up to be served behind the error-handling interface
 * proxy, and it is recorded in a list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Autofac;
using Autofac.Builder;
using Castle.DynamicProxy;
using FennoRen.Bpa.BpaApi;
using FennoRen.Bpa.BpaApi.CoreInfrastructure.Infrastructure.InterceptorExtentions;

namespace FennoRen.Bpa.BpaApi.CoreInfrastructure.Infrastructure.ScopesRegistration
{
    /// <summary>
    /// Registers types, adding error handling interception to those with public interfaces
    /// </summary>
    internal class TypeRegistrarWithPolicy
    {
        private readonly ContainerBuilder _builderAfterSessionCreated;

        readonly List<Type> _interceptedTypes = new List<Type>();

        public TypeRegistrarWithPolicy(ContainerBuilder builderAfterSessionCreated)
        {
            _builderAfterSessionCreated = builderAfterSessionCreated;
        }

        public IRegistrationBuilder<T, ConcreteReflectionActivatorData, SingleRegistrationStyle> RegisterType<T>()
        {
            IRegistrationBuilder<T, ConcreteReflectionActivatorData, SingleRegistrationStyle> registrationBuilder = _builderAfterSessionCreated.RegisterType<T>();
            // Type.IsPublic is false for an interface nested inside another type, so a type whose
            // only public interfaces are nested ones gets no interception.
            if (typeof(T).GetInterfaces().Any(i => i.IsPublic))
            {
                registrationBuilder = registrationBuilder.EnableHighLevelErrorHandlingInterceptor();
                _interceptedTypes.Add(typeof(T));
            }

            return registrationBuilder;
        }
    }
}
