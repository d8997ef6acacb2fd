using System;
using System.Xml;

namespace LicensingDataExtractor
{
    // this class can be used to process licensin data that has no need 
    // for decryption, so we can use it system wide in any service in TC
    public class LicensingDataProcessor
    {
        public IExtractorProvider Provider { get; set; }
        public ILicenseStorage Storage { get; set; }

        public LicensingDataProcessor()
        {
            Provider = new ExtractorProvider();
            Storage = new RegistryLicenseStorage();
        }

        /// <summary>
        /// Parts run in document order, and the first one that throws stops the rest; parts already
        /// processed stay saved.
        /// </summary>
        public virtual void Process(XmlDocument doc)
        {
            // Set here, not once in the constructor, so a Storage replaced after construction is
            // still used.
            Provider.Storage = Storage;

            var nsmgr = XmlHelper.GetNamespaceManager(doc);

            var parts = doc.SelectNodes("l:Response/l:Parts/l:Part", nsmgr);
            foreach (var xml in parts)
            {
                try
                {
                    XmlNode node = xml as XmlNode;

                    // A part missing its Type or Data node throws a NullReferenceException.
                    var type = node.SelectSingleNode("l:Type", nsmgr).InnerText;
                    var data = node.SelectSingleNode("l:Data", nsmgr).InnerText;

                    Provider.GetExtractor(type, data).Process();
                }
                catch (Exception)
                {
                    throw;
                }
            }
        }
    }    
}
