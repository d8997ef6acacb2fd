/*
 * Declares the internal contracts of the Bpa API: provider lookup, native store access, task and
 * step editing, variable storage and script generation, along with the native structures, enums
 * and exception-factory delegates these contracts pass around. Nearly every member is an interface
 * or delegate with no behaviour of its own, so the work lives in implementations. The native store
 * interface and structures sit at one end. Chunk-set views such as ITaskChunksSet carry entry
 * data, and repositories and factories take those views to load, save and build task, step and
 * variable objects. The explicit-layout structs and the COM interfaces with fixed Guids mirror
 * native memory and vtables, so field offsets and member order in them are part of the contract.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Xml.Linq;
using FennoRen.Bpa.BpaApi.NativeStructures.Variables;

namespace FennoRen.Bpa.BpaApi {
	using Castle.Core;
	using System;
	using System.Reflection;
	using System.Xml.Linq;

	/// <summary>
	/// Runs a caller-supplied job against the provider found for a guid. The two methods differ in
	/// the info type handed to the job: IProviderInfoBaseGlobal for global lookups and
	/// IProviderInfoBase for configuration lookups.
	/// </summary>
	interface IProviderLookup
	{
		/// <summary>
		/// The caller gets a T back from either the job or the default function. Because the
		/// default is passed as a Func&lt;T&gt; rather than a value, the caller does not build it
		/// up front.
		/// </summary>
		T DoGlobalGuidJob<T>(Guid anyGuid, Func<IProviderInfoBaseGlobal, T> job, Func<T> defaultValue);
		T DoConfigGuidJob<T>(Guid anyGuid, Func<IProviderInfoBase, T> job, Func<T> getDefaultValue);
	}
}

namespace FennoRen.Bpa.BpaApi {
	using System;

	/// <summary>
	/// Answers questions about a provider named by its class guid. The parameter names separate a
	/// global class guid, used for the path lookup, from any class guid, used by the two checks.
	/// </summary>
	interface IProviderTypeDetector {
		/// <summary>
		/// Retrieves the absolute path of the provider by loading the guid of the provider class.
		/// </summary>
		string GetManagedProviderPath(Guid providerGlobalClassGuid);

		/// <summary>
		/// Boolean check that takes the same kind of any-class guid as IsProviderManaged.
		/// </summary>
		bool IsItsdkBasedProvider(Guid providerAnyClassGuid);

		/// <summary>
		/// Checks if the provider indicated by the guid of its class is managed.
		/// </summary>
		bool IsProviderManaged(Guid providerAnyClassGuid);
	}
}
namespace FennoRen.Bpa.BpaApi
{
    /// <summary>
    /// Proxy is typed as object and is settable, so this contract fixes nothing about the proxy's
    /// type.
    /// </summary>
    interface IProxyAware
    {
        object Proxy { get; set; }
    }
}
namespace FennoRen.Bpa.BpaApi
{
    /// <summary>
    /// Joins the server and general run-time and maintenance settings contracts and adds
    /// ToChunkSet. ToChunkSet yields the settings as an IEntryChunksSet, the same form
    /// IServerSettingsInternal produces.
    /// </summary>
    internal interface IRunTimeAndMaintSettingsInternal : IServerRunTimeAndMaintSettings, IRunTimeAndMaintSettings
    {
        IEntryChunksSet ToChunkSet();
    }

}
namespace FennoRen.Bpa.BpaApi
{
    /// <summary>
    /// Lists stored items of one entry type within a scope. Each result is an
    /// IEntryChunksSetWithId, so it carries its own id along with its data.
    /// </summary>
    interface IScopedConfigStore
    {
        IEnumerable<IEntryChunksSetWithId> ListItems(EntryScopeEnum type, Guid guidEntryType);
    }
}
namespace FennoRen.Bpa.BpaApi
{
    /// <summary>
    /// A single switch that turns on every notification at once; this contract offers no call to
    /// turn them off.
    /// </summary>
    interface IServerNotifications
    {
        void EnableAllNotifications();
    }

}
namespace FennoRen.Bpa.BpaApi
{

    interface IServerSettingsInternal : IServerSettings
    {
        IEntryChunksSet ToChunkSet();
    }
}
namespace FennoRen.Bpa.BpaApi
{
    interface IServerTimeSource
    {
        IServerTime RequestServerTime();
    }

}
namespace FennoRen.Bpa.BpaApi {
	/// <summary>
	/// ValidateName returns nothing, so the only way it can reject a name is by throwing.
	/// ITaskNamingPolicy has the same shape.
	/// </summary>
	interface IShortcutNamingPolicy {
		void ValidateName(string name);
	}
}
namespace FennoRen.Bpa.BpaApi {
	using System;
	using System.Reflection;
	using System.Runtime.InteropServices;
	using System.Xml.Linq;

	/// <summary>
	/// Builds IEntryId values either from a scope, a type guid and a numeric id, or by converting a
	/// native IWENTRYID_DOMAIN.
	/// </summary>
	interface ISpecializedEntryIdPrettyToStringFactory {
		IEntryId CreateFromExplicitValues(EntryScopeEnum scope, Guid type, uint id);
		IEntryId CreateFromInteropEntryId(IWENTRYID_DOMAIN entryId);
	}
}
namespace FennoRen.Bpa.BpaApi {
	using System.Xml.Linq;

	interface ISpecializedFlowEdgeFactory {
		/// <summary>
		/// The edge runs from one entry id to another. isElse marks the else branch,
		/// conditionScript holds the condition text, and xCustomData carries extra XML beside the
		/// label and description.
		/// </summary>
		IFlowEdge CreateFlowEdge(IEntryId from, IEntryId to, bool isElse, string conditionScript, string label, string description, XElement xCustomData);
	}
}
namespace FennoRen.Bpa.BpaApi {
	using System;
	using System.Reflection;
	using System.Runtime.InteropServices;
	
	/// <summary>
	/// Supplies folder permission specialized object factory methods.
	/// </summary>
	interface ISpecializedFolderPermissionFactory
	{
		/// <summary>
		/// Creates a folder permission instance for the specified folder id, bpa folder permission structure and folder permission store configuration data repository.
		/// </summary>
		/// <param name="folderId">The folder id linked to the specified Bpa folder permission structure.</param>
		/// <param name="_folderPermissions">A Bpa permission structure.</param>
		/// <param name="permissionRepository">A configuration data repository related with the permission store.</param>
		IFolderPermission CreateFolderPermission(IEntryId folderId, NativeStructures.FOLDER_PERMISSIONS_DOMAIN _folderPermissions, IPermissionDataRepository permissionRepository);
	}
}
namespace FennoRen.Bpa.BpaApi
{
    using System;
    using System.Reflection;
    using System.Runtime.InteropServices;

    /// <summary>
    /// Builds the permissions view of a folder from two ids: the folder and its permissions entry.
    /// ISpecializedFolderPermissionFactory, by contrast, takes a native permission structure plus a
    /// repository.
    /// </summary>
    interface ISpecializedFolderPermissionsFactory
    {
        IFolderPermissions CreateFolderPermissions(IEntryId folderId, IEntryId permissionId);
    }
}
namespace FennoRen.Bpa.BpaApi {
	using System;

	using Castle.Core.Logging;
	
	using Castle.Core;

	interface ISpecializedNativeUserFactory {
		/// <summary>
		/// Builds an INativeUser from an entry id and that user's chunk data, which the caller has
		/// already loaded.
		/// </summary>
		INativeUser New(IEntryId entryId, IEntryChunksSet userData);
	}
}
namespace FennoRen.Bpa.BpaApi {
	using System;
	using System.Collections.Generic;
	using System.Xml.Linq;
	interface ISpecializedStepLinkFactory {
		/// <summary>
		/// Besides the link's own entry id and chunks, the factory receives the sequence of
		/// existing steps.
		/// </summary>
		IStepLink NewStepLink(IEntryId entryId, IEntryChunksSet chunks, IEnumerable<IStep> steps);
	}
}
namespace FennoRen.Bpa.BpaApi {
	interface ISpecializedTaskRunFactory {
		/// <summary>
		/// Takes both the task id and the task variables as functions rather than as values.
		/// </summary>
		ITaskRun NewTaskRun(Func<uint> getTaskId, Func<ITaskVariables> getTaskVariables);
	}
}
namespace FennoRen.Bpa.BpaApi {
	using System;


	/// <summary>
	/// Example: a fragment such as " AND Status = 1" can be appended straight after an existing
	/// WHERE predicate. A fragment that starts with a column name would sit next to the previous
	/// predicate with no operator between them and produce invalid SQL.
	/// </summary>
	public interface ISqlConditionProvider
	{
		/// <summary>
		/// Gets a conditional part of an sql where condition. Must start with a logical operator.
		/// </summary>
		string ToWhereClauseSqlCondition();
	}
}
namespace FennoRen.Bpa.BpaApi {
	using System;
	using System.Drawing;

	/// <summary>
	/// Point? lets a step have no design position at all, and the remark limits when that unset
	/// state may be assigned.
	/// </summary>
	interface IStepDesignLocation {
		/// <remarks>Null cannot be assigned when the step is linked.</remarks>
		Point? Location { get; set; }
	}
}
namespace FennoRen.Bpa.BpaApi {
    using System;
    using System.Collections.Generic;
    using System.Diagnostics.CodeAnalysis;
    using System.Linq;
    using System.Xml.Linq;

    using Castle.Core.Logging;
    using Castle.Core;

    interface IStepImportDataRemapping
    {
        /// <summary>
        /// Import and export take the same three arguments: the step's tool configuration data, a
        /// delegate that maps entry ids, and the globals config store. IToolConfig declares the
        /// same pair without the configuration argument.
        /// </summary>
        void ImportDataRemapping(IToolConfigData configData, EntryIdMapperDelegate entryIdMapper, IConfigStore globalsConfigStore);
        void ExportDataRemapping(IToolConfigData configData, EntryIdMapperDelegate entryIdMapper, IConfigStore globalsConfigStore);
    }
}
namespace FennoRen.Bpa.BpaApi {
	using System.Collections.Generic;
	using System.Xml.Linq;
	/// <summary>
	/// Adds the link's custom XML to the public step-link target and named-item contracts.
	/// </summary>
	interface IStepLinkTargetInternal : IStepLinkTarget, INamedItem {
		XElement XCustomData { get; }
	}
}
namespace FennoRen.Bpa.BpaApi {

	/// <summary>
	/// Every change to a link goes through this manager, with the link passed as the first
	/// argument. LinkTargetFactory hands the manager to each link it creates.
	/// </summary>
	interface IStepLinksManager {
		void Delete(IStepLinkTarget stepLink);
		/// <summary>
		/// Unlike ChangeIsElse, which returns nothing, SetAsElse defaults isElse to true and
		/// returns a bool.
		/// </summary>
		bool SetAsElse(IStepLinkTarget stepLink, bool isElse = true);
		void ChangeLabel(IStepLinkTarget stepLink, string label);
		void ChangeDescription(IStepLinkTarget stepLink, string description);
		void ChangeIsElse(IStepLinkTarget stepLink, bool isElse);
		void ChangeScript(IStepLinkTarget stepLink, string script);
		void ChangeTarget(IStepLinkTarget stepLink, IStepEditor newTarget);
	}
}
namespace FennoRen.Bpa.BpaApi {
	using System;

	interface IStepParametersMappingSpecializedFactory {
		/// <param name="parameterMap">parameterMap.DestParamInfo.szParamName holds the target parameter name.
		/// <para>parameterMap.FromParamInfo.szParamName holds the source parameter name.</para>
		/// <para>When parameterMap.FromParamInfo.szParamName is set to "Output", value for parameterMap.FromParamInfo.szActionName is ignored and must be empty. In such case, the output of the called action should be used as source.</para>
		/// </param>
		IStepParameterMapping NewMapping(ParameterMap parameterMap);
	}
}
namespace FennoRen.Bpa.BpaApi {
	using System.Collections.Generic;
	using System.Xml.Linq;
	/// <summary>
	/// A directed graph of step links. LinkTo and UnlinkTo work on one source/target pair,
	/// UnlinkAllFrom and UnlinkAllTo clear one side, and FromEdges lists a source's outgoing links.
	/// </summary>
	interface IStepsGraph {
		IStepLinkTarget LinkTo(IStepEditor sourceStep, IStepEditor targetStep, bool isElse, string conditionString, string label, string description, XElement customData);
		/// <summary>
		/// Shorter overload with no else flag, condition, label, description or custom data.
		/// </summary>
		IStepLinkTarget LinkTo(IStepEditor sourceStep, IStepEditor targetStep);
		/// <summary>
		/// Lets a caller test a source/target pair before calling LinkTo.
		/// </summary>
		bool CanLinkTo(IStepEditor sourceStep, IStepEditor targetStep);
		void UnlinkTo(IStepEditor sourceStep, IStepEditor targetStep);
		void UnlinkAllFrom(IStepEditor sourceStep);
		void UnlinkAllTo(IStepEditor sourceStep);
		/// <summary>
		/// Each edge is returned as a pair, with a step editor as the key and the link target as
		/// the value.
		/// </summary>
		IEnumerable<KeyValuePair<IStepEditor, IStepLinkTarget>> ToEdges();
		IEnumerable<IStepLinkTarget> FromEdges(IStepEditor sourceStep);
	}
}
namespace FennoRen.Bpa.BpaApi {
	using System;
	using System.Diagnostics.CodeAnalysis;
	using System.Reflection;
	using System.Runtime.InteropServices;

	/// <summary>
	/// A native-style store interface. Results come back through out parameters and data buffers
	/// are raw IntPtr values, so turning those buffers into managed data is left to the caller.
	/// </summary>
	public interface IStoreMainDomain {
		void InitStore(_STORETYPE_DOMAIN StoreType);

		/// <summary>
		/// The new id comes back through pEntryID. SaveEntry then writes the entry's data together
		/// with its parent, a user data word and cbData, the byte count of the buffer at lpbData.
		/// </summary>
		void CreateEntry(ENTRYTYPE_DOMAIN etEntryType, Guid guidEntryType, [Out] out IWENTRYID_DOMAIN pEntryID);

		void SaveEntry(IWENTRYID_DOMAIN eidEntry, IWENTRYID_DOMAIN eidParent, uint dwUserData, uint cbData, IntPtr lpbData);

		/// <summary>
		/// dwEntries gives the number of entries at prgEntries.
		/// </summary>
		void SaveMultipleEntries(uint dwEntries, IntPtr prgEntries);

		/// <summary>
		/// The parent id is passed by ref. The user data word and the data size come back as out
		/// values, and the data is written through the lppbData pointer.
		/// </summary>
		void OpenEntry(IWENTRYID_DOMAIN eidEntry, IntPtr LOCKINFO, ref IWENTRYID_DOMAIN lpeidParent, [Out] out uint lpdwUserData, [Out] out uint lpcbData, IntPtr lppbData);

		void DeleteEntry(IWENTRYID_DOMAIN eidEntry);
		void LookupEntry(ENTRYTYPE_DOMAIN etEntryType, Guid guidEntryType, uint dwStringNum, string szLookupStr, [Out] out IWENTRYID_DOMAIN lpeidEntry);

		/// <summary>
		/// A search starts with one of the FindFirst methods and continues with FindNext. FindNext
		/// takes no context handle.
		/// </summary>
		void FindFirstByGUID(Guid guidEntryType, [Out] out IWENTRYID_DOMAIN lpeidEntry, [Out] out uint lpcbData, IntPtr lppbData);

		/// <summary>
		/// Here the entry type and guid filters are passed as IntPtr, whereas LookupEntry takes
		/// them as ENTRYTYPE_DOMAIN and Guid values.
		/// </summary>
		void FindFirstByParent(IWENTRYID_DOMAIN eidParent, IntPtr lpetEntryType, IntPtr lpguidEntryType, [Out] out IWENTRYID_DOMAIN lpeidEntry, [Out] out uint lpcbData, IntPtr lppbData);
		void FindNext([Out] out IWENTRYID_DOMAIN lpeidEntry, [Out] out uint lpcbData, IntPtr lppbData);

		void UnlockEntry(IWENTRYID_DOMAIN eidEntry);

		/// <summary>
		/// The lock state comes back as an int flag, with the lock's details in a LOCKINFO_DOMAIN.
		/// </summary>
		void GetLockInfo(IWENTRYID_DOMAIN eidEntry, [Out] out int lpbLocked, out LOCKINFO_DOMAIN lpLockInfo);

		/// <summary>
		/// BeginTrans starts a transaction, and CommitTrans or RollbackTrans ends it.
		/// </summary>
		void BeginTrans();
		void CommitTrans();
		void RollbackTrans();

		/// <summary>
		/// The Ctx variants return a handle in lphCtx. CtxFindNext and CtxLookupNextEntry take that
		/// handle to continue the search, and CloseCtxHandle receives it at the end, so the search
		/// state is named by a value the caller holds.
		/// </summary>
		void CtxFindFirstByGUID(out IntPtr lphCtx, Guid guidEntryType, [Out] out IWENTRYID_DOMAIN lpeidEntry, [Out] out uint lpcbData, IntPtr lppbData);

		void CtxFindFirstByParent(out IntPtr lphCtx, IWENTRYID_DOMAIN eidParent, IntPtr lpetEntryType, IntPtr lpguidEntryType, [Out] out IWENTRYID_DOMAIN lpeidEntry, [Out] out uint lpcbData, IntPtr lppbData);
		void CtxFindNext(IntPtr hCtx, [Out] out IWENTRYID_DOMAIN lpeidEntry, [Out] out uint lpcbData, IntPtr lppbData);
		void CloseCtxHandle(IntPtr hCtx);
		void CtxLookupEntry(out IntPtr lphCtx, ENTRYTYPE_DOMAIN etEntryType, Guid guidEntryType, uint dwStringNum, string szLookupStr, [Out] out IWENTRYID_DOMAIN lpeidEntry);
		void CtxLookupByParent(out IntPtr lphCtx, IWENTRYID_DOMAIN eidParent, ENTRYTYPE_DOMAIN etEntryType, Guid guidEntryType, uint dwStringNum, string szLookupStr, [Out] out IWENTRYID_DOMAIN lpeidEntry);
		void CtxLookupNextEntry(IntPtr hCtx, [Out] out IWENTRYID_DOMAIN lpeidEntry);

		/// <summary>
		/// The type and guid filters are passed by ref, and the number of children comes back
		/// through lpdwEntries.
		/// </summary>
		void OpenChildrenByParent(IWENTRYID_DOMAIN eidParent, ref ENTRYTYPE_DOMAIN lpetEntryType, ref Guid lpguidEntryType, [Out] out uint lpdwEntries, IntPtr pprgEntries);
		void RecursiveDelete(IWENTRYID_DOMAIN eidParent, IntPtr lpetEntryType, IntPtr lpguidEntryType);
		void IsChildEntry(IWENTRYID_DOMAIN eidParent, IWENTRYID_DOMAIN eidEntry);
		/// <summary>
		/// Takes the entry count and the first id by ref, and receives the entries through
		/// pprgEntries.
		/// </summary>
		void OpenMultipleEntries(uint dwEntries, ref IWENTRYID_DOMAIN prgEntryIDs, IntPtr pprgEntries);
	}
}
namespace FennoRen.Bpa.BpaApi {
	using System;
	using System.Collections.Generic;
	using System.Diagnostics.CodeAnalysis;
	using System.Reflection;
	using System.Runtime.InteropServices;

	/// <summary>
	/// ApplySecurity maps a sequence of items to a sequence, and the second overload does so within
	/// a scope entry. The RaiseIf methods return nothing, so a refused operation can only surface
	/// as an exception.
	/// </summary>
	interface IStoreSecurity {
		IEnumerable<IEntryChunksSetWithId> ApplySecurity(IEnumerable<IEntryChunksSetWithId> itemsProvider);

        IEnumerable<IEntryChunksSetWithId> ApplySecurity(IEntryId scopeEntryId, IEnumerable<IEntryChunksSetWithId> itemsProvider);

        void RaiseIfOpenEntryNotAllowed(IEntryId entryId);
		void RaiseIfDeleteEntryNotAllowed(IEntryId entryId);
		void RaiseIfSaveEntryNotAllowed(IEntryId entryId);
		/// <summary>
		/// This overload also receives the parent id the entry would be saved under.
		/// </summary>
		void RaiseIfSaveEntryNotAllowed(IEntryId entryId, IEntryId parentId);
	}
}
namespace FennoRen.Bpa.BpaApi {
	using System;

	using FennoRen.Bpa.BpaApi.NativeStructures.Variables;
	/// <example>Such objects are returned by ITaskVariable.ValueContainer</example>
	interface IStringVariableValue {

		/// <param name="isEncrypted">Pass TaskVariable.IsEncrypted value.</param>
		string ToRawValue(string rawValue, bool isEncrypted = false);
        /// <param name="isEncrypted">Pass TaskVariable.IsEncrypted value.</param>
		string FromRawValue(string rawValue, bool isEncrypted = false);
	}
}
namespace FennoRen.Bpa.BpaApi
{
    using System.Collections.Generic;
    /// <summary>
    /// Reads the subkey names under a path and a named string value at a path.
    /// </summary>
    interface ISystemRegistry32
    {
        IEnumerable<string> GetSubKeyNames(string path);
        string GetStringValue(string path, string name);
    }
}
namespace FennoRen.Bpa.BpaApi {
	using System;
	using System.Reflection;

	/// <summary>
	/// Provides access to variables owned by the system explorer tool.
	/// </summary>
	interface ISystemVariableAccessor
	{
		/// <summary>
		/// Every call is scoped by bstrContext, and RemoveAllVariables clears a whole context.
		/// GetVariable returns its value through an out parameter, whereas
		/// IVariableAccessor.GetVariable returns it directly.
		/// </summary>
		void SetVariable(string bstrContext, string bstrVarName, object varValue);
		void GetVariable(string bstrContext, string bstrVarName, out object pVarVal);
		void RenameVariable(string bstrContext, string bstrVarName, string bstrNewVarName);
		void RemoveVariable(string bstrContext, string bstrVarName);
		void RemoveAllVariables(string bstrContext);
	}
}
namespace FennoRen.Bpa.BpaApi
{
    using global::System.Runtime.InteropServices;
    using global::System.Diagnostics;
    using global::System.Collections;

    /// <summary>
    /// A COM-style collection shape: an enumerator, a Count and an indexer keyed by object.
    /// ITCAPITaskFoldersDomain, ITCAPITaskItemsDomain and ITCAPITaskVariablesDomain repeat this
    /// shape.
    /// </summary>
    internal interface ITCAPICategoriesDomain
    {
        IEnumerator GetEnumerator();

        int Count { get; }

        ITCAPICategoryDomain this[object Lookup] { get; }
    };
}
namespace FennoRen.Bpa.BpaApi
{
    using global::System.Runtime.InteropServices;
    using global::System.Diagnostics;

    internal interface ITCAPICategoryDomain
    {
        string Name { get; }

        string Description { get; }
    };
}
namespace FennoRen.Bpa.BpaApi
{
    using global::System.Runtime.InteropServices;

    /// <summary>
    /// With InterfaceIsIUnknown, COM reaches these members by vtable slot in declaration order.
    /// Reordering or inserting members therefore changes which native method is called, and the
    /// Guid must match the native interface id.
    /// </summary>
    [Guid("D62B2C77-511F-4a8c-965B-C0A490702640"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    internal interface ITCAPIContext
    {
        /// <summary>
        /// The current user's entry id comes back through an out parameter.
        /// </summary>
        void GetUserEntryID([Out] out IWENTRYID_DOMAIN peidUser);
    };
}
namespace FennoRen.Bpa.BpaApi
{
    using global::System.Runtime.InteropServices;

    [Guid("280D8E23-E784-4031-855D-63C8CC94F2DF"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    internal interface ITCAPIExtendedAccess
    {
        /// <summary>
        /// dwObjID selects which extended object is returned.
        /// </summary>
        IUnknown GetExtendedObject(uint dwObjID);
    };
}
namespace FennoRen.Bpa.BpaApi
{
    using global::System.Runtime.InteropServices;

    internal interface ITCAPISessionDomain
    {
        /// <summary>
        /// The task path id is typed as object.
        /// </summary>
        ITCAPITaskItemDomain OpenTaskItem(object TaskPathID);
    };
}
namespace FennoRen.Bpa.BpaApi
{
    using global::System.Runtime.InteropServices;

    /// <summary>
    /// The events below carry plain ints. InstanceID in the completion events has the same name and
    /// type as the argument RunAsync takes.
    /// </summary>
    internal delegate void ITCAPISessionEventsDomain_APINotifyEventHandler(int lNotifyInfo);

    /// <summary>
    /// Like NotifyAsyncCallComplete, but it also reports lTaskRunStatus.
    /// </summary>
    internal delegate void ITCAPISessionEventsDomain_NotifyAsyncCallComplete2EventHandler(int InstanceID, int lTaskRunStatus);

    internal delegate void ITCAPISessionEventsDomain_NotifyAsyncCallCompleteEventHandler(int InstanceID);

    internal interface ITCAPISessionEventsDomain
    {
        event ITCAPISessionEventsDomain_NotifyAsyncCallCompleteEventHandler NotifyAsyncCallComplete;
        event ITCAPISessionEventsDomain_APINotifyEventHandler APINotify;
        event ITCAPISessionEventsDomain_NotifyAsyncCallComplete2EventHandler NotifyAsyncCallComplete2;
    }
}
namespace FennoRen.Bpa.BpaApi
{
    using global::System.Runtime.InteropServices;


    /// <summary>
    /// A folder node that exposes its child folders, its task items and its categories as
    /// collections.
    /// </summary>
    internal interface ITCAPITaskFolderDomain
    {
        string Name { get; }

        ITCAPITaskFoldersDomain ChildFolders { get; }

        ITCAPITaskItemsDomain Contents { get; }

        ITCAPICategoriesDomain Categories { get; }
    };
}
namespace FennoRen.Bpa.BpaApi
{
    using global::System.Runtime.InteropServices;
    using global::System.Diagnostics;
    using global::System.Collections;

    internal interface ITCAPITaskFoldersDomain
    {
        IEnumerator GetEnumerator();

        int Count { get; }

        ITCAPITaskFolderDomain this[object Lookup] { get; }
    };
}
namespace FennoRen.Bpa.BpaApi
{
    using global::System.Runtime.InteropServices;

    /// <summary>
    /// Offers three ways to start a task: RunSync, RunAsync with a caller-chosen InstanceID, and
    /// QueueTask.
    /// </summary>
    internal interface ITCAPITaskItemDomain
    {
        void Reload(int lReserved);

        void RunSync();

        void RunAsync(int InstanceID);

        void QueueTask();

        string Name { get; }

        int TaskID { get; }

        /// <summary>
        /// Disabled is the only settable property on a task item.
        /// </summary>
        bool Disabled { get; set; }

        string TaskOwner { get; }

        string Description { get; }

        ITCAPITaskVariablesDomain Variables { get; }

        int LastTaskRunStatus { get; }
    };
}
namespace FennoRen.Bpa.BpaApi
{
    using global::System.Runtime.InteropServices;
    using global::System.Diagnostics;
    using global::System.Collections;

    internal interface ITCAPITaskItemsDomain
    {
        IEnumerator GetEnumerator();

        int Count { get; }

        ITCAPITaskItemDomain this[object Lookup] { get; }
    };
}
namespace FennoRen.Bpa.BpaApi
{
    using global::System.Runtime.InteropServices;

    /// <summary>
    /// Public, unlike its sibling collection types. Value and ParameterValue are set separately,
    /// and Parameter flags whether the variable is a parameter.
    /// </summary>
    public interface ITCAPITaskVariableDomain
    {
        string Name { get; }

        string Description { get; }

        bool Parameter { get; }

        object Value { get; set; }

        object ParameterValue { get; set; }
    };
}
namespace FennoRen.Bpa.BpaApi
{
    using global::System.Runtime.InteropServices;
    using global::System.Diagnostics;
    using global::System.Collections;

    /// <summary>
    /// Adds Reload and UpdateStore to the collection shape.
    /// </summary>
    internal interface ITCAPITaskVariablesDomain
    {
        IEnumerator GetEnumerator();

        void Reload();

        void UpdateStore();

        int Count { get; }

        ITCAPITaskVariableDomain this[object Lookup] { get; }
    };
}
namespace FennoRen.Bpa.BpaApi
{
    using System;
    using System.Numerics;
    using System.Runtime.InteropServices;

    interface ITVVDChunksSetBuilder
    {
        /// <summary>
        /// Builds the byte form of the variable values for the given entry.
        /// </summary>
        byte[] BuildVarVals(IEntryId entryId, ITaskVariable[] variables);
    }
}
namespace FennoRen.Bpa.BpaApi {
    using System;
    using System.Numerics;
    using System.Xml.Linq;

    /// <summary>
    /// A typed view over InnerChunksSet. Several byte arrays sit beside separate Int32 counts, such
    /// as Functions and FunctionsNumber, and a setter on one leaves the other as it was.
    /// </summary>
    internal interface ITaskChunksSet
    {
        IEntryChunksSet InnerChunksSet { get; }
        Int32 ProvidersNumber { get; set; }
        Boolean IsAutoChoosingStart { get; set; }
        DateTime CreatedAt { get; set; }
        String CreatedByCachedUserName { get; set; }
        IEntryId CreatedBy { get; set; }
        String Description { get; set; }
        Boolean IsFreeTypeMode { get; set; }
        Boolean IsDisabled { get; set; }
        Int32 FunctionsNumber { get; set; }
        Byte[] Functions { get; set; }
        Byte[] Categories { get; set; }
        Int32 CategoriesNumber { get; set; }
        Int32 IconNumber { get; set; }
        Guid LoggingGuid { get; set; }
        IEntryId ModifiedBy { get; set; }
        DateTime ModifiedAt { get; set; }
        String ModifiedByCachedUserName { get; set; }
        String Name { get; set; }
        String OwnerCachedUserName { get; set; }
        IEntryId Owner { get; set; }
        Byte[] PermittedRunTimes { get; set; }
        String Script { get; set; }
        String Copyright { get; set; }
        String CopyrightPassword { get; set; }
        Int32 CompatibilityVersion { get; set; }
        Int32 FormulaNumber { get; set; }
        Byte[] Formulas { get; set; }
        DateTime Time { get; set; }
        Int32 TaskVariablesNumber { get; set; }
        Byte[] TaskVariablesValues { get; set; }
        Byte[] TaskVariables { get; set; }
        DateTime UpdatedAt { get; set; }
        Version Version { get; set; }
        IEntryId PermissionsEntryId { get; set; }
        Boolean IsDebugEnabled { get; set; }
        Int32 MaxInstances { get; set; }
        Int32 MaxConsecutiveFailures { get; set; }
        UInt32 Timeout { get; set; }
        Int32 ExcludedNationalHolidaysNumber { get; set; }
        Byte[] ExcludedNationalHolidays { get; set; }
        /// <summary>
        /// LastRunHResult is read-only and nullable, unlike the settable properties around it.
        /// </summary>
        Int32? LastRunHResult { get; }
        XElement CustomData { get; set; }
    }
}
namespace FennoRen.Bpa.BpaApi {
	using System.Collections.Generic;
	using System.Xml.Linq;

	/// <summary>
	/// The editing view of a task's steps: the link graph, the available steps and the start step.
	/// RecalculateStartStep can change the start step, and OnStartStepChanged signals changes.
	/// </summary>
	interface ITaskControlFlow {
		IStepsGraph FlowGraph { get; }
		IAvailableStepsList AvailableSteps { get; }
		IEnumerable<IInternalStepEditor> AvailableVisibleActionSteps { get; }
		IStepEditor StartStep { get; set; }
		void RecalculateStartStep();
		event StartStepChangedDelegate OnStartStepChanged;
	}
}
namespace FennoRen.Bpa.BpaApi {
	using System;

	/// <summary>
	/// Three creation paths: directly on the store, in memory only, or as a copy of sourceTask
	/// placed in targetFolderId under targetName.
	/// </summary>
	interface ITaskCreator {
		ITask CreateNewOnStore(IEntryId folderId, string name);
		ITask CreateNewInMemory(IEntryId folderId, string name);
		ITask CreateFromTask(IEntryId targetFolderId, string targetName, ITask sourceTask);
	}
}
namespace FennoRen.Bpa.BpaApi {
    using System;
    using System.Collections.Generic;
    using System.Xml.Linq;

    interface ITaskDataRepository {
		/// <remarks>The lower the id is, the older data is.</remarks>
		IStoreEdgeId Save(IStoreEdgeId id, ITaskChunksSet data, IEnumerable<ITaskVariable> variables);
		void SaveDisabledState(IStoreEdgeId id, ITaskChunksSet data, IEnumerable<ITaskVariable> variableValues);
		void Delete(IEntryId entryId);
		ITaskChunksSet Load(IEntryId entryId);
		/// <summary>
		/// onEntryJob receives each entry's id and chunk set and answers with a bool. The results
		/// come back as tuples of id and chunk set.
		/// </summary>
		IEnumerable<Tuple<IEntryId, ITaskChunksSet>> ListItems(Func<IEntryId, ITaskChunksSet, bool> onEntryJob);
	}
}
namespace FennoRen.Bpa.BpaApi {
	internal interface ITaskDesignStoreUpdater {
        /// <summary>
        /// Receives the task id, its chunk set and its control flow together.
        /// </summary>
        void Update(IEntryId taskEntryId, ITaskChunksSet taskChunksSet, ITaskControlFlow controlFlow);
	}
}
namespace FennoRen.Bpa.BpaApi
{
    interface ITaskDisabledReader {
        void Read(IEntryId taskEntryId, ITaskChunksSet taskChunksSet);
	}
}
namespace FennoRen.Bpa.BpaApi {
	using System.Xml.Linq;

	interface ITaskEditorFromTaskDesignFactory {
		/// <summary>
		/// Both methods take a flow repository and the auto-choose-start flag. One builds an empty
		/// editor, the other builds an editor from an ITaskDesign.
		/// </summary>
		ITaskEditor CreateEmptyTaskEditor(IEntryId taskId, ITaskFlowRepository taskScriptModelRepositry, bool IsAutoChoosingStart);
		ITaskEditor CreateTaskEditorFromTaskDesign(IEntryId taskId, ITaskDesign taskDesign, ITaskFlowRepository scriptModel, bool IsAutoChoosingStart);
	}
}
namespace FennoRen.Bpa.BpaApi {
	using System;
	using System.Xml.Linq;

	interface ITaskFactory {
		/// <summary>
		/// Overloads for a raw IEntryChunksSet or an already typed ITaskChunksSet.
		/// </summary>
		ITask CreateTask(IStoreEdgeId taskEdgeId, IEntryChunksSet chunksSet);
		ITask CreateTask(IStoreEdgeId taskEdgeId, ITaskChunksSet taskChunksSet);
	}
}
namespace FennoRen.Bpa.BpaApi {
	interface ITaskFlowRepository {
		/// <summary>
		/// throwFlowErrors is also passed through ITaskScriptFactory and
		/// ITaskScriptGenerator.GenerateScript.
		/// </summary>
		void Save(bool isAutoChoosingStartStep, ITaskControlFlow controlFlow, bool throwFlowErrors);
	}
}
namespace FennoRen.Bpa.BpaApi {
	using System;

	interface ITaskFormulasFactory {
		/// <summary>
		/// Receives the task model through a function rather than as a value, as
		/// ITaskFunctionsFactory and ITaskVariablesFactory do.
		/// </summary>
		ITaskFormulas CreateTaskFormulas(Func<ITaskChunksSet> getModel);
	}
}
namespace FennoRen.Bpa.BpaApi
{
    interface ITaskFunctionsCreationServiceProvider
    {
        ITaskSubroutineCreationService<
            ITaskFunction,
            NativeStructures.TASKFUNCTION_DOMAIN>
            Service { get; }
    }
}
namespace FennoRen.Bpa.BpaApi
{
	using System;

	interface ITaskFunctionsFactory {
		ITaskFunctions CreateTaskFunctions(Func<ITaskChunksSet> getModel);
    }
}
namespace FennoRen.Bpa.BpaApi {
	interface ITaskNamingPolicy {
		void ValidateName(string name);
	}
}
namespace FennoRen.Bpa.BpaApi {
	interface ITaskScriptFactory {
		/// <returns><c>true</c> when the task can be started; <c>false</c> when the task depends on interactive user input to start it.</returns>
		bool TryGenerateTaskScript(ITaskControlFlow controlFlow, out string script, bool throwFlowErrors);
	}
}
namespace FennoRen.Bpa.BpaApi
{
    using System;
    using System.Linq;

    /// <summary>
    /// Builds script text from numbered entries. The Add methods register decisions, action calls
    /// and event calls, and the Set methods connect them by dwToId. GenerateScript takes the start
    /// entry id, and GetScript returns the text.
    /// </summary>
    interface ITaskScriptGenerator
    {
        /// <summary>
        /// Conditional flows carry an expression index, the expression text and an else flag.
        /// Action and event flows carry only the target id.
        /// </summary>
        void SetCondEntryFlow(int dwEntryId, int dwExprIdx, string szExpr, int dwToId, bool bIsElse);

        void SetActionOrEventEntryFlow(int dwEntryId, int dwToId);

        void AddDecisionEntry(int dwEntryId, int dwExpressions, string szDecisionName);

        /// <summary>
        /// pParamMap supplies the parameter mappings for the call, and bHasOutput marks whether the
        /// action yields an output.
        /// </summary>
        void AddActionCallEntry(int dwEntryId, string szActionName, ParameterMap[] pParamMap, bool bHasOutput);

        void AddEventCallEntry(int dwEntryId, string szEventName);

        string GetScript();

        void GenerateScript(int dwStartId, bool throwFlowErrors);
    }
}
namespace FennoRen.Bpa.BpaApi {
    using System;
    using System.Collections.Generic;

    /// <summary>
    /// Read-only model of a script: the start action, all actions and the connections between them.
    /// </summary>
    interface ITaskScriptModel {
        ScriptAction StartAction { get; }

        IEnumerable<ScriptAction> GetActions();

        IEnumerable<ScriptConnection> GetConnections();
    }
}
namespace FennoRen.Bpa.BpaApi
{
    internal interface ITaskScriptModelFromEditorModelFactory
    {
        /// <summary>
        /// Try pattern: the model comes back through an out parameter, and the bool reports whether
        /// one was produced.
        /// </summary>
        bool TryCreateTaskScriptModel(ITaskControlFlow controlFlow, out TaskScriptModel model);
    }
}
namespace FennoRen.Bpa.BpaApi
{
    using System;
    interface ITaskSubroutineCreationService<TObject, TNativeItem> where TObject: class
    {
        TObject CreateNewInMemory(String name);
    }
}
namespace FennoRen.Bpa.BpaApi
{
    using System.Collections.Generic;
    /// <summary>
    /// The struct constraint means native items are handled as values; Save receives the whole
    /// sequence in one call.
    /// </summary>
    interface ITaskSubroutineDataRepository<TNativeItem> where TNativeItem: struct
    {
        IEnumerable<TNativeItem> ListItems();
        void Save(IEnumerable<TNativeItem> subroutines);
    }
}
namespace FennoRen.Bpa.BpaApi
{
    using System;
    /// <summary>
    /// Handlers receive the original name first and the new name second, in the order
    /// RaiseNameChanged takes them.
    /// </summary>
    interface ITaskSubroutineEventAggregator
    {
        event Action<String, String> OnNameChanged;
        void RaiseNameChanged(String originalName, String newName);
    }
}
namespace FennoRen.Bpa.BpaApi
{
    using System.Collections.Generic;
    /// <summary>
    /// A name-keyed store of native subroutine data. ITaskVariableConfigurationItemsRepository has
    /// the same shape for TASKVARIABLE_DOMAIN.
    /// </summary>
    interface ITaskSubroutinesItemsRepository<TNativeData>
        where TNativeData : struct, INativeSubroutineDomain
    {
        void Save(string name, TNativeData data);
        TNativeData Load(string name);
        void Delete(string name);
        IEnumerable<TNativeData> All { get; }
    }
}
namespace FennoRen.Bpa.BpaApi
{
    internal interface ITaskVariableBehaviour : IVariableBehaviour
    {
        /// <summary>
        /// Binds the behaviour to its owner task and to the variable's chunk set.
        /// </summary>
        void SetModel(IEntryId ownerTaskId, ITaskVariableChunksSet chunksSet);

        bool IsTaskInstance { get; set; }
        string DefaultValue { get; set; }
        VariableParameterType ParameterType { get; set; }
        Guid CustomVariableType { get; }
    }
}
namespace FennoRen.Bpa.BpaApi
{
    using FennoRen.Bpa.BpaApi.NativeStructures.Variables;
    using System;

    interface ITaskVariableChunksSet
        : ICommonVariableChunksSet
    {
        /// <summary>
        /// InnerConfig exposes the native structure read-only, while the other members here are
        /// settable.
        /// </summary>
        TASKVARIABLE_DOMAIN InnerConfig { get; }

        TASKVARIABLECATEGORY_DOMAIN Category { get; set; }

        TASKPARAMFLAGS_DOMAIN ParameterType { get; set; }

        bool IsPersisted { get; set; }

        object Value { get; set; }

        Guid InstanceId { get; set; }

        string RawDefaultValue { get; set; }
    }
}
namespace FennoRen.Bpa.BpaApi {
	using System.Collections.Generic;

	using FennoRen.Bpa.BpaApi.NativeStructures.Variables;

	interface ITaskVariableConfigurationItemsRepository {
		void Save(string name, TASKVARIABLE_DOMAIN data);
		TASKVARIABLE_DOMAIN Load(string name);
		void Delete(string name);
		IEnumerable<TASKVARIABLE_DOMAIN> All { get; }
	}
}
namespace FennoRen.Bpa.BpaApi
{
    interface ITaskVariableCreationService {
        ITaskVariable CreateNewInMemory(string name);
	}
}
namespace FennoRen.Bpa.BpaApi
{
    using System;

    interface ITaskVariableRawValueDataRepository
    {
        string GetValue(Guid variableId);

        void SetValue(Guid variableId, string value);

        void RemoveValue(Guid variableId);
    }
}
namespace FennoRen.Bpa.BpaApi
{
    using System;

    /// <summary>
    /// Unlike ITaskVariableRawValueDataRepository, reads and writes here take an encryption flag,
    /// so a value written encrypted has to be read with the flag set.
    /// </summary>
    internal interface ITaskVariableValueDataRepository
    {
        string GetValue(Guid variableId, bool isEncrypted);
        void SetValue(Guid variableId, String value, Boolean shouldBeEncrypted);
        void RemoveValue(Guid variableId);
    }
}
namespace FennoRen.Bpa.BpaApi {
	using System;

	interface ITaskVariablesFactory {
		ITaskVariables CreateTaskVariables(IEntryId ownerTaskId, Func<ITaskChunksSet> getModel);
	}
}
namespace FennoRen.Bpa.BpaApi
{
    using System;

    interface ITimeZones
    {
        /// <summary>
        /// Accepts either a time zone id or a name in one string.
        /// </summary>
        TimeZoneInfo FindTimeZone(String zoneIdOrName);
    }
}
namespace FennoRen.Bpa.BpaApi
{
    using System;
    using System.Numerics;
    using System.Runtime.InteropServices;
    public interface IToEntry
    {
        /// <summary>
        /// Target entry id, with the same name and type as dwToId in ITaskScriptGenerator.
        /// </summary>
        Int32 dwToId { get; set; }
    }
}
namespace FennoRen.Bpa.BpaApi {
	interface IToolConfig : IBasicToolConfig {
		void ImportDataRemapping(EntryIdMapperDelegate entryIdMapper, IConfigStore globalsConfigStore);
		void ExportDataRemapping(EntryIdMapperDelegate entryIdMapper, IConfigStore globalsConfigStore);
	}
}
namespace FennoRen.Bpa.BpaApi {
	interface IToolConfigFactory {
		/// <summary>
		/// Returns nothing: the created configuration and its data are handed to configJob instead.
		/// </summary>
		void NewToolConfig(IEntryId taskId, IEntryId stepId, IEntryChunksSet stepData, Action<IToolConfig, IToolConfigData> configJob);
	}
}
namespace FennoRen.Bpa.BpaApi
{
    /// <summary>
    /// A name-only accessor with no context parameter; GetVariable returns the value directly.
    /// </summary>
    interface IVariableAccessor
    {
        void SetVariable(string name, object value);
        object GetVariable(string name);
        void RenameVariable(string oldName, string newName);
        void RemoveVariable(string name);
    }
}
namespace FennoRen.Bpa.BpaApi
{
    using System.Collections.Generic;
    internal interface IVariableBehaviour
    {
        /// <summary>
        /// SupportedTypes and the IsSupporting flags describe which types and which cases the
        /// behaviour handles. OnSave receives whether the variable is new.
        /// </summary>
        IEnumerable<VariableType> SupportedTypes { get; }
        bool IsSupportingNew { get; }
        bool IsSupportingExisting { get; }
        object Value { get; set; }
        bool IsArray { get; set; }
        bool IsEncrypted { get; set; }
        VariableType Type { get; set; }
        void OnSave(bool isNew);
        bool IsValueAccessible { get; }
        IVariableMembersAccessPolicy AccessPolicy { get; }
    }
}
namespace FennoRen.Bpa.BpaApi {
	using FennoRen.Bpa.BpaApi.NativeStructures.Variables;

	interface IVariableConfiguration {
		/// <summary>
		/// SetConfig takes the native structure by ref, and GetConfig fills it through out.
		/// </summary>
		void SetConfig(ref TASKVARIABLE_DOMAIN variableConfig);
		void GetConfig(out TASKVARIABLE_DOMAIN variableConfig);
	}
}
namespace FennoRen.Bpa.BpaApi
{
    using System;

    internal interface IVariableValueChunksSet
    {
        Guid Id { get; set; }

        String Value { get; set; }

        /// <summary>
        /// Returns the stored form of the Id and Value pair as bytes.
        /// </summary>
        byte[] GetChunkData();
    }
}
namespace FennoRen.Bpa.BpaApi
{
	using System;

    public interface IVariantSerializer
	{
		/// <summary>
		/// Converts a stored byte form to an object and back.
		/// </summary>
		Object Deserialize(Byte[] rawValue);
		Byte[] Serialize(Object rawValue);
    }
}
namespace FennoRen.Bpa.BpaApi {
	using System;
	using System.Collections.Generic;

	/// <summary>
	/// Provides support for provider-specific serialization/deserialization of variants, given its variant type from VARIANT. Values are stored on the store as strings, therefore an object which is not a string must be serialized in order to reuse it again.
	/// </summary>
	/// <example>Such objects are returned by TaskVariable.ValueContainer</example>
	interface IVariantVariableValue {

		/// <param name="isEncrypted">Pass TaskVariable.IsEncrypted value.</param>
		void SetValue(object value, bool isEncrypted = false);
		/// <param name="isEncrypted">Pass TaskVariable.IsEncrypted value.</param>
		object GetValue(bool isEncrypted = false);
	}
}
namespace FennoRen.Bpa.BpaApi {
	using System;
	using System.Diagnostics.CodeAnalysis;
	using System.Reflection;
	using System.Runtime.InteropServices;

	interface IVbsValidator {
		/// <summary>
		/// Unlike the naming policies, ValidateName returns a string. IsValid reports the error
		/// text through an out parameter.
		/// </summary>
		string ValidateName(string name);

		/// <returns><c>true</c> when no reported errors are signaled, otherwise <c>false</c>.</returns>
		bool IsValid(string script, out string error);
	}
}
namespace FennoRen.Bpa.BpaApi
{
	using System;

	interface IWellKnownHResults
    {
        /// <param name="onDescriptionJob">Accepts the error code's description or returns <c>false</c>.</param>
        bool GetDisplayDescription(Int32 errorCode, Action<string, string> onDescriptionJob);
    }
}
namespace FennoRen.Bpa.BpaApi
{
    interface IWindowMessagePump
    {
        /// <remarks>Can also re-setup the SynchronizationContext.</remarks>
        void PumpUntilEmpty();
    }
}
namespace FennoRen.Bpa.BpaApi {
	using System;
	using System.Diagnostics.CodeAnalysis;
	using System.Reflection;
	using System.Runtime.InteropServices;
	using System.Security.Principal;

	[SuppressMessage("Microsoft.StyleCop.CSharp.DocumentationRules", "SA1600:ElementsMustBeDocumented", Justification = "Reviewed. Suppression is OK here.")]
	interface IWindowsAccountValidator {
		/// <summary>
		/// The account's SID comes back through the out parameter.
		/// </summary>
		bool IsValid(string domain, string name, out SIDMAX_DOMAIN sid);
	}
}
namespace FennoRen.Bpa.BpaApi
{
    using System;


    /// <summary>
    /// Exception factory delegates like this one let code create typed exceptions through an
    /// injected delegate instead of calling constructors.
    /// </summary>
    internal delegate IdNotUniqueException IdNotUniqueExceptionFactory(String invalidId, String scope);
}
namespace FennoRen.Bpa.BpaApi {
	/// <summary>
	/// A guid paired with a flag. ParameterInfo places it at offset 420.
	/// </summary>
	internal struct IidDef {
		public Guid Iid;
		public bool bIAPObject;
	};
}
namespace FennoRen.Bpa.BpaApi {
	using System;
	using System.Runtime.InteropServices;

	#region LOCKINFO_DOMAIN
	/// <summary>
	/// Information about a lock that exists on an entry in the Object Store.
	/// </summary>
	public struct LOCKINFO_DOMAIN {
		// Name of the user who holds the lock.
		[MarshalAs(UnmanagedType.ByValArray, SizeConst = 256)]
		public sbyte[] szUsername;

		// Name of the computer from which the lock was initiated.
		[MarshalAs(UnmanagedType.ByValArray, SizeConst = 128)]
		public sbyte[] szComputerName;

		// Identifies the mechanism by which the lock was initiated.
		public _LI_ORIGINATOR_DOMAIN LockOriginator;

		// If the locked entry uses SID's as identification for permissions, this
		// value will be nonzero.
		public int bUseSID;

		// Requester's account object SID.
		public SIDMAX_DOMAIN Sid;
	}
	#endregion
}
namespace FennoRen.Bpa.BpaApi
{
    using System;

    internal delegate ILimitedTask LimitedTaskFactory(IEntryId taskId, ITaskChunksSet taskChunksSet);
}
namespace FennoRen.Bpa.BpaApi {
    delegate ILinkTargetData LinkTargetDataFactory(IStepEditor stepEditor, bool isElse, string conditionString, string label, string description);
}
namespace FennoRen.Bpa.BpaApi {
	using System.Xml.Linq;
	/// <summary>
	/// A new link receives the links manager, a function that returns its current data, and its
	/// custom XML.
	/// </summary>
	internal delegate IStepLinkTarget LinkTargetFactory(IStepLinksManager stepsManager, System.Func<ILinkTargetDataReadOnly> currentDataProvider, XElement xCustomData);
}
namespace FennoRen.Bpa.BpaApi
{
    using System;
    using System.Collections.Generic;
    using System.Runtime.InteropServices;
    delegate ILinksOut LinksOutFactory(IEnumerable<IStepLinkTarget> items);
}
namespace FennoRen.Bpa.BpaApi {
	using System;

	internal delegate LogonException LogonExceptionImplFactory(string message, System.Runtime.InteropServices.COMException inner);
}
namespace FennoRen.Bpa.BpaApi {
	using System;
	using System.Runtime.InteropServices;

	/// <summary>
	/// Size = 128 fixes the struct at 128 bytes, matching the 128-character ByValTStr. ByValTStr
	/// null-terminates inside the buffer, so at most 127 characters survive marshalling.
	/// </summary>
	[StructLayout(LayoutKind.Sequential, Size = 128)]
	public struct MAINTSTEP_DOMAIN {
		[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 128)]
		public string szMaintStep;
	}
	}
namespace FennoRen.Bpa.BpaApi {
	using System;
	internal delegate NameBlankException NameBlankExceptionFactory(String invalidName);
}
namespace FennoRen.Bpa.BpaApi
{
    using System;
    internal delegate NameBlankException NameBlankExceptionWithMessageFactory(String invalidName, String message, Exception inner);
}
namespace FennoRen.Bpa.BpaApi
{
    using System;
    /// <summary>
    /// The members have no explicit values, so they number 0 to 5 in declaration order.
    /// ConnectionInstance is 5, and inserting a member above it renumbers everything after the
    /// insertion point.
    /// </summary>
    enum NameNotUniqueExceptionObjectClass {
        Task,
        Folder,
        Function,
        Step,
        Other,
        // The names other callers use.
        ConnectionInstance,
    }
}
namespace FennoRen.Bpa.BpaApi
{
    using System;
    internal delegate NameNotUniqueException NameNotUniqueExceptionFactory(String invalidName, String scope, NameNotUniqueExceptionObjectClass objectClass);
}
namespace FennoRen.Bpa.BpaApi {
	using System;
	internal delegate NameTooLongException NameTooLongExceptionFactory(String invalidName, Int32 maxLength);
}
namespace FennoRen.Bpa.BpaApi {
	using System;

	internal delegate NameTooLongException NameTooLongExceptionWithMessageFactory(String invalidName, Int32 maxLength, String message, Exception inner);
}
namespace FennoRen.Bpa.BpaApi {
	internal delegate NoStepsException NoStepsExceptionFactory();
}
namespace FennoRen.Bpa.BpaApi {
	/// <summary>
	/// AllObjectTypes is 1024, well outside the 0 to 3 range of the single types.
	/// </summary>
	public enum ObjectTypeDomain {

		Recordset = 0,

		FormatData = 1,

		Custom = 2,

		PrintData = 3,

		AllObjectTypes = 1024
	}
}
namespace FennoRen.Bpa.BpaApi {
	using System;
	delegate IEntryOrigin OriginContextFactory();
}
namespace FennoRen.Bpa.BpaApi
{
    using System;

    internal delegate OrphanStepException OrphanStepExceptionFactory(String orphanStepName);
}
namespace FennoRen.Bpa.BpaApi
{
    using System;
    using System.Runtime.InteropServices;

    /// <summary>
    /// The offsets add up piece by piece: the name fields follow one another 128 bytes apart, and
    /// the ints and flags come after them, as the later offsets show.
    /// </summary>
    [StructLayout(LayoutKind.Explicit)]
    internal struct ParameterInfo
    {
        /// <summary>
        /// Since szActionName begins at offset 24, the first 24 bytes are reserved for eidAction.
        /// </summary>
        [FieldOffset(0)]
        public IWENTRYID_DOMAIN eidAction;
        /// <summary>
        /// 8 + 8 + 8 = 24.
        /// </summary>
        [FieldOffset(8 + 8 + 8)]
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 128)]
        public string szActionName;
        /// <summary>
        /// 24 + 128 = 152.
        /// </summary>
        [FieldOffset(8 + 8 + 8 + 128)]
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 128)]
        public string szParamName;
        /// <summary>
        /// 24 + 256 = 280.
        /// </summary>
        [FieldOffset(8 + 8 + 8 + 2 * 128)]
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 128)]
        public string szParamDispName;
        /// <summary>
        /// 24 + 384 = 408.
        /// </summary>
        [FieldOffset(8 + 8 + 8 + 3 * 128)]
        public int dwInstanceID;
        /// <summary>
        /// 408 + 4 = 412.
        /// </summary>
        [FieldOffset(8 + 8 + 8 + 3 * 128 + 4)]
        public int dwFlags;
        /// <summary>
        /// Offset 416. The next field starts at 420, which leaves 4 bytes, the size of the default
        /// Win32 BOOL marshalling for bool.
        /// </summary>
        [FieldOffset(8 + 8 + 8 + 3 * 128 + 4 + 4)]
        public bool bByValue;
        /// <summary>
        /// iid and vt both start at offset 420 and overlay each other, so writing vt overwrites the
        /// first two bytes of iid.Iid.
        /// </summary>
        [FieldOffset(8 + 8 + 8 + 3 * 128 + 4 + 4 + 4)]
        public IidDef iid;
        [FieldOffset(8 + 8 + 8 + 3 * 128 + 4 + 4 + 4)]
        public UInt16 vt;
    }
}
namespace FennoRen.Bpa.BpaApi
{
    using System.Runtime.InteropServices;
    /// <summary>
    /// Pairs a source parameter with a destination parameter; the factory comment in
    /// IStepParametersMappingSpecializedFactory describes how each side is read.
    /// </summary>
    internal struct ParameterMap
    {
        public ParameterInfo FromParamInfo;
        public ParameterInfo DestParamInfo;
    }

}
namespace FennoRen.Bpa.BpaApi {
	using System;

	/// <summary>
	/// One factory opens a repository by permission folder id, the other wraps a get and set pair
	/// of chunk-set functions.
	/// </summary>
	delegate IPermissionDataRepository PermissionDataRepositoryFactory(IEntryId permissionFolderId);
	delegate IPermissionDataRepository PermissionDirectDataRepositoryFactory(Func<IEntryChunksSet> getPermissions, Action<IEntryChunksSet> setPermissions);
}
namespace FennoRen.Bpa.BpaApi
{
    using System;

    delegate IPolicyBooleanResult PolicyBooleanResultFactory(Boolean result, String message);
}
namespace FennoRen.Bpa.BpaApi {
	using System;

	using Castle.Core.Logging;
	using Castle.Core;

	delegate PublicOperationException PublicOperationExceptionFactory(string message, Exception innerException);
}
