using System;
using System.Drawing;
using System.Windows.Forms;
using System.Xml.Schema;

namespace RALVANO.IntegrationToolSDK
{
    public partial class ConnectorConfigForm
    {
        /// <summary>
        /// The Options tab's transactions group: the step always submits in multiple transactions
        /// (SaveData stores UseMultipleTransactions = true), which the group shows. Connectors may
        /// hide it.
        /// </summary>
        protected GroupBox grpTransactions = CreateTransactionsGroup();

        private static GroupBox CreateTransactionsGroup()
        {
            GroupBox group = new GroupBox { Text = "Transactions", Location = new Point(12, 260), Size = new Size(639, 48), Name = "grpTransactions", Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right };
            group.Controls.Add(new CheckBox { Text = "Submit each object in its own transaction", Checked = true, Enabled = false, Location = new Point(12, 18), AutoSize = true });
            return group;
        }

        protected override void OnLoad(EventArgs e)
        {
            if (grpTransactions.Parent == null)
                optionsTab.Controls.Add(grpTransactions);
            base.OnLoad(e);
        }

        /// <summary>
        /// Returns the request schema (outputSchema false) or the output schema (true) of an
        /// operation on an object. Connectors whose schemas depend on the operation override it;
        /// the default throws NotImplementedException, on which the form falls back to
        /// GetObjectSchema and uses the request schema as the output schema.
        /// </summary>
        protected virtual XmlSchema GetOperationSchema(ConnectionProperties connectionProperties, string objectName, string operationName, bool outputSchema)
        {
            throw new NotImplementedException();
        }
    }
}
