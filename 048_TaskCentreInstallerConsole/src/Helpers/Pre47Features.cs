/*
 * Names of the features used before the current component layout, with three maps built lazily and
 * cached in static fields. One maps feature name to installer, one maps current component id to
 * its old feature names, and one maps old feature name back to component id. The two translation
 * maps mirror each other, with "Workflow" fanning out to three old names that each map back to it.
 * Callers get the cached dictionaries themselves, so any change they make is seen by every later
 * reader.
 */
using System.Collections.Generic;
using TaskCentre_Installer_Console.Installer;

namespace TaskCentre_Installer_Console.Helpers
{
    class Pre47Features
    {
        /// <summary>
        /// Map keys use these string values, not the member names; myTaskCentre, for instance, is
        /// stored under "webportal".
        /// </summary>
        public const string SQLAgent = "sqlagent";
        public const string Client = "client";
        public const string Server = "server";
        public const string SMTPAgent = "smtpagent";
        public const string WorkflowAgent = "workflowagent";
        public const string myTaskCentre = "webportal";
        public const string WebService = "webservice";
        public const string Oracle = "oracle";

        static private Dictionary<string, Installer.Installer> _map = null;
        public static Dictionary<string, Installer.Installer> Map
        {
            get
            {
                // Built on first read. Later reads return the same dictionary and the same
                // installer objects.
                if (_map == null)
                {
                    _map = new Dictionary<string, Installer.Installer>();
                    _map.Add(SQLAgent, new SQLServerTriggerInstaller());
                    _map.Add(Client, new ClientOnlyInstaller());
                    _map.Add(Server, new ClientServerInstaller());
                    _map.Add(SMTPAgent, new EmailEventAgentInstaller());
                    // Each of the three workflow-related names gets its own
                    // WorkflowComponentsInstaller instance rather than a shared one.
                    _map.Add(WorkflowAgent, new WorkflowComponentsInstaller());
                    _map.Add(myTaskCentre, new WorkflowComponentsInstaller());
                    _map.Add(WebService, new WorkflowComponentsInstaller());
                    _map.Add(Oracle, new OracleTriggerAgentInstaller());
                }
                return _map;
            }
        }

        static Dictionary<string, List<string>> _currentToPre47 = null;

        public static Dictionary<string, List<string>> CurrentToPre47
        {
            get
            {
                if (_currentToPre47 == null)
                {
                    _currentToPre47 = new Dictionary<string, List<string>>();
                    // Keys are component ids like those matched in
                    // UninstallationHandlerUIHelper.CreateInstance and SilentInstaller, and values
                    // are the lowercase old names above.
                    _currentToPre47.Add("Client", new List<string> { Pre47Features.Client });
                    _currentToPre47.Add("ClientServer", new List<string> { Pre47Features.Server });
                    _currentToPre47.Add("EmailEventAgent", new List<string> { Pre47Features.SMTPAgent });
                    _currentToPre47.Add("SQLTriggerAgent", new List<string> { Pre47Features.SQLAgent });
                    _currentToPre47.Add("Workflow", new List<string> { Pre47Features.WorkflowAgent, Pre47Features.WebService, Pre47Features.myTaskCentre });
                    _currentToPre47.Add("OracleTriggerAgent", new List<string> { Pre47Features.Oracle });
                }
                return _currentToPre47;
            }
        }

        static Dictionary<string, string> _pre47ToCurrent = null;
        public static Dictionary<string, string> Pre47ToCurrent
        {
            get
            {
                if (_pre47ToCurrent == null)
                {
                    _pre47ToCurrent = new Dictionary<string, string>();
                    _pre47ToCurrent.Add(Pre47Features.Client, "Client");
                    _pre47ToCurrent.Add(Pre47Features.Server, "ClientServer");
                    _pre47ToCurrent.Add(Pre47Features.SMTPAgent, "EmailEventAgent");
                    _pre47ToCurrent.Add(Pre47Features.SQLAgent, "SQLTriggerAgent");
                    // Three old names collapse to "Workflow", so going from "webservice" to
                    // "Workflow" and back through CurrentToPre47 yields all three names.
                    _pre47ToCurrent.Add(Pre47Features.WorkflowAgent, "Workflow");
                    _pre47ToCurrent.Add(Pre47Features.WebService, "Workflow");
                    _pre47ToCurrent.Add(Pre47Features.myTaskCentre, "Workflow");
                    _pre47ToCurrent.Add(Pre47Features.Oracle, "OracleTriggerAgent");
                }
                return _pre47ToCurrent;
            }
        }
    }
}
