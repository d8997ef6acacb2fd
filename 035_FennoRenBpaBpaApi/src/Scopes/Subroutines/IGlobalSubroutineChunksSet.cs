/*
 * Extends the subroutine chunk set with its creation time and last update time.
 */
namespace FennoRen.Bpa.BpaApi.Scopes.Subroutines
{
  using FennoRen.Bpa.BpaApi.Scopes.Tasks;
  using System;

  internal interface IGlobalSubroutineChunksSet: ISubroutineChunksSet
  {
    DateTime UpdatedAt { get; set; }

    DateTime CreatedAt { get; set; }
  }
}
