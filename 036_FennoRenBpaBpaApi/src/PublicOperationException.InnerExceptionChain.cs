/*
 * Abstract base exception that enumerates itself as its chain of inner exceptions, starting with
 * itself, so LINQ can reach the deepest cause.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace FennoRen.Bpa.BpaApi
{
    public abstract class PublicOperationException : ApplicationException, IEnumerable<Exception>
    {
        #region Constructors

        public PublicOperationException(string message, Exception innerException) : base(message, innerException)
        {
        }

        #endregion Constructors

        #region Properties

        /// <summary>
        /// The sequence always holds at least this instance, so with no inner exception this
        /// returns the exception itself.
        /// </summary>
        public Exception MostInnerException => this.LastOrDefault();

        #endregion Properties

        #region Methods

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        public IEnumerator<Exception> GetEnumerator()
        {
            // Follows InnerException links outward to inward, so an A wrapping B which wraps C
            // yields A, B, C.
            for (var inner = (Exception)this; inner != null; inner = inner.InnerException)
            {
                yield return inner;
                if (inner.InnerException == null)
                {
                    break;
                }
            }
        }

        #endregion Methods
    }
}
