/*
 * Behaviour for a global variable that already exists. Its type, array and encryption flags are
 * read from the chunk set given to SetModel, and all three setters throw
 * InvalidOperationException. The base builds its policy with existing set to true, so the policy
 * also refuses those changes. Value is kept in a private field of this object, not in the chunk
 * set, and both get and set first pass the value-access guard.
 */
using System;
using System.Collections.Generic;

namespace FennoRen.Bpa.BpaApi.Scopes.Variables.Behaviours
{
    internal class GlobalExistingBehaviour 
        : GlobalVariableBehaviourBase
        , IGlobalVariableBehaviour
    {
        private readonly IGlobalVariablesAccessor _variableAccessor;
        private object _value;

        public GlobalExistingBehaviour(IGlobalVariablesAccessor variableAccessor,
            DefaultPolicyFactory policyFactory)
            :base(policyFactory,()=>true)
        {
            _variableAccessor = variableAccessor;
        }

        /// <summary>
        /// Only the NONE, password and datafile types match this behaviour; each read returns a new
        /// array.
        /// </summary>
        public IEnumerable<VariableType> SupportedTypes
        {
            get
            {
                return new VariableType[]
                {
                    VariableType.NONE,
                    VariableType.TASKVARIABLETYPE_PASSWORD,
                    VariableType.TASKVARIABLETYPE_DATAFILE
                };
            }
        }

        /// <summary>
        /// With these two flags, VariableBase picks this behaviour only once the owning variable is
        /// no longer new.
        /// </summary>
        public bool IsSupportingNew
        {
            get
            {
                return false;
            }
        }

        public bool IsSupportingExisting
        {
            get
            {
                return true;
            }
        }

        public override bool IsArray
        {
            get
            {
                return _chunksSet.IsArray;
            }
            set
            {
                throw new InvalidOperationException();
            }
        }

        public override bool IsEncrypted
        {
            get
            {
                return _chunksSet.IsEncrypted;
            }
            set
            {
                throw new InvalidOperationException();
            }
        }

        public override VariableType Type
        {
            get
            {
                return (VariableType)_chunksSet.Type;
            }
            set
            {
                throw new InvalidOperationException();
            }
        }

        public override object Value
        {
            get
            {
                AccessPolicy.RaiseIfAccessingValueNotAllowed();
                return _value;
            }
            set
            {
                AccessPolicy.RaiseIfAccessingValueNotAllowed();
                _value = value;
            }
        }
    }
}
