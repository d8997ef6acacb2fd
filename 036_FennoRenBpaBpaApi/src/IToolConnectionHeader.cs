/*
 * Names a tool connection through its id and an editable display name.
 */
namespace FennoRen.Bpa.BpaApi
{
    public interface IToolConnectionHeader
    {
        IToolConnectionId Id { get; }

        string DisplayName { get; set; }
    }
}
