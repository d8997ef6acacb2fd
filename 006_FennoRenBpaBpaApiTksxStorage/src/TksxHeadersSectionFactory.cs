/*
 * Declares a factory delegate that builds a headers section from a function yielding the raw file.
 */
using System;
using System.Xml.XPath;

namespace FennoRen.Bpa.BpaApi.TksxStorage
{
    internal delegate ITksxHeadersSection TksxHeadersSectionFactory(Func<IRawTksxFile> getRawTksxFile);
}
