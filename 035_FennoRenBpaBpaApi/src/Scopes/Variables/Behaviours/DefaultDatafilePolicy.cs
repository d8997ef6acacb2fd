/*
 * Answers both value-access questions for datafile variables with a denial and a reason, built
 * through the injected result factory; in the code shown, DefaultPolicy consults it only when a
 * variable's type is datafile.
 */
namespace FennoRen.Bpa.BpaApi.Scopes.Variables.Behaviours
{
    internal class DefaultDatafilePolicy:IDefaultDatafilePolicy
    {
        private readonly PolicyBooleanResultFactory _resultFactory;

        public DefaultDatafilePolicy(PolicyBooleanResultFactory resultFactory)
        {
            _resultFactory = resultFactory;
        }

        public IPolicyBooleanResult IsAccessingDefaultValueAllowed()
        {
            return _resultFactory(false, "Datafile variables do not support direct DefaultValue access");
        }

        public IPolicyBooleanResult IsAccessingValueAllowed()
        {
            return _resultFactory(false, "Datafile variables do not support direct Value access");
        }
    }
}
