/*
 * Exposes date-time format settings to a property grid, reading and writing each editable property
 * straight through Settings.DateTime. Turning off the system default unlocks Culture through the
 * ConditionalReadOnly attribute. Every change refreshes all properties, so Sample is recomputed
 * from SampleInput with the current settings.
 */
using MinoFen;
using MinoFen.Formatters;
using System;
using System.Linq;
using System.ComponentModel;
using System.Globalization;


namespace ElvoRia
{
    public class DateTimeFormatEditorViewModel : FieldFormatViewModel
    {
        [DisplayName("System Default")]
        [DefaultValue(true)]
        [RefreshProperties(RefreshProperties.All)]
        public bool UseSystemDefaults {
            get { return Settings.DateTime.UseSystem; }
            set { Settings.DateTime.UseSystem = value; }
        }

        /// <summary>
        /// Hidden from the grid; it exists only as the condition that ConditionalReadOnly on
        /// Culture evaluates.
        /// </summary>
        [Browsable(false)]
        public bool NotUseSystemDefaults {
            get { return !this.UseSystemDefaults; }
        }

        [DisplayName("Culture")]
        [DefaultValue(typeof(CultureInfo), "")]
        [RefreshProperties(RefreshProperties.All)]
        [ConditionalReadOnly("NotUseSystemDefaults")]
        public CultureInfo Culture {
            get { return Settings.DateTime.Culture; }
            set { Settings.DateTime.Culture = value; }
        }

        [TypeConverter(typeof(DateTimeTypeConverter))]
        [DisplayName("Pattern")]
        [RefreshProperties(RefreshProperties.All)]
        [DefaultValue(null)]
        public string Pattern {
            get { return Settings.DateTime.Pattern; }
            set { Settings.DateTime.Pattern = value; }
        }

        [DisplayName("Sample")]
        public string Sample {
            get { return DataFormatter.Format(SampleInput, Settings.DateTime.GetInfo()); }
        }

        [DisplayName("Sample Input")]
        [RefreshProperties(RefreshProperties.All)]
        public DateTime SampleInput { get; set; } = DateTime.Now;
    }

}
