using System.Reflection;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

[assembly: AssemblyTitle("iw_tcln_st-u2")]

[assembly: AssemblyVersion("0.0.0.0")]
[assembly: ComVisible(false)]
