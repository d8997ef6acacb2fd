/*
 * Exposes the parameter list of a native function configuration, reading and writing the whole
 * structure through the supplied delegates. The native layout keeps a fixed array of up to 64
 * slots plus a count. The getter returns only the first count entries. The setter copies names and
 * by-value flags into the slots, blanks the rest and writes the structure back.
 */
using System;
using System.Linq;
using FennoRen.Bpa.BpaApi.NativeStructures;

namespace FennoRen.Bpa.BpaApi
{
    internal class FunctionParameters : IFunctionParameters
    {
        public FunctionParameters(Func<TASKFUNCTION_DOMAIN> getConfig, Action<TASKFUNCTION_DOMAIN> setConfig)
        {
            _getConfig = getConfig;
            _setConfig = setConfig;
        }

        private TASKFUNCTION_DOMAIN NativeConfig
        {
            get { return _getConfig(); }
            set { _setConfig(value); }
        }

        /// <summary>
        /// Function incoming parameters
        /// </summary>
        public FUNCTIONPARAMETER_DOMAIN[] Parameters
        {
            get
            {
                var config = NativeConfig;
                if (config.rgParameters == null)
                {
                    // A missing array is treated as 64 empty slots, so an unset configuration
                    // reads as an empty list.
                    config.rgParameters = new FUNCTIONPARAMETER_DOMAIN[MaxFunctionParams];
                }
                // Only the used slots are copied out; with dwParameters 2, two entries come back.
                return config.rgParameters.Take((int)config.dwParameters).ToArray();
            }
            set
            {
                var config = NativeConfig;
                var rgParams = value;

                // More than 64 parameters are refused before anything is changed.
                if (rgParams.Length > MaxFunctionParams)
                {
                    throw new ArgumentException(
                        $"Too many parameters - the maximum number of parameters is {MaxFunctionParams}");
                }
                if (config.rgParameters == null)
                {
                    config.rgParameters = new FUNCTIONPARAMETER_DOMAIN[MaxFunctionParams];
                }
                config.dwParameters = (uint)rgParams.Length;
                for (var i = 0; i < rgParams.Length; i++)
                {
                    config.rgParameters[i].szName = rgParams[i].szName;
                    config.rgParameters[i].bByVal = rgParams[i].bByVal;
                }
                // Clearing trailing slots keeps names from an earlier, longer list out of the
                // stored array.
                for (var i = rgParams.Length; i < config.rgParameters.Length; i++)
                {
                    config.rgParameters[i].szName = "";
                    config.rgParameters[i].bByVal = false;
                }
                // The configuration is a struct changed as a local copy, so it must be written
                // back through the delegate to take effect.
                NativeConfig = config;
            }
        }

        const int MaxFunctionParams = 64;

        readonly Func<TASKFUNCTION_DOMAIN> _getConfig;
        readonly Action<TASKFUNCTION_DOMAIN> _setConfig;
    }
}
