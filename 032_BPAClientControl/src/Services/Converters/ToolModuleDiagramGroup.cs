/*
 * Reuses the base class's category grouping to build a two-level Syncfusion DiagramMenu instead of
 * a container tree. It makes one menu item per category, with the category name as Content. Each
 * category item holds one child item per tool, with the tool as both Content and CommandParameter.
 */
using BPAClientControl.BPAViewModel;
using BPAClientServices.Interfaces;
using BPAClientServices.Model;
using System;
using System.Collections.Generic;
using System.Windows.Data;
using RALVANO.StrongTypes;
using FennoRen.Bpa.BpaApi;
using BPAClientServices.Model.Containers;
using Syncfusion.UI.Xaml.Diagram.Controls;
using System.Collections.ObjectModel;

namespace BPAClientControl.Services.Converters
{
	[ValueConversion(typeof(IEnumerable<ToolModule>), typeof(DiagramMenu))]
	class ToolModuleDiagramGroup : ToolModuleGroup
	{
		void Update(ICollection<DiagramMenuItem> coll, Dictionary<string, IEnumerable<ToolModuleBase>> catTools)
		{
			// One top-level entry is appended for each dictionary entry, in enumeration order.
			foreach (var i in catTools) {
				var cat = new DiagramMenuItem() {
					Content = i.Key,
					Items = new System.Collections.ObjectModel.ObservableCollection<DiagramMenuItem>(),
				};

				foreach (var j in i.Value) {
					var item = new DiagramMenuItem() {
						Content = j,
						CommandParameter = j
					};

					cat.Items.Add(item);
				}

				coll.Add(cat);
			}
		}

		public override object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
		{
			var observableResult = new ObservableCollection<DiagramMenuItem>();
			var tools = (IEnumerable<ToolModuleBase>)value;
			// No container is passed, so a tool whose categories cannot be read is dropped without
			// any error being recorded.
			var categorisedTools = GetCategorisedTools(tools, null);
			Update(observableResult, categorisedTools);
			return new DiagramMenu() { MenuItems = observableResult };
		}
	}
}
