/*
 * Given a failed connection's XML envelope and its error, returns whether saving throws or
 * continues.
 */
using System;
using System.Xml.Linq;

namespace FennoRen.Bpa.BpaApi
{
    using System.Diagnostics.CodeAnalysis;

    [SuppressMessage("ReSharper", "RedundantNameQualifier")]
    public delegate SaveConnectionErrorAction SaveConnectionErrorHandler(XDocument xConnectionEnvelope, Exception error);
}
