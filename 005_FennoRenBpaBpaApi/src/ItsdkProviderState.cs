/*
 * Declares two repositories built on ItsdknBasedRepositoryBase for ItsdknToolConnection. Each
 * passes its own pair of Guid strings and the shared XML_KEY from the statically imported
 * ItsdknToolXmlModel.
 */
using FennoRen.Bpa.BpaApi.Interfaces;
using static FennoRen.Bpa.BpaApi.ItsdknToolXmlModel;

namespace FennoRen.Bpa.BpaApi
{
    class AmazonRepository : ItsdknBasedRepositoryBase<ItsdknToolConnection>
    {
        /// <summary>
        /// Both delegates handed to the base are empty, so this type adds no copying of its own
        /// between source and destination.
        /// </summary>
        public AmazonRepository(ItsdknBasedRepositoryBaseArgs args) 
        : base(GLOBAL_ID, CONFIG_ID, XML_KEY, 
            (src, dst) => {}, 
            (src, dst) => {} , 
            args)
        {}

        private const string GLOBAL_ID = "{1CE55E83-C838-374E-95D2-9274A946BB18}";
        private const string CONFIG_ID = "{2665142F-D8E5-3DAE-8436-EF4BCA41598B}";
    }

    class ApplicationPlatformsRepository : ItsdknBasedRepositoryBase<ItsdknToolConnection>
    {
        public ApplicationPlatformsRepository(ItsdknBasedRepositoryBaseArgs args) 
            : base(GLOBAL_ID, CONFIG_ID, XML_KEY, 
                (src, dst) => {}, 
                (src, dst) => {} , 
                args)
        {}
        
        private const string GLOBAL_ID = "{76A31206-FDC6-4C9E-BA59-16D7A1EFE01A}";
        private const string CONFIG_ID = "{C81655D7-FDFA-43B0-BE53-35635794BD85}";
    }
}
