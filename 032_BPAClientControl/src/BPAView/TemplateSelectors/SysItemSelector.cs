/*
 * Template selector whose SelectTemplate returns VModelDataTemplate for every item and container;
 * DefaultDataTemplate is settable but never chosen here.
 */
using System.Windows;
using System.Windows.Controls;

namespace BPAClientControl.BPAView.TemplateSelectors
{
    class SysItemSelector : DataTemplateSelector
    {
        public DataTemplate DefaultDataTemplate { get; set; }

        public DataTemplate VModelDataTemplate { get; set; }

        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            return VModelDataTemplate;
        }
    }
}
