/*
 * Validates shortcut names. Null or empty names raise the blank-name exception, and names over 256
 * characters raise the too-long exception, which is given the limit, so 256 characters pass and
 * 257 throw. Whitespace-only names pass.
 */
namespace FennoRen.Bpa.BpaApi
{
    internal class ShortcutNamingPolicy : IShortcutNamingPolicy
    {
        private const int MAX_NAME_LENGTH = 256;
        private readonly NameTooLongExceptionFactory _nameTooLongExceptionFactory;
        private readonly NameBlankExceptionFactory _nameBlankExceptionFactory;

        public ShortcutNamingPolicy(NameTooLongExceptionFactory nameTooLongExceptionFactory, NameBlankExceptionFactory nameBlankExceptionFactory)

        {
            _nameTooLongExceptionFactory = nameTooLongExceptionFactory;
            _nameBlankExceptionFactory = nameBlankExceptionFactory;
        }

        public void ValidateName(string name)
        {
            // The blank check comes first, so a null name never reaches the Length test.
            if (string.IsNullOrEmpty(name))
            {
                throw _nameBlankExceptionFactory( name);
            }
            if (name.Length > MAX_NAME_LENGTH)
            {
                throw _nameTooLongExceptionFactory( name, MAX_NAME_LENGTH);
            }
        }
    }
}
