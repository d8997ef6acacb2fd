using SolutionLib;
using System;

namespace FennoRen.Bpa.BpaApi.Domain.Scopes.Exceptions
{
    /// <summary>
    /// Exception thrown when task thread manipulation occurs on Application.
    /// </summary>
    internal class SystemTaskThreadsExceptionImpl : SystemTaskThreadsException
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="SystemTaskThreadsExceptionImpl"/> class.
        /// </summary>
        public SystemTaskThreadsExceptionImpl() : base()
        {
        }
    }
}
