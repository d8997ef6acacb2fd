/*
 * A decision step editor that links to a next step, either under a condition script or as the else
 * branch, with a label and a description.
 */
using System.Collections.Generic;
using System.Linq;
using System;

namespace FennoRen.Bpa.BpaApi
{
    internal interface IDecisionStepEditorTaskContextAware : global::FennoRen.Bpa.BpaApi.IDecisionStepEditor, global::FennoRen.Bpa.BpaApi.IInternalStepEditor
    {
        IStepLinkTarget LinkTo(IStepEditor nextStep, string conditionScript, string label, string description);
        IStepLinkTarget LinkToAsElse(IStepEditor nextStep, string label, string description);
    }
}
