/*
 * Decides, for one variable, which members may be read or changed, returning a result flag with a
 * reason built by the injected factory. Every check reads the variable's state through delegates
 * at call time, so the answer follows later changes to type, array or encryption without
 * rebuilding the policy. Each Is...Allowed method tests its denial cases in a fixed order and
 * returns the first match. The RaiseIf... methods wrap those checks and throw
 * InvalidOperationException carrying the denial message. Datafile-specific denials come from the
 * IDefaultDatafilePolicy only after the general checks pass.
 */
using System;

namespace FennoRen.Bpa.BpaApi.Scopes.Variables.Behaviours
{
    internal class DefaultPolicy : IVariableMembersAccessPolicy
    {
        private readonly Func<bool> _isExisting;
        private readonly Func<bool> _isArray;
        private readonly Func<bool> _isGlobal;
        private readonly Func<bool> _isPeristed;
        private readonly Func<bool> _isEncrypted;
        private readonly Func<VariableType> _getType;
        private readonly Func<IPolicyBooleanResult> _defaultIsAccessingDefaultValueAllowed;
        private readonly Func<IPolicyBooleanResult> _defaultIsAccessingValueAllowed;
        private readonly PolicyBooleanResultFactory _resultFactory;

        public DefaultPolicy(Func<VariableType> getType,
            Func<bool> isArray,
            Func<bool> isPersisted,
            Func<bool> isExisting,
            Func<bool> isEncrypted,
            Func<bool> isGlobal,
            IDefaultDatafilePolicy datafilePolicy,
            PolicyBooleanResultFactory resultFactory)
        {
            this._getType = getType;
            this._isArray = isArray;
            this._isPeristed = isPersisted;
            this._isExisting = isExisting;
            this._isEncrypted = isEncrypted;
            this._resultFactory = resultFactory;
            this._isGlobal = isGlobal;
            // Both fallbacks call getType again on every check, so a variable whose type becomes
            // datafile after construction is refused from then on; any other type gets an allowed
            // result with a null message.
            this._defaultIsAccessingDefaultValueAllowed = () =>
            {
                if (getType() == VariableType.TASKVARIABLETYPE_DATAFILE)
                {
                    return datafilePolicy.IsAccessingDefaultValueAllowed();
                }
                return _resultFactory(true, null);
            };
            this._defaultIsAccessingValueAllowed = () =>
            {
                if (getType() == VariableType.TASKVARIABLETYPE_DATAFILE)
                {
                    return datafilePolicy.IsAccessingValueAllowed();
                }
                return _resultFactory(true,null);
            };
        }

        public IPolicyBooleanResult IsChangingIsEncryptedAllowed()
        {
            // Existing is tested before password, so an existing password variable reports the
            // existing-variable message.
            if (_isExisting())
            {
                return _resultFactory(false, "Existing variables do not support changing IsEncrypted");
            }

            if(_getType() == VariableType.TASKVARIABLETYPE_PASSWORD)
            {
                return _resultFactory(false, "Password variables do not support changing IsEncrypted");
            }

            return _resultFactory(true, null);
        }
        public IPolicyBooleanResult IsChangingIsArrayAllowed()
        {
            if (_isExisting())
            {
                return _resultFactory(false,"Existing variables do not support changing IsArray");
            }
            return _resultFactory(true,null);
        }

        /// <summary>
        /// Type, like IsArray, is fixed once the variable exists; a new variable may change it
        /// freely.
        /// </summary>
        public IPolicyBooleanResult IsChangingTypeAllowed()
        {
            if (_isExisting())
            {
                return _resultFactory(false, "Existing variables do not support changing Type");
            }
            return _resultFactory(true,null);
        }

        public IPolicyBooleanResult IsAccessingDefaultValueAllowed()
        {
            // Checks run in the order global, array, persisted, then datafile, so a global array
            // gets the global message. The global behaviours pass true for both global and
            // persisted, so for them this check is never allowed.
            if (_isGlobal())
            {
                return _resultFactory(false, "Global variables do not support direct default value access");
            }

            if (_isArray())
            {
                return _resultFactory(false, "Arrays do not support direct default value access");
            }

            if (_isPeristed())
            {
                return _resultFactory(false, "Persisted scope variables do not support direct default value access");
            }
            return _defaultIsAccessingDefaultValueAllowed();
        }

        public IPolicyBooleanResult IsAccessingValueAllowed()
        {
            // Arrays are refused before the datafile fallback, so an array of datafile type gets
            // the array message.
            if (_isArray())
            {
                return _resultFactory(false, "Arrays do not support direct value access");
            }

            return _defaultIsAccessingValueAllowed();
        }

        public IPolicyBooleanResult IsAccessingParameterTypeAllowed()
        {
            if (_isGlobal())
            {
                return _resultFactory(false, "Glolal variables do not support direct parameter type access");
            }
            // A non-global variable falls through to the value-access fallback, so a datafile
            // variable is refused here with the datafile value-access message rather than one
            // about parameter type.
            return _defaultIsAccessingValueAllowed();
        }

        public IPolicyBooleanResult IsChangingScopeAllowed()
        {
            if (_isExisting())
            {
                return _resultFactory(false, "Cannot change scope of existing variable");
            }
            // Success here carries an empty message, whereas the other checks pass null on
            // success.
            return _resultFactory(true, "");
        }

        /// <summary>
        /// Each RaiseIf method calls its matching check and throws InvalidOperationException with
        /// that check's message when the result is false; callers use these as guards before
        /// touching a member.
        /// </summary>
        public void RaiseIfAccessingDefaultValueNotAllowed()
        {
            IPolicyBooleanResult result = this.IsAccessingDefaultValueAllowed();
            if(!result.Result)
            {
                throw new InvalidOperationException(result.Message);
            }
        }

        public void RaiseIfAccessingValueNotAllowed()
        {
            IPolicyBooleanResult result = this.IsAccessingValueAllowed();
            if (!result.Result)
            {
                throw new InvalidOperationException(result.Message);
            }
        }

        public void RaiseIfChangingScopeNotAllowed()
        {
            IPolicyBooleanResult result = this.IsChangingScopeAllowed();
            if (!result.Result)
            {
                throw new InvalidOperationException(result.Message);
            }
        }

        public void RaiseIfChangingTypeNotAllowed()
        {
            IPolicyBooleanResult result = this.IsChangingTypeAllowed();
            if (!result.Result)
            {
                throw new InvalidOperationException(result.Message);
            }
        }

        public void RaiseIfChangingIsEncryptedNotAllowed()
        {
            IPolicyBooleanResult result = this.IsChangingIsEncryptedAllowed();
            if (!result.Result)
            {
                throw new InvalidOperationException(result.Message);
            }
        }

        public void RaiseIfChangingIsArrayNotAllowed()
        {
            IPolicyBooleanResult result = this.IsChangingIsArrayAllowed();
            if (!result.Result)
            {
                throw new InvalidOperationException(result.Message);
            }
        }


        public void RaiseIfAccessingParameterTypeNotAllowed()
        {
            IPolicyBooleanResult result = this.IsAccessingParameterTypeAllowed();
            if (!result.Result)
            {
                throw new InvalidOperationException(result.Message);
            }
        }
    }
}
