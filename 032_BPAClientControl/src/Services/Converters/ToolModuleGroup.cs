/*
 * Groups a list of tool modules by category into a "Tools" container tree for binding.
 * GetCategorisedTools gathers every module's categories and drops modules whose categories cannot
 * be read, recording the error on the container when one is given. It then merges duplicate
 * categories by name and maps each category name to its modules. Update turns each entry into a
 * ToolCategoryContainerItem with rising position and icon numbers. The latest grouping is also
 * stored in a static field shared by every instance.
 */
using BPAClientServices.Interfaces;
using BPAClientServices.Model;
using BPAClientServices.Model.Containers;
using FennoRen.Bpa.BpaApi;
using BPAClientControl.BPAViewModel;
using System.Windows.Data;
using System.Collections.Generic;
using System;
using System.Linq;
using RALVANO.StrongTypes;

namespace BPAClientControl.Services.Converters
{
	[ValueConversion(typeof(IEnumerable<ToolModule>), typeof(Dictionary<string, IEnumerable<ToolModule>>))]
	class ToolModuleGroup : IValueConverter
	{
		private static Dictionary<string, IEnumerable<ToolModuleBase>> _categorisedTools;

		protected Dictionary<string, IEnumerable<ToolModuleBase>> GetCategorisedTools(IEnumerable<ToolModuleBase> tools, SystemContainerItem container = null)
		{
			IList<ToolModuleBase> validTools = new List<ToolModuleBase>();

			// A tool joins validTools only after its categories were added. If reading
			// ToolCategories throws, neither list changes.
			var distinctCategories = tools.Aggregate(new List<ToolCategory>(), (list, cur) =>
			{
				try {
					list.AddRange(cur.ToolCategories);
					validTools.Add(cur);
					return list;
				} catch (Exception ex) {
					// Without a container, a failure is ignored. With one, each failure overwrites
					// Error, so only the last exception is kept.
					if (container == null) return list;
					container.Error = ex;
					container.HasErrors = true;
					return list;
				}
			}).Distinct(new CategoryEqualityComparer());

			// Categories sort by CategoryPosition, then Name. Distinct keeps ToDictionary from
			// meeting a duplicate key. Each value is a deferred query over validTools, re-run
			// whenever it is enumerated. For example, tool A in category X at position 2 and tool
			// B in X at position 1 give X -> [B, A].
			_categorisedTools = distinctCategories.OrderBy(c => c.CategoryPosition).ThenBy(c => c.Name).ToDictionary(c => c.Name, c => validTools.Where(b => b.ToolCategories.Any(t => t.Name.Equals(c.Name))).OrderBy(b => b.ToolCategories.First(t => t.Name == c.Name).ToolPosition).ThenBy(b => b.DisplayName).AsEnumerable());

			return _categorisedTools;
		}

		private static void Update(ICollection<ISystemItem> toolGroups, Dictionary<string, IEnumerable<ToolModuleBase>> categorisedTools)
		{
			uint catPos = 0;
			// Icon numbers start at 54 and rise by one per category. A number not defined in
			// ToolCategoryIconsEnum falls back to 999. For example, the third category gets catPos
			// 2 and icon 56, if 56 is defined.
			var toolCatEnumPos = 54;

			foreach (var i in categorisedTools) {
				var icon = Enum.IsDefined(typeof(ToolCategoryIconsEnum), toolCatEnumPos) ? toolCatEnumPos : 999;
				toolGroups.Add(new ToolCategoryContainerItem(i.Key, new List<ISystemItem>(i.Value), EntryType.ETGUID_FOLDER, 116, catPos, icon));
				catPos++;
				toolCatEnumPos++;
			}
		}

		public virtual object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
		{
			var observableResult = new System.Collections.ObjectModel.ObservableCollection<ISystemItem>();
			// The container is created before grouping so it can receive any error flagged during
			// it. Null input still yields this empty container.
			var result = new ContainerTools("Tools", observableResult, EntryType.ETGUID_FOLDER, 100, 0, 11);
			if (value != null) {
				// The value must be an IList<ToolModuleBase>, not just any sequence, or the cast
				// throws.
				IList<ToolModuleBase> tools = (IList<ToolModuleBase>)value;
				var categorisedTools = GetCategorisedTools(tools, result);
				Update(observableResult, categorisedTools);
			}
			return result;
		}

		public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
		{
			throw new NotImplementedException();
		}
	}
}
