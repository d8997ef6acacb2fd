using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Markup;
using Syncfusion.UI.Xaml.Diagram;
using Syncfusion.UI.Xaml.Diagram.Controls;

namespace BPAClientControl.BPAViewModel
{
    /// <summary>
    /// A subclass of AnnotationEditorViewModel used to define data to use in the label DataTemplate
    /// </summary>
    public class BpaNodeAnnotationModel : AnnotationEditorViewModel
    {
        /// <summary>
        /// Constructor that accepts a string for the content and an object 
        /// to databind this content 2-way to
        /// </summary>
        /// <param name="content">Initial text in the label</param>
        /// <param name="dataContext">An object that represents the databindable object to model annotation around</param>
        public BpaNodeAnnotationModel(string content, object dataContext)
        {            
            // The label template is parsed from XAML on every construction, so each annotation
            // gets its own DataTemplate instance.
            var stream = new MemoryStream(Encoding.UTF8.GetBytes(TemplateString));            
            // XamlReader.Load throws if TemplateString is not valid XAML, and the cast fails if
            // its root is not a DataTemplate.
            var template = (DataTemplate)XamlReader.Load(stream);
            Content = content;            
            //The ViewTemplate and EditTemplate property help us in setting the DataTemplate, For Edit mode the templates are same.
            ViewTemplate = template;
            // View and edit templates are the same object, so entering edit mode does not change
            // the label's look.
            EditTemplate = template;
            //The ReadOnly property will be used to setting the editing ability text.
            ReadOnly = true;
            //The wrap text will help to wrap the text.
            WrapText = TextWrapping.Wrap;
            //The VerticalAlignment and HorizontalAlignment will help in aligning the text, In this case the text is centered at the top.
            VerticalAlignment = VerticalAlignment.Top;
            HorizontalAlignment = HorizontalAlignment.Center;
            // default(ContentEditorMode) is the enum's zero value.
            Mode = default(ContentEditorMode);
            // Offset is relative to the node's size; 0.5, 0.55 puts the label anchor at horizontal
            // centre, just below the vertical middle.
            Offset = new Point(.5, .55);
            Margin = new Thickness(0,0,0,0);
            // The template binds to DataContext.TrimmedDisplayName, so the object given here must
            // expose that property for text to show.
            DataContext = dataContext;
        }

        /// <summary>
        /// A data context for the template
        /// </summary>
        public object DataContext { get; set; }

        /// <summary>
        /// Template string for the Diagram node annotation
        /// </summary>
        private static string TemplateString
        {
            get
            {
                string template = @"<DataTemplate 
                xmlns=""http://schemas.microsoft.com/winfx/2006/xaml/presentation""
                xmlns:x=""http://schemas.microsoft.com/winfx/2006/xaml"">

                <TextBlock 
                    x:Name=""PART_Name""
                    Text=""{Binding Path=DataContext.TrimmedDisplayName, Mode=OneWay}""
                    Height=""Auto""
                    Width=""100""
                    Foreground=""Black""
                    TextTrimming = ""None""
                    TextWrapping = ""Wrap""
                    TextAlignment = ""Center""
                    HorizontalAlignment = ""Center""
                    VerticalAlignment = ""Top""
                    FontSize = ""12""
                    Margin = ""0""
                    Padding = ""2""
                    Cursor = ""Hand""/>
            </DataTemplate>";
                return template;
            }
        }
    }
}
