/*
 * Reads and writes a step's connection headers in two separate stores: the memory connections, as
 * a string-keyed dictionary, and the step's list of tool connections. Every call builds a fresh
 * repository for the step's tool type from the matching factory and works on the step's chunk set,
 * so no repository or result is kept between calls.
 */
using System;
using System.Collections.Generic;
namespace FennoRen.Bpa.BpaApi
{
    internal class StepConnectionListService : IStepConnectionListService
    {
        private readonly IStepConnectionRepositoryFactory _stepConnectionRepositoryFactory;
        private readonly IMemoryConnectionRepositoryFactory _memoryConnectionRepositoryFactory;

        public StepConnectionListService(
            IStepConnectionRepositoryFactory stepConnectionRepositoryFactory,
            IMemoryConnectionRepositoryFactory memoryConnectionRepositoryFactory)
        {
            _stepConnectionRepositoryFactory = stepConnectionRepositoryFactory;
            _memoryConnectionRepositoryFactory = memoryConnectionRepositoryFactory;
        }

        public IDictionary<string, IToolConnectionHeader> GetMemoryConnectionHeaders(IToolConfigData configData)
        {
            // The factory is given the tool type from StepId.Type, so the repository matches the
            // step's tool.
            IMemoryConnectionRepository memoryConnectionRepository =
                _memoryConnectionRepositoryFactory.NewMemoryConnectionRepository(configData.StepId.Type);

            IDictionary<string, IToolConnectionHeader> connectionHeaders = 
                memoryConnectionRepository.All(configData.StepData);

            return connectionHeaders;
        }

        public bool ReplaceMemoryConnectionHeader(IToolConfigData configData, string targetConnectionName, IToolConnectionHeader newConnectionHeader)
        {
            IMemoryConnectionRepository memoryConnectionRepository =
                _memoryConnectionRepositoryFactory.NewMemoryConnectionRepository(configData.StepId.Type);

            var res = memoryConnectionRepository.Replace(configData.StepData, targetConnectionName, newConnectionHeader);
            return res;
        }

        public IEnumerable<IToolConnectionHeader> GetConnectionHeaders(IToolConfigData configData)
        {
            IToolStepConnectionRepository connectionRepository =
                _stepConnectionRepositoryFactory.NewConnectionRepository(configData.StepId.Type);
            
            // The headers are returned as the repository gives them, with no copy made here.
            IEnumerable<IToolConnectionHeader> connectionHeaders = connectionRepository.All(configData.StepData);

            return connectionHeaders;
        }

        public void SetConnectionHeaders(IToolConfigData configData, IEnumerable<IToolConnectionHeader> connectionHeaders)
        {
            IToolStepConnectionRepository connectionRepository =
                _stepConnectionRepositoryFactory.NewConnectionRepository(configData.StepId.Type);

            // ReplaceAll receives the whole new header list rather than single changes, so callers
            // pass the full set they want kept.
            connectionRepository.ReplaceAll(configData.StepData, connectionHeaders);
        }
    }
}
