/*
 * Updates a step's name or description by loading the step into its tool configuration object,
 * letting the tool change the attribute, then reading the action data back into a new chunk set on
 * the config data. It also shortens names for display under a step on the diagram.
 */
using System;

using IWTYPESLib;

namespace FennoRen.Bpa.BpaApi
{
    internal class StepNameService : IStepNameService
    {
        private readonly IToolConfigHostService _configHostService;
        private readonly IEntryIdFactory _entryIdFactory;
        private readonly EntryChunksSetFactory _chunksSetFactory;

        public StepNameService(
            EntryChunksSetFactory chunksSetFactory,
            IEntryIdFactory entryIdFactory,
            IToolConfigHostService configHostService)
        {
            _chunksSetFactory = chunksSetFactory;
            _entryIdFactory = entryIdFactory;
            _configHostService = configHostService;
        }

        /// <summary>
        /// Longest step name the designer shows under a step; longer names are cut and end in
        /// "...".
        /// </summary>
        internal const int MaxDiagramNameLength = 30;

        /// <summary>
        /// The step name as the process designer shows it under the step.
        /// </summary>
        public static string GetStepDisplayNameOnDiagram(string name)
        {
            // Null and names of up to 30 characters pass through; a 35-character name becomes its
            // first 27 characters plus "...", exactly 30 in all.
            if (name == null || name.Length <= MaxDiagramNameLength)
                return name;
            return name.Substring(0, MaxDiagramNameLength - 3) + "...";
        }

        public void SetName(IToolConfigData configData, string name)
        {
            DoActionDataJob(configData, (config) =>
            {
                // Only the name is given; the description and the third attribute are passed as
                // null.
                config.UpdateActionAttributes(name, null, null);
            });
        }

        public void SetDescription(IToolConfigData configData, string description)
        {
            DoActionDataJob(configData, (config) =>
            {
                config.UpdateActionAttributes(null, description, null);
            });
        }

        public void DoActionDataJob(IToolConfigData configData, Action<IAPConfigServices> job)
        {
            System.Guid toolGuid = configData.StepId.Type;

            _configHostService.DoConfigJob(toolGuid, (IAPConfigServices config) =>
            {
                // The step must be loaded before the job so the tool edits this step's data;
                // reading back afterwards picks up the tool's changes.
                config.SetActionData(_entryIdFactory.CreateTcIwEntryId(configData.TaskId).ToInterop(), _entryIdFactory.CreateTcIwEntryId(configData.StepId).ToInterop(), configData.StepData.GetChunkData());

                job(config);

                IWENTRYID taskEntryId = default, stepEntryId = default;
                // The task and step IDs filled in here are not used; only the returned data is
                // kept.
                var dataFromConfig = config.GetActionData(ref taskEntryId, ref stepEntryId);

                configData.StepData = _chunksSetFactory(dataFromConfig);
            });
        }
    }
}
