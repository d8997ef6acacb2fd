/*
 * Supplies a property grid dropdown of string choices. A property marked with
 * ColumnSourceAttribute names a sibling property that holds an enumerable of strings, and the
 * converter merges those strings from every selected object into one sorted list without
 * duplicates.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Linq;

namespace ElvoRia
{
    public class ColumnSourceAttribute : Attribute
    {
        /// <summary>
        /// Name of the property, on the same object, whose value lists the allowed strings.
        /// </summary>
        public readonly string Property;

        public ColumnSourceAttribute(string property)
        {
            this.Property = property;
        }
    }

    public class ColumnSourceTypeConverter : StringConverter
    {
        public override bool GetStandardValuesSupported(ITypeDescriptorContext context)
        {
            return true;
        }

        public override bool GetStandardValuesExclusive(ITypeDescriptorContext context)
        {
            // Only the listed values can be picked, not free text.
            return true;
        }

        public override TypeConverter.StandardValuesCollection GetStandardValues(ITypeDescriptorContext context)
        {
            var pname = context.PropertyDescriptor.Name;
            // With several objects selected, Instance is an object array; otherwise the single
            // instance is wrapped. For example, sources {"b","a"} and {"a","c"} yield
            // {"a","b","c"}.
            return new TypeConverter.StandardValuesCollection(
                (context.Instance as object[] ?? new object[] { context.Instance })
                .SelectMany(e =>
                    e.GetType().GetProperty(context.PropertyDescriptor.Name)
                        .GetCustomAttributes(typeof(ColumnSourceAttribute), false)
                        .Cast<ColumnSourceAttribute>()
                        .SelectMany(e2 =>
                            (IEnumerable<string>)e.GetType().GetProperty(e2.Property).GetValue(e)
                        )
                )
                .OrderBy(e => e)
                .Distinct()
                .ToArray()
            );
        }
    }
}
