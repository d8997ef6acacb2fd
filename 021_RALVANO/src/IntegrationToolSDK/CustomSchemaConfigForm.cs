using System;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using System.Xml;
using System.Xml.Schema;

namespace RALVANO.IntegrationToolSDK
{
    /// <summary>
    /// Defines the schema of a variable data source: the user pastes either an XML schema or an
    /// example XML document, from which the schema is inferred. CustomSourceRaw keeps the text as
    /// typed, CustomSchema the resulting schema.
    /// </summary>
    public class CustomSchemaConfigForm : Form
    {
        private TextBox txtSource;
        private Label lblPrompt;
        private Button btnOK;
        private Button btnCancel;
        private XmlSchema _customSchema;

        public CustomSchemaConfigForm()
        {
            lblPrompt = new Label { Location = new Point(12, 9), AutoSize = true, Text = "Enter an XML schema, or an example of the XML data:" };
            txtSource = new TextBox { Location = new Point(12, 28), Size = new Size(560, 300), Multiline = true, ScrollBars = ScrollBars.Both, WordWrap = false, AcceptsReturn = true, AcceptsTab = true, Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right, Name = "txtSource" };
            btnOK = new Button { Text = "OK", Location = new Point(416, 338), Size = new Size(75, 23), Anchor = AnchorStyles.Bottom | AnchorStyles.Right, Name = "btnOK" };
            btnCancel = new Button { Text = "Cancel", Location = new Point(497, 338), Size = new Size(75, 23), Anchor = AnchorStyles.Bottom | AnchorStyles.Right, DialogResult = DialogResult.Cancel, Name = "btnCancel" };
            btnOK.Click += btnOK_Click;

            Controls.AddRange(new Control[] { lblPrompt, txtSource, btnOK, btnCancel });
            CancelButton = btnCancel;
            ClientSize = new Size(584, 373);
            MinimizeBox = false;
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterParent;
            Text = "Define Custom Schema";
        }

        /// <summary>The text as the user entered it (schema or example XML).</summary>
        public string CustomSourceRaw
        {
            get { return txtSource.Text; }
            set { txtSource.Text = value; }
        }

        /// <summary>The schema read or inferred from CustomSourceRaw when the dialog was confirmed.</summary>
        public XmlSchema CustomSchema
        {
            get { return _customSchema; }
        }

        private void btnOK_Click(object sender, EventArgs e)
        {
            try
            {
                _customSchema = BuildSchema(txtSource.Text);
                DialogResult = DialogResult.OK;
                Close();
            }
            catch (Exception ex)
            {
                MessageBox.Show(this, "The text is neither a valid XML schema nor valid XML data: " + ex.Message, Text);
            }
        }

        /// <summary>
        /// Reads the text as a schema when its document element is xs:schema, otherwise infers a
        /// schema from it as example data.
        /// </summary>
        public static XmlSchema BuildSchema(string text)
        {
            XmlDocument doc = new XmlDocument();
            doc.LoadXml(text);
            if (doc.DocumentElement.LocalName == "schema" && doc.DocumentElement.NamespaceURI == XmlSchema.Namespace)
            {
                using (StringReader reader = new StringReader(text))
                    return XmlSchema.Read(reader, null);
            }

            XmlSchemaInference inference = new XmlSchemaInference();
            using (XmlReader reader = XmlReader.Create(new StringReader(text)))
            {
                XmlSchemaSet set = inference.InferSchema(reader);
                foreach (XmlSchema schema in set.Schemas())
                    return schema;
            }
            throw new XmlSchemaException("No schema could be inferred.");
        }
    }
}
