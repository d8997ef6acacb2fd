/*
 * Passes a title and a message for a cancel confirmation.
 */
namespace FennoRen.Bpa.BpaApi
{
    using System.Diagnostics.CodeAnalysis;

    [SuppressMessage("ReSharper", "RedundantNameQualifier")]
    public delegate void SetCancelMessageConfirmHandler(string bstrTitle, string bstrMessage);
}
