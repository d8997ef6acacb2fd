/*
 * Holds a subroutine's name, description and body on top of its inner entry chunk set.
 */
namespace FennoRen.Bpa.BpaApi.Scopes.Subroutines
{
  internal interface ISubroutineChunksSet
  {
    IEntryChunksSet InnerChunksSet { get; }

    string Name { get; set; }

    string Description { get; set; }

    string Body { get; set; }
  }
}
