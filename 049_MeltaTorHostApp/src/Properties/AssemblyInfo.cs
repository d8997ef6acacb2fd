using System.Runtime.CompilerServices;

[assembly: InternalsVisibleTo("Configurator.Tests")]
[assembly: InternalsVisibleTo("ServerAddIn.Tests")]
