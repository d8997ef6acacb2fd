/*
 * Holds the event plumbing and view models the step editor binds to: drop and selection event
 * arguments, the NewFieldModel passed to AddField, and wrappers around FieldData and ResourceData
 * for property grids and lists. FieldViewModel's setters write into the wrapped FieldData and
 * raise PropertyChanged with the property's name. Its format properties build a fresh
 * FieldFormatModel over the same data on each read.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using MelvitoData;
using MinoFen;

namespace ElvoRia
{
    public delegate void TextDropEventHandler(object sender, TextDropEventArgs e);

    public delegate void ViewDropEventHandler(object sender, ViewDropEventArgs e);

    public class FieldSelectedEventArgs : EventArgs
    {
        public readonly IEnumerable<string> Names;

        public FieldSelectedEventArgs(IEnumerable<string> names)
        {
            Names = names;
        }
    }

    public delegate void FieldSelectedEventHandler(object sender, FieldSelectedEventArgs e);

    /// <summary>A field to add: its name and the marker or column it shows.</summary>
    public class NewFieldModel
    {
        /// <summary>
        /// A blank name makes AddField use Field; the value is a column name or a marker.
        /// </summary>
        public string Name;
        public string Value;
    }

    /// <summary>
    /// One field of a node as the property grid edits it; changes go straight into the field data.
    /// </summary>
    public class FieldViewModel : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;
        public event EventHandler FocusRequested;

        /// <summary>
        /// The columns feed the choices offered for Value through ColumnSource.
        /// </summary>
        public FieldViewModel(FieldData data, IEnumerable<string> columns)
        {
            Data = data;
            this.columns = columns;
        }

        private readonly IEnumerable<string> columns;

        [Browsable(false)]
        public FieldData Data { get; }

        [Browsable(false)]
        public IEnumerable<string> Columns => columns;

        public string Name
        {
            get => Data.Name;
            set { Data.Name = value; OnPropertyChanged(nameof(Name)); }
        }

        /// <summary>
        /// RefreshProperties.All makes the grid re-query every property when the kind changes.
        /// </summary>
        [RefreshProperties(RefreshProperties.All)]
        public FieldKind Kind
        {
            get => Data.Kind;
            set { Data.Kind = value; OnPropertyChanged(nameof(Kind)); }
        }

        /// <summary>The column for a local field; the marker, e.g. {=Variables("x")}, for an external one.</summary>
        [TypeConverter(typeof(ColumnSourceTypeConverter))]
        [ColumnSource(nameof(Columns))]
        public string Value
        {
            get => Data.Value;
            set { Data.Value = value; OnPropertyChanged(nameof(Value)); }
        }

        [DisplayName("On Error")]
        public FieldErrorMode ErrorMode
        {
            get => Data.ErrorMode;
            set { Data.ErrorMode = value; OnPropertyChanged(nameof(ErrorMode)); }
        }

        [DisplayName("Format Kind")]
        [RefreshProperties(RefreshProperties.All)]
        public FieldFormatKind FormatKind
        {
            get => Format.Kind;
            set { Format.Kind = value; OnPropertyChanged(nameof(FormatKind)); }
        }

        /// <summary>
        /// When the field has no format, an empty FieldFormatData is created and stored on first
        /// read, so later reads never see null; each read wraps it in a new model.
        /// </summary>
        private FieldFormatModel Format => new FieldFormatModel(Data.Format ?? (Data.Format = new FieldFormatData()));

        /// <summary>The settings of the chosen format kind.</summary>
        [DisplayName("Format")]
        public FieldFormatViewModel FormatSettings
        {
            // Returns a new editor view model over the format for the numeric, date-time and text
            // kinds, and null for any other kind, in which case the grid shows no settings.
            get
            {
                var model = Format;
                switch (model.Kind)
                {
                    case FieldFormatKind.Numeric: return new NumericFieldFormatEditorViewModel { Settings = model };
                    case FieldFormatKind.DateTime: return new DateTimeFormatEditorViewModel { Settings = model };
                    case FieldFormatKind.Text: return new TextFieldFormatEditorViewModel { Settings = model };
                    default: return null;
                }
            }
            set { }
        }

        public void RequestFocus() => FocusRequested?.Invoke(this, EventArgs.Empty);

        private void OnPropertyChanged(string name) => PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(name));

        public override string ToString() => Name;
    }

    /// <summary>A resource stored with the template (an image, a style sheet).</summary>
    public class ResourceViewModel
    {
        public ResourceViewModel(ResourceData data)
        {
            Data = data;
        }

        [Browsable(false)]
        public ResourceData Data { get; }

        public string Name => Data.Name;

        public string MimeType => Data.MimeType;

        /// <summary>
        /// Size in bytes of the stored data, or 0 when there is none.
        /// </summary>
        public int Size => Data.Data?.Length ?? 0;

        public override string ToString() => Name;
    }
}
