using System;
using System.Collections.Generic;

namespace RALVANO.StrongTypes
{
    /// <summary>
    /// A custom data object passed between steps (for example XmlData); the host and the tools
    /// talk to it through named calls.
    /// </summary>
    public interface ICustomData
    {
        object[] DispatchCall(string callName, object[] inParams);
    }

    /// <summary>Describes a custom data object a step exposes: its type and its configuration fields (schemas).</summary>
    public interface ICustomObjectInformation
    {
        object GetConfigField(string fieldName);
        Guid TypeId { get; }
        string TypeName { get; }
    }

    /// <summary>Gives a mappable object's custom object information.</summary>
    public interface IObjectInformationAccessor
    {
        ICustomObjectInformation CustomObjectInformation { get; }
    }

    /// <summary>The custom data objects of the task of a given custom type.</summary>
    public interface ICustomMappableObjects
    {
        IList<IMappableObject> GetObjects(ObjectType objectType, Guid customTypeId);
    }

    /// <summary>Thrown when a step is given a name another step of the task already has.</summary>
    public class NameNotUniqueException : Exception
    {
        public NameNotUniqueException() : base("The name is not unique.") { }
        public NameNotUniqueException(string message) : base(message) { }
    }
}

namespace RALVANO.StrongTypes
{
    /// <summary>The type of a custom data object a step exposes.</summary>
    public class CustomObjectInformation
    {
        public CustomObjectInformation(string typeName, Guid typeId)
        {
            TypeName = typeName;
            TypeId = typeId;
        }

        public string TypeName { get; }
        public Guid TypeId { get; }
    }

    /// <summary>
    /// Implemented by a step configuration that exposes several custom data objects: the host asks
    /// for each exposed property's type, configuration fields (schemas) and properties.
    /// </summary>
    public interface ICustomObjectInformationMulti
    {
        object GetCustomObjectConfigField(string propertyName, string fieldName);
        CustomObjectInformation GetCustomObjectInformation(string propertyName);
        void GetCustomObjectPropertiesList(string propertyName, IExposedPropertiesList propertiesList);
    }
}
