using System.Collections.Generic;
using MeltaTor.Shared.Classes;
using MeltaTor.Shared.Interfaces;

namespace MSRSAddIn
{
    /// <summary>
    /// The "Run Microsoft Reporting Services" tool's add-in: the tool node and its prerequisites
    /// page, where the Report Viewer and SQL CLR Types runtimes are installed or removed.
    /// </summary>
    public class MSRSComponent : ComponentBase<Storage, OperationFlow>
    {
        public MSRSComponent()
            : base(LanguageManager.Text(LanguageConstants.IDS_ADDIN_MSRS_DISPLAYNAME), "MSRS", 21)
        {
        }

        protected override void BuildModulesList(List<IModule> modules)
        {
            modules.Add(new Modules.MSRS.MSRS());
            modules.Add(new Modules.PreRequisites.PreRequisites());
        }

        public void OnInstallReportViewer()
        {
            runEvent("MSRS_INSTALL");
        }

        public void OnUninstallReportViewer()
        {
            runEvent("MSRS_UNINSTALL");
        }

        public void OnInstallSqlClrTypes()
        {
            runEvent("SQLCLRTYPES_INSTALL");
        }

        public void OnUninstallSqlClrTypes()
        {
            runEvent("SQLCLRTYPES_UNINSTALL");
        }

        private void runEvent(string eventName)
        {
            _storage.Event = eventName;
            _host.RunOperationFlow();
        }
    }
}
