/*
 * Interface with one method that takes an Action to run on an STA thread.
 */
using System;

namespace FennoRen.Bpa.BpaApi
{
    internal interface IStaThreadRunner
    {
        void RunStaThreadSync(Action job);
    }
}
