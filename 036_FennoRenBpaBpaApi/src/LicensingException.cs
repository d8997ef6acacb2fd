/*
 * Abstract base for licensing errors; its constructor sets no message.
 */
using System;

namespace FennoRen.Bpa.BpaApi
{
    public abstract class LicensingException : ApplicationException
    {
        protected LicensingException()
        {

        }
    }
}
