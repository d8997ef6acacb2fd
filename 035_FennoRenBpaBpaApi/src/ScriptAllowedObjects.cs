/*
 * Keeps an ordered, editable list of allowed script objects and forwards every list operation to
 * an internal List, so indexes, duplicates and out-of-range errors behave as they do for List. New
 * only creates a blank entry through the factory from an empty byte array; the caller must Add it
 * before it is stored and later serialized.
 */
using System;
using System.Collections.Generic;

namespace FennoRen.Bpa.BpaApi
{
    internal class ScriptAllowedObjects:IScriptAllowedObjects
    {
        private readonly ScriptAllowedObjectFactory _scriptAllowedObjectFactory;
        private readonly List<IScriptAllowedObject> _allowedObjects = new List<IScriptAllowedObject>();

        public ScriptAllowedObjects(ScriptAllowedObjectFactory scriptAllowedObjectFactory)
        {
            _scriptAllowedObjectFactory = scriptAllowedObjectFactory;
        }

        public IScriptAllowedObject this[int index]
        {
            get => _allowedObjects[index];
            set => _allowedObjects[index] = value;
        }

        public int Count => _allowedObjects.Count;

        public bool IsReadOnly => false;

        public IScriptAllowedObject New() => _scriptAllowedObjectFactory.Invoke(new byte[0]);

        public void Add(IScriptAllowedObject item) => _allowedObjects.Add(item);

        public void Clear() => 	_allowedObjects.Clear() ;

        /// <summary>
        /// Contains, IndexOf and Remove match items by the element type's default equality, which
        /// is reference equality unless the implementing class overrides Equals.
        /// </summary>
        public bool Contains(IScriptAllowedObject item) => _allowedObjects.Contains(item);

        public void CopyTo(IScriptAllowedObject[] array, int arrayIndex) => _allowedObjects.CopyTo(array,arrayIndex);

        public IEnumerator<IScriptAllowedObject> GetEnumerator() => _allowedObjects.GetEnumerator();

        public int IndexOf(IScriptAllowedObject item) => _allowedObjects.IndexOf(item) ;

        public void Insert(int index, IScriptAllowedObject item) => _allowedObjects.Insert(index, item) ;

        public bool Remove(IScriptAllowedObject item) => _allowedObjects.Remove(item);

        public void RemoveAt(int index) => _allowedObjects.RemoveAt(index);

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() => _allowedObjects.GetEnumerator();
    }
}
