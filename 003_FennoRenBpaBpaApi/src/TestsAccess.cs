using System.Runtime.CompilerServices;

// The BPA API tests and the .tksx example open .tksx sessions through the internal
// BpaApi(isInternalMode, resolverMode) constructor, as the domain tests named in the other
// InternalsVisibleTo attributes do.
[assembly: InternalsVisibleTo("BpaApi.Tests")]
[assembly: InternalsVisibleTo("TksxExample")]
