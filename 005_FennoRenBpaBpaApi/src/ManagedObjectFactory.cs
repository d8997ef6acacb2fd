/*
 * Loads an assembly from a path, finds the named type and creates it with its parameterless
 * constructor, returning the instance with its type; an unknown type name makes the creation
 * throw.
 */
using System;
using System.Reflection;

namespace FennoRen.Bpa.BpaApi
{
    internal class ManagedObjectFactory : IManagedObjectFactory
    {
        public (object instance, Type type) CreateObject(string typeName, string assemblyPath)
        {
            var asm = Assembly.LoadFrom(assemblyPath);
            var type = asm.GetType(typeName);
            var instance = Activator.CreateInstance(type);
            return (instance, type);
        }
    }
}
