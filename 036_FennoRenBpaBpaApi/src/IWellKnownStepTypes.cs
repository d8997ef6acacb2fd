/*
 * Gives the built-in decision step type as an IStepType.
 */
namespace FennoRen.Bpa.BpaApi
{
    public interface IWellKnownStepTypes
    {
        IStepType Decision { get; }
    }
}
