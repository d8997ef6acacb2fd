namespace FennoRen.Bpa.BpaApi
{
    /// <summary>
    /// Managed half of the native bridge's language service (037): texts from the server are
    /// looked up in the product's language resource DLL, which is not part of this build, so the
    /// text comes back as the server sent it.
    /// </summary>
    internal class NativeLanguageService
    {
        public string Translate(string text)
        {
            return text;
        }
    }
}
