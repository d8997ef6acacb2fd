/*
 * Strips the negated and ordering comparison entries from a bound string collection in place and
 * returns that same collection, so the binding source itself loses them. Any value that is not an
 * ObservableCollection<string> comes back as null.
 */
using System;
using System.Windows.Data;
using System.Collections.ObjectModel;

namespace BPAClientControl.Services.Converters
{
	public class AdvancedFilterConverter : IValueConverter
	{
		public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
		{    
			var collection = value as ObservableCollection<string>;
			if (collection != null) {
				// Remove returns false for an entry that is already gone, so converting the same
				// collection again does no harm.
				collection.Remove("Less Than");
				collection.Remove("Less Than or Equal");
				collection.Remove("Greater Than");
				collection.Remove("Greater Than or Equal");
				collection.Remove("Does Not Equal");
				collection.Remove("Does Not Begin With");
				collection.Remove("Does Not End With");
				collection.Remove("Does Not Contain");
			}
			return collection;
		}

		public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
		{
			return value;
		}
	}
}
