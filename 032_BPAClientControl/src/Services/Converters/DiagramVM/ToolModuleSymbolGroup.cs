/*
 * Converts a list of tool modules into palette nodes for the diagram, as either a single-value or
 * multi-value binding converter. Convert returns an empty observable collection at once. It builds
 * a command through RelayCmdFactory whose work marks the designer's task busy and groups the tools
 * by category. The Action passed to Execute clears the busy state and calls Update, which adds one
 * node per tool. Because the collection is observable, nodes added after Convert returns still
 * reach the binding.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.Globalization;
using System.Windows;
using System.Windows.Data;
using System.Windows.Input;
using BPAClientServices;
using BPAClientServices.Model;
using BPAClientServices.ViewModelBase.Commands;
using BPAClientControl.BPAView;
using BPAClientControl.BPAViewModel;
using Syncfusion.UI.Xaml.Diagram;
using BPAClientServices.Interfaces;
using BPAClientServices.Model.Containers;

namespace BPAClientControl.Services.Converters.DiagramVM
{
    [ValueConversion(typeof(IEnumerable<ToolModule>), typeof(ICollection<NodeVm>))]
    internal class ToolModuleSymbolGroup : ToolModuleGroup, IMultiValueConverter
    {
        /// <summary>
        /// Designer task whose busy state is shown while tools load; it is reassigned on every
        /// Convert with a non-null value.
        /// </summary>
        private IContainerTask _task;

        public ToolModuleSymbolGroup(ContainerTask task)
        {
            _task = task;
        }

        public ToolModuleSymbolGroup()
        {
        }

        private void Update(ICollection<NodeVm> coll, Dictionary<string, IEnumerable<ToolModuleBase>> catTools)
        {
            var tools = catTools;
            Trace.TraceInformation("Updating tool modules ...");
            foreach (var cattool in tools)
            {
                foreach (var item in cattool.Value)
                {
                    // Each node is a 100 by 100 unit at (100,100), carrying the tool as Content
                    // and its category name as Key.
                    var symbol = new NodeVm(new Rect(100, 100, 100, 100), null)
                    {
                        Content = item,
                        Key = cattool.Key,
                        UnitHeight = 100,
                        UnitWidth = 100
                    };
                    // Nodes accept incoming connections and cannot start outgoing ones.
                    symbol.Constraints = symbol.Constraints | NodeConstraints.InConnect;
                    symbol.Constraints = symbol.Constraints & ~NodeConstraints.OutConnect;
                    coll.Add(symbol);
                }
            }

            Trace.TraceInformation("Updated tool modules ...");
        }

        public override object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var toolContainers = new ObservableCollection<NodeVm>();
            if (value != null)
            {
                // For a non-null value, parameter must be a ProcessDesignerModel and value an
                // IList<ToolModuleBase>. A null value returns an empty collection without touching
                // _task.
                _task = ((ProcessDesignerModel)parameter).ThisTask;
                var tools = (IList<ToolModuleBase>)value;
                var catTools = new Dictionary<string, IEnumerable<ToolModuleBase>>();
                ICommand loadcommand = RelayCmdFactory.CreateCommand(() =>
                {
                    _task.IsBusy = true;
                    _task.BusyStage = "Loading providers...";
                    Trace.TraceInformation($"Getting tool modules for {toolContainers.GetHashCode()}...");
                    catTools = GetCategorisedTools(tools);
                    Trace.TraceInformation($"Got {catTools.Count} tool categories ...");
                }, () => true, parameter as ISystemItem);
                loadcommand.Execute(new Action(() =>
                {
                    _task.IsBusy = false;
                    Update(toolContainers, catTools);
                }));
            }
            return toolContainers;
        }

        object IMultiValueConverter.Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            // values[0] is the tool list, and values[1] is the designer model passed on as the
            // parameter.
            return Convert(values[0], targetType, values[1], culture);
        }

        object[] IMultiValueConverter.ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
