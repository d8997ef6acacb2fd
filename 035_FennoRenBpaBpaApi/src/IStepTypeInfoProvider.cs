/*
 * Three providers differ only in the registry subkey they read and the scope they report. The base
 * class reads under the product root key: it lists the subkeys of its key name as type GUIDs, then
 * reads named values from each type's own subkey. Managed and ITSDK questions go to the type
 * detector instead of the registry.
 */
using FennoRen.Bpa.BpaApi.SystemRegistry.Abstract;
using System;
using System.Collections.Generic;
using System.Linq;
using FennoRen.Bpa.BpaApi.Scopes.Steps.Abstract;

namespace FennoRen.Bpa.BpaApi
{
internal class ActionTypeInfoProvider : TypeInfoProviderBase
{

    public ActionTypeInfoProvider(IProductSystemRegistryRootKey productRootKey, ILanguageProvider languageProvider, IProviderTypeDetector providerTypeDetector) :
        base(@"Providers", productRootKey, languageProvider, providerTypeDetector)
    {
    }

    public override EntryScopeEnum ProviderScope => EntryScopeEnum.Action;
}

internal class EventTypeInfoProvider : TypeInfoProviderBase
{
    public EventTypeInfoProvider(IProductSystemRegistryRootKey productRootKey, ILanguageProvider languageProvider, IProviderTypeDetector providerTypeDetector) :
        base(@"EventProviders", productRootKey, languageProvider, providerTypeDetector)
    {
    }

    public override EntryScopeEnum ProviderScope => EntryScopeEnum.Event;
}

internal class MemoryTypeInfoProvider : TypeInfoProviderBase
{
    public MemoryTypeInfoProvider(IProductSystemRegistryRootKey productRootKey, ILanguageProvider languageProvider, IProviderTypeDetector providerTypeDetector) :
        base("MemoryProviders", productRootKey, languageProvider, providerTypeDetector)
    {
    }

    public override EntryScopeEnum ProviderScope => EntryScopeEnum.Memory;
}

internal abstract class TypeInfoProviderBase : IStepTypeInfoProvider
{
    private readonly IProductSystemRegistryRootKey _productRootKey;
    private readonly ILanguageProvider _languageProvider;
    private readonly IProviderTypeDetector _providerTypeDetector;
    /// <summary>
    /// The set is built on first use and then reused, so subkeys added later are not seen by this
    /// instance.
    /// </summary>
    private readonly Lazy<HashSet<Guid>> _guids;

    public TypeInfoProviderBase(string keyName, IProductSystemRegistryRootKey productRootKey, ILanguageProvider languageProvider, IProviderTypeDetector providerTypeDetector)
    {
        KeyName = keyName;
        _productRootKey = productRootKey;
        _languageProvider = languageProvider;
        _providerTypeDetector = providerTypeDetector;
        // Subkey names that do not parse as GUIDs become Guid.Empty and are filtered out, so the
        // set never holds Guid.Empty. Repeated GUIDs collapse into one entry.
        _guids = new Lazy<HashSet<Guid>>(() => productRootKey.RootKey.GetSubKeyNames(KeyName).Select(k => Guid.TryParse(k, out var sk) ? sk : Guid.Empty).Where(t => t != Guid.Empty).ToHashSet());
    }

    public string KeyName { get; }

    public bool IsWellKnownType(Guid type) => _guids.Value.Contains(type);

    public IEnumerable<Guid> ListWellKnownTypes() => _guids.Value;

    public string GetDisplayName(Guid type)
    {
        var stringValue = GetStringValue(type, "DisplayName");
        // The stored display value goes through the language provider's hash-string resolution
        // before it is returned.
        return _languageProvider.ResolveHashString(stringValue);
    }

    public Guid GetRuntimeClsId(Guid type) => GetGuidValue(type, "ProviderRunTimeCLSID");

    public Guid GetGlobalClsId(Guid type) => GetGuidValue(type, "ProviderGlobalCLSID");

    public Guid GetConfigClsId(Guid type) => GetGuidValue(type, "ProviderConfigCLSID");

    public Guid GetRedirectedClsId(Guid type) => GetGuidValue(type, "ProviderConfigCLSIDRedirect");

    public Guid GetUserClsId(Guid type) => GetGuidValue(type, "ProviderUserCLSID");

    public bool IsManaged(Guid type)
    {
        return _providerTypeDetector.IsProviderManaged(type);
    }

    public bool IsItsdk(Guid type)
    {
        return _providerTypeDetector.IsItsdkBasedProvider(type);
    }

    public abstract EntryScopeEnum ProviderScope { get; }

    private string GetStringValue(Guid type, string valueName)
    {
        // The "B" format adds braces and ToLower turns hex digits to lowercase, so the key name
        // "Providers" and type 1A2B3C4D-5E6F-7A8B-9C0D-1E2F3A4B5C6D read from
        // Providers\{1a2b3c4d-5e6f-7a8b-9c0d-1e2f3a4b5c6d}.
        return _productRootKey.RootKey.GetStringValue(KeyName + @"\" + type.ToString("B").ToLower(), valueName);
    }

    private Guid GetGuidValue(Guid type, string valueName)
    {
        // A missing or unparsable value becomes Guid.Empty, which ProvidersRoot treats as "not
        // set" when it filters entries.
        return Guid.TryParse(GetStringValue(type, valueName), out var guidValue) ? guidValue : Guid.Empty;
    }
}
}
