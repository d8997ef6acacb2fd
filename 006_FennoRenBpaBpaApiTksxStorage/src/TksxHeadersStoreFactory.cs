/*
 * Defines a headers store, built from a function that yields the raw file. It reads or writes the
 * whole headers element at once and flushes.
 */
using FennoRen.Bpa.BpaApi.TksxStorage;
using System;
using System.Xml.Linq;

namespace FennoRen.Bpa.BpaApi.TksxStorage
{
    internal delegate IHeadersStore HeadersStoreFactory(Func<IRawTksxFile> getRawTksxFile);

    internal interface IHeadersStore
    {
        void WriteAll(XElement headersElement);

        XElement ReadAll();

        void Flush();
    }
}
