/*
 * Adds parameters and a full body, checked through IsFullBodyValid, to a subroutine.
 */
namespace FennoRen.Bpa.BpaApi
{
    public interface ITaskFunction : ITaskSubroutine
    {
        IFunctionParameterCollection Parameters { get; }

        string FullBody { get; }

        bool IsFullBodyValid(out string error);
    }
}
