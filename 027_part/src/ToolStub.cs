/*
 * Connects managed WinForms, serialization and assembly-loading hooks to native objects reached
 * through raw pointers. The event and tool classes store a native pointer when constructed and
 * later pass it, with the event data, to Module1 functions. TCBinder sends every deserialized type
 * name through GetUpdatedType and, for generic types, rebuilds the type from remapped arguments.
 * ResolveHandler installs a single AssemblyResolve callback that answers failed loads with
 * assemblies already loaded in the AppDomain.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Windows.Forms;
using RALVANO.StrongTypes;

/// <summary>
/// Wraps a raw window handle so it can be passed where WinForms expects an IWin32Window, such as a
/// dialog owner.
/// </summary>
internal class CWindowWrapper : IWin32Window
{
    public IntPtr _hwnd;

    public CWindowWrapper(IntPtr handle)
    {
        _hwnd = handle;
    }

    public virtual IntPtr Handle => _hwnd;
}

internal struct ExposedObjectInfo
{
    public RALVANO.StrongTypes.ObjectType ObjectType;
    public string PropertyName;
    public string PropertyDisplayName;
    public int InstanceId;

    public ExposedObjectInfo(RALVANO.StrongTypes.ObjectType objectType, string propertyName, string propertyDisplayName, int instanceId)
    {
        ObjectType = objectType;
        PropertyName = propertyName;
        PropertyDisplayName = propertyDisplayName;
        InstanceId = instanceId;
    }

    public ExposedObjectInfo(RALVANO.StrongTypes.ObjectType objectType, string propertyName, string propertyDisplayName)
    {
        ObjectType = objectType;
        PropertyName = propertyName;
        PropertyDisplayName = propertyDisplayName;
        InstanceId = 0;
    }
}

/// <summary>
/// Names keep insertion order and duplicates are kept; GetProperty throws
/// ArgumentOutOfRangeException for an index outside 0 to Count-1.
/// </summary>
internal class CExposedPropertiesList : IExposedPropertiesList
{
    protected readonly List<string> _propertiesList = new List<string>();

    public CExposedPropertiesList()
    {
    }

    public string GetProperty(int index) => _propertiesList[index];

    public virtual void AddProperty(string propertyName)
    {
        _propertiesList.Add(propertyName);
    }

    public virtual int Count => _propertiesList.Count;
}

internal partial class TCBinder : SerializationBinder
{
    private string m_tcTypesDir;

    /// <summary>
    /// Nested generic arguments are handled by recursion. Arguments from the "iwntypen" assembly
    /// are kept as they are. All others are looked up through GetUpdatedType by assembly and full
    /// name, and the original is kept when that returns null. The type must be generic, or
    /// GetGenericTypeDefinition throws.
    /// </summary>
    private System.Type HandleGenericType(System.Type type)
    {
        System.Type[] genericArguments = type.GetGenericArguments();
        int index = 0;
        // The if with a do-while acts as an ordinary loop that does nothing for an empty argument
        // array.
        if (index < genericArguments.Length)
        {
            do
            {
                if (genericArguments[index].IsGenericType)
                {
                    System.Type type1 = this.HandleGenericType(genericArguments[index]);
                    genericArguments[index] = type1;
                }
                else
                {
                    System.Reflection.AssemblyName name = genericArguments[index].Assembly.GetName();
                    string str = "iwntypen";
                    if (name.Name != str)
                    {
                        string fullName = genericArguments[index].FullName;
                        string assemblyName = genericArguments[index].Assembly.FullName;
                        System.Type updatedType = GetUpdatedType(assemblyName, fullName);
                        if (updatedType != null)
                            genericArguments[index] = updatedType;
                    }
                }
                ++index;
            }
            while (index < genericArguments.Length);
        }
        // Only the arguments are remapped. The generic definition stays the one from the original
        // type, so List<Foo> becomes List<remapped Foo>.
        return type.GetGenericTypeDefinition().MakeGenericType(genericArguments);
    }

    public TCBinder(string tcTypesDir)
    {
        m_tcTypesDir = tcTypesDir;
    }

    /// <summary>
    /// Every type request from the stream, generic or not, goes straight to GetUpdatedType.
    /// </summary>
    public override System.Type BindToType(string assemblyName, string typeName)
    {
        return this.GetUpdatedType(assemblyName, typeName);
    }
}

public class StorageEventHandler
{
    private unsafe CEventConfigWrap* m_pEvConfig;

    public unsafe StorageEventHandler(CEventConfigWrap* pEvConfig)
    {
        m_pEvConfig = pEvConfig;
    }

    /// <summary>
    /// Nothing here keeps the native object alive, so the pointer must stay valid for as long as
    /// this handler is subscribed.
    /// </summary>
    public unsafe void OnSaveEventConfig(object sender, SaveEventConfigArgs args)
    {
        Module1.bza(m_pEvConfig, sender, args);
    }
}

internal class CTaskEnvironment : TaskEnvironmentBase
{
    private unsafe IAPConfigCallback* m_pCallback;

    public unsafe CTaskEnvironment(IAPConfigCallback* pCallback)
    {
        m_pCallback = null;
        m_pCallback = pCallback;
    }
}

internal class CEventToolUtils : IEventToolUtilities
{
    private unsafe CEventConfigWrap* m_pEventConfigWrap;
    private unsafe IAPConfigCallback* m_pCallback;

    public unsafe CEventToolUtils(CEventConfigWrap* pEventConfigWrap, IAPConfigCallback* pCallback)
    {
        m_pCallback = null;
        m_pEventConfigWrap = pEventConfigWrap;
        m_pCallback = pCallback;
    }

    /// <summary>
    /// Each read creates a new CTaskEnvironment wrapping the same callback pointer.
    /// </summary>
    public virtual unsafe TaskEnvironmentBase TaskConfig => new CTaskEnvironment(m_pCallback);

    public virtual unsafe void NotifyStepEditorClosed(DialogResult dialogResult)
    {
        Module1.byz(m_pEventConfigWrap, dialogResult);
    }
}

internal class ResolveHandler
{
    private static ResolveEventHandler m_resolveHandler;

    /// <summary>
    /// Registration is skipped only when the AppContext switch exists and is true; a missing or
    /// false switch registers. Repeat calls add nothing while m_resolveHandler is set.
    /// </summary>
    public static void Register()
    {
        bool result = true;
        if (!AppContext.TryGetSwitch("ToolStub.UseExternalAssemblyResolver", out bool isEnabled) || isEnabled != result)
        {
            if (m_resolveHandler == null)
            {
                m_resolveHandler = AssemblyLoadFailedEventHandler;
                AppDomain.CurrentDomain.AssemblyResolve += m_resolveHandler;
            }
        }
    }

    /// <summary>
    /// Removes the same delegate instance that Register added and clears the field, so a later
    /// Register can install it again.
    /// </summary>
    public static void Unregister()
    {
        if (m_resolveHandler != null)
        {
            AppDomain.CurrentDomain.AssemblyResolve -= m_resolveHandler;
            m_resolveHandler = null;
        }
    }

    /// <summary>
    /// Looks only among assemblies already loaded in the sender AppDomain. Satellite ".resources"
    /// and ".XmlSerializers" requests return null so the default lookup continues.
    /// </summary>
    public static System.Reflection.Assembly AssemblyLoadFailedEventHandler(object sender, ResolveEventArgs args)
    {
        System.Reflection.Assembly[] assemblies = ((AppDomain)sender).GetAssemblies();
        System.Reflection.AssemblyName assemblyName = new System.Reflection.AssemblyName(args.Name);
        string str1 = assemblyName.Name;
        if (str1.EndsWith(".resources", StringComparison.InvariantCultureIgnoreCase))
            return null;
        string str2 = assemblyName.Name;
        if (str2.EndsWith(".XmlSerializers", StringComparison.InvariantCultureIgnoreCase))
            return null;
        // A versioned request first tries an exact full-name match. Otherwise any loaded assembly
        // with the same simple name is returned, so a request for version 2.0 can receive a loaded
        // 1.0.
        if (assemblyName.Version != null)
        {
            for (int index1 = 0; index1 < assemblies.Length; ++index1)
            {
                if (assemblyName.FullName == new System.Reflection.AssemblyName(assemblies[index1].FullName).FullName)
                    return assemblies[index1];
            }
        }
        for (int index2 = 0; index2 < assemblies.Length; ++index2)
        {
            if (assemblyName.Name == new System.Reflection.AssemblyName(assemblies[index2].FullName).Name)
                return assemblies[index2];
        }
        return null;
    }
}
