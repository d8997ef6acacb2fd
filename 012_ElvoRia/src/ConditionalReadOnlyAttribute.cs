/*
 * Attribute that names a boolean property whose false value makes the marked property read-only.
 */
using System;

namespace ElvoRia
{
	public class ConditionalReadOnlyAttribute : Attribute
	{
		public readonly string ConditionProperty;
		public ConditionalReadOnlyAttribute(string conditionPropertyName)
		{
			ConditionProperty = conditionPropertyName;
		}
	}
}
