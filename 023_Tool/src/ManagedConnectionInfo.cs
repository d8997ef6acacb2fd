/*
 * Keeps a managed copy of one native connection record. The constructor stores two native
 * config-store handles and rejects a zero first handle. LoadFromNativeConfig reads a _CONINFO
 * structure through a pointer. It turns the structure's BSTR, ANSI and UTF-16 fields into strings
 * and copies its numeric fields into the settable properties. Dispose follows the standard
 * disposable pattern: it calls ReleaseManaged only on the explicit path and suppresses
 * finalization.
 */
using System;
using System.Runtime.InteropServices;
using TypeCodeSource;

namespace Tool
{
  public class ManagedConnectionInfo : IDisposable
  {
    string _ConnectionString;
    string _Id;
    string _Name;
    uint _CurFlag;
    string _Provider;
    string _CallSyntax;
    string _Driver; 
    string _ParamSeparator;
    string _ParamSyntax;
    string _ProviderInfo;
    UInt16 _Type;
    bool _IsParent;
    string _ProviderName;
    string _ProviderDescription;
    string _ParserName;
    string _SourceCLSID;
    /// <summary>
    /// Both handles start as IntPtr.Zero and are set only by the constructor; only the first is
    /// checked there, so the second may be IntPtr.Zero.
    /// </summary>
    IntPtr _connectionStorageConfigStore = IntPtr.Zero;
    IntPtr _fullProductConfigStore = IntPtr.Zero;

    public virtual string ConnectionString
    {
      get
      {
        return _ConnectionString;
      }

      set
      {
        _ConnectionString = value;
      }
    }

    public virtual string Id
    {
      get
      {
        return _Id;
      }

      set
      {
        _Id = value;
      }
    }

    public virtual string Name
    {
      get
      {
        return _Name;
      }

      set
      {
        _Name = value;
      }
    }

    public virtual string ProviderName
    {
      get
      {
        return _ProviderName;
      }

      set
      {
        _ProviderName = value;
      }
    }

    public virtual uint CurFlag
    {
      get
      {
        return _CurFlag;
      }

      set
      {
        _CurFlag = value;
      }
    }

    public virtual string Provider
    {
      get
      {
        return _Provider;
      }

      set
      {
        _Provider = value;
      }
    }

    public virtual string CallSyntax
    {
      get
      {
        return _CallSyntax;
      }

      set
      {
        _CallSyntax = value;
      }
    }

    public virtual string Driver
    {
      get
      {
        return _Driver;
      }

      set
      {
        _Driver = value;
      }
    }

    public virtual string ParamSeparator
    {
      get
      {
        return _ParamSeparator;
      }

      set
      {
        _ParamSeparator = value;
      }
    }

    public virtual string ParamSyntax
    {
      get
      {
        return _ParamSyntax;
      }

      set
      {
        _ParamSyntax = value;
      }
    }

    public virtual UInt16 Type
    {
      get
      {
        return _Type;
      }

      set
      {
        _Type = value;
      }
    }

    public virtual bool IsParent
    {
      // The getter's return value and the setter's parameter are marshaled as one-byte booleans
      // for interop callers.
      [return : MarshalAs(UnmanagedType.U1)]
      get
      {
        return _IsParent;
      }

      [param : MarshalAs(UnmanagedType.U1)]
      set
      {
        _IsParent = value;
      }
    }

    public virtual string ProviderDescription
    {
      get
      {
        return _ProviderDescription;
      }

      set
      {
        _ProviderDescription = value;
      }
    }

    public virtual string ParserName
    {
      get
      {
        return _ParserName;
      }

      set
      {
        _ParserName = value;
      }
    }

    public virtual string SourceCLSID
    {
      get
      {
        return _SourceCLSID;
      }

      set
      {
        _SourceCLSID = value;
      }
    }

    public ManagedConnectionInfo(IntPtr connectionStorageConfigStore, IntPtr defaultCharactericticsConfigStore)
    {
      // A zero first handle throws before any field is set, so every constructed instance holds a
      // nonzero connection storage handle.
      if (connectionStorageConfigStore == IntPtr.Zero)
        throw new ArgumentNullException("nativeConfigStore");
      _connectionStorageConfigStore = connectionStorageConfigStore;
      _fullProductConfigStore = defaultCharactericticsConfigStore;
    }

    private void ReleaseManaged()
    {
    }

      /// <summary>
      /// The caller must pass a pointer to a readable, populated _CONINFO. Every property is
      /// overwritten from it, so a second call replaces all earlier values.
      /// </summary>
      unsafe internal 
      virtual void LoadFromNativeConfig(_CONINFO* conInfo)
      {
        // A BSTR field may hold a null pointer. The code maps that to a null string, not an empty
        // one, so callers can tell absent values from empty ones.
        IntPtr connectInfo = new IntPtr(conInfo->bstrConnectInfo);
        ConnectionString = (connectInfo == IntPtr.Zero) ? null : Marshal.PtrToStringBSTR(connectInfo);
        IntPtr id = new IntPtr(conInfo->bstrId);
        Id = (id == IntPtr.Zero) ? null : Marshal.PtrToStringBSTR(id);
        IntPtr name = new IntPtr(conInfo->bstrName);
        Name = (name == IntPtr.Zero) ? null : Marshal.PtrToStringBSTR(name);
        CurFlag = conInfo->curFlag;
        // These sz fields are inline character arrays. Passing their address reads ANSI text up to
        // the first NUL, and because the address is never zero these four properties are never
        // null.
        CallSyntax = Marshal.PtrToStringAnsi(new IntPtr((void*)& conInfo->szCallSyntax));
        Driver = Marshal.PtrToStringAnsi(new IntPtr((void*)& conInfo->szDriver));
        ParamSeparator = Marshal.PtrToStringAnsi(new IntPtr((void*)& conInfo->szParamSeparator));
        ParamSyntax = Marshal.PtrToStringAnsi(new IntPtr((void*)& conInfo->szParamSyntax));
        Type = conInfo->nType;
        // Only an nProductIndex of -1 marks a parent. Any other index, including 0, gives false.
        IsParent = (conInfo->nProductIndex == unchecked((short)(-1))) ? true : false;
        // The description and parser name come from the nested dispInfo block and are read as
        // UTF-16, unlike the ANSI fields above.
        ProviderDescription = Marshal.PtrToStringUni(new IntPtr((void*)& conInfo->dispInfo.szDescription));
        // This reads a UTF-16 string from offset zero of the structure itself, so the provider
        // name depends on that text being the first member of _CONINFO.
        ProviderName = Marshal.PtrToStringUni(new IntPtr((void*)conInfo));
        ParserName = Marshal.PtrToStringUni(new IntPtr((void*)& conInfo->dispInfo.szParserName));
        SourceCLSID = Marshal.PtrToStringUni(new IntPtr((void*)& conInfo->szSourceCLSID));
      }

      #region IDisposable Members

      /// <summary>
      /// When disposing is true the call came from Dispose() and managed cleanup runs. When it is
      /// false nothing runs.
      /// </summary>
      protected virtual void Dispose([MarshalAs(UnmanagedType.U1)]
bool disposing)
      {
        if (disposing)
        {
          ReleaseManaged();
        }
      }

      public void Dispose()
      {
        Dispose(true);
        // After an explicit dispose the garbage collector is told that this object needs no
        // finalization.
        GC.SuppressFinalize(this);
      }
      #endregion
  }
}
