/*
 * Builds client-side containers and view models over a BPA session. Most session properties are
 * read through DeliverObjContainer, so a SecurityException on access turns into a default (null)
 * value that is still handed to the wrapping factory instead of propagating. Only the session and
 * task processor are required; the other factories are stored as given. Agents and the recycle bin
 * share the same API call queue. The workspace path builds a root folder model and a view model,
 * then starts its refresh.
 */
using BPAClientServices.Interfaces;
using BPAClientServices.Model;
using BPAClientServices.Model.Containers;
using BPAClientServices.Model.Workspace;
using BPAClientServices.ViewModelBase;
using BPAClientServices.ViewModelBase.Services;
using BPAClientServices.Wrappers;
using FennoRen.Bpa.BpaApi;
using FennoRen.Bpa.BpaApi.Scopes.Agents;
using System;
using System.Collections.Generic;
using System.Security;
using System.Windows;

namespace BPAClientServices
{
    public class ApiFactory
    {
        readonly IBpaSession _session;
        readonly ITaskProcessor _apiCallQueue;
        readonly ContainerSystemUsersFactory _containerSystemUsersFactory;
        readonly ContainerShortcutsFactory _containerShortcutsFactory;
        readonly ContainerGlobalFormulasFactory _containerGlobalFormulasFactory;
        readonly ContainerGlobalFunctionsFactory _containerGlobalFunctionsFactory;
        readonly ContainerGlobalVariablesFactory _containerGlobalVariablesFactory;
        readonly IExportedItemsFactory _exportedItemsFactory;
        readonly IImportedItemsValueExtractor _importedItemsValueExtractor;
        readonly IApplicationWrapper _applicationWrapper;

        public ApiFactory(IBpaSession session,
            ITaskProcessor apiCallQueue,
            ContainerSystemUsersFactory containerSystemUsersFactory,
            ContainerShortcutsFactory containerShortcutsFactory,
            ContainerGlobalFormulasFactory containerGlobalFormulasFactory,
            ContainerGlobalFunctionsFactory containerGlobalFunctionsFactory,
            ContainerGlobalVariablesFactory containerGlobalVariablesFactory,
            IExportedItemsFactory exportedItemsFactory,
            IImportedItemsValueExtractor importedItemsValueExtractor,
            IApplicationWrapper applicationWrapper)
        {
            // The session and queue are checked for null; the remaining dependencies are stored
            // without checks.
            _session = session ?? throw new ArgumentNullException(nameof(session));
            _apiCallQueue = apiCallQueue ?? throw new ArgumentNullException(nameof(apiCallQueue));
            _containerSystemUsersFactory = containerSystemUsersFactory;
            _containerShortcutsFactory = containerShortcutsFactory;
            _containerGlobalFormulasFactory = containerGlobalFormulasFactory;
            _containerGlobalFunctionsFactory = containerGlobalFunctionsFactory;
            _containerGlobalVariablesFactory = containerGlobalVariablesFactory;
            _exportedItemsFactory = exportedItemsFactory;
            _importedItemsValueExtractor = importedItemsValueExtractor;
            _applicationWrapper = applicationWrapper;
        }

        /// <summary>
        /// Calls apiResolver and replaces a SecurityException with default(TAPI), then always runs
        /// sysItemResolver on the result. For reference types, sysItemResolver must therefore
        /// accept null. Exceptions of any other type propagate to the caller.
        /// </summary>
        internal static TSysItem DeliverObjContainer<TAPI, TSysItem>(
            Func<TAPI> apiResolver,
            Func<TAPI, TSysItem> sysItemResolver)
        {
            TAPI apiItem;
            try {
                apiItem = apiResolver();
            }
            catch (SecurityException) {
                apiItem = default;
            }
            return sysItemResolver(apiItem);
        }

        public ContainerSystemUsers GetUsers()
        {
            return DeliverObjContainer(
                () => _session.Users,
                (IUsers apiItem) => _containerSystemUsersFactory(apiItem));
        }

        public ContainerGlobalFormulas GetFormulas()
        {
            return DeliverObjContainer(
                () => _session.Formulas,
                (IGlobalFormulas apiItem) => _containerGlobalFormulasFactory(apiItem));
        }

        public ContainerGlobalFunctions GetFunctions()
        {
            return DeliverObjContainer(
                () => _session.Functions,
                (IGlobalFunctions apiItem) => _containerGlobalFunctionsFactory(apiItem));
        }

        public ContainerGlobalVariables GetVariables()
        {
            return DeliverObjContainer(
                () => _session.Variables,
                (IGlobalVariables apiItem) => _containerGlobalVariablesFactory(apiItem));
        }

        public ContainerShortcuts GetShortcuts()
        {
            // The container is given the fixed name "Shortcuts" along with the shortcut groups.
            return DeliverObjContainer(
                () => _session.ShortcutGroups,
                (IShortcutGroups apiItem) => _containerShortcutsFactory("Shortcuts", apiItem));
        }

        public IExportedItemsFactory GetExportedItemsFactory()
        {
            return _exportedItemsFactory;
        }

        public IImportedItemsValueExtractor GetImportedItems()
        {
            return _importedItemsValueExtractor;
        }

        public AgentsValueExtractor GetAgents()
        {
            // All() runs inside the resolver, so a SecurityException raised while listing agents
            // also becomes a null sequence passed to ContainerAgents.
            return new AgentsValueExtractor(
                _session, DeliverObjContainer(
                () => _session.Agents.All(),
                (IEnumerable<IAgent> apiItem) => new ContainerAgents(_session, "Agents", apiItem, _apiCallQueue)));
        }

        public ContainerRecycleBin GetRecycleBin()
        {
            // RecycleBin is read directly rather than through DeliverObjContainer, so a
            // SecurityException here reaches the caller. The dispatcher's VerifyAccess is passed
            // as a delegate for thread checks.
            return new ContainerRecycleBin(
                _session.RecycleBin,
                _apiCallQueue,
                _applicationWrapper.Dispatcher.VerifyAccess);
        }

        public FolderViewModel GetWorkspace(Action<IEnumerable<ITask>> recycle)
        {
            var rootFolder = DeliverObjContainer(
                () => _session.RootFolder,
                (IFolder apiItem) => apiItem != null ? new FolderApiModel(apiItem, recycle) : null);
            // A null root folder, including one replaced after denied access, yields no workspace
            // at all.
            if (rootFolder == null)
            {
                return null;
            }
            // The dispatcher check here goes through Application.Current, not through the injected
            // application wrapper.
            var state = new WorkspaceViewModel(() => Application.Current.Dispatcher.VerifyAccess(), () => new ObservableCollectionItems());
            var folder = new FolderViewModel(state, rootFolder);
            // The refresh is started before the folder is returned.
            folder.TryRefreshAsync();
            return folder;
        }
    }
}
