/*
 * Builds a variable-values byte block for an entry and its task variables, running the native
 * builder on the COM thread runner. Each call fetches the client connector, unwraps any threaded
 * wrapper to the inner object and hands the builder an IUnknown pointer to it.
 */
using System;

using IWTYPESLib;

namespace FennoRen.Bpa.BpaApi
{
    internal class TVVDChunksSetBuilder : ITVVDChunksSetBuilder
    {
        private readonly Func<IEntryId, ITaskVariable[], byte[]> _buildVarVals;

        public TVVDChunksSetBuilder(
            CoreInfrastructure.Threaded.ComThreadRunner comThreadRunner,
            Func<IClientConnector> getClientConnector)
        {
            this._buildVarVals = (entryId, variables) =>
            {
                byte[] res = null;

                comThreadRunner.RunSync(() =>
                {
                    var clientConnector = getClientConnector.Invoke();
                    // GetIUnknownForObject adds a COM reference, which the finally block releases
                    // even when BuildVarVals throws.
                    var rcw_clientConnector = System.Runtime.InteropServices.Marshal.GetIUnknownForObject(UnwrapThreaded(clientConnector));

                    try
                    {
                        var builder = new BuildVarValsChunkBuilder();

                        res = builder.BuildVarVals(rcw_clientConnector, entryId, variables);
                    }
                    finally
                    {
                        System.Runtime.InteropServices.Marshal.Release(rcw_clientConnector);
                    }
                });
                
                return res;
            };
        }

        public byte[] BuildVarVals(IEntryId entryId, ITaskVariable[] variables)
        {
            var res = _buildVarVals(entryId, variables);

            return res;
        }

        /// <summary>
        /// Returns the inner per-thread object when given a ThreadedBase wrapper and otherwise the
        /// argument itself, so null comes back as null.
        /// </summary>
        internal static T UnwrapThreaded<T>(T nativeOrThreaded) where T : class
        {
            var threaded = nativeOrThreaded as CoreInfrastructure.Threaded.ThreadedBase<T>;

            if (threaded != null)
            {
                return threaded.InnerForThread;
            }

            return nativeOrThreaded;
        }
    }
}
