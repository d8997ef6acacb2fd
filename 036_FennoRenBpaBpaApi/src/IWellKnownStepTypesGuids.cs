/*
 * Exposes 39 named step kinds as Guid properties, covering script, report, messaging, file,
 * database, XML and trigger tools. Callers compare a step's type identifier against a named
 * property instead of a literal Guid. Adding a kind means adding a property here and in every
 * implementer.
 */
using System;

// ReSharper disable InconsistentNaming

namespace FennoRen.Bpa.BpaApi
{
    public interface IWellKnownStepTypesGuids
    {
        Guid MergeMSWordDocument { get; }

        Guid CallTask { get; }

        Guid RecordsettoXML { get; }

        Guid RunVBScript { get; }

        Guid FormatAsHTML { get; }

        Guid FormatAsHTMLPro { get; }

        Guid SendSMSMScienceSMSServer { get; }

        Guid FormatAsText { get; }

        Guid RunCrystalReport { get; }

        Guid FileTransferFTP { get; }

        Guid CallCOMObject { get; }

        Guid RunProgram { get; }

        Guid PrintDocument { get; }

        Guid CallProcedureOLEDB { get; }

        Guid SendFaxTobit { get; }

        Guid SaveAsFile { get; }

        Guid SendMessageSMTP { get; }

        Guid DatabaseQueryODBC { get; }

        Guid CreateWorkflowJob { get; }

        Guid DataFilter { get; }

        Guid RunMSReportingServicesReport { get; }

        Guid MSExchangeConnectorTool { get; }

        Guid FlatFileImport { get; }

        Guid FileManagement { get; }

        Guid XMLDocumentImport { get; }

        Guid DatabaseQueryOLEDB { get; }

        Guid XMLtoRecordset { get; }

        Guid TextParser { get; }

        Guid TransformData { get; }

        Guid WebServiceConnector { get; }

        Guid OLEDBMemoryProvider { get; }

        Guid InternalMemory { get; }

        Guid CallStoredProcedureMemoryProvider { get; }

        Guid ODBCMemory { get; }

        /// <summary>
        /// Triggers and the schedule sit beside action tools in one flat list, and nothing here
        /// marks which kind a Guid is.
        /// </summary>
        Guid MSSQLServerTrigger { get; }

        Guid SMTP { get; }

        Guid WorkflowJobSubmission { get; }

        Guid Schedule { get; }

        Guid OracleTrigger { get; }
    }
}
