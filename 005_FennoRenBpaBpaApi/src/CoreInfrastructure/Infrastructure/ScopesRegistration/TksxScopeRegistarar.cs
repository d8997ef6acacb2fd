/*
 * Registers the TksxStorage component types with a dependency container in two passes.
 * Register(TypeRegistrarWithPolicy) adds most of the types, usually exposed under every interface
 * they implement, with the ones marked SingleInstance shared and the rest keeping the registrar's
 * default lifetime. Register(ContainerBuilder) works directly on an Autofac builder and adds a
 * factory-backed IDynamicEntries plus three types resolvable only by their concrete class. The
 * IDynamicEntries registration resolves ISpecializedDynamicEntriesFactory, so a component exposing
 * that interface must be in the same container whenever an IDynamicEntries is resolved.
 */
namespace FennoRen.Bpa.BpaApi.CoreInfrastructure.Infrastructure.ScopesRegistration
{
  using Autofac;

  using Interfaces.RegistrationData;

  using Startup.Runtime;

  using TksxStorage;

  internal class TksxScopeRegistarar : IAutoScopeRegistrar, IScopeRegistrar
  {
    /// <summary>
    /// Registration order inside this method does not decide which component gets used, because
    /// each type is added under its own interfaces and no two lines share an explicit service type.
    /// </summary>
    public void Register(TypeRegistrarWithPolicy registrar)
    {
      // One shared factory instance serves every IDynamicEntries resolved through the second
      // Register overload.
      registrar.RegisterType<SpecializedDynamicEntriesFactory>()
        .AsImplementedInterfaces()
        .SingleInstance();

      registrar.RegisterType<RawTksxFile>().AsImplementedInterfaces();
      registrar.RegisterType<TksxInnerFileContent>().AsImplementedInterfaces();
      registrar.RegisterType<ConfigStoreEntryHeader>().AsImplementedInterfaces();
      registrar.RegisterType<TksxHeadersSection>().AsImplementedInterfaces();
      registrar.RegisterType<TksxHeaders>().AsImplementedInterfaces();
      registrar.RegisterType<InMemoryEntry>().AsImplementedInterfaces();

      // Marked SingleInstance, so every consumer receives the same default raw content object
      // rather than a fresh copy.
      registrar.RegisterType<NewTksxDefaultRawContent>().AsImplementedInterfaces().SingleInstance();

      registrar.RegisterType<StaticEntries>().As<IStaticEntries>();
      registrar.RegisterType<DynamicEntriesFromFile>().As<IDynamicEntriesFromFile>();

      registrar.RegisterType<ChunksSetToXmlService>().AsImplementedInterfaces().SingleInstance();
      registrar.RegisterType<Base64EncodedString>().AsImplementedInterfaces();
      registrar.RegisterType<XmlChunksSet>().AsImplementedInterfaces().SingleInstance();

      registrar.RegisterType<TksxValueEncodingService>().AsImplementedInterfaces().SingleInstance();

      registrar.RegisterType<FilteredDynamicEntries>().As<IFilteredDynamicEntries>();
      registrar.RegisterType<AllEntriesNative>().As<IAllEntriesNative>();

      registrar.RegisterType<OpenTksxFilePolicy>().AsImplementedInterfaces().SingleInstance();
      registrar.RegisterType<SpecializedTksxFileFactory>().AsImplementedInterfaces();
      registrar.RegisterType<StreamUpdater>().AsImplementedInterfaces().SingleInstance();

      registrar.RegisterType<BinaryPatternSearch>().AsImplementedInterfaces().SingleInstance();
      registrar.RegisterType<SpecializedXmlTextReaderFactory>().AsImplementedInterfaces().SingleInstance();

      registrar.RegisterType<TksxEngineSettings>().AsImplementedInterfaces().SingleInstance();

      registrar.RegisterType<TksxFileRoot>().AsImplementedInterfaces();
      registrar.RegisterType<TksxEntryLazyData>().AsImplementedInterfaces();
      registrar.RegisterType<EntryDataLoadService>().AsImplementedInterfaces();
      registrar.RegisterType<EntrySequenceStore>().AsImplementedInterfaces();

      registrar.RegisterType<TksxChecksumStamp>().AsImplementedInterfaces();
      registrar.RegisterType<StreamChecksum>().AsImplementedInterfaces();
      // Checksum info is shared, while the stamp and stream checksum above are registered without
      // SingleInstance.
      registrar.RegisterType<TksxChecksumInfo>().AsImplementedInterfaces().SingleInstance();

      registrar.RegisterType<TksxFileWritingService>().AsImplementedInterfaces();
      registrar.RegisterType<TksxFileAddEntryProcedure>().AsImplementedInterfaces();

      registrar.RegisterType<LookupXStore>().AsImplementedInterfaces().SingleInstance();
      registrar.RegisterType<EntryHeaderXElementBased>().AsImplementedInterfaces();
      registrar.RegisterType<SpecializedEntryHeaderFactory>().AsImplementedInterfaces();

      registrar.RegisterType<SpecializedModularizedTksxFileFactory>().AsImplementedInterfaces().SingleInstance();
      registrar.RegisterType<DepthFirstEntriesTraversalStrategy>().AsImplementedInterfaces();
      registrar.RegisterType<BreadthFirstEntriesTraversalStrategy>().AsImplementedInterfaces();
      registrar.RegisterType<CustomizedInDepthTraversal>().AsImplementedInterfaces();

      registrar.RegisterType<EntryContentStore>().AsImplementedInterfaces();
      registrar.RegisterType<InnerFileStore>().AsImplementedInterfaces();
      registrar.RegisterType<EntryContentStorageFactory>().AsImplementedInterfaces()
        .SingleInstance();

      registrar.RegisterType<XElementSerializer>().AsImplementedInterfaces().SingleInstance();
      registrar.RegisterType<HeadersStore>().AsImplementedInterfaces();
    }

    /// <summary>
    /// Uses the Autofac ContainerBuilder directly, so Autofac's default lifetime applies here: a
    /// new instance on each resolve.
    /// </summary>
    public void Register(ContainerBuilder builderAfterSessionCreated)
    {
      // The lambda runs on every resolve, so each IDynamicEntries is a new object from
      // NewDynamicEntries instead of a cached one.
      builderAfterSessionCreated.Register<IDynamicEntries>(
          c => c.Resolve<ISpecializedDynamicEntriesFactory>().NewDynamicEntries())
        .As<IDynamicEntries>();

      // AsSelf only: these three types are resolved by concrete class and are not offered for
      // their interfaces.
      builderAfterSessionCreated.RegisterType<ReversedStream>().AsSelf();
      builderAfterSessionCreated.RegisterType<XmlTextReaderFinishingOnDepth0EndElement>()
        .AsSelf();
      builderAfterSessionCreated.RegisterType<StreamReaderWithLineTracing>().AsSelf();
    }
  }
}
