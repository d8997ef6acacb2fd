/*
 * Lets an object be handed a full product session to use in the background.
 */
namespace FennoRen.Bpa.BpaApi
{
    public interface IBackgroundFullProductSession
    {
        void SetBackgroundFullProductSession(IFullProductBpaSession fullProductBpaSession);
    }
}
