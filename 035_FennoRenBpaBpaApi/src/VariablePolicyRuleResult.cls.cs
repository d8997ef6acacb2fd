/*
 * Immutable policy result that pairs a boolean with a message; a null message is stored as an
 * empty string.
 */
namespace FennoRen.Bpa.BpaApi {
    internal class VariablePolicyRuleResult : IPolicyBooleanResult {
        public VariablePolicyRuleResult(bool result, string message) {
            Result = result;
            Message = message ?? "";
        }

        public bool Result { get; }

        public string Message { get; }
    }
}
