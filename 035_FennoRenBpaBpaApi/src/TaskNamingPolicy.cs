/*
 * Rejects task names that are null, empty or longer than 254 characters, using the injected
 * factories to build the exceptions.
 */
namespace FennoRen.Bpa.BpaApi
{
internal class TaskNamingPolicy : ITaskNamingPolicy
{
    private const int MAX_NAME_LENGTH = 254;
    private readonly NameTooLongExceptionFactory _nameTooLongExceptionFactory;
    private readonly NameBlankExceptionFactory _nameBlankExceptionFactory;
    public TaskNamingPolicy(NameTooLongExceptionFactory nameTooLongExceptionFactory, NameBlankExceptionFactory nameBlankExceptionFactory)
    {
        _nameTooLongExceptionFactory = nameTooLongExceptionFactory;
        _nameBlankExceptionFactory = nameBlankExceptionFactory;
    }
    public void ValidateName(string name)
    {
        // Only null or empty counts as blank; a name made only of spaces passes this check.
        if (string.IsNullOrEmpty(name))
        {
            throw _nameBlankExceptionFactory(name);
        }
        // A name of exactly 254 characters passes; 255 throws.
        if (name.Length > MAX_NAME_LENGTH)
        {
            throw _nameTooLongExceptionFactory(name, MAX_NAME_LENGTH);
        }
    }
}
}
