/*
 * Reads and writes a TASKVARIABLE_DOMAIN structure through byte-array delegates, converting with
 * the injected byte service. Nothing is cached: each GetConfig reads the bytes anew, and each
 * SetConfig serializes the whole structure and hands it on without changing the ref argument.
 */
using FennoRen.Bpa.BpaApi.NativeStructures.Variables;
using System;
namespace FennoRen.Bpa.BpaApi
{
    internal class VariableConfiguration : IVariableConfiguration
    {
        private readonly Func<byte[]> _getConfig;
        private readonly Action<byte[]> _setConfig;
        private readonly IByteConvertionService _byteService;

        public VariableConfiguration(Func<byte[]> getConfig,
            Action<byte[]> setConfig,
            IByteConvertionService byteService)
        {
            _getConfig = getConfig;
            _setConfig = setConfig;
            _byteService = byteService;
        }

        public void SetConfig(ref TASKVARIABLE_DOMAIN variableConfig)
        {
            byte[] chunkBytes = _byteService.StructureToByteArray<TASKVARIABLE_DOMAIN>(variableConfig);

            _setConfig(chunkBytes);
        }

        public void GetConfig(out TASKVARIABLE_DOMAIN variableConfig)
        {
            byte[] chunkBytes = this._getConfig();
            variableConfig = _byteService.ByteArrayToStructure<TASKVARIABLE_DOMAIN>(chunkBytes);
        }
    }

}
