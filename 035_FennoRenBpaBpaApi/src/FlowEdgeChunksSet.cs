/*
 * Gives typed access to a flow edge's fields stored in an entry chunk set. Each property reads or
 * writes one chunk keyed by a short code and goes straight to the wrapped set, with no cached
 * copy. From and To are stored as entry-id chunks and rebuilt through the IEntryIdFactory.
 * CustomData is stored as UTF-8 XML text. Name and Description use the set's own name and
 * description accessors. Data hands out that same set.
 */
using FennoRen.Bpa.BpaApi.NativeStructures;
using System.Xml.Linq;

namespace FennoRen.Bpa.BpaApi
{
    internal class FlowEdgeChunksSet : IFlowEdgeChunksSet
    {
        public FlowEdgeChunksSet(IEntryChunksSet chunksSet, IEntryIdFactory entryIdFactory)
        {
            this._chunksSet = chunksSet;
            this._entryIdFactory = entryIdFactory;
        }

        public XElement CustomData
        {
            get
            {
                // A missing or empty chunk yields null rather than an empty element; non-empty
                // text must be well-formed XML or Parse throws.
                var xml = _chunksSet.GetUtf8Chunk(XCDA);
                if (string.IsNullOrEmpty(xml))
                {
                    return null;
                }
                return XElement.Parse(xml);
            }
            set
            {
                // The element is stored as unformatted text, with no indentation or line breaks
                // added.
                _chunksSet.AddUtf8Chunk(XCDA, value.ToString(SaveOptions.DisableFormatting));
            }
        }

        public IEntryId From
        {
            get
            {
                // The stored raw id is turned back into an IEntryId on every read, so each call
                // returns a new object.
                var eid = _chunksSet.GetEntryIdChunk(FROM);
                return _entryIdFactory.CreateEntryId(eid);
            }
            set
            {
                _chunksSet.AddEntryIdChunk(FROM, value);
            }
        }

        public IEntryId To
        {
            get
            {
                var eid = _chunksSet.GetEntryIdChunk(__TO);
                return _entryIdFactory.CreateEntryId(eid);
            }
            set
            {
                _chunksSet.AddEntryIdChunk(__TO, value);
            }
        }

        public bool IsElse
        {
            get
            {
                return _chunksSet.GetBOOLChunk(ELSE);
            }
            set
            {
                _chunksSet.AddBOOLChunk(ELSE, value);
            }
        }

        public string Label
        {
            get
            {
                return _chunksSet.GetTextChunk(LABL);
            }
            set
            {
                _chunksSet.AddTextChunk(LABL, value);
            }
        }

        public string Name
        {
            get
            {
                return _chunksSet.GetName();
            }
            set
            {
                _chunksSet.AddName(value);
            }
        }

        public string Description
        {
            get
            {
                return _chunksSet.GetDescription();
            }
            set
            {
                _chunksSet.AddDescription(value);
            }
        }

        public IEntryChunksSet Data
        {
            get
            {
                return _chunksSet;
            }
        }

        readonly IEntryChunksSet _chunksSet;

        #region Chunk CodeNames

        /// <summary>
        /// All five chunk codes are four characters long; __TO uses leading underscores to reach
        /// that length.
        /// </summary>
        const string XCDA = "XCDA";
        const string FROM = "FROM";
        const string __TO = "__TO";
        const string ELSE = "ELSE";
        const string LABL = "LABL";

        #endregion


        readonly IEntryIdFactory _entryIdFactory;

    }
}
