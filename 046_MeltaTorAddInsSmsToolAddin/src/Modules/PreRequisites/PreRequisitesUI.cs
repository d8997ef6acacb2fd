/*
 * Shows four prerequisite checks (hostname length and three MSMQ features) as PreRequisite
 * controls. The designer binds each control's warning, stop icon, action button and active state
 * to flags on the bindingSource data. UpdateUI swaps the designer's bracketed placeholder texts
 * for display names, descriptions and resource-based captions, then redraws each control. It runs
 * when the control loads and whenever the binding source's current item changes. Clicking an MSMQ
 * check's action button asks the component to enable that feature, but only while the matching
 * Requires flag on the component's Storage is still true.
 */
using System;
using System.Linq;
using System.Windows.Forms;

using MeltaTor.Shared.Classes;

using MeltaTor.AddIns.SmsToolAddin.Modules.PreRequisites;

using MeltaTor.Shared.Helpers;

using MeltaTor.AddIns.SmsServiceAddin.ConfirmationDialog;

namespace MeltaTor.AddIns.SmsToolAddin.Modules.PreRequisites
{
    public partial class PreRequisitesUI : PreRequisitesUIBase
    {
        public PreRequisitesUI()
        {
            InitializeComponent();
        }

        #region std overrides

        /// <summary>
        /// Load and CurrentChanged both call through this virtual method, so an override in a
        /// subclass applies on both paths; captions are looked up by resource id, with the
        /// bracketed text passed as the default.
        /// </summary>
        protected virtual void UpdateUI()
        {
            preRequisiteHostName.PreName = "DNS Hostname Check";

            preRequisiteHostName.PreDesc = "The length of the hostname section of the DNS name must be 15 characters or less.";

            preRequisiteMSMQService.PreName = "Microsoft Message Queuing Server Feature Configuration Check";

            preRequisiteMSMQService.PreDesc = "The Microsoft Message Queuing (MSMQ) Server Feature is required to process messages to the JalviTo Message Gateway. Click 'Install' if not installed.";

            preRequisiteMSMQService.ActionCaption = ResourceAddInHelper.GetStringDefault(8013u, "<Install>");

            preRequisiteMSMQService.AlternativeActionCaption = ResourceAddInHelper.GetStringDefault(8014u, "<Uninstall>");

            preRequisiteMSMQHTTP.PreName = "Microsoft Message Queuing HTTP Feature Configuration Check";

            preRequisiteMSMQHTTP.PreDesc = "The Microsoft Message Queuing (MSMQ) HTTP Feature is required to communicate to the JalviTo Message Gateway Agent. Click 'Install' if not installed.";

            preRequisiteMSMQHTTP.ActionCaption = ResourceAddInHelper.GetStringDefault(8013u, "<Install>");

            preRequisiteMSMQTriggers.PreName = "Microsoft Message Queuing Triggers Configuration Check";

            preRequisiteMSMQTriggers.PreDesc = "The Microsoft Message Queuing (MSMQ) is required to receive notifications from the JalviTo Message Gateway of any failed messages. Click 'Install' if not installed. ";

            preRequisiteMSMQTriggers.ActionCaption = ResourceAddInHelper.GetStringDefault(8013u, "<Install>");

            preRequisiteMSMQTriggers.AlternativeActionCaption = ResourceAddInHelper.GetStringDefault(8014u, "<Uninstall>");

            // UpdateView comes only after every text is set, so each control redraws once with its
            // final values; the HTTP check keeps the designer's null alternative caption.
            preRequisiteHostName.UpdateView();
            preRequisiteMSMQService.UpdateView();
            preRequisiteMSMQHTTP.UpdateView();
            preRequisiteMSMQTriggers.UpdateView();
        }

        private void PreRequisitesUI_Load(object sender, EventArgs e)
        {
            this.UpdateUI();
        }

        #endregion

        #region events

        /// <summary>
        /// A new current item can flip the bound Requires and HostNameValid flags, so texts and
        /// views are refreshed here.
        /// </summary>
        private void bindingSource_CurrentChanged(object sender, EventArgs e)
        {
            this.UpdateUI();
        }

        private void preRequisiteMSMQTriggers_ActionClickedEvent()
        {
            // Guard so that clicking a button that is still shown after the feature no longer
            // needs installing sends no request.
            if ((_component.Storage as Storage).RequiresMSMQTriggersInstallation)
            {
                _component.OnRequestEnableMSMQTriggersFeature();
            }
        }

        protected void preRequisiteMSMQService_ActionClickedEvent()
        {
            if ((_component.Storage as Storage).RequiresMSMQServiceInstallation)
            {
                _component.OnRequestEnableMSMQServiceFeature();
            }
        }

        protected void preRequisiteMSMQHTTP_ActionClickedEvent()
        {
            // Unlike the service and triggers checks, the HTTP feature also needs user
            // confirmation: the request is sent only when the dialog returns OK, and any other
            // result leaves things unchanged.
            if ((_component.Storage as Storage).RequiresMSMQHTTPInstallation)
            {

                // Request Dialog Editor
                // Confirmation and Action Dialog
                // User Interface Instance
                ConfirmDlg ConfDialog = new ConfirmDlg()
                {
                    DialogCaption = _component.DisplayName
                };


                // Request User Response
                if (ConfDialog.ShowDialog() == DialogResult.OK)
                {
                     _component.OnRequestEnableMSMQHTTPFeature();
                 }
            }
        }
        #endregion
    }
}
