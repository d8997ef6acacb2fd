using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Security;
using Castle.DynamicProxy;

// Castle creates the interception proxies of internal interfaces in this dynamic assembly.
[assembly: InternalsVisibleTo("DynamicProxyGenAssembly2")]

namespace FennoRen.Bpa.BpaApi
{
    /// <summary>
    /// Turns the low-level errors of an intercepted call into the API's public exceptions: a
    /// security failure becomes AccessDeniedException, a COM failure a PublicOperationException
    /// naming the call. Exceptions the API already raised pass unchanged.
    /// </summary>
    internal interface IGenericErrorTranslationInterceptor : IInterceptor
    {
    }

    internal class GenericErrorTranslationInterceptor : IGenericErrorTranslationInterceptor
    {
        private readonly IExceptionFactory _exceptionFactory;

        public GenericErrorTranslationInterceptor(IExceptionFactory exceptionFactory)
        {
            _exceptionFactory = exceptionFactory;
        }

        public void Intercept(IInvocation invocation)
        {
            try
            {
                invocation.Proceed();
            }
            catch (SecurityException e)
            {
                throw _exceptionFactory.NewAccessDeniedException(Describe(invocation), e);
            }
            catch (COMException e)
            {
                throw _exceptionFactory.NewGenericException(Describe(invocation), e);
            }
        }

        private static string Describe(IInvocation invocation)
        {
            return $"{invocation.Method.DeclaringType?.Name}.{invocation.Method.Name}";
        }
    }
}
