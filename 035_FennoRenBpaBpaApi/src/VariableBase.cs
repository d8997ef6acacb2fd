/*
 * Base for variables whose type-dependent members are handled by one of several behaviours.
 * Derived classes supply the native type and the new flag, and the current behaviour is chosen
 * again from these on every access.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace FennoRen.Bpa.BpaApi
{
    internal abstract class VariableBase<T> where T : IVariableBehaviour
    {
        private readonly IEnumerable<T> _behaviours;

        public VariableBase(IEnumerable<T> behaviours)
        {
            _behaviours = behaviours;
        }

        protected T CurrentBehaviour
        {
            get
            {
                VariableType type = (VariableType)this.TypeInternal;
                // Picks the first behaviour that supports the current type and whose flags match
                // the new state; for a new variable that means IsSupportingNew is true and
                // IsSupportingExisting is false. First throws InvalidOperationException when no
                // behaviour matches.
                T behaviour = _behaviours
                    .Where(b => b.SupportedTypes.Contains(type)
                        && b.IsSupportingExisting != IsNew
                        && b.IsSupportingNew == IsNew)
                    .First();
                return behaviour;
            }
        }

        protected abstract NativeStructures.Variables.TASKVARIABLETYPE_DOMAIN TypeInternal { get; }

        protected abstract bool IsNew { get; }

        public VariableType Type
        {
            get
            {
                return CurrentBehaviour.Type;
            }
            set
            {
                T behaviour = CurrentBehaviour;
                behaviour.Type = value;
                // Setting the type can change which behaviour is current, so the selection is
                // repeated and the newly selected behaviour is given the type as well.
                behaviour = CurrentBehaviour;
                behaviour.Type = value;
            }
        }

        public bool IsEncrypted
        {
            get
            {
                return CurrentBehaviour.IsEncrypted;
            }
            set
            {
                T behaviour = CurrentBehaviour;
                behaviour.IsEncrypted = value;
            }
        }

        public bool IsArray
        {
            get
            {
                return CurrentBehaviour.IsArray;
            }
            set
            {
                T behaviour = CurrentBehaviour;
                behaviour.IsArray = value;
            }
        }
    }
}
