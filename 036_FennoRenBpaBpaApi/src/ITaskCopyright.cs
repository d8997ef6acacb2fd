namespace FennoRen.Bpa.BpaApi
{
    public interface ITaskCopyright
    {
        string GetText();

        void RemoveAccessPassword(string password);

        bool TryRemoveAccessPassword(string password);

        bool IsAccessPasswordRequired();

        void SetAccessPassword(string newPassword);

        void SetAccessPassword(string password, string newPassword);

        bool TrySetAccessPassword(string newPassword);

        bool TrySetAccessPassword(string password, string newPassword);

        bool TrySetText(string newText);

        bool TrySetText(string newText, string password);
        void SetText(string newText);

        void SetText(string newText, string password);
    }
}
