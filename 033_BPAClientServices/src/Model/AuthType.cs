/*
 * Authentication kinds; SMTP settings store them as ints: Windows 0, Plain 1, OAuth2 2.
 */
namespace BPAClientServices.Model
{
    public enum AuthType
    {
        Windows,
        Plain,
        OAuth2,
    }
}
