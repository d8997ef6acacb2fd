/*
 * Advances the progress display, taking an nStep value.
 */
namespace FennoRen.Bpa.BpaApi
{
    using System.Diagnostics.CodeAnalysis;

    [SuppressMessage("ReSharper", "RedundantNameQualifier")]
    public delegate void StepItHandler(int nStep);
}
