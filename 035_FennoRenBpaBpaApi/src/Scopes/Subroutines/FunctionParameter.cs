/*
 * Acts as a handle on one function parameter, found by name in the model's parameter array. Reads
 * go straight to the model. Writes and Delete only ask the manager, which in ParameterCollection
 * calls NotifyNewKey, NotifyNewData or NotifyDeleted back on each live handle with that name, and
 * those callbacks edit the model. Behaviour lives in delegates so NotifyDeleted can swap them:
 * afterwards the public members throw ApplicationException and later notifications do nothing.
 */
using System;
using FennoRen.Bpa.BpaApi.NativeStructures;
using FennoRen.Bpa.BpaApi.Scopes.Logics;
using SolutionLib;

namespace FennoRen.Bpa.BpaApi.Scopes.Subroutines
{
    internal class FunctionParameter : IFunctionParameterItem
    {
        private string _name;
        private Func<bool> _getIsByValue;
        private Action<bool> _setIsByValue;
        private Action<bool> _notifyNewIsByValue;
        private Func<string> _getName;
        private Action<string> _setName;
        private Action<string> _notifyNewName;
        private Action _notifyDeleted;
        private Action _delete;

        public FunctionParameter(string name, Func<IFunctionParameters> getModel, FunctionParameterFactory parameterFactory, IFunctionParameterCollectionManager manager)
        {
            _name = name;
            _getIsByValue = () =>
            {
                foreach (var item in getModel().Parameters)
                {
                    if (item.szName == _name)
                    {
                        return item.bByVal;
                    }
                }

                // Reached when no entry has this exact name, as with a handle created before its
                // entry is written to the model.
                return false;
            };

            _setIsByValue = newIsByValue =>
            { 
                manager. NotifyParameterDataUpdating(this, _name, newIsByValue);
            };

            _notifyNewIsByValue = newIsByValue =>
            {
                var items = getModel().Parameters;
                for (int i = 0; i < items.Length; i++)
                {
                    var item = items[i];
                    if (item.szName == _name)
                    {
                        // The element is changed in place, and the whole array is assigned back
                        // below so the change passes through the model's setter.
                        items[i].bByVal = newIsByValue;
                    }
                }

                getModel().Parameters = items;
            };

            _getName = () => _name;

            _setName = newName => 
            {
                manager.NotifyParameterKeyUpdating(this, _name, newName);
            };

            // With several handles on one name, the first to run renames the model entry; the rest
            // find no entry under the old name and only update their own _name.
            _notifyNewName = newName =>
            {
                var items = getModel().Parameters;
                for (int i = 0; i < items.Length; i++)
                {
                    if (items[i].szName == _name)
                    {
                        items[i].szName = newName;
                    }
                }

                _name = newName;
                getModel().Parameters = items;
            };

            // Makes the handle inert; a second call is harmless because it replaces itself with an
            // empty action.
            _notifyDeleted = () =>
            {
                Func<ApplicationException> raiseObjectDeleted = () => new ApplicationException("Object deleted");
                _delete = () => throw raiseObjectDeleted();
                _getName = () => throw raiseObjectDeleted();
                _setName = _ => throw raiseObjectDeleted();
                _getIsByValue = () => throw raiseObjectDeleted();
                _setIsByValue = _ => throw raiseObjectDeleted();
                _notifyDeleted = () => {};
                _notifyNewName = _ => { };
                _notifyNewIsByValue = _ => { };
            };

            _delete = () =>
            {
                manager.NotifyParameterDeleting(this, _name);
            };
        }

        public string Name
        {
            get => _getName();
            set => _setName(value);
        }

        public bool IsByValue { get => _getIsByValue(); set => _setIsByValue(value); }

        public void Delete()
        {
            _delete();
        }

        public void NotifyDeleted()
        {
            _notifyDeleted();
        }

        public void NotifyNewKey(string newName)
        {
            _notifyNewName(newName);
        }

        public void NotifyNewData(bool isByValue)
        {
            _notifyNewIsByValue(isByValue);
        }
    }
}
