/*
 * Keeps a task's variable values as one chunk set stored in the task model's TaskVariablesValues
 * bytes, where each numbered chunk is one record of a variable id and text. Each operation parses
 * the current bytes and scans the present chunks in index order for the id. For changes, it
 * serializes the whole set back into the task model. SetValue with null hands off to RemoveValue,
 * which closes the gap so records stay at consecutive indices.
 */
using System;
using System.Runtime.CompilerServices;

[assembly: InternalsVisibleTo("FennoRen.Bpa.BpaApi.Domain.Tests")]

namespace FennoRen.Bpa.BpaApi
{
    internal class TaskVariableRawValueDataRepository : ITaskVariableRawValueDataRepository
    {
        private readonly Func<byte[]> _getValuesCollectionBytes;
        private readonly Action<byte[]> _setValuesCollectionBytes;
        private readonly EntryChunksSetFactory _entryChunksSetFactory;
        private readonly VariableValueChunksSetFactory _variableValueChunksSetFactory;

        public TaskVariableRawValueDataRepository(Func<ITaskChunksSet> getTaskChunksSet,
            EntryChunksSetFactory entryChunksSetFactory, VariableValueChunksSetFactory variableValueChunksSetFactory)
        {
            // Both delegates call getTaskChunksSet on every use, so they work on whichever task
            // model it returns at that moment.
            _getValuesCollectionBytes = () => getTaskChunksSet().TaskVariablesValues;
            _setValuesCollectionBytes = newValue => { getTaskChunksSet().TaskVariablesValues = newValue; };
            _entryChunksSetFactory = entryChunksSetFactory;
            _variableValueChunksSetFactory = variableValueChunksSetFactory;
        }

        public string GetValue(Guid variableId)
        {
            var variableValuesBytes = _getValuesCollectionBytes();
            var variableValues = _entryChunksSetFactory(variableValuesBytes);
            var count = variableValues.Count();
            for (int i = 0; i < count; i++)
            {
                // Absent indices are skipped rather than treated as the end of the records.
                if (variableValues.IsChunkPresent(i))
                {
                    var oneVariableValue = _variableValueChunksSetFactory(variableValues.GetChunk(i));
                    if (oneVariableValue.Id == variableId)
                    {
                        return oneVariableValue.Value;
                    }
                }
            }
            // An id with no record gives null, the same result as after the value is removed.
            return null;
        }

        public void SetValue(Guid variableId, string value)
        {
            if (value == null)
            {
                RemoveValue(variableId);
                return;
            }

            var variableValuesBytes = _getValuesCollectionBytes();
            var variableValues = _entryChunksSetFactory(variableValuesBytes);
            var count = variableValues.Count();
            // The index defaults to count, so an unknown id is written after the last record; for
            // example, with count 3 it lands at index 3. A known id is overwritten at its own
            // index, keeping the order.
            var index = count;
            // The record is built from empty bytes, so it carries only the Id and Value set below.
            var variableValue = _variableValueChunksSetFactory(new byte[0]);
            for (int i = 0; i < count; i++)
            {
                if (variableValues.IsChunkPresent(i))
                {
                    var oneVariableValue = _variableValueChunksSetFactory(variableValues.GetChunk(i));
                    if (oneVariableValue.Id == variableId)
                    {
                        index = i;
                        break;
                    }
                }
            }
            variableValue.Id = variableId;
            variableValue.Value = value;
            variableValues.AddChunk(index, variableValue.GetChunkData(), false);
            _setValuesCollectionBytes(variableValues.GetChunkData());
        }

        public void RemoveValue(Guid variableId)
        {
            var variableValuesBytes = _getValuesCollectionBytes();
            var variableValues = _entryChunksSetFactory(variableValuesBytes);
            var count = variableValues.Count();
            for (int i = 0; i < count; i++)
            {
                if (variableValues.IsChunkPresent(i))
                {
                    var oneVariableValue = _variableValueChunksSetFactory(variableValues.GetChunk(i));
                    if (oneVariableValue.Id == variableId)
                    {
                        // Shifts the later records down by one, then removes the last index. For
                        // example, with count 4 and a match at 1, chunk 2 moves to 1, chunk 3
                        // moves to 2, and index 3 is removed. Only the first match is removed.
                        for (int j = i + 1; j < count; j++)
                        {
                            variableValues.AddChunk(j - 1, variableValues.GetChunk(j), false);
                        }

                        variableValues.RemoveChunk(count - 1);
                        break;
                    }
                }
            }
            // The set is written back even when no record matched.
            _setValuesCollectionBytes(variableValues.GetChunkData());
        }
    }
}
