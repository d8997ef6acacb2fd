/*
 * Validates folder names. Null or empty names raise the blank-name exception, and names over 259
 * characters raise the too-long exception, which is given that limit. Whitespace-only names pass.
 * For example, 259 characters pass and 260 throw.
 */
namespace FennoRen.Bpa.BpaApi
{
    internal class FolderNamingPolicy : IFolderNamingPolicy
    {
        private const int MAX_NAME_LENGTH = 259;
        private readonly NameTooLongExceptionFactory _nameTooLongExceptionFactory;
        private readonly NameBlankExceptionFactory _nameBlankExceptionFactory;

        public FolderNamingPolicy(NameTooLongExceptionFactory nameTooLongExceptionFactory, NameBlankExceptionFactory nameBlankExceptionFactory)

        {
            _nameTooLongExceptionFactory = nameTooLongExceptionFactory;
            _nameBlankExceptionFactory = nameBlankExceptionFactory;
        }

        /// <summary>
        /// The blank check runs first, so a null name never reaches the Length test.
        /// </summary>
        public void ValidateFolderName(string name) {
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
