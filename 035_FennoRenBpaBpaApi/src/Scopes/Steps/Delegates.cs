/*
 * Factory delegates that wrap a step with its solution root. They also build a step link from an
 * entry id, edge chunks and steps, and create tool step types by Guid.
 */
namespace FennoRen.Bpa.BpaApi.Scopes.Steps
{
  using System;
  using System.Collections.Generic;

  internal delegate ISolutionStep SolutionStepFactory(IStep inner, ISolutionRootFolder solutionRoot);
  internal delegate IStepLink StepLinkFactory(IEntryId entryId, IFlowEdgeChunksSet chunks, IEnumerable<IStep> steps);
  internal delegate IToolStepType ToolStepTypeFactory(Guid type);
}
