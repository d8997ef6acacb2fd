/*
 * Wraps the chunk set of one global function over its native function config. Parameters are read
 * and written through a parameters object bound to NativeConfig's getter and setter.
 */
using FennoRen.Bpa.BpaApi.NativeStructures;
using FennoRen.Bpa.BpaApi.Scopes.Logics.Models;

namespace FennoRen.Bpa.BpaApi.Scopes.Subroutines
{
    internal class GlobalFunctionChunksSet : GlobalSubroutineChunksSet<TASKFUNCTION_DOMAIN>, IGlobalFunctionChunksSet
    {
        private readonly IFunctionParameters _functionParameters;

        public GlobalFunctionChunksSet(
            IEntryChunksSet chunksSet, 
            IByteConvertionService byteConversionService, 
            FunctionParametersFactory functionParametersFactory

            )
            : base(
                chunksSet, 
                byteConversionService,
                "SFNC"
            )
        {
            // Built in the constructor body, after the base has taken the chunk set and conversion
            // service.
            _functionParameters = functionParametersFactory(() => NativeConfig, v => NativeConfig = v);
        }

        public FUNCTIONPARAMETER_DOMAIN[] Parameters { get => _functionParameters.Parameters; set => _functionParameters.Parameters = value; }
    }
}
