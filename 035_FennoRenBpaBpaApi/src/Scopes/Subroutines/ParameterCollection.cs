/*
 * Keeps a function's parameters, stored as an array in the provider's model, and hands out
 * FunctionParameter handles on them. Handles are tracked by weak reference, so unused ones can be
 * collected and are pruned later. A rename is first checked for clashes; each rename, by-value
 * change or delete is then pushed to every live handle with a matching name, and a delete also
 * rewrites the model here. OnChanged follows each Add and each such change.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using FennoRen.Bpa.BpaApi.NativeStructures;
using SolutionLib;

namespace FennoRen.Bpa.BpaApi.Scopes.Subroutines
{
    internal class ParameterCollection : IFunctionParameterCollectionManager
    {
        /// <summary>
        /// Grows on every enumeration and Add; entries whose targets were collected are dropped by
        /// ShrinkObjectsToNotifyList.
        /// </summary>
        private readonly List<WeakReference<IFunctionParameterItem>>
            _parameterObjectsToNotify = new List<WeakReference<IFunctionParameterItem>>();

        private readonly FunctionParameterFactory _functionParameterFactory;
        private readonly Func<IFunctionParameters> _paramatersProvider;
        private readonly NameNotUniqueExceptionFactory _nameNotUniqueExceptionFactory;

        public event Action OnChanged;

        public ParameterCollection(FunctionParameterFactory functionParameterFactory, Func<IFunctionParameters> paramatersProvider, NameNotUniqueExceptionFactory nameNotUniqueExceptionFactory)
        {
            _functionParameterFactory = functionParameterFactory;
            _paramatersProvider = paramatersProvider;
            _nameNotUniqueExceptionFactory = nameNotUniqueExceptionFactory;
        }

        public IEnumerator<IFunctionParameter> GetEnumerator()
        {
            // ToList creates all handles up front so they are registered before the caller
            // iterates; enumerating twice registers two handles per parameter.
            var list = _paramatersProvider().Parameters.Select(p => _functionParameterFactory(p.szName, _paramatersProvider, this)).ToList();
            foreach (var itm in list)
            {
                _parameterObjectsToNotify.Add(new WeakReference<IFunctionParameterItem>(itm));
            }
            return list.GetEnumerator();
        }

        public IFunctionParameter Add(string name)
        {
            // Only null and empty are rejected; a name made of spaces is accepted.
            if (string.IsNullOrEmpty(name))
            {
                throw new ArgumentOutOfRangeException("Name cannot be blank");
            }

            // Made before the clash check; if that check throws, this handle is never registered.
            var newItem = _functionParameterFactory(name, _paramatersProvider, this);
            // The name check below ignores case, as renames do; "x" cannot be added beside "X".
            var list = _paramatersProvider().Parameters.Select(p => _functionParameterFactory(p.szName, _paramatersProvider, this)).ToList();

            // Example: with "Count" stored, Add("count") throws.
            if (list.Any(p => string.Compare(p.Name, name, ignoreCase: true) == 0))
            {
                throw _nameNotUniqueExceptionFactory(name, "functionParameter", NameNotUniqueExceptionObjectClass.Function);
            }

            list.Add(newItem);
            // The array is rebuilt from handles in model order, with the new one last. The new
            // handle is not in the model yet, so its IsByValue reads false and the parameter is
            // stored with false.
            _paramatersProvider().Parameters = list.Select(p => new FUNCTIONPARAMETER_DOMAIN { szName = p.Name, bByVal = p.IsByValue }).ToArray();
            _parameterObjectsToNotify.Add(new WeakReference<IFunctionParameterItem>(newItem));
            OnChanged?.Invoke();

            ShrinkObjectsToNotifyList();

            return newItem;
        }

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() => GetEnumerator();

        public void NotifyParameterDeleting(IFunctionParameter eventSource, string name)
        {
            // Walks backwards so RemoveAt does not skip the next entry; each match is unregistered
            // before NotifyDeleted, so it gets no later notifications.
            for (int i = _parameterObjectsToNotify.Count - 1; i >= 0; i--)
            {
                if (_parameterObjectsToNotify[i].TryGetTarget(out var parameter) && string.Compare(name, parameter.Name, true) == 0)
                {
                    _parameterObjectsToNotify.RemoveAt(i);
                    parameter.NotifyDeleted();
                }
            }

            // Removal from the model compares names exactly, unlike the case-ignoring match above;
            // these temporary handles are never registered.
            var list = _paramatersProvider().Parameters.Select(p => _functionParameterFactory(p.szName, _paramatersProvider, this))
                .Where(p => p.Name != name).ToArray();

            _paramatersProvider().Parameters = list.Select(p => new FUNCTIONPARAMETER_DOMAIN { szName = p.Name, bByVal = p.IsByValue }).ToArray();
            OnChanged?.Invoke();
            ShrinkObjectsToNotifyList();
        }

        public void NotifyParameterKeyUpdating(IFunctionParameter eventSource, string oldName, string newName)
        {
            // Only an exact match returns early; a case-only rename such as "a" to "A" goes on and
            // throws below, since the stored "a" matches "A" ignoring case.
            if (oldName == newName)
            {
                return;
            }

            // The uniqueness test runs over the model's names and every live handle before any
            // handle is renamed, so a clash leaves the model untouched.
            if (_paramatersProvider().Parameters.Any(p => string.Compare(p.szName, newName, ignoreCase: true) == 0))
            {
                throw _nameNotUniqueExceptionFactory(newName, "functionParameter", NameNotUniqueExceptionObjectClass.Function);
            }

            ForEachParameterValidReference(parameter =>
            {
                if (string.Compare(parameter.Name, newName, ignoreCase: true) == 0)
                {
                    throw _nameNotUniqueExceptionFactory(newName, "functionParameter", NameNotUniqueExceptionObjectClass.Function);
                }
            });

            // The model is renamed only through these handles, so it changes only when a live
            // registered handle carries oldName, as one from GetEnumerator or Add does.
            ForEachParameterValidReference(parameter =>
            {
                if (string.Compare(parameter.Name, oldName, ignoreCase: true) == 0)
                {
                    parameter.NotifyNewKey(newName);
                }
            });
            
            OnChanged?.Invoke();
        }

        /// <summary>
        /// No uniqueness check applies; every live handle with the name writes the same value.
        /// </summary>
        public void NotifyParameterDataUpdating(IFunctionParameter eventSource, string name, bool isByValue)
        {
            ForEachParameterValidReference(parameter =>
            {
                if (string.Compare(parameter.Name, name, ignoreCase: true) == 0)
                {
                    parameter.NotifyNewData(isByValue);
                }
            });
            
            OnChanged?.Invoke();
        }

        /// <summary>
        /// The job must not add to or remove from the list, or foreach throws; if a job throws,
        /// pruning is skipped.
        /// </summary>
        private void ForEachParameterValidReference(Action<IFunctionParameterItem> job)
        {
            foreach (var weak in _parameterObjectsToNotify)
            {
                if (weak.TryGetTarget(out var parameter))
                {
                    job(parameter);
                }
            }

            ShrinkObjectsToNotifyList();
        }

        private void ShrinkObjectsToNotifyList()
        {
            // Drops references whose handle has been garbage collected.
            _parameterObjectsToNotify.RemoveAll(weak => !weak.TryGetTarget(out var target));
        }

    }
}
