/*
 * Factory delegates for solution objects. Solution properties get the package through a callback
 * instead of a value. Task-set exporters take context ids and a flag for solution export.
 * Importers take the target folder.
 */
namespace FennoRen.Bpa.BpaApi.Scopes.Solutions
{
  using FennoRen.Bpa.InternalInterfaces;
  using FennoRen.Bpa.SolutionLib;
  using global::SolutionLib.DataObjects;
  using System;
  using System.Collections.Generic;

  internal delegate ISolutionProperties SolutionPropertiesFactory(Func<SolutionPackage> getSolutionPackage);
  internal delegate ITaskSetExporter TaskSetExporterFactory(IEnumerable<IEntryId> contextIds, bool isSolutionExport);
  internal delegate ITaskSetImporter TaskSetImporterFactory(IRegularFolder targetFolder);
}
