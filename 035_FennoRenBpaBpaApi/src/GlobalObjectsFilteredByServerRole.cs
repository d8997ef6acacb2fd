/*
 * Wraps the global formula and global function collections so that copying a formula or function
 * is refused unless the current user holds the matching administrator flag. Each wrapper hands the
 * shared generic base its inner collection, a lambda that reads IsFormulaAdministrator or
 * IsFunctionAdministrator from the current user, and a type name used only in error messages. The
 * lambda runs again on each guarded call, so the check follows whoever is the current user at that
 * moment. Enumeration through the non-generic interface is passed on without any role check.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Security;
using FennoRen.Bpa.BpaApi.Interfaces;

namespace FennoRen.Bpa.BpaApi
{

    internal class GlobalFormulasFilteredByServerRole: SubroutineFilteredByServerRole<IGlobalFormulas, IGlobalFormula>, IGlobalFormulas
    {
        /// <summary>
        /// The lambda captures the provider rather than a user, so the flag is read on every copy;
        /// "formula" fills the error text, e.g. "Only formula administrator can copy a formula".
        /// </summary>
        public GlobalFormulasFilteredByServerRole( IGlobalFormulas inner, ICurrentUserProvider currentUserProvider): base(inner, () => currentUserProvider.GetCurrentUser().NativeUser.IsFormulaAdministrator, "formula")
        {
        }

        /// <summary>
        /// Gives the inner collection's EntryId only when that object also implements IEntry;
        /// otherwise the property is null.
        /// </summary>
        public IEntryId EntryId => _inner is IEntry ? (_inner as IEntry).EntryId : null;
        /// <summary>
        /// Copies a formula to a new one with application of subroutine filter.
        /// </summary>
        /// <param name="targetName">Name for target subroutine.</param>
        /// <param name="sourceFormula">Subroutine to be used as source.</param>
        /// <returns>Target function.</returns>
        public IGlobalFormula CopyFormula(string targetName, IGlobalFormula sourceFormula)
        {
            // The role check runs before anything is delegated, so a refused caller gets a
            // SecurityException and the inner collection is never touched.
            if (!_isInAdminRole())
                throw new SecurityException($"Only {_filteredObjectTypeName} administrator can copy a {_filteredObjectTypeName}");
            return _inner.CopyFormula(targetName, sourceFormula);
        }
    }

    internal class GlobalFunctionsFilteredByServerRole : SubroutineFilteredByServerRole<IGlobalFunctions, IGlobalFunction>, IGlobalFunctions
    {
        public GlobalFunctionsFilteredByServerRole(IGlobalFunctions inner, ICurrentUserProvider currentUserProvider) : base(inner, () => currentUserProvider.GetCurrentUser().NativeUser.IsFunctionAdministrator, "function")
        {
        }

        public IEntryId EntryId => _inner is IEntry ? (_inner as IEntry).EntryId : null;
        public IGlobalFunction CopyFunction(string targetName, IGlobalFunction sourceFunction)
        {
            // Same guard as for formulas, but against the function administrator flag, e.g. "Only
            // function administrator can copy a function".
            if (!_isInAdminRole())
                throw new SecurityException($"Only {_filteredObjectTypeName} administrator can copy a {_filteredObjectTypeName}");
            return _inner.CopyFunction(targetName, sourceFunction);
        }
    }

    internal partial class SubroutineFilteredByServerRole<TSubroutines, TSubroutine> : IEnumerable where TSubroutines: IEditableSubroutines<TSubroutine>
    {
        protected readonly TSubroutines _inner;
        /// <summary>
        /// Invoked on each guarded operation instead of being stored as a bool, so role changes are
        /// seen without rebuilding the wrapper.
        /// </summary>
        protected readonly Func<bool> _isInAdminRole;
        protected readonly string _filteredObjectTypeName;

        public SubroutineFilteredByServerRole(TSubroutines inner, Func<bool> isInAdminRole, string filteredObjectTypeName)
        {
            _inner = inner;
            _isInAdminRole = isInAdminRole;
            _filteredObjectTypeName = filteredObjectTypeName;
        }
        #region interface implementations not filtered

        /// <summary>
        /// The explicit non-generic implementation forwards to the typed GetEnumerator, so plain
        /// enumeration is not filtered by role.
        /// </summary>
        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
        #endregion

    }


}
