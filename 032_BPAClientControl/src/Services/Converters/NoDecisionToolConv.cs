/*
 * Copies a bound sequence of system items into a new list, leaving out every
 * BPAToolModuleDescriptorDecision and keeping the rest in their original order. Null input gives
 * null, and ConvertBack is not implemented.
 */
using System;
using System.Windows.Data;
using System.Collections.Generic;
using BPAClientServices.Interfaces;
using BPAClientServices.Model;
using FennoRen.Bpa.BpaApi;
using BPAClientServices.Model.Containers;
using BPAClientControl.BPAViewModel;

namespace BPAClientControl.Services.Converters
{
	[ValueConversion(typeof(IEnumerable<ToolModuleDescriptor>), typeof(IEnumerable<ToolModuleDescriptor>))]
	public class NoDecisionToolConv : IValueConverter
	{

		public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
		{
			if (value == null)
				return null;

			// The value must be an IEnumerable<ISystemItem>, or this cast throws.
			var values = (IEnumerable<ISystemItem>)value;
			// The result is a fresh list, so later changes to the source sequence do not show up
			// in it.
			var res = new List<ISystemItem>();

			foreach(var val in values)
			{
				if (!(val is BPAToolModuleDescriptorDecision))
				{

					res.Add(val);
				}
			}
			return res;
		}
		
		public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
		{
			throw new NotImplementedException();
		}
	}
}
