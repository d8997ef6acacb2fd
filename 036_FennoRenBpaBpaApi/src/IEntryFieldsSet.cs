/*
 * Reads and writes an entry's fields by name or by numeric id. Each accessor comes in a plain form
 * and an encrypted form; the encrypted form also takes a key string. Generic overloads return the
 * value as the requested type, while the other overloads return an object. GetFieldNames lists the
 * available field names.
 */
using System.Collections.Generic;

namespace FennoRen.Bpa.BpaApi
{
    public interface IEntryFieldsSet
    {
        void SetField(string fieldName, object value);
        void SetField(int fieldId, object value);
        object GetField(string fieldName);
        object GetField(int fieldId);
        T GetField<T>(string fieldName);
        T GetField<T>(int fieldId);
        object GetEncryptedField(string fieldName, string encKey);
        object GetEncryptedField(int fieldId, string encKey);
        T GetEncryptedField<T>(string fieldName, string encKey);
        T GetEncryptedField<T>(int fieldId, string encKey);
        void SetEncryptedField(string fieldName, string encKey, object value);
        void SetEncryptedField(int fieldId, string encKey, object value);
        IEnumerable<string> GetFieldNames();
    }
}
