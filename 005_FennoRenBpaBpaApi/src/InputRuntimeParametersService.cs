/*
 * Asks a step's tool configuration object, through the config host, whether the step produces
 * output and which input parameters it maps at run time. Each query first loads the config object
 * with the task ID, the step ID and the step's current chunk data, then reads the answer. For the
 * parameter list, it splits the returned byte block into fixed-size ParameterMap records, fills in
 * action names from the available steps and wraps each record as a mapping.
 */
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;

namespace FennoRen.Bpa.BpaApi
{
    internal class InputRuntimeParametersService : IInputRuntimeParametersService
    {
        private readonly IToolConfigHostService _configHostService;
        private readonly IByteConvertionService _byteConversion;
        private readonly IEntryIdFactory _entryIdFactory;
        private readonly IEntryIdComparer _entryIdComparer;
        private readonly IStepParametersMappingSpecializedFactory _stepParametersMappingFactory;

        public InputRuntimeParametersService(
            IEntryIdFactory entryIdFactory,
            IToolConfigHostService configHostService,
            IStepParametersMappingSpecializedFactory stepParametersMappingFactory,
            IEntryIdComparer entryIdComparer,
            IByteConvertionService byteConversion)
        {
            _entryIdFactory = entryIdFactory;
            _configHostService = configHostService;
            _stepParametersMappingFactory = stepParametersMappingFactory;
            _entryIdComparer = entryIdComparer;
            _byteConversion = byteConversion;
        }

        public bool HasOutput(IToolConfigData configData)
        {
            System.Guid toolGuid = configData.StepId.Type;

            bool res = false;

            // res is set only inside the job, so it stays false if the job does not run.
            _configHostService.DoConfigJob(toolGuid, (config) =>
            {
                config.SetActionData(_entryIdFactory.CreateTcIwEntryId(configData.TaskId).ToInterop(), _entryIdFactory.CreateTcIwEntryId(configData.StepId).ToInterop(), configData.StepData.GetChunkData());
                
                res = config.HasOutput();
            });

            return res;
        }

        public IEnumerable<IStepParameterMapping> All(IToolConfigData configData, IEnumerable<IStepEditor> availableSteps)
        {
            System.Guid toolGuid = configData.StepId.Type;

            var res = new List<IStepParameterMapping>();

            _configHostService.DoConfigJob(toolGuid, (config) =>
            {
                int structSize = Marshal.SizeOf(typeof(ParameterMap));

                // The action data is set before any query so that the config object reads this
                // step's task, step and chunk data.
                config.SetActionData(_entryIdFactory.CreateTcIwEntryId(configData.TaskId).ToInterop(), _entryIdFactory.CreateTcIwEntryId(configData.StepId).ToInterop(), configData.StepData.GetChunkData());

                int count = 0;

                var bytes = config.GetSelectedInParams();
                // This is integer division: a 250-byte block with a 100-byte struct gives 2
                // records, and the last 50 bytes are ignored; an empty block gives none.
                count = bytes.Length / structSize;

                foreach (var outputNumber in Enumerable.Range(0, count))
                {
                    var mapBytes = bytes.Skip(outputNumber * structSize).Take(structSize).ToArray();

                    ParameterMap parameterMap = _byteConversion.ByteArrayToStructure<ParameterMap>(mapBytes);

                    // Overwrites the action name in a ParameterInfo with the name of the available
                    // step whose entry ID matches eidAction. If several steps match, the last one
                    // wins; if none match, the name read from the bytes stays.
                    RefAction<ParameterInfo> func = (ref ParameterInfo parameterInfo) =>
                    {
                        var eid = _entryIdFactory.CreateEntryId(parameterInfo.eidAction);

                        foreach (var stepEditor in availableSteps.Where(s => _entryIdComparer.Equals(s.EntryId, eid)))
                        {
                            parameterInfo.szActionName = stepEditor.Name;
                        }
                    };

                    func(ref parameterMap.DestParamInfo);
                    func(ref parameterMap.FromParamInfo);

                    IStepParameterMapping stepParameterMapping = _stepParametersMappingFactory.NewMapping(parameterMap);

                    res.Add(stepParameterMapping);
                }
            });

            return res;
        }

        /// <summary>
        /// Action&lt;T&gt; cannot take a ref parameter, so this delegate lets the lambda edit the
        /// ParameterInfo fields of parameterMap in place.
        /// </summary>
        private delegate void RefAction<T1>(ref T1 arg1);
    }
}
