/*
 * Maps named step types to fixed GUIDs and back: each property returns a new Guid built from its
 * literal on every read, and GuidToName recovers the name by reflection. The lookup lambda, built
 * in the constructor, calls each public property getter of the runtime type and returns the name
 * of the first property whose value equals the argument, throwing ArgumentException otherwise.
 * Because it reflects over the runtime type on every call, it also sees properties that a subclass
 * adds.
 */
using System;
using System.Linq;
using FennoRen.Bpa.BpaApi.CoreInfrastructure.TcapiSessionProviders;
using TCAPILib150;

namespace FennoRen.Bpa.BpaApi
{
    public class WellKnownStepTypeGuids : IWellKnownStepTypesGuids
    {
        /// <summary>
        /// Holds the reverse lookup; it captures this, so GetType() inside it sees the runtime type
        /// rather than only this class.
        /// </summary>
        readonly Func<Guid, string> _guidToName;

        public WellKnownStepTypeGuids()
        {
            _guidToName =
                guid =>
                {
                    // Every public property is read and cast to Guid, so a non-Guid property on
                    // this class or a subclass would throw InvalidCastException in any lookup that
                    // reaches it. Example: the CallTask literal equals the CallTask getter's
                    // value, so the result is "CallTask".
                    var i =
                        GetType()
                            .GetProperties().FirstOrDefault(p => (Guid)p.GetGetMethod().Invoke(this, null) == guid);

	                // A GUID that matches no property ends here, with its text in the message.
	                if (i == null)
	                    throw new ArgumentException(string.Format("Unknown GUID: {0}", guid));

                    return i.Name;
                };
        }

        #region IWellKnownStepTypesGuids implementation

        /// <summary>
        /// Each getter builds a fresh Guid from its braced literal. Values are compared by value,
        /// so GuidToName relies on every literal being distinct; if two were equal, the name
        /// returned would depend on the order in which reflection lists the properties.
        /// </summary>
        public Guid MergeMSWordDocument => new Guid("{0A970591-28CD-42BC-8AB2-36DFCDF52C14}");

        public Guid CallTask => new Guid("{2BAEB2B4-B8B7-3555-B6D1-D9EBA9C8A13D}");

        public Guid RecordsettoXML => new Guid("{49154B5C-EAAE-4102-973E-D440024A026D}");

        public Guid RunVBScript => new Guid("{4E01D5AF-62E8-4EA7-B46C-FDD5B90AD24E}");

        public Guid FormatAsHTML => new Guid("{6441D52B-AA26-4689-A21F-A5ED9B62FA95}");

        public Guid FormatAsHTMLPro => new Guid("{611EBD9A-B0EB-4C07-88F9-E34CE5941ABF}");

        public Guid SendSMSMScienceSMSServer => new Guid("{6441D52B-AA26-4689-A21F-A5ED9B62FA97}");

        public Guid FormatAsText => new Guid("{6441D52B-AA26-4689-A21F-A5ED9B62FAA0}");

        public Guid RunCrystalReport => new Guid("{6441D52B-AA26-4689-A21F-A5ED9B62FAA5}");

        public Guid FileTransferFTP => new Guid("{6441D52B-AA26-4689-A21F-A5ED9B62FAA8}");

        public Guid CallCOMObject => new Guid("{6441D52B-AA26-4689-A21F-A5ED9B62FAB8}");

        public Guid RunProgram => new Guid("{6441D52B-AA26-4689-A21F-A5ED9B62FABB}");

        public Guid PrintDocument => new Guid("{6441D52B-AA26-4689-A21F-A5ED9B62FABE}");

        public Guid CallProcedureOLEDB => new Guid("{6441D52B-AA26-5689-A21F-A5ED9B62FAA1}");

        public Guid SendFaxTobit => new Guid("{6441D52B-BABE-4A69-A21F-A5ED9B62FAA6}");

        public Guid SaveAsFile => new Guid("{6441D52B-BABE-4A69-A21F-A5ED9B62FAAA}");

        public Guid SendMessageSMTP => new Guid("{6441D52B-BABE-4A69-A21F-A5ED9B62FAAC}");

        public Guid DatabaseQueryODBC => new Guid("{6DF5F137-BABE-4A69-A731-5D15EC708A86}");

        public Guid CreateWorkflowJob => new Guid("{70B0A372-58E3-49DB-AD4B-DC7BF70815A6}");

        public Guid DataFilter => new Guid("{751E3A55-432D-4C9C-B515-8EB91AC67422}");

        public Guid RunMSReportingServicesReport => new Guid("{81FA92A4-45C8-36BC-9C06-8A787E636195}");

        public Guid MSExchangeConnectorTool => new Guid("{960AEA3E-B9BB-3813-8BEC-010159CDBD74}");

        public Guid FlatFileImport => new Guid("{A011B72A-60B8-435C-8D85-37010807826A}");

        public Guid FileManagement => new Guid("{A031340C-3F9D-4FBD-8E33-3813B376D60B}");

        public Guid XMLDocumentImport => new Guid("{A20AB01A-3AD1-41D2-AFF5-08A2D6196C41}");

        public Guid DatabaseQueryOLEDB => new Guid("{AF7EB18D-A365-4596-A9E4-D28F36DE4B59}");

        public Guid XMLtoRecordset => new Guid("{B30672F2-176C-4F71-A35E-8C50A99BE230}");

        public Guid TextParser => new Guid("{BF311D64-9AB2-459F-A76A-11C21BC9A6B6}");

        public Guid TransformData => new Guid("{F188B116-5D23-3398-81E6-60ED2403E7AE}");

        public Guid WebServiceConnector => new Guid("{F6836170-E8D0-4839-816A-85837B617352}");

        public Guid OLEDBMemoryProvider => new Guid("{357B787D-9FFA-4B90-9CF8-D9CC2711BBB2}");

        public Guid InternalMemory => new Guid("{3F38381A-B73C-4213-85FE-5D4B841A055F}");

        public Guid CallStoredProcedureMemoryProvider => new Guid("{91B2B51F-F105-455D-B320-41B590472B25}");

        public Guid ODBCMemory => new Guid("{DD0C8229-8DB3-4183-8709-F8EB090984ED}");

        public Guid MSSQLServerTrigger => new Guid("{2A495F48-98F4-479C-9C83-190DD906C301}");

        public Guid SMTP => new Guid("{9BF39EB1-E243-40AC-8574-785C069017A1}");

        public Guid WorkflowJobSubmission => new Guid("{BBD308F9-2008-4DCC-AB6E-D98179A86430}");

        public Guid Schedule => new Guid("{D9DB156A-1EFC-45B5-9A61-853FDEDBFF02}");

        public Guid OracleTrigger => new Guid("{F3C20C8F-DCF2-4891-9442-B1F4ADB6A77C}");

        /// <summary>
        /// Delegates to the reflection lookup built in the constructor; nothing is cached, so each
        /// call again reads properties until one matches.
        /// </summary>
        public string GuidToName(Guid guid)
        {
            return _guidToName(guid);
        }

        #endregion


    }
}
