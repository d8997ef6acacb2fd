/*
 * Keeps the list of tools a user may run, backed by the ACCT, ACTS and USVE chunks of the user's
 * entry data. On construction, if there is no ACCT chunk, default chunks granting every tool are
 * written first, and then the stored GUIDs are resolved against all runtime, event and memory
 * providers. GUIDs that match no provider are kept aside so that ToByteArray writes them back
 * unchanged. Add and Delete change only the in-memory list, and ToByteArray rebuilds the ACCT and
 * ACTS chunk bytes from it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using FennoRen.Bpa.BpaApi.Data;
using FennoRen.Bpa.BpaApi.Scopes.Steps;

namespace FennoRen.Bpa.BpaApi
{
    internal class AllowedActions : IAllowedActions
    {
        /// <summary>
        /// Writes default rights into the user data that grant every provider the enumerator
        /// reports. Each GUID is taken from the field that ListActions will later match it against:
        /// Runtime for runtime providers, Global for event providers and Config for memory
        /// providers.
        /// </summary>
        void BuildDefaultActions()
        {
            var allAvailableToolGuids = new List<Guid>();
            var actionProvidersEnumerator = _actionProvidersEnumeratorFactory();
            var allAvailableTools = new List<IToolStepType>();

            //Getting System Runtime Types
            var allRuntimeProviders = actionProvidersEnumerator.GetProviders().ToList();
            foreach (var providerInfo in allRuntimeProviders)
            {
                allAvailableToolGuids.Add(providerInfo.Runtime);
            }

            allAvailableTools.AddRange(allRuntimeProviders.Select(a => _toolStepTypeFactory(a.Config)));

            //Getting System Event Types
            var allEventProviders = actionProvidersEnumerator.GetEventProviders();
            foreach (var providerInfo in allEventProviders)
            {
                allAvailableToolGuids.Add(providerInfo.Global);
            }

            allAvailableTools.AddRange(allEventProviders.Select(e => _toolStepTypeFactory(e.Config)));
            
            //Getting System Memory Types           
            var allMemoryProviders = actionProvidersEnumerator.GetMemoryProviders();
            foreach (var providerInfo in allMemoryProviders)
            {
                allAvailableToolGuids.Add(providerInfo.Config);
            }

            allAvailableTools.AddRange(allMemoryProviders.Select(e => _toolStepTypeFactory(e.Config)));
           

            // Making the chunk
            var actionsChunkBytes = new byte[allAvailableToolGuids.Count * 16];
            for (var isaIx = 0; isaIx < allAvailableToolGuids.Count; isaIx++)
            {
                Array.Copy(allAvailableToolGuids[isaIx].ToByteArray(), 0, actionsChunkBytes, isaIx * 16, 16);
            }

            _userData.AddChunk("ACTS", actionsChunkBytes);
            _userData.AddDWORDChunk("ACCT", allAvailableToolGuids.Count);
            // Setting USVE marks the data as current, so ListActions does not add every event
            // provider on top of the stored list.
            _userData.AddDWORDChunk("USVE", 1);
        }
        
        readonly IEntryChunksSet _userData;
        readonly List<IProvider> _allowedProviders = new List<IProvider>();
        /// <summary>
        /// Holds stored GUIDs that matched no provider, so that saving the rights does not drop
        /// them.
        /// </summary>
        readonly List<Guid> _nonSupportedAllowedProviders = new List<Guid>();

        readonly CreateActionProvidersEnumeratorDelegate _actionProvidersEnumeratorFactory;
        readonly ToolStepTypeFactory _toolStepTypeFactory;
        public AllowedActions(
            bool isForSystemAdministrator,
            IEntryChunksSet userData,
            CreateActionProvidersEnumeratorDelegate actionProvidersEnumeratorFactory,
            ToolStepTypeFactory toolStepTypeFactory)
        {
            _userData = userData;
            _actionProvidersEnumeratorFactory = actionProvidersEnumeratorFactory;
            _toolStepTypeFactory = toolStepTypeFactory;
            // ACCT is the marker for stored rights. Without it the defaults are written into the
            // caller's chunk set before ListActions reads it back.
            if (!userData.IsChunkPresent("ACCT"))
            {                
                BuildDefaultActions();
            }
            // This replaces the empty list from the field initializer.
            _allowedProviders = ListActions(isForSystemAdministrator);
        }
        
        /// <summary>
        /// Builds one flat list of all providers. Event providers get Guid.Empty as RunTime because
        /// their runtime GUID is not used.
        /// </summary>
        List<IProvider> ListActions(bool isForSystemAdministrator)
        {
            var allowedActions = new List<IProvider>();
            var allActionsProvidersEnumerator = _actionProvidersEnumeratorFactory();
            //list all Actions
            var allProviders = allActionsProvidersEnumerator
                .GetProviders()
                .Select(a => new { RunTime = a.Runtime, Config = a.Config, Global = a.Global })
                .Concat(allActionsProvidersEnumerator.GetEventProviders().Select(a => new { RunTime = Guid.Empty, Config = a.Config, Global = a.Global }))
                .Concat(allActionsProvidersEnumerator.GetMemoryProviders().Select(a => new { RunTime = a.Runtime, Config = a.Config, Global = a.Global }))
                .ToList();

            // Administrators get every provider, and their stored chunks are not read, so
            // _nonSupportedAllowedProviders stays empty.
            if (isForSystemAdministrator)
            {
                return allProviders.Select(p => (IProvider)_toolStepTypeFactory(p.Config)).ToList();
            }
            //all allowed Actions
            var getProviderOrNull = new Func<Guid, IProvider>((Guid x) =>
            {
                // A GUID matches a provider if it equals that provider's RunTime, Config or
                // Global. The first match in list order wins, and the tool is always created from
                // that provider's Config.
                var pid = allProviders.Select(a =>
                    new
                    {
                        IsAction = x == a.RunTime,
                        IsMemory = x == a.Config,
                        IsEvent = x == a.Global,
                        a.Config
                    }).Where(a => a.IsAction || a.IsMemory || a.IsEvent).FirstOrDefault();

                if (pid == null)
                {
                    return null;
                }

                var result = _toolStepTypeFactory(pid.Config);
                return result;
            });

            Action<Guid> addToAllowedOrNotsupportedProviders = new Action<Guid>(g =>
            {
                var provider = getProviderOrNull(g);
                if (provider != null)
                {
                    allowedActions.Add(provider);
                }
                else
                {
                    _nonSupportedAllowedProviders.Add(g);
                }
            });

            //Custom rights per user
            if (_userData.IsChunkPresent("ACCT"))
            {
                // ACCT gives the number of 16-byte GUIDs to read from ACTS. If ACTS holds fewer
                // than ACCT * 16 bytes, Array.Copy throws.
                var actionsCount = _userData.GetDWORDChunk("ACCT");
                var actionsChunk = _userData.GetChunk("ACTS");
                var actionOffset = 0;
                for (var a = 0; a < actionsCount; a++)
                {
                    var currentActionBytes = new byte[16];
                    Array.Copy(actionsChunk, actionOffset, currentActionBytes, 0, 16);
                    var action = new Guid(currentActionBytes);
                    addToAllowedOrNotsupportedProviders(action);
                    actionOffset += 16;
                }
            }

            //Get restricted Event Actions
            if (!_userData.IsChunkPresent("USVE"))
            {
                var allEventProviders = _actionProvidersEnumeratorFactory()
                    .GetEventProviders();
                foreach (var provider in allEventProviders)
                {
                    var actionGuid = provider.Config;
                    addToAllowedOrNotsupportedProviders(actionGuid);
                }
            }

            return allowedActions;
        }

        public IEnumerator<IProvider> GetEnumerator()
        {
            return _allowedProviders.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        public void Add(IProvider provider)
        {
            _allowedProviders.Add(provider);
        }

        public void Add(Guid configGuid)
        {
            var provider = _toolStepTypeFactory(configGuid);
            Add(provider);
        }

        public void Delete(IProvider provider)
        {
            Delete(provider.Type);
        }

        /// <summary>
        /// Removes every provider whose Type equals the GUID, and removes one matching entry from
        /// the unsupported list, so an unresolved GUID can be revoked too.
        /// </summary>
        public void Delete(Guid configGuid)
        {
            var toRemove = _allowedProviders.Where(p => p.Type == configGuid).ToList();
            _allowedProviders.RemoveAll(p => toRemove.Contains(p));
            _nonSupportedAllowedProviders.Remove(configGuid);
        }

        /// <summary>
        /// Each tool is written under the GUID for its scope: RuntimeClsId for runtime, GlobalClsId
        /// for system-global, and Type for format accessors. Tools with any other scope are left
        /// out. Unsupported GUIDs are appended after them. For example, two written tools and one
        /// unsupported GUID give 48 bytes and an ACCT of 3. No USVE chunk is written here.
        /// </summary>
        public byte[] ToByteArray()
        {
            var cData = new ManagedCData();
            var list = new byte[0];
            foreach (var tool in _allowedProviders)
            {
                var guid = Guid.Empty;
                if (tool.Scope == EntryScopeEnum.ESC_RUNTIME)
                {
                    guid = tool.RuntimeClsId;
                }
                else if (tool.Scope == (EntryScopeEnum.ESM_SYSTEM | EntryScopeEnum.ESC_GLOBAL))
                {
                    guid = tool.GlobalClsId;
                }
                else if (tool.Scope == EntryScopeEnum.ESS_FORMAT_ACCESSOR)
                {
                    guid = tool.Type;
                }
                if (guid != Guid.Empty)
                {
                    list = list.Concat(guid.ToByteArray()).ToArray();
                }
            }
            list = list.Concat(_nonSupportedAllowedProviders.SelectMany(g => g.ToByteArray()).ToArray()).ToArray();
            cData.AddDWORDChunk("ACCT", list.Length / 16);
            cData.AddChunk("ACTS", list);
            return cData.GetChunkData();
        }
    }
}
