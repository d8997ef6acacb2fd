using System.Windows.Forms;

namespace RALVANO.IntegrationToolSDK
{
    public partial class StepDataSourceControl
    {
        /// <summary>
        /// Raised instead of HelpRequested when help is asked for while the custom schema (variable)
        /// source is chosen, so the tool can open the help topic for custom schemas.
        /// </summary>
        public event HelpEventHandler CustomSchemaHelpRequested;

        protected override void OnHelpRequested(HelpEventArgs hevent)
        {
            if (rbnCustom.Checked && CustomSchemaHelpRequested != null)
            {
                CustomSchemaHelpRequested(this, hevent);
                if (hevent.Handled)
                    return;
            }
            base.OnHelpRequested(hevent);
        }
    }
}
