/*
 * Declares a factory delegate that wraps a raw headers element together with a callback that saves
 * it.
 */
using System;
using System.Xml.Linq;

namespace FennoRen.Bpa.BpaApi.TksxStorage
{
    internal delegate ITksxHeaders TksxHeadersFactory(XElement rawHeadersDocument,
        Action<XElement> saveHeadersRawDocument);
}
