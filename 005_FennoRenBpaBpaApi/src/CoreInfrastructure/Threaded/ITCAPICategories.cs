using System.Collections;
using System;
using FennoRen.Bpa.BpaApi.CoreInfrastructure.Threaded;
using IWCLTCPLib;

namespace FennoRen.Bpa.BpaApi
{
    internal interface ITCAPICategories
    {
        IEnumerator GetEnumerator();
        int Count { get; }
        ITCAPICategory this[object Lookup] { get; }
    }
}
