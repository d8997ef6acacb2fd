// The admin client (033, BPAClientServices) works with the session's internal services (stores,
// chunk sets, step names), as its code is written to.
using System.Runtime.CompilerServices;

[assembly: InternalsVisibleTo("BPAClientServices")]
