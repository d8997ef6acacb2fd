/*
 * Extends Autofac registration so a service is handed out as a Castle interface proxy whose calls
 * pass through the error-translation interceptor. The generated proxy class derives from
 * InterceptorExtentionsProxyBase, so Equals, GetHashCode and ToString on the proxy are answered by
 * the wrapped target and not by the proxy object.
 */
using Autofac.Builder;
using Autofac.Extras.DynamicProxy;
using Castle.DynamicProxy;
using FennoRen.Bpa.BpaApi;
using FennoRen.Bpa.BpaApi.CoreInfrastructure.Infrastructure.InterceptorExtentions;

namespace Autofac
{
    internal static class InterceptorExtentions
    {
        public static IRegistrationBuilder<TLimit, TActivatorData, TStyle> EnableHighLevelErrorHandlingInterceptor<TLimit, TActivatorData, TStyle>(
         this IRegistrationBuilder<TLimit, TActivatorData, TStyle> builder)
        {
            // Only interface proxies are made, so callers that hold the concrete class type get no
            // interception. The base type set here is the class below in this file.
            var registrationBuilder = builder.EnableInterfaceInterceptors(options: new ProxyGenerationOptions { BaseTypeForInterfaceProxy = typeof(InterceptorExtentionsProxyBase) });
           // The interceptor is named by service type, so the container must be able to resolve
           // IGenericErrorTranslationInterceptor when the proxy is built.
           return  registrationBuilder.InterceptedBy(typeof(IGenericErrorTranslationInterceptor));
        }
    }

    public class InterceptorExtentionsProxyBase
    {
        public override bool Equals(object obj)
        {
            object objCheck = obj;
            // A proxy argument is unwrapped to its target, so two proxies over the same object
            // compare equal through the target's own Equals.
            if (obj is IProxyTargetAccessor)
            {
                objCheck = ((IProxyTargetAccessor)obj)?.DynProxyGetTarget();
            }

            var proxyThis = this as IProxyTargetAccessor;
            // Null target falls back to object equality, so Equals and GetHashCode still work on an empty
            // proxy.
            var target = proxyThis?.DynProxyGetTarget();
            if (target == null)
            {
                // With no target, equality falls back to object identity against either the
                // argument or its unwrapped target.
                return base.Equals(obj) || base.Equals(objCheck);
            }

            return target.Equals(objCheck);
        }

        public override int GetHashCode()
        {
            var proxyThis = this as IProxyTargetAccessor;
            var target = proxyThis?.DynProxyGetTarget();
            if (target == null)
            {
                return base.GetHashCode();
            }

            return target.GetHashCode();
        }

        public override string ToString()
        {
            var proxyThis = this as IProxyTargetAccessor;
            var target = proxyThis?.DynProxyGetTarget();
            if (target == null)
            {
                return base.ToString();
            }

            return target.ToString();
        }}
}
