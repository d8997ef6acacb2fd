/*
 * Builds the context-menu entries for a connector's text annotation. Every entry is bound to one
 * of the two commands supplied at construction, with the connector as the command parameter. Only
 * the first annotation is examined: a blank one offers Add, a filled one offers Edit and Remove,
 * and a read-only one offers nothing.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows.Input;
using Syncfusion.UI.Xaml.Diagram;
using Syncfusion.UI.Xaml.Diagram.Controls;

namespace BPAClientControl.BPAView.Helpers
{
    class AnnotationMenuItemBuilder
    {
        private readonly ICommand _cmdAddEditAnnotation;
        private readonly ICommand _cmdRemoveAnnotation;
        public AnnotationMenuItemBuilder(ICommand cmdAddEditAnnotation, ICommand cmdRemoveAnnotation)
        {
            _cmdAddEditAnnotation = cmdAddEditAnnotation;
            _cmdRemoveAnnotation = cmdRemoveAnnotation;
        }

        /// <summary>
        /// Yields nothing when Annotations is not an
        /// ObservableCollection&lt;TextAnnotationViewModel&gt;, when it is empty, or when its first
        /// item is read-only. Add and Edit share one command and one parameter, so both reach the
        /// same handler.
        /// </summary>
        public IEnumerable<DiagramMenuItem> BuildMenuItems(ConnectorViewModel connector)
        {
            if (!(connector.Annotations is ObservableCollection<TextAnnotationViewModel> annotations)) yield break;
            if (annotations.Count > 0)
            {
                var annotation = annotations[0];
                if (annotation.ReadOnly) yield break;
                if (string.IsNullOrEmpty(annotation.Text))
                {
                    yield return new DiagramMenuItem
                    {
                        Content = "Add Annotation",
                        Command = _cmdAddEditAnnotation,
                        CommandParameter = connector
                    };
                }
                else
                {
                    yield return new DiagramMenuItem()
                    {
                        Content = "Edit Annotation",
                        Command = _cmdAddEditAnnotation,
                        CommandParameter = connector
                    };
                    yield return new DiagramMenuItem()
                    {
                        Content = "Remove Annotation",
                        Command = _cmdRemoveAnnotation,
                        CommandParameter = connector
                    };
                }
            }
        }
    }
}
