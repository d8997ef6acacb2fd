/*
 * Reads a task's last local run time, which may be null, and its time zone as raw bytes.
 */
namespace FennoRen.Bpa.BpaApi.Scopes.Tasks
{
  using System;

  internal interface ILastRunChunksSet
  {
    DateTime? LastRunLocal { get; }


    byte[] TimeZone { get; }
  }
}
