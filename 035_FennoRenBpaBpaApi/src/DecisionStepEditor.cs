/*
 * Adds condition-based branching to the ordinary step editor. A decision step links to its next
 * steps either with a non-blank condition script or as the else branch. Both kinds of link go into
 * the shared steps graph, with GetThis as the source so a proxy is used when one is set. It also
 * redefines the stop test, because for a decision the mere presence of links out does not settle
 * whether the flow ends there.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace FennoRen.Bpa.BpaApi
{
    internal class DecisionStepEditor : StepEditor, IDecisionStepEditorTaskContextAware
    {
        public DecisionStepEditor(
            IEntryId taskId,
            string name,
            IStepType stepType,
            ITaskControlFlow controlFlow,
            IEntryChunksSet stepData,
            IEntryId entryId,
            IChunksSetExporter chunksSetExporter,
            IToolConfigFactory toolConfigFactory,
            LinksOutFactory linksOutFactory,
            INamingPolicy namingPolicy,
            StepDesignLocationFactory stepDesignLocationFactory,
            IEntryIdComparer entryIdComparer,
            IConfigStore configStore,
            RuntimeConnectionHeaderFactory runtimeConnectionHeaderFactory,
            NameNotUniqueExceptionFactory nameNotUniqueExceptionFactory)
            : base(taskId, name, stepType, controlFlow, stepData, entryId, chunksSetExporter, toolConfigFactory, linksOutFactory, namingPolicy, stepDesignLocationFactory, entryIdComparer, configStore, runtimeConnectionHeaderFactory, nameNotUniqueExceptionFactory
            )
        {
        }

        public IStepLinkTarget LinkTo(IStepEditor nextStep, string conditionScript, string label, string description)
        {
            // A blank or whitespace-only script is rejected before the graph is touched; only the
            // else link may go without a condition.
            if (string.IsNullOrWhiteSpace(conditionScript))
            {
                throw new ArgumentException("Condition script can't be blank");
            }
            
            // Neither decision link method runs the start-step recalculation that the base LinkTo
            // triggers after linking.
            var stepLink = StepsGraph.LinkTo(GetThis(), nextStep, false, conditionScript, label, description, null);

            return stepLink;
        }

        public IStepLinkTarget LinkToAsElse(IStepEditor nextStep, string label, string description)
        {
            // Passes true for the else flag together with an empty script, so no condition check
            // applies here.
            var stepLink = StepsGraph.LinkTo(GetThis(), nextStep, true, "", label, description, null);

            return stepLink;
        }

        public override bool IsStopStep
        {
            get
            {
                if (!DesignLocation.HasValue)
                {
                    return false;
                }
                //decision does not have stop like normal step
                //consider decision as stop only if it has no links from it, and no link assigned as else
                //e.g. not A, not B, not C
                List<IStepLinkTarget> linksOut = LinksOut.ToList();
                // A placed decision counts as a stop step when it has no links out or when none of
                // its links is the else branch; with links for A and B only the result is true,
                // and adding an else link makes it false.
                if (linksOut.Count() == 0)
                {
                    return true;
                }
                else if (!linksOut.Any(l => l.IsElse))
                {
                    return true;
                }

                return false;
            }
        }
    }
}
