/*
 * Keeps a step's position on the design surface in sync with the VISL chunk of the step's chunk
 * set. The chunk set is fetched through a delegate on every access. When the owning StepEditor
 * swaps its chunk data, location writes therefore go to the current set. The position is cached in
 * a field, and the chunk is written or removed only through the setter.
 */
using System;
using System.Drawing;
using System.Linq;
using FennoRen.Bpa.BpaApi.NativeStructures;

namespace FennoRen.Bpa.BpaApi
{
    internal delegate IStepDesignLocation StepDesignLocationFactory(Func<IEntryChunksSet> getStepData);

    internal class StepDesignLocation : IStepDesignLocation

    {
        private readonly Func<IEntryChunksSet> _getStepData;
        private readonly IByteConvertionService _byteConverter;
        private Point? _location;

        public StepDesignLocation(Func<IEntryChunksSet> getStepData, IByteConvertionService byteConverter)
        {
            _getStepData = getStepData;
            _byteConverter = byteConverter;
            // An empty chunk set gets the default position (5, 5) through the setter, so the chunk
            // is written as well. Otherwise the cache is read from the chunk if it is present and
            // stays null if it is not.
            if (!_getStepData().Any())
            {
                this.Location = new Point(5, 5);
                return;
            }

            //let's try to read the location
            if (_getStepData().IsChunkPresent("VISL"))
            {
                ACTIONVISUALS_DOMAIN locationStructure = _byteConverter.ByteArrayToStructure<ACTIONVISUALS_DOMAIN>(_getStepData().GetChunk("VISL"));
                _location = new Point((int)locationStructure.m_dwx, (int)locationStructure.m_dwy);
            }
        }

        public Point? Location
        {
            get
            {
                return _location;
            }
            set
            {
                // Null removes the chunk, so the step no longer has a place on the design surface.
                if (!value.HasValue)
                {
                    //remove the location
                    _getStepData().RemoveChunk("VISL");
                    _location = null;
                    return;
                }

                _location = value;
                _getStepData().AddChunk("VISL", _byteConverter.StructureToByteArray<ACTIONVISUALS_DOMAIN>(new ACTIONVISUALS_DOMAIN
                {
                    m_dwx = value.Value.X,
                    m_dwy = value.Value.Y
                }));
            }
        }
    }
}
