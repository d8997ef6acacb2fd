/*
 * Wraps an existing property descriptor for one particular object and passes value access, reset,
 * serialization and type queries straight through to it. Only the read-only state is changed: the
 * property is read-only if the wrapped descriptor says so, or if any ConditionalReadOnlyAttribute
 * on it names a property of that object whose value is currently false. IsReadOnly is worked out
 * again on each read, so it follows the object's state as it changes.
 */
using System;
using System.ComponentModel;
using System.Linq;

namespace ElvoRia
{
	public class ConditionalReadOnlyPropertyDescriptor : PropertyDescriptor
	{
		readonly object obj;
		readonly PropertyDescriptor parent;
		public ConditionalReadOnlyPropertyDescriptor(object obj, PropertyDescriptor parent) : base(parent.Name, parent.Attributes.Cast<Attribute>().ToArray())
		{
			this.obj = obj;
			this.parent = parent;
		}
		public override Type ComponentType => parent.ComponentType;
		public override bool IsReadOnly
		{
			get
			{
				var readOnly = parent.IsReadOnly;
				if (!readOnly)
				{
					var objType = obj.GetType();
					// The condition is looked up by name on the runtime type and its value is cast
					// to bool. For example, on the numeric view model, Culture is read-only while
					// NotUseSystemDefaults is false.
					readOnly = parent.Attributes
						.OfType<ConditionalReadOnlyAttribute>()
						.Any(e => !(bool)objType.GetProperty(e.ConditionProperty).GetValue(obj));
				}
				return readOnly;
			}
		}
		public override Type PropertyType => parent.PropertyType;
		public override bool CanResetValue(object component) => parent.CanResetValue(component);
		public override object GetValue(object component) => parent.GetValue(component);
		public override void ResetValue(object component) => parent.ResetValue(component);
		public override void SetValue(object component, object value) => parent.SetValue(component, value);
		public override bool ShouldSerializeValue(object component) => parent.ShouldSerializeValue(component);
	}
}
