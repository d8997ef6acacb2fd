/*
 * Opens a modal form from a property grid for properties whose type is FieldFormatViewModel or a
 * subclass. The form gets the current value when there is one. When the value is null, it gets the
 * property value read from each selected object instead. The value passed in goes back through the
 * base editor, which hands it back as it came. Without an editor service the method returns null,
 * and for any other property type it falls back to the base behaviour.
 */
using DrasaFen;
using System;
using System.ComponentModel;
using System.Drawing.Design;
using System.Linq;
using System.Windows.Forms;
using System.Windows.Forms.Design;

namespace ElvoRia
{
	public class FieldFormatSettingsEditor : UITypeEditor
	{
		public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context) => UITypeEditorEditStyle.Modal;
		public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
		{
			var wfes = (IWindowsFormsEditorService)provider.GetService(typeof(IWindowsFormsEditorService));
			if (wfes == null)
				return null;

			var expectedType = typeof(FieldFormatViewModel);
			var propertyType = context.PropertyDescriptor.PropertyType;
			if (!expectedType.IsAssignableFrom(propertyType))
				return base.EditValue(context, provider, value);

			FieldFormatViewModel[] options;
			if (value != null)
			{
				options = new[] { (FieldFormatViewModel)value };
			}
			else
			{
				// With several objects selected, context.Instance is an object array, and the
				// property is read by name from each one. Two selected fields therefore give a
				// two-element options array.
				options = ((context.Instance is object[]) ? (object[])context.Instance : new object[] { context.Instance })
					.Select(e => (FieldFormatViewModel)e.GetType().GetProperty(context.PropertyDescriptor.Name).GetValue(e))
					.ToArray();
			}
			using (var form = new FieldFormatEditorForm { Settings = options })
			{
				wfes.ShowDialog(form);
			}
			return base.EditValue(context, provider, value);
		}
	}
}
