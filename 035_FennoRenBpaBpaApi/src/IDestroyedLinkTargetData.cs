/*
 * Read-only data kept from a removed step link: the step it led to, whether it was the else
 * branch, its condition, its label and its description.
 */
using System;

namespace FennoRen.Bpa.BpaApi
{
    internal interface IDestroyedLinkTargetData : global::FennoRen.Bpa.BpaApi.ILinkTargetDataReadOnly
    {
        IStepEditor StepEditor { get; }
        bool IsElse { get; }
        string ConditionScript { get; }
        string Label { get; }
        string Description { get; }
    }
}
