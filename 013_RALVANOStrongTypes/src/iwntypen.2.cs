using System;
using System.Collections.Generic;

namespace RALVANO.StrongTypes
{
    /// <summary>
    /// Field access to the data of a store entry (step or global settings); fields are addressed by
    /// name or by chunk id, encrypted fields take the key they were written with.
    /// </summary>
    public interface IEntryData
    {
        void SetField(int fieldID, object value);
        void SetField(string fieldName, object value);
        void SetEncryptedField(int fieldID, string encKey, object value);
        void SetEncryptedField(string fieldName, string encKey, object value);
        object GetField(int fieldID);
        object GetField(string fieldName);
        object GetEncryptedField(int fieldID, string encKey);
        object GetEncryptedField(string fieldName, string encKey);
        void DeleteField(int fieldID);
        void DeleteField(string fieldName);
    }

    /// <summary>
    /// A store entry: its field data plus the entry operations (children, save, delete).
    /// </summary>
    public interface IStoreEntry : IEntryData, IDisposable
    {
        string Name { get; set; }
        string Description { get; set; }
        byte[] ToBinary();
        void FromBinary(byte[] fromBinary);
        IStoreEntry CreateEntry(Guid entryTypeGuid);
        void DeleteEntry();
        IStoreEntry FindFirstChildEntry(Guid entryTypeGuid);
        IStoreEntry FindNextChildEntry();
        void SaveEntry();
        void CopyFrom(IStoreEntry entry);
        IObjectMap GetObjectMapField();
        void SetObjectMapField(IObjectMap value);
    }

    /// <summary>
    /// An object of the task (step output, variable, ...) that a step can map as its source.
    /// </summary>
    public interface IMappableObject
    {
    }

    /// <summary>
    /// The objects of the task a step editor can choose from.
    /// </summary>
    public interface IMappableObjects
    {
        IList<IMappableObject> GetObjects(ObjectType objectType);
        IList<IMappableObject> GetObjects(ObjectType objectType, Guid toolGuid);
    }

    /// <summary>
    /// Named sources selected by a step.
    /// </summary>
    public interface IObjectMap
    {
        void Add(string name, IMappableObject mappableObject);
        IMappableObject Item(string name);
        void Clear();
    }

    /// <summary>
    /// The objects a step exposes to the steps after it.
    /// </summary>
    public interface IExposedObjectsList
    {
        void AddObject(ObjectType objectType, string propertyName, string propertyDisplayName);
    }

    /// <summary>
    /// The properties of a custom exposed object.
    /// </summary>
    public interface IExposedPropertiesList
    {
        void AddProperty(string propertyName);
        string GetProperty(int index);
        int Count { get; }
    }

    /// <summary>
    /// Data shared between the tool instances of one host.
    /// </summary>
    public interface ISharedData
    {
    }

    /// <summary>
    /// Gives a tool's global settings editor access to the store entries of the steps.
    /// </summary>
    public interface IStepEntryAccessor
    {
    }

    /// <summary>
    /// A category a tool is listed in, with the tool's position in it and the category's position.
    /// </summary>
    public class ToolCategory
    {
        public ToolCategory(string name, int toolPosition, int categoryPosition)
        {
            Name = name;
            ToolPosition = toolPosition;
            CategoryPosition = categoryPosition;
        }

        public string Name { get; }
        public int ToolPosition { get; }
        public int CategoryPosition { get; }
    }

    /// <summary>
    /// Raised when an event tool's configuration is saved.
    /// </summary>
    public class SaveEventConfigArgs : EventArgs
    {
    }
}
