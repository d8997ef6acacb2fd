/*
 * Adds string conversion and encryption handling over the raw value repository. Writes pass
 * through ToRawValue and reads through FromRawValue with the caller's encryption flag, while
 * removal goes straight to the raw repository.
 */
using System;

namespace FennoRen.Bpa.BpaApi
{
    internal class TaskVariableValueDataRepository : ITaskVariableValueDataRepository
    {
        private readonly Action<Guid> _removeValue;
        private readonly Action<Guid, string, bool> _setValue;
        private readonly Func<Guid, bool, string> _getValue;

        public TaskVariableValueDataRepository(Func<ITaskChunksSet> getTaskChunksSet,
            TaskVariableRawValueDataRepositoryFactory rawRepositoryFactory, IStringVariableValue stringVariableValue)
        {
            // One raw repository is created per instance and shares the same getTaskChunksSet
            // delegate.
            var rawRepository = rawRepositoryFactory(getTaskChunksSet);
            _removeValue = id => rawRepository.RemoveValue(id);
            // If the converted raw value is null, the raw repository's SetValue removes the record
            // instead of storing it.
            _setValue = (id, value, encrypted) => rawRepository.SetValue(id, stringVariableValue.ToRawValue(value, encrypted));
            _getValue = (id, encrypted) => stringVariableValue.FromRawValue(rawRepository.GetValue(id), encrypted);
        }
        public string GetValue(Guid variableId, bool isEncrypted)
        {
            return _getValue(variableId, isEncrypted);
        }

        public void SetValue(Guid variableId, string value, bool shouldBeEncrypted)
        {
            _setValue(variableId, value, shouldBeEncrypted);

        }

        public void RemoveValue(Guid variableId)
        {
            _removeValue(variableId);
        }
    }
}
