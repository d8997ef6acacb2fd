/*
 * Base class for Castle interface proxies that forwards Equals, GetHashCode and ToString to the
 * proxied target, so a proxy acts like the object it wraps in comparisons, hash collections and
 * logging. When the instance is not a proxy, or the proxy wraps null, the methods fall back to
 * object identity; the null case also writes a trace warning.
 */
using System.Diagnostics;
using Castle.DynamicProxy;

namespace FennoRen.Bpa.BpaApi.CoreInfrastructure.Infrastructure.InterceptorExtentions
{
    /// <remarks>Defines this to work with Autofac dynamic proxies to check Equality etc on inner types</remarks>
    public class InterceptorProxyBase
    {
        public override bool Equals(object obj)
        {
            object objCheck = obj;
            if (obj is IProxyTargetAccessor)
            {
                objCheck = ((IProxyTargetAccessor)obj)?.DynProxyGetTarget();
            }

            object target = GetTargetFirstOrThis();
            // Because the argument is unwrapped too, a proxy compares equal both to another proxy
            // over the same target and to the raw target itself.
            return ReferenceEquals(target, this) ? base.Equals(obj) || base.Equals(objCheck) : target.Equals(objCheck);
        }

        public override int GetHashCode()
        {
            object target = GetTargetFirstOrThis();
            return ReferenceEquals(target, this) ? base.GetHashCode() : target.GetHashCode();
        }

        public override string ToString()
        {
            object target = GetTargetFirstOrThis();
            return ReferenceEquals(target, this) ? base.ToString() : target.ToString();
        }

        private object GetTargetFirstOrThis()
        {
            if (this is IProxyTargetAccessor)
            {
                object proxyTarget = ((IProxyTargetAccessor)this).DynProxyGetTarget();
                if (proxyTarget != null)
                {
                    return proxyTarget;
                }

                Trace.TraceWarning("Proxy is wrapping null - returning proxy instead of target");
            }

            return this;
        }
    }
}
