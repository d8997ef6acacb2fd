/*
 * Builds a tool module from each ToolModuleDescriptorBase in a bound sequence by calling
 * CreateToolModule, and collects the modules in a ListWithWarningInfo. Any other item is skipped.
 * A descriptor whose creation throws is logged with Trace.TraceError and left out, so the rest are
 * still built. Null input gives null.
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
using System.Diagnostics;

namespace BPAClientControl.Services.Converters
{
	[ValueConversion(typeof(IEnumerable<ToolModuleDescriptor>), typeof(IEnumerable<ToolModule>))]
	public class ToolModuleConv : IValueConverter
	{

		/// <summary>
		/// This is an explicit implementation, so it is reached only through the IValueConverter
		/// interface, as WPF bindings call it.
		/// </summary>
		object IValueConverter.Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
		{
			if (value == null)
				return null;

			ICollection<ToolModuleBase> mdcs = new ListWithWarningInfo<ToolModuleBase>();
			var descriptors = (IEnumerable<ISystemItem>)value;

			foreach (var descriptor in descriptors) {
				try {
                    if (descriptor is ToolModuleDescriptorBase mdh) {
                        mdcs.Add(mdh.CreateToolModule());
                    }
				} catch (Exception ex) {
					Trace.TraceError(ex.Message);
				}
			}

			return mdcs;
		}

		object IValueConverter.ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
		{
			throw new System.NotImplementedException();
		}
	}
}
