/*
 * These tests build internal types of the BPA API assembly by reflection. Each native dependency
 * is a Castle DynamicProxy interface proxy with no target, all served by one interceptor that
 * returns defaults. Delegate arguments are expression-tree lambdas of the required internal
 * delegate types that record their first argument. The first test checks that an entry factory and
 * a native store both hand an empty byte array to the chunk set factory when the native calls
 * return nothing. The second logs on to a server described by a temporary XML file with no tools
 * and expects an empty tool connection list.
 */
using System;
using System.IO;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;
using Castle.DynamicProxy;
using FennoRen.Bpa.BpaApi;
using FennoRen.Bpa.BpaApi.NoExternalDependencies;
using Xunit;

/// <summary>
/// Store reads of the BPA API: a native store that hands back an empty payload as a null buffer of
/// zero length, and the tool connections of a server whose tools have no settings yet.
/// </summary>
public class StoreMendsTests
{
    /// <summary>
    /// This assembly is where the internal types are looked up by full name.
    /// </summary>
    private static readonly Assembly Api = typeof(BpaApi).Assembly;

    private class Stub : IInterceptor
    {
        /// <summary>
        /// This is the object returned for get_Store calls, so a provider proxy hands out the store
        /// proxy.
        /// </summary>
        public object Store;

        /// <summary>Every call leaves its out values zero (no data: the buffer stays null).</summary>
        public void Intercept(IInvocation invocation)
        {
            var type = invocation.Method.ReturnType;
            // The get_Store getter returns Store; other value-type results get a default instance
            // (0 for an int, false for a bool); void methods and reference results get null.
            invocation.ReturnValue = invocation.Method.Name == "get_Store" ? Store
                : type.IsValueType && type != typeof(void) ? Activator.CreateInstance(type) : null;
        }
    }

    /// <summary>A delegate of the given (internal) type that records its first argument and returns null.</summary>
    private static Delegate Record(string typeName, Action<object> seen)
    {
        // Passing true makes a wrong type name throw here instead of giving null.
        var type = Api.GetType(typeName, true);
        // This creates one parameter expression per parameter of the delegate's Invoke, in order.
        var parameters = type.GetMethod("Invoke").GetParameters().Select(p => Expression.Parameter(p.ParameterType)).ToArray();
        // The block calls seen with the first argument boxed to object, then ends in the default
        // of Invoke's return type, so the block's type matches the delegate.
        var body = Expression.Block(
            Expression.Invoke(Expression.Constant(seen), Expression.Convert(parameters[0], typeof(object))),
            Expression.Default(type.GetMethod("Invoke").ReturnType));
        // Giving the delegate type explicitly yields an instance of that internal type, which the
        // reflected constructors need.
        return Expression.Lambda(type, body, parameters).Compile();
    }

    [Fact]
    public void EntryWithAnEmptyPayloadIsOpened()
    {
        var proxies = new ProxyGenerator();
        var stub = new Stub();
        // Store is set before the provider proxy is made, so the provider's get_Store already
        // returns the store proxy.
        stub.Store = proxies.CreateInterfaceProxyWithoutTarget(typeof(IWTYPESLib.IStoreMain), stub);
        var provider = proxies.CreateInterfaceProxyWithoutTarget(Api.GetType("FennoRen.Bpa.BpaApi.IInProcessComConfigStoreProvider", true), stub);
        object payload = null;
        // The arguments go in positionally, and Activator picks the constructor whose parameters
        // fit their runtime types.
        var factory = Activator.CreateInstance(Api.GetType("FennoRen.Bpa.BpaApi.Data.SpecializedStoreEntryFactory", true),
            provider,
            Record("FennoRen.Bpa.BpaApi.EntryFieldsSetFactory", _ => { }),
            Record("FennoRen.Bpa.BpaApi.Data.StoreEntryFactory", _ => { }),
            Record("FennoRen.Bpa.BpaApi.EntryChunksSetFactory", data => payload = data),
            Record("FennoRen.Bpa.BpaApi.Data.EntryDataFactory", _ => { }));

        // The NewEntry overload is chosen by its parameter types, since more than one may exist.
        factory.GetType().GetMethod("NewEntry", new[] { typeof(IWTYPESLib.IWENTRYID), typeof(string) })
            .Invoke(factory, new object[] { new IWTYPESLib.IWENTRYID(), "tool.dll" });
        Assert.Equal(new byte[0], payload);

        // The reset makes the next assertion see only what the native store passed.
        payload = null;
        var store = Activator.CreateInstance(Api.GetType("FennoRen.Bpa.BpaApi.Repositories.NativeStore", true),
            proxies.CreateInterfaceProxyWithoutTarget(typeof(IStoreMainDomain), stub),
            Record("FennoRen.Bpa.BpaApi.EntryChunksSetFactory", data => payload = data),
            proxies.CreateInterfaceProxyWithoutTarget(Api.GetType("FennoRen.Bpa.BpaApi.IEntryIdFactory", true), stub),
            proxies.CreateInterfaceProxyWithoutTarget(Api.GetType("FennoRen.Bpa.BpaApi.ICancellationService", true), stub),
            proxies.CreateInterfaceProxyWithoutTarget(typeof(IEntryIdComparer), stub));
        // This picks the one public OpenEntry overload with a single parameter and opens a null
        // entry id.
        store.GetType().GetMethods().Single(m => m.Name == "OpenEntry" && m.GetParameters().Length == 1)
            .Invoke(store, new object[] { null });
        Assert.Equal(new byte[0], payload);
    }

    [Fact]
    public void ToolConnectionsAreListedWhenNoToolHasSettings()
    {
        var dir = Path.Combine(Path.GetTempPath(), "bpaapi-mends-" + Guid.NewGuid().ToString("N"));
        var server = "LIVE" + Guid.NewGuid().ToString("N");
        Directory.CreateDirectory(dir);
        // The server has a user but no tools, so no tool settings exist.
        File.WriteAllText(Path.Combine(dir, server + ".xml"), "<Server><User Name=\"admin\" Password=\"secret\" /></Server>");
        Environment.SetEnvironmentVariable("TCAPI_STANDIN_DIR", dir);
        try
        {
            using (var session = new BpaApi(true, BpaApiResolverMode.Loaded).SessionFromTcLogon(server, "admin", "secret"))
                Assert.Empty(session.ToolConnectionXmls.All());
        }
        finally
        {
            // The folder is deleted in finally even if logon or the assertion fails.
            Directory.Delete(dir, true);
        }
    }
}
