namespace BPAClientServices.Helpers
{
    /// <summary>
    /// Display text of a variable's type (type codes: 0 variant, 5 password, 256 data file).
    /// </summary>
    public static class VariableHelper
    {
        public static string GetTypeDescription(int varType, bool isEncrypted, bool isArray)
        {
            string text;
            switch (varType)
            {
                case 5:
                    text = "Password";
                    break;
                case 256:
                    text = "Datafile";
                    break;
                default:
                    text = "Variant";
                    break;
            }
            if (isEncrypted && varType != 5)
                text += " (encrypted)";
            if (isArray)
                text += " array";
            return text;
        }
    }
}
