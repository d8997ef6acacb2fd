/*
 * Builds the text shown for a variable's type from its type code and two flags: code 5 gives
 * Password, 256 gives Datafile, and any other code gives Variant.
 */
namespace BPAClientServices.Helpers
{
    /// <summary>
    /// Display text of a variable's type (type codes: 0 variant, 5 password, 256 data file).
    /// </summary>
    public static class VariableHelper
    {
        public static string GetTypeDescription(int varType, bool isEncrypted, bool isArray)
        {
            string description;
            switch (varType)
            {
                case 5:
                    description = "Password";
                    break;
                case 256:
                    description = "Datafile";
                    break;
                default:
                    description = "Variant";
                    break;
            }
            // A password never gets the encrypted suffix. An encrypted array of code 0 reads
            // "Variant (encrypted) array".
            if (isEncrypted && varType != 5)
                description += " (encrypted)";
            if (isArray)
                description += " array";
            return description;
        }
    }
}
