namespace FennoRen.Bpa.BpaApi
{
    /// <summary>
    /// Names of variables, formulas and functions: not blank and no longer than the 255 characters
    /// a script identifier may have. Returns the name so that setters can assign the result.
    /// </summary>
    internal class SubroutineNameValidator
    {
        private const int MAX_NAME_LENGTH = 255;
        private readonly NameTooLongExceptionFactory _nameTooLongExceptionFactory;
        private readonly NameBlankExceptionFactory _nameBlankExceptionFactory;

        public SubroutineNameValidator(NameTooLongExceptionFactory nameTooLongExceptionFactory, NameBlankExceptionFactory nameBlankExceptionFactory)
        {
            _nameTooLongExceptionFactory = nameTooLongExceptionFactory;
            _nameBlankExceptionFactory = nameBlankExceptionFactory;
        }

        public string ValidateName(string name)
        {
            if (string.IsNullOrWhiteSpace(name))
            {
                throw _nameBlankExceptionFactory(name);
            }
            if (name.Length > MAX_NAME_LENGTH)
            {
                throw _nameTooLongExceptionFactory(name, MAX_NAME_LENGTH);
            }
            return name;
        }
    }
}
