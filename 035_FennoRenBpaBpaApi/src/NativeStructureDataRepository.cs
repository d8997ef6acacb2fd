using System;
using System.Collections.Generic;

namespace FennoRen.Bpa.BpaApi
{
    /// <summary>
    /// A list of native structures kept as one chunk of the task: read with the getter, written
    /// back whole with the setter.
    /// </summary>
    internal class NativeStructureDataRepository<TNativeItem> : INativeStructureDataRepository<TNativeItem>
        where TNativeItem : struct
    {
        private readonly Func<byte[]> _getBytes;
        private readonly Action<byte[]> _setBytes;
        private readonly IByteConvertionService _byteConverter;

        public NativeStructureDataRepository(Func<byte[]> getBytes, Action<byte[]> setBytes, IByteConvertionService byteConverter)
        {
            _getBytes = getBytes;
            _setBytes = setBytes;
            _byteConverter = byteConverter;
        }

        public IEnumerable<TNativeItem> ListItems()
        {
            return _byteConverter.ByteArrayToStructures<TNativeItem>(_getBytes() ?? new byte[0]);
        }

        public void Save(IEnumerable<TNativeItem> items)
        {
            _setBytes(_byteConverter.StructuresToByteArray(items));
        }
    }

    /// <summary>
    /// The formulas or functions of a task, stored like any other native structure list.
    /// </summary>
    internal class TaskSubroutineDataRepository<TNativeItem> : NativeStructureDataRepository<TNativeItem>, ITaskSubroutineDataRepository<TNativeItem>
        where TNativeItem : struct
    {
        public TaskSubroutineDataRepository(Func<byte[]> getBytes, Action<byte[]> setBytes, IByteConvertionService byteConverter)
            : base(getBytes, setBytes, byteConverter)
        {
        }
    }
}
