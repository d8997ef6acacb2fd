/*
 * Per-connection settings edited through a property grid. The Category, DisplayName and
 * Description attributes shape how each property appears, and DefaultValue marks which value
 * counts as unchanged. Each backing field's initializer matches its property's DefaultValue, so a
 * new instance starts out showing defaults; changing one without the other would make a fresh
 * instance look modified. Two StringConverter subclasses supply dropdown suggestions for the
 * date-format and language properties while still accepting typed text.
 */
using System.ComponentModel;
using System.Windows.Forms.Design;
using Allador.IntegrationTools.RBACConnector.Helpers;
using Allador.IntegrationTools.RBACConnector.Metadata;

namespace Allador.IntegrationTools.RBACConnector.GlobalConnectionOptions
{
    public class ConnectionOptions
    {
        /// <summary>
        /// Starts false. It has no DefaultValue, so a grid has no reset value for it.
        /// </summary>
        [DisplayName("Send Empty Values to Server"), Description("When set, empty values are sent to Applications Platform"), Category("Data Handling")]
        public bool SendEmptyValuesToServer { get; set; }

        private string _userDateFormat = "dd/MM/yyyy, HH:mm";
        private string _userLanguage = "English";
        private string _userCollation = "utf8_bin";
        private string _stringCastType = "nvarchar";
        /// <summary>
        /// Empty by default, meaning the list names no operations.
        /// </summary>
        private string _batchEnabledOperations = "";

        /// <summary>
        /// ReadOnly(true) blocks editing in the grid, so the converter's list only describes
        /// expected values; code can still assign any string through the setter.
        /// </summary>
        [Category("Data Handling"), DisplayName("User Language"), Description("The language set in the application"), ReadOnly(true), DefaultValue("English")]
        [TypeConverter(typeof(UserLanguageConverter))]
        public string UserLanguage
        {
            get { return _userLanguage; }
            set { _userLanguage = value; }
        }


        [DisplayName("User Date Format"), Description("The date format used in the application"), Category("Data Handling"), DefaultValue("dd/MM/yyyy, HH:mm")]
        [TypeConverter(typeof(UserDateFormatConverter))]
        public string UserDateFormat
        {
            get { return _userDateFormat; }
            set { _userDateFormat = value; }
        }

        [Category("Data Handling"), DisplayName("User Collation"), Description("The collation used in the application for case sensitive queries"), DefaultValue("utf8_bin")]
        public string UserCollation
        {
            get { return _userCollation; }
            set { _userCollation = value; }
        }

        [Category("Data Handling"), DisplayName("String Cast Type"), Description("The string type to use for (=CS-CAST) filters"), DefaultValue("nvarchar")]
        public string StringCastType
        {
            get { return _stringCastType; }
            set { _stringCastType = value; }
        }

        [Category("Call Handling"), DisplayName("Batch Enabled Operations"), Description("A comma separated list of operations for batch mode"), DefaultValue("")]
        public string BatchEnabledOperations
        {
            get { return _batchEnabledOperations; }
            set { _batchEnabledOperations = value; }
        }

    }

    /// <summary>
    /// Returning true from GetStandardValuesSupported makes the grid show a dropdown, while false
    /// from GetStandardValuesExclusive still lets the user type a format that is not in the list.
    /// </summary>
    public class UserDateFormatConverter : StringConverter
    {
        public override bool GetStandardValuesSupported(ITypeDescriptorContext context)
        {
            return true;
        }

        public override bool GetStandardValuesExclusive(ITypeDescriptorContext context)
        {
            return false;
        }

        public override StandardValuesCollection GetStandardValues(ITypeDescriptorContext context)
        {
            // These are suggestions only; the first entry equals the default in ConnectionOptions.
            return new StandardValuesCollection(new string[] { "dd/MM/yyyy, HH:mm", "MM/dd/yyyy, h:mm tt", "dd/MM/yyyy, h:mm tt", "dd/MM/yyyy h:mm tt", "yyyy-MM-dd, h:mm tt", "yyyy/MM/dd, h:mm tt" });
        }
    }

    /// <summary>
    /// Same pattern as UserDateFormatConverter, offering language names instead.
    /// </summary>
    public class UserLanguageConverter : StringConverter
    {
        public override bool GetStandardValuesSupported(ITypeDescriptorContext context)
        {
            return true;
        }

        public override bool GetStandardValuesExclusive(ITypeDescriptorContext context)
        {
            return false;
        }

        public override StandardValuesCollection GetStandardValues(ITypeDescriptorContext context)
        {
            return new StandardValuesCollection(new string[] { "English", "German", "Polish" });
        }
    }
}
