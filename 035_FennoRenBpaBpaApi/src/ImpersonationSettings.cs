/*
 * Derived classes supply the chunk set source and the chunk name. The constructor reads that chunk
 * once into a private structure. After that, the properties work only on that copy, and nothing
 * reaches a chunk set until a derived class calls ConvertToChunkSet.
 */
using System;

namespace FennoRen.Bpa.BpaApi
{
    /// <summary>
    /// Run-as account details kept as an IMPERSONATEDUSERDETAILS structure in one chunk of the
    /// given chunk set; reading takes the values from that chunk, writing changes the values held
    /// here until ConvertToChunkSet builds the chunk from them.
    /// </summary>
    internal abstract class ImpersonationSettings : IImpersonationSettings
    {
        /// <summary>
        /// The single limit reported for domain, user name and password length.
        /// </summary>
        private const int MAX_TEXT_LENGTH = 255;
        private readonly IByteConvertionService _convertionService;
        private readonly string _chunkName;
        private IMPERSONATEDUSERDETAILS_DOMAIN _details;

        protected ImpersonationSettings(IByteConvertionService convertionService, Func<IEntryChunksSet> getChunksSet, string chunkName)
        {
            _convertionService = convertionService;
            _chunkName = chunkName;
            // getChunksSet is called only here, so later changes to that chunk set are not seen by
            // this object.
            var chunks = getChunksSet();
            // A null set or a missing chunk leaves every field at its default, so the string
            // getters return empty and Specified is false.
            _details = chunks != null && chunks.IsChunkPresent(chunkName)
                ? convertionService.ByteArrayToStructure<IMPERSONATEDUSERDETAILS_DOMAIN>(chunks.GetChunk(chunkName))
                : new IMPERSONATEDUSERDETAILS_DOMAIN();
        }

        public virtual string Username
        {
            // A null field, as in a default structure, is read as an empty string; setting null
            // stores null.
            get => _details.szUser ?? string.Empty;
            set => _details.szUser = value;
        }

        public virtual string Domain
        {
            get => _details.szDomain ?? string.Empty;
            set => _details.szDomain = value;
        }

        public virtual string Password
        {
            get => _details.szPassword ?? string.Empty;
            set => _details.szPassword = value;
        }

        public virtual bool Specified
        {
            get => _details.bSpecified;
            set => _details.bSpecified = value;
        }

        public int MaxDomainLength => MAX_TEXT_LENGTH;

        public int MaxUserNameLength => MAX_TEXT_LENGTH;

        public int MaxPasswordLength => MAX_TEXT_LENGTH;

        /// <summary>
        /// The new set holds only this one chunk, so other chunks of the source set are not carried
        /// over.
        /// </summary>
        protected IEntryChunksSet ConvertToChunkSet()
        {
            var chunks = new ManagedCData();
            chunks.AddChunk(_chunkName, _convertionService.StructureToByteArray(_details), false);
            return chunks;
        }
    }
}
