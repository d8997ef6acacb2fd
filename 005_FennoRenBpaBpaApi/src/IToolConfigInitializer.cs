/*
 * Interface running a configuration job on the tool config wrapper passed with it.
 */
using IWTYPESLib;
using System;
using RALVANO.StrongTypes;

namespace FennoRen.Bpa.BpaApi
{
    internal interface IToolConfigInitializer
    {
        void DoInitializedConfigJob(IToolConfigWrapper stepConfigObject, Action<IToolConfigWrapper> configJob);
    }
}
