namespace TypeCodeSource
{
  /// <summary>
  /// The native connection record of the database tool's configuration store, with the fields
  /// ManagedConnectionInfo.LoadFromNativeConfig reads. The product's header is not in the
  /// sources: the field order follows the reads (the provider name is read from the first byte)
  /// and the buffer lengths are this build's own.
  /// </summary>
  internal unsafe struct _CONINFO
  {
    public fixed char szProvider[260];
    public fixed char szSourceCLSID[40];
    public _DISPINFO dispInfo;
    public fixed sbyte szDriver[260];
    public fixed sbyte szCallSyntax[64];
    public fixed sbyte szParamSeparator[8];
    public fixed sbyte szParamSyntax[64];
    public ushort nType;
    public short nProductIndex;
    public uint curFlag;
    public char* bstrConnectInfo;
    public char* bstrId;
    public char* bstrName;
  }

  /// <summary>
  /// Display information of a connection's provider: UTF-16 description and parser name.
  /// </summary>
  internal unsafe struct _DISPINFO
  {
    public fixed char szDescription[260];
    public fixed char szParserName[64];
  }
}
