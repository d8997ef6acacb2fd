/*
 * Checks whether a variable's value, default value, parameter type, scope, type, encryption flag
 * and array flag may be read or changed. Each of the seven checks comes as a pair: an Is method
 * that returns a policy result, and a RaiseIf method for the same rule.
 */
namespace FennoRen.Bpa.BpaApi
{
    public interface IVariableMembersAccessPolicy
    {
        IPolicyBooleanResult IsAccessingDefaultValueAllowed();

        IPolicyBooleanResult IsAccessingValueAllowed();

        IPolicyBooleanResult IsAccessingParameterTypeAllowed();

        IPolicyBooleanResult IsChangingScopeAllowed();

        IPolicyBooleanResult IsChangingTypeAllowed();

        IPolicyBooleanResult IsChangingIsEncryptedAllowed();

        IPolicyBooleanResult IsChangingIsArrayAllowed();

        void RaiseIfAccessingDefaultValueNotAllowed();

        void RaiseIfAccessingValueNotAllowed();

        void RaiseIfChangingScopeNotAllowed();

        void RaiseIfChangingTypeNotAllowed();

        void RaiseIfChangingIsArrayNotAllowed();

        void RaiseIfChangingIsEncryptedNotAllowed();

        void RaiseIfAccessingParameterTypeNotAllowed();
    }
}
